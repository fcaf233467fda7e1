// Plain stand-in for the effects system: it keeps the state its callers set and read.
using UnityEngine;

/// <summary>
/// Spawns the visual effects (rings, sparks, clouds, projectiles) and pushes bodies in explosions.
/// </summary>
public class EffectsController : SingletonBehaviour<EffectsController>
{
    [SerializeField]
    private GameObject _whiteRing;
    [SerializeField]
    private GameObject _emptyBottle;
    [SerializeField]
    private GameObject _sleepZ;
    [SerializeField]
    private GameObject _spark;
    [SerializeField]
    private GameObject _mindAttackRing;
    [SerializeField]
    private GameObject _fartCloud;
    [SerializeField]
    private GameObject _pooProjectile;
    [SerializeField]
    private GameObject _sleepLine;
    [SerializeField]
    private GameObject _stampEffect;
    [SerializeField]
    private GameObject _levitateEffect;

    /// <summary>
    /// Pushes away from position every body of the units of other factions on that floor, fading to
    /// nothing at the radius.
    /// </summary>
    public static void ApplyExplosionForce(Vector3 position, float radius, float force, Unit source, FactionType faction, int floor)
    {
        foreach (Unit unit in FindObjectsOfType<Unit>())
        {
            if (unit == source || unit.Faction == faction || unit.Floor != floor)
            {
                continue;
            }
            foreach (Rigidbody body in unit.GetComponentsInChildren<Rigidbody>())
            {
                body.AddExplosionForce(force, position, radius, 1f, ForceMode.Impulse);
            }
        }
    }

    public void CreateWhiteRing(Vector3 position) => Spawn(_whiteRing, position, Vector3.zero);

    public void CreateEmptyBottle(Vector3 position, Vector3 velocity) => Spawn(_emptyBottle, position, velocity);

    public void CreateSleepZ(Vector3 position) => Spawn(_sleepZ, position, Vector3.zero);

    /// <summary>
    /// Count sparks fly from the parent's position plus offset, spread about the velocity, scaled by size.
    /// </summary>
    public void MakeSparks(Transform parent, Vector3 offset, Vector3 velocity, int count, float size, FactionType faction)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject spark = Spawn(_spark, parent.position + offset, velocity + Random.onUnitSphere * velocity.magnitude * 0.3f);
            spark.transform.localScale = spark.transform.localScale * size;
        }
    }

    /// <summary>
    /// The ring spreads along the floor at that floor's base height.
    /// </summary>
    public void MakeMindAttackRing(Vector3 position, int floor) => Spawn(_mindAttackRing, position.WithY(floor * 4f), Vector3.zero);

    public void MakeFartCloud(Vector3 position, Vector3 velocity) => Spawn(_fartCloud, position, velocity);

    public void MakePooProjectile(CharacterMovement owner, Vector3 position, Vector3 velocity) => Spawn(_pooProjectile, position, velocity);

    public void MakeSleepLine(Vector3 position, Vector3 velocity) => Spawn(_sleepLine, position, velocity);

    public void StampEffects(Unit unit) => Spawn(_stampEffect, unit.Position.WithY(unit.Floor * 4f), Vector3.zero);

    public void LevitateEffects(Unit unit) => Spawn(_levitateEffect, unit.Position, Vector3.zero);

    private GameObject Spawn(GameObject prefab, Vector3 position, Vector3 velocity)
    {
        GameObject effect = Instantiate(prefab, position, Quaternion.identity);
        foreach (Rigidbody body in effect.GetComponentsInChildren<Rigidbody>())
        {
            body.velocity = velocity;
        }
        return effect;
    }
}
