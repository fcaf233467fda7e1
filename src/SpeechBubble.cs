using TMPro;
using UnityEngine;

/// <summary>
/// Shows a line of text above a head for a while, longer for longer lines, then hides.
/// </summary>
public class SpeechBubble : MonoBehaviour
{
    [SerializeField] private TMP_Text _text;

    private float _showTime;

    public void Talk(string text)
    {
        _text.text = text;
        _showTime = 2f + 0.05f * text.Length;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        _showTime -= Time.deltaTime;
        if (_showTime <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
