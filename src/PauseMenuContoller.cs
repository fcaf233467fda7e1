using UnityEngine;

/// <summary>
/// Opens and closes the between-level upgrade menus and tracks whether one is open for PauseMenu.
/// </summary>
public class PauseMenuContoller : SingletonBehaviour<PauseMenuContoller>
{
    private UpgradeManager _upgradeManager;
    private PassiveManager _passiveManager;
    private MutateManager _mutateManager;
    private GameObject _upgradeScreen;
    public bool isMenuOpen;
    void Start()
    {
        //This script controls when you can open the upgrade screen using the pause menu
        _upgradeManager = SingletonBehaviour<UpgradeManager>.Instance;
        _passiveManager = SingletonBehaviour<PassiveManager>.Instance;
        _mutateManager = SingletonBehaviour<MutateManager>.Instance;
        _upgradeScreen = _upgradeManager.upgradeCardsParent.parent.gameObject;
    }
    //whether or not a menu is in the process of open, a de-active upgrade menu is a part of a deactivated gameobject
    //So whether or not it is active when being on an active menu is indicative of whether or not a menu is in the process of opening.
    public void ToggleMenu(bool menuIsOpen)
    {
        if (menuIsOpen)
        {
            if(SingletonBehaviour<SpecialAbilities>.HasInstance)
                SingletonBehaviour<SpecialAbilities>.Instance.CancelAbilities();
            // Slows time to 0.02 rather than stopping it fully.
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(0.02f);
            isMenuOpen = true;
            SingletonBehaviour<UpgradeManager>.Instance.IsMoveSelectable();
            //Passive promotion levels
            if ((SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel > 13 && SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel % 3 == 0) ||
                SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel == 3 || SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel == 7 ||
                SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel == 11)
            {
                _upgradeScreen.SetActive(true);
                //Selecting 3 passives
                _passiveManager.Choose3PassCardUpgrades();
            }
            //Move unlock levels
            else if(SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel % 2 == 0 && SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel > 0)
            {
                SingletonBehaviour<UpgradeManager>.Instance.RemoveX(); // removes X because you won't be able to exit your menu
                //Mutation is chosen first
                if(_mutateManager.CanMutate())
                {
                    // Moves the screen far off so the mutate screen is used instead.
                    _upgradeManager.MoveUp(-100); // we move it way down 
                    _mutateManager.SetMutateScreen(); // We set a screen which can be used to mutate a move
                }
                else
                {
                    _upgradeScreen.SetActive(true);
                    //Select 3 upgrade cards
                    _upgradeManager.Choose3UpgradeCards(false);
                    //Set the upgrade screen, which will move it up
                    _upgradeManager.MoveDown();
                }
                
            }
            else //Other levels where upgrades are a thing
            {
                SingletonBehaviour<UpgradeManager>.Instance.RemoveX(); // removes X because you won't be able to exit your menu
                _upgradeScreen.SetActive(true);
                //Select 3 upgrade cards
                _upgradeManager.Choose3UpgradeCards(false);
                //Set the upgrade screen, which will move it up
                _upgradeManager.MoveDown();
            }
        }
        else
        {
            SingletonBehaviour<TimeManager>.Instance.LerpTimeScaleTo(1);
            SingletonBehaviour<UpgradeManager>.Instance.upgradeScreenStates = UpgradeScreenStates.Normal;
            _upgradeManager.RemoveUpgradeCards();
            _passiveManager.RemovePassiveCards();
            _mutateManager.isMutation = false;
            _mutateManager.SetMutateScreen();
            _upgradeScreen.SetActive(false);
            _upgradeManager.MoveDown();
            SingletonBehaviour<UpgradeManager>.Instance.IsMoveSelectable();
            isMenuOpen = false;
        }
    }

}
