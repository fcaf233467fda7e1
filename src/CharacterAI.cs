// Plain stand-in for the enemy AI: keeps the target, state and timers its callers set and read.
using UnityEngine;

/// <summary>
/// An enemy's decisions: its target, its state, paused input and overridden attacks.
/// </summary>
public class CharacterAI : MonoBehaviour
{
    public enum State { Idle, Aggressive, Fleeing, Panicking }

    private float _pausedTime;
    private float _forcedTargetTime;
    private float _panicTime;
    private State _stateBeforePanic;

    public Unit Target { get; private set; }
    public State CurrentState { get; private set; }
    public bool IsInputPaused => _pausedTime > 0f;
    public CharacterMovementState[] CloseRangeAttacks { get; private set; }
    public CharacterMovementState[] LongRangeAttacks { get; private set; }

    private void Update()
    {
        _pausedTime -= Time.deltaTime;
        // A panic with a time ends when it runs out, and the state before it comes back.
        if (_panicTime > 0f)
        {
            _panicTime -= Time.deltaTime;
            if (_panicTime <= 0f && CurrentState == State.Panicking)
            {
                CurrentState = _stateBeforePanic;
            }
        }
        // A forced target is dropped when its time runs out.
        if (_forcedTargetTime > 0f)
        {
            _forcedTargetTime -= Time.deltaTime;
            if (_forcedTargetTime <= 0f)
            {
                Target = null;
            }
        }
    }

    // Targets the nearest enemy on its floor, unless a forced target is still held.
    public void LookForEnemy()
    {
        if (_forcedTargetTime > 0f)
        {
            return;
        }
        Unit unit = GetComponent<Unit>();
        Target = null;
        foreach (Unit enemy in SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(unit))
        {
            if (Target == null || Vector3.Distance(enemy.Position, unit.Position) < Vector3.Distance(Target.Position, unit.Position))
            {
                Target = enemy;
            }
        }
    }

    public void TransitionToAgressiveState()
    {
        CurrentState = State.Aggressive;
    }

    public void TransitionToFleeingState()
    {
        CurrentState = State.Fleeing;
    }

    // Panics for good, or for the given seconds.
    public void Panic(float seconds = 0f)
    {
        if (_panicTime <= 0f)
        {
            _stateBeforePanic = CurrentState;
        }
        CurrentState = State.Panicking;
        _panicTime = seconds;
    }

    public void ChangeOverridenAttacks(CharacterMovementState[] closeRange, CharacterMovementState[] longRange)
    {
        CloseRangeAttacks = closeRange;
        LongRangeAttacks = longRange;
    }

    public void ClearEnemyTarget()
    {
        Target = null;
        _forcedTargetTime = 0f;
    }

    public void AssignNewEnemyTarget(Unit target, float seconds)
    {
        Target = target;
        _forcedTargetTime = seconds;
    }

    public void PauseInput(float seconds)
    {
        _pausedTime = seconds;
    }

    public void TryStopWorking()
    {
        GetComponent<CharacterMovement>().SittingOnChair = null;
    }
}
