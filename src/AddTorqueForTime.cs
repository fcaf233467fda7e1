using UnityEngine;

/// <summary>
/// After a delay, spins its rigidbody about one of its own axes every physics step for a limited
/// time, then removes itself; added at runtime through AddTorque.
/// </summary>
public class AddTorqueForTime : MonoBehaviour
{
    private Vector3 _axis;
    private float _speed;
    private float _time;
    private float _delay;

    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    public static void AddTorque(GameObject gO, SnapAxis axis, float speed, float time, float delay = 0f)
    {
        AddTorqueForTime t = gO.AddComponent<AddTorqueForTime>();
        t._axis = new Vector3(axis == SnapAxis.X ? 1f : 0f, axis == SnapAxis.Y ? 1f : 0f, axis == SnapAxis.Z ? 1f : 0f);
        t._speed = speed;
        t._time = time;
        t._delay = delay;
    }

    private void FixedUpdate()
    {
        // The margins keep float leftovers from adding a step: 0.14 s is 7 steps of 0.02.
        if (_delay > 0.0001f)
        {
            _delay -= Time.fixedDeltaTime;
            return;
        }
        _rigidbody.AddRelativeTorque(_axis * _speed, ForceMode.Acceleration);
        _time -= Time.fixedDeltaTime;
        if (_time <= 0.0001f)
        {
            Destroy(this);
        }
    }
}
