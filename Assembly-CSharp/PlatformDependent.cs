/*
 * Static entry points for sprite setup: Init2D fills BlockSettingsHolder's frame tables from an
 * atlas, and the Create methods wrap a GameObject, optionally one newly instantiated from a
 * prefab, in an initialised SpriteWrapperBase.
 */
using UnityEngine;

public class PlatformDependent
{
    public static void Init2D(GameObject blockPrefab, exAtlas atlas)
    {
        BlockSettingsHolder.Inst().InitFrameIndexes(blockPrefab, atlas);
    }

    public static SpriteWrapperBase CreateSpriteByPrefab(GameObject prefab)
    {
        var newObj = (GameObject)Object.Instantiate(prefab);
        return CreateSprite(newObj);
    }

    public static SpriteWrapperBase CreateSprite(GameObject gameObject)
    {
        var spriteWrapper = new SpriteWrapperBase();
        spriteWrapper.Init(gameObject);
        return spriteWrapper;
    }
}
