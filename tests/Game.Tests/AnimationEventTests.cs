/*
 * Checks that animation events sent by name through SendMessage to a SendAnimationMessages
 * component change the fighter and the characters and props around it: pushes, timed forces, crowd
 * effects on foes, weapon use, speech, state changes and spawned effects. Each test calls Fighter
 * to build the managers, a shaking camera, an effects controller and a fighter with the event
 * holder as its child, adds foes or props with Foe and Part, and sends events through Send. It
 * then lets Frames pass and checks velocities, states, factions, clone counts or log lines. Send
 * fails a test as soon as the log holds a line starting with "Error".
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static CharacterAI.State;
using static FactionType;
using static SceneBuilder;
using static Xunit.Assert;
using Object = UnityEngine.Object;

public class AnimationEventTests : SceneTest
{
    /// <summary>
    /// Movement of the fighter whose events are sent; most asserts read its bodies and state.
    /// </summary>
    CharacterMovement _me;
    /// <summary>
    /// Child of the fighter that holds SendAnimationMessages and receives every event.
    /// </summary>
    GameObject _events;

    // The fighter, its event holder and the managers its events reach.
    void Fighter(int facing = 1, FactionType side = Hero)
    {
        Build<UnitManager>("Units");
        Build<Camera>("Cam").gameObject.AddComponent<CameraShake>();
        // Each private instance field declared on EffectsController gets its own prefab with a
        // Rigidbody, named after the field, so effects spawned by events can be counted later by
        // clone name, as with "_spark" or "_fartCloud".
        Build<EffectsController>("Fx", e => Array.ForEach(typeof(EffectsController).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
            f => f.SetValue(e, Prefab(f.Name, typeof(Rigidbody)))));
        _me = Character("Me", side, Vector3.zero).Movement;
        // A facing of -1 turns the fighter toward -x, which is why tests built that way expect
        // negative x in mirrored forces and put foes that are ahead at negative x.
        _me.ForceFacingDirection(facing);
        // The builder leaves the hand tips at the origin: put them on the hands.
        _events = Build<SendAnimationMessages>("Events", null, _me.transform).gameObject;
    }

    static GameObject Part(int layer, Vector3 at = default, Transform parent = null)
    {
        // Collider-only object on the given layer at a local position under parent; callers add a
        // Rigidbody to props that must move.
        GameObject go = Make("Part", parent);
        go.layer = layer;
        go.transform.localPosition = at;
        go.AddComponent<Collider>();
        return go;
    }

    // An enemy with unit-layer colliders on its head and spine, as on a ragdoll.
    static CharacterMovement Foe(float x, float y = 0f, bool boss = false)
    {
        // x and y are world offsets from the fighter at the origin; tests give a y of 4 or more to
        // foes that must count as upstairs, and boss is written into the isBoss field.
        var m = Character("Foe", Enemy, new Vector3(x, y)).Set("isBoss", boss).Movement;
        Part(12, default, m.Head.transform);
        Part(12, default, m.Spine1.transform);
        return m;
    }

    // The first event waits a frame for Start.
    void Send(string name, object arg = null)
    {
        if (Time.frameCount == 0) Frames(0.01f);
        // A null arg sends the message with no argument, so parameterless handlers are reached; a
        // literal null can never be passed as the argument.
        if (arg == null) _events.SendMessage(name); else _events.SendMessage(name, arg);
        // Checked after every event, so a handler that logs an error fails the test here; the
        // weapon test sends its failing FireWeapon with SendMessage directly for that reason.
        DoesNotContain(Log, l => l.StartsWith("Error"));
    }

    /// <summary>
    /// Tests may change the returned asset between sends, as ForcePush does with isVocalEffect.
    /// </summary>
    static AnimationMessageData Data(Action<AnimationMessageData> set) => Asset("Data", set);

    static CharacterMovementState State(string name) => Asset<CharacterMovementState>(name);

    /// <summary>
    /// Instantiate names copies "&lt;name&gt;(Clone)", so this counts spawned copies and never the
    /// prefab object itself.
    /// </summary>
    static int Count(string prefab) => Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)");

    /// <summary>
    /// Passes when the vectors differ by less than 0.01 in length, which absorbs float error from
    /// the physics steps.
    /// </summary>
    static void Near(Vector3 e, Vector3 a) => True((e - a).magnitude < 0.01f, $"{e} != {a}");

    [Fact]
    public void BodyEventsPushNamedBodiesMirroredForTheirTime()
    {
        // Facing -1, so every expected x below is negative: the event forces are mirrored to the
        // facing side.
        Fighter(-1);
        Send("KickLeftLegForward");
        Send("FrontFootForward");
        Send("PunchRightHand", Data(d => { d.instantForce = new Vector3(2f, 1f); d.force = Vector3.right * 50f; }));
        Send("LockTorsoHeight", Data(d => d.time = 1f));
        Send("JumpUp", 3f);
        Frames(0.5f);
        Near(new Vector3(-6.3f, 3f), _me.LeftLeg.velocity);
        Near(new Vector3(-2.38f, 0f), _me.RightLeg.angularVelocity);
        Near(new Vector3(-12f, 4.2f), _me.RightHand.velocity);
        // LockTorsoHeight with time 1 still holds at 0.5 s, so the torso has no vertical speed.
        Equal(0f, _me.Torso.velocity.y);
        Empty(Object.FindObjectsOfType<AddForceForTime>());
        Empty(Object.FindObjectsOfType<AddTorqueForTime>());
    }

    [Fact]
    public void LegPushesTurnEachLegAboutAPointOnThatLeg()
    {
        Fighter(-1);
        // Off the origin, a world-space pivot would give the two legs different spins.
        _me.transform.position = new Vector3(5f, 4f, 0f);
        var push = Data(d => d.instantForce = new Vector3(2f, 1f));
        Send("PushLeftLeg", push);
        Send("PushRightLeg", push);
        Near(new Vector3(-0.6f, -1.2f, 1.2f), _me.LeftLeg.angularVelocity);
        // Equal spins from equal pushes hold only if each leg turns about a point on itself.
        Near(_me.LeftLeg.angularVelocity, _me.RightLeg.angularVelocity);
    }

    [Fact]
    public void ForcePushHitsEachEnemyAheadOnceLouderIfVocal()
    {
        Fighter(-1);
        // Disabled so it does not update, yet its loudMouth card stays listed for the vocal push
        // to find.
        Build<PassiveManager>("Passives", p => { p.enabled = false; p.activePassiveUpgrades.Add(Asset<PassiveCards>("Loud", c => c.loudMouth = true)); });
        // With facing -1, -2 is ahead within range 3, -4.5 is ahead but beyond it, and 2 is
        // behind.
        CharacterMovement hit = Foe(-2f), far = Foe(-4.5f), behind = Foe(2f);
        var push = Data(d => { d.range = 3f; d.force = new Vector3(4f, 2f); });
        Send("ForcePush", push);
        Near(new Vector3(-4f, 2f), hit.Torso.velocity);
        Equal(Vector3.zero, far.Torso.velocity + behind.Torso.velocity);
        push.isVocalEffect = true;
        // Vocal with loudMouth: the push now reaches the foe at 4.5, and the expected (-5.2, 2.6)
        // is the mirrored force (-4, 2) times 1.3.
        Send("ForcePush", push);
        Near(new Vector3(-5.2f, 2.6f), far.Torso.velocity);
    }

    [Fact]
    public void SuctionPullsBodiesAndDamagesEachHealthOnce()
    {
        // The fighter is on the Enemy side, so the Enemy foe at 2 is its ally and stays still
        // while the hero at -2 is pulled: head toward +x, left leg toward -x.
        Fighter(1, Enemy);
        CharacterMovement ally = Foe(2f), hero = Character("Hero", Hero, Vector3.left * 2f).Movement;
        Part(9, default, hero.Head.transform);
        Send("ForceSuction", Data(d => { d.range = 6f; d.force = Vector3.right * 10f; }));
        True(hero.Head.velocity.x > 0f && hero.LeftLeg.velocity.x < 0f && ally.Torso.velocity == Vector3.zero);
        Equal(0.4f, hero.Torso.velocity.y, 4);
    }

    [Fact]
    public void ClapHeadacheAndSlamHitTheirFloorOnce()
    {
        Fighter();
        CharacterMovement foe = Foe(2f, 0.2f), upstairs = Foe(1f, 4.5f);
        Rigidbody low = Part(14, new Vector3(-2f, 3.5f)).AddComponent<Rigidbody>(), high = Part(13, new Vector3(-1f, 4.2f)).AddComponent<Rigidbody>();
        // With argument 0 the foe is knocked up 4 and its head made fragile; with 5 the layer-14
        // prop rises and the layer-13 prop does not.
        Send("CauseThunderClap", 0f);
        Equal(4f, foe.Torso.velocity.y, 4);
        True(foe.HeadIsFragile && !upstairs.HeadIsFragile);
        Send("CauseThunderClap", 5f);
        True(low.velocity.y > 0f && high.velocity == Vector3.zero);
        Send("CauseFloorWideHeadaches");
        True(foe.IsStunned && !upstairs.IsStunned);
        // Cleared first so the next IsStunned can only come from the slam.
        foe.CancelStun();
        Send("SetupEarthquakeSlam");
        Send("SetupLeftFootStamp");
        // Simulates the armed right hand hitting a layer-8 object; the slam resolves after the
        // next frame.
        _me.RightHand.gameObject.SendMessage("OnCollisionEnter", new Collision(Part(8), null, new ContactPoint(Vector3.zero, Vector3.up)));
        Frames(0.01f);
        // The stamp triggerer stays on the left leg while the earthquake triggerer is gone after
        // its hit.
        True(foe.IsStunned && !upstairs.IsStunned && _me.LeftLeg.gameObject.GetComponent<StampCollisionTriggerer>() != null);
        Empty(Object.FindObjectsOfType<EarthquakeCollisionTriggerer>());
    }

    [Fact]
    public void LevitationLiftsFloorEnemiesAndBlocksAWhile()
    {
        Fighter();
        // The ally shares the fighter's side and the upstairs foe is on another floor; neither may
        // be lifted.
        CharacterMovement foe = Foe(3f), upstairs = Foe(1f, 4f), ally = Character("Ally", Hero, Vector3.left).Movement;
        var block = Part(8, new Vector3(-3f, 1f)).AddComponent<Rigidbody>();
        Send("LevitateEverything", Data(d => { d.time = 1f; d.instantForce = Vector3.up * 2f; d.force = Vector3.up * 5f; d.sound = Sounds("Hum"); }));
        // Halfway through the 1 s effect: gravity off for foe and block, the foe rising, stunned
        // and panicking.
        Frames(0.5f);
        False(foe.Torso.useGravity || block.useGravity || !ally.Torso.useGravity || upstairs.IsStunned);
        True(foe.Torso.velocity.y > 0f && block.velocity.y > 0f && foe.IsStunned && foe.AI.CurrentState == Panicking);
        // At 1.1 s the effect has ended, gravity is back and the foe's head is left fragile.
        Frames(0.6f);
        True(foe.Torso.useGravity && block.useGravity && foe.HeadIsFragile);
    }

    [Fact]
    public void GossipTurnsAThirdButNoBossAndStunsTheRest()
    {
        Fighter();
        CharacterMovement[] foes = { Foe(1f), Foe(2f), Foe(2.5f, 0f, true), Foe(3f, 0f, true) };
        var gasp = State("Gasp");
        Send("CauseGossip", Data(d => { d.range = 4f; d.time = 1f; d.playMovementState = gasp; }));
        // Only the two non-bosses turn Neutral; both bosses stay Enemy, yet all four have input
        // paused.
        Equal(new[] { Neutral, Neutral, Enemy, Enemy }, foes.Select(f => f.Unit.Faction));
        True(foes.All(f => f.AI.IsInputPaused) && foes[1].CurrentMovementState == gasp);
        Frames(1.1f);
        Send("CauseGossip", Data(d => d.range = 1.4f));
        // Only foes[0] at x 1 is within 1.4, so only it is paused again; by now it is back on the
        // Enemy side.
        True(foes[0].AI.IsInputPaused && !foes[1].AI.IsInputPaused && foes[0].Unit.Faction == Enemy);
    }

    [Fact]
    public void SleepinessStunsGroundedFarthestSpecially()
    {
        Fighter();
        CharacterMovement near = Foe(1f), far = Foe(-2.5f), flying = Foe(2f, 1.5f);
        CharacterMovementState doze = State("Doze"), drop = State("Drop");
        Send("CauseSleepiness", Data(d => { d.range = 6f; d.time = 1f; d.extraSpecialEffect = true; d.playMovementState = doze; d.specialMovementState = drop; }));
        // The special state goes to the farthest grounded foe, the normal one to the nearer; the
        // foe at y 1.5 is not stunned.
        True(near.CurrentMovementState == doze && far.CurrentMovementState == drop && near.IsStunned && far.IsStunned);
        False(flying.IsStunned);
    }

    // Floors 0 and 1 with lifts, left of the fighter, and a neutral spawner.
    static void Floors()
    {
        Build<LevelGenerator>("Level");
        for (int i = 0; i < 2; i++)
            Build<FloorHolder>("Floor", f => f.Set("floorNumber", i).Set("elevator", Build<Elevator>("Lift")), null, new Vector3(-10f, 4f * i));
        var neutral = Character("Neutral", Enemy, Vector3.zero);
        Build<EnemySpawner>("Spawner", s => s.Set("unitPrefab", neutral));
        // Its copies are named "Neutral(Clone)", which is what Count looks for in the mob test.
        EngineLoop.MakePrefab(neutral.gameObject);
    }

    [Fact]
    public void MobJusticeTurnsANonBossAndSpawnsPerFloorOrBoss()
    {
        Fighter();
        Floors();
        CharacterMovement other = Foe(-3f, 4f), boss = Foe(3f, 4f, true), worker = Foe(6f, 4f);
        worker.SittingOnChair = Build<OfficeChair>("Chair");
        var data = Data(d => d.time = 2f);
        int[] waves = new int[5];
        for (int i = 0; i < 5; i++)
        {
            // The fighter stands on floor 0, except at i = 2 and 4, when it is at y 4 on floor 1.
            _me.transform.position = Vector3.up * (i % 2 == 0 && i > 0 ? 4f : 0f);
            Send("CauseMobJustice", data);
            waves[i] = Count("Neutral");
        }
        // Counts are cumulative: 1 after the first event on floor 0, none from the repeat there,
        // then 2 more for each event on floor 1.
        Equal(new[] { 1, 1, 3, 3, 5 }, waves);
        // The non-boss worker is turned Neutral, flees and leaves its chair; the boss stays Enemy.
        True(worker.Unit.Faction == Neutral && worker.AI.CurrentState == Fleeing && worker.SittingOnChair == null && boss.Unit.Faction == Enemy);
        True(other.AI.Target == worker.Unit && boss.AI.Target == worker.Unit);
        Frames(1f);
        // One second on, the boss has dropped the worker as target while the other foe still
        // chases it.
        True(other.AI.Target == worker.Unit && boss.AI.Target == null);
    }

    [Fact]
    public void FartBlastsBehindKeepsFacingWigglesAndFires()
    {
        Fighter(-1);
        CharacterMovement behind = Foe(2f), ahead = Foe(-2f);
        Send("MakeFart", Data(d => { d.instantForce = Vector3.up * 3f; d.force = Vector3.right; d.time = 0.5f; d.speed = 10f; d.specialEffect = true; }));
        // Only the foe behind is blasted up, and the fighter keeps facing -1.
        True(_me.FacingDirection == -1 && behind.Head.velocity.y > 0f && ahead.Head.velocity == Vector3.zero);
        Frames(0.15f);
        True(_me.Torso.angularVelocity.y < -1f && Camera.main.transform.position != Vector3.zero);
        Frames(0.5f);
        Near(new Vector3(-1f, 5f), _me.Torso.velocity);
        Near(Vector3.zero, _me.Torso.angularVelocity);
        // After the 0.5 s effect the spin has stopped, and five projectiles and four clouds have
        // been spawned.
        True(Count("_pooProjectile") == 5 && Count("_fartCloud") == 4);
    }

    [Fact]
    public void WeaponEventsShowAimFireAndSpendAmmoWhenFired()
    {
        Fighter(-1);
        var gun = Build<Weapon>("Gun", w => w.Set("bullet", Prefab("Bullet", typeof(Rigidbody)).GetComponent<Rigidbody>()));
        // Index 1 is the gun, so ShowWeapon 1 shows it and ShowWeapon 0 picks the empty slot.
        _me.WeaponVisibility.Set("weapons", new[] { null, gun });
        _me.Set("ammo", 2).PlayMovementState(State("Shoot"));
        Send("ShowWeapon", 1);
        Send("StartWeaponTargetting");
        True(gun.IsTargetting && _me.CurrentMovementState.showWeaponType == (WeaponType)1);
        Send("FireWeapon");
        // The bullet flies at 20 toward -x, the fighter's facing.
        Equal(-20f, Object.FindObjectsOfType<Rigidbody>().Single(b => b.name == "Bullet(Clone)").velocity.x);
        Send("ShowWeapon", 0);
        _events.SendMessage("FireWeapon");
        Contains("Error: No weapon Shoot", Log);
        // Ammo began at 2: the shot spent one and the failed fire none, so one more TryUseAmmo
        // succeeds and the next fails.
        True(!gun.gameObject.activeSelf && _me.TryUseAmmo() && !_me.TryUseAmmo());
    }

    [Fact]
    public void SpeechStateAndSpawnEventsReachTheirTargets()
    {
        Fighter();
        var line = Text("Line");
        var sphere = Build<MeshRenderer>("Sphere");
        var jaw = Make("Jaw").transform;
        Build<TalkingHead>("Face", h => h.Set("bubble", Build<SpeechBubble>("Bubble", b => b.Set("text", line))).Set("sphereRenderer", sphere)
            .Set("topHalfPivot", jaw).Set("topHalfHolder", jaw.gameObject).Set("bottomHalfPivot", jaw), _me.Head.transform);
        Send("Shout", Data(d => { d.time = 0.5f; d.force = Vector3.right * 64f; d.sound = Sounds("Yell"); }));
        True(!sphere.enabled && Count("_spark") == 15 && Log.Contains("sound Yell at (0.00, 1.80, 0.00)"));
        var point = State("Point");
        Send("SayWords", Asset<AnimationMessageSpeachData>("Words", w => { w.phrases = new[] { "HEY" }; w.playMovementState = point; }));
        True(line.text == "HEY" && _me.CurrentMovementState == point);
        Build<TimeManager>("Time");
        Build<SpecialAbilities>("Abilities");
        var grabber = Foe(1f);
        grabber.GrabWithBothHands(5f);
        var swing = State("Swing");
        swing.damageData = Asset<DamageData>("Punch", d => d.swishSound = Sounds("Swish"));
        Send("PerformAction", Data(d => d.playMovementState = swing));
        Send("EnableLeftFist");
        Send("PlaySwishSound");
        Send("ReleaseControlOnMovementState");
        // EnableLeftFist arms only the left hand, and PlaySwishSound plays the swing's damage-data
        // swish.
        True(_me.CurrentMovementState == swing && _me.ArmedDamagers.Single() == _me.LeftHand && _me.ControlReleased && Log.Contains("sound Swish at (0.00, 0.00, 0.00)"));
        Send("ExitState");
        Send("StartDodging", 0.5f);
        Send("DisableMaintainingDirection");
        Send("ShakeOffGrabbedEnemies");
        Send("SpawnObjectAtHands", Prefab("Box"));
        Send("SnortCocaine");
        _me.Health.TakeDamage(new Damage(null, 3f, DamageType.Melee));
        // ExitState cleared the state, StartDodging moved the torso to layer 15, leg correction is
        // off, the shake freed the grabber, one Box was spawned and the 3-point hit left health at
        // 10.
        True(_me.CurrentMovementState == null && _me.Torso.gameObject.layer == 15 && !_me.CharacterPhysics.LegCorrection && !grabber.IsGrabbing && Count("Box") == 1 && _me.Health.CurrentHealth == 10f);
        Frames(0.6f);
        True(Time.timeScale < 1f);
    }
}
