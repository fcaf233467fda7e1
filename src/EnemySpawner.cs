// Plain stand-in for the enemy spawning system: it keeps the state its callers set and read.
using UnityEngine;

/// <summary>
/// Spawns waves of units on a floor.
/// </summary>
public class EnemySpawner : SingletonBehaviour<EnemySpawner>
{
    [SerializeField]
    private Unit _unitPrefab;

    /// <summary>
    /// Spawns count units a step apart at the floor's position, neutral for the rest of the level.
    /// </summary>
    public void SpawnNeutralWave(FloorHolder floor, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Unit unit = Instantiate(_unitPrefab, floor.transform.position.PlusX(i), Quaternion.identity);
            unit.AssignNewFaction(FactionType.Neutral, 100000f);
        }
    }
}
