// Plain stand-in for the engine that lets the scripts run, written for this project.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null) Debug.Log("sound " + clip.name + " at " + position);
        }
    }
}
