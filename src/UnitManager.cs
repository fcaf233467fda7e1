using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Finds the scene's units and answers who is whose enemy on which floor: enemies are the living
/// units of another faction, and the includeDead flags add the dead.
/// </summary>
public class UnitManager : SingletonBehaviour<UnitManager>
{
    [SerializeField]
    private float _headacheStunTime = 2f;

    private static Unit[] Units => FindObjectsOfType<Unit>();

    private static bool IsEnemy(Unit unit, Unit other, bool includeDead = false)
    {
        return other.Faction != unit.Faction && (includeDead || other.Health.IsAlive);
    }

    public Unit GetHero()
    {
        return Units.FirstOrDefault(u => u.Faction == FactionType.Hero);
    }

    public List<Unit> GetAllEnemiesOnFloor(Unit unit, bool includeDead = false)
    {
        return Units.Where(u => u.Floor == unit.Floor && IsEnemy(unit, u, includeDead)).ToList();
    }

    public List<Unit> GetAllOtherUnitsOnFloor(int floor, Unit unit, bool includeDead)
    {
        return Units.Where(u => u != unit && u.Floor == floor && (includeDead || u.Health.IsAlive)).ToList();
    }

    public List<Unit> GetNearbyEnemiesOnFloor(Unit unit, float range, bool includeDead)
    {
        return GetAllEnemiesOnFloor(unit, includeDead).Where(u => Mathf.Abs(u.Position.x - unit.Position.x) <= range).ToList();
    }

    public List<Unit> GetAllEnemyUnitsInColliders(Collider[] colliders, Unit unit)
    {
        return colliders.Select(c => c.GetComponentInParent<Unit>()).Where(u => u != null && IsEnemy(unit, u)).Distinct().ToList();
    }

    public List<Health> GetAllEnemyHealthsInColliders(Collider[] colliders, Unit unit)
    {
        return GetAllEnemyUnitsInColliders(colliders, unit).Select(u => u.Health).ToList();
    }

    // The farthest enemy on the side of unit that direction (+1 right, -1 left) points to.
    public Unit GetFurthestEnemyOnFloor(Unit unit, int direction)
    {
        return GetAllEnemiesOnFloor(unit).Where(u => (u.Position.x - unit.Position.x) * direction > 0f)
            .OrderByDescending(u => (u.Position.x - unit.Position.x) * direction).FirstOrDefault();
    }

    public void CauseHeadachesAcrossFloor(Unit unit)
    {
        foreach (Unit enemy in GetAllEnemiesOnFloor(unit))
        {
            enemy.Movement.SetStunTime(_headacheStunTime);
        }
    }

    // The combo count, 0 when the scene has no combo counter.
    public int GetCurrentlyPerformingMoveOrMoveIndex()
    {
        return ComboCounter.HasInstance ? ComboCounter.Instance.CurrentCombo : 0;
    }
}
