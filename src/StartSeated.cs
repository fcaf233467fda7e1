/*
 * Seats a character on an office chair by setting SittingOnChair and playing the seated movement
 * state. The chair is either one assigned up front, used in Start, or the first one found near the
 * character in a later Update.
 */
using UnityEngine;

public class StartSeated : MonoBehaviour
{
    [SerializeField]
    private OfficeChair _chair;
    [SerializeField]
    private CharacterMovementState _seatedState;

    private bool _hasSeated;

    private void Start()
    {
        if (_chair != null)
        {
            GetComponent<CharacterMovement>().SittingOnChair = _chair;
            GetComponent<CharacterMovement>().PlayMovementState(_seatedState, true);
            _hasSeated = true;
        }
    }

    private void Update()
    {
        // Keeps probing every frame until a chair is found; once seated, it stops.
        if (!_hasSeated)
        {
            // Looks 1 unit up and 1.4 forward in world space, radius 0.5, on the Blocks layer.
            foreach (Collider c in Physics.OverlapSphere(transform.position + Vector3.up + Vector3.forward * 1.4f, 0.5f, (int)Layers.Blocks))
            {
                if (c.GetComponentInParent<OfficeChair>() != null)
                {
                    // Takes the first collider that belongs to a chair.
                    _chair = c.GetComponentInParent<OfficeChair>();
                    break;
                }
            }
            if (_chair != null)
            {
                GetComponent<CharacterMovement>().SittingOnChair = _chair;
                GetComponent<CharacterMovement>().PlayMovementState(_seatedState, true);
                _hasSeated = true;
            }
        }
    }
}
