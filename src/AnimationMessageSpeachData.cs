using UnityEngine;

/// <summary>
/// Payload of a speech animation event: phrases spoken in turn and an optional state to play.
/// </summary>
public class AnimationMessageSpeachData : ScriptableObject
{
    public string[] phrases;
    public CharacterMovementState playMovementState;

    private int _nextPhrase;

    public string GetNextPhrase()
    {
        string phrase = phrases[_nextPhrase % phrases.Length];
        _nextPhrase++;
        return phrase;
    }
}
