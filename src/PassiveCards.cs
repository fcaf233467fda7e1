/*
 * Data for one passive upgrade card asset: how it is shown, when it may be offered and the effect
 * values it carries. It holds no logic, so each field changes play only where other code reads it.
 * A run keeps its chosen cards in GameState.passivesList.
 */
using UnityEngine;

/// <summary>
/// A passive upgrade card: how it shows, when it is offered and what it changes.
/// </summary>
public class PassiveCards : ScriptableObject
{
    public Sprite passiveIcon;
    public string forcedDisplayName;
    public string description;
    public bool canRepeat;
    public int maxPromotionLevel;
    /// <summary>
    /// A reference to another card asset rather than a name, null when left unset.
    /// </summary>
    public PassiveCards onlyAvailableAfter;
    public int increaseMaxHealth;
    public int increaseAmmoSupply;
    public float increaseKickDamage;
    public float increasePunchDamage;
    public float comboEfficiency;
    public float groinPainTime;
    public float stealHealth;
    public float stealHealthGroin;
    public float reduceDamage;
    public bool luckyBullet;
    public bool clumsyEnemies;
    public bool reRollsHeal;
    public bool bodyOdour;
    public bool enemiesStickToWalls;
    public bool corpsesCanFart;
    public bool caffeineHigh;
    public bool scrounger;
    public bool loudMouth;
    public bool drunkenMaster;
    public bool canMissAttackWithoutBreakingCombo;
    public bool rockHard;
    public bool moreEnemies;
    public bool increaseHealthCombo;
    public bool increaseMaxHealthPerMove;
    public bool ninjaRun;
    public bool ignoreAllDamageWhenIdle;
    public bool ignoreFirstDamageOnFloor;
    public bool screamingCorpses;
    public bool pacifist;
}
