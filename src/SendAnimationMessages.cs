/*
 * Receives animation-event calls and turns each one into physics or gameplay effects on the
 * ragdoll owned by the parent CharacterMovement. Start caches that CharacterMovement and its
 * TalkingHead, so the handlers here expect Start to have run first. Many handlers multiply
 * authored X components by FacingDirection, so one set of values works for both facing sides.
 * Timed pushes are handed to AddForceForTime and AddTorqueForTime rather than applied here. Area
 * effects query overlap volumes on the opposing faction's layer and deduplicate per Health,
 * CharacterMovement or Rigidbody, because one ragdoll has several colliders. Coroutines on this
 * component run the staged follow-ups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SendAnimationMessages : MonoBehaviour {
	/// <summary>
	/// Multiplier on the walking, stepping and kicking leg forces, and on PushLeftLeg/PushRightLeg
	/// forces. The default of 1 keeps the authored magnitudes; for example, 0.5 turns the 45
	/// forward leg force into 22.5.
	/// </summary>
	[SerializeField] private float _walkForcesM = 1f;
    
    private CharacterMovement _movement;
    private TalkingHead       _talkingHead;
    
    /// <summary>
    /// Highest floor number for which CauseMobJustice has passed its spawn check. Starting at -1
    /// lets the first call pass on any floor numbered 0 or higher.
    /// </summary>
    private int               _highestMobJusticeFloor = -1;

    /// <summary>
    /// GetComponentInParent also searches this GameObject itself. The TalkingHead lookup passes
    /// true so an inactive head is still found; Talk, Shout and SayWords rely on it.
    /// </summary>
    void Start() {
	    _movement    = GetComponentInParent<CharacterMovement>();
	    _talkingHead = _movement.GetComponentInChildren<TalkingHead>(true);
    }

    /// <summary>
    /// Forward force of 45 times facing times the walk multiplier, given 0.14 as its duration. With
    /// facing -1 and a multiplier of 1, this is (-45, 0, 0).
    /// </summary>
    public void KickLeftLegForward() {
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f * _walkForcesM, Vector3.up * 0.3f, 0.14f);
    }

    public void KickRightLegForward() {
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f * _walkForcesM, Vector3.up * 0.3f, 0.14f);
    }
    
    /// <summary>
    /// The diagonal (facing, 1, 0) is scaled by 40, so the forward and upward components are each
    /// 40. With facing -1 this gives (-40, 40, 0). The duration is 0.16, slightly longer than the
    /// plain forward kick.
    /// </summary>
    public void KickLeftLegForwardAndUp() {
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, (Vector3.right * _movement.FacingDirection + Vector3.up) * 40f * _walkForcesM, Vector3.up * 0.3f, 0.16f);
    }

    public void KickRightLegForwardAndUp() {
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, (Vector3.right * _movement.FacingDirection + Vector3.up) * 40f * _walkForcesM, Vector3.up * 0.3f, 0.16f);
    }

    /// <summary>
    /// Gives the whole ragdoll 6 units of forward velocity and lifts the torso. It then puts two
    /// opposite-signed forward forces on the left leg with mirrored up offsets. The net horizontal
    /// push on the leg is (45 - 13) = 32 times facing, all for 0.44.
    /// </summary>
    public void PullLeftLegForward() {
	    _movement.AddVelocityToAllBodies(Vector3.right * _movement.FacingDirection * 6f);
	    AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * 25f, Vector3.zero, 0.44f);
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f, Vector3.up*0.5f, 0.44f);
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * -13f, -Vector3.up*0.5f, 0.44f);
    }

    /// <summary>
    /// The instant velocity is (4 * facing, 4, 0) for all bodies, followed by a 15 forward leg
    /// force. This kick ignores _walkForcesM.
    /// </summary>
    public void PowerKickLeftLegForward() {
	    _movement.AddVelocityToAllBodies(Vector3.right * _movement.FacingDirection * 4f + Vector3.up * 4f);
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 15f, Vector3.up * 0.5f, 0.44f);
    }

    /// <summary>
    /// instantForce has its X mirrored by facing and is added as velocity to all bodies. force is
    /// mirrored the same way and applied to the torso over messageData.time. For example,
    /// instantForce (2, 5, 0) with facing -1 becomes (-2, 5, 0). A missing asset is logged with the
    /// current movement state's name.
    /// </summary>
    public void LiftUp(AnimationMessageData messageData) {
	    if (messageData == null)
		    Debug.LogError("No message data " + _movement.CurrentMovementState.name);
	    
		_movement.AddVelocityToAllBodies(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection));
	    AddForceForTime.AddForce(_movement.Torso.gameObject, messageData.force.WithX(messageData.force.x * _movement.FacingDirection), messageData.offset, messageData.time);
    }
    
    
    /// <summary>
    /// Straight-up hop of 7 velocity for all bodies plus a 75 upward torso force for 0.34. No
    /// facing is involved.
    /// </summary>
    public void LiftUpShort() {
	    _movement.AddVelocityToAllBodies(Vector3.up * 1f * 7f);
	    AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * 75f, Vector3.up, 0.34f);
    }

    /// <summary>
    /// The added velocity is (4 * facing, 4.8, 0), since 1.2 * 4 = 4.8. It is followed by a brief
    /// 0.14 upward torso force.
    /// </summary>
    public void JumpForward() {
	    _movement.AddVelocityToAllBodies(Vector3.right * _movement.FacingDirection * 4f + Vector3.up * 1.2f * 4f);
	    AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * 75f, Vector3.up, 0.14f);
    }

    /// <summary>
    /// ySpeed is scaled by 4, the same as the forward component. A ySpeed of 1.2 reproduces
    /// JumpForward's velocity, but without the torso force.
    /// </summary>
    public void JumpForwardWithYForce(float ySpeed) {
	    _movement.AddVelocityToAllBodies(Vector3.right * _movement.FacingDirection * 4f + Vector3.up * ySpeed * 4f);
    }

    /// <summary>
    /// Torque about X uses the asset's speed and time. When no asset is given, it logs and falls
    /// back to -10 for 0.2.
    /// </summary>
    public void SpinBackwards(AnimationMessageData messageData) {
	    if(messageData != null) {
		    AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.X, messageData.speed, messageData.time);
	    } else {
		    Debug.LogError("Spin backwards " + _movement.CurrentMovementState.name);
	    	AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.X, -10f, 0.2f);
	    }
    }

    /// <summary>
    /// Combines an immediate impulse of half the force about the torso's local Y axis with a
    /// sustained Y torque of the full force for 0.3. For example, force 20 gives a 10 impulse, then
    /// 20 sustained.
    /// </summary>
    public void SpinCorkscrew(float force) {
	    _movement.Torso.AddRelativeTorque(0, force * 0.5f, 0, ForceMode.Impulse);
	    AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, force, 0.3f);
    }
    
    /// <summary>
    /// Same instant velocity and mirrored torso force as LiftUp, but with a fixed Vector3.up
    /// offset. It adds a Y torque of messageData.speed over the same messageData.time, so lift and
    /// spin end together.
    /// </summary>
    public void LiftUpAndSpin(AnimationMessageData messageData) {
	    if(messageData == null) {
		    Debug.LogError("Missing messagedata " + _movement.CurrentMovementState.name);
	    }
	    _movement.AddVelocityToAllBodies(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection));
	    AddForceForTime.AddForce(_movement.Torso.gameObject, messageData.force.WithX(messageData.force.x * _movement.FacingDirection), Vector3.up, messageData.time);
	    AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, messageData.speed, messageData.time);
    }
    
    /// <summary>
    /// Swings the leg with a -17 X torque while lifting it with 30 times the walk multiplier. The
    /// upward force uses a downward offset, and both last 0.14.
    /// </summary>
    public void KickLeftLegUp() {
	    AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, -17, 0.14f);
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.up * 30f * _walkForcesM, -Vector3.up*0.3f, 0.14f);
    }

    public void KickRightLegUp() {
	    AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, -17, 0.14f);
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, Vector3.up * 30f * _walkForcesM, -Vector3.up*0.3f, 0.14f);
    }

    /// <summary>
    /// Same forward and lift forces as StepLeftLeg with a fixed 0.3 duration. The torque is softer,
    /// -12 instead of -17, and lasts 0.2.
    /// </summary>
    public void StepLeftLegSlow() {
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f * _walkForcesM, Vector3.up * 0.3f, 0.3f);
	    AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, -12, 0.2f);
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.up * 30f * _walkForcesM, -Vector3.up*0.3f, 0.3f);
    }

    public void StepRightLegSlow() {
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f * _walkForcesM, Vector3.up * 0.3f, 0.3f);
	    AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, -12, 0.2f);
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, Vector3.up * 30f * _walkForcesM, -Vector3.up*0.3f, 0.3f);
    }
    
    /// <summary>
    /// The torque lasts 66% of forceDuration while the two forces use all of it. For example,
    /// forceDuration 0.3 gives torque for 0.198.
    /// </summary>
    public void StepLeftLeg(float forceDuration) {
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f * _walkForcesM, Vector3.up * 0.3f, forceDuration);
	    AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, -17, forceDuration*0.66f);
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.up * 30f * _walkForcesM, -Vector3.up*0.3f, forceDuration);
    }

    public void StepRightLeg(float forceDuration) {
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, Vector3.right * _movement.FacingDirection * 45f * _walkForcesM, Vector3.up * 0.3f, forceDuration);
	    AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, -17, forceDuration*0.66f);
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, Vector3.up * 30f * _walkForcesM, -Vector3.up*0.3f, forceDuration);
    }

    /// <summary>
    /// A zero speed skips the torque entirely. The timed force is mirrored and scaled by the walk
    /// multiplier. The instant part is a velocity change applied at a point offset along the leg's
    /// local up+forward direction, which is about 0.85 units away (sqrt(2) * 0.6). Applying it
    /// off-centre also changes the leg's spin, not only its velocity.
    /// </summary>
    public void PushLeftLeg(AnimationMessageData messageData) {
	    if(messageData.speed != 0f) {
		    AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, messageData.speed, messageData.time);
	    }
	    AddForceForTime.AddForce(_movement.LeftLeg.gameObject, messageData.force.WithX(messageData.force.x * _movement.FacingDirection) * _walkForcesM, -Vector3.up*0.3f, messageData.time);
	    _movement.LeftLeg.AddForceAtPosition(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection),  _movement.LeftLeg.transform.position + _movement.LeftLeg.transform.TransformDirection((Vector3.up + Vector3.forward)) * 0.6f, ForceMode.VelocityChange); // z offset is due to the current camera angle
    }
    
    /// <summary>
    /// Mirror of PushLeftLeg for the right leg; the two should be kept in step when either is
    /// changed.
    /// </summary>
    public void PushRightLeg(AnimationMessageData messageData) {
	    if(messageData.speed != 0f) {
		    AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, messageData.speed, messageData.time);
	    }
	    AddForceForTime.AddForce(_movement.RightLeg.gameObject, messageData.force.WithX(messageData.force.x * _movement.FacingDirection) * _walkForcesM, -Vector3.up*0.3f, messageData.time);
	    _movement.RightLeg.AddForceAtPosition(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection),  _movement.RightLeg.transform.position + _movement.RightLeg.transform.TransformDirection((Vector3.up + Vector3.forward)) * 0.6f, ForceMode.VelocityChange); // z offset is due to the current camera angle
    }
    
    /// <summary>
    /// Torque of 167 about X on the torso for 0.14.
    /// </summary>
    public void SpinSpineForward() {
	    AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.X, 167, 0.14f);
    }

    /// <summary>
    /// Acts on the torso, not the head, with a weaker 67 X torque for 0.14.
    /// </summary>
    public void SpinHeadForward() {
	    AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.X, 67, 0.14f);
    }

    /// <summary>
    /// This overload takes a force, a duration and a flag instead of an offset. Dividing by time
    /// keeps force × time equal to the authored force. For example, force.x 30 over 0.15 gives 200.
    /// Without an asset, it uses a fixed 100 along facing for 0.15.
    /// </summary>
    public void PushHeadForward(AnimationMessageData messageData) {
	    if(messageData != null) {
		    AddForceForTime.AddForce(_movement.Head.gameObject, messageData.force.WithX(messageData.force.x * _movement.FacingDirection) / messageData.time, messageData.time, true);
	    }else{
		    Debug.Log("Push head forward  .... no data" + _movement.CurrentMovementState.name);
		    AddForceForTime.AddForce(_movement.Head.gameObject, Vector3.right * 100f * _movement.FacingDirection, 0.15f, true);
	    }
    }
    
    /// <summary>
    /// Graded push up the chain: torso ×3, Spine1 ×5, Spine2 ×8. For example, force 10 with facing
    /// -1 gives X forces of -30, -50 and -80, each for 0.15.
    /// </summary>
    public void PushSpineForward(float force) {
	    AddForceForTime.AddForce(_movement.Torso.gameObject, new Vector3(_movement.FacingDirection * force * 3f, 0, 0), 0.15f, true);
	    AddForceForTime.AddForce(_movement.Spine1.gameObject, new Vector3(_movement.FacingDirection * force * 5f, 0, 0), 0.15f, true);
	    AddForceForTime.AddForce(_movement.Spine2.gameObject, new Vector3(_movement.FacingDirection * force * 8f, 0, 0), 0.15f, true);
    }
    
    /// <summary>
    /// The asset is passed unchanged to the movement's LockTorsoHeight component. A missing asset
    /// is only logged first.
    /// </summary>
    public void LockTorsoHeight(AnimationMessageData messageData) {
	    if(messageData == null) {
		    Debug.LogError("No message data " + _movement.CurrentMovementState.name);
	    }
	    _movement.LockTorsoHeight.LockForTime(messageData);
    }
    
    public void JumpUp(float velocity) {
	    _movement.AddVelocityToAllBodies(Vector3.up * velocity);
    }
    
    /// <summary>
    /// instantForce is added to the left hand's velocity only, not to the whole ragdoll. force.x
    /// drives the hand forward for 0.2, while force.y lifts the torso for 0.12.
    /// </summary>
    public void PunchLeftHand(AnimationMessageData messageData) {
	    _movement.LeftHand.velocity += messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection);
	    AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.right * _movement.FacingDirection * messageData.force.x, Vector3.up*0.3f, 0.2f);
	    AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * messageData.force.y, Vector3.up*0.3f, 0.12f);
    }

    /// <summary>
    /// Like PunchLeftHand, but the hand force gets an extra Vector3.up, which adds 1 to its Y.
    /// </summary>
    public void PunchRightHand(AnimationMessageData messageData) {
	    _movement.RightHand.velocity += messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection);
	    AddForceForTime.AddForce(_movement.RightHand.gameObject, Vector3.right * _movement.FacingDirection * messageData.force.x + Vector3.up, Vector3.up*0.3f, 0.2f);
	    AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * messageData.force.y, Vector3.up*0.3f, 0.12f);
    }

    /// <summary>
    /// The asset parameter is not read; a fixed 150 upward force is applied to the hand for 0.2.
    /// </summary>
    public void PushLeftHandUp(AnimationMessageData messageData) {
	    AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.up * 150f, Vector3.up*0.3f, 0.2f);
    }

    public void PushRightHandUp(AnimationMessageData messageData) {
	    AddForceForTime.AddForce(_movement.RightHand.gameObject, Vector3.up * 150f, Vector3.up*0.3f, 0.2f);
    }
    
    /// <summary>
    /// Small whole-body hop of (2 * facing, 3, 0), then a 50 forward force on the left hand.
    /// </summary>
    public void HaymakerLeftHand() {
	    _movement.AddVelocityToAllBodies(Vector3.up * 3f + Vector3.right * _movement.FacingDirection*2f);
	    AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.right * _movement.FacingDirection * 50f, Vector3.up*0.3f, 0.2f);
    }
    
    /// <summary>
    /// Each hand gets (40 * facing, -100, 0) for 0.2.
    /// </summary>
    public void PushHandsDown() {
	    AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.down * 100f + _movement.FacingDirection*Vector3.right*40f, Vector3.up*0.3f, 0.2f);
	    AddForceForTime.AddForce(_movement.RightHand.gameObject, Vector3.down * 100f + _movement.FacingDirection*Vector3.right*40f, Vector3.up*0.3f, 0.2f);
    }
    
    /// <summary>
    /// Both hands get 90 along facing for 0.15.
    /// </summary>
    public void PushHandsForward() {
	    AddForceForTime.AddForce(_movement.LeftHand.gameObject,  _movement.FacingDirection * Vector3.right * 90f, Vector3.up*0.3f, 0.15f);
	    AddForceForTime.AddForce(_movement.RightHand.gameObject, _movement.FacingDirection * Vector3.right * 90f, Vector3.up*0.3f, 0.15f);
    }

    /// <summary>
    /// A positive facing picks the left leg. Zero or negative facing picks the right leg.
    /// </summary>
    public void FrontFootForward() {
	    if(_movement.FacingDirection > 0) {
		    KickLeftLegUp();
	    } else {
	    	KickRightLegUp();
	    }
    }

    /// <summary>
    /// Visual only; it flashes the health colorizer.
    /// </summary>
    public void Shock() {
	    _movement.Health.Colorizer.Flash();
    }

    /// <summary>
    /// The int is cast to WeaponType. The same value is used for the visible weapon and stored on
    /// the current movement state's showWeaponType.
    /// </summary>
    public void ShowWeapon(int weaponType) {
	    _movement.WeaponVisibility.ShowWeapon((WeaponType)weaponType);
	    _movement.CurrentMovementState.showWeaponType = (WeaponType)weaponType;
    }

    /// <summary>
    /// ExitState, PerformAction and GrabWithBothHands pass their arguments straight to
    /// CharacterMovement.
    /// </summary>
    public void ExitState() {
	    _movement.ExitState();
    }

    public void LeftFootStep() {
    }

	public void RightFootStep() {
	}

	public void PerformAction(AnimationMessageData data) {
		_movement.PerformAction(data);
	}

	/// <summary>
	/// Fires first, then calls TryUseAmmo. With no current weapon, only an error naming the current
	/// state is logged and no ammo is touched.
	/// </summary>
	public void FireWeapon() {
		if(_movement.WeaponVisibility.CurrentWeapon != null) {
			_movement.WeaponVisibility.CurrentWeapon.Fire(_movement);
			_movement.TryUseAmmo();
		} else {
			Debug.LogError("No weapon " + _movement.CurrentMovementState.name);
		}
	}

	public void GrabWithBothHands(float time) {
		_movement.GrabWithBothHands(time);
	}
	
	/// <summary>
	/// The parameterless form is the non-forced release.
	/// </summary>
	public void ShakeOffGrabbedEnemies() {
		ShakeOffGrabbedEnemies(false);
	}
	
	/// <summary>
	/// Sphere of radius 1.2 around the torso's centre of mass, on the layer of the opposing
	/// faction. Each CharacterMovement reached through a hit collider's parents gets ReleaseGrab
	/// once. The list dedupes it across that ragdoll's several colliders.
	/// </summary>
	public void ShakeOffGrabbedEnemies(bool forced) {
		Collider[] colliders = Physics.OverlapSphere(_movement.Torso.worldCenterOfMass, 1.2f, _movement.Unit.Faction == FactionType.Hero ? (int)Layers.EnemyUnits : (int)Layers.Heroes);
		
		if(colliders.Length > 0) {
			List<CharacterMovement> checkedMoves = new List<CharacterMovement>();
			foreach(var col in colliders) {
				CharacterMovement move = col.GetComponentInParent<CharacterMovement>();
				if(!checkedMoves.Contains(move)) {
					move.ReleaseGrab(forced);
					checkedMoves.Add(move);
				}
			}
		}
	}
	
	/// <summary>
	/// Looks up AssignCharacterLayers on the movement's GameObject on every call.
	/// </summary>
	public void StartDodging(float time) {
		_movement.GetComponent<AssignCharacterLayers>().StartDodging(time);
	}
	
	public void SetStunInvulnerabilityTime(float time) {
		_movement.SetStunInvulnerabilityTime(time);
	}
	
	/// <summary>
	/// Logs, then sets the Health invulnerable for the given time.
	/// </summary>
	public void SetInvulnerabilityTime(float time) {
		Debug.Log("Set invulnerable");
		_movement.Health.SetInvulnerable(time);
	}
	
	public void CancelStun() {
		_movement.CancelStun();
	}
	
	/// <summary>
	/// Both targetting calls expect a current weapon to be equipped.
	/// </summary>
	public void StartWeaponTargetting() {
		_movement.WeaponVisibility.CurrentWeapon.StartTargetting();
	}
	
	public void StopWeaponTargetting() {
		_movement.WeaponVisibility.CurrentWeapon.StopTargetting();
	}
	
	/// <summary>
	/// The fist, foot and head enable calls pass straight through to CharacterMovement.
	/// </summary>
	public void EnableLeftFist()  {
		_movement.EnableLeftFist();
	}

	public void EnableLeftFoot()  {
		_movement.EnableLeftFoot();
	}

	public void EnableRightFist() {
		_movement.EnableRightFist();
	}

	public void EnableRightFoot() {
		_movement.EnableRightFoot();
	}

	public void EnableHeadDamager() {
		_movement.EnableHeadDamager();
	}

	/// <summary>
	/// Disable/EnableLegCorrection form a toggle pair on CharacterPhysics.
	/// </summary>
	public void DisableLegCorrection() {
		_movement.CharacterPhysics.SetLegCorrection(false);
	}
	
	public void EnableLegCorrection() {
		_movement.CharacterPhysics.SetLegCorrection(true);
	}

	/// <summary>
	/// Turns off four stabilisers at once: leg correction, height maintenance, the facing force
	/// (multiplier 0) and the upright force (0). Calls elsewhere must restore any of them that are
	/// needed again.
	/// </summary>
	public void DisableMaintainingDirection() {
		_movement.CharacterPhysics.SetLegCorrection(false);
		_movement.CharacterPhysics.SetMaintainHeightComponents(false);
		_movement.CharacterPhysics.SetFacingForceM(0f);
		_movement.CharacterPhysics.SetHoldUprightForce(0f);
	}
	
	public void DisableMaintainingHeights() {
		_movement.CharacterPhysics.SetMaintainHeightComponents(false);
	}

	/// <summary>
	/// Only Hero-faction units release control here; for others the call does nothing.
	/// </summary>
	public void ReleaseControlOnMovementState() {
		if(_movement.Unit.Faction == FactionType.Hero) {
			_movement.ReleaseControlOnMovementState();
		}
	}

	public void PlaySwishSound() {
		_movement.PlaySwishSound();
	}
	
	/// <summary>
	/// The sound plays at the torso's centre of mass.
	/// </summary>
	public void PlaySound(EffectSoundBank sound) {
		sound.Play(_movement.Torso.worldCenterOfMass);
	}

	public void Talk(float time) {
		_talkingHead.Talk(time);
	}

	/// <summary>
	/// The head talks for messageData.time. Sparks start at the TalkingHead, offset force.x/64
	/// along facing; force.x 64 puts them 1 unit ahead. Their direction combines force.x along
	/// facing and force.y upward. A size of 0 or less falls back to 1. The optional sound plays at
	/// the head.
	/// </summary>
	public void Shout(AnimationMessageData messageData) {
		Talk(messageData.time);
		SingletonBehaviour<EffectsController>.Instance.MakeSparks(_talkingHead.transform, _movement.FacingDirection * Vector3.right * messageData.force.x/64f, Vector3.right * messageData.force.x * _movement.FacingDirection + Vector3.up * messageData.force.y, 15, messageData.size>0f ? messageData.size : 1f, _movement.Unit.Faction);
		if(messageData.sound != null) {
			messageData.sound.Play(_movement.Head.transform.position);
		}
	}
	
	/// <summary>
	/// Headaches go through UnitManager for this unit. The ring effect is placed at the head's
	/// centre of mass on this unit's floor.
	/// </summary>
	public void CauseFloorWideHeadaches() {
		SingletonBehaviour<UnitManager>.Instance.CauseHeadachesAcrossFloor(_movement.Unit);
		SingletonBehaviour<EffectsController>.Instance.MakeMindAttackRing(_movement.Head.worldCenterOfMass, _movement.Unit.Floor);
	}

	/// <summary>
	/// The boost needs all of these: a Hero, a vocal-effect asset, an existing PassiveManager, and
	/// HasLoudMouth. HasInstance is checked before Instance by short-circuit. When boosted, range
	/// ×1.6 and force ×1.3; for example, range 3 becomes 4.8.
	/// </summary>
	public void ForcePush(AnimationMessageData messageData) {
		if(messageData == null) {
			Debug.LogError("Force push, null data " + _movement.CurrentMovementState.name);
		}
		
		bool upgradeSpeech = _movement.Unit.Faction == FactionType.Hero && messageData.isVocalEffect && SingletonBehaviour<PassiveManager>.HasInstance && SingletonBehaviour<PassiveManager>.Instance.HasLoudMouth();
		
		ForcePush(messageData.range*(upgradeSpeech ? 1.6f : 1f), messageData.force*(upgradeSpeech ? 1.3f :1f), messageData.speed);
	}

	/// <summary>
	/// The box is centred half the range ahead of the head with half-width range/2, so it spans
	/// from the head to range ahead. With range 4 and facing 1, it covers head.x to head.x + 4.
	/// Each enemy Health gets zero-amount Force damage carrying the mirrored velocity and the
	/// explosion force.
	/// </summary>
	public void ForcePush(float range, Vector3 velocity, float explosionForce) {
		Vector3 center = _movement.Head.worldCenterOfMass + _movement.FacingDirection * range * 0.5f * Vector3.right;
		Collider[] colliders = Physics.OverlapBox(center, new Vector3(range / 2f, 1f, 2f), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? (int)Layers.EnemyUnits : (int)Layers.Heroes);

		foreach(var unit in SingletonBehaviour<UnitManager>.Instance.GetAllEnemyHealthsInColliders(colliders, _movement.Unit)) {
			unit.TakeDamage(new Damage(_movement.Unit, 0f, DamageType.Force, _movement.Torso, center, velocity.WithX(velocity.x * _movement.FacingDirection), null, explosionForce, null));
		}
	}
	
	/// <summary>
	/// Box centred on the torso, reaching range/2 to each side and 2.2 up and down. Because ?:
	/// binds looser than |, Heroes use EnemyUnits and others use Heroes|EnemyUnits. specialEffect
	/// lifts the opposing-faction requirement; same-floor remains required.
	/// </summary>
	public void ForceSuction(AnimationMessageData messageData) {
		Vector3 center = _movement.Torso.worldCenterOfMass;
		Collider[] colliders = Physics.OverlapBox(center, new Vector3(messageData.range / 2f, 2.2f, 2f), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? (int)Layers.EnemyUnits : (int)Layers.Heroes | (int)Layers.EnemyUnits);
		List<Health> processed = new List<Health>();
		foreach(var collider in colliders) {
			Health unit = collider.GetComponentInParent<Health>();
			if(unit != null) {
				if(unit.Unit.Faction != _movement.Unit.Faction || messageData.specialEffect) {
					if(unit.Unit.Floor == _movement.Unit.Floor) {
						Rigidbody rb = collider.GetComponentInParent<Rigidbody>();
						if(rb != null) {
							// A negated explosion force pulls bodies toward the head plus offset.
							// Bodies lighter than 1 get it scaled by their mass, so mass 0.5 gets
							// half of force.x, while heavier ones get the full value. Body forces
							// run for each hit collider; damage is limited to once per Health by
							// the list.
							rb.AddExplosionForce(-messageData.force.x * (rb.mass<1f ? rb.mass : 1f), _movement.Head.worldCenterOfMass + messageData.offset, messageData.range*1.4f, messageData.forwardForce, ForceMode.Impulse);
							rb.AddForce(messageData.instantForce, ForceMode.VelocityChange);
						}

						if(!processed.Contains(unit)) {
							unit.TakeDamage(new Damage(_movement.Unit, 0f, DamageType.Force, _movement.Torso, center, Vector3.up * 0.4f, null, 3f, null));
							processed.Add(unit);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Centre is the midpoint of the two hand ends. The first pass hits opposing units within 4 on
	/// this floor. Each Health is damaged once with no source unit and has its head made fragile.
	/// Each hit collider's body gets an explosion force of radius 3.
	/// </summary>
	public void CauseThunderClap(float force) {
	    Vector3 center = (_movement.LeftHandEnd.position + _movement.RightHandEnd.position)/2f;
		Collider[] colliders = Physics.OverlapSphere(center, 4f, _movement.Unit.Faction == FactionType.Hero ? (int)Layers.EnemyUnits : (int)Layers.Heroes);

		List<Health> processed = new List<Health>();
		foreach(var collider in colliders) {
			Health unit = collider.GetComponentInParent<Health>();
			if(unit != null) {
				if(unit.Unit.Faction != _movement.Unit.Faction) {
					if(unit.Unit.Floor == _movement.Unit.Floor) {
						if(!processed.Contains(unit)) {
							unit.TakeDamage(new Damage(null, 0f, DamageType.Force, _movement.Torso, center, Vector3.up * 4f, null, 3f, null));
							processed.Add(unit);
							unit.Unit.Movement.HeadBecomeFragile();
						}

						Rigidbody rb = collider.GetComponentInParent<Rigidbody>();
						if(rb != null) {
							rb.AddExplosionForce(force, center, 3f, 1f, ForceMode.Impulse);
						}
					}
				}
			}
		}
		// Second pass: bodies of both factions within 3.4, each Rigidbody pushed once with radius
		// 6. Bodies from the first pass can be pushed again here.
		colliders = Physics.OverlapSphere(center, 3.4f, (int)Layers.HeroBody | (int)Layers.EnemyBody);

		List<Rigidbody> movedRbs = new List<Rigidbody>();
		foreach(var collider in colliders) {
			Rigidbody rb = collider.GetComponentInParent<Rigidbody>();
			if(rb != null) {
				if(!movedRbs.Contains(rb)) {
					// Floors are 4 units tall here: a centre of mass at y 9.5 gives floor 2, so
					// bodies on other floors inside the sphere are skipped.
					if(Mathf.FloorToInt(rb.worldCenterOfMass.y / 4f) == _movement.Unit.Floor) {
						rb.AddExplosionForce(force, center, 6f, 1f, ForceMode.Impulse);
						movedRbs.Add(rb);
					}
				}
			}
		}
	}
	
	public void TryGetUp() {
		_movement.TryGetUp();
	}
	
	/// <summary>
	/// Plays the optional sound at the torso. hasWallPass needs specialEffect and IsInAir(1f, 0f)
	/// to report false. A meaningful instantForce (magnitude over 0.1) first zeroes any downward
	/// torso velocity; for example, vy -3 gets +3. It then adds the mirrored velocity, plus 2 up
	/// with wall pass. The torso force is divided by time, as in PushHeadForward.
	/// </summary>
	public void MakeFart(AnimationMessageData data) {
		if(data.sound != null) {
			data.sound.Play(_movement.Torso.transform.position);
		}
		
		bool hasWallPass = data.specialEffect && !_movement.IsInAir(1f, 0f);

		if(data.instantForce.magnitude > 0.1f) {
			if(_movement.Torso.velocity.y<0f) _movement.Torso.velocity += Vector3.up*-_movement.Torso.velocity.y;
			_movement.AddVelocityToAllBodies(data.instantForce.WithX(data.instantForce.x * _movement.FacingDirection) + (hasWallPass ? Vector3.up*2f : Vector3.zero));
		}
		AddForceForTime.AddForce(_movement.Torso.gameObject, data.force.WithX(data.force.x * _movement.FacingDirection) / data.time, data.time, true);
		if(data.forwardForce != 0f) {	
			// The optional forward push follows the torso's own forward axis. The returned
			// component is given a local offset and switched to local direction.
			AddForceForTime forwardPush = AddForceForTime.AddForce(_movement.Torso.gameObject, data.forwardForce*_movement.Torso.transform.forward / data.time, data.time, true);
			forwardPush.SetLocalOffset(Vector3.forward - Vector3.up*0.2f);
			forwardPush.SetLocalDirection();
		}
		
		// Facing is flipped only for the ForcePush call so the 2.9 box extends behind the head,
		// then restored at once.
		int oldFacing = _movement.FacingDirection;
		_movement.ForceFacingDirection(-oldFacing);
		ForcePush(2.9f, Vector3.up * 0.4f, 3f);
		_movement.ForceFacingDirection(oldFacing);
	
		// Four alternating-sign Y torques of 0.15 each. The extra last argument steps by 0.15, the
		// same as each duration, giving a back-and-forth sway.
		AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, -data.speed, 0.15f);
		AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, data.speed, 0.15f, 0.15f);
		AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, -data.speed, 0.15f, 0.3f);
		AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, data.speed, 0.15f, 0.45f);
		
		// The cloud starts 0.2 behind the torso. Its direction is the mirrored asset direction,
		// with Y replaced by 2 under wall pass, plus one unit against facing and four times the
		// flattened backward torso axis.
		SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass+_movement.Torso.transform.forward*-0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection).WithY(!hasWallPass ? data.direction.y : 2f) + Vector3.right*_movement.FacingDirection*-1f + _movement.Torso.transform.forward.WithZ(0)*-4f);

		
		if(data.specialEffect) {
			SingletonBehaviour<CameraShake>.Instance.ShakeRumble(0.4f, 0.6f, 1.5f, 1f);
			
			StartCoroutine(EggMayoFartRoutine(data));
		}
	}

	/// <summary>
	/// Facing is read once, so the five projectiles all aim back and down at (-0.64 * facing,
	/// -0.64) × 25, each with up to 8 of random jitter. The torso position is re-read at each step.
	/// Clouds follow the second and fifth projectiles and once more 0.16 later, about 0.48 in
	/// total.
	/// </summary>
	private IEnumerator EggMayoFartRoutine(AnimationMessageData data) {
		Vector3 direction = new Vector3(_movement.FacingDirection * -0.64f, -0.64f, 0f);
		
		SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, direction*25f + Random.onUnitSphere*8f);
		yield return new WaitForSeconds(0.08f);
		SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, direction*25f + Random.onUnitSphere*8f);
		yield return new WaitForSeconds(0.08f);
		SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass+_movement.Torso.transform.forward*-0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection) + Vector3.right*_movement.FacingDirection*-1f + _movement.Torso.transform.forward.WithZ(0)*-4f);
		SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, direction*25f + Random.onUnitSphere*8f);
		yield return new WaitForSeconds(0.08f);
		SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, direction*25f + Random.onUnitSphere*8f);
		yield return new WaitForSeconds(0.08f);
		SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, direction*25f + Random.onUnitSphere*8f);
		SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass+_movement.Torso.transform.forward*-0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection) + Vector3.right*_movement.FacingDirection*-1f + _movement.Torso.transform.forward.WithZ(0)*-4f);
		yield return new WaitForSeconds(0.16f);
		SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass+_movement.Torso.transform.forward*-0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection) + Vector3.right*_movement.FacingDirection*-1f + _movement.Torso.transform.forward.WithZ(0)*-4f);


		yield return null;
	}

	/// <summary>
	/// Box ahead of the head with Z flattened to 0, same shape as ForcePush.
	/// </summary>
	public void CauseGossip(AnimationMessageData data) {
		Collider[] colliders = Physics.OverlapBox(_movement.Head.worldCenterOfMass.WithZ(0) + _movement.FacingDirection * data.range * 0.5f * Vector3.right, new Vector3(data.range / 2f, 1f, 2f), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? (int)Layers.EnemyUnits : (int)Layers.Heroes);

		List<Unit> units = SingletonBehaviour<UnitManager>.Instance.GetAllEnemyUnitsInColliders(colliders, _movement.Unit);

		Debug.Log("CauseGossip  units " + units.Count);
		// With several units, bosses are removed from the candidates only. The loop bound count/3f
		// picks ceil(count/3): 2 units give 1 pick, 4 give 2, 6 give 2. Each pick turns Neutral
		// for data.time, drops its target and pauses.
		if(units.Count > 1) {
			
			List<Unit> tempList = new List<Unit>(units);
			
			List<Unit> vipperList = new List<Unit>();
			for(int i = tempList.Count - 1; i >= 0; i--) {
				if(tempList[i].IsBoss) {
					tempList.RemoveAt(i);
				}
			}

			for(int i = 0; i < units.Count / 3f; i++) {
				if(tempList.Count > 0) {
					int index = Random.Range(0, tempList.Count);

					Unit vipper = tempList[index];

					vipper.AssignNewFaction(FactionType.Neutral, data.time);

					vipper.AI.ClearEnemyTarget();

					vipper.AI.PauseInput(0.4f);

					// If PlayMovementState returns false the state is queued instead, so it still
					// runs later.
					if(data.playMovementState != null && !vipper.Movement.PlayMovementState(data.playMovementState)) {

						vipper.Movement.QueueMovementState(data.playMovementState);
					}

					vipperList.Add(vipper);

					tempList.RemoveAt(index);
				}
			}

			// Non-picked units with AI, bosses included, are only distracted: target cleared,
			// flash, 0.4 pause. If every unit was a boss, nobody is picked and nothing happens.
			if(vipperList.Count > 0) {
				foreach(Unit unit in units) {
					if(!vipperList.Contains(unit) && unit.AI != null) {
						unit.AI.ClearEnemyTarget();
						unit.Movement.CharacterColors.Flash();
						unit.AI.PauseInput(0.4f);
					}
				}

				Debug.Log("stun other  units");
			}
		} else if(units.Count > 0) {
			Unit unit = units[0];
			unit.AI.ClearEnemyTarget();
			unit.Movement.CharacterColors.Flash();
			unit.AI.PauseInput(0.4f);
			if(data.playMovementState != null && !unit.Movement.PlayMovementState(data.playMovementState)) {
				unit.Movement.QueueMovementState(data.playMovementState);
			}
			
			Debug.Log("Only one unit");
		}
	}

	/// <summary>
	/// Box centred on the head, reaching range/2 each way. Sleep lines run both ways with length
	/// range × speed. Dead or airborne units are dropped first.
	/// </summary>
	public void CauseSleepiness(AnimationMessageData data) {
		Vector3 center = _movement.Head.worldCenterOfMass.WithZ(0);
		Collider[] colliders = Physics.OverlapBox(center, new Vector3(data.range / 2f, 1f, 2f), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? (int)Layers.EnemyUnits : (int)Layers.Heroes);
		
		List<Unit> units = SingletonBehaviour<UnitManager>.Instance.GetAllEnemyUnitsInColliders(colliders, _movement.Unit);
		SingletonBehaviour<EffectsController>.Instance.MakeSleepLine(center + Vector3.right*0.25f, Vector3.right*data.range * data.speed);
		SingletonBehaviour<EffectsController>.Instance.MakeSleepLine(center + Vector3.left*0.25f,  Vector3.left*data.range * data.speed);
		for(int i = units.Count - 1; i >= 0; i--) {
			if(!units[i].Health.IsAlive || units[i].Movement.IsInAir(1f, 0f)) {
				units.RemoveAt(i);
			}
		}
		
		// maxDist starts at 0, so only a unit at a non-zero X distance can be chosen. The farthest
		// one is forced into specialMovementState and stunned for data.time + 2.
		if(units.Count > 0 && data.extraSpecialEffect && data.specialMovementState!=null) {
			int chosenIndex = -1;
			float maxDist = 0f;
			 for(int i = 0; i < units.Count; i++) {
				 if(units[i].Health.IsAlive && !units[i].Movement.IsInAir(1f, 0f)) {
					 float d = Mathf.Abs(units[i].Movement.Torso.worldCenterOfMass.x - _movement.Torso.worldCenterOfMass.x);
					 if(d > maxDist) {
						 maxDist = d;
						 chosenIndex = i;
					 }
				 }
			 }

			 if(chosenIndex >= 0) {
				units[chosenIndex].Movement.PlayMovementState(data.specialMovementState, true);
				units[chosenIndex].Movement.SetStunTime(data.time + 2f);
				units.RemoveAt(chosenIndex);
			 }
			 
			 
			 // With more than 3 left, (count - 1)/3.1 picks run: 4 units give 1, 5 give 2, 7 give
			 // 2. Each pick is random and removed from the list.
			 if(units.Count > 3) {
				 int count = units.Count;
				for(int i = 0; i < (count-1)/3.1f; i++) {
					int index = Random.Range(0, units.Count);
					units[index].Movement.PlayMovementState(data.specialMovementState, true);
					units[index].Movement.SetStunTime(data.time + 2f);
					
					units.RemoveAt(index);
				}
			 }
		}
		
		// Remaining grounded units moving up slower than 1 are stunned for data.time. The state is
		// played only if they are not already stunned.
		foreach(var unit in units) {
			if(unit.Health.IsAlive && !unit.Movement.IsInAir(1f, 0f) && unit.Movement.Torso.velocity.y<1f) {
				if(!unit.Movement.IsStunned) {
					unit.Movement.PlayMovementState(data.playMovementState, true);
				}

				unit.Movement.SetStunTime(data.time);
			}
		}
	}

	/// <summary>
	/// bossOnFloor is true if any enemy on this floor is a boss.
	/// </summary>
	public void CauseMobJustice(AnimationMessageData data) {
		List<Unit> enemies = SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(_movement.Unit);

		bool bossOnFloor = false;
		if(enemies.Count > 0) {
			for(int i = enemies.Count - 1; i >= 0; i--) {
				if(enemies[i].IsBoss) {
					bossOnFloor = true;
				}
			}
		}
		
		if(SingletonBehaviour<LevelGenerator>.HasInstance) {
			FloorHolder floor = SingletonBehaviour<LevelGenerator>.Instance.GetFloor(_movement.Floor);
			// A spawn check passes when a boss is present or the floor is higher than any before;
			// the floor is recorded even without an elevator. The wave size is 1 + (1 above floor
			// 10) + floor % 2. For example, floor 11 gives 3 and floor 4 gives 1.
			if(bossOnFloor || floor.FloorNumber>_highestMobJusticeFloor) {
				_highestMobJusticeFloor = floor.FloorNumber;
				if(floor.Elevator!=null) {
					SingletonBehaviour<EnemySpawner>.Instance.SpawnNeutralWave(floor, 1 + (floor.FloorNumber > 10 ? 1 : 0) + (floor.FloorNumber%2));
				}
			}
		}
		
		// Needs at least two enemies and one non-boss. The furthest enemy along facing is tried
		// first and rejected if it is a boss.
		if(enemies.Count > 1) {
			bool canFightEnemy = false;
			for(int i = enemies.Count - 1; i >= 0; i--) {
				if(!enemies[i].IsBoss) {
					canFightEnemy = true;
				}
			}
			Unit vipper = null;
			
			if(canFightEnemy) {
				Unit furthestEnemy = SingletonBehaviour<UnitManager>.Instance.GetFurthestEnemyOnFloor(_movement.Unit, _movement.FacingDirection);

				if(furthestEnemy != null && !furthestEnemy.IsBoss) {
					vipper = furthestEnemy;
				}
			}
			
			if(vipper == null && enemies.Count > 1 && canFightEnemy) {
				int counter = 40;
				// The loop makes at least 40 random draws and keeps going after that until a
				// non-boss is drawn. canFightEnemy guarantees one exists.
				while(counter > 0 || vipper == null || vipper.IsBoss) {
					counter--;
					int index = Random.Range(0, enemies.Count);

					vipper = enemies[index];
				}
			}
			
			// The chosen unit turns Neutral for data.time and flees. A busy worker is told to stop
			// working; otherwise it pauses and plays the optional state.
			if(vipper!=null) {

				vipper.AI.ClearEnemyTarget();

				vipper.AssignNewFaction(FactionType.Neutral, data.time);
				vipper.AI.TransitionToFleeingState();

				if(vipper.Movement.IsBusyWorking()) {
					vipper.AI.TryStopWorking();
					
				} else {
					vipper.AI.PauseInput(0.4f);
				
					if(data.playMovementState != null) {
						vipper.Movement.PlayMovementState(data.playMovementState);
					}	
				}
				

				// Others on the chosen unit's floor pause and target it for data.time, or
				// data.time/2.5 for bosses; for example, 5 becomes 2.
				foreach(Unit unit in enemies) {
					if(unit != vipper && unit.Floor == vipper.Floor) {
						unit.AI.PauseInput(0.4f);
						unit.AI.AssignNewEnemyTarget(vipper, !unit.IsBoss ? data.time : data.time/2.5f);
					}
				}

			}
		}
	}

	/// <summary>
	/// Each call takes the asset's next phrase. The optional state is played with the true flag.
	/// </summary>
	public void SayWords(AnimationMessageSpeachData speachData) {
		_talkingHead.Talk(speachData.GetNextPhrase());
		if(speachData.playMovementState != null) {
			_movement.PlayMovementState(speachData.playMovementState, true);
		}
	}

	/// <summary>
	/// The Z effect is placed at a fixed (0.12, 0.2, 0) offset from the head.
	/// </summary>
	public void CreateSleepZ() {
		SingletonBehaviour<EffectsController>.Instance.CreateSleepZ(_movement.Head.worldCenterOfMass + new Vector3(0.12f,0.2f,0f));
	}

	/// <summary>
	/// Instantiated unrotated at the torso, as a sibling of the movement object under its parent.
	/// </summary>
	public void SpawnObject(GameObject gO) {
		Instantiate(gO, _movement.Torso.worldCenterOfMass, Quaternion.identity, _movement.transform.parent);
	}

	/// <summary>
	/// Same as SpawnObject, but at the midpoint of the hand ends.
	/// </summary>
	public void SpawnObjectAtHands(GameObject gO) {
		Instantiate(gO, (_movement.LeftHandEnd.position + _movement.RightHandEnd.position)/2f, Quaternion.identity, _movement.transform.parent);
	}

	/// <summary>
	/// Adds a new triggerer to both hands and both legs on each call.
	/// </summary>
	public void SetupEarthquakeSlam() {
		_movement.RightHand.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
		_movement.LeftHand.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
		_movement.RightLeg.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
		_movement.LeftLeg.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
	}
	
	/// <summary>
	/// Slows torso, Spine1 and Spine2 with graded values 20, 15 and 6 over 0.25, then arms the left
	/// leg with a stamp triggerer.
	/// </summary>
	public void SetupLeftFootStamp() {
		SlowXForTime.Slow(_movement.Torso.gameObject, 0.25f, 20f);
		SlowXForTime.Slow(_movement.Spine1.gameObject, 0.25f, 15f);
		SlowXForTime.Slow(_movement.Spine2.gameObject, 0.25f, 6f);
		_movement.LeftLeg.gameObject.AddComponent<StampCollisionTriggerer>();
	}
	
	
	/// <summary>
	/// Any unit becomes invulnerable for 2.7. Heroes also get the time slow, started 0.4 later by
	/// the coroutine with 4 passed.
	/// </summary>
	public void SnortCocaine() {
		_movement.Health.SetInvulnerable(2.7f);
		if(_movement.Unit.Faction == FactionType.Hero) {
			StartCoroutine(SnortCocainRoutine());
		}
	}
	
	private IEnumerator SnortCocainRoutine() {
		yield return new WaitForSeconds(0.4f);
		SingletonBehaviour<SpecialAbilities>.Instance.CocaineTimeSlow(4f);
	}

	/// <summary>
	/// specialEffect widens the targets from enemies to all other units on the floor. Each is hit
	/// below the torso at its own X with up velocity instantForce.y plus diff.x × 0.1 or 0.4. For
	/// example, diff.x 5, y 6, no special gives (2, 6, 0). Heroes are stunned 0.5, others
	/// data.time.
	/// </summary>
	private void LevitateEverything(AnimationMessageData data) {
		SingletonBehaviour<CameraShake>.Instance.ShakeY(1f, 2f, 0.4f, true);

		List<Unit> enemies = data.specialEffect ? SingletonBehaviour<UnitManager>.Instance.GetAllOtherUnitsOnFloor(_movement.Unit.Floor, _movement.Unit,  true) : SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(_movement.Unit, true);

		foreach(var enemy in enemies) {
			Vector3 diff = enemy.Position - _movement.Torso.worldCenterOfMass;
			enemy.Health.TakeDamage(new Damage(_movement.Unit, 0f, DamageType.Force, null, _movement.Torso.worldCenterOfMass.PlusY(-0.6f).WithX(enemy.Position.x), Vector3.up * data.instantForce.y + Vector3.right * diff.x * (data.specialEffect ? 0.1f : 0.4f), null, 1f, null));

			if(enemy.Faction == FactionType.Hero) {
				enemy.Movement.SetStunTime(0.5f);
			} else {
				enemy.Movement.SetStunTime(data.time);
			}

			if(enemy.AI!=null) {
				enemy.AI.Panic();
			}
		}

		List<Rigidbody> alreadyMovedBodies = new List<Rigidbody>();

		// Loose bodies: box at x 0, z 0 on this floor, y = floor × 4 + 1.5. Each Rigidbody is
		// lifted once by instantForce.y × (0.5 + 0.3/mass); mass 0.5 gives 1.1 and mass 3 gives
		// 0.6. Random point jitter within 0.2 makes them tumble.
		Collider[] colliders = Physics.OverlapBox(new Vector3(0f, (_movement.Unit.Floor) * 4 +1.5f, 0f), new Vector3(10f, 2f, 6f), Quaternion.identity, (int)Layers.Ragdolls | (int)Layers.Blocks);

		foreach(var col in colliders) {
			Rigidbody rb = col.GetComponentInParent<Rigidbody>();
			if(rb != null && !alreadyMovedBodies.Contains(rb)) {
				alreadyMovedBodies.Add(rb);

				rb.AddForceAtPosition(Vector3.up * data.instantForce.y * (0.5f + 0.3f/rb.mass), rb.worldCenterOfMass + Random.onUnitSphere*0.2f, ForceMode.VelocityChange);
			}
		}

		// Expects data.sound to be set.
		data.sound.Play(_movement.Torso.worldCenterOfMass);
		
		SingletonBehaviour<EffectsController>.Instance.LevitateEffects(_movement.Unit);
		
		StartCoroutine(LevitateRoutine(enemies, alreadyMovedBodies, data));
	}

	/// <summary>
	/// Gravity is turned off for the listed bodies and units until data.time has run down. Each
	/// frame, velocities are damped by (1 - 3·dt), about 0.95 at 60 fps, and pushed up by force.y
	/// scaled by dt and fade.
	/// </summary>
	private IEnumerator LevitateRoutine(List<Unit> enemies, List<Rigidbody> alreadyMovedBodies, AnimationMessageData data) {
		float time = data.time;
		foreach(var b in alreadyMovedBodies) {
			b.useGravity = false;
		}

		foreach(var a in enemies) {
			a.Movement.ApplyGravityToAllBodies(false);
		}

		float specialCounter = 0f;
		while(time > 0f) {
			time -= Time.deltaTime;
			// With specialEffect, every 0.3 units on the floor near z 0 that are not yet listed
			// get the same hit, lose gravity and join the list. They are then restored at the end
			// too.
			if(data.specialEffect) {
				specialCounter += Time.deltaTime;

				if(specialCounter > 0.3f) {
					specialCounter -= 0.3f;

					foreach(Unit unit in SingletonBehaviour<UnitManager>.Instance.GetAllOtherUnitsOnFloor(_movement.Unit.Floor, _movement.Unit, true)) {
						if(!enemies.Contains(unit) && Mathf.Abs(unit.Position.z) < 0.2f) {
							Vector3 diff = unit.Position - _movement.Torso.worldCenterOfMass;
							unit.Health.TakeDamage(new Damage(_movement.Unit, 0f, DamageType.Force, null, _movement.Torso.worldCenterOfMass.PlusY(-0.6f).WithX(unit.Position.x), Vector3.up * data.instantForce.y + Vector3.right * diff.x * (data.specialEffect ? 0.1f : 0.4f), null, 1f, null));
							unit.Movement.ApplyGravityToAllBodies(false);
							if(unit.Faction == FactionType.Hero) {
								unit.Movement.SetStunTime(0.5f);
							} else {
								unit.Movement.SetStunTime(data.time);
							}

							if(unit.AI != null) {
								unit.AI.Panic();
							}

							enemies.Add(unit);
						}
					}
				}
			}

			// fade holds at 1 until the last third of data.time, then falls to 0. With data.time
			// 3: 1 while time ≥ 1, and 0.5 at time 0.5.
			float fade = Mathf.Clamp01(time * 3f / data.time);

			foreach(var b in alreadyMovedBodies) {
				if(b != null) {
					b.velocity *= 1f - Time.deltaTime * 3f;
					b.AddForce(Vector3.up * data.force.y * (0.5f + 0.3f/b.mass) * (Time.deltaTime * fade), ForceMode.VelocityChange);
				}
			}

			foreach(var a in enemies) {
				if(a != null) {
					a.Movement.Torso.velocity *= 1f - Time.deltaTime * 3f;
					a.Movement.Spine1.velocity *= 1f - Time.deltaTime * 3f;
					a.Movement.Spine2.velocity *= 1f - Time.deltaTime * 3f;
					a.Movement.Torso.AddForce(Vector3.up * data.force.y * (1.5f * Time.deltaTime * fade), ForceMode.VelocityChange);
					a.Movement.Spine1.AddForce(Vector3.up * data.force.y * (1.5f * Time.deltaTime * fade), ForceMode.VelocityChange);
					a.Movement.Spine2.AddForce(Vector3.up * data.force.y * (2f * Time.deltaTime * fade), ForceMode.VelocityChange);
				}
			}
			yield return new WaitForEndOfFrame();
		}

		// Gravity is restored on bodies and units still present. Non-hero units also have their
		// heads made fragile.
		foreach(var b in alreadyMovedBodies) {
			if(b != null) {
				b.useGravity = true;
			}
		}

		foreach(var a in enemies) {
			if(a != null) {
				a.Movement.ApplyGravityToAllBodies(true);
				if(a.Faction != FactionType.Hero) {
					a.Movement.HeadBecomeFragile();
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// Passes straight to TryUseAmmo, like FireWeapon's ammo step but without firing.
	/// </summary>
	public void UseAmmo() {
		_movement.TryUseAmmo();
	}
}
