using System;

/// <summary>
/// One value of a tween: from, to and the setter.
/// </summary>
public class TweetOne
{
    private float _from;
    private float _to;
    private Action<float> _setter;

    public static TweetOne Create(float from, float to, Action<float> setter)
    {
        var tweet = new TweetOne();
        tweet._from = from;
        tweet._to = to;
        tweet._setter = setter;
        return tweet;
    }

    /// <summary>
    /// progress 0..1 (after easing)
    /// </summary>
    public void Set(float progress)
    {
        _setter(_from + (_to - _from) * progress);
    }

    public void SetEnd()
    {
        _setter(_to);
    }
}
