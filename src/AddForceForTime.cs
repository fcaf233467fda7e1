using UnityEngine;

/// <summary>
/// Pushes its rigidbody every physics step for a limited time, then removes itself; added at
/// runtime through AddForce.
/// </summary>
public class AddForceForTime : MonoBehaviour
{
    private Vector3 _force;
    private Vector3 _offset;
    private float _time;
    private ForceMode _mode = ForceMode.Force;
    private bool _localOffset;
    private bool _localDirection;

    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    // Pushes with force at the body's position plus a world offset.
    public static AddForceForTime AddForce(GameObject gO, Vector3 force, Vector3 offset, float time)
    {
        AddForceForTime a = gO.AddComponent<AddForceForTime>();
        a._force = force;
        a._offset = offset;
        a._time = time;
        return a;
    }

    // Pushes at the centre; with ignoreMass the force is an acceleration.
    public static AddForceForTime AddForce(GameObject gO, Vector3 force, float time, bool ignoreMass)
    {
        AddForceForTime a = AddForce(gO, force, Vector3.zero, time);
        a._mode = ignoreMass ? ForceMode.Acceleration : ForceMode.Force;
        return a;
    }

    // The offset becomes body-local, so the point turns with the body.
    public void SetLocalOffset(Vector3 localOffset)
    {
        _offset = localOffset;
        _localOffset = true;
    }

    // The present world direction becomes body-local, so the force turns with the body.
    public void SetLocalDirection()
    {
        _force = Quaternion.Inverse(transform.rotation) * _force;
        _localDirection = true;
    }

    private void FixedUpdate()
    {
        Vector3 force = _localDirection ? transform.TransformDirection(_force) : _force;
        // At the centre (no offset) this is a plain push with no spin.
        _rigidbody.AddForceAtPosition(force, transform.position + (_localOffset ? transform.TransformDirection(_offset) : _offset), _mode);
        _time -= Time.fixedDeltaTime;
        // The margin keeps float leftovers from adding a step: 0.14 s is 7 steps of 0.02.
        if (_time <= 0.0001f)
        {
            Destroy(this);
        }
    }
}
