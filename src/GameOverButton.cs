/*
 * Handles submit on a game-over button: it either quits the application, or restores normal time
 * and loads _nextScene. A non-archetype button first saves and resets promotion and clears
 * progress, then saves again the archetype that Start read, so that archetype outlives the wipe.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameOverButton : MonoBehaviour, ISubmitHandler
{
    [SerializeField]
    bool isArchetype = false;
    [SerializeField]
    private SceneReference _nextScene;

    OfficeArchitype _currentArchetype;

    [SerializeField]
    bool isQuitButton = false;
    // Start is called before the first frame update
    void Start()
    {
        // Read in Start, before any submit can clear progress.
        _currentArchetype = GameProgressManager.CurrentGameState.architype;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (isQuitButton)
        {
            Application.Quit();
        }
        else
        {
            // Sets time scale 1 and a 0.01 fixed step, undoing the game-over slowdown before the
            // next scene loads.
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.01f * Time.timeScale;
            if (!isArchetype)
            {
                SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
                SingletonBehaviour<PlayerPromotion>.Instance.ResetPromotion();
                SingletonBehaviour<GameProgressManager>.Instance.ClearProgress();
                // Must come after ClearProgress, or the saved archetype would be cleared with the
                // rest.
                SingletonBehaviour<GameProgressManager>.Instance.SaveArchitype(_currentArchetype);
            }
            _nextScene.Load();
        }
        
    }
}
