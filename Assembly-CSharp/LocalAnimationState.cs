/// <summary>
/// Playback states of a local sprite animation, from idle through animating to its end state.
/// </summary>
public enum LocalAnimationState
{
    None,
    Animating,
    AnimatingEnd
}
