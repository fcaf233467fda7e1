using System;

/// <summary>
/// Physics layer masks (1 &lt;&lt; layer), OR-ed into the layerMask of overlap queries.
/// </summary>
[Flags]
public enum Layers
{
    Blocks = 1 << 8,
    Heroes = 1 << 9,
    Ragdolls = 1 << 11,
    EnemyUnits = 1 << 12,
    HeroBody = 1 << 13,
    EnemyBody = 1 << 14
}
