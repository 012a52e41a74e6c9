// Stand-in for the Unity engine (not the real engine): immediate-mode GUI.Button and GUI.Label. Nothing is
// drawn; each call is recorded for Player.GuiButtons / GuiLabels, and a button is pressed in the frame
// of a mouse-up inside its rect (GUI coordinates: origin top left).
namespace UnityEngine
{
    /// <summary>One GUI.Button or GUI.Label call of the last frame.</summary>
    public class GuiItem
    {
        public Rect Rect;
        public string Text;
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Player.guiButtons.Add(new GuiItem { Rect = position, Text = text });
            var mouse = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }

        public static void Label(Rect position, string text)
        {
            Player.guiLabels.Add(new GuiItem { Rect = position, Text = text });
        }
    }
}
