using UnityEngine;

/// <summary>
/// Поведение бонуса, который летит в очки по мере уничтожения цени, где он находился
/// </summary>
public class BonusBehavior : MonoBehaviour
{
    /// <summary>
    /// Created in Awake, so Sprite is null until the component has woken.
    /// </summary>
    private SpriteWrapperBase _sprite;

    public SpriteWrapperBase Sprite
    {
        get { return _sprite; }
    }

    private void Awake()
    {
        _sprite = PlatformDependent.CreateSprite(gameObject);
    }
}
