using System;
using System.Collections.Generic;

/// <summary>
/// Settings of the current level (15 levels, 0..14).
/// </summary>
public static class LevelSettings
{
    public const int LevelCount = 15;

    /// <summary>
    /// The level's house in the city: Index 1..7, WindowsCount = lamps to light to pass.
    /// </summary>
    public class BuildingInfo
    {
        private readonly int _index;
        private readonly int _windowsCount;

        public BuildingInfo(int index, int windowsCount)
        {
            _index = index;
            _windowsCount = windowsCount;
        }

        public int Index
        {
            get { return _index; }
        }

        public int WindowsCount
        {
            get { return _windowsCount; }
        }
    }

    private static int _levelIndex;

    public static int LevelIndex
    {
        get { return _levelIndex; }
        set { _levelIndex = value; }
    }

    // CityScene keeps raising LevelIndex, so values are read at the last level at most
    private static int Current
    {
        get { return Math.Min(_levelIndex, LevelCount - 1); }
    }

    public static int EmptyCount
    {
        get { return Current / 3; }
    }

    public static int FixedCount
    {
        get { return Current / 2; }
    }

    public static int BonusCount
    {
        get { return 1 + Current / 5; }
    }

    public static float PowerSpeed
    {
        get { return 0.02f + 0.002f * Current; }
    }

    public static BuildingInfo Building
    {
        get { return GetBuilding(Current); }
    }

    private static BuildingInfo GetBuilding(int level)
    {
        return new BuildingInfo(level * 7 / LevelCount + 1, 3 + level);
    }

    /// <summary>
    /// Buildings of the levels before the current one, without the current level's building.
    /// </summary>
    public static List<int> GetBuildingIndicies()
    {
        var current = Building.Index;
        var result = new List<int>();
        for (var i = 0; i < Current; i++)
        {
            var index = GetBuilding(i).Index;
            if (index != current && !result.Contains(index))
                result.Add(index);
        }
        return result;
    }
}
