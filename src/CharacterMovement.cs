// Plain stand-in for the ragdoll controller: keeps the state its callers set and read.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fighter's body parts, facing, movement states, stun, grabs, damagers and ammo.
/// </summary>
public class CharacterMovement : MonoBehaviour
{
    /// <summary>
    /// The ragdoll's bodies, set in the inspector; IsInAir reads both legs and Arm adds hands, legs
    /// or head to the armed damagers.
    /// </summary>
    [SerializeField] private Rigidbody _head;
    [SerializeField] private Rigidbody _torso;
    [SerializeField] private Rigidbody _spine1;
    [SerializeField] private Rigidbody _spine2;
    [SerializeField] private Rigidbody _leftHand;
    [SerializeField] private Rigidbody _rightHand;
    [SerializeField] private Rigidbody _leftLeg;
    [SerializeField] private Rigidbody _rightLeg;
    [SerializeField] private Rigidbody _leftThigh;
    [SerializeField] private Transform _leftHandEnd;
    [SerializeField] private Transform _rightHandEnd;
    /// <summary>
    /// Starts at 1 and changes only through ForceFacingDirection.
    /// </summary>
    [SerializeField] private int _facingDirection = 1;
    /// <summary>
    /// Spent one at a time by TryUseAmmo, which never takes it below zero.
    /// </summary>
    [SerializeField] private int _ammo;

    /// <summary>
    /// Waits here until ExitState manages to play it; it is cleared only once it has played.
    /// </summary>
    private CharacterMovementState _queuedState;
    /// <summary>
    /// When stun runs out, Update plays one of these at random; null or empty plays nothing.
    /// </summary>
    private CharacterMovementState[] _exitStunMoves;
    /// <summary>
    /// These timers count down every frame in Update, and each is active only while positive.
    /// </summary>
    private float _stunTime;
    private float _stunInvulnerableTime;
    private float _grabTime;
    private readonly List<Rigidbody> _armedDamagers = new List<Rigidbody>();
    private readonly List<StickBodyPartToWall> _stickyParts = new List<StickBodyPartToWall>();

    public Rigidbody Head => _head;
    public Rigidbody Torso => _torso;
    public Rigidbody Spine1 => _spine1;
    public Rigidbody Spine2 => _spine2;
    public Rigidbody LeftHand => _leftHand;
    public Rigidbody RightHand => _rightHand;
    public Rigidbody LeftLeg => _leftLeg;
    public Rigidbody RightLeg => _rightLeg;
    public Rigidbody LeftThigh => _leftThigh;
    public Transform LeftHandEnd => _leftHandEnd;
    public Transform RightHandEnd => _rightHandEnd;

    /// <summary>
    /// Each of these calls GetComponent on every read, so it gives null when the component is
    /// absent; StartPanicking checks AI for that.
    /// </summary>
    public Unit Unit => GetComponent<Unit>();
    public Health Health => GetComponent<Health>();
    public CharacterAI AI => GetComponent<CharacterAI>();
    public CharacterColors CharacterColors => GetComponent<CharacterColors>();
    public CharacterPhysics CharacterPhysics => GetComponent<CharacterPhysics>();
    public WeaponVisibility WeaponVisibility => GetComponent<WeaponVisibility>();
    public LockTorsoHeight LockTorsoHeight => GetComponent<LockTorsoHeight>();

    /// <summary>
    /// Both forward to Unit, so they need a Unit component.
    /// </summary>
    public Vector3 Position => Unit.Position;
    public int Floor => Unit.Floor;
    public int FacingDirection => _facingDirection;
    public CharacterMovementState CurrentMovementState { get; private set; }
    public OfficeChair SittingOnChair { get; set; }
    public bool ControlReleased { get; private set; }
    public bool HeadIsFragile { get; private set; }
    public bool IsStunned => _stunTime > 0f;
    public bool IsGrabbing => _grabTime > 0f;
    // Bodies armed with the current state's damage until the state ends.
    public IReadOnlyList<Rigidbody> ArmedDamagers => _armedDamagers;
    public int StickingBodyPartCount => _stickyParts.Count;

    /// <summary>
    /// Stun invulnerability and grab keep counting below zero, which still reads as inactive.
    /// </summary>
    private void Update()
    {
        _stunInvulnerableTime -= Time.deltaTime;
        _grabTime -= Time.deltaTime;
        if (_stunTime > 0f)
        {
            _stunTime -= Time.deltaTime;
            // The stun ends only on the frame it crosses zero: with 0.05 s left and a 0.1 s frame
            // it reaches -0.05 and an exit move plays. IsStunned is already false by then, so that
            // move plays if the character is alive.
            if (_stunTime <= 0f && _exitStunMoves != null && _exitStunMoves.Length > 0)
            {
                // The integer Random.Range leaves out its upper bound, so the index runs from 0 to
                // Length - 1.
                PlayMovementState(_exitStunMoves[Random.Range(0, _exitStunMoves.Length)]);
            }
        }
    }

    public void ForceFacingDirection(int direction)
    {
        _facingDirection = direction;
    }

