using UnityEngine;

/// <summary>
/// Moves the character's colliders to the dodge layer for a while, then back to their own layers.
/// </summary>
public class AssignCharacterLayers : MonoBehaviour
{
    [SerializeField] private int _dodgeLayer = 15;

    private Collider[] _colliders;
    private int[] _layers;
    private float _dodgeTime;

    // Dodging again while dodging only resets the time, so the saved layers stay the original ones.
    public void StartDodging(float time)
    {
        if (_dodgeTime <= 0f)
        {
            _colliders = GetComponentsInChildren<Collider>();
            _layers = new int[_colliders.Length];
            // All layers are saved first: colliders sharing an object would otherwise save the dodge layer.
            for (int i = 0; i < _colliders.Length; i++)
            {
                _layers[i] = _colliders[i].gameObject.layer;
            }
            foreach (Collider c in _colliders)
            {
                c.gameObject.layer = _dodgeLayer;
            }
        }
        _dodgeTime = time;
    }

    private void Update()
    {
        if (_dodgeTime > 0f)
        {
            _dodgeTime -= Time.deltaTime;
            if (_dodgeTime <= 0f)
            {
                for (int i = 0; i < _colliders.Length; i++)
                {
                    _colliders[i].gameObject.layer = _layers[i];
                }
            }
        }
    }
}
