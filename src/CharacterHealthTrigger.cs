/*
 * Watches a character's Health each frame and runs one fixed set of configured actions, after an
 * optional delay, when a chosen condition is met: a numbered hit, a health fraction crossed, or
 * death. Update finds hits by comparing current health with the value stored last frame, counts
 * them and checks the fraction thresholds. Each match calls Trigger, which starts TriggerRoutine
 * as a coroutine. Every condition runs the same action list, so the conditions decide when and the
 * action fields decide what. A movement state flagged for full control is then guarded by
 * HoldMovementState for about a quarter second.
 */
using System.Collections;
using UnityEngine;

public class CharacterHealthTrigger : MonoBehaviour
{
    [SerializeField]
    private bool _triggerWhenHurt;
    [SerializeField]
    private bool _triggerWhenHurtTwice;
    [SerializeField]
    private bool _triggerWhenHurtThrice;
    [SerializeField]
    private bool _triggerWhenHurtFourth;
    [SerializeField]
    private bool _triggerWhenHurtFifth;
    [SerializeField]
    private bool _triggerWhenHurtSixth;
    [SerializeField]
    private bool _triggerWhenDead;
    [SerializeField]
    private bool _triggerWhenThreeQuartersHealth;
    [SerializeField]
    private bool _triggerWhenTwoThirdsHealth;
    [SerializeField]
    private bool _triggerWhenHalfHealth;
    [SerializeField]
    private bool _triggerWhenThirdHealth;
    [SerializeField]
    private bool _triggerWhenQuarterHealth;
    [SerializeField]
    private bool _triggerWhenFifthHealth;
    [SerializeField]
    private bool _triggerWhenSixthHealth;
    /// <summary>
    /// Seconds TriggerRoutine waits before acting; zero or less runs the actions at once, inside
    /// the StartCoroutine call.
    /// </summary>
    [SerializeField]
    private float _delay;
    [Space]
    [SerializeField]
    private bool _endLevel;
    [SerializeField]
    private bool _spawnPresent;
    [SerializeField]
    private string _playSpeech = "";
    [SerializeField]
    private EffectSoundBank _playSound;
    [SerializeField]
    private CharacterMovementState _playMovementState;
    [SerializeField]
    private bool _becomeEnemy;
    [SerializeField]
    private bool _timeSlow;
    [SerializeField]
    private bool _victory;
    [SerializeField]
    private CharacterMovementState[] _newCloseRangeMoves;
    [SerializeField]
    private CharacterMovementState[] _newLongRangeMoves;
    [SerializeField]
    private CharacterMovementState[] _newExitStunMoves;
    [SerializeField]
    private ColorsProfile _colorProfile;
    [SerializeField]
    private bool _cameraFollow;
    [SerializeField]
    private bool _cameraFollowRelease;

    private Health _health;
    private CharacterMovement _character;
    /// <summary>
    /// Health seen on the previous Update; any drop below it counts as one hit, however much damage
    /// arrived in that frame.
    /// </summary>
    private float _currentHealth;
    /// <summary>
    /// Cleared only by the death trigger, after which the hit and threshold checks stop.
    /// </summary>
    private bool _isAlive = true;
    /// <summary>
    /// Number of hits seen so far. The first-hit check runs before the increment and the numbered
    /// checks after it, so the second hit matches a count of 2.
    /// </summary>
    private int _hurtCount = 0;
    private FloorHolder _floor;

    private void Start()
    {
        _health = GetComponent<Health>();
        _character = GetComponent<CharacterMovement>();
        _currentHealth = _health.CurrentHealth;
        // _floor stays null when no LevelGenerator instance exists, and that null is what
        // SpawnPresent receives.
        _floor = SingletonBehaviour<LevelGenerator>.HasInstance ? SingletonBehaviour<LevelGenerator>.Instance.GetFloor(_character.Position.y) : null;
    }

    private void Update()
    {
        if (_isAlive && _health.CurrentHealth < _currentHealth)
        {
            // Fires only on the first hit, because the count is still zero until the increment
            // below.
            if (_triggerWhenHurt && _hurtCount == 0)
            {
                Trigger();
            }
            _hurtCount++;
            if (_triggerWhenHurtTwice && _hurtCount == 2)
            {
                Trigger();
            }
            if (_triggerWhenHurtThrice && _hurtCount == 3)
            {
                Trigger();
            }
            if (_triggerWhenHurtFourth && _hurtCount == 4)
            {
                Trigger();
            }
            if (_triggerWhenHurtFifth && _hurtCount == 5)
            {
                Trigger();
            }
            if (_triggerWhenHurtSixth && _hurtCount == 6)
            {
                Trigger();
            }
            // Threshold checks run only on a frame with a hit, and each flag is cleared after
            // firing so it fires once. Several can fire in one frame: with a maximum of 100, a hit
            // from 60 to 30 (0.3) fires the three-quarters, two-thirds, half and third flags if
            // they are set, starting four routines that each run all the actions.
            if (_triggerWhenThreeQuartersHealth && _health.NormalizedHealth <= 0.75f)
            {
                Trigger();
                _triggerWhenThreeQuartersHealth = false;
            }
            if (_triggerWhenTwoThirdsHealth && _health.NormalizedHealth <= 0.666f)
            {
                Trigger();
                _triggerWhenTwoThirdsHealth = false;
            }
            if (_triggerWhenHalfHealth && _health.NormalizedHealth <= 0.5f)
            {
                Trigger();
                _triggerWhenHalfHealth = false;
            }
            if (_triggerWhenThirdHealth && _health.NormalizedHealth <= 0.33f)
            {
                Debug.Log("Trigger at third health ");
                Trigger();
                _triggerWhenThirdHealth = false;
            }
            if (_triggerWhenQuarterHealth && _health.NormalizedHealth <= 0.25f)
            {
                Trigger();
                _triggerWhenQuarterHealth = false;
            }
            if (_triggerWhenFifthHealth && _health.NormalizedHealth <= 0.2f)
            {
                Trigger();
                _triggerWhenFifthHealth = false;
            }
            if (_triggerWhenSixthHealth && _health.NormalizedHealth <= 0.1667f)
            {
                Trigger();
                _triggerWhenSixthHealth = false;
            }
        }
        // Updated every frame, so a heal raises the value and the next hit counts again.
        _currentHealth = _health.CurrentHealth;
        // This check also runs on frames without a hit. Clearing _isAlive makes it fire once and
        // ends the hit checks above.
        if (_triggerWhenDead && _isAlive && !_health.IsAlive)
        {
            _isAlive = false;
            Trigger();
        }
    }

