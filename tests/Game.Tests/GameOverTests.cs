/*
 * Tests the game-over and salary-choice screens. Each test builds a scene of managers and UI
 * objects with SceneBuilder, drives it with Frames and engine events, and checks object state,
 * saved PlayerPrefs and the captured log. Managers creates the singletons every test needs and
 * resets the static difficulty level, so it runs before any screen object is built. Card fills the
 * _text, _border and _fail fields with the parts of the card it built last, and the salary tests
 * inspect those fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class GameOverTests : SceneTest
{
    TMP_Text _text;
    GameObject _border, _fail;

    /// <summary>
    /// Builds the managers in this order with a minimum wage of 1. Returns the promotion component
    /// built with level 7, so the hero-death test can see start-up reset it to 0.
    /// </summary>
    static PlayerPromotion Managers()
    {
        SceneBuilder.Build<EventSystem>("EventSystem");
        SceneBuilder.Build<TimeManager>("TimeManager");
        SceneBuilder.Build<UpgradeManager>("UpgradeManager");
        SceneBuilder.Build<UnlockManager>("UnlockManager", u => u.minimumWage = 1);
        SceneBuilder.Build<GameProgressManager>("GameProgressManager");
        PlayerPromotion.difficultyLevel = 0;
        return SceneBuilder.Build<PlayerPromotion>("PlayerPromotion", p => p.promotionLevel = 7);
    }

    /// <summary>
    /// Each call overwrites _fail, _border and _text, so after two calls these fields belong to the
    /// second card. The card's difficulty level is the same number as its pay.
    /// </summary>
    SalaryCard Card(SalaryScreen screen, int pay) => SceneBuilder.Build<SalaryCard>("Pay" + pay, c => c
        .Set("salaryScreen", screen).Set("failSprite", _fail = SceneBuilder.Make("Fail")).Set("border", _border = SceneBuilder.Make("Border"))
        .Set("descriptionText", _text = SceneBuilder.Text("Text")).Set("description", "Pay " + pay).Set("difficultyLevel", pay)
        .Set("yesClickSound", SceneBuilder.Sounds("Yes")).Set("noClickSound", SceneBuilder.Sounds("No")).Set("hoverOverSound", SceneBuilder.Sounds("Hover")), screen.transform);

    static SalaryScreen Screen() => SceneBuilder.Build<SalaryScreen>("SalaryScreen", s => s.Set("nextScene", new SceneReference("Office")));

    /// <summary>
    /// kept lists the indices of the cards expected to stay active. Without intro and with an
    /// unlock at level 5, that is cards 0 and 1. Without intro and with an unlock at 3, which the 3
    /// promotions reach, only card 2. With intro, cards 0 and 3.
    /// </summary>
    [Theory, InlineData(false, 5, "01"), InlineData(false, 3, "2"), InlineData(true, 3, "03")]
    public void HeroDeathShowsPromotionsThenTheCardsOfItsCase(bool intro, int unlockAt, string kept)
    {
        PlayerPromotion promotion = Managers();
        OfficeArchitype jogger = SceneBuilder.Asset<OfficeArchitype>("Jogger", a => { a.isPromotionUnlock = true; a.promotionLevel = unlockAt; });
        GameObject screen = SceneBuilder.Make("Screen", null, false);
        TMP_Text text = SceneBuilder.Text("Promotions", screen.transform);
        var cards = new GameObject[4];
        for (int i = 0; i < 4; i++) cards[i] = SceneBuilder.Build<Cards>("Card" + i).gameObject;
        SceneBuilder.Build<GameOverUI>("GameOverUI", g => g.Set("gameoverScreen", screen).Set("promotionLevel", text).Set("buttons", cards).Set("isIntro", intro));
        Unit hero = SceneBuilder.Character("Hero", FactionType.Hero, Vector3.zero);
        // Start-up must run first: it brings the promotion level from 7 to 0 and leaves every card
        // hidden.
        Frames(0.1f);
        Assert.Equal(0, promotion.promotionLevel);
        Assert.DoesNotContain(cards, c => c.activeSelf);

        promotion.promotionLevel = 3;
        hero.Health.TakeDamage(new Damage(null, 10f, DamageType.Melee));
        // For about two seconds after the death the screen stays hidden while time runs at a scale
        // of 0.02.
        Frames(1.9f);
        Assert.False(screen.activeSelf);
        Assert.Equal(0.02f, Time.timeScale);
        Frames(0.2f);
        Assert.True(screen.activeSelf);
        Assert.Equal("YOU GOT 3 PROMOTIONS", text.text);
        Assert.Equal(3, PlayerPrefs.GetInt("promotionLevel"));
        Assert.True(SingletonBehaviour<UpgradeManager>.Instance.movesSelectable);
        // Move selection is on when the screen shows and off again 0.5 s later, when the cards
        // appear.
        Frames(0.5f);
        Assert.False(SingletonBehaviour<UpgradeManager>.Instance.movesSelectable);
        // A card that is not kept may have been destroyed, hence the null check before activeSelf.
        for (int i = 0; i < 4; i++) Assert.Equal(kept.Contains((char)('0' + i)), cards[i] != null && cards[i].activeSelf);
        GameObject first = cards[kept[0] - '0'];
        Assert.Same(first, EventSystem.current.currentSelectedGameObject);
        // The first kept card is selected while it is still growing; 0.3 s later it is at full
        // scale.
        Assert.InRange(first.transform.localScale.x, 0.1f, 0.9f);
        Frames(0.3f);
        Assert.Equal(1f, first.transform.localScale.x);
        // Only the case whose unlock level, 3, equals the promotions earned unlocks the jogger
        // archetype.
        Assert.Equal(kept == "2", jogger.unlocked);
    }

    /// <summary>
    /// The cases are: quit; restart without the archetype option; restart with it.
    /// </summary>
    [Theory, InlineData(true, false), InlineData(false, false), InlineData(false, true)]
    public void SubmitQuitsOrRestartsKeepingTheArchetype(bool quit, bool archetype)
    {
        PlayerPromotion promotion = Managers();
        OfficeArchitype jogger = SceneBuilder.Asset<OfficeArchitype>("Jogger");
        GameState state = GameProgressManager.CurrentGameState;
        state.architype = jogger;
        var card = SceneBuilder.Build<GameOverButton>("Card", b => b.Set("isQuitButton", quit).Set("isArchetype", archetype).Set("nextScene", new SceneReference("Office")));
        Frames(0.1f);
        promotion.promotionLevel = 4;
        // These slow-motion values match those the death sequence leaves. The restart paths are
        // expected to bring them back to 1 and 0.01.
        Time.timeScale = 0.02f;
        Time.fixedDeltaTime = 0.0002f;

        ExecuteEvents.Execute(card.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        EngineLoop.Step(0.1f);
        // Only a plain restart clears progress: the level of 4 is saved to PlayerPrefs, the live
        // level goes to 0, and a new game state replaces the old one. Quit and archetype restart
        // keep the level and leave the saved value at 0.
        bool cleared = !quit && !archetype;
        Assert.Equal(quit, EngineLoop.QuitRequested);
        Assert.Equal(quit ? "" : "Office", SceneManager.GetActiveScene().name);
        Assert.Equal(quit ? 0.02f : 1f, Time.timeScale);
        Assert.Equal(quit ? 0.0002f : 0.01f, Time.fixedDeltaTime, 6);
        Assert.Equal(cleared ? 0 : 4, promotion.promotionLevel);
        Assert.Equal(cleared ? 4 : 0, PlayerPrefs.GetInt("promotionLevel"));
        Assert.Equal(cleared, state != GameProgressManager.CurrentGameState);
        // The archetype survives every case, including in the new game state made by a plain
        // restart.
        Assert.Same(jogger, GameProgressManager.CurrentGameState.architype);
    }

    [Fact]
    public void SelectedSalaryIsStoredSavedAndLeavesTheScreen()
    {
        Managers();
        SalaryScreen screen = Screen();
        SalaryCard card = Card(screen, 3);
        Frames(0.1f);

        // Selecting stores the pay as the static difficulty level and in PlayerPrefs, plays the
        // yes sound, hides the screen and loads the next scene.
        card.SelectCard();
        Frames(0.1f);
        Assert.Equal(3, PlayerPromotion.difficultyLevel);
        Assert.Equal(3, PlayerPrefs.GetInt("difficultyLevel"));
        Assert.False(screen.gameObject.activeSelf);
        Assert.Contains("sound Yes at (0.00, 0.00, 0.00)", Log);
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FailRejectsAboveMinimumWageElseSelectsAndHoverShowsIt()
    {
        Managers();
        UIShake shake = SceneBuilder.Build<UIShake>("UI");
        SalaryScreen screen = Screen();
        // Built in this order so that _text, _border and _fail refer to the rich card. Pay 1
        // equals the minimum wage; pay 3 is above it.
        SalaryCard cheap = Card(screen, 1), rich = Card(screen, 3);
        Frames(0.1f);
        Assert.False(_border.activeSelf || _fail.activeSelf);

        // Hovering scales the card to 1.25 over 0.3 s, shows its border and description, and plays
        // the hover sound.
        rich.ScaleIncrease();
        Frames(0.3f);
        Assert.Equal(1.25f, rich.transform.localScale.x, 3);
        Assert.True(_border.activeSelf);
        Assert.Equal("Pay 3", _text.text);
        Assert.Contains("sound Hover at (0.00, 0.00, 0.00)", Log);

        // Pay above the minimum wage is rejected. The screen stays, the fail sprite and REJECTED
        // text show, the border hides, and the UI shake object moves off zero.
        rich.Fail();
        Frames(0.5f);
        Assert.True(_fail.activeSelf && screen.gameObject.activeSelf);
        Assert.False(_border.activeSelf);
        Assert.Equal("REJECTED", _text.text);
        Assert.Contains("sound No at (0.00, 0.00, 0.00)", Log);
        Assert.True(shake.transform.localPosition != Vector3.zero);

        // Once the scale is back to 1 and the shake has settled, a new hover does not bring back
        // the border or the description of a rejected card, and no difficulty is stored.
        rich.DecreaseIncrease();
        Frames(2f);
        Assert.Equal(1f, rich.transform.localScale.x, 3);
        Assert.True(shake.transform.localPosition == Vector3.zero);
        rich.ScaleIncrease();
        Assert.Equal("REJECTED", _text.text);
        Assert.False(_border.activeSelf);
        Assert.Equal(0, PlayerPromotion.difficultyLevel);

        // Pay at the minimum wage is selected at once, with no further frames.
        cheap.Fail();
        Assert.Equal(1, PlayerPromotion.difficultyLevel);
        Assert.False(screen.gameObject.activeSelf);
    }
}
