// Stand-in for the Unity engine (not the real engine): Input - mouse button 0, mouse position and keys,
// all set frame by frame through Player - and the KeyCode values the game uses.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        Menu = 319
    }

    public static class Input
    {
        internal static bool mouseHeld;
        internal static bool mouseWasHeld;
        internal static Vector3 position;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();

        /// <summary>Screen pixels, origin bottom left.</summary>
        public static Vector3 mousePosition
        {
            get { return position; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseHeld && !mouseWasHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseHeld && mouseWasHeld;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !previousKeys.Contains(key);
        }

        // Called at the end of every frame: this frame's state becomes the previous one.
        internal static void EndFrame()
        {
            mouseWasHeld = mouseHeld;
            previousKeys = new HashSet<KeyCode>(keys);
        }

        internal static void Reset()
        {
            mouseHeld = mouseWasHeld = false;
            position = Vector3.zero;
            keys.Clear();
            previousKeys.Clear();
        }
    }
}
