// Plain stand-in for the scene's colour scheme: it keeps the state its callers set and read.
using System.Collections;
using UnityEngine;

/// <summary>
/// Blends the level's materials to a colour profile over a short time.
/// </summary>
public class ColorsController : SingletonBehaviour<ColorsController>
{
    [SerializeField]
    private Material _backgroundMaterial;
    [SerializeField]
    private Material _wallMaterial;
    [SerializeField]
    private Material _floorMaterial;
    [SerializeField]
    private float _transitionTime = 1f;

    public void StartTransition(ColorsProfile profile)
    {
        StartCoroutine(Transition(profile));
    }

    private IEnumerator Transition(ColorsProfile profile)
    {
        Material[] materials = { _backgroundMaterial, _wallMaterial, _floorMaterial };
        Color[] targets = { profile.backgroundColor, profile.wallColor, profile.floorColor };
        Color[] starts = { _backgroundMaterial.color, _wallMaterial.color, _floorMaterial.color };
        for (float t = 0f; t < _transitionTime; t += Time.unscaledDeltaTime)
        {
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].color = Color.Lerp(starts[i], targets[i], t / _transitionTime);
            }
            yield return null;
        }
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].color = targets[i];
        }
    }
}
