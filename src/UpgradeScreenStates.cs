/// <summary>
/// Upgrade screen modes; Normal is the only value.
/// </summary>
public enum UpgradeScreenStates
{
    Normal
}
