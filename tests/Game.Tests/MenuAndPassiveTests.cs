/*
 * Tests the pause menu, the level-up menu and passive upgrade cards. Scene builds a hero whose
 * archetype starts with 20 health, plus the managers, upgrade and passive UI and a health bar. It
 * puts any saved passives into the current game state before start-up, then plays 0.05 s so
 * start-up runs; each test calls it first. Open sets a promotion level and opens the menu. Offer
 * replaces the passive pool and asks for three cards, and Shown counts the passive cards now in
 * the scene. Most checks compare tuples of menu, time, health and upgrade values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;
using M = CharacterMovementState.MoveType;

public class MenuAndPassiveTests : SceneTest
{
    PauseMenuContoller _menu;
    PassiveManager _passives;
    UpgradeManager _upgrades;
    Health _health;
    TMP_Text _text;
    GameObject _mutate;
    Transform _cards;

    /// <summary>
    /// The passives the player owns. Clearing this list or adding to it changes which cards are
    /// offered.
    /// </summary>
    List<PassiveCards> Owned => _passives.activePassiveUpgrades;

    /// <summary>
    /// Test cards get a promotion cap of 99 so the cap hides none of them unless a test lowers it.
    /// Each card's name is also its description.
    /// </summary>
    static PassiveCards Card(string name, Action<PassiveCards> setup = null) =>
        Asset<PassiveCards>(name, c => { c.maxPromotionLevel = 99; c.description = name; setup?.Invoke(c); });

    /// <summary>
    /// Makes one movement-state asset per type, named after that type; only guns need ammo.
    /// </summary>
    static List<CharacterMovementState> Moves(params M[] types) =>
        types.Select(t => Asset<CharacterMovementState>(t + "", m => { m.moveType = t; m.needsAmmo = t == M.Gun; })).ToList();

    void Scene(M[] moves = null, params PassiveCards[] saved)
    {
        Asset<OfficeArchitype>("First Day", a => a.startingHealth = 20);
        // Clearing progress first leaves an empty game state, so only the passives passed in here
        // count as saved.
        Build<GameProgressManager>("Game").ClearProgress();
        GameProgressManager.CurrentGameState.passivesList.AddRange(saved);
        foreach (Type t in new[] { typeof(EventSystem), typeof(Camera), typeof(TimeManager), typeof(SpecialAbilities), typeof(Experience), typeof(UnitManager), typeof(PlayerPromotion) })
            Make(t.Name).AddComponent(t);
        _health = Character("Hero", FactionType.Hero, Vector3.zero).Health;
        _cards = Make("Cards", Make("UpgradeScreen", null, false).transform).transform;
        _text = Text("Text", Make("Panel").transform);
        _upgrades = Build<UpgradeManager>("Upgrades", u => u.Set("upgradeCardsParent", _cards).Set("movesPool", Moves(M.Kick, M.Flex, M.Ego))
            .Set("upgradeCardPrefab", Prefab("Move")).Set("cardDescription", _text).Set("xButton", Make("X")).movesList = Moves(moves ?? new M[0]));
        Build<MutateManager>("Mutate", m => m.Set("mutateScreen", _mutate = Make("MutateScreen", null, false)));
        GameObject card = Prefab("Card", typeof(Image), typeof(PassiveUI));
        card.GetComponent<PassiveUI>().Set("cardName", Text("Name", card.transform)).Set("clickSound", Sounds("click"));
        _passives = Build<PassiveManager>("Passives", p => p.Set("emptyPassiveCard", card).Set("cardDescription", _text)
            .Set("moveUpSound", Sounds("up")).Set("luckyBulletPrefab", Prefab("Bullet", typeof(Rigidbody)).GetComponent<Rigidbody>()));
        Build<ComboCounter>("Combo", c => c.Set("comboLevelColors", new Color[5]).gameObject.AddComponent<TextMeshProUGUI>());
        Image fill = Build<Image>("Fill");
        TMP_Text hp = Text("Hp");
        Build<HealthBar>("Bar", h => h.Set("healthBar", h.transform).Set("healthBarFill", fill).Set("healthBarBackground", fill).Set("healthText", hp).Set("maxHealthText", hp));
        _menu = Build<PauseMenuContoller>("Menu");
        Frames(0.05f);
    }

    void Hurt(float a) => _health.TakeDamage(new Damage(null, a, DamageType.Melee));

    /// <summary>
    /// Every passive card object in the scene; the tests use its length as the number of cards
    /// offered.
    /// </summary>
    static PassiveUI[] Shown() => UnityEngine.Object.FindObjectsOfType<PassiveUI>();

    // Waits under a card's 0.5 s.
    void Open(int level)
    {
        PlayerPromotion.Instance.promotionLevel = level;
        _menu.ToggleMenu(true);
        Frames(0.4f);
    }

    static void Submit(Component c) => ExecuteEvents.Execute(c.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

    [Fact]
    public void EscapeTogglesPauseUnlessMenuIsOpen()
    {
        Scene();
        GameObject screen = Make("PauseScreen", null, false);
        Build<PauseMenu>("Pause", p => p.Set("pauseMenuScreen", screen).Set("mainMenuButton", Make("MainMenu", screen.transform)));
        for (int i = 0; i < 2; i++)
        {
            Input.PressKey(KeyCode.Escape);
            Frames(0.1f);
            bool paused = i == 0;
            // The first press pauses: the screen and cursor show, move selection turns off and
            // time stops. The second press undoes all of it.
            Assert.Equal((paused, paused, paused, !paused, paused ? 0f : 1f), (PauseMenu.Instance.isPaused, screen.activeSelf, Cursor.visible, _upgrades.movesSelectable, Time.timeScale));
        }
        Assert.Equal("MainMenu", EventSystem.current.currentSelectedGameObject.name);
        // While the level-up menu is open, Escape does not pause.
        Open(3);
        Input.PressKey(KeyCode.Escape);
        Frames(0.1f);
        Assert.False(PauseMenu.Instance.isPaused);
    }

    [Fact]
    public void LevelUpMenuFollowsPromotionLevel()
    {
        Scene();
        _passives.passiveList = "ABCD".Select(n => Card(n + "")).ToList();
        // The slow-down set here is not what the menu shows: time scale is expected to be 0.02
        // while the menu is open and 1 once it is closed.
        SpecialAbilities.Instance.CocaineTimeSlow(0.2f);
        object State() => (_menu.isMenuOpen, Time.timeScale, Shown().Length, _cards.childCount,
            _mutate.activeSelf, _cards.parent.gameObject.activeSelf, _cards.parent.localPosition.y);
        foreach (int level in new[] { 3, 7, 11, 15, 18, 21, 1, 5, 9, 13, 12, 2, 4 })
        {
            // Level 2 gives a single punch move, and level 4 then gives that move a mutated state,
            // which sets up the mutate case.
            if (level == 2) _upgrades.movesList = Moves(M.Punch);
            if (level == 4) _upgrades.movesList[0].mutatedState = Moves(M.Kick)[0];
            Open(level);
            // Passive cards come at levels 3, 7 and 11, and at each level above 13 that divides by
            // 3 (15, 18, 21); other levels offer three move cards. At level 4 the only move has a
            // mutated state. So the mutate screen opens instead, no move cards are made, and the
            // upgrade screen moves to y = -100.
            bool passive = level is 3 or 7 or 11 || level > 13 && level % 3 == 0, mutate = level == 4;
            Assert.Equal((true, 0.02f, passive ? 3 : 0, mutate ? 0 : 3, mutate, !mutate, mutate ? -100f : 0f), State());
            _menu.ToggleMenu(false);
            Frames(0.4f);
            Assert.Equal((false, 1f, 0, 0, false, false, 0f), State());
        }
    }

    int Offer(params PassiveCards[] pool)
    {
        _passives.passiveList = pool.ToList();
        // Returns how many of the pool's cards are shown, after 0.02 s for them to appear.
        _passives.Choose3PassCardUpgrades();
        Frames(0.02f);
        return Shown().Length;
    }

    [Fact]
    public void PassiveOfferFiltersAndShowsFirstCard()
    {
        Scene(new[] { M.Dodge });
        Open(3);
        Assert.Equal(1, Offer(Card("Clumsy", c => c.clumsyEnemies = true)));
        // Builds one card per named field and sets that field to 1, converted to the field's type,
        // then clears moves and owned passives. When allows is true, the cards are hidden until
        // grant runs. When it is false, they are shown until grant runs.
        void Rule(Action grant, bool allows, params string[] flags)
        {
            PassiveCards[] pool = flags.Select(f => Card(f, c => c.Set(f, Convert.ChangeType(1, typeof(PassiveCards).GetField(f).FieldType)))).ToArray();
            _upgrades.movesList.Clear();
            Owned.Clear();
            Assert.Equal(allows ? 0 : flags.Length, Offer(pool));
            grant();
            Assert.Equal(allows ? flags.Length : 0, Offer(pool));
        }
        Action Has(params M[] t) => () => _upgrades.movesList = Moves(t);
        // Each move rule pairs the moves set by Has with the cards those moves make available.
        Rule(Has(M.Gun, M.Gun, M.Kick, M.Kick), true, "luckyBullet", "increaseKickDamage");
        Rule(Has(M.Gun, M.Gun, M.Gun, M.Punch, M.Punch), true, "increaseAmmoSupply", "increasePunchDamage");
        Rule(Has(M.GroinKick, M.Flex), true, "groinPainTime", "stealHealthGroin", "rockHard");
        Rule(Has(M.Gross, M.Tool, M.Fart), true, "bodyOdour", "enemiesStickToWalls", "corpsesCanFart");
        Rule(Has(M.Caffeine, M.Reload, M.Vocal), true, "caffeineHigh", "scrounger", "loudMouth");
        Rule(Has(M.Gross), true, "clumsyEnemies");
        // Having rerolls left makes the heal-on-reroll card available.
        Rule(() => _upgrades.numberOfReRolls = 2, true, "reRollsHeal");
        // Drunken master and missing without breaking combo exclude each other, and a card already
        // owned is not offered again.
        Rule(() => Owned.Add(Card("O", c => c.canMissAttackWithoutBreakingCombo = true)), false, "drunkenMaster");
        Rule(() => Owned.Add(Card("O", c => c.drunkenMaster = true)), false, "canMissAttackWithoutBreakingCombo");
        Rule(() => Owned.Add(_passives.passiveList[0]), false, "ninjaRun");
        // A card limited to after another one is shown only while that other card is owned.
        PassiveCards after = Card("After", c => c.onlyAvailableAfter = Owned[0]);
        Assert.Equal(1, Offer(after));
        Owned.Clear();
        Assert.Equal(0, Offer(after));
        // At promotion level 3, a card capped at 3 is not offered.
        Assert.Equal(0, Offer(Card("Max", c => c.maxPromotionLevel = 3)));

        // With no moves, a pool of four more-enemies cards shows none, while three of them show
        // all three. Once the ego move is added, the four-card pool shows three.
        PassiveCards[] more = "0123".Select(i => Card("More" + i, c => c.moreEnemies = true)).ToArray();
        Assert.Equal(0, Offer(more));
        Assert.Equal(3, Offer(more[1..]));
        _upgrades.movesList = Moves(M.Ego);
        Assert.Equal(3, Offer(more));
        // Showing an offer also shows the description panel with the first card's description.
        Assert.True(_text.transform.parent.gameObject.activeSelf);
        Assert.Equal(_passives.activePassiveList[0].GetComponent<PassiveUI>().passiveCardstats.description, _text.text);
    }

    [Fact]
    public void PickingAPassiveAppliesItAndCloses()
    {
        Scene(new[] { M.Gun, M.Gun, M.Gun });
        PassiveCards card = Card("Big", c => { c.increaseMaxHealth = 5; c.comboEfficiency = 0.2f; c.increaseAmmoSupply = 2; });
        _passives.passiveList.Add(card);
        Hurt(4f);
        Open(3);
        // Open waited 0.4 s, under the card's 0.5 s, so this first submit is ignored. After 0.2 s
        // more, the second submit picks the card.
        PassiveUI shown = Assert.Single(Shown());
        Submit(shown);
        Assert.Empty(Owned);
        Frames(0.2f);
        Submit(shown);
        // Starting health 20 minus 4 damage is 16. The card's 5 extra health raises the maximum to
        // 25 and current health to 21. The picked card leaves the pool, and max ammo becomes 2.
        Assert.Equal((card, 5, 25f, 21f, 0.3f, 2, 0), (Owned.Single(), _health.extraHealth, _health.maxHealth, _health.CurrentHealth,
            ComboCounter.Instance.comboMultiplier, _upgrades.maxAmmo, _passives.passiveList.Count));
        // Half a second after the pick the cards are gone, the menu is closed and time runs at 1
        // again.
        Frames(0.5f);
        Assert.Equal((0, false, 1f), (Shown().Length, _menu.isMenuOpen, Time.timeScale));
    }

    [Fact]
    public void PassiveEffectsAndFloorRules()
    {
        PassiveCards perMove = Card("PerMove", c => c.increaseMaxHealthPerMove = true), vampire = Card("Vampire", c => { c.stealHealth = 1; c.stealHealthGroin = 0.5f; });
        Scene(new[] { M.Kick, M.Punch }, perMove, perMove, vampire, vampire, Card("Ammo", c => c.increaseAmmoSupply = 3), Card("Combo", c => c.increaseHealthCombo = true),
            Card("Reroll", c => c.reRollsHeal = true), Card("Floors", c => { c.ignoreFirstDamageOnFloor = true; c.moreEnemies = true; }));
        // The expected maximum of 24 is 4 above the archetype's 20, with two per-move cards and
        // two moves; max ammo is 3.
        Assert.Equal((24f, 24f, 3), (_health.maxHealth, _health.CurrentHealth, _upgrades.maxAmmo));
        Hurt(20f);
        ComboCounter.Instance.IncreaseComboCount(5);
        Frames(0.1f);
        // After 20 damage current health is 4, and a combo of 5 leaves it there.
        Assert.Equal(4f, _health.CurrentHealth);
        ComboCounter.Instance.IncreaseComboCount();
        Frames(0.1f);
        _passives.PerformReroll();
        _passives.VampirePassive();
        _passives.GroinVampirePassive();
        // The sixth combo step, the reroll and both vampire calls together bring health from 4 to
        // 13.1.
        Assert.Equal(13.1f, _health.CurrentHealth, 4);

        // Heights 9, 9, 17, 21 and 1 come from 4 × floor + 1 for floors 2, 2, 4, 5 and 0. The
        // first query on floor 2 both ignores damage and has more enemies, and asking again on the
        // same floor gives neither. Floor 4 ignores damage only, floor 5 gives both, and floor 0
        // gives neither.
        Assert.Equal(new[] { (true, true), (false, false), (true, false), (true, true), (false, false) }, new[] { 2, 2, 4, 5, 0 }.Select(f =>
        {
            _health.transform.position = Vector3.up * (4 * f + 1);
            return (_passives.CanIgnoreDamage(), _passives.HasMoreEnemies());
        }));
    }

    [Fact]
    public void RerollCardRerollsAndHeals()
    {
        PassiveCards heal = Card("Heal", c => c.reRollsHeal = true);
        Scene(null, heal, heal);
        _upgrades.numberOfReRolls = 2;
        // Level 1 offers move cards; rerolls are set to 2 before the menu opens.
        Open(1);
        TMP_Text left = Text("Left");
        ReRollCard reroll = Build<ReRollCard>("Reroll", r => r.Set("reRollNumber", left).Set("rerollSound", Sounds("reroll")));
        Hurt(15f);
        Frames(0.1f);
        // Half a second after opening, this submit is ignored and the count stays 2; 0.4 s later
        // the next submit rerolls.
        Submit(reroll);
        Assert.Equal((2, "2"), (_upgrades.numberOfReRolls, left.text));
        Frames(0.4f);
        Submit(reroll);
        Frames(0.05f);
        // One reroll is used and three new cards are made. Health, 5 after the 15 damage, is
        // raised to 17 with the two heal cards owned.
        Assert.Equal((1, 3, 17f), (_upgrades.numberOfReRolls, _cards.childCount, _health.CurrentHealth));
        Assert.Contains(Log, l => l.StartsWith("sound reroll"));
        // Selecting the reroll card puts its description in the shared text.
        reroll.IsSelected();
        Assert.Equal("Reroll for 3 new options", _text.text);
    }
}
