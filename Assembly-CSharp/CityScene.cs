/*
 * Drives the city scene. Starting from level index 2, it lights five windows of the current
 * building every two seconds. When that building is full, it advances the level index and lights
 * the next building instead.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CityScene : MonoBehaviour
{
    private City _city;

    public CityScene()
    {
    }

    void Start()
    {
        LevelSettings.LevelIndex = 2;

        _city = new City();
        _city.Prepare();
        StartCoroutine(Do());
    }

    private IEnumerator Do()
    {
        const int countWindowsInBatch = 5;
        var time = 2.0f;
        while (true)
        {
            yield return new WaitForSeconds(time);
            var isLightUp = _city.LightUp(countWindowsInBatch);

            if (!isLightUp)
            {
                LevelSettings.LevelIndex++;
                _city.LightUp(countWindowsInBatch);
            }
        }
    }

	void Update ()
	{
	
	}
}
