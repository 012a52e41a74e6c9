using UnityEngine;

/// <summary>
/// Frame-by-frame animation of one sprite, stepped by its owner every frame.
/// </summary>
public class LocalAnimationSprite
{
    private readonly SpriteWrapperBase _sprite;
    private int[] _frames;
    private float _frameTime;
    private float _time;
    private LocalAnimationState _state;

    public LocalAnimationSprite(SpriteWrapperBase sprite)
    {
        _sprite = sprite;
    }

    public SpriteWrapperBase Sprite
    {
        get { return _sprite; }
    }

    public LocalAnimationState State
    {
        get { return _state; }
    }

    public void InitAnimation(int[] frames, int frameMs)
    {
        _frames = frames;
        _frameTime = frameMs / 1000f;
        _state = LocalAnimationState.None;
    }

    /// <summary>
    /// Shows the first frame and starts counting time from it.
    /// </summary>
    public void StartAnimation()
    {
        _time = 0;
        _state = LocalAnimationState.Animating;
        _sprite.FrameIndex = _frames[0];
    }

    /// <summary>
    /// Moves to the frame the elapsed time points at; AnimatingEnd once the last frame's time is over.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (_state != LocalAnimationState.Animating)
            return;

        _time += deltaTime;
        var frame = (int)(_time / _frameTime);
        if (frame >= _frames.Length)
            _state = LocalAnimationState.AnimatingEnd;
        else if (_sprite.FrameIndex != _frames[frame])
            _sprite.FrameIndex = _frames[frame];
    }
}
