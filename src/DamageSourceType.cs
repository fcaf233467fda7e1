/// <summary>
/// Which limb a damage source is: none, a leg or an arm.
/// </summary>
public enum DamageSourceType
{
    None,
    Leg,
    Arm
}
