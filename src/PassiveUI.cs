/*
 * One card on the passive choice screen shows a PassiveCards asset and grants it when submitted.
 * In Start it registers with PassiveManager.activePassiveList so that RemovePassiveCards can
 * destroy it, sets its icon and name, and starts a real-time delay before input counts. OnSelect
 * writes the card's description into the shared panel; OnSubmit adds the passive, recalculates max
 * health and the combo multiplier, removes every card and resumes Experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PassiveUI : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    public PassiveCards passiveCardstats;
    public TMP_Text cardName;

    [SerializeField]
    private EffectSoundBank _clickSound;

    private bool _canInteract;

    void Start()
    {
        SingletonBehaviour<PassiveManager>.Instance.activePassiveList.Add(gameObject);
        GetComponent<Image>().sprite = passiveCardstats.passiveIcon;
        // A non-empty forcedDisplayName is shown instead of the asset's name.
        if(!passiveCardstats.forcedDisplayName.IsNullOrEmpty()) {
            cardName.text = passiveCardstats.forcedDisplayName;
        } else {
            cardName.text = passiveCardstats.name;
        }
        StartCoroutine(ActivateCard());
    }
    //When the passive card is clicked
    public void OnSubmit(BaseEventData eventData)
    {
        if(!_canInteract)
        {
            return;
        }
        //We let the manager know we selected this passive card
        SingletonBehaviour<PassiveManager>.Instance.activePassiveUpgrades.Add(passiveCardstats);
        //This passive will already update the max health
        SingletonBehaviour<UnitManager>.Instance.GetHero().Health.extraHealth += passiveCardstats.increaseMaxHealth;
        SingletonBehaviour<PassiveManager>.Instance.CalculateHeroMaxHealth();
        SingletonBehaviour<PassiveManager>.Instance.SetComboMultiplier();
        SingletonBehaviour<HealthBar>.Instance.UpdateHealthBar(SingletonBehaviour<UnitManager>.Instance.GetHero().Health.CurrentHealth,
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.maxHealth);

        if(!passiveCardstats.canRepeat)
        {
            // Non-repeatable cards leave the pool, so they are not offered again.
            SingletonBehaviour<PassiveManager>.Instance.passiveList.Remove(passiveCardstats);
        }
        //We remove the other passives
        SingletonBehaviour<PassiveManager>.Instance.RemovePassiveCards();
        //We unpause the Experience
        SingletonBehaviour<Experience>.Instance.StartCoroutine(SingletonBehaviour<Experience>.Instance.UnPauseUpgrade());

        // Ammo is added here because CalculateMaxAmmo runs only in PassiveManager's Start.
        if(passiveCardstats.increaseAmmoSupply > 0)
        {
            SingletonBehaviour<UpgradeManager>.Instance.IncreaseMaxAmmo(passiveCardstats.increaseAmmoSupply);
        }
        _clickSound.Play(transform.position);
    }
    //When a passive upgrade card hovers over a card
    public void OnSelect(BaseEventData eventData)
    {
        SingletonBehaviour<PassiveManager>.Instance.cardDescription.text = passiveCardstats.description;
    }

    private IEnumerator ActivateCard()
    {
        // Real-time wait, because the menu slows the time scale and a scaled wait would take far
        // longer.
        yield return new WaitForSecondsRealtime(0.5f);
        _canInteract = true;
    }
}
