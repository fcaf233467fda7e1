/*
 * Plays a one-shot sprite sequence on the attached SpriteRenderer, advancing a sprite each time
 * accumulated time passes _frameRate, then destroys the GameObject after the last sprite.
 */
using UnityEngine;

public class AnimatedSprite : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _sprites;
    [SerializeField]
    private float _frameRate = 0.016667f;

    private SpriteRenderer _spriteRenderer;
    private int _frame;
    private float _counter;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // If the first frame is slow (deltaTime at least half a sprite period), the sequence
        // starts at a random sprite: 0, 1 or 2.
        if (Time.deltaTime >= _frameRate / 2f)
        {
            _frame = Random.Range(0, 3);
            _spriteRenderer.sprite = _sprites[_frame];
        }
        else
        {
            _spriteRenderer.sprite = _sprites[0];
        }
    }

    private void Update()
    {
        _counter += Time.deltaTime;
        // This loops so that one long frame can advance several sprites; for example, a period of
        // 0.016667 and a deltaTime of 0.04 advances two.
        while (_counter > _frameRate)
        {
            _counter -= _frameRate;
            _frame++;
            if (_frame < _sprites.Length)
            {
                _spriteRenderer.sprite = _sprites[_frame];
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }
    }
}
