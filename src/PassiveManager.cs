/*
 * Offers the player random passive upgrade cards and answers queries about which passives the hero
 * owns. Owned passives live in activePassiveUpgrades, which Start seeds from the saved game state;
 * passiveList is the pool that cards are drawn from. Choose3PassCardUpgrades filters that pool
 * against owned passives, promotion level and the hero's moves in UpgradeManager, then spawns up
 * to three PassiveUI cards. A submitted card adds its passive back into activePassiveUpgrades and
 * calls the health and combo recalculations here. Most other methods scan the owned list for a
 * flag or sum a field, and two of them keep per-floor state so their effect fires only at set
 * intervals.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Utilities;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using TMPro;

/// <summary>
/// Singleton; other scripts reach it through SingletonBehaviour&lt;PassiveManager&gt;.Instance.
/// </summary>
public class PassiveManager : SingletonBehaviour<PassiveManager> {

    public GameObject emptyPassiveCard;
    /// <summary>
    /// Pool that cards are drawn from; PassiveUI removes a non-repeatable card from it once that
    /// card is chosen.
    /// </summary>
    public List<PassiveCards> passiveList = new List<PassiveCards>();
    /// <summary>
    /// Passives the hero owns; a repeatable card can appear more than once, and every summing
    /// method counts each copy.
    /// </summary>
    public List<PassiveCards> activePassiveUpgrades = new List<PassiveCards>();
    /// <summary>
    /// Card GameObjects currently on screen; each PassiveUI adds itself in its own Start, and
    /// RemovePassiveCards destroys and clears them.
    /// </summary>
    public List<GameObject> activePassiveList = new List<GameObject>();
    /// <summary>
    /// Last combo count above 5 that IncreaseHealthCombo acted on, so healing happens once per new
    /// count rather than on every frame.
    /// </summary>
    int currentCombo;
    /// <summary>
    /// Max health from the previous CalculateHeroMaxHealth call; it starts at 0, so the first call
    /// heals the hero by the whole new maximum.
    /// </summary>
    private int _lastCalculatedMaxHealth;
    EventSystem eventSystem;
    public TMP_Text cardDescription;

    /// <summary>
    /// Floor on which HasMoreEnemies last returned true; with -1 the first floor that qualifies is
    /// 2, because 2 &gt;= -1 + 3.
    /// </summary>
    int _highestExtraEnemyFloor = -1;
    /// <summary>
    /// Floor on which CanIgnoreDamage last returned true; -1 lets floor 0 qualify.
    /// </summary>
    int _highestIgnoreDamageFloor = -1;

    [SerializeField]
    private Rigidbody _luckyBulletPrefab;
    [SerializeField]
    private EffectSoundBank _moveUpSound;

    /// <summary>
    /// Set once a clumsy enemies card has been shown, which ends the doubled odds that card gets in
    /// Choose3PassCardUpgrades.
    /// </summary>
    private bool _hasShownClumsyEnemies;

    private void Start()
    {
        // Items are added one by one into this list, so passives picked later land here and do not
        // change the game state's list object.
        eventSystem = FindObjectOfType<EventSystem>();
        for (int i = 0; i < GameProgressManager.CurrentGameState.passivesList.Count; i++)
        {
            activePassiveUpgrades.Add(GameProgressManager.CurrentGameState.passivesList[i]);
        }
        Debug.Log("Got passives " + activePassiveUpgrades.Count);
        // The description panel stays hidden until a passive choice opens.
        cardDescription.transform.parent.gameObject.SetActive(false);
        // Called in Start so the first call heals the hero by the full maximum, as
        // _lastCalculatedMaxHealth is still 0.
        CalculateHeroMaxHealth();
        // Each call adds every owned ammo passive to UpgradeManager's max ammo again, so passives
        // picked later are added by PassiveUI rather than by calling this again.
        CalculateMaxAmmo();
    }

    private void Update()
    {
        // Polled every frame; IncreaseHealthCombo ignores the value unless it is above 5 and
        // differs from the last handled count.
        int comboCount = SingletonBehaviour<UnitManager>.Instance.GetCurrentlyPerformingMoveOrMoveIndex();
        IncreaseHealthCombo(comboCount);
    }
    //picks up to 3 passive upgrade cards and offers them to the player
    public void Choose3PassCardUpgrades()
    {
        //checks if there are any passive cards avaialble, if there are it removes them
        if (activePassiveList.Count > 0)
        {
            RemovePassiveCards();
        }
        // The description panel is shown after the removal, which hides it.
        cardDescription.transform.parent.gameObject.SetActive(true);
        // Rebuilt on every call; the filters below only ever remove entries, apart from the clumsy
        // enemies duplicate.
        List<PassiveCards> passivesToAvailable = new List<PassiveCards>();
        //adds cards that are not already present
        for (int i = 0; i < passiveList.Count; i++)
        {
            // A card qualifies if it is repeatable or not yet owned, and only while the promotion
            // level is strictly below its maxPromotionLevel.
            if (passiveList[i].canRepeat || !activePassiveUpgrades.Contains(passiveList[i]))
            {
                if (SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel < passiveList[i].maxPromotionLevel) {
                    passivesToAvailable.Add(passiveList[i]);
                }
            }
        }
        
        //Before picking the 3 cards, we filter some cards.

        //some upgrades are only available when you have another card, like looking for more blade cards is not available until you get a 
        //sword-eque tool.
        for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
        {
            // Every filter walks backwards, so RemoveAt does not shift entries that the loop has
            // not visited yet.
            if(passivesToAvailable[i].onlyAvailableAfter != null && !AlreadyHasPassive(passivesToAvailable[i].onlyAvailableAfter))
            {
                passivesToAvailable.RemoveAt(i);
            }
        }
        //Lucky bullet is only available when you have guns.
        if(!SingletonBehaviour<UpgradeManager>.Instance.HasGuns(2))
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].luckyBullet)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        //If there aren't any moves that require ammo, then you can't upgrade that.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasMovesNeedingAmmo(3))
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].increaseAmmoSupply > 0)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        //Groin pain, which is into key vampire passive needs groin kick to be available.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasGroinKick(1)) {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].groinPainTime > 0)
                {
                    passivesToAvailable.RemoveAt(i);
                }
                else if (passivesToAvailable[i].stealHealthGroin > 0)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        //If there are no defensive or gross moves that make enemies break, than this is not available.
        //Drunken master will automatically add this.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasDodge() &&
            !SingletonBehaviour<UpgradeManager>.Instance.HasAnyGrossMove() && !HasDrunkenMaster())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].clumsyEnemies)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        else
        {
            //This is for the beginning of the game, where you are forced to pick this
            if(!_hasShownClumsyEnemies)
            {
                for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
                {
                    if (passivesToAvailable[i].clumsyEnemies)
                    {
                        // Appends a second copy of each clumsy enemies card, doubling its odds in
                        // the random draw until it has been shown; copies land after index i, so
                        // the backward loop never revisits them.
                        passivesToAvailable.Add(passivesToAvailable[i]);
                    }
                }
            }
        }
        //Another one that is forced in the beginning.
        if (SingletonBehaviour<UpgradeManager>.Instance.numberOfReRolls < 2)
        {
            // Reroll-heal cards need at least 2 rerolls in UpgradeManager.
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].reRollsHeal)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasAnyGrossMove())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].bodyOdour)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasAnyToolMove())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].enemiesStickToWalls)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasFart())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].corpsesCanFart)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasCaffeine())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].caffeineHigh)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        // Scrounger stays available if the hero has a reload move or already gets extra ammo from
        // passives.
        if (!SingletonBehaviour<UpgradeManager>.Instance.AlreadyHasReload() && ExtraAmmo() == 0)
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].scrounger)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasVocalAttack())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].loudMouth)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        // Drunken master and the miss-an-attack passive exclude each other: owning either one
        // removes the other from the pool.
        if (CanMissOneMove())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].drunkenMaster)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (HasDrunkenMaster())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].canMissAttackWithoutBreakingCombo)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        // Rock hard needs a flex move or the ignore-damage-when-idle passive.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasFlexMove() && !IgnoreDamageWhenIdle())
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].rockHard)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasKicks(2))
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].increaseKickDamage > 0)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasPunches(2))
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].increasePunchDamage > 0)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        Debug.Log("passives left: " + passivesToAvailable.Count + " kicks " + SingletonBehaviour<UpgradeManager>.Instance.HasKicks(2) + " punches " + SingletonBehaviour<UpgradeManager>.Instance.HasPunches(2));
        // Without an ego move, more-enemies cards are dropped only when more than 3 candidates
        // remain, so they can still fill a short pool.
        if (!SingletonBehaviour<UpgradeManager>.Instance.HasEgoMove() && passivesToAvailable.Count > 3)
        {
            for (int i = passivesToAvailable.Count - 1; i >= 0; i--)
            {
                if (passivesToAvailable[i].moreEnemies)
                {
                    passivesToAvailable.RemoveAt(i);
                }
            }
        }
        // Draws up to 3 cards without replacement; fewer are shown when the pool runs out, e.g. 2
        // candidates give 2 cards.
        for (int i = 0; i < 3; i++)
        {
            if (passivesToAvailable.Count > 0) {
                //Spawn the card
                int randNr = UnityEngine.Random.Range(0, passivesToAvailable.Count);
                // Spawned at this object's position; it is then reparented under the upgrade
                // screen's card container, with its scale reset to 1.
                GameObject newCard = Instantiate(emptyPassiveCard, transform.position, transform.rotation);

                newCard.transform.SetParent(SingletonBehaviour<UpgradeManager>.Instance.upgradeCardsParent);
                newCard.transform.localScale = new Vector3(1f, 1f);
                PassiveCards passInfo = passivesToAvailable[randNr];
                // PassiveUI reads this in its Start to set the sprite and the name.
                newCard.GetComponent<PassiveUI>().passiveCardstats = passInfo;
                //Remove the current card
                for (int j = passivesToAvailable.Count - 1; j >= 0; j--)
                {
                    // Removes every copy of the drawn card, including the clumsy enemies
                    // duplicate, so it cannot be drawn twice in one offer.
                    if (passivesToAvailable[j] == passInfo)
                    {
                        passivesToAvailable.RemoveAt(j);
                    }
                }
                // The first card gets focus so that keyboard or controller navigation starts on
                // it.
                if (i == 0)
                {
                    eventSystem.firstSelectedGameObject = newCard;
                    eventSystem.SetSelectedGameObject(newCard);
                }
                // Once shown, the clumsy card loses its doubled odds in later offers.
                if (passInfo.clumsyEnemies)
                {
                    _hasShownClumsyEnemies = true;
                }
            }
        }
        _moveUpSound.Play(transform.position);
        passivesToAvailable.Clear();

    }
    //Removes all passive cards
    public void RemovePassiveCards()
    {
        // Destroy runs on each card before the list is cleared, so no card object is left in the
        // scene without a reference.
        for (int i = 0; i < activePassiveList.Count; i++)
        {
            Destroy(activePassiveList[i]);
        }

        activePassiveList.Clear();
        // The text and its panel are cleared here, which is why Choose3PassCardUpgrades shows the
        // panel only after calling this.
        cardDescription.text = null;
        cardDescription.transform.parent.gameObject.SetActive(false);
    }
    //Combo based heatlh upgrade
    void IncreaseHealthCombo(int comboCount)
    {
        //means a combo is going
        if (comboCount > 5 && currentCombo != comboCount)
        {
            // Owning several combo health passives does not stack: the hero is healed 0.1 once per
            // new count, e.g. counts 6, 7 and 8 heal three times.
            bool increaseHealth = false;
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].increaseHealthCombo)
                {
                    increaseHealth = true;
                }
            }
            if (increaseHealth)
            {
                SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(.1f);
            }
            currentCombo = comboCount;
        }
    }
    //checks the increased max health per move, and returns the sumed total with the amount of moves you have
    public int CalculateIncreasedMaxHealth(int movesListCount)
    {
        // Each increaseMaxHealthPerMove copy adds 1 per move, so two copies with 5 moves give 10.
        int healthPerMove = 0;

        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].increaseMaxHealthPerMove)
            {
                healthPerMove += 1;
            }
        }

        return healthPerMove * movesListCount;
    }
    //Whether or not the ninja run passive is active
    public bool HasNinjaRun()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].ninjaRun)
            {
                return true;
            }
        }
        return false;
    }
    //whether o rnot the Drunken master passive is active
    public bool HasDrunkenMaster()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].drunkenMaster)
            {
                return true;
            }
        }
        return false;
    }
    //Checks if Hero already has an passive card in their inventory.
    public bool AlreadyHasPassive(PassiveCards otherPassive)
    {
        for (int i= 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i] == otherPassive)
            {
                return true;
            }
        }
        return false;
    }
    //whether or not caffeine high is active
    public bool HasCaffeineHigh()
    {
        // The passive counts only while the combo damage multiplier is above 1.
        if(SingletonBehaviour<ComboCounter>.Instance.GetDamageMultiplier() > 1)
        {
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].caffeineHigh)
                {
                    return true;
                }
            }
        }
        return false;
    }
    //Whether or not the Type faced guy is active
    public bool IgnoreDamageWhenIdle()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].ignoreAllDamageWhenIdle)
            {
                return true;
            }
        }
        return false;
    }
    public bool HasMoreEnemies()
    {
        int currentFloor = SingletonBehaviour<UnitManager>.Instance.GetHero().Floor;
        // Fires at most once every three floors: true on floor 2, then not again until floor 5;
        // the floor is recorded only when the passive is owned.
        if(currentFloor >= _highestExtraEnemyFloor+3)
        {
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].moreEnemies)
                {
                    _highestExtraEnemyFloor = currentFloor;
                    return true;
                }
            }
        }
        return false;
    }
    //Whether or not a hero can ignore damage
    public bool CanIgnoreDamage()
    {
        int currentFloor = SingletonBehaviour<UnitManager>.Instance.GetHero().Floor;
        // Fires at most once per floor; the first true result on a floor records it, so later
        // calls on that floor return false.
        if (currentFloor > _highestIgnoreDamageFloor)
        {
            for (int i = 0; i < activePassiveUpgrades.Count; i++)
            {
                if (activePassiveUpgrades[i].ignoreFirstDamageOnFloor)
                {
                    _highestIgnoreDamageFloor = currentFloor;
                    return true;
                }
            }
        }
        return false;
    }
    //Whether or not the left click sometimes does more damage
    public bool HasLoudMouth()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].loudMouth)
            {
                return true;
            }
        }
        return false;
    }
    //Whether or not the middle click reduces incoming damage
    public bool IsRockHard()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].rockHard)
            {
                return true;
            }
        }
        return false;
    }
    //Whether or not a reload gains you more ammo
    public bool IsAScrounger()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].scrounger)
            {
                return true;
            }
        }
        return false;
    }
    //Calculates the max health of a hero, by checking each passive effect
    public void CalculateHeroMaxHealth()
    {
        // Starting health plus per-move health plus flat extraHealth, e.g. 10 + 2 copies × 4 moves
        // + 2 = 20.
        int newMaxHealth = GameProgressManager.CurrentGameState.architype.startingHealth + CalculateIncreasedMaxHealth(SingletonBehaviour<UpgradeManager>.Instance.movesList.Count)
            + SingletonBehaviour<UnitManager>.Instance.GetHero().Health.extraHealth;
        SingletonBehaviour<UnitManager>.Instance.GetHero().Health.SetMaxHealth(newMaxHealth);
        //because we increased max health, we gain that health
        if (newMaxHealth > _lastCalculatedMaxHealth)
        {
            // Only a rise is healed, e.g. from 18 to 20 heals 2; a drop heals nothing here.
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(newMaxHealth - _lastCalculatedMaxHealth);
        }
        _lastCalculatedMaxHealth = newMaxHealth;
    }

    //Calculate ammo passives
    public void CalculateMaxAmmo()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].increaseAmmoSupply > 0)
            {
                SingletonBehaviour<UpgradeManager>.Instance.IncreaseMaxAmmo(activePassiveUpgrades[i].increaseAmmoSupply);
            }
        }
    }
    //Calculate the combo multipliers that are active
    public void SetComboMultiplier()
    {
        // Reset to the base 0.1 before summing, so repeated calls do not stack: 0.1 plus two 0.05
        // cards gives 0.2.
        SingletonBehaviour<ComboCounter>.Instance.comboMultiplier = 0.1f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            SingletonBehaviour<ComboCounter>.Instance.comboMultiplier += activePassiveUpgrades[i].comboEfficiency;
        }
    }
    //How long groin pain does
    public float ExtraGroinPain()
    {
        // Sums over all owned passives, so the result is 0 when none add groin pain.
        float extraGroinPain = 0f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            extraGroinPain += activePassiveUpgrades[i].groinPainTime;
        }
        return extraGroinPain;
    }
    //How much extra ammo you gain
    public int ExtraAmmo()
    {
        int extraAmmo = 0;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            extraAmmo += activePassiveUpgrades[i].increaseAmmoSupply;
        }
        return extraAmmo;
    }
    //Whether or not a hero should reduce their damage
    public bool ReduceDamage()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            // Reports only whether any owned passive has reduceDamage above 0, not the amount.
            if (activePassiveUpgrades[i].reduceDamage > 0)
            {
                return true;
            }
        }
        return false;
    }
    //Whether or not enemies stick to walls, permanent passive
    public bool EnemiesStickToWalls()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].enemiesStickToWalls)
            {
                return true;
            }
        }
        return false;
    }
    //Whether or not the screaming corpses passivei s active
    public bool ScreamingCorpses()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].screamingCorpses)
            {
                return true;
            }
        }
        return false;
    }
    //whether or not the hero smells bad
    public bool DoesHeroSmellBad()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].bodyOdour)
            {
                return true;
            }
        }
        return false;
    }
    //Drunken master
    public bool CanMissOneMove()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].canMissAttackWithoutBreakingCombo)
            {
                return true;
            }
        }
        return false;
    }
    //Can corpses fart
    public bool CanCorpsesFart()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].corpsesCanFart)
            {
                return true;
            }
        }
        return false;
    }
    //Is the pacifist passive active
    public bool IsPacifist()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].pacifist)
            {
                return true;
            }
        }
        return false;
    }
    //whether or not the enemies are clumsy
    public bool EnemiesAreClumsy()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].clumsyEnemies)
            {
                return true;
            }
        }
        return false;
    }
    //Reroll passive
    public void PerformReroll()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            // Each owned copy heals 6, so two copies heal 12 per reroll.
            if (activePassiveUpgrades[i].reRollsHeal)
            {
                SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(6f);
            }
        }
    }
    //Increase in health from stolen health
    public void VampirePassive()
    {
        // The sum is applied even when it is 0, unlike GroinVampirePassive.
        float extraHealth = 0f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            extraHealth += activePassiveUpgrades[i].stealHealth;
        }
        SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(extraHealth);
    }
    public bool HasGroinVampirePassive()
    {
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            if (activePassiveUpgrades[i].stealHealthGroin > 0)
            {
                return true;
            }
        }
        return false;
    }
    //Increase in health on groin kick
    public void GroinVampirePassive()
    {
        float extraHealth = 0f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            extraHealth += activePassiveUpgrades[i].stealHealthGroin;
        }
        if(extraHealth > 0)
            SingletonBehaviour<UnitManager>.Instance.GetHero().Health.ReceiveHealing(extraHealth);
    }

    public void ConsiderSpawningLuckyBullet(Vector3 pos)
    {
        var chance = 0f;
        for (int i = 0; i < activePassiveUpgrades.Count; i++)
        {
            // Each owned lucky bullet copy adds 0.2, so two copies give a 0.4 chance per call.
            chance += activePassiveUpgrades[i].luckyBullet ? 0.2f : 0f;
        }
        if(UnityEngine.Random.value < chance) {
            // Spawned with an upward push of 3 plus a random offset, a random spin and a random
            // roll around its local Z axis.
            var b = Instantiate(_luckyBulletPrefab, pos, Quaternion.identity);
            b.velocity = Vector3.up * 3f + UnityEngine.Random.onUnitSphere.WithZ(0f).MultiplyY(0.6f);
            b.angularVelocity = UnityEngine.Random.onUnitSphere*10f;
            b.transform.Rotate(0f, 0f, UnityEngine.Random.value * 360f, Space.Self);
        }
    }
}
