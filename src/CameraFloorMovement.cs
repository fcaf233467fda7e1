// Plain stand-in for the camera's floor movement: it keeps the state its callers set and read.
using UnityEngine;

/// <summary>
/// Moves the camera; while a transform is forced on it, the camera follows that transform in x and y.
/// </summary>
public class CameraFloorMovement : SingletonBehaviour<CameraFloorMovement>
{
    private Transform _forceFollowTransform;

    /// <summary>
    /// Null releases the camera.
    /// </summary>
    public void SetForceFollowTransform(Transform target)
    {
        _forceFollowTransform = target;
    }

    private void LateUpdate()
    {
        if (_forceFollowTransform != null)
        {
            transform.position = _forceFollowTransform.position.WithZ(transform.position.z);
        }
    }
}
