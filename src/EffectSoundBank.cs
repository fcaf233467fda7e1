using UnityEngine;

/// <summary>
/// A set of sound clips, one picked at random each time the bank plays.
/// </summary>
public class EffectSoundBank : ScriptableObject
{
    public AudioClip[] clips;
    public float volume = 1f;

    public void Play()
    {
        Play(Camera.main != null ? Camera.main.transform.position : Vector3.zero);
    }

    public void Play(Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clips[Random.Range(0, clips.Length)], position, volume);
    }
}
