using UnityEngine;

public static class InputHelper
{
    /// <summary>
    /// True in the frame the mouse button (or touch) goes down. Position in world units or, with
    /// isWorld false, in screen pixels.
    /// </summary>
    public static bool IsClickOrTouch(out Vector3 position, bool isWorld = true)
    {
        position = Input.mousePosition;
        if (!Input.GetMouseButtonDown(0))
            return false;
        if (isWorld)
            position = Camera.main.ScreenToWorldPoint(position);
        return true;
    }
}
