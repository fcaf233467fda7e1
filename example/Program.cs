/*
 * Runs one scripted fight: it seeds Random, builds FightScene, then goes through a fixed list of
 * steps, each of which delivers its input, advances the engine loop by a given number of seconds
 * and prints one line of state. Input reaches the scripts in three ways: key presses through
 * Input, animation events through SendMessage on the hero's animator child, and submits on the
 * event system's current selection. Every helper uses the shared scene field s, which has to be
 * set before the first Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The program's start: does the engine's part for one short fight. It builds the scene, then plays
/// frames and delivers input (keys, UI submits, animation events); the scripts do the rest. Their
/// log lines and sounds print as they happen, and a line of state follows each step.
/// </summary>
public static class Program
{
    private static FightScene s;

    public static int Main()
    {
        // With a fixed seed, Random-driven results such as the rumble offsets come out the same on
        // every run.
        UnityEngine.Random.InitState(2);
        s = new FightScene();
        Step("the scene's first frames", 0.1f);

        // The events go out in list order; PlaySwishSound carries no payload.
        Step("the hero's animator sends PerformAction, PlaySwishSound, Shout and ForcePush", 0.25f,
            () => Animate(("PerformAction", s.StartShout), ("PlaySwishSound", null), ("Shout", s.Shout), ("ForcePush", s.Push)));
        Step("it sends ExitState; the shout dies down", 1f, () => Animate(("ExitState", null)));
        // Each press is followed by one frame of 1/60 s, so the ten presses land in ten separate
        // frames before the 0.3 s run.
        Step("ten combo hits: keypad + once a frame", 0.3f, () =>
        {
            for (int i = 0; i < 10; i++)
            {
                Input.PressKey(KeyCode.KeypadPlus);
                EngineLoop.Step(1f / 60f);
            }
        });

        // The experience bar that promotes the hero is not among the scripts: the example makes its
        // public call that opens the level-up menu.
        Step("promotion to level 3 opens the level-up menu", 0.3f, () =>
        {
            PlayerPromotion.Instance.promotionLevel = 3;
            PauseMenuContoller.Instance.ToggleMenu(true);
        });
        // Both inputs arrive before any frame runs.
        Step("a submit on the selected card at once, and Escape", 0.1f, () =>
        {
            Submit();
            Input.PressKey(KeyCode.Escape);
        });
        // Plays half a second without printing a state line between the two steps.
        EngineLoop.Run(0.5f);
        // First throws if no active card's stats are named Loud Mouth.
        Step("half a second on, the player moves to Loud Mouth", 0.05f, () => EventSystem.current.SetSelectedGameObject(
            PassiveManager.Instance.activePassiveList.First(c => c.GetComponent<PassiveUI>().passiveCardstats.name == "Loud Mouth")));
        Step("and submits", 0.6f, Submit);

        Step("the hero shouts again: PerformAction, Shout, ForcePush, ExitState", 1f,
            () => Animate(("PerformAction", s.StartShout), ("Shout", s.Shout), ("ForcePush", s.Push), ("ExitState", null)));
        Step("Escape", 0.2f, () => Input.PressKey(KeyCode.Escape));
        Step("Escape again", 0.2f, () => Input.PressKey(KeyCode.Escape));
        Step("Tab (enemies speak up)", 0.3f, () => Input.PressKey(KeyCode.Tab));
        // Repeats one-hit steps until the hero's Health stops reporting alive; hit only numbers
        // the step titles.
        for (int hit = 1; s.Hero.Health.IsAlive; hit++)
        {
            Step($"hit {hit}: keypad -", 0.1f, () => Input.PressKey(KeyCode.KeypadMinus));
        }
        Step("two real seconds after the hero's death", 2f);
        Step("half a second more", 0.5f);
        Step("the player moves to the Quit card and submits", 1f, () =>
        {
            // Index 1 is the Quit card, following the order of names in FightScene.
            EventSystem.current.SetSelectedGameObject(s.GameOverCards[1]);
            Submit();
        });
        Console.WriteLine("quit requested: " + EngineLoop.QuitRequested);
        return 0;
    }

    // Delivers the input, plays the frames and prints the state.
    private static void Step(string title, float seconds, Action input = null)
    {
        Console.WriteLine("\n== " + title);
        // The input is delivered before the frames run, so the printed state already shows its
        // effects.
        input?.Invoke();
        EngineLoop.Run(seconds);
        State();
    }

    private static void Animate(params (string name, object data)[] events)
    {
        GameObject animator = s.Hero.GetComponentInChildren<SendAnimationMessages>().gameObject;
        foreach (var (name, data) in events)
        {
            // A null payload sends the message with no argument; ExitState and PlaySwishSound use
            // this form.
            if (data == null) animator.SendMessage(name);
            else animator.SendMessage(name, data);
        }
    }

    private static void Submit() =>
        ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

    private static void State()
    {
        // Each entry becomes one segment of a single line joined by " | ".
        Health hero = s.Hero.Health, enemy = s.Enemy.Health;
        PassiveManager passives = PassiveManager.Instance;
        var parts = new List<string>
        {
            $"time x{Time.timeScale:0.00}",
            $"hero {hero.CurrentHealth}/{hero.maxHealth}, bar {s.HealthText.text}/{s.MaxHealthText.text} at {s.Bar.localScale.x:0.00} ({s.HealthFill.material.name}), move {s.Hero.Movement.CurrentMovementState?.name ?? "-"}{Talk(s.Hero)}",
            $"combo {ComboCounter.Instance.GetComponent<TMP_Text>().text} level {ComboCounter.Instance.ComboLevel}, kick damage {DamageData.KickDamage.GetDamage()}",
            $"enemy {enemy.CurrentHealth}/{enemy.maxHealth}, torso v {s.Enemy.Movement.Torso.velocity}, bar {(EnemyHealthBar.Instance.barHolder.activeSelf ? "shown" : "hidden")}{Talk(s.Enemy)}",
            $"passives [{string.Join(", ", passives.activePassiveUpgrades.Select(p => p.name))}]",
            PauseMenuContoller.Instance.isMenuOpen ? $"level-up menu {Cards(passives.activePassiveList, c => c.GetComponent<PassiveUI>().cardName.text)} '{passives.cardDescription.text}'" : "no menu",
            $"paused {PauseMenu.Instance.isPaused}, cursor {(Cursor.visible ? "shown" : "hidden")}",
        };
        // The game-over segment is added only while that screen is active.
        if (s.GameOver.gameoverScreen.activeSelf)
        {
            // Null and inactive cards are skipped, so only active cards are listed.
            parts.Add($"game over '{s.GameOver.promotionLevel.text}' {Cards(s.GameOverCards.Where(c => c != null && c.activeSelf), c => c.name)}");
        }
        Console.WriteLine("   state: " + string.Join(" | ", parts));
    }

    // Whether the head is talking (the sphere hidden) and what its bubble shows.
    private static string Talk(Unit unit)
    {
        // A disabled sphere renderer on the head counts as talking.
        bool talking = !unit.GetComponentInChildren<TalkingHead>().GetComponent<MeshRenderer>().enabled;
        SpeechBubble bubble = unit.GetComponentInChildren<SpeechBubble>();
        return (talking ? ", talking" : "") + (bubble != null ? $" '{bubble.GetComponentInChildren<TMP_Text>().text}'" : "");
    }

    // The cards' names, the selected one starred.
    private static string Cards(IEnumerable<GameObject> cards, Func<GameObject, string> name) =>
        "[" + string.Join(", ", cards.Select(c => name(c) + (EventSystem.current.currentSelectedGameObject == c ? "*" : ""))) + "]";
}
