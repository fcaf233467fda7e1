/// <summary>
/// The side a unit fights on; explosions skip the source's faction.
/// </summary>
public enum FactionType
{
    None,
    Hero,
    Enemy,
    Neutral
}
