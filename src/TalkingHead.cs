/*
 * Animates a character's head while it speaks. Talk hides the solid sphere and shows the top and
 * bottom halves, Update swings those halves like a mouth for the talk time, and then the sphere is
 * restored. Talk(string) also shows the text in the speech bubble and sets the talk time from the
 * text's length.
 */
using UnityEngine;
using DG.Tweening;

public class TalkingHead : MonoBehaviour
{
    [SerializeField]
    private SpeechBubble _bubble;
    [SerializeField]
    private float _mouthAnimateSpeed = 19f;
    [SerializeField]
    private MeshRenderer _sphereRenderer;
    [SerializeField]
    private Transform _topHalfPivot;
    [SerializeField]
    private GameObject _topHalfHolder;
    [SerializeField]
    private Transform _bottomHalfPivot;

    private float _mouthCounter = 0f;
    private float _talkTime = 0f;
    private CharacterMovement _character;

    private void Start()
    {
        _sphereRenderer.enabled = true;
        _topHalfHolder.gameObject.SetActive(false);
        _bottomHalfPivot.gameObject.SetActive(false);
        _character = GetComponentInParent<CharacterMovement>();
    }

    public void Talk(float time)
    {
        _talkTime = time;
        _sphereRenderer.enabled = false;
        _topHalfHolder.gameObject.SetActive(true);
        _bottomHalfPivot.gameObject.SetActive(true);
        // At 270 degrees the sine is -1, so the mouth starts closed.
        _mouthCounter = 270f * Mathf.Deg2Rad;
    }

    private void Update()
    {
        // For enemies, pressing Tab makes them say a fixed line for 2 to 2.5 s.
        if (_character.Unit.Faction == FactionType.Enemy && Input.GetKeyDown(KeyCode.Tab))
        {
            Talk(2f + (Random.value * 0.5f));
            _bubble.Talk("YOU'RE FIRED!");
        }

        if (_talkTime > 0f)
        {
            // Turns the head toward the camera and flips it 180 degrees for characters facing
            // left.
            transform.LookAt(Camera.main.transform, Vector3.up);
            if (_character.FacingDirection < 0)
            {
                transform.Rotate(0f, 180f, 0f, Space.Self);
            }
            _talkTime -= Time.deltaTime;
            // Falls from 1 to 0 over the last 0.2 s, so the mouth closes smoothly.
            float fraction = Mathf.Clamp01(_talkTime * 5f);
            if (_talkTime < 0f)
            {
                _talkTime = 0f;
            }
            // The mouth speed wobbles by up to a third around _mouthAnimateSpeed.
            _mouthCounter += _mouthAnimateSpeed * (1f + Mathf.Sin(Time.time * _mouthAnimateSpeed * 0.4f) * 0.33f) * Time.deltaTime;
            // The opening t runs from 0 to 40 degrees times fraction; the top half tilts by 0.66
            // of it and the bottom half by 0.33.
            float t = (1f + Mathf.Sin(_mouthCounter)) * 20f * fraction;
            _topHalfPivot.transform.localEulerAngles = new Vector3(0f, _topHalfPivot.transform.localEulerAngles.y, -t * 0.66f);
            _bottomHalfPivot.transform.localEulerAngles = new Vector3(0f, 0f, t * 0.33f);
            _topHalfPivot.transform.localPosition = new Vector3(_topHalfPivot.transform.localPosition.x, t * 0.0015f, 0f);
            // Mirrors the top half once per full mouth cycle, offset by 0.2 of a cycle.
            if (Mathf.FloorToInt((_mouthCounter / (2 * Mathf.PI)) + 0.2f) % 2 == 1)
            {
                _topHalfPivot.transform.localPosition = _topHalfPivot.transform.localPosition.WithX(Mathf.Abs(_topHalfPivot.transform.localPosition.x));
                _topHalfPivot.transform.localEulerAngles = _topHalfPivot.transform.localEulerAngles.WithY(0f);
            }
            else
            {
                _topHalfPivot.transform.localPosition = _topHalfPivot.transform.localPosition.WithX(-Mathf.Abs(_topHalfPivot.transform.localPosition.x));
                _topHalfPivot.transform.localEulerAngles = _topHalfPivot.transform.localEulerAngles.WithY(180f);
            }

            if (_talkTime <= 0f)
            {
                transform.localEulerAngles = Vector3.zero;
                _sphereRenderer.enabled = true;
                _topHalfHolder.gameObject.SetActive(false);
                _bottomHalfPivot.gameObject.SetActive(false);
            }
        }
    }

    public void Talk(string text)
    {
        _bubble.Talk(text);
        // Half a second plus 0.045 s per character, so a 20-character line talks for 1.4 s.
        _talkTime = 0.5f + (0.045f * text.Length);
        _sphereRenderer.enabled = false;
        _topHalfHolder.gameObject.SetActive(true);
        _bottomHalfPivot.gameObject.SetActive(true);
        _mouthCounter = 270f * Mathf.Deg2Rad;
    }
}
