/*
 * Plays one movement state on the attached CharacterMovement in the first Update after the
 * component is added.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
    [SerializeField]
    private CharacterMovementState _movementState;

    private bool _hasPlayed = false;

    private void Start()
    {

    }

    /// <summary>
    /// Must be called before the first Update for this state to be the one that plays.
    /// </summary>
    public void Setup(CharacterMovementState movementState)
    {
        Debug.Log("Setup play state  " + movementState.name);
        _movementState = movementState;
    }

    private void Update()
    {
        if (!_hasPlayed)
        {
            GetComponent<CharacterMovement>().PlayMovementState(_movementState, true);
            _hasPlayed = true;
        }
    }
}
