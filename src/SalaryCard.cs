using DG.Tweening;
using UnityEngine;
using TMPro;

public class SalaryCard : MonoBehaviour
{
    //Because of a glitch this requires to be public, otherwise it wouldn't connect with the canvas
    public SalaryScreen salaryScreen;
    public GameObject failSprite;
    bool hasIncreased = false;
    [SerializeField]
    private string _description = "";

    [SerializeField]
    private EffectSoundBank _yesClickSound;
    [SerializeField]
    private EffectSoundBank _noClickSound;
    [SerializeField]
    private EffectSoundBank _hoverOverSound;
    [SerializeField]
    private TextMeshProUGUI _descriptionText;
    [SerializeField]
    private GameObject _border;

    private bool _hasFailed;
    //This tells the salescript how difficult the game will get based on this, we use game progress for this or difficulty levell
    [SerializeField]
    private int _difficultyLevel;

    void Awake()
    {
        failSprite.SetActive(false);
        _border.SetActive(false);
    }
    
    //if you say yes to there end of level thing you will start here
    public void SelectCard()
    {
        Debug.Log("Select card with difficulty " + _difficultyLevel);
        _yesClickSound.Play(transform.position);
        // The chosen difficulty is stored statically and saved before the screen exits.
        PlayerPromotion.difficultyLevel = _difficultyLevel;
        SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
        salaryScreen.Exit();
    }
    //else you fail
    public void Fail()
    {
        // A card at or below the minimum wage cannot be rejected; it is selected instead.
        if (SingletonBehaviour<UnlockManager>.Instance.minimumWage >= _difficultyLevel)
        {
            SelectCard();
            return;
        }
        failSprite.SetActive(true);
        _border.SetActive(false);
        _hasFailed = true;
        _descriptionText.text = "REJECTED";
        _noClickSound.Play(transform.position);
        SingletonBehaviour<UIShake>.Instance.ShakeRumble(.4f, 1f, 2f, 1f);
    }

    public void ScaleIncrease()
    {
        if(!hasIncreased)
        {
            // Tween duration scales with Time.timeScale, so when time is slowed the tween is
            // shortened too.
            transform.DOScale(1.25f, .25f * Time.timeScale);
            _hoverOverSound.Play(transform.position);
            hasIncreased = true;
        }
        if (!_hasFailed)
        {
            _border.SetActive(true);
            _descriptionText.text = _description;
            return;
        }
        // A rejected card keeps showing REJECTED on hover, with no border.
        _descriptionText.text = "REJECTED";
    }
    public void DecreaseIncrease()
    {
        if (hasIncreased)
        {
            transform.DOScale(1f, .25f * Time.timeScale);
            hasIncreased = false;
            _border.SetActive(false);
        }
    }
}
