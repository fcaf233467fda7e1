namespace UnityEngine
{
    /// <summary>
    /// Copies of a vector with one component replaced, moved or scaled.
    /// </summary>
    public static class Vector3Extensions
    {
        public static Vector3 WithX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);

        public static Vector3 WithY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);

        public static Vector3 WithZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);

        public static Vector3 PlusX(this Vector3 v, float dx) => new Vector3(v.x + dx, v.y, v.z);

        public static Vector3 PlusY(this Vector3 v, float dy) => new Vector3(v.x, v.y + dy, v.z);
    }
}
