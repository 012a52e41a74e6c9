/*
 * Serializable records of gameplay events: either the generated field with each block's position
 * and properties, or the row and column of one rotated block. Every record stores the time since
 * the previous event.
 */
using System;

[Serializable]
public class BlockInfo
{
    public int Row;

    public int Column;

    public bool IsBonus;

    public bool IsFixed;

    public bool IsEmpty;

    public int BlockImageIndex;

    public int RotationCount;

    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    public BlockInfo()
    {
    }

    public BlockInfo(int row, int column)
    {
        Row = row;
        Column = column;
    }

    public BlockInfo(int row, int column, bool isBonus, bool isFixed, bool isEmpty, int blockImageIndex, int rotationCount) : this(row, column)
    {
        IsBonus = isBonus;
        IsFixed = isFixed;
        IsEmpty = isEmpty;
        BlockImageIndex = blockImageIndex;
        RotationCount = rotationCount;
    }
}

[Serializable]
public class GameplayRecordInfo
{
    public GameplayRecordInfoType Type;

    /// <summary>
    /// Время с последнего события (или с "времени = 0" до первого).
    /// </summary>
    public float TimeFromLastEvent;

    /// <summary>
    /// Вращаемый блок.
    /// </summary>
    public BlockInfo RotatingBlock;

    /// <summary>
    /// Блоки, которые были сгенерированы.
    /// </summary>
    public BlockInfo[] GeneratingBlocks;

    /// <summary>
    /// Type is not set, so it keeps the enum's default (zero) value.
    /// </summary>
    public static GameplayRecordInfo CreateRecordGenerateBlocks(float time, BlockInfo[] generatingBlocks)
    {
        return new GameplayRecordInfo()
               {
                   TimeFromLastEvent = time,
                   GeneratingBlocks = generatingBlocks
               };
    }

    /// <summary>
    /// Only row and column go into RotatingBlock; its other fields stay at their defaults.
    /// </summary>
    public static GameplayRecordInfo CreateRecordRotateBlock(float time, int row, int column)
    {
        return new GameplayRecordInfo()
               {
                   Type = GameplayRecordInfoType.RotateBlock,
                   TimeFromLastEvent = time,
                   RotatingBlock = new BlockInfo(row, column)
               };
    }
}
