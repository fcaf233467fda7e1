/*
 * Drives a yes/no story menu. Each SelectNo hides the main choices and shows the next "no"
 * scenario in order, selecting its first Button for navigation. ContinueToApplication hides every
 * scenario and the nextStory each one's StoryContinue leads to. It then restores the main choices
 * and selects the yes button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JobStory : MonoBehaviour
{
    [SerializeField]
    GameObject[] _noScenarios = null;

    [SerializeField]
    GameObject _mainChoices = null;

    [SerializeField]
    GameObject _yesButton = null;

    int _currentNoNumber = 0;

    EventSystem _eventSystem;
    // Start is called before the first frame update
    void Start()
    {
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SelectNo()
    {
        _eventSystem.SetSelectedGameObject(null);

        for(int i = 0; i < _noScenarios.Length; i++)
        {
            // Only index _currentNoNumber is shown; with 3 scenarios, a fourth SelectNo shows none
            // and selects nothing, yet still hides the main choices.
            if(i == _currentNoNumber)
            {
                _noScenarios[i].SetActive(true);
                GameObject button = _noScenarios[i].GetComponentInChildren<UnityEngine.UI.Button>().gameObject;
                _eventSystem.SetSelectedGameObject(button);
                _eventSystem.firstSelectedGameObject = button;
            }
            else
            {
                _noScenarios[i].SetActive(false);
            }
        }

        _mainChoices.SetActive(false);
        _currentNoNumber++;
    }

    public void ContinueToApplication()
    {
        for (int i = 0; i < _noScenarios.Length; i++)
        {
            _noScenarios[i].SetActive(false);
            // Every scenario must carry a StoryContinue component, since GetComponent is used
            // without a check.
            if(_noScenarios[i].GetComponent<StoryContinue>().nextStory != null)
            {
                _noScenarios[i].GetComponent<StoryContinue>().nextStory.SetActive(false);
            }
        }
        _mainChoices.SetActive(true);
        _eventSystem.SetSelectedGameObject(null);
        _eventSystem.SetSelectedGameObject(_yesButton);
        _eventSystem.firstSelectedGameObject = _yesButton;
    }
}
