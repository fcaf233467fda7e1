using UnityEngine;

/// <summary>
/// Shows the held weapon of one kind and hides the others.
/// </summary>
public class WeaponVisibility : MonoBehaviour
{
    // Indexed by (int)WeaponType; a slot may be empty.
    [SerializeField] private Weapon[] _weapons;

    public Weapon CurrentWeapon { get; private set; }

    public void ShowWeapon(WeaponType type)
    {
        CurrentWeapon = null;
        for (int i = 0; i < _weapons.Length; i++)
        {
            if (_weapons[i] != null)
            {
                _weapons[i].gameObject.SetActive(i == (int)type);
                if (i == (int)type)
                {
                    CurrentWeapon = _weapons[i];
                }
            }
        }
    }
}
