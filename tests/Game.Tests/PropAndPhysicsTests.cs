/*
 * Tests the stamp, wall-sticking and prop behaviours. Each test builds characters and objects,
 * sends collision and joint messages straight to their components, and plays frames. Stamper
 * prepares a hero whose left foot can stamp, and Land fakes one foot collision and reports a stamp
 * by a torso upward speed of exactly 4. The stamp tests depend on a static time of the last stamp,
 * shared by every stamper, which Stamper resets first. The other tests check joints, slows,
 * pivots, seating, forced states, sprite frames and menu spawns against fixed frame durations.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneBuilder;

public class StampTests : SceneTest
{
    // A hero whose stamp is set up by its animation event, among the managers the stamp calls.
    static Unit Stamper()
    {
        // A new play session starts with the shared stamp time at 0.
        typeof(StampCollisionTriggerer).GetField("_lastStampTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        Build<CameraShake>("Camera");
        Build<TimeManager>("Time");
        Build<UnitManager>("Units");
        Build<EffectsController>("Effects", e => e.Set("stampEffect", Prefab("Stamp", typeof(SpriteRenderer))));
        Unit hero = Character("Hero", FactionType.Hero, Vector3.zero);
        hero.gameObject.AddComponent<SendAnimationMessages>();
        // Half a second lets start-up run before the animation message arms the stamp; 0.02 s more
        // lets the message take effect.
        Frames(0.5f);
        hero.gameObject.SendMessage("SetupLeftFootStamp");
        Frames(0.02f);
        return hero;
    }

    // The left leg hits a wall of that layer with that contact normal; true when it stamped.
    static bool Land(Unit u, int layer, float normalY, bool moving = false)
    {
        CharacterMovement m = u.Movement;
        // Zeroing the torso first means a later upward speed of 4 can only come from this stamp.
        m.Torso.velocity = Vector3.zero;
        var wall = new GameObject("Wall") { layer = layer };
        // A moving wall gets a Rigidbody as the collision's body; a static wall passes null.
        m.LeftLeg.gameObject.SendMessage("OnCollisionEnter", new Collision(wall, moving ? wall.AddComponent<Rigidbody>() : null, new ContactPoint(m.LeftLeg.transform.position, new Vector3(0f, normalY, 0f))));
        return m.Torso.velocity.y == 4f;
    }

    [Fact]
    public void AStampShakesStunsNearbyEnemiesPushesEachPropOnceStopsTheHeroAndExpires()
    {
        Unit hero = Stamper();
        // Near is 2 to the right, far 3 to the right and upstairs 4 above. Only near and the
        // corpse 1 to the left are expected to be stunned and launched.
        Unit near = Character("Near", FactionType.Enemy, new Vector3(2f, 0f, 0f)), far = Character("Far", FactionType.Enemy, new Vector3(3f, 0f, 0f)), upstairs = Character("Up", FactionType.Enemy, new Vector3(0f, 4f, 0f));
        Unit corpse = Character("Corpse", FactionType.Enemy, new Vector3(-1f, 0f, 0f));
        // The corpse is killed and stilled, so the stamp is shown to launch dead units too.
        corpse.Health.TakeDamage(new Damage(null, 99f, DamageType.Melee));
        corpse.Movement.Torso.velocity = Vector3.zero;
        GameObject prop = Make("Chair");
        prop.transform.position = new Vector3(1f, 1f, 0f);
        Rigidbody body = prop.AddComponent<Rigidbody>();
        // One body has two colliders, yet its upward push of 1.6 is expected once, not once per
        // collider.
        Make("Seat", prop.transform).AddComponent<Collider>().gameObject.layer = 8;
        Make("Back", prop.transform).AddComponent<Collider>().gameObject.layer = 8;
        // The stamp is expected to zero this sideways speed.
        hero.Movement.AddVelocityToAllBodies(Vector3.right * 3f);

        Assert.True(Land(hero, 8, 1f));
        // Time stands still during the stamp, then runs at 1 again within 0.1 s.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(near.Movement.IsStunned && near.Movement.Torso.velocity.y > 2f);
        Assert.True(corpse.Movement.IsStunned && corpse.Movement.Torso.velocity.y > 2f);
        Assert.False(far.Movement.IsStunned || upstairs.Movement.IsStunned);
        Assert.Equal(1.6f, body.velocity.y, 0.001f);
        Assert.Equal(0f, hero.Movement.RightHand.velocity.x);
        // The stamp effect prefab is the only sprite renderer here, so finding one shows the
        // effect was spawned.
        Assert.NotNull(Object.FindObjectOfType<SpriteRenderer>());
        Frames(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(CameraShake.Instance.transform.position.y < 0f);
        Frames(0.3f);
        // 0.4 s after the stamp, the trigger component is gone from the leg.
        Assert.Null(hero.Movement.LeftLeg.GetComponent<StampCollisionTriggerer>());
    }

    [Fact]
    public void TheStampPushesTheBodiesAroundTheStamperNotThoseAtTheOrigin()
    {
        Unit hero = Stamper();
        // With the hero at x = 10 and boxes at 11 and 0, only the box at 11 should move, so the
        // push is centred on the hero.
        hero.transform.position = Vector3.right * 10f;
        Rigidbody Box(float x)
        {
            GameObject box = Make("Box");
            box.transform.position = new Vector3(x, 1f, 0f);
            box.AddComponent<Collider>();
            return box.AddComponent<Rigidbody>();
        }
        Rigidbody near = Box(11f), atOrigin = Box(0f);
        Assert.True(Land(hero, 8, 1f));
        Assert.True(near.velocity.y > 1f);
        Assert.Equal(Vector3.zero, atOrigin.velocity);
    }

    [Fact]
    public void OnlyStaticHitsOnBlocksFromAboveOrOnLayerTenStampAndTheCooldownIsShared()
    {
        Unit hero = Stamper(), enemy = Character("Enemy", FactionType.Enemy, new Vector3(9f, 0f, 0f));
        enemy.Movement.LeftLeg.gameObject.AddComponent<StampCollisionTriggerer>();
        // These are refused in turn: a contact normal of 0.1 on layer 8, a wall on layer 0, and a
        // moving body. Then a static upward hit on layer 8 stamps.
        Assert.False(Land(hero, 8, 0.1f));
        Assert.False(Land(hero, 0, 1f));
        Assert.False(Land(hero, 8, 1f, true));
        Assert.True(Land(hero, 8, 1f));
        Frames(0.2f);
        // 0.2 s after the hero's stamp, another character's stamp is refused even on layer 10,
        // because the last stamp time is shared.
        Assert.False(Land(enemy, 10, 1f));
        Frames(0.3f);
        hero.gameObject.SendMessage("SetupLeftFootStamp");
        Frames(0.02f);
        // After a fresh setup, a hit on layer 10 stamps even with a downward normal.
        Assert.True(Land(hero, 10, -1f));
        Frames(1f);
        // A second later the camera shake has ended.
        Assert.Equal(Vector3.zero, CameraShake.Instance.transform.position);
    }
}

public class StickToWallTests : SceneTest
{
    /// <summary>
    /// A contact at (0.5, 1, 0) with a leftward normal. A given Rigidbody becomes both the hit
    /// object and the collision's body; otherwise a new static wall object is made.
    /// </summary>
    static Collision Wall(Rigidbody hit = null) =>
        new Collision(hit != null ? hit.gameObject : Make("Wall"), hit, new ContactPoint(new Vector3(0.5f, 1f, 0f), Vector3.left));

    [Fact]
    public void AStuckPartIsPinnedWeakensInItsLastFourSecondsThreeTimesFasterWhenDeadThenUnsticks()
    {
        CharacterMovement alive = Character("A", FactionType.Enemy, Vector3.zero).Movement, dead = Character("D", FactionType.Enemy, Vector3.zero).Movement;
        StickBodyPartToWall.Setup(alive, alive.Torso, Wall());
        StickBodyPartToWall.Setup(dead, dead.Torso, Wall());
        // The dead character's joint is expected to weaken three times as fast: its break force
        // reaches 3500 at 1.5 s, the living one's at 4.5 s.
        dead.Health.TakeDamage(new Damage(null, 99f, DamageType.Melee));
        ConfigurableJoint joint = alive.Torso.GetComponent<ConfigurableJoint>(), deadJoint = dead.Torso.GetComponent<ConfigurableJoint>();
        // Sticking locks all three linear motions, and on a static wall it connects to no body.
        Assert.True(joint.xMotion == ConfigurableJointMotion.Locked && joint.yMotion == ConfigurableJointMotion.Locked && joint.zMotion == ConfigurableJointMotion.Locked);
        Assert.Equal(new Vector3(0.5f, 0f, 0f), joint.anchor);
        Assert.Null(joint.connectedBody);

        Frames(1.5f);
        // The living joint keeps 5000 at 1.5 s. The dead one is gone by 4.5 s and the living one
        // by 8.1 s, and each removal brings the sticking count to 0.
        Assert.Equal(5000f, joint.breakForce);
        Assert.Equal(3500f, deadJoint.breakForce, 1f);
        Frames(3f);
        Assert.Equal(3500f, joint.breakForce, 1f);
        Assert.True(deadJoint == null && dead.StickingBodyPartCount == 0);
        Frames(3.6f);
        Assert.True(joint == null && alive.Torso.GetComponent<StickBodyPartToWall>() == null && alive.StickingBodyPartCount == 0);
    }

    [Fact]
    public void TwoPartsPerCharacterAndOnePerBodyStickToTheHitBodyAndABreakFreesAPlace()
    {
        CharacterMovement m = Character("A", FactionType.Enemy, Vector3.zero).Movement;
        Rigidbody crate = Make("Crate").AddComponent<Rigidbody>();
        Assert.NotNull(StickBodyPartToWall.Setup(m, m.Torso, Wall()));
        // The same part cannot stick twice.
        Assert.Null(StickBodyPartToWall.Setup(m, m.Torso, Wall()));
        Assert.NotNull(StickBodyPartToWall.Setup(m, m.Head, Wall(crate)));
        Assert.Same(crate, m.Head.GetComponent<ConfigurableJoint>().connectedBody);
        // A third part is refused while two parts of this character are stuck.
        Assert.Null(StickBodyPartToWall.Setup(m, m.LeftLeg, Wall()));

        // Breaking the head joint frees its place. After a frame the count is 1 and the leg can
        // stick.
        m.Head.gameObject.SendMessage("OnJointBreak", 6000f);
        Frames(0.05f);
        Assert.Equal(1, m.StickingBodyPartCount);
        Assert.NotNull(StickBodyPartToWall.Setup(m, m.LeftLeg, Wall()));
    }
}

public class PropTests : SceneTest
{
    [Fact]
    public void SlowsStackAndDampOnlyXForTheirTime()
    {
        Rigidbody body = Make("Body").AddComponent<Rigidbody>();
        body.velocity = new Vector3(10f, 5f, 0f);
        // The two slows stack on the same body: after 0.5 s, x has dropped from 10 to 1.296 while
        // y stays 5.
        SlowXForTime.Slow(body.gameObject, 0.05f, 20f);
        SlowXForTime.Slow(body.gameObject, 0.05f, 20f);
        Frames(0.5f);
        Assert.Equal(1.296f, body.velocity.x, 0.001f);
        Assert.Equal(5f, body.velocity.y);
    }

    [Fact]
    public void TheJointAnchorEasesToTheTargetAndBackFromWhereItIs()
    {
        ConfigurableJoint joint = null;
        ShiftJointPivot pivot = Build<ShiftJointPivot>("Arm", p =>
        {
            joint = p.gameObject.AddComponent<ConfigurableJoint>();
            joint.connectedAnchor = Vector3.up;
            p.Set("targetConnectedAnchor", new Vector3(2f, 1f, 0f)).Set("shiftSpeed", 2f);
        });
        Frames(0.1f);
        pivot.ShiftToAlternatePivot();
        Frames(0.25f);
        // After 0.25 s x is about 1, half way from 0 to the target's 2.
        Assert.Equal(1f, joint.connectedAnchor.x, 0.01f);
        // The way back starts from the current x of 1, not from the target. It reaches 0.6 after
        // 0.1 s and the original anchor by 0.6 s.
        pivot.ShiftToOriginalPivot();
        Frames(0.1f);
        Assert.Equal(0.6f, joint.connectedAnchor.x, 0.01f);
        Frames(0.5f);
        Assert.Equal(Vector3.up, joint.connectedAnchor);
        // Starting from the original anchor, a full second is enough to reach the target exactly.
        pivot.ShiftToAlternatePivot();
        Frames(1f);
        Assert.Equal(new Vector3(2f, 1f, 0f), joint.connectedAnchor);
    }

    static CharacterMovement Seated(Vector3 at, OfficeChair chair, CharacterMovementState state)
    {
        CharacterMovement m = Character("C", FactionType.Enemy, at).Movement;
        // StartSeated gets its chair and seated state through fields set before start-up.
        m.gameObject.AddComponent<StartSeated>().Set("chair", chair).Set("seatedState", state);
        return m;
    }

    [Fact]
    public void StartSeatedSitsOnItsChairOrOnABlockChairFoundAhead()
    {
        CharacterMovementState sit = Asset<CharacterMovementState>("Sit");
        OfficeChair chair = Build<OfficeChair>("Chair");
        CharacterMovement given = Seated(Vector3.zero, chair, sit), finder = Seated(new Vector3(10f, 0f, 0f), null, sit);
        // Although stunned for 5 s, the character with a given chair is still expected to sit.
        given.SetStunTime(5f);
        // The chair ahead stands at (10, 1, 1.4) on the default layer, so the finder first finds
        // nothing. Once the chair is on layer 8, the finder sits on it within 0.05 s.
        OfficeChair ahead = Build<OfficeChair>("Ahead", c => c.gameObject.AddComponent<Collider>(), null, new Vector3(10f, 1f, 1.4f));
        Frames(0.1f);
        Assert.True(given.SittingOnChair == chair && given.CurrentMovementState == sit);
        Assert.False(finder.IsBusyWorking());
        ahead.gameObject.layer = 8;
        Frames(0.05f);
        Assert.True(finder.SittingOnChair == ahead && finder.CurrentMovementState == sit);
    }

    [Fact]
    public void PlayAnimationForcesItsStateOnceAfterSetup()
    {
        CharacterMovementState stagger = Asset<CharacterMovementState>("Stagger"), walk = Asset<CharacterMovementState>("Walk");
        CharacterMovement m = Character("C", FactionType.Enemy, Vector3.zero).Movement;
        // The stun does not stop the forced state, and the log line records the setup.
        m.SetStunTime(5f);
        m.gameObject.AddComponent<PlayAnimation>().Setup(stagger);
        Frames(0.05f);
        Assert.Same(stagger, m.CurrentMovementState);
        Assert.Contains("Setup play state  Stagger", Log);
        // After that one forced play, a later forced change to walk holds, so the stagger is not
        // applied again.
        m.PlayMovementState(walk, true);
        Frames(0.05f);
        Assert.Same(walk, m.CurrentMovementState);
    }

    [Fact]
    public void AnimatedSpriteStepsThroughItsFramesThenDestroysItsObject()
    {
        Sprite[] sprites = { new Sprite("a"), new Sprite("b"), new Sprite("c") };
        SpriteRenderer r = null;
        AnimatedSprite fx = Build<AnimatedSprite>("Fx", a => { r = a.gameObject.AddComponent<SpriteRenderer>(); a.Set("sprites", sprites).Set("frameRate", 0.1f); });
        // The renderer shows the first sprite at once.
        Assert.Same(sprites[0], r.sprite);
        // With a frame every 0.1 s, the sprite changes at 0.1 and 0.2 s. By 0.35 s the object and
        // its renderer are destroyed.
        Frames(0.15f);
        Assert.Same(sprites[1], r.sprite);
        Frames(0.1f);
        Assert.Same(sprites[2], r.sprite);
        Frames(0.1f);
        Assert.True(fx == null && r == null);
    }

    [Fact]
    public void MenuTroopsComeOnePerIntervalWithHitchesCappedInCentredColumns()
    {
        // The spawner stands at x = 10 and spawns every 0.03 s.
        MenuTroopsSpawner spawner = Build<MenuTroopsSpawner>("Spawner", s => s.Set("thing", Prefab("Troop")).Set("spawnRate", 0.03f), null, new Vector3(10f, 0f, 0f));
        Frames(0.1f);
        // A single 1 s step stands for a hitch. At one spawn per 0.03 s it would cover more than
        // 30 intervals, yet only seven troops are expected in all.
        EngineLoop.Step(1f);
        Frames(0.1f);
        // Positions run +4, +2, 0, -2 and -4 from the spawner's x of 10, then start again at +4,
        // so the columns are centred on the spawner.
        Assert.Equal(new[] { 14f, 12f, 10f, 8f, 6f, 14f, 12f }, spawner.transform.Cast<Transform>().Select(t => t.position.x));
    }
}
