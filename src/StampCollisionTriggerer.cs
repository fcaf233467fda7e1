/*
 * Turns a landing into a stamp for a short window. The first qualifying collision before the
 * component removes itself at 0.3 s shakes the camera, hurts and stuns nearby enemies, launches
 * nearby rigidbodies and bounces the stamping unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class StampCollisionTriggerer : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares the 0.4 s cooldown: one stamp anywhere blocks all others
    /// for that time.
    /// </summary>
    private static float _lastStampTime = 0f;

    private float _life = 0.3f;

    private Unit _unit;

    private void Start()
    {
        _unit = GetComponentInParent<Unit>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (Time.time - _lastStampTime > 0.4f)
        {
            // Layer 8 needs an upward-facing contact (normal y above 0.2), while layer 10 counts
            // at any angle. Hitting a rigidbody never stamps.
            if ((collision.gameObject.layer == 8 && collision.contacts[0].normal.y > 0.2f) || collision.gameObject.layer == 10)
            {
                if (collision.rigidbody == null)
                {
                    _lastStampTime = Time.time;
                    SingletonBehaviour<CameraShake>.Instance.ShakeY(0.8f, 0.6f, 1.3f, false);
                    SingletonBehaviour<TimeManager>.Instance.Stutter();
                    foreach (Unit u in SingletonBehaviour<UnitManager>.Instance.GetNearbyEnemiesOnFloor(_unit, 5 * 0.5f, true))
                    {
                        Vector3 difference = u.Position - _unit.Position;
                        // A zero damage amount, used for its push: upward, plus 0.2 per unit of
                        // horizontal offset from the stamper.
                        u.Health.TakeDamage(new Damage(_unit, 0f, DamageType.Force, null, collision.contacts[0].point.WithX(u.Position.x), Vector3.up * 2.6f + Vector3.right * difference.x * 0.2f, null, 1f, null));
                        u.Movement.SetStunTime(1.4f);
                    }
                    // Several colliders can share one rigidbody, and this list makes sure each
                    // body is pushed only once.
                    List<Rigidbody> doneBodies = new List<Rigidbody>();
                    // The box is centred on the unit's x at its floor height (4 units per floor) and
                    // uses layer mask 257.
                    foreach (Collider c in Physics.OverlapBox(new Vector3(_unit.Position.x, _unit.Floor * 4 + 1.5f, 0), new Vector3(2.3f, 2f, 6f), Quaternion.identity, 257))
                    {
                        Rigidbody r = c.GetComponentInParent<Rigidbody>();
                        if (r != null && !doneBodies.Contains(r))
                        {
                            Vector3 diff = r.worldCenterOfMass - _unit.Position;
                            doneBodies.Add(r);
                            // The push is a velocity change scaled by 0.5 + 0.3/mass (mass 1 gives
                            // 0.8, mass 3 gives 0.6), applied off-centre to add spin.
                            r.AddForceAtPosition((diff.x * Vector3.right * 0.5f + Vector3.up * 2f) * (0.5f + (0.3f / r.mass)), r.worldCenterOfMass + Random.onUnitSphere * 0.4f, ForceMode.VelocityChange);
                        }
                    }
                    SingletonBehaviour<EffectsController>.Instance.StampEffects(_unit);
                    // Afterwards the stamping unit stops moving sideways, and its legs and torso
                    // get a small upward bounce.
                    _unit.Movement.StopHorizontalMovement();
                    _unit.Movement.LeftThigh.velocity = _unit.Movement.LeftThigh.velocity.WithY(1f);
                    _unit.Movement.LeftLeg.velocity = _unit.Movement.LeftLeg.velocity.WithY(1f);
                    _unit.Movement.Torso.velocity = _unit.Movement.Torso.velocity.WithY(4f);
                }
            }
        }
    }

    private void Update()
    {
        _life -= Time.deltaTime;
        if (_life <= 0f)
        {
            Destroy(this);
        }
    }
}
