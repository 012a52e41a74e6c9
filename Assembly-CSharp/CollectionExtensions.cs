using System.Collections.Generic;

public static class CollectionExtensions
{
    public static void FillWithValue<T>(this T[] array, T value)
    {
        for (var i = 0; i < array.Length; i++)
            array[i] = value;
    }

    /// <summary>
    /// Removes and returns the first item; default when the list is empty.
    /// </summary>
    public static T PopFront<T>(this List<T> list)
    {
        if (list.Count == 0)
            return default(T);
        var item = list[0];
        list.RemoveAt(0);
        return item;
    }

    public static T Front<T>(this List<T> list)
    {
        return list.Count == 0 ? default(T) : list[0];
    }
}
