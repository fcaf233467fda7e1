using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the time scale: eases it over real time, freezes and unfreezes it, and stutters.
/// The physics step follows the scale (0.01 s times the scale).
/// </summary>
public class TimeManager : SingletonBehaviour<TimeManager>
{
    private const float LerpTime = 0.3f;
    private const float StutterTime = 0.05f;

    private int _lerpId;
    private float _scaleBeforeFreeze = 1f;

    private static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        Time.fixedDeltaTime = 0.01f * timeScale;
    }

    // A new ease replaces the running one.
    public void LerpTimeScaleTo(float timeScale)
    {
        StartCoroutine(LerpRoutine(timeScale, ++_lerpId));
    }

    private IEnumerator LerpRoutine(float target, int id)
    {
        float speed = Mathf.Abs(target - Time.timeScale) / LerpTime;
        while (id == _lerpId)
        {
            SetTimeScale(Mathf.MoveTowards(Time.timeScale, target, speed * Time.unscaledDeltaTime));
            if (Time.timeScale == target)
            {
                yield break;
            }
            yield return null;
        }
    }

    // The physics step is left as it is, since a step of 0 could never advance.
    public void FreezeTime()
    {
        _lerpId++;
        _scaleBeforeFreeze = Time.timeScale;
        Time.timeScale = 0f;
    }

    public void UnfreezeTime()
    {
        SetTimeScale(_scaleBeforeFreeze);
    }

    public void Stutter()
    {
        StartCoroutine(StutterRoutine());
    }

    private IEnumerator StutterRoutine()
    {
        float before = Time.timeScale;
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(StutterTime);
        Time.timeScale = before;
    }
}
