using UnityEngine;

/// <summary>
/// Payload of an animation event: the forces, timing, range and follow-up state of one move step.
/// </summary>
public class AnimationMessageData : ScriptableObject
{
    public Vector3 instantForce;
    public Vector3 force;
    public Vector3 offset;
    public Vector3 direction;
    public float time;
    public float speed;
    public float size;
    public float range;
    public float forwardForce;
    public bool isVocalEffect;
    public bool specialEffect;
    public bool extraSpecialEffect;
    public EffectSoundBank sound;
    public CharacterMovementState playMovementState;
    public CharacterMovementState specialMovementState;
}
