/*
 * Tests the job story panels, the quit countdown, and the input and display of the friend's name.
 * Panel builds a story panel whose first child is its button or input field; Focus returns that
 * child, which the event system is expected to select. NameText builds the unit manager and hero
 * once per test, then a new name label that starts as FRIEND. The name tests reset the static name
 * fields first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StoryTests : SceneTest
{
    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    static GameObject Focus(GameObject panel) => panel.transform.GetChild(0).gameObject;

    // A story panel with its StoryContinue, holding its button (or name field).
    static GameObject Panel(string name, bool active = false, GameObject next = null, bool yes = false, bool field = false)
    {
        GameObject panel = SceneBuilder.Make(name, null, active);
        GameObject focus = SceneBuilder.Make(name + "Focus", panel.transform);
        if (field) focus.AddComponent<TMP_InputField>(); else focus.AddComponent<Button>();
        panel.AddComponent<StoryContinue>().Set("isYes", yes).nextStory = next;
        return panel;
    }

    static JobInputField Field(out TMP_InputField field)
    {
        TMP_InputField f = null;
        JobInputField input = SceneBuilder.Build<JobInputField>("NameField", j => j
            .Set("nameInput", f = j.gameObject.AddComponent<TMP_InputField>()).Set("typingSound", SceneBuilder.Sounds("Typing")));
        field = f;
        return input;
    }

    static TMP_Text NameText(float heroY)
    {
        // Whether the name stays shown depends on the hero's height. Only the first call in a test
        // places the hero; later calls reuse it.
        if (!UnitManager.HasInstance)
        {
            SceneBuilder.Build<UnitManager>("UnitManager");
            SceneBuilder.Character("Hero", FactionType.Hero, new Vector3(0f, heroY, 0f));
        }
        TMP_Text text = null;
        SceneBuilder.Build<FriendsNameText>("FriendName", f => (text = f.gameObject.AddComponent<TextMeshPro>()).text = "FRIEND");
        Frames(0.1f);
        return text;
    }

    [Fact]
    public void StoryWalksEachNoBackToTheChoicesThenTheYesPathAndQuits()
    {
        SceneBuilder.Build<EventSystem>("EventSystem");
        GameObject[] after = { Panel("After0"), Panel("After1") };
        GameObject[] no = { Panel("No0", false, after[0]), Panel("No1", false, after[1]) };
        GameObject name = Panel("Name", field: true), choices = Panel("Choices", true, name, true), yes = Focus(choices);
        // Each no scenario leads to its own after panel. The choices panel is the yes panel and
        // leads to the name field.
        JobStory story = SceneBuilder.Build<JobStory>("Story", s => s.Set("noScenarios", no).Set("mainChoices", choices).Set("yesButton", yes));
        Frames(0.1f);

        // Each no shows the next no scenario, hides the previous one and the choices, and selects
        // the new panel's button.
        story.SelectNo();
        Assert.True(no[0].activeSelf && !no[1].activeSelf && !choices.activeSelf);
        Assert.Same(Focus(no[0]), Selected);
        story.SelectNo();
        Assert.True(no[1].activeSelf && !no[0].activeSelf);
        Assert.Same(Focus(no[1]), Selected);
        Frames(0.1f);
        no[1].GetComponent<StoryContinue>().ContinueStory();
        Assert.True(after[1].activeSelf && !no[1].activeSelf);
        Assert.Same(Focus(after[1]), Selected);

        // Going back to the application hides every no and after panel, shows the choices again
        // and selects the yes button.
        story.ContinueToApplication();
        Assert.False(no[0].activeSelf || no[1].activeSelf || after[1].activeSelf);
        Assert.True(choices.activeSelf);
        Assert.Same(yes, Selected);
        choices.GetComponent<StoryContinue>().ContinueStory();
        Assert.True(name.activeSelf && !choices.activeSelf);
        Assert.Same(Focus(name), Selected);

        GameObject end = Panel("End", true);
        // The quit screen starts disabled. EndGame is expected to quit at about 2 s, not yet at
        // 1.9 s.
        end.AddComponent<QuitScreen>().enabled = false;
        Frames(0.1f);
        end.GetComponent<StoryContinue>().EndGame();
        Frames(1.9f);
        Assert.False(EngineLoop.QuitRequested);
        Frames(0.2f);
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void QuitScreenCountsAtMostAThirtiethOfASecondAFrame()
    {
        SceneBuilder.Build<QuitScreen>("QuitScreen");
        // Frames of 1 s each count as no more than a thirtieth of a second, so this long run stays
        // short of the countdown and one more step ends it.
        EngineLoop.Run(60f, 1f);
        Assert.False(EngineLoop.QuitRequested);
        EngineLoop.Step(1f);
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void TypedNameIsCutKeptSavedAndShownUpperCasedUntilTheHeroStaysNear()
    {
        FriendsNameText.friendNameText = "";
        SceneBuilder.Build<PlayerPromotion>("PlayerPromotion");
        JobInputField input = Field(out TMP_InputField field);
        Frames(0.1f);
        // The ten letters are cut to the first eight.
        field.text = "Maximilian";
        input.Typing();
        Assert.Equal("Maximili", FriendsNameText.friendNameText);
        Assert.Equal("Maximili", PlayerPromotion.friendsName);
        Assert.Equal("Maximili", PlayerPrefs.GetString("friendsName"));
        // Typing writes the friendsName key; the friendName key is written only by
        // SaveFriendsName.
        Assert.Equal("", PlayerPrefs.GetString("friendName"));
        Assert.Contains("sound Typing at (0.00, 0.00, 0.00)", Log);
        input.SaveFriendsName();
        Assert.Equal("Maximili", PlayerPrefs.GetString("friendName"));

        // With the hero at height 3.9, the label shows the name upper-cased and hides between 6.8
        // and 7 s.
        TMP_Text text = NameText(3.9f);
        Assert.Equal("MAXIMILI", text.text);
        Frames(6.8f);
        Assert.True(text.gameObject.activeSelf);
        Frames(0.2f);
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void EmptyFieldChangesNothingAndTheNameComesFromTheSessionElsePrefsElseTheScene()
    {
        // With the session name empty, the saved bob is used. A session name takes precedence over
        // it, and with neither the label keeps FRIEND.
        FriendsNameText.friendNameText = PlayerPromotion.friendsName = "";
        PlayerPrefs.SetString("friendName", "bob");
        SceneBuilder.Build<PlayerPromotion>("PlayerPromotion");
        JobInputField input = Field(out _);
        Frames(0.1f);
        // An empty field saves nothing and plays no typing sound.
        input.Typing();
        input.SaveFriendsName();
        Assert.Equal("", FriendsNameText.friendNameText + PlayerPromotion.friendsName + PlayerPrefs.GetString("friendsName"));
        Assert.DoesNotContain(Log, l => l.StartsWith("sound"));

        TMP_Text fromPrefs = NameText(4f);
        Assert.Equal("BOB", fromPrefs.text);
        FriendsNameText.friendNameText = "al";
        Assert.Equal("AL", NameText(4f).text);
        FriendsNameText.friendNameText = "";
        PlayerPrefs.DeleteAll();
        Assert.Equal("FRIEND", NameText(4f).text);
        // With the hero at height 4, the first label is still shown after 8 s.
        Frames(8f);
        Assert.True(fromPrefs.gameObject.activeSelf);
    }
}
