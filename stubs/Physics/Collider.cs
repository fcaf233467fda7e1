// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Overlap(layerMask, c => (c.transform.position - position).sqrMagnitude <= (radius + c.radius) * (radius + c.radius));

        /// <summary>
        /// The orientation argument is ignored, so the box stays axis-aligned and each collider is
        /// tested as a sphere of its radius, unlike Unity, which tests the rotated box against the
        /// collider's real shape.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Overlap(layerMask, c =>
            {
                Vector3 d = c.transform.position - center;
                Vector3 o = new Vector3(MathF.Max(MathF.Abs(d.x) - halfExtents.x, 0f), MathF.Max(MathF.Abs(d.y) - halfExtents.y, 0f), MathF.Max(MathF.Abs(d.z) - halfExtents.z, 0f));
                return o.sqrMagnitude <= c.radius * c.radius;
            });

        static Collider[] Overlap(int layerMask, Func<Collider, bool> meets)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 && meets(c)) hits.Add(c);
            return hits.ToArray();
        }
    }
}
