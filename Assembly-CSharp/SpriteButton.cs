/*
 * Turns a sprite into a button. Each frame, Update marks a press that lands inside the sprite's
 * rectangle. On mouse release inside the rectangle after such a press, it plays the shared click
 * sound when music is on and then raises Clicked. The press flag clears on every release wherever
 * it happens, and the sprite can optionally be dimmed while the press is held.
 */
using System;
using UnityEngine;

/// <summary>
/// A sprite that raises Clicked when pressed and released inside it.
/// </summary>
public class SpriteButton : MonoBehaviour
{
    private static AudioSource _clickAudioSource;

    public event Action<SpriteButton> Clicked;

    public bool IsCanTouched = true;
    public bool IsChangeAlphaWhileTouching;

    protected SpriteWrapperBase _sprite;
    protected bool _isTouching;

    public SpriteWrapperBase Sprite
    {
        get { return _sprite; }
    }

    /// <summary>
    /// One click sound for all buttons, kept across scene loads.
    /// </summary>
    public static AudioSource GetAudioSourceComponent()
    {
        if (_clickAudioSource == null)
        {
            var obj = new GameObject("ClickSound");
            // DontDestroyOnLoad keeps the sound object through scene changes, so the static
            // reference stays valid. If the object is destroyed anyway, Unity's null comparison
            // makes the next call build a new one.
            DontDestroyOnLoad(obj);
            _clickAudioSource = obj.AddComponent<AudioSource>();
            _clickAudioSource.clip = (AudioClip)Resources.Load("Sounds/click");
        }
        return _clickAudioSource;
    }

    protected virtual void Awake()
    {
        _sprite = SpriteWrapperBase.Get(gameObject);
    }

    protected float GetAlpha(bool touching)
    {
        return touching ? 0.6f : 1f;
    }

    protected virtual void Update()
    {
        Vector3 point;
        // Both the press and the release must fall inside the rectangle, and IsCanTouched is
        // checked at each end, so turning it off in between cancels the click.
        if (IsCanTouched && InputHelper.IsClickOrTouch(out point, true) && _sprite.GetRect().Contains(point.ToVector2()))
            _isTouching = true;

        if (Input.GetMouseButtonUp(0))
        {
            var releasePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (_isTouching && IsCanTouched && _sprite.GetRect().Contains(releasePoint.ToVector2()))
            {
                if (GameSaves.Inst.IsMusicOn)
                    GetAudioSourceComponent().Play();
                if (Clicked != null)
                    Clicked(this);
            }
            _isTouching = false;
        }

        if (IsChangeAlphaWhileTouching)
            _sprite.Alpha = GetAlpha(_isTouching);
    }
}
