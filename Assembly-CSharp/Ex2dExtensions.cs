/*
 * Switches an exSprite to a named frame in the atlas it already uses, by turning the name into an
 * index first.
 */
using UnityEngine;

public static class Ex2dExtensions
{
    public static void SetFrameName(this exSprite sprite, string frameName)
    {
        var atlas = sprite.atlas;
        var index = atlas.GetIndexByName(frameName);
        sprite.SetSprite(atlas, index);
    }
}
