using UnityEngine;

/// <summary>
/// A held weapon: fires its bullet the way its owner faces.
/// </summary>
public class Weapon : MonoBehaviour
{
    [SerializeField] private Rigidbody _bullet;
    [SerializeField] private float _speed = 20f;

    public bool IsTargetting { get; private set; }

    public void Fire(CharacterMovement owner)
    {
        Rigidbody bullet = Instantiate(_bullet, transform.position, Quaternion.identity);
        bullet.velocity = Vector3.right * owner.FacingDirection * _speed;
    }

    public void StartTargetting()
    {
        IsTargetting = true;
    }

    public void StopTargetting()
    {
        IsTargetting = false;
    }
}
