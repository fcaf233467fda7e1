// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field the scene sets (and Instantiate copies).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Inspector spacing.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    /// <summary>Editor menu entry for making an asset.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}
