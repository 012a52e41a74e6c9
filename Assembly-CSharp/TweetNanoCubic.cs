/// <summary>
/// Cubic easing for TweetNano.
/// </summary>
public static class TweetNanoCubic
{
    public static float EaseOut(float t)
    {
        var inv = 1f - t;
        return 1f - inv * inv * inv;
    }
}
