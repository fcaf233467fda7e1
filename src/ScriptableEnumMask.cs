using System;
using UnityEngine;

/// <summary>
/// A set of ScriptableEnum values, edited as a field in the inspector.
/// </summary>
[Serializable]
public class ScriptableEnumMask<T> where T : ScriptableEnum
{
    [SerializeField]
    private T[] _values;
}
