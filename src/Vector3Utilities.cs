/*
 * Scales a vector's y component and leaves x and z as they are.
 */
namespace UnityEngine.Utilities
{
    public static class Vector3Utilities
    {
        public static Vector3 MultiplyY(this Vector3 v, float m) => new Vector3(v.x, v.y * m, v.z);
    }
}
