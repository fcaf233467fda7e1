/*
 * Checks the combat HUD and damage rules: ComboCounter's count, level colours, flash and sounds,
 * its double-damage and upgraded-ammo windows and the effects of breaking a combo, DamageData's
 * damage and force formulas, lookup of named assets, the hero HealthBar, EnemyHealthBar and
 * HUDHolder. Fight builds the managers, a camera, a hero at the origin and an enemy at x 2, puts
 * the given passive cards into the saved game state, and returns a ComboCounter whose text sits on
 * the same object. Bar builds a HealthBar whose parts stay in fields for the asserts. Tests then
 * change counts, health or time and read colours, texts, scales, velocities and log lines.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;

public class ComboDamageHudTests : SceneTest
{
    Unit _hero, _enemy;
    Image _fill, _back;
    TMP_Text _hp, _max;
    Transform _bar;

    /// <summary>
    /// Red channel 0.2 n, so Level(0) is black, Level(4) is 0.8 red and every level colour differs;
    /// flash asserts expect Level(n) plus 0.3 white.
    /// </summary>
    static Color Level(int n) => new Color(n * 0.2f, 0, 0, 1);

    static int Spawned(string name) => Object.FindObjectsOfType<GameObject>().Count(g => g.name == name + "(Clone)");

    // A fight: hero and enemy, the managers, passives saved from earlier floors, the combo text.
    ComboCounter Fight(params PassiveCards[] saved)
    {
        Asset<OfficeArchitype>("First Day");
        Build<GameProgressManager>("Progress").ClearProgress();
        // Saved cards act as passives from earlier floors; Fight(boots, boots) adds the same card
        // twice.
        GameProgressManager.CurrentGameState.passivesList.AddRange(saved);
        Build<Camera>("Camera", null, null, new Vector3(0, 2, -10));
        Build<UnitManager>("Units");
        Build<UpgradeManager>("Upgrades");
        Build<EffectsController>("Effects", e => e.Set("whiteRing", Prefab("Ring")).Set("emptyBottle", Prefab("Bottle", typeof(Rigidbody))));
        Build<PassiveManager>("Passives", p => p.cardDescription = Text("Description", Make("Panel").transform));
        _hero = Character("Hero", FactionType.Hero, Vector3.zero);
        _enemy = Character("Enemy", FactionType.Enemy, new Vector3(2, 0, 0));
        return Build<ComboCounter>("Combo", c => c.Set("comboLevelColors", Enumerable.Range(0, 5).Select(Level).ToArray())
            .Set("comboBreakSound", Sounds("break")).Set("comboLevelUpSounds", new[] { Sounds("up1"), Sounds("up2") })
            .gameObject.AddComponent<TextMeshProUGUI>());
    }

    /// <summary>
    /// Fill starts at Level(3) and background at Level(1), so tests can see the low-health flash
    /// replace and then restore them.
    /// </summary>
    HealthBar Bar() => Build<HealthBar>("HealthBar", h => h.Set("healthBar", _bar = Make("Bar").transform)
        .Set("healthBarFill", _fill = Build<Image>("Fill", i => i.color = Level(3)))
        .Set("healthBarBackground", _back = Build<Image>("Back", i => i.color = Level(1)))
        .Set("healthText", _hp = Text("Health")).Set("maxHealthText", _max = Text("Max"))
        .Set("healthGlowMaterial", new Material("Glow")));

    [Fact]
    public void KeypadCountsAndHurtsAndLevelsSetColourSoundAndFlash()
    {
        Bar();
        ComboCounter combo = Fight();
        TMP_Text text = combo.GetComponent<TextMeshProUGUI>();
        Frames(0.1f);
        Input.PressKey(KeyCode.KeypadPlus);
        EngineLoop.Step(0.05f);
        Assert.Equal("1", text.text);
        Assert.Equal(Level(0) + Color.white * 0.3f, text.color);

        // Keypad minus hurts the hero by one, which the bar built first shows as 9.
        Input.PressKey(KeyCode.KeypadMinus);
        Frames(0.05f);
        Assert.Equal(9, _hero.Health.CurrentHealth);
        Assert.Equal("9", _hp.text);

        combo.IncreaseComboCount(5);
        combo.IncreaseComboCount(4);
        EngineLoop.Step(0.05f);
        Assert.Equal("10", text.text);
        // 1 + 5 + 4 = 10 reaches level 1.
        Assert.Equal(1, combo.ComboLevel);
        Assert.Equal(Level(1) + Color.white * 0.3f, text.color);
        Frames(0.3f);
        // 0.3 s later the flash has faded to the plain level colour.
        Assert.Equal(Level(1), text.color);
        combo.IncreaseComboCount(10);
        Frames(0.05f);
        combo.IncreaseComboCount(10);
        Frames(0.05f);
        combo.IncreaseComboCount(100);
        Frames(0.3f);
        Assert.Equal(4, combo.ComboLevel);
        Assert.Equal(Level(4), text.color);
        // The second word of each "sound <clip> at ..." line is the clip: only up1 then up2 were
        // played, though the level rose four times.
        Assert.Equal(new[] { "up1", "up2" }, Log.Where(l => !l.StartsWith("Got")).Select(l => l.Split(' ')[1]));
    }

    [Fact]
    public void DoubleDamageAndUpgradedAmmoWindows()
    {
        ComboCounter combo = Fight();
        combo.IncreaseComboCount(5);
        Frames(0.05f);
        combo.SetDoubleDamageFor(3);
        combo.IncreaseComboCount(3);
        Frames(0.05f);
        // Set at count 5 for 3: after +3 (count 8) it still applies, after one more (count 9) it
        // is over.
        Assert.Equal(2, combo.GetDamageMultiplier());
        combo.IncreaseComboCount();
        Frames(0.05f);
        Assert.Equal(1, combo.GetDamageMultiplier());
        combo.SetDoubleDamageFor(3);
        // A negative increase ends the window at once, as does the reset below.
        combo.IncreaseComboCount(-1);
        Frames(0.05f);
        Assert.Equal(1, combo.GetDamageMultiplier());
        combo.SetDoubleDamageFor(3);
        combo.ResetComboCount(_hero.Movement);
        Assert.Equal(1, combo.GetDamageMultiplier());

        combo.SetUpgradedAmmoFor(2);
        // Set for two uses: one use leaves it available, the second spends it.
        combo.UseUpgradedAmmo();
        Assert.True(combo.HasUpgradedAmmo());
        combo.UseUpgradedAmmo();
        Assert.False(combo.HasUpgradedAmmo());
    }

    [Fact]
    public void BreakingFiveBurstsWithDrunkenMasterAndTenSoundsAndFlashes()
    {
        ComboCounter combo = Fight(Asset<PassiveCards>("Drunk", p => p.drunkenMaster = true));
        _hero.transform.position = new Vector3(0, 3, 0);
        Unit ally = Character("Ally", FactionType.Hero, new Vector3(-1, 3, 0));
        Unit upstairs = Character("Upstairs", FactionType.Enemy, new Vector3(1, 4, 0));
        // Reading material gives the torso renderer its own copy, so the colour set here is the
        // one the break flash changes.
        Material skin = _hero.Movement.Torso.GetComponent<MeshRenderer>().material;
        skin.color = Level(2);
        Frames(0.05f);
        combo.IncreaseComboCount(4);
        // Breaking at 4 does nothing: no ring, and the enemy stays idle.
        combo.ResetComboCount(_hero.Movement);
        Assert.Equal(0, Spawned("Ring"));
        Assert.Equal(CharacterAI.State.Idle, _enemy.AI.CurrentState);

        combo.IncreaseComboCount(5);
        // Breaking at 5 with drunkenMaster spawns one ring and a bottle thrown up faster than 7,
        // pushes the enemy toward +x into panic, and leaves hero, ally and upstairs foe still,
        // with no break sound or skin flash.
        combo.ResetComboCount(_hero.Movement);
        Assert.Equal(1, Spawned("Ring"));
        Assert.True(Object.FindObjectsOfType<Rigidbody>().Single(b => b.name == "Bottle(Clone)").velocity.y > 7);
        Assert.True(_enemy.Movement.Torso.velocity.x > 0);
        Assert.Equal(Vector3.zero, _hero.Movement.Torso.velocity + ally.Movement.Torso.velocity);
        Assert.Equal(Vector3.zero, upstairs.Movement.Torso.velocity);
        Assert.Equal(CharacterAI.State.Panicking, _enemy.AI.CurrentState);
        Assert.NotEqual(CharacterAI.State.Panicking, upstairs.AI.CurrentState);
        Assert.DoesNotContain(Log, l => l.StartsWith("sound break"));
        Assert.Equal(Level(2), skin.color);

        PassiveManager.Instance.activePassiveUpgrades.Clear();
        // Without the passive, breaking at 10 adds no ring but plays the break sound and flashes
        // the skin white.
        combo.IncreaseComboCount(10);
        combo.ResetComboCount(_hero.Movement);
        Assert.Equal(1, Spawned("Ring"));
        Assert.Contains("sound break at (0.00, 2.00, -5.00)", Log);
        Assert.Equal(Color.white, skin.color);
    }

    [Fact]
    public void HeroDamageAddsComboLevelAndPassivesTimesMultiplier()
    {
        DamageData kick = Asset<DamageData>("Kick", d => { d.baseDamage = 2; d.sourceType = DamageSourceType.Leg; d.extraForce = new Vector3(1, 2, 3); });
        Assert.Equal(2, kick.GetDamage());
        // Outside a fight the kick is plain; for GetExtraForce(1, -1), x is mirrored and z
        // dropped.
        Assert.Equal(new Vector3(-1, 2, 0), kick.GetExtraForce(1, -1));

        PassiveCards boots = Asset<PassiveCards>("Boots", p => { p.increaseKickDamage = 1; p.increasePunchDamage = 5; });
        ComboCounter combo = Fight(boots, boots);
        combo.IncreaseComboCount(20);
        Frames(0.05f);
        combo.SetDoubleDamageFor(1);
        // Combo 20 adds 2, the two boots add 1 each to kicks, and double damage doubles: (2 + 2 +
        // 2) * 2 = 12.
        Assert.Equal((2 + 2 + 2) * 2, kick.GetDamage());
        kick.sourceType = DamageSourceType.None;
        Assert.Equal((2 + 2) * 2, kick.GetDamage());
        kick.sourceType = DamageSourceType.Arm;
        // As an arm the punch bonus 5 counts twice: (2 + 2 + 10) * 2 = 28.
        Assert.Equal((2 + 2 + 10) * 2, kick.GetDamage());
        Assert.Equal(3, DamageData.GetHeroDamage());
        // Hero damage scales the force: 1.5 times (1, 2, 3) with no arguments, 2.5 times with x
        // mirrored and z dropped for (1, -1), x kept when alwaysDamageFacingDirection is set.
        Assert.Equal(new Vector3(1.5f, 3, 4.5f), kick.GetExtraForce());
        Assert.Equal(new Vector3(-2.5f, 5, 0), kick.GetExtraForce(1, -1));
        kick.alwaysDamageFacingDirection = true;
        Assert.Equal(new Vector3(2.5f, 5, 0), kick.GetExtraForce(1, -1));

        kick.isHeroDamage = false;
        // Without isHeroDamage no bonus or scaling applies.
        Assert.Equal(2, kick.GetDamage());
        Assert.Equal(new Vector3(1, 2, 3), kick.GetExtraForce());
        Assert.Equal(new Vector3(-1, 2, 0), kick.GetExtraForce(-1, 1));
        kick.isHeroDamage = true;
        kick.baseDamage = 0;
        // A base of 0 stays 0 whatever the bonuses.
        Assert.Equal(0, kick.GetDamage());
    }

    [Fact]
    public void NamedAssetsAreFoundCachedAndRetriedAfterAMiss()
    {
        Assert.Null(DamageData.PunchDamage);
        DamageData punch = Asset<DamageData>("Punch Damage");
        Assert.Same(punch, DamageData.PunchDamage);
        punch.name = "Renamed";
        Asset<DamageData>("Punch Damage");
        // The hit is cached: after renaming, a new asset with that name does not replace it.
        Assert.Same(punch, DamageData.PunchDamage);

        Asset<OfficeArchitype>("Testing Archetype Quinlan");
        // A miss is not cached: null while only another archetype exists, found once Jarred is
        // made.
        Assert.Null(OfficeArchitype.TestingArchetypeJarred);
        OfficeArchitype jarred = Asset<OfficeArchitype>("Testing Archetype Jarred");
        Assert.Same(jarred, OfficeArchitype.TestingArchetypeJarred);
    }

    [Fact]
    public void HealthBarTextEasingAndLowHealthFlash()
    {
        HealthBar bar = Bar();
        Time.timeScale = 0.25f;
        bar.UpdateHealthBar(5.9f, 10);
        // 5.9 shows as 5, cut down rather than rounded.
        Assert.Equal("5/10", _hp.text + "/" + _max.text);
        Assert.Equal(Level(3), _fill.color);
        Frames(0.5f);
        Assert.Equal(0.75f, _bar.localScale.x, 3);

        bar.UpdateHealthBar(3, 10);
        // At 3 of 10 the bar flashes: fill white with the glow material, background grey 0.6.
        Assert.Equal(Color.white, _fill.color);
        Assert.Equal("Glow", _fill.material.name);
        Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), _back.color);
        Frames(0.1f);
        Assert.Equal(Color.white, _fill.color);
        Frames(0.1f);
        Assert.Equal(Level(3), _fill.color);
        Assert.Equal(Level(1), _back.color);
        // The flash ends between 0.1 and 0.2 s, restoring both colours and clearing the material.
        Assert.Null(_fill.material);

        bar.UpdateHealthBar(3.5f, 10);
        bar.UpdateHealthBar(1, 0);
        Assert.Equal(Level(3), _fill.color);
        Frames(2);
        // 0.35 is 3.5 / 10, so the call with max 0 changed neither scale nor colour.
        Assert.Equal(0.35f, _bar.localScale.x, 3);
    }

    [Fact]
    public void EnemyBarShowsLivingEnemyAndHides2sAfterDeathOrClearing()
    {
        Unit enemy = Character("Enemy", FactionType.Enemy, Vector3.zero);
        GameObject holder = Make("Holder");
        Transform fill = Make("Fill", holder.transform).transform;
        EnemyHealthBar bar = Build<EnemyHealthBar>("EnemyBar", b => { b.barFill = fill; b.barHolder = holder; });
        Assert.False(holder.activeSelf);

        bar.enemyHealth = enemy.Health;
        enemy.Health.TakeDamage(new Damage(null, 4, DamageType.Melee));
        Frames(0.05f);
        Assert.True(holder.activeSelf);
        // 4 of 10 lost leaves 6 / 10 = 0.6.
        Assert.Equal(0.6f, fill.localScale.x, 3);
        enemy.Health.TakeDamage(new Damage(null, 6, DamageType.Melee));
        Frames(1.9f);
        Assert.True(holder.activeSelf);
        Assert.Equal(0, fill.localScale.x);
        Frames(0.2f);
        // At zero health the bar stays up for nearly 2 s and is gone by 2.1 s.
        Assert.False(holder.activeSelf);

        bar.enemyHealth = Character("Next", FactionType.Enemy, Vector3.zero).Health;
        Frames(0.05f);
        bar.enemyHealth = null;
        Frames(1.9f);
        Assert.True(holder.activeSelf);
        Frames(0.2f);
        // Clearing the enemy hides the bar on the same 2 s delay.
        Assert.False(holder.activeSelf);
    }

    [Fact]
    public void HudSlidesDown90PerSecondOnceHidden()
    {
        HUDHolder hud = Build<HUDHolder>("HUD", null, null, new Vector3(0, 50, 0));
        Frames(0.5f);
        Assert.Equal(50, hud.transform.position.y);
        hud.Hide();
        Frames(1);
        // One second after Hide it has dropped 90, from 50 to -40.
        Assert.Equal(-40, hud.transform.position.y, 2);
    }
}
