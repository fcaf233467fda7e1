/*
 * An immutable record of one hit: every field is set once by the constructor, and the optional
 * arguments default to null or zero. Health.TakeDamage lowers health by amount and adds force to
 * each body's velocity. A non-zero explosionForce also pushes the bodies out from position.
 */
using UnityEngine;

/// <summary>
/// One hit passed to Health.TakeDamage: amount, knockback velocity and explosion push.
/// </summary>
public class Damage
{
    public readonly Unit source;
    public readonly float amount;
    public readonly DamageType type;
    public readonly Rigidbody sourceBody;
    public readonly Vector3 position;
    public readonly Vector3 force;
    public readonly DamageData data;
    public readonly float explosionForce;
    public readonly Rigidbody hitBody;

    public Damage(Unit source, float amount, DamageType type, Rigidbody sourceBody = null, Vector3 position = default, Vector3 force = default, DamageData data = null, float explosionForce = 0f, Rigidbody hitBody = null)
    {
        this.source = source;
        this.amount = amount;
        this.type = type;
        this.sourceBody = sourceBody;
        this.position = position;
        this.force = force;
        this.data = data;
        this.explosionForce = explosionForce;
        this.hitBody = hitBody;
    }
}
