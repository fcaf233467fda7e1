/*
 * Advances a story panel. ContinueStory shows nextStory and selects its first Button, or for a yes
 * panel its TMP input field, so the name can be typed at once. It then hides this panel. EndGame
 * enables a QuitScreen component on this object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryContinue : MonoBehaviour
{
    public GameObject nextStory;

    EventSystem _eventSystem;
    [SerializeField]
    private bool _isYes = false;
    // Start is called before the first frame update
    void Start()
    {
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ContinueStory()
    {
        nextStory.SetActive(true);

        if (!_isYes)
        {
            // Selecting before this panel deactivates keeps navigation on a visible control.
            GameObject button = nextStory.GetComponentInChildren<Button>().gameObject;
            _eventSystem.SetSelectedGameObject(button);
            _eventSystem.firstSelectedGameObject = button;
        }
        else
        {
            GameObject nameField = nextStory.GetComponentInChildren<TMP_InputField>().gameObject;
            _eventSystem.SetSelectedGameObject(nameField);
            _eventSystem.firstSelectedGameObject = nameField;
        }

        gameObject.SetActive(false);
    }

    public void EndGame()
    {
        GetComponent<QuitScreen>().enabled = true;
    }
}
