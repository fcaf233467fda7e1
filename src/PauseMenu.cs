/*
 * Escape toggles a pause menu, unless PauseMenuContoller reports that the upgrade or passive menu
 * is open. Pausing shows the menu, focuses its main menu button, freezes time and switches off
 * moves; unpausing reverses the time freeze and hides the menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseMenu : SingletonBehaviour<PauseMenu>
{
    [SerializeField]
    private GameObject _pauseMenuScreen;
    [SerializeField]
    private GameObject _mainMenuButton;

    public bool isPaused;

    private EventSystem _eventSystem;

    void Start()
    {
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))

        {
            //Check if Upgrade/passive screen is active otherwise we can't use the pause menu
            if(!SingletonBehaviour<PauseMenuContoller>.Instance.isMenuOpen)
                TogglePauseMenu();
        }  
    }

    public void TogglePauseMenu()
    {
        isPaused = !isPaused;

        // The cursor is visible only while paused.
        Cursor.visible = isPaused;
        Debug.Log("Cursor visible " + isPaused);
        if(isPaused)
        {
            _pauseMenuScreen.SetActive(true);
            // Focus goes to the main menu button so that keyboard or controller navigation works
            // at once.
            _eventSystem.SetSelectedGameObject(_mainMenuButton);
            _eventSystem.firstSelectedGameObject = _mainMenuButton;
            SingletonBehaviour<TimeManager>.Instance.FreezeTime();
            SingletonBehaviour<UpgradeManager>.Instance.SwitchOffMoves();
        }
        else
        {
            SingletonBehaviour<TimeManager>.Instance.UnfreezeTime();
            _pauseMenuScreen.SetActive(false);
            SingletonBehaviour<UpgradeManager>.Instance.IsMoveSelectable();
        }
    }
}
