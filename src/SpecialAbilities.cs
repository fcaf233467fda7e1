using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the hero's special abilities: the cocaine time slow, which eases time down for a while
/// of real time and back to normal.
/// </summary>
public class SpecialAbilities : SingletonBehaviour<SpecialAbilities>
{
    [SerializeField]
    private float _slowTimeScale = 0.4f;

    private int _slowId;
    private bool _isSlowing;

    public void CocaineTimeSlow(float time)
    {
        StartCoroutine(TimeSlow(time, ++_slowId));
    }

    private IEnumerator TimeSlow(float time, int id)
    {
        _isSlowing = true;
        SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(_slowTimeScale);
        yield return new WaitForSecondsRealtime(time);
        if (id == _slowId)
        {
            CancelAbilities();
        }
    }

    // Ends a running time slow and eases time back to normal.
    public void CancelAbilities()
    {
        _slowId++;
        if (_isSlowing)
        {
            _isSlowing = false;
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(1f);
        }
    }
}
