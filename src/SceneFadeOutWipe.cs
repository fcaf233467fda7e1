using System.Collections;
using UnityEngine;

/// <summary>
/// Ends the level: the wipe closes on a focus over its wipe time, then the next scene loads.
/// </summary>
public class SceneFadeOutWipe : SingletonBehaviour<SceneFadeOutWipe>
{
    [SerializeField]
    private float _wipeTime = 1f;
    [SerializeField]
    private SceneReference _nextScene;

    public void FadeOut(Transform focus)
    {
        StartCoroutine(Wipe(focus));
    }

    /// <summary>
    /// The wipe sits on the focus and shrinks to nothing in real time.
    /// </summary>
    private IEnumerator Wipe(Transform focus)
    {
        Vector3 scale = transform.localScale;
        for (float t = 0f; t < _wipeTime; t += Time.unscaledDeltaTime)
        {
            transform.position = focus.position.WithZ(transform.position.z);
            transform.localScale = scale * (1f - t / _wipeTime);
            yield return null;
        }
        _nextScene.Load();
    }
}
