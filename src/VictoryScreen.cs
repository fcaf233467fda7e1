using UnityEngine;

/// <summary>
/// The victory screen, shown when the victory sequence starts.
/// </summary>
public class VictoryScreen : SingletonBehaviour<VictoryScreen>
{
    [SerializeField]
    private GameObject _screen;

    public void StartVictory()
    {
        _screen.SetActive(true);
    }
}
