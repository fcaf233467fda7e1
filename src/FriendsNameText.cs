/*
 * On its first LateUpdate, sets a world-space TextMeshPro label to a friend's name in capitals. It
 * uses the static friendNameText if set, otherwise the "friendName" PlayerPrefs value; with
 * neither, the label keeps its own text. It then deactivates itself once the hero has spent
 * _displayTime seconds less than 4 units above it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FriendsNameText : MonoBehaviour
{
    float counter;
    [SerializeField]
    float _displayTime = 7f;

    public static string friendNameText = "";
    bool _firstFrame = true;

    void LateUpdate()
    {

        if (_firstFrame == true) {
            Debug.Log("first frame... Set friend text " + friendNameText);
            _firstFrame = false;
            if (!friendNameText.IsNullOrEmpty())
            {
                GetComponent<TextMeshPro>().text = friendNameText.ToUpper();
            }
            else
            {
                string savedName = PlayerPrefs.GetString("friendName");
                Debug.Log("Set friend text from player prefs "+ savedName);
                if (!savedName.IsNullOrEmpty())
                {
                    GetComponent<TextMeshPro>().text = savedName.ToUpper();
                }
            }
            
        }

        Unit hero = SingletonBehaviour<UnitManager>.Instance.GetHero();
        if(hero != null)
        {
            // The test also holds while the hero is anywhere below the label; counter is never
            // reset, so time adds up across separate visits.
            if (hero.Position.y - transform.position.y < 4)
            {
                counter += Time.deltaTime;
                if (counter >= _displayTime)
                {
                    gameObject.SetActive(false);
                }
            }
        }
        
    }

   
}
