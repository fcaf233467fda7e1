using UnityEngine;

/// <summary>
/// The run's promotions, the friend's name and the chosen difficulty, saved to PlayerPrefs.
/// </summary>
public class PlayerPromotion : SingletonBehaviour<PlayerPromotion>
{
    public static string friendsName = "";
    public static int difficultyLevel;

    public int promotionLevel;

    public void SavePlayerPromotion()
    {
        PlayerPrefs.SetInt("promotionLevel", promotionLevel);
        PlayerPrefs.SetString("friendsName", friendsName);
        PlayerPrefs.SetInt("difficultyLevel", difficultyLevel);
    }

    public void ResetPromotion()
    {
        promotionLevel = 0;
    }
}
