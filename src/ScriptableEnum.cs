using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An asset whose instances act as the values of an enum, looked up by asset name.
/// Every instance registers itself when it is enabled.
/// </summary>
public abstract class ScriptableEnum : ScriptableObject
{
    private static readonly List<ScriptableEnum> _values = new List<ScriptableEnum>();

    protected virtual void OnEnable()
    {
        if (!_values.Contains(this))
        {
            _values.Add(this);
        }
    }

    public static T[] GetValues<T>() where T : ScriptableEnum
    {
        return _values.Where(v => v != null).OfType<T>().ToArray();
    }

    public static T GetValue<T>(string name) where T : ScriptableEnum
    {
        return GetValues<T>().FirstOrDefault(v => v.name == name);
    }
}
