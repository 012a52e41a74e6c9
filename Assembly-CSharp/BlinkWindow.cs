/*
 * Shows a window sprite at once, then makes it flicker a few times on a coroutine hosted by the
 * sprite's own ex2D component, leaving it visible at the end.
 */
using System.Collections;
using System.Collections.Generic;
using ex2D;
using UnityEngine;

public class BlinkWindow
{
    private SpriteWrapperBase _window;
    private int _blinkCount;

    public BlinkWindow(SpriteWrapperBase window)
    {
        _window = window;
        SpriteHelper.SetVisible(_window.gameObject, true);
        _window.Alpha = 1f;
        _blinkCount = MathHelper.RandomRangeInclude(6, 8);
        // Forces an even count so that the last step, at count 0, shows the window: 7 becomes 8,
        // so there are always 6 or 8 toggles.
        if (_blinkCount%2 == 1)
        {
            _blinkCount += 1;
        }

        window.GetEx2dSprite().StartCoroutine(ManualUpdate());
    }

    private IEnumerator ManualUpdate()
    {
        yield return new WaitForSeconds(0.28f);
        while (_blinkCount > 0)
        {
            _blinkCount -= 1;
            var isVisible = _blinkCount%2 == 0;
            SpriteHelper.SetVisible(_window.gameObject, isVisible);
            // A random 50 to 100 ms, doubled, so each toggle lasts 0.1 to 0.2 seconds.
            var nextDelay = MathHelper.RandomRangeInclude(50, 100)*0.001f*2f;
            yield return new WaitForSeconds(nextDelay);
        }

        _window = null;
        yield break;
    }
}
