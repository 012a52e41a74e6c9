/*
 * Tweens run as coroutines that the caller starts. To wraps a single value and hands it to
 * ToMulti. Each frame, ToMulti maps elapsed time to progress from 0 to 1, passes it through the
 * optional easing and applies it to every value. At the end it sets each value exactly to its
 * target and calls onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tiny tween engine: coroutines that move values over game time.
/// </summary>
public static class TweetNano
{
    private static bool _isPaused;

    /// <summary>
    /// While true, pausable tweens stand still.
    /// </summary>
    public static bool IsPaused
    {
        get { return _isPaused; }
        set { _isPaused = value; }
    }

    public static IEnumerator To(float duration, Action onComplete, float from, float to, Action<float> setter,
                                 Func<float, float> easing = null, bool pausable = false)
    {
        return ToMulti(duration, onComplete, easing, pausable, new[] { TweetOne.Create(from, to, setter) });
    }

    public static IEnumerator ToMulti(float duration, Action onComplete, Func<float, float> easing, bool pausable,
                                      TweetOne[] tweets)
    {
        var time = 0f;
        // A duration of zero or less skips the loop, so the values jump straight to their ends and
        // onComplete runs on the first step.
        while (time < duration)
        {
            var progress = time / duration;
            if (easing != null)
                progress = easing(progress);
            foreach (var tweet in tweets)
                tweet.Set(progress);

            // Values are applied before the yield, starting at progress 0, and time advances after
            // the frame; a pausable tween skips the advance while IsPaused is set. For example, a
            // duration of 1 at 0.25 s per frame sets progress 0, 0.25, 0.5, 0.75 and then the end
            // value.
            yield return null;

            if (!pausable || !_isPaused)
                time += Time.deltaTime;
        }

        // Конец ровно на to
        foreach (var tweet in tweets)
            tweet.SetEnd();

        if (onComplete != null)
            onComplete();
    }
}
