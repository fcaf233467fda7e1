using UnityEngine;

/// <summary>
/// Unlocks the archetypes earned by promotions and keeps the minimum wage of the salary screen.
/// </summary>
public class UnlockManager : SingletonBehaviour<UnlockManager>
{
    public int minimumWage;

    // Unlocks every locked promotion archetype whose level this run reached; true if any was.
    public bool CheckIfSomethingNewIsUnlocked()
    {
        int promotions = SingletonBehaviour<PlayerPromotion>.Instance.promotionLevel;
        bool unlockedAny = false;
        foreach (OfficeArchitype architype in ScriptableEnum.GetValues<OfficeArchitype>())
        {
            if (!architype.unlocked && architype.isPromotionUnlock && promotions >= architype.promotionLevel)
            {
                architype.unlocked = true;
                unlockedAny = true;
            }
        }
        return unlockedAny;
    }
}
