/*
 * Hooks Configuration into a scene object: it initialises it in Awake, shuts down logging on pause
 * or quit, and draws the debug log from OnGUI.
 */
using UnityEngine;

public class ConfigurationBehaviour : MonoBehaviour
{
    void Awake()
    {
        Configuration.Init();
    }

    void Start()
    {
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Configuration.OnExit();
        }
    }

    void OnApplicationQuit()
    {
        Configuration.OnExit();
    }

    void OnGUI()
    {
        Configuration.DrawDebugTextOnScreen(this);
    }
}
