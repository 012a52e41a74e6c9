/*
 * Adapts an exSprite on a GameObject to the SpriteWrapperBaseBase property set. Init must run
 * before any property is used, because that is where the exSprite component is fetched; Get and
 * PlatformDependent both return instances that are already initialised. Frame, scale and alpha are
 * read from and written to the exSprite, while rotation, position and depth go through the
 * GameObject's transform.
 */
using UnityEngine;

public class SpriteWrapperBase : SpriteWrapperBaseBase
{
    private exSprite _sprite;
    private Vector2? _globalScale;

    public exSprite GetEx2dSprite()
    {
        return _sprite;
    }

    public static SpriteWrapperBase Get(GameObject gameObject)
    {
        var result = new SpriteWrapperBase();
        result.Init(gameObject);
        return result;
    }

    public override void Init(GameObject gameObject)
    {
        base.Init(gameObject);
        _sprite = gameObject.GetComponent<exSprite>();
    }

    /// <summary>
    /// Setting a frame keeps the sprite's current atlas, so the index must belong to that atlas.
    /// </summary>
    public override int FrameIndex
    {
        get { return _sprite.index; }
        set { _sprite.SetSprite(_sprite.atlas, value); }
    }

    public override float Rotation
    {
        get { return _gameObject.transform.eulerAngles.z; }
        set
        {
            var eulerAngles = _gameObject.transform.eulerAngles;
            eulerAngles.z = value;
            _gameObject.transform.eulerAngles = eulerAngles;
        }
    }

    public override bool IsVisible
    {
        get { return true; }
        set
        {
        }
    }

    /// <summary>
    /// Setting the position writes the current Depth as z; Depth truncates z to an int, so a z of
    /// 2.7 becomes 2 after a Position assignment. Reading the position drops z.
    /// </summary>
    public override Vector2 Position
    {
        get { return VectorHelper.ToVector2(_gameObject.transform.position); }
        set { _gameObject.transform.position = VectorHelper.ToVector3(value, Depth); }
    }

    public override Vector2 Size
    {
        get { return new Vector2(); }
        set { }
    }

    /// <summary>
    /// Only x is read back; setting a scale applies the same value to both axes.
    /// </summary>
    public override float Scale
    {
        get { return _sprite.scale.x; }
        set { _sprite.scale = new Vector2(value, value); }
    }

    public float Alpha
    {
        get { return _sprite.color.a; }
        set
        {
            var color = _sprite.color;
            color.a = value;
            _sprite.color = color;
        }
    }

    public override int Depth
    {
        get { return (int)_sprite.transform.position.z; }
        set
        {
            Vector3 position = _gameObject.transform.position;
            position.z = value;
            _gameObject.transform.position = position;
        }
    }

    /// <summary>
    /// Works only for MiddleCenter anchors: it multiplies the object's global scale (computed once
    /// and then cached) by the sprite scale and size, and centres the result on the position. For
    /// example, position (10,0), size 20x10 and scale 1 give Rect(0,-5,20,10); any other anchor
    /// logs an error and returns an empty rect.
    /// </summary>
    public Rect GetRect()
    {
        if (_sprite.anchor == exPlane.Anchor.MiddleCenter)
        {
            var pos = gameObject.transform.position;
            var sz = _globalScale ?? (_globalScale = VectorHelper.ToVector2(SpriteHelper.GetGlobalScale(gameObject))).Value;
            sz = new Vector2(sz.x * _sprite.scale.x, sz.y * _sprite.scale.y);
            return new Rect(pos.x - sz.x * _sprite.width / 2, pos.y - sz.y * _sprite.height / 2, sz.x * _sprite.width,
                sz.y * _sprite.height);
        }

        Logger.LogError("Noo for {0}", _sprite.anchor);
        return new Rect();
    }
}
