/// <summary>
/// Overall gameplay phases: playing, paused, level finished and whole game finished.
/// </summary>
public enum GameplayState
{
    Game,
    Pause,
    LevelComplete,
    GameComplete,
}
