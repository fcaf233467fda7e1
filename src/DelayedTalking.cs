/*
 * Makes a character say a line once, after a countdown that runs only while the character and the
 * hero are in a suitable state, and can also play a movement state and a voice line with it. Start
 * sets the facing direction. Update lowers _delay under those conditions until it reaches zero,
 * and once it is zero no further talking happens.
 */
using UnityEngine;

public class DelayedTalking : MonoBehaviour
{
    [SerializeField]
    private float _delay = 1f;
    [SerializeField]
    private string message = "";
    [SerializeField]
    private CharacterMovementState playState;
    [SerializeField]
    private EffectSoundBank _voiceLine;
    [SerializeField]
    private int forceFacingDirection;
    [SerializeField]
    private bool _waitForEnabledAI = true;
    [SerializeField]
    private bool _waitForNotWorkingPlayer = false;
    [SerializeField]
    private FactionType _onlyIfFaction = FactionType.None;

    private CharacterMovement _character;

    private void Start()
    {
        _character = GetComponent<CharacterMovement>();
        if (forceFacingDirection != 0)
        {
            _character.ForceFacingDirection(forceFacingDirection);
        }
        else
        {
            // With no fixed direction, the character faces toward x = 0: at x = 5 the sign is 1,
            // so the facing is -1. Mathf.Sign(0) is 1, so a character at x = 0 also faces -1.
            _character.ForceFacingDirection((int)-Mathf.Sign(transform.position.x));
        }
    }
    private void Update()
    {
        // Nothing happens during the first 0.1 s after the level loads.
        if (Time.timeSinceLevelLoad > 0.1f)
        {
            if (_delay > 0f)
            {
                if (!_waitForEnabledAI || _character.AI.enabled)
                {
                    // The countdown pauses while the character is working or dead, is on a
                    // different floor from the hero, or the hero's movement is disabled.
                    if (!_character.IsBusyWorking() && _character.Health.IsAlive && SingletonBehaviour<UnitManager>.Instance.GetHero().Floor == _character.Unit.Floor && SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.enabled)
                    {
                        if (!_waitForNotWorkingPlayer || !SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.IsBusyWorking())
                        {
                            // Each frame counts at most 0.0334 s, so one long frame cannot skip
                            // most of the delay.
                            _delay -= Mathf.Clamp(Time.deltaTime, 0f, 0.0334f);
                            if (_delay <= 0f)
                            {
                                GetComponentInChildren<TalkingHead>().Talk(message);
                                // The line is spoken in every case. The state, facing, aggression
                                // and voice line also need playState and, unless _onlyIfFaction is
                                // None, a matching faction.
                                if (playState != null)
                                {
                                    if (_onlyIfFaction == FactionType.None || _onlyIfFaction == _character.Unit.Faction)
                                    {
                                        if (forceFacingDirection != 0)
                                        {
                                            _character.ForceFacingDirection(forceFacingDirection);
                                        }
                                        _character.PlayMovementState(playState, true);
                                        if (_character.Unit.Faction == FactionType.Enemy)
                                        {
                                            _character.AI.TransitionToAgressiveState();
                                        }
                                        _voiceLine.Play(_character.Torso.worldCenterOfMass);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
