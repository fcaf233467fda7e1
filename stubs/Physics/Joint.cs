// Plain stand-in for the engine that lets the scripts run, written for this project.
namespace UnityEngine
{
    /// <summary>
    /// Joint settings as plain properties: anchors, break force, connected body, axis motion.
    /// </summary>
    public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }

    public class Joint : Component
    {
        public Vector3 anchor { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public Rigidbody connectedBody { get; set; }
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
    }
}
