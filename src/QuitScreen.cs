/*
 * Quits the application after _delay seconds, counted in capped steps: each frame takes off at
 * most 0.0334 seconds, so one long frame of 0.5 seconds shortens the wait by only 0.0334.
 */
using UnityEngine;

public class QuitScreen : MonoBehaviour
{
    [SerializeField]
    private float _delay = 2f;

    void Start()
    {
    }

    void Update()
    {
        if(_delay>0) {
            _delay -= Mathf.Clamp(Time.deltaTime, 0, 0.0334f);
        } else {
            // Called on every frame once the delay is spent; Application.Quit has no effect inside
            // the Unity editor.
            Application.Quit();  
        }
    }
}
