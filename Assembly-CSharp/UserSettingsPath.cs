/*
 * Builds paths under Unity's persistent data folder for the user data file and for records, and
 * checks whether the system language is Russian.
 */
using UnityEngine;

public static class UserSettingsPath
{
    public static bool IsLanguageRu()
    {
        return Application.systemLanguage == SystemLanguage.Russian;
    }

    public static string GetPathToUserDataDat()
    {
        return Application.persistentDataPath + "/user.dat";
    }

    /// <summary>
    /// Folder for records, ends with "/".
    /// </summary>
    public static string GetPathToDocuments()
    {
        return Application.persistentDataPath + "/";
    }
}
