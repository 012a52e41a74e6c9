/*
 * Writes any object to a file with BinaryFormatter and reads it back, logging errors instead of
 * throwing them. Save replaces an existing file. Load returns null both when the file is missing
 * and when reading fails, so callers cannot tell the two cases apart.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


public static class BinarySaver
{
    public static void Save<T>(T obj, string fileName)
    {
        try
        {
            using (var fs = new FileStream(fileName, FileMode.Create))
            {
                var bf = new BinaryFormatter();
                bf.Serialize(fs, obj);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.ToString());
        }
    }

    public static T Load<T>(string fileName) where T : class
    {
        if (!File.Exists(fileName))
        {
            return null;
        }

        try
        {
            using (var fs = new FileStream(fileName, FileMode.Open))
            {
                var bf = new BinaryFormatter();
                return (T)bf.Deserialize(fs);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.ToString());
            return null;
        }
    }
}
