// Plain stand-in for the character's colour effects: a white flash of its renderers.
using UnityEngine;

/// <summary>
/// Flashes the character's renderers white for a moment.
/// </summary>
public class CharacterColors : MonoBehaviour
{
    private Renderer[] _renderers;
    private Color[] _colors;
    private float _flashTime;

    // A flash during a flash only lengthens it, so the saved colours stay the original ones.
    public void Flash()
    {
        if (_flashTime <= 0f)
        {
            _renderers = GetComponentsInChildren<Renderer>();
            _colors = new Color[_renderers.Length];
            for (int i = 0; i < _renderers.Length; i++)
            {
                _colors[i] = GetColor(_renderers[i]);
                SetColor(_renderers[i], Color.white);
            }
        }
        _flashTime = 0.1f;
    }

    private void Update()
    {
        if (_flashTime > 0f)
        {
            _flashTime -= Time.deltaTime;
            if (_flashTime <= 0f)
            {
                for (int i = 0; i < _renderers.Length; i++)
                {
                    SetColor(_renderers[i], _colors[i]);
                }
            }
        }
    }

    // A renderer without a material has no colour to change.
    private static Color GetColor(Renderer r) => r is SpriteRenderer s ? s.color : r.material != null ? r.material.color : Color.white;

    private static void SetColor(Renderer r, Color color)
    {
        if (r is SpriteRenderer s)
        {
            s.color = color;
        }
        else if (r.material != null)
        {
            r.material.color = color;
        }
    }
}
