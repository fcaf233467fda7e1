/// <summary>
/// Holds the current game state, which lives in a static and so survives scene loads.
/// </summary>
public class GameProgressManager : SingletonBehaviour<GameProgressManager>
{
    private static GameState _currentGameState;

    public static GameState CurrentGameState => _currentGameState ??= new GameState();

    public void ClearProgress()
    {
        _currentGameState = new GameState();
    }

    public void SaveArchitype(OfficeArchitype architype)
    {
        CurrentGameState.architype = architype;
    }
}
