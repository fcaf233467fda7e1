/*
 * Records a friend's name typed into a TMP input field capped at 8 characters. Typing copies each
 * nonempty edit to FriendsNameText.friendNameText and PlayerPromotion.friendsName, saves promotion
 * and plays a sound here. SaveFriendsName also writes it to the "friendName" PlayerPrefs key,
 * which FriendsNameText falls back to. Empty text changes nothing, so clearing the field keeps the
 * last name.
 */
using TMPro;
using UnityEngine;

public class JobInputField : MonoBehaviour
{
    [SerializeField]
    TMP_InputField _nameInput = null;

    [SerializeField]
    private EffectSoundBank _typingSound = null;

    // Start is called before the first frame update
    void Start()
    {
        _nameInput.characterLimit = 8;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SaveFriendsName()
    {
        Debug.Log("_nameInput.text " + _nameInput.text);

        if (!_nameInput.text.IsNullOrEmpty())
        {
            PlayerPrefs.SetString("friendName", _nameInput.text);
            PlayerPromotion.friendsName = _nameInput.text;
            SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
        }
    }

    public void Typing()
    {
        Debug.Log(" Typing _nameInput.text " + _nameInput.text);

        if (!_nameInput.text.IsNullOrEmpty())
        {
            FriendsNameText.friendNameText = _nameInput.text;
            PlayerPromotion.friendsName = _nameInput.text;
            SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
            _typingSound.Play(transform.position);
        }
    }
}
