using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A scene chosen in the inspector, loaded by name.
/// </summary>
[Serializable]
public class SceneReference
{
    [SerializeField]
    private string _sceneName;

    public SceneReference()
    {
    }

    public SceneReference(string sceneName)
    {
        _sceneName = sceneName;
    }

    public void Load()
    {
        SceneManager.LoadScene(_sceneName);
    }
}
