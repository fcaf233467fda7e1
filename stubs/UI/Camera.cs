// Plain stand-in for the engine that lets the scripts run, written for this project.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }
    }
}
