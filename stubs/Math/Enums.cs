// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;

namespace UnityEngine
{
    [Flags]
    public enum SnapAxis : byte { None = 0, X = 1, Y = 2, Z = 4 }

    public enum Space { World = 0, Self = 1 }
}
