using UnityEngine;

/// <summary>
/// Holds the torso at its height (no vertical speed) for a while.
/// </summary>
public class LockTorsoHeight : MonoBehaviour
{
    private float _lockTime;

    public void LockForTime(AnimationMessageData data)
    {
        _lockTime = data.time;
    }

    private void FixedUpdate()
    {
        if (_lockTime > 0f)
        {
            _lockTime -= Time.fixedDeltaTime;
            Rigidbody torso = GetComponent<CharacterMovement>().Torso;
            torso.velocity = torso.velocity.WithY(0f);
        }
    }
}
