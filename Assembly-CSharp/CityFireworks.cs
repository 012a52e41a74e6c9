/*
 * Runs the win-screen fireworks. Start launches a coroutine that spawns a copy of the particle
 * prefab every 0.8 seconds at a random point under the WinScreenParticles object. Stop ends the
 * loop and destroys every spawned copy. Each Start bumps a run counter that the coroutine checks,
 * so only the latest run keeps spawning.
 */
using System;
using System.Collections;
using UnityEngine;

public class CityFireworks
{
    private Level _level;
    private MonoBehaviour _monoBehavior;
    private GameObject _parentObject;
    private Transform _winScreenParticle;

    private bool _toStop;
    private bool _isFireworking;
    private int _runNumber;

    public CityFireworks(Level level, MonoBehaviour monoBehavior, Transform winScreenParticle)
    {
        _level = level;
        _monoBehavior = monoBehavior;
        _winScreenParticle = winScreenParticle;

        _parentObject = GameObject.Find("WinScreenParticles");
    }

    /// <summary>
    /// Unpacks a 32-bit value laid out as alpha, red, green and blue, from the high byte down, into
    /// a Color32.
    /// </summary>
    public static Color ToColor(UInt32 argb)
    {
        var a = (byte) ((argb & 0xFF000000) >> 24);
        var r = (byte) ((argb & 0x00FF0000) >> 16);
        var g = (byte) ((argb & 0x0000FF00) >> 8);
        var b = (byte) ((argb & 0x000000FF) >> 0);
        return new Color32(r, g, b, a);
    }

    public void Start()
    {
        _isFireworking = true;
        _toStop = false;

        _monoBehavior.StartCoroutine(MakeFireworks(++_runNumber));
    }

    IEnumerator MakeFireworks(int runNumber)
    {
        // After the shift, the spawn area spans x from -100 to 100 and y from -150 to 150.
        var rect = new Rect(60, 90, 200, 300);
        rect.x -= 160;
        rect.y -= 240;

        var numberOfFirework = 0;
        // A routine left waiting by Stop ends when a later Start has begun its own.
        while (!_toStop && runNumber == _runNumber)
        {
            var pos = new Vector2(MathHelper.RandomRangeInclude((int) rect.xMin, (int) rect.xMax),
                MathHelper.RandomRangeInclude((int) rect.yMin, (int) rect.yMax));
            // The boom sound plays from the second firework on, so the first one appears silently.
            if (numberOfFirework > 0)
            {
                _level.SoundManager.PlaySoundFireworkBoom();
            }
            numberOfFirework += 1;

            var newFirework = (Transform) UnityEngine.Object.Instantiate(_winScreenParticle);
            newFirework.position = pos.ToVector3(-60f);
            newFirework.parent = _parentObject.transform;

            // About half of the fireworks get a palette picked from five; the others keep the
            // prefab's own colors.
            if (MathHelper.RandomRangeInclude(1, 2) == 1)
            {
                var colors = new[]
                {
                    new uint[] {0xD7000099, 0xA500FFFF, 0x66FFFF},
                    new uint[] {0xA066FF33, 0xBE33FF66, 0x66FF99},
                    new uint[] {0x5A660099, 0xBE6666CC, 0x6699FF},
                    new uint[] {0x5AFF66FF, 0x9BCC66FF, 0xFFCCFF},
                    new uint[] {0x5AFFFF66, 0x9BFFFF99, 0xFFFF66}
                };

                var colorArray = colors[MathHelper.RandomRangeInclude(0, colors.Length - 1)];
                var particleAnimator = newFirework.GetComponent<ParticleAnimator>();
                // The first and last palette entries are repeated to fill the animator's five
                // color keys.
                particleAnimator.colorAnimation = new Color[]
                {
                    ToColor(colorArray[0]),
                    ToColor(colorArray[0]),
                    ToColor(colorArray[1]),
                    ToColor(colorArray[2]),
                    ToColor(colorArray[2])
                };
            }
            yield return new WaitForSeconds(0.8f);
        }
    }

    public void Stop()
    {
        _isFireworking = false;
        // The running coroutine sees this flag only after its current 0.8-second wait, then leaves
        // the loop without spawning again.
        _toStop = true;
        for (var i = 0; i < _parentObject.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(_parentObject.transform.GetChild(i).gameObject);
        }
    }
}
