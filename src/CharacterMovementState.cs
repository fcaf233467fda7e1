using UnityEngine;

/// <summary>
/// One move or animation state of a character: its control, weapon, damage and upgrade kind.
/// </summary>
public class CharacterMovementState : ScriptableObject
{
    public enum MoveType { Punch, Kick, GroinKick, Gun, Dodge, Gross, Tool, Fart, Caffeine, Reload, Vocal, Flex, Ego }

    public bool takeFullControl;
    public WeaponType showWeaponType;
    public DamageData damageData;
    public MoveType moveType;
    public bool needsAmmo;
    public CharacterMovementState mutatedState;
}
