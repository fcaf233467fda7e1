using UnityEngine;

/// <summary>
/// Base of the scene's managers: the one instance of T registers itself when it wakes.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T Instance { get; private set; }

    // Unity's null rule: a destroyed instance no longer counts.
    public static bool HasInstance => Instance != null;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
