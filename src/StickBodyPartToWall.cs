/*
 * Pins a body part to whatever it hit with a locked ConfigurableJoint for a limited time. It
 * registers with the character so that the number of stuck parts can be capped. The joint weakens
 * over time and is removed when the time runs out; if physics breaks the joint first, the
 * component removes itself.
 */
using UnityEngine;

public class StickBodyPartToWall : MonoBehaviour
{
    private float stickTime = 8f;

    private Rigidbody _rigidbody;
    private ConfigurableJoint _joint;
    private bool _destroyed;
    private CharacterMovement _movement;

    public static StickBodyPartToWall Setup(CharacterMovement movement, Rigidbody body, Collision collision)
    {
        // Returns null when the character already has two stuck parts or this body is already
        // stuck.
        if (movement.StickingBodyPartCount < 2 && body.gameObject.GetComponent<StickBodyPartToWall>() == null)
        {
            StickBodyPartToWall s = body.gameObject.AddComponent<StickBodyPartToWall>();
            s.CreateJoint(movement, body, collision);
            return s;
        }
        return null;
    }

    public void CreateJoint(CharacterMovement movement, Rigidbody body, Collision collision)
    {
        _movement = movement;
        _movement.AddStickyBodyPart(this);
        _joint = body.gameObject.AddComponent<ConfigurableJoint>();
        _joint.xMotion = _joint.yMotion = _joint.zMotion = ConfigurableJointMotion.Locked;
        _joint.anchor = body.transform.InverseTransformPoint(collision.contacts[0].point);
        _joint.breakForce = 5000f;

        // Without a rigidbody on the other side, the joint holds the part to a fixed point in the
        // world.
        if (collision.rigidbody != null)
        {
            _joint.connectedBody = collision.rigidbody;
        }
    }

    private void Update()
    {
        if (_joint != null)
        {
            stickTime -= Time.deltaTime;
            if (!_movement.Health.IsAlive)
            {
                stickTime -= Time.deltaTime * 2f;
            }
            // In the last 4 s the break force falls linearly from 4000 to zero, for example to
            // 2000 with 2 s left. Dead characters count down three times as fast.
            if (stickTime < 4f)
            {
                _joint.breakForce = 4000f * (stickTime / 4f);
            }
            if (stickTime <= 0f)
            {
                UnStick();
            }
        }
    }

    private void OnJointBreak(float breakForce)
    {
        if (!_destroyed)
        {
            _movement.RemoveStickyBodyPart(this);
            Destroy(this);
        }
    }

    public void UnStick()
    {
        if (!_destroyed)
        {
            _movement.RemoveStickyBodyPart(this);
            Destroy(_joint);
            Destroy(this);
            _destroyed = true;
        }
    }
}
