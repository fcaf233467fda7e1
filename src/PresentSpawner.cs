using UnityEngine;

/// <summary>
/// Spawns presents on a floor.
/// </summary>
public class PresentSpawner : SingletonBehaviour<PresentSpawner>
{
    [SerializeField]
    private GameObject _presentPrefab;

    /// <summary>
    /// Spawns a present at the floor's position (the spawner's without a floor), dropped from just
    /// under the ceiling when fromCeiling.
    /// </summary>
    public void SpawnPresent(FloorHolder floor, bool fromCeiling)
    {
        Vector3 position = floor != null ? floor.transform.position : transform.position;
        Instantiate(_presentPrefab, position.PlusY(fromCeiling ? 3.5f : 0f), Quaternion.identity);
    }
}
