/*
 * Exercises speech heads, delayed talking and health triggers in scenes assembled with the
 * SceneBuilder helpers. Each test builds its units and components, then alternates Frames or
 * EngineLoop.Step with assertions on bubble text, facing, AI state, time scale and the sound
 * entries in Log. The static helpers build the camera, unit manager, heads and triggers that the
 * tests share.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static CharacterAI.State;
using static FactionType;
using static SceneBuilder;
using S = CharacterMovementState;

public class TalkingAndTriggerTests : SceneTest
{
    /// <summary>
    /// Builds the camera and unit manager together with the hero, so a test that calls this gets
    /// both in its scene.
    /// </summary>
    static Unit Hero(Vector3 at)
    {
        Build<Camera>("Cam", null, null, Vector3.forward * -9);
        Build<UnitManager>("Units");
        return Character("Hero", FactionType.Hero, at);
    }

    /// <summary>
    /// Top is made before GetChild(0) is read in the same chain, so it is child 0 and becomes the
    /// top pivot; Jaw is child 1, which the Jaw helper relies on.
    /// </summary>
    static TalkingHead Head(Unit u)
    {
        var bubble = Build<SpeechBubble>("Bubble", b => b.Set("text", Text("Line", b.transform)), u.transform);
        return Build<TalkingHead>("Face", h => h.Set("bubble", bubble).Set("sphereRenderer", h.gameObject.AddComponent<MeshRenderer>())
            .Set("topHalfHolder", Make("Top", h.transform)).Set("topHalfPivot", h.transform.GetChild(0)).Set("bottomHalfPivot", Make("Jaw", h.transform).transform), u.transform);
    }

    /// <summary>
    /// Includes inactive text, so a hidden bubble still reports its last line; a head that never
    /// spoke reads null, as asserted for the hero.
    /// </summary>
    static string Said(Unit u) => u.GetComponentInChildren<TMP_Text>(true).text;

    /// <summary>
    /// A head counts as talking while its sphere renderer is disabled.
    /// </summary>
    static bool Talking(TalkingHead h) => !h.GetComponent<MeshRenderer>().enabled;

    static Transform Jaw(TalkingHead h) => h.transform.GetChild(1);

    static Damage Hit(float amount) => new Damage(null, amount, DamageType.Melee);

    /// <summary>
    /// Aggregate threads one new trigger through every Set, turning each named flag on; a second
    /// call adds a separate trigger to the same object.
    /// </summary>
    static CharacterHealthTrigger Trigger(Component u, params string[] flags) =>
        flags.Aggregate(u.gameObject.AddComponent<CharacterHealthTrigger>(), (t, flag) => t.Set(flag, true));

    [Fact]
    public void TalkForItsTimeAndTabFiresEnemies()
    {
        Unit hero = Hero(Vector3.zero), boss = Character("Boss", Enemy, Vector3.right * 2);
        TalkingHead head = Head(boss), heroHead = Head(hero);
        Frames(0.1f);
        head.Talk("HELLO THERE");
        // Just before one second the line still shows with the jaw open; 0.1 s later the jaw is
        // hidden and the head's rotation is back to zero.
        Frames(0.95f);
        Assert.Equal("HELLO THERE", Said(boss));
        Assert.True(Talking(head) && Jaw(head).gameObject.activeSelf && Jaw(head).localEulerAngles.z > 0f);
        Frames(0.1f);
        Assert.False(Talking(head) || Jaw(head).gameObject.activeSelf);
        Assert.Equal(Vector3.zero, head.transform.localEulerAngles);

        Input.PressKey(KeyCode.Tab);
        // Tab makes the enemy boss, not the hero, say the firing line, and that talk is over
        // within 0.7 s.
        Frames(1.9f);
        Assert.Equal("YOU'RE FIRED!", Said(boss));
        Assert.True(Talking(head) && !Talking(heroHead) && Said(hero) == null);
        Frames(0.7f);
        Assert.False(Talking(head));
    }

    /// <summary>
    /// Each talker waits 0.05 s and speaks its own name, with Rant, a voice line and a forced
    /// facing that act only for enemy units.
    /// </summary>
    static Unit Talker(string name, FactionType faction, float x, int face)
    {
        Unit u = Character(name, faction, Vector3.right * x);
        Head(u);
        u.gameObject.AddComponent<DelayedTalking>().Set("delay", 0.05f).Set("message", name).Set("playState", Asset<S>("Rant")).Set("voiceLine", Sounds("v" + name))
            .Set("forceFacingDirection", face).Set("waitForNotWorkingPlayer", true).Set("onlyIfFaction", Enemy);
        return u;
    }

    [Fact]
    public void DelayCountsOnlyWhileAllHoldsAndFactionPicksWhoActs()
    {
        Unit hero = Hero(Vector3.zero);
        // C is killed at once, so it never speaks; B is neutral, so only its speech happens.
        Unit a = Talker("A", Enemy, -3, -1), b = Talker("B", Neutral, 3, 1), c = Talker("C", Enemy, 3, 0);
        c.Health.TakeDamage(Hit(99));
        OfficeChair chair = Build<OfficeChair>("Chair");
        Frames(0.08f);
        int[] Facing() => new[] { a, b, c }.Select(u => u.Movement.FacingDirection).ToArray();
        Assert.Equal(new[] { -1, 1, -1 }, Facing());
        // Facings are turned against the forced values, so the final check shows A forced back to
        // -1 while neutral B keeps the -1 set here.
        a.Movement.ForceFacingDirection(1);
        b.Movement.ForceFacingDirection(-1);
        CharacterMovement m = hero.Movement;
        Action Sit(CharacterMovement c) => () => c.SittingOnChair = c.SittingOnChair == null ? chair : null;
        // Each pause alone outlasts the delay, as does the level's first 0.1 s.
        foreach (Action flip in new[] { () => hero.transform.position = Vector3.up * 4 - m.Position, () => m.enabled ^= true, Sit(m), () => a.AI.enabled ^= true, Sit(a.Movement) })
        {
            // Each flip stalls the delay for 0.2 s and is then undone; A must still be silent
            // before the next one.
            Assert.Null(Said(a));
            flip();
            Frames(0.2f);
            flip();
        }
        // One long step still leaves A silent; only the following 0.05 s of frames lets it speak.
        EngineLoop.Step(1f);
        Assert.Null(Said(a));
        Frames(0.05f);

        Assert.Equal(new[] { "A", "B", null }, new[] { a, b, c }.Select(Said));
        Assert.Equal(new[] { -1, -1, -1 }, Facing());
        Assert.True(a.Movement.CurrentMovementState != null && a.AI.CurrentState == Aggressive);
        Assert.True(b.Movement.CurrentMovementState == null && b.AI.CurrentState == Idle);
        // Only A's voice line plays: B is neutral and C is dead.
        Assert.StartsWith("sound vA", Assert.Single(Log, l => l.StartsWith("sound")));
    }

    [Fact]
    public void HurtTriggerRunsEveryActionAfterDelay()
    {
        Unit hero = Hero(new Vector3(-2, 4, 0));
        // The floor's position is where the spawned present is expected to appear.
        Build<FloorHolder>("F1", f => f.Set("floorNumber", 1), null, new Vector3(5, 4, 0));
        Build<LevelGenerator>("Level");
        Build<PresentSpawner>("Presents", p => p.Set("presentPrefab", Prefab("Present", typeof(SpriteRenderer))));
        Build<SceneFadeOutWipe>("Wipe", w => w.Set("wipeTime", 5f).Set("nextScene", new SceneReference("Next")));
        Build<TimeManager>("Time");
        GameObject win = Make("Win", null, false);
        Build<VictoryScreen>("Victory", v => v.Set("screen", win));
        Material wall = new Material("Wall"), floor = new Material("Floor");
        var red = new Color(1, 0, 0, 1);
        Build<ColorsController>("Colors", c => c.Set("backgroundMaterial", floor).Set("wallMaterial", wall).Set("floorMaterial", floor));
        Transform cam = Build<CameraFloorMovement>("CamMove").transform;
        Unit boss = Character("Boss", Neutral, new Vector3(2, 4, 0));
        Head(boss);
        var rage = Asset<S>("Rage", s => s.takeFullControl = true);
        var moves = new[] { Asset<S>("Swing") };
        Trigger(boss, "triggerWhenHurt", "endLevel", "spawnPresent", "becomeEnemy", "timeSlow", "victory", "cameraFollow").Set("delay", 0.5f).Set("playSpeech", "NO!")
            .Set("playSound", Sounds("ow")).Set("playMovementState", rage).Set("newCloseRangeMoves", moves).Set("newLongRangeMoves", moves).Set("newExitStunMoves", moves)
            .Set("colorProfile", Asset<ColorsProfile>("Red", p => p.wallColor = red));
        Trigger(boss, "triggerWhenDead", "cameraFollowRelease");
        Frames(0.1f);
        boss.Health.TakeDamage(Hit(1));
        Frames(0.45f);
        // At 0.45 s into the 0.5 s delay, nothing has happened yet; 0.1 s later every action has
        // run.
        Assert.False(Said(boss) != null || win.activeSelf || boss.Faction == Enemy);
        Frames(0.1f);

        Assert.Equal("NO!", Said(boss));
        Assert.Equal(new Vector3(5, 4, 0), UnityEngine.Object.FindObjectOfType<SpriteRenderer>().transform.position);
        CharacterAI ai = boss.AI;
        Assert.True(boss.Faction == Enemy && ai.Target == hero && ai.CurrentState == Aggressive && ai.CloseRangeAttacks == moves && ai.LongRangeAttacks == moves);
        hero.Health.TakeDamage(Hit(5));
        hero.Movement.SetStunTime(1f);
        // Once the trigger has fired, damage and stun on the hero have no effect, time is slowed
        // and the camera sits at the boss's x of 2.
        Assert.True(win.activeSelf && Time.timeScale < 1f && hero.Health.CurrentHealth == 10f && !hero.Movement.IsStunned && cam.position.x == 2f);
        // Rage takes full control, so this Swing request is refused and Rage stays current.
        boss.Movement.PlayMovementState(moves[0], true);
        Frames(0.05f);
        Assert.Same(rage, boss.Movement.CurrentMovementState);
        Frames(3f);
        Assert.True(Time.timeScale == 0.1f && wall.color.Equals(red));
        // A short stun ends Rage, and the exit-stun move list supplies Swing afterwards.
        boss.Movement.SetStunTime(0.01f);
        Frames(0.2f);
        Assert.Same(moves[0], boss.Movement.CurrentMovementState);

        boss.Health.TakeDamage(Hit(99));
        // The torso is moved after death, yet the camera stays at x 2, because the death trigger
        // released the follow.
        boss.Movement.Torso.transform.position = Vector3.zero;
        Frames(0.05f);
        Assert.Equal(2f, cam.position.x);
        Frames(2f);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThresholdsFireOnceCountingOneHitPerFrameNoHeals()
    {
        Health h = Character("Temp", Enemy, Vector3.zero, 12f).Health;
        Trigger(h, "triggerWhenHurt", "triggerWhenHurtTwice", "triggerWhenHalfHealth", "triggerWhenThirdHealth", "triggerWhenDead").Set("playSound", Sounds("ow"));
        int Fired() => Log.Count(l => l.StartsWith("sound ow"));
        Frames(0.1f);
        // Both hits land in one frame: 12 health drops to 10 and only the first-hurt trigger
        // fires.
        h.TakeDamage(Hit(1));
        h.TakeDamage(Hit(1));
        Frames(0.05f);
        // Healing back to 12 must not count as a hit.
        h.ReceiveHealing(2f);
        Frames(0.05f);
        // Two hits in a frame are one; the heal is no hit, and 11 after it counts: hurt twice; half and third
        // at once; death once.
        foreach (var (amount, fired) in new[] { (1f, 2), (2f, 2), (6f, 4), (3f, 5), (0f, 5) })
        {
            // Trace from 12: 11 fires hurt-twice (2); 9 stays above half (2); 3 passes both 6 and
            // 4 (4); 0 fires death (5); a zero hit adds nothing.
            h.TakeDamage(Hit(amount));
            Frames(0.05f);
            Assert.Equal(fired, Fired());
        }
    }
}
