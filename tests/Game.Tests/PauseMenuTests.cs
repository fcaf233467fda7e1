using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PauseMenuTests : SceneTest
{
    [Fact]
    public void EscapePausesAndUnpausesUnlessTheLevelUpMenuIsOpen()
    {
        SceneBuilder.Build<EventSystem>("EventSystem");
        SceneBuilder.Build<TimeManager>("TimeManager");
        SceneBuilder.Build<UpgradeManager>("UpgradeManager");
        PauseMenuContoller controller = SceneBuilder.Build<PauseMenuContoller>("PauseMenuContoller");
        GameObject screen = SceneBuilder.Make("PauseScreen", null, false);
        GameObject mainMenu = SceneBuilder.Make("MainMenuButton", screen.transform);
        PauseMenu pause = SceneBuilder.Build<PauseMenu>("PauseMenu", p => p.Set("pauseMenuScreen", screen).Set("mainMenuButton", mainMenu));
        Frames(0.1f);

        Input.PressKey(KeyCode.Escape);
        Frames(0.1f);
        Assert.True(pause.isPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(screen.activeSelf && Cursor.visible);
        Assert.Same(mainMenu, EventSystem.current.currentSelectedGameObject);

        Input.PressKey(KeyCode.Escape);
        Frames(0.1f);
        Assert.False(pause.isPaused || screen.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        controller.isMenuOpen = true;
        Input.PressKey(KeyCode.Escape);
        Frames(0.1f);
        Assert.False(pause.isPaused);
    }
}
