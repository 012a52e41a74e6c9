// Stand-in for the ex2D sprite plugin (not the plugin itself): sprites that keep their atlas, frame, colour,
// size and offset, atlases of named elements, and a sprite animation that can be paused. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ex2D
{
    public enum exAnimationState { Playing, Paused }
}

public class exPlane : MonoBehaviour
{
    public enum Anchor { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BotLeft, BotCenter, BotRight }

    public Anchor anchor = Anchor.MiddleCenter;
    public float width;
    public float height;
    public Vector2 offset;
}

[RequireComponent(typeof(Renderer))]
public class exSprite : exPlane
{
    public exAtlas atlas;
    public int index;
    public Color color = Color.white;
    public Vector2 scale = new Vector2(1, 1);

    public void SetSprite(exAtlas newAtlas, int newIndex)
    {
        SetSprite(newAtlas, newIndex, true);
    }

    // The flag is the plugin's "keep the size" switch; here the size always follows the element.
    public void SetSprite(exAtlas newAtlas, int newIndex, bool useOriginalSize)
    {
        atlas = newAtlas;
        index = newIndex;
        var element = GetCurrentElement();
        if (element != null)
        {
            width = element.originalWidth;
            height = element.originalHeight;
        }
    }

    public exAtlas.Element GetCurrentElement()
    {
        return atlas != null && index >= 0 && index < atlas.elements.Count ? atlas.elements[index] : null;
    }
}

public class exAtlas
{
    public class Element
    {
        public string name;
        public Rect coords;
        public int originalWidth;
        public int originalHeight;
    }

    public Texture2D texture;
    public List<Element> elements = new List<Element>();

    public int GetIndexByName(string name)
    {
        return elements.FindIndex(e => e.name == name);
    }
}

public class exSpriteAnimation : MonoBehaviour
{
    public ex2D.exAnimationState state;

    public void Pause()
    {
        state = ex2D.exAnimationState.Paused;
    }

    public void Resume()
    {
        state = ex2D.exAnimationState.Playing;
    }
}
