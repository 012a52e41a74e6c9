/*
 * Extension and static helpers for GameObjects: renderer visibility, lookup of a child by name,
 * per-axis position and scale setters, and a full-screen black fade. The fade keeps its black
 * object in a caller-owned variable passed by ref. The first fade creates that object, later fades
 * reuse it and enable it again, and each fade runs as a coroutine on the sprite with an optional
 * callback at the end.
 */
using System;
using UnityEngine;

public static class SpriteHelper
{
    public const float ShadeBlackInTime = 0.5f;

    public static void SetVisible(this GameObject obj, bool isVisible)
    {
        // Only the renderer is toggled; the object stays active, so its scripts and coroutines
        // keep running.
        obj.renderer.enabled = isVisible;
    }

    public static bool IsVisible(GameObject obj)
    {
        return obj.renderer.enabled;
    }

    /// <summary>
    /// Direct child by name, or null.
    /// </summary>
    public static GameObject GetChild(GameObject parent, string name)
    {
        var transform = parent.transform;
        // Searches one level deep only, so grandchildren are not found, and among duplicate names
        // the first in sibling order wins.
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name == name)
                return child.gameObject;
        }
        return null;
    }

    public static void SetX(GameObject obj, float x)
    {
        // transform.position returns a copy, so the vector is read, changed and written back;
        // assigning its x in place would not compile.
        var position = obj.transform.position;
        position.x = x;
        obj.transform.position = position;
    }

    public static void SetY(this GameObject obj, float y)
    {
        var position = obj.transform.position;
        position.y = y;
        obj.transform.position = position;
    }

    /// <summary>
    /// Moves in x and y, z is kept.
    /// </summary>
    public static void SetPosition(this GameObject obj, Vector2 position)
    {
        obj.transform.position = new Vector3(position.x, position.y, obj.transform.position.z);
    }

    public static void SetScaleY(GameObject obj, float scaleY)
    {
        var scale = obj.transform.localScale;
        scale.y = scaleY;
        obj.transform.localScale = scale;
    }

    public static float GetScaleY(GameObject obj)
    {
        return obj.transform.localScale.y;
    }

    /// <summary>
    /// Product of localScale up the parents.
    /// </summary>
    public static Vector3 GetGlobalScale(GameObject obj)
    {
        var result = new Vector3(1, 1, 1);
        // Walks up to the root, multiplying component by component and ignoring rotation. For
        // example, child (2,1,1) under parent (0.5,3,1) gives (1,3,1).
        for (var t = obj.transform; t != null; t = t.parent)
        {
            var s = t.localScale;
            result = new Vector3(result.x * s.x, result.y * s.y, result.z * s.z);
        }
        return result;
    }

    /// <summary>
    /// Black screen fades in (alpha 0 to 1), then onComplete.
    /// </summary>
    public static void ShadeBlackIn(ref GameObject black, Action onComplete)
    {
        var sprite = GetBlackSprite(ref black);
        // onComplete goes straight to TweetNano, which skips it when null. The tween is not
        // pausable, so it keeps running while TweetNano.IsPaused is set.
        sprite.StartCoroutine(TweetNano.To(ShadeBlackInTime, onComplete, 0f, 1f, alpha => SetAlpha(sprite, alpha)));
    }

    /// <summary>
    /// Black screen fades out (alpha 1 to 0) and hides, then onComplete.
    /// </summary>
    public static void ShadeBlackOut(ref GameObject black, Action onComplete)
    {
        var sprite = GetBlackSprite(ref black);
        sprite.StartCoroutine(TweetNano.To(ShadeBlackInTime,
                                           () =>
                                           {
                                               // The renderer is hidden after the fade and the
                                               // object is kept, so the next GetBlackSprite call
                                               // reuses it and shows it again.
                                               sprite.renderer.enabled = false;
                                               if (onComplete != null)
                                                   onComplete();
                                           },
                                           1f, 0f, alpha => SetAlpha(sprite, alpha)));
    }

    /// <summary>
    /// Full-screen black sprite just in front of the camera; made when black is null.
    /// </summary>
    private static exSprite GetBlackSprite(ref GameObject black)
    {
        if (black == null)
        {
            black = new GameObject("Black");
            var newSprite = black.AddComponent<exSprite>();
            var camera = Camera.main;
            // An orthographic camera shows twice orthographicSize vertically, and the width
            // follows the screen aspect. For example, size 240 on a 640x960 screen gives a height
            // of 480 and a width of 480 * 640 / 960 = 320.
            newSprite.height = camera.orthographicSize * 2;
            newSprite.width = newSprite.height * Screen.width / Screen.height;
            newSprite.color = Color.black;
            var cameraPosition = camera.transform.position;
            // x and y match the camera so the sprite covers the whole view; z is the camera's z
            // plus one.
            black.transform.position = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z + 1);
        }
        var sprite = black.GetComponent<exSprite>();
        sprite.renderer.enabled = true;
        return sprite;
    }

    private static void SetAlpha(exSprite sprite, float alpha)
    {
        var color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }
}