    // Stunned or dead characters only play a forced state; false when the state did not play.
    public bool PlayMovementState(CharacterMovementState state, bool force = false)
    {
        // Needs a Health component, because its IsAlive is read here.
        if (!force && (IsStunned || !Health.IsAlive))
        {
            return false;
        }
        CurrentMovementState = state;
        ControlReleased = false;
        // Damage armed by the previous state must not carry over into the new one.
        _armedDamagers.Clear();
        return true;
    }

    public void QueueMovementState(CharacterMovementState state)
    {
        _queuedState = state;
    }

    // Ends the current state and plays the queued one, which stays queued if it cannot play yet.
    public void ExitState()
    {
        // Clearing comes first: if the queued state cannot play because of stun or death, no state
        // is left current and the queued one stays.
        CurrentMovementState = null;
        ControlReleased = false;
        _armedDamagers.Clear();
        if (_queuedState != null && PlayMovementState(_queuedState))
        {
            _queuedState = null;
        }
    }

    public void ReleaseControlOnMovementState()
    {
        ControlReleased = true;
    }

    public void SetStunTime(float time)
    {
        // Set while invulnerable, the stun is dropped; otherwise it replaces the old one. Stun 2
        // then 0.5 leaves 0.5.
        if (_stunInvulnerableTime <= 0f)
        {
            _stunTime = time;
        }
    }

    public void CancelStun()
    {
        _stunTime = 0f;
    }

    public void SetStunInvulnerabilityTime(float time)
    {
        _stunInvulnerableTime = time;
    }

    public void ChangeExitStunMoves(CharacterMovementState[] moves)
    {
        _exitStunMoves = moves;
    }

    /// <summary>
    /// The AI is told only if present; the stun uses the same seconds and still yields to stun
    /// invulnerability.
    /// </summary>
    public void StartPanicking(bool stun, float seconds)
    {
        if (AI != null)
        {
            AI.Panic(seconds);
        }
        if (stun)
        {
            SetStunTime(seconds);
        }
    }

    public void HeadBecomeFragile()
    {
        HeadIsFragile = true;
    }

    /// <summary>
    /// Working means sitting on a chair.
    /// </summary>
    public bool IsBusyWorking()
    {
        return SittingOnChair != null;
    }

    /// <summary>
    /// GetComponentsInChildren includes this object's own body, so every body of the ragdoll is
    /// affected; the next two methods do the same.
    /// </summary>
    public void AddVelocityToAllBodies(Vector3 velocity)
    {
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
        {
            body.velocity += velocity;
        }
    }

    public void ApplyGravityToAllBodies(bool apply)
    {
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
        {
            body.useGravity = apply;
        }
    }

    public void StopHorizontalMovement()
    {
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
        {
            // Vertical speed is kept, so a falling body keeps falling.
            body.velocity = new Vector3(0f, body.velocity.y, 0f);
        }
    }

    // True when both legs are more than height + margin above the base of the character's floor.
    public bool IsInAir(float height, float margin)
    {
        // Each floor is 4 units tall: on floor 2 with height 1 and margin 0.5, both legs must be
        // above 9.5.
        float minY = Floor * 4f + height + margin;
        return _leftLeg.transform.position.y > minY && _rightLeg.transform.position.y > minY;
    }

    /// <summary>
    /// While stunned, nothing happens; otherwise the state ends and any queued state gets its
    /// chance.
    /// </summary>
    public void TryGetUp()
    {
        if (!IsStunned)
        {
            ExitState();
        }
    }

    public void EnableLeftFist() => Arm(_leftHand);

    public void EnableLeftFoot() => Arm(_leftLeg);

    public void EnableRightFist() => Arm(_rightHand);

    public void EnableRightFoot() => Arm(_rightLeg);

    public void EnableHeadDamager() => Arm(_head);

    /// <summary>
    /// Arming the same body twice still leaves one entry.
    /// </summary>
    private void Arm(Rigidbody body)
    {
        if (!_armedDamagers.Contains(body))
        {
            _armedDamagers.Add(body);
        }
    }

    public void PlaySwishSound()
    {
        // With no current state or no damage data, no sound plays.
        DamageData data = CurrentMovementState != null ? CurrentMovementState.damageData : null;
        if (data != null && data.swishSound != null)
        {
            data.swishSound.Play(Position);
        }
    }

    public bool TryUseAmmo()
    {
        // With 1 round this returns true and leaves 0; the next call returns false.
        if (_ammo <= 0)
        {
            return false;
        }
        _ammo--;
        return true;
    }

    public void GrabWithBothHands(float time)
    {
        _grabTime = time;
    }

    public void ReleaseGrab(bool forced)
    {
        // The grab ends at once.
        _grabTime = 0f;
    }

    public void AddStickyBodyPart(StickBodyPartToWall part)
    {
        // The same part can be added twice, and Remove takes out one entry, so
        // StickingBodyPartCount counts entries.
        _stickyParts.Add(part);
    }

    public void RemoveStickyBodyPart(StickBodyPartToWall part)
    {
        _stickyParts.Remove(part);
    }

    /// <summary>
    /// The state goes through a non-forced PlayMovementState, so it is ignored while stunned or
    /// dead, while the sound plays regardless.
    /// </summary>
    public void PerformAction(AnimationMessageData data)
    {
        if (data.playMovementState != null)
        {
            PlayMovementState(data.playMovementState);
        }
        if (data.sound != null)
        {
            data.sound.Play(Position);
        }
    }
}
