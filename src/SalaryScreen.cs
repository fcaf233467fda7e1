using UnityEngine;

/// <summary>
/// The salary (difficulty) screen; leaving it loads the next scene.
/// </summary>
public class SalaryScreen : MonoBehaviour
{
    [SerializeField]
    private SceneReference _nextScene;

    public void Exit()
    {
        gameObject.SetActive(false);
        _nextScene.Load();
    }
}
