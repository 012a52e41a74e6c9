/*
 * Abstract sprite interface over one GameObject. Init stores the object, subclasses implement
 * frame, rotation, visibility, position, size, scale and depth, and X and Y are built on top of
 * Position.
 */
using UnityEngine;

/// <summary>
/// Base of the sprite wrappers: the wrapped GameObject and the sprite's properties.
/// </summary>
public abstract class SpriteWrapperBaseBase
{
    protected GameObject _gameObject;

    public GameObject gameObject
    {
        get { return _gameObject; }
    }

    public virtual void Init(GameObject gameObject)
    {
        _gameObject = gameObject;
    }

    public abstract int FrameIndex { get; set; }
    public abstract float Rotation { get; set; }
    public abstract bool IsVisible { get; set; }
    public abstract Vector2 Position { get; set; }
    public abstract Vector2 Size { get; set; }
    public abstract float Scale { get; set; }
    public abstract int Depth { get; set; }

    public float X
    {
        get { return Position.x; }
        // Each setter reads Position and writes back a whole new vector, so a subclass sees
        // exactly one Position set per X or Y change.
        set { Position = new Vector2(value, Position.y); }
    }

    public float Y
    {
        get { return Position.y; }
        set { Position = new Vector2(Position.x, value); }
    }
}