    private void Trigger()
    {
        // Each call starts its own coroutine, so overlapping triggers each run the full action
        // list.
        StartCoroutine(TriggerRoutine());
    }

    private IEnumerator TriggerRoutine()
    {
        if (_delay > 0f)
        {
            yield return new WaitForSeconds(_delay);
        }

        // Actions run in this fixed order; each one is skipped when its field is unset or false.
        if (_playMovementState != null)
        {
            Debug.Log("Play movement state  " + _playMovementState.name);
            _character.PlayMovementState(_playMovementState, true);
            // Full-control states are played again for a short time if something else replaces
            // them just after.
            if (_playMovementState.takeFullControl)
            {
                StartCoroutine(HoldMovementState(_playMovementState));
            }
        }
        if (!_playSpeech.IsNullOrEmpty())
        {
            _character.GetComponentInChildren<TalkingHead>().Talk(_playSpeech);
        }
        if (_playSound != null)
        {
            _playSound.Play(_character.Head.transform.position);
        }
        if (_endLevel)
        {
            Debug.Log("End level ");
            SingletonBehaviour<SceneFadeOutWipe>.Instance.FadeOut(_character.Head.transform);
        }
        if (_spawnPresent)
        {
            Debug.Log("Spawn Present ");
            SingletonBehaviour<PresentSpawner>.Instance.SpawnPresent(_floor, false);
        }
        if (_becomeEnemy)
        {
            // Switches the character to the enemy faction, flashes its colours and sends its AI
            // into the aggressive state.
            _character.Unit.AssignNewFaction(FactionType.Enemy, 100000f);
            _character.CharacterColors.Flash();
            _character.AI.LookForEnemy();
            _character.AI.TransitionToAgressiveState();
        }
        // Attacks are overridden when either array has entries; the other array is passed as it
        // is, even if it is null or empty.
        if ((_newCloseRangeMoves != null && _newCloseRangeMoves.Length > 0) || (_newLongRangeMoves != null && _newLongRangeMoves.Length > 0))
        {
            Debug.Log("Change moves ");
            _character.AI.ChangeOverridenAttacks(_newCloseRangeMoves, _newLongRangeMoves);
        }
        if (_newExitStunMoves != null && _newExitStunMoves.Length > 0)
        {
            Debug.Log("Change exit stun moves ");
            _character.ChangeExitStunMoves(_newExitStunMoves);
        }
        if (_timeSlow)
        {
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.1f);
        }
        // Makes the hero immune to stun and damage before starting the victory screen.
        if (_victory)
        {
            SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.SetStunInvulnerabilityTime(10000);
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.SetInvulnerable(10000f);
            SingletonBehaviour<VictoryScreen>.Instance.StartVictory();
        }
        if (_colorProfile != null)
        {
            SingletonBehaviour<ColorsController>.Instance.StartTransition(_colorProfile);
        }
        if (_cameraFollow)
        {
            SingletonBehaviour<CameraFloorMovement>.Instance.SetForceFollowTransform(_character.Torso.transform);
        }
        // If both camera flags are set, the release runs last, so the forced follow ends up
        // cleared.
        if (_cameraFollowRelease)
        {
            SingletonBehaviour<CameraFloorMovement>.Instance.SetForceFollowTransform(null);
        }
    }

    /// <summary>
    /// Waits for the end of each frame and, for about 0.25 s of accumulated deltaTime, plays the
    /// state again whenever the character's current movement state differs from it.
    /// </summary>
    public IEnumerator HoldMovementState(CharacterMovementState state)
    {
        yield return new WaitForEndOfFrame();
        if (_character.CurrentMovementState != state)
        {
            Debug.Log("Force Play state " + state.name);
            _character.PlayMovementState(state, true);
        }
        float time = 0.25f;

        while (time > 0f)
        {
            time -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
            if (_character.CurrentMovementState != state)
            {
                Debug.Log("Force Play state " + state.name);
                _character.PlayMovementState(state, true);
            }
        }
    }
}
