// Values come from an int cast in the animation events; each indexes WeaponVisibility's weapons.
public enum WeaponType
{
    None
}
