/// <summary>
/// Kinds of entries a gameplay recording holds: block generation, block rotation and ping.
/// </summary>
public enum GameplayRecordInfoType
{
    GenerateBlocks,
    RotateBlock,
    Ping
}
