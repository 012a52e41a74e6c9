/// <summary>
/// Фабрика по созданию воспроизведения и записывания действий на поле логики.
/// </summary>
public static class GameplayReplayerFactory
{
    private enum RecordState { None, Record, Replay }

    /// <summary>
    /// With this state no replayer is made and the recorder keeps nothing, so BlockController
    /// always generates random boards.
    /// </summary>
    private const RecordState _recordState = RecordState.None;

    public static GameplayReplayer CreateReplayer(BlockController blockController)
    {
        return null;
    }

    public static IGameplayRecorder CreateRecorder()
    {
        return new GameplayRecorderConcrete.GameplayRecorderEmpty();
    }
}
