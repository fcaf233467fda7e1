// Plain stand-in for the level generator: it keeps the state its callers set and read.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's floors, each 4 units tall: floor n spans heights 4n to 4n + 4.
/// </summary>
public class LevelGenerator : SingletonBehaviour<LevelGenerator>
{
    [SerializeField]
    private List<FloorHolder> _floors = new List<FloorHolder>();

    /// <summary>
    /// The floor with that number; the scene's floors are found on first use when none are set.
    /// </summary>
    public FloorHolder GetFloor(int number)
    {
        if (_floors.Count == 0)
        {
            _floors.AddRange(FindObjectsOfType<FloorHolder>());
        }
        return _floors.Find(floor => floor.FloorNumber == number);
    }

    /// <summary>
    /// The floor holding that height.
    /// </summary>
    public FloorHolder GetFloor(float y)
    {
        return GetFloor(Mathf.FloorToInt(y / 4f));
    }
}
