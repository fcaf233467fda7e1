/// <summary>
/// Kind of hit: a melee blow, or a push such as the earthquake knockup.
/// </summary>
public enum DamageType
{
    Melee,
    Force
}
