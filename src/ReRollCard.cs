/*
 * Card that rerolls the upgrade options: it shows the reroll count when it starts and ignores
 * submits for the first 0.4 real seconds. After that, a submit calls UpgradeManager.ReRoll and
 * then PassiveManager.PerformReroll, which applies any reroll-heal passives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class ReRollCard : MonoBehaviour, ISubmitHandler
{
    [SerializeField]
    private TMP_Text reRollNumber;

    private bool _canInteract;

    [SerializeField]
    private EffectSoundBank rerollSound;

    void Start()
    {
       // The count is written once in Start and is not refreshed by this script after a reroll.
       reRollNumber.text = SingletonBehaviour<UpgradeManager>.Instance.numberOfReRolls + ""; 
       StartCoroutine(ActivateCard());
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if(_canInteract)
        {
            SingletonBehaviour<UpgradeManager>.Instance.ReRoll();
            SingletonBehaviour<PassiveManager>.Instance.PerformReroll();
            rerollSound.Play(Camera.main.transform.position);
        }
    }

    /// <summary>
    /// Not part of ISelectHandler, so Unity does not call this on selection by itself.
    /// </summary>
    public void IsSelected()
    {
        SingletonBehaviour<UpgradeManager>.Instance.SetCardDesciption("Reroll for 3 new options");
    }

    private IEnumerator ActivateCard()
    {
        yield return new WaitForSecondsRealtime(0.4f);
        _canInteract = true;
    }
}
