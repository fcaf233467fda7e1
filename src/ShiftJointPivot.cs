/*
 * Slides a ConfigurableJoint's connected anchor between its starting value and a target, moving
 * toward whichever end the last Shift call chose.
 */
using UnityEngine;

public class ShiftJointPivot : MonoBehaviour
{
    [SerializeField]
    private Vector3 _targetConnectedAnchor = Vector3.zero;
    [SerializeField]
    private float _shiftSpeed = 1f;

    private Vector3 _startingConnectedAnchor;
    private ConfigurableJoint _joint;

    /// <summary>
    /// Blend position from 0 (starting anchor) to 1 (target). With _shiftSpeed 1 a full shift takes
    /// one second, and reversing midway continues from the current value.
    /// </summary>
    private float _shiftCounter = 0f;
    private bool _shifted = false;

    private void Start()
    {
        _joint = GetComponent<ConfigurableJoint>();
        // Captured once here, so any later change to the joint's connected anchor is lost when the
        // blend next moves.
        _startingConnectedAnchor = _joint.connectedAnchor;
    }

    private void Update()
    {
        if (_shifted && _shiftCounter < 1f)
        {
            _shiftCounter = Mathf.Clamp01(_shiftCounter + (_shiftSpeed * Time.deltaTime));
            _joint.connectedAnchor = Vector3.Lerp(_startingConnectedAnchor, _targetConnectedAnchor, _shiftCounter);
        }
        else if (!_shifted && _shiftCounter > 0f)
        {
            _shiftCounter = Mathf.Clamp01(_shiftCounter - (_shiftSpeed * Time.deltaTime));
            _joint.connectedAnchor = Vector3.Lerp(_startingConnectedAnchor, _targetConnectedAnchor, _shiftCounter);
        }
    }

    public void ShiftToAlternatePivot()
    {
        _shifted = true;
    }

    public void ShiftToOriginalPivot()
    {
        _shifted = false;
    }
}
