using UnityEngine;

public static class BlockConst
{
    /// <summary>
    /// Centre of the top-left cell of the board.
    /// </summary>
    public static readonly Vector2 AreaTopLeft = new Vector2(-101.5f, 160f);

    /// <summary>
    /// Half of the cell size 40.32.
    /// </summary>
    public const float HalfCellSize = 20.16f;
}
