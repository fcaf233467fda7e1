using UnityEngine;

/// <summary>
/// A colour scheme for the level's materials.
/// </summary>
public class ColorsProfile : ScriptableObject
{
    public Color backgroundColor = Color.white;
    public Color wallColor = Color.white;
    public Color floorColor = Color.white;
}
