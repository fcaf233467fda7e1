using System.Collections;
using UnityEngine;

/// <summary>
/// A game-over card, revealed by growing from nothing to full size.
/// </summary>
public class Cards : MonoBehaviour
{
    [SerializeField]
    private float _revealTime = 0.25f;

    /// <summary>
    /// Scales the card up from nothing over the reveal time, in real time.
    /// </summary>
    public IEnumerator SwitchOnCard()
    {
        for (float t = 0f; t < _revealTime; t += Time.unscaledDeltaTime)
        {
            transform.localScale = Vector3.one * (t / _revealTime);
            yield return null;
        }
        transform.localScale = Vector3.one;
    }
}
