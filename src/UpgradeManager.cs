/*
 * Keeps the hero's owned moves in movesList and answers how many of a kind are owned by counting
 * their moveType, with needsAmmo counted apart. The upgrade screen draws cards from the unowned
 * moves of the pool, instantiates them under upgradeCardsParent, keeps them in _cards for later
 * removal, and selects the first for the event system. ReRoll spends a reroll to replace the cards
 * and keeps the X button as it was. MoveUp and MoveDown raise and return the card parent's parent,
 * with _raisedBy tracking the total.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using MoveType = CharacterMovementState.MoveType;

/// <summary>
/// Keeps the hero's owned moves and ammo, and runs the upgrade screen: offers cards named after
/// unowned moves of the pool, rerolls, the description text and the X button.
/// </summary>
public class UpgradeManager : SingletonBehaviour<UpgradeManager>
{
    public List<CharacterMovementState> movesList = new List<CharacterMovementState>();
    public int numberOfReRolls;
    public int maxAmmo;
    public UpgradeScreenStates upgradeScreenStates;
    public Transform upgradeCardsParent;
    public bool movesSelectable = true;

    [SerializeField]
    private List<CharacterMovementState> _movesPool = new List<CharacterMovementState>();
    [SerializeField]
    private GameObject _upgradeCardPrefab;
    [SerializeField]
    private TMP_Text _cardDescription;
    [SerializeField]
    private GameObject _xButton;

    private readonly List<GameObject> _cards = new List<GameObject>();
    private float _raisedBy;

    /// <summary>
    /// Counts owned moves of that type, so a duplicate counts twice: with two Punch moves,
    /// HasPunches(2) is true and HasPunches(3) is false.
    /// </summary>
    private bool Has(MoveType type, int n = 1) => movesList.Count(m => m.moveType == type) >= n;

    public bool HasGuns(int n) => Has(MoveType.Gun, n);
    public bool HasMovesNeedingAmmo(int n) => movesList.Count(m => m.needsAmmo) >= n;
    public bool HasGroinKick(int n) => Has(MoveType.GroinKick, n);
    public bool HasKicks(int n) => Has(MoveType.Kick, n);
    public bool HasPunches(int n) => Has(MoveType.Punch, n);
    public bool HasDodge() => Has(MoveType.Dodge);
    public bool HasAnyGrossMove() => Has(MoveType.Gross);
    public bool HasAnyToolMove() => Has(MoveType.Tool);
    public bool HasFart() => Has(MoveType.Fart);
    public bool HasCaffeine() => Has(MoveType.Caffeine);
    public bool AlreadyHasReload() => Has(MoveType.Reload);
    public bool HasVocalAttack() => Has(MoveType.Vocal);
    public bool HasFlexMove() => Has(MoveType.Flex);
    public bool HasEgoMove() => Has(MoveType.Ego);

    public void IncreaseMaxAmmo(int amount)
    {
        maxAmmo += amount;
    }

    // Spawns up to three cards, each named after a different unowned move of the pool, and
    // selects the first.
    public void Choose3UpgradeCards(bool showX)
    {
        _xButton.SetActive(showX);
        // Owned moves are left out, and Distinct drops repeats in the pool, so no two cards carry
        // the same move name.
        List<CharacterMovementState> offer = _movesPool.Where(m => !movesList.Contains(m)).Distinct().ToList();
        // Each pick is removed from the offer, so the cards stay distinct; with only two unowned
        // moves left there are two cards, and with none there are no cards.
        for (int i = 0; i < 3 && offer.Count > 0; i++)
        {
            CharacterMovementState move = offer[Random.Range(0, offer.Count)];
            offer.Remove(move);
            GameObject card = Instantiate(_upgradeCardPrefab, upgradeCardsParent.position, Quaternion.identity, upgradeCardsParent);
            card.name = move.name;
            _cards.Add(card);
        }
        // With no cards, nothing is selected, which keeps _cards[0] from being read on an empty
        // list.
        if (_cards.Count > 0)
        {
            EventSystem.current.SetSelectedGameObject(_cards[0]);
        }
    }

    public void RemoveUpgradeCards()
    {
        foreach (GameObject card in _cards)
        {
            Destroy(card);
        }
        _cards.Clear();
    }

    public void ReRoll()
    {
        // Without rerolls left, the current cards stay as they are.
        if (numberOfReRolls <= 0)
        {
            return;
        }
        numberOfReRolls--;
        RemoveUpgradeCards();
        // The X button's current state is passed on, so a reroll neither shows nor hides it.
        Choose3UpgradeCards(_xButton.activeSelf);
    }

    public void SetCardDesciption(string text)
    {
        _cardDescription.text = text;
    }

    public void RemoveX()
    {
        _xButton.SetActive(false);
    }

    // The upgrade screen is the parent of the cards' parent.
    public void MoveUp(float amount)
    {
        // Raises add up: after MoveUp(10) and MoveUp(5), MoveDown lowers by 15 and resets the
        // total to 0.
        _raisedBy += amount;
        upgradeCardsParent.parent.localPosition += Vector3.up * amount;
    }

    public void MoveDown()
    {
        upgradeCardsParent.parent.localPosition -= Vector3.up * _raisedBy;
        _raisedBy = 0f;
    }

    public void SwitchOffMoves()
    {
        movesSelectable = false;
    }

    // Moves can be chosen again unless the game is paused.
    public bool IsMoveSelectable()
    {
        // The field is rewritten on each call, so SwitchOffMoves holds only until the next call
        // here; a scene without a PauseMenu counts as not paused.
        movesSelectable = !SingletonBehaviour<PauseMenu>.HasInstance || !SingletonBehaviour<PauseMenu>.Instance.isPaused;
        return movesSelectable;
    }
}
