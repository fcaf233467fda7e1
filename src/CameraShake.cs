// Plain stand-in for the camera shake system: it keeps the state its callers set and read.
using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera by offsetting its local position for a decaying while, then restores it.
/// </summary>
public class CameraShake : SingletonBehaviour<CameraShake>
{
    /// <summary>
    /// A vertical swing of amount, frequency swings per second, fading out over duration; downwards
    /// first unless upFirst.
    /// </summary>
    public void ShakeY(float amount, float duration, float frequency, bool upFirst)
    {
        StartCoroutine(Shake(duration, t => Vector3.up * (upFirst ? amount : -amount) * (1f - t / duration) * Mathf.Sin(t * frequency * 2f * Mathf.PI)));
    }

    /// <summary>
    /// A random rumble of amount that grows over fadeIn and fades out over the last fadeOut of the
    /// duration.
    /// </summary>
    public void ShakeRumble(float amount, float fadeIn, float duration, float fadeOut)
    {
        StartCoroutine(Shake(duration, t => new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * amount * Mathf.Min(Mathf.Min(t / fadeIn, 1f), (duration - t) / fadeOut)));
    }

    // Each shake adds and takes back only its own offset, so overlapping shakes end at rest.
    private IEnumerator Shake(float duration, System.Func<float, Vector3> offset)
    {
        Vector3 last = Vector3.zero;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            Vector3 now = offset(t);
            transform.localPosition += now - last;
            last = now;
            yield return null;
        }
        transform.localPosition -= last;
    }
}
