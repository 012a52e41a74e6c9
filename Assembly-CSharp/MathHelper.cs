using System.Collections.Generic;
using System.Linq;

public static class MathHelper
{
    /// <summary>
    /// Random int, min and max both included.
    /// </summary>
    public static int RandomRangeInclude(int min, int max)
    {
        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// howMany distinct values of 0..count-1 (all of them when howMany >= count).
    /// </summary>
    public static List<int> GenerateRandomValue(int count, int howMany)
    {
        var values = Enumerable.Range(0, count).ToList();
        var result = new List<int>();
        while (result.Count < howMany && values.Count > 0)
        {
            var i = UnityEngine.Random.Range(0, values.Count);
            result.Add(values[i]);
            values.RemoveAt(i);
        }
        return result;
    }

    public static bool IsBetween(this int value, int min, int max)
    {
        return value >= min && value <= max;
    }
}
