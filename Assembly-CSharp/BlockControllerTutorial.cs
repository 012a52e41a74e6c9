/*
 * Builds a tutorial field from a fixed text map instead of random generation. The constructor cuts
 * the map into RowCount by six cells of three characters each, and the SetBlockProperties override
 * turns each cell into an image index and rotation, with no bonus, fixed or empty blocks. The base
 * InitLevel then creates the blocks and calls that override for each cell, unless a replayer
 * supplies the properties instead.
 */
using UnityEngine;

public class BlockControllerTutorial : BlockController
{
    /// <summary>
    /// _map1 and _map2 hold three rows and the other two maps nine, so the rowCount passed with a
    /// map must not exceed its number of rows.
    /// </summary>
    public const string _map1 =
        "\r\nв•\u00A0в•—в•ђв•—в•ђв•¦\r\nв•”в•ђв•”в•\u00A0в•ђв•ђ\r\nв•ќв•ђв•љв•ђв•ђв•ђ\r\n";

    public const string _map2 =
        "\r\nв•\u00A0в•—в•ђв•ќв•ђв•¦\r\nв•”в•ђв•ђв•\u00A0в•ђв•ђ\r\nв•ќв•ђв•—в•©в•ђв•ђ\r\n";
    public const string _mapWithError =
    "\r\nв•ђв•љв•\u00A0в•ќв•љв•Ј\r\nв•ќв•‘в•”в•ќв•‘в•\u00A0\r\nв•љв•ђв•\u00A0в•\u00A0в•‘в•—\r\nв•‘в•—в•‘в•ђв•ќв•\u00A0\r\nв•\u00A0в•‘в•Јв•¦в•¦в•Ј\r\nв•Јв•©в•‘в•—в•ђв•љ\r\nв•љв•¦в•ђв•¦в•\u00A0в•‘\r\nв•ђв•ђв•\u00A0в•\u00A0в•ђв•©\r\nв•¦в•”в•ђв•”в•‘в•љ\r\n";
    public const string _mapWithCompleteLines =
    "\r\nв•ђв•љв•\u00A0в•”в•ђв•Ј\r\nв•ќв•‘в•”в•ќв•‘в•\u00A0\r\nв•љв•ђв•\u00A0в•\u00A0в•‘в•—\r\nв•‘в•—в•‘в•ђв•ќв•\u00A0\r\nв•\u00A0в•‘в•Јв•¦в•¦в•Ј\r\nв•Јв•©в•‘в•ќв•ђв•љ\r\nв•љв•¦в•©в•¦в•\u00A0в•‘\r\nв•ђв•ђв•\u00A0в•\u00A0в•ђв•©\r\nв•¦в•”в•ђв•”в•‘в•љ\r\n";

    string[,] _map;

    /// <summary>
    /// The base constructor only allocates the grid, so _map is ready before InitLevel calls
    /// SetBlockProperties.
    /// </summary>
    public BlockControllerTutorial(Level level, string map, int rowCount, Vector2 areaTopLeft) : base(level, areaTopLeft, rowCount)
    {
        _map = GetMapArray(map);
    }

    /// <summary>
    /// Recognised cells give image index 1 or 3 with rotation 0 to 3, or image index 2 with
    /// rotation 0 or 1. Any other cell logs an error and still passes image index -1 with rotation
    /// 0 to the block.
    /// </summary>
    private void SetBlockImageIndexAndRotation(string[,] map, BlockBehavior block)
    {
        var blockImageIndex = -1;
        var rotation = 0;

        switch (map[block.Row, block.Column])
        {
            case "в•—":
                blockImageIndex = 1;
                rotation = 0;
                break;
            case "в•ќ":
                blockImageIndex = 1;
                rotation = 1;
                break;
            case "в•љ":
                blockImageIndex = 1;
                rotation = 2;
                break;
            case "в•”":
                blockImageIndex = 1;
                rotation = 3;
                break;
            case "в•¦":
                blockImageIndex = 3;
                rotation = 0;
                break;
            case "в•Ј":
                blockImageIndex = 3;
                rotation = 1;
                break;
            case "в•©":
                blockImageIndex = 3;
                rotation = 2;
                break;
            case "в•\u00A0":
                blockImageIndex = 3;
                rotation = 3;
                break;
            case "в•ђ":
                blockImageIndex = 2;
                rotation = 0;
                break;
            case "в•‘":
                blockImageIndex = 2;
                rotation = 1;
                break;
            default:
                Logger.LogError("NOOOO");
                break;
        }

        block.SetProperties(false, false, false,
                            blockImageIndex,
                            rotation);
    }

    /// <summary>
    /// Trim drops the leading and trailing line breaks, and splitting on '\n' leaves each inner
    /// line ending in '\r', which falls after the last cell and is never read. Cell j of a row is
    /// characters 3j to 3j + 2, so with six columns each line needs 18 characters and the map needs
    /// at least RowCount lines, or Substring or the index throws.
    /// </summary>
    private string[,] GetMapArray(string map)
    {
        var result = new string[RowCount, ColumnCount];
        var lines = map.Trim().Split('\n');
        for (int rowIndex = 0; rowIndex < RowCount; rowIndex++)
        {
            var line = lines[rowIndex];
            for(int columnIndex = 0; columnIndex < ColumnCount; columnIndex++)
            {
                result[rowIndex, columnIndex] = line.Substring(columnIndex * 3, 3);
            }
        }

        return result;
    }

    /// <summary>
    /// Ignores the random setup entirely; every block takes the map cell at its own row and column.
    /// </summary>
    protected override void SetBlockProperties(BlockBehavior block)
    {
        SetBlockImageIndexAndRotation(_map, block);
    }

    protected override void HandleMouse()
    {
        base.HandleMouse();
    }
}
