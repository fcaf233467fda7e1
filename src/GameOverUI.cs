/*
 * Runs the game-over sequence: GameOverSetup slows time, shows the screen and the promotion count,
 * then reveals card buttons and selects one for navigation. Cards are chosen by their index in
 * buttons: the intro shows 0 and 3, a new unlock shows only 2, and otherwise 0 and 1 are shown.
 * The cards not shown are destroyed. Start hides the screen and every card, so the coroutine is
 * expected to start after Start.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameOverUI : MonoBehaviour
{
    public GameObject gameoverScreen;
    public TMP_Text promotionLevel;
    [SerializeField]
    GameObject[] buttons = null;

    EventSystem eventSystem;

    public bool hasEnded;
    [SerializeField]
    bool isIntro = false;

    // Start is called before the first frame update
    void Start()
    {
        SingletonBehaviour<PlayerPromotion>.Instance.ResetPromotion();
        gameoverScreen.SetActive(false);
        eventSystem = FindObjectOfType<EventSystem>();
        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }

   public void GameOver()
    {
        gameoverScreen.SetActive(true);
        promotionLevel.text = "YOU GOT " + SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel.ToString() + " PROMOTIONS";
        SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
        hasEnded = true;
    }

    public IEnumerator GameOverSetup()
    {
        // Waits use real time, so the 2 s and 0.5 s delays are not stretched by the 0.02 time
        // scale.
        SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.02f);
        yield return new WaitForSecondsRealtime(2f);
        GameOver();
        yield return new WaitForSecondsRealtime(0.5f);
        
        SingletonBehaviour<UpgradeManager>.Instance.SwitchOffMoves();

        if (isIntro)
        {
            buttons[0].SetActive(true);
            buttons[3].SetActive(true);

            // Each card animates in through its own SwitchOnCard coroutine, started on that card's
            // Cards component.
            buttons[0].GetComponent<Cards>().StartCoroutine(buttons[0].GetComponent<Cards>().SwitchOnCard());
            buttons[3].GetComponent<Cards>().StartCoroutine(buttons[3].GetComponent<Cards>().SwitchOnCard());

            Destroy(buttons[2]);
            Destroy(buttons[1]);

            // Setting both the current and the first selected object gives the card focus now and
            // whenever the event system falls back to its default.
            eventSystem.firstSelectedGameObject = buttons[0];
            eventSystem.SetSelectedGameObject(buttons[0]);
        }
        else if (SingletonBehaviour<UnlockManager>.Instance.CheckIfSomethingNewIsUnlocked())
        {
            Destroy(buttons[0]);
            Destroy(buttons[1]);
            Destroy(buttons[3]);

            buttons[2].SetActive(true);
            buttons[2].GetComponent<Cards>().StartCoroutine(buttons[2].GetComponent<Cards>().SwitchOnCard());

            eventSystem.firstSelectedGameObject = buttons[2];
            eventSystem.SetSelectedGameObject(buttons[2]);
        }
        else
        {
            buttons[0].SetActive(true);
            buttons[1].SetActive(true);

            buttons[0].GetComponent<Cards>().StartCoroutine(buttons[0].GetComponent<Cards>().SwitchOnCard());
            buttons[1].GetComponent<Cards>().StartCoroutine(buttons[1].GetComponent<Cards>().SwitchOnCard());
            Destroy(buttons[2]);
            Destroy(buttons[3]);

            eventSystem.firstSelectedGameObject = buttons[0];
            eventSystem.SetSelectedGameObject(buttons[0]);
        }
    }
}
