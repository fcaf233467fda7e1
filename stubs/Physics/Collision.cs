// Plain stand-in for the engine that lets the scripts run, written for this project.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }

        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    public class Collision
    {
        public Collision(GameObject gameObject, Rigidbody rigidbody, params ContactPoint[] contacts)
        {
            this.gameObject = gameObject;
            this.rigidbody = rigidbody;
            this.contacts = contacts;
        }

        public GameObject gameObject { get; }
        public Rigidbody rigidbody { get; }
        public ContactPoint[] contacts { get; }
    }
}
