/// <summary>
/// Vertical placement options for a texture: top, bottom or centred.
/// </summary>
public enum TextureAlignment
{
    Top,
    Bottom,
    Center
}
