// Plain stand-in for the UI shake system: it keeps the state its callers set and read.
using System.Collections;
using UnityEngine;

/// <summary>
/// Rumbles the UI by offsetting its local position for a decaying while, then restores it.
/// </summary>
public class UIShake : SingletonBehaviour<UIShake>
{
    /// <summary>
    /// A random rumble of amount that grows over fadeIn and fades out over the last fadeOut of the
    /// duration.
    /// </summary>
    public void ShakeRumble(float amount, float fadeIn, float duration, float fadeOut)
    {
        StartCoroutine(Rumble(amount, fadeIn, duration, fadeOut));
    }

    private IEnumerator Rumble(float amount, float fadeIn, float duration, float fadeOut)
    {
        Vector3 start = transform.localPosition;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            float size = amount * Mathf.Min(Mathf.Min(t / fadeIn, 1f), (duration - t) / fadeOut);
            transform.localPosition = start + new Vector3(Random.Range(-size, size), Random.Range(-size, size));
            yield return null;
        }
        transform.localPosition = start;
    }
}
