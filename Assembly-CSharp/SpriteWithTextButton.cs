/*
 * Extends SpriteButton so that a child TextMesh fades with the sprite while the button is touched.
 * Awake finds the text object, and each Update swaps its renderer between the original material
 * and a cached copy whose alpha comes from GetAlpha(true).
 */
using UnityEngine;

public class SpriteWithTextButton : SpriteButton
{
    private GameObject _textObject;
    private Material _textMaterialNoAlpha;
    private Material _textMaterialAlpha;

    protected override void Awake()
    {
        base.Awake();
        TextMesh textMesh = GetComponentInChildren<TextMesh>();

        if (textMesh != null)
        {
            _textObject = textMesh.gameObject;
        }
    }

    /// <summary>
    /// The first material passed in is kept as the opaque version and copied once; later calls only
    /// choose between the two by _isTouching.
    /// </summary>
    private Material GetTextMaterialByTouching(Material material)
    {
        if (_textMaterialNoAlpha == null)
        {
            _textMaterialNoAlpha = material;
            _textMaterialAlpha = new Material(_textMaterialNoAlpha);
            Color color = _textMaterialAlpha.color;
            color.a = GetAlpha(true);
            _textMaterialAlpha.color = color;
        }
        return _isTouching ? _textMaterialAlpha : _textMaterialNoAlpha;
    }

    protected override void Update()
    {
        base.Update();
        if (IsChangeAlphaWhileTouching && _textObject != null)
        {
            _textObject.renderer.material = GetTextMaterialByTouching(_textObject.renderer.material);
        }
    }
}
