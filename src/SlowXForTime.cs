/*
 * Damps a Rigidbody's horizontal velocity for a limited time, then removes itself.
 */
using UnityEngine;

public class SlowXForTime : MonoBehaviour
{
    private float _time = 0.3f;
    private float _slowM = 20f;

    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Awake runs inside AddComponent, so the body is found before time and m are set.
    /// </summary>
    public static void Slow(GameObject gO, float time, float m)
    {
        SlowXForTime s = gO.AddComponent<SlowXForTime>();
        s._time = time;
        s._slowM = m;
    }

    private void FixedUpdate()
    {
        _time -= Time.deltaTime;
        if (_time > 0f)
        {
            // Each physics step scales x velocity by 1 - deltaTime*m; with a 0.02 step and m of
            // 20, that factor is 0.6.
            _rigidbody.velocity = _rigidbody.velocity.WithX(_rigidbody.velocity.x * (1f - Time.deltaTime * _slowM));
        }
        else
        {
            Destroy(this);
        }
    }
}
