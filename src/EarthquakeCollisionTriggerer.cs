using UnityEngine;

/// <summary>
/// Earthquake-slam detector added to both hands and legs: the first to land on the floor shakes the
/// camera, knocks up and stuns the enemies on the floor and removes itself and its siblings; unused
/// ones remove themselves after 1 second.
/// </summary>
public class EarthquakeCollisionTriggerer : MonoBehaviour
{
    private float _life = 1f;

    private Unit _unit;

    private void Awake()
    {
        _unit = GetComponentInParent<Unit>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only a landing on top of the floor (layer 8, contact normal mostly upward) counts.
        if (collision.gameObject.layer == 8 && collision.contacts[0].normal.y > 0.2f)
        {
            SingletonBehaviour<CameraShake>.Instance.ShakeY(1.2f, 0.8f, 1.3f, false);
            foreach (Unit u in SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(_unit))
            {
                u.Health.TakeDamage(new Damage(_unit, 0f, DamageType.Force, null, u.Position, Vector3.up * 5f));
                u.Movement.SetStunTime(1.5f);
            }
            foreach (EarthquakeCollisionTriggerer t in _unit.Movement.GetComponentsInChildren<EarthquakeCollisionTriggerer>())
            {
                Destroy(t);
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
