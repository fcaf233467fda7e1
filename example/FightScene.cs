/*
 * Builds one fight scene in code, in dependency order: assets first, then the event system and
 * camera, the two fighters, the managers, and the canvas with its HUD and menus. Each object goes
 * through SceneBuilder, whose Build adds the component to an inactive object, runs the setup
 * lambda and then activates it, so scripts wake with their fields already set. Every name passed
 * to Set must match a field on that component, with or without a leading underscore, or Set throws
 * MissingFieldException. Several setup lambdas share locals built earlier, such as the move
 * states, the card pool and the description text, and the public fields keep the pieces that
 * Program reads back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneBuilder;
using Move = CharacterMovementState.MoveType;

/// <summary>
/// The objects one fight scene holds, built as its scene file would: the assets it refers to, the
/// managers, the HUD and menus, a hero and an enemy. Art and prefabs are blank placeholders.
/// </summary>
public class FightScene
{
    public Unit Hero, Enemy;
    /// <summary>
    /// StartShout, Shout and Push are the payloads Program hands to the hero's animator in its
    /// shout sequences.
    /// </summary>
    public AnimationMessageData StartShout, Shout, Push;
    public TMP_Text HealthText, MaxHealthText;
    public Image HealthFill;
    public Transform Bar;
    public GameOverUI GameOver;
    /// <summary>
    /// Sized for the four names in the loop near the end of the constructor; each slot ends up
    /// holding that card's GameObject, which Program picks by index.
    /// </summary>
    public GameObject[] GameOverCards = new GameObject[4];

    public FightScene()
    {
        // Assets.
        Asset<OfficeArchitype>("First Day", a => { a.startingHealth = 10; a.unlocked = true; });
        // The shout has a base damage of zero; its sound bank holds one clip named after the bank,
        // as Sounds builds it.
        DamageData shoutDamage = Asset<DamageData>("Shout Damage", d => { d.baseDamage = 0f; d.damageType = DamageType.Force; d.swishSound = Sounds("Deep Breath"); });
        DamageData kickDamage = Asset<DamageData>("Kick Damage", d => d.sourceType = DamageSourceType.Leg),
            punchDamage = Asset<DamageData>("Punch Damage", d => d.sourceType = DamageSourceType.Arm);
        // Each move type gets its own DamageData; the same three state instances go into both the
        // upgrade manager's list and its pool below.
        CharacterMovementState loudShout = State("Loud Shout", Move.Vocal, shoutDamage), kick = State("Kick", Move.Kick, kickDamage),
            punch = State("Punch", Move.Punch, punchDamage);
        // The payload points at loudShout as the state to play, so that state must already exist
        // here.
        StartShout = Asset<AnimationMessageData>("Shout Start", d => { d.playMovementState = loudShout; d.sound = Sounds("Shout Windup"); });
        Shout = Asset<AnimationMessageData>("Shout", d => { d.time = 0.8f; d.force = new Vector3(64f, 4f, 0f); d.sound = Sounds("Shout"); });
        Push = Asset<AnimationMessageData>("Shout Push", d => { d.range = 3f; d.force = new Vector3(6f, 2f, 0f); d.speed = 1f; d.isVocalEffect = true; });
        // Card gives every asset its description and a cap of 99 before the lambda sets the one
        // field that makes the card differ.
        var pool = new List<PassiveCards>
        {
            Card("Loud Mouth", "Louder shouts.", p => p.loudMouth = true),
            Card("Gym Membership", "More health.", p => p.increaseMaxHealth = 2),
            Card("Team Player", "Faster combos.", p => p.comboEfficiency = 0.05f),
            Card("Lucky Bullet", "Bullets come back.", p => p.luckyBullet = true),
        };

        Build<EventSystem>("EventSystem");
        // CameraShake is added after Build returns, onto a camera object that is already active.
        Build<Camera>("Main Camera", null, null, new Vector3(0f, 2f, -10f)).gameObject.AddComponent<CameraShake>();

        // The hero gets facing 1 at the origin, and the enemy, placed 2.5 units along x, gets -1,
        // the opposite sign.
        Hero = Fighter("Hero", FactionType.Hero, Vector3.zero, 1);
        Enemy = Fighter("Enemy", FactionType.Enemy, new Vector3(2.5f, 0f, 0f), -1);

        // Managers.
        Build<UnitManager>("UnitManager");
        Build<TimeManager>("TimeManager");
        Build<PlayerPromotion>("PlayerPromotion");
        Build<GameProgressManager>("GameProgressManager");
        Build<UnlockManager>("UnlockManager");
        Build<Experience>("Experience");
        Build<EffectsController>("EffectsController", e =>
        {
            // Ten names, each serving as the prefab's name and as the EffectsController field that
            // Set fills; any name without a matching field throws.
            foreach (string effect in new[] { "whiteRing", "emptyBottle", "sleepZ", "spark", "mindAttackRing", "fartCloud", "pooProjectile", "sleepLine", "stampEffect", "levitateEffect" })
            {
                e.Set(effect, Prefab(effect, typeof(Rigidbody)));
            }
        });

        // The HUD and the menus.
        Transform canvas = Make("Canvas").transform;
        // Made inactive, as are the mutate and pause screens; the game-over screen further down is
        // made active.
        GameObject upgradeScreen = Make("UpgradeScreen", canvas, false);
        Transform cards = Make("Cards", upgradeScreen.transform).transform;
        // A single description text, built once and handed to both UpgradeManager and
        // PassiveManager.
        TMP_Text description = Text("Description", Make("DescriptionPanel", upgradeScreen.transform).transform);
        Build<UpgradeManager>("UpgradeManager", u =>
        {
            u.upgradeCardsParent = cards;
            u.movesList.AddRange(new[] { loudShout, kick, punch });
            // Set returns its target, so these calls chain on the same UpgradeManager.
            u.Set("movesPool", new List<CharacterMovementState> { loudShout, kick, punch })
             .Set("upgradeCardPrefab", Prefab("UpgradeCard", typeof(Image)))
             .Set("cardDescription", description)
             .Set("xButton", Make("XButton", upgradeScreen.transform));
        });
        GameObject passiveCard = Prefab("PassiveCard", typeof(Image), typeof(PassiveUI));
        // Set returns the PassiveUI, so cardName is assigned on that same component and points at
        // a Name text inside the prefab.
        passiveCard.GetComponent<PassiveUI>().Set("clickSound", Sounds("Click")).cardName = Text("Name", passiveCard.transform);
        Build<PassiveManager>("PassiveManager", p =>
        {
            p.emptyPassiveCard = passiveCard;
            p.passiveList.AddRange(pool);
            p.cardDescription = description;
            p.Set("luckyBulletPrefab", Prefab("LuckyBullet", typeof(Rigidbody)).GetComponent<Rigidbody>()).Set("moveUpSound", Sounds("Move Up"));
        });
        Build<MutateManager>("MutateManager", m => m.Set("mutateScreen", Make("MutateScreen", canvas, false)));

        Build<ComboCounter>("ComboCounter", c =>
        {
            c.gameObject.AddComponent<TextMeshProUGUI>();
            c.Set("comboLevelColors", new[] { Rgb(1f, 1f, 1f), Rgb(1f, 0.9f, 0.2f), Rgb(1f, 0.6f, 0f), Rgb(1f, 0.2f, 0f), Rgb(0.8f, 0f, 1f) })
             .Set("comboBreakSound", Sounds("Combo Break"))
             .Set("comboLevelUpSounds", new[] { Sounds("Combo Level 1"), Sounds("Combo Level 2"), Sounds("Combo Level 3"), Sounds("Combo Level 4") });
        }, canvas);
        Build<HealthBar>("HealthBar", h =>
        {
            // Bar and HealthFill are stored on the scene while the lambda runs, so Program can
            // read the bar's x scale and the fill's material name; Fill hangs under Bar, while
            // Background sits beside Bar under the health bar.
            Bar = Make("Bar", h.transform).transform;
            h.Set("healthBar", Bar)
             .Set("healthBarFill", HealthFill = Build<Image>("Fill", i => { i.color = Rgb(0.8f, 0.1f, 0.1f); i.material = new Material("Health"); }, Bar))
             .Set("healthBarBackground", Build<Image>("Background", i => i.color = Rgb(0.2f, 0.2f, 0.2f), h.transform))
             .Set("healthText", HealthText = Text("Health", h.transform))
             .Set("maxHealthText", MaxHealthText = Text("MaxHealth", h.transform))
             .Set("healthGlowMaterial", new Material("Health Glow"));
        }, canvas);
        GameObject enemyBar = Make("EnemyBar", canvas);
        // Enemy.Health depends on the enemy built at the start of the constructor; if this line
        // ran before that one, Enemy would still be null.
        Build<EnemyHealthBar>("EnemyHealthBar", b => { b.barHolder = enemyBar; b.barFill = Make("Fill", enemyBar.transform).transform; b.enemyHealth = Enemy.Health; }, canvas);

        GameObject pauseScreen = Make("PauseScreen", canvas, false);
        Build<PauseMenu>("PauseMenu", p => p.Set("pauseMenuScreen", pauseScreen).Set("mainMenuButton", Make("MainMenuButton", pauseScreen.transform)));
        Build<PauseMenuContoller>("PauseMenuContoller");

        GameObject screen = Make("GameOverScreen", canvas);
        string[] names = { "Try Again", "Quit", "New Archetype", "Continue" };
        for (int i = 0; i < names.Length; i++)
        {
            // Build runs the setup lambda before it returns, so the lambda sees the loop's current
            // i: index 1 (Quit) sets isQuitButton, index 2 (New Archetype) sets isArchetype and
            // the Salary scene, and indices 0 and 3 get Fight.
            GameOverCards[i] = Build<GameOverButton>(names[i], b =>
            {
                b.gameObject.AddComponent<Cards>();
                b.Set("nextScene", new SceneReference(i == 2 ? "Salary" : "Fight")).Set("isQuitButton", i == 1).Set("isArchetype", i == 2);
            }, screen.transform).gameObject;
        }
        // The same array object goes into the buttons field, so the UI and Program work with the
        // same four cards.
        GameOver = Build<GameOverUI>("GameOverUI", g => { g.gameoverScreen = screen; g.promotionLevel = Text("Promotions", screen.transform); g.Set("buttons", GameOverCards); }, canvas);
    }

    // A fighter with a talking head and the child that receives its animation events.
    private static Unit Fighter(string name, FactionType faction, Vector3 position, int facing)
    {
        // Character builds the unit while it is inactive and activates it before returning.
        Unit unit = Character(name, faction, position);
        unit.GetComponent<Collider>().radius = 1f; // the body's reach for area attacks
        unit.Movement.Set("facingDirection", facing);
        // The head sits 1.8 above the root, so the hero's bubble lands at (0, 2.8, 0) and the
        // enemy's at (2.5, 2.8, 0).
        Vector3 headPosition = unit.Movement.Head.transform.position;
        // The bubble is built before the head because TalkingHead's bubble field refers to it.
        SpeechBubble bubble = Build<SpeechBubble>("SpeechBubble", b => b.Set("text", Text("Line", b.transform)), unit.transform, headPosition + Vector3.up);
        Build<TalkingHead>("TalkingHead", h =>
        {
            GameObject top = Make("TopHalf", h.transform);
            h.Set("bubble", bubble).Set("sphereRenderer", h.gameObject.AddComponent<MeshRenderer>())
             .Set("topHalfHolder", top).Set("topHalfPivot", Make("TopPivot", top.transform).transform)
             .Set("bottomHalfPivot", Make("BottomPivot", h.transform).transform);
        }, unit.Movement.Head.transform, headPosition);
        // Program finds this child through GetComponentInChildren<SendAnimationMessages> and sends
        // its animation events here.
        Build<SendAnimationMessages>("Animator", null, unit.transform, position);
        return unit;
    }

    private static CharacterMovementState State(string name, Move type, DamageData damage) =>
        Asset<CharacterMovementState>(name, s => { s.moveType = type; s.damageData = damage; });

    /// <summary>
    /// The effect runs last, so it can overwrite the description or the cap set before it.
    /// </summary>
    private static PassiveCards Card(string name, string description, System.Action<PassiveCards> effect) =>
        Asset<PassiveCards>(name, p => { p.description = description; p.maxPromotionLevel = 99; effect(p); });

    /// <summary>
    /// The alpha is always 1.
    /// </summary>
    private static Color Rgb(float r, float g, float b) => new Color(r, g, b, 1f);
}
