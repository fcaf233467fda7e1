// Plain stand-in for the active-ragdoll balance: keeps the settings its callers set.
using UnityEngine;

/// <summary>
/// The balance settings animation events switch: leg correction, height keeping, facing and upright forces.
/// </summary>
public class CharacterPhysics : MonoBehaviour
{
    public bool LegCorrection { get; private set; } = true;
    public bool MaintainHeightComponents { get; private set; } = true;
    public float FacingForceM { get; private set; } = 1f;
    public float HoldUprightForce { get; private set; } = 1f;

    public void SetLegCorrection(bool on) => LegCorrection = on;

    public void SetMaintainHeightComponents(bool on) => MaintainHeightComponents = on;

    public void SetFacingForceM(float m) => FacingForceM = m;

    public void SetHoldUprightForce(float force) => HoldUprightForce = force;
}
