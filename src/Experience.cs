using System.Collections;
using UnityEngine;

/// <summary>
/// Ends the level-up pause once a pick has been made.
/// </summary>
public class Experience : SingletonBehaviour<Experience>
{
    public IEnumerator UnPauseUpgrade()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        SingletonBehaviour<PauseMenuContoller>.Instance.ToggleMenu(false);
    }
}
