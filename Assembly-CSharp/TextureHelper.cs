/*
 * Writes a texture to disk as PNG, and loads a texture from the Textures folder under Resources,
 * returning null when it is not found.
 */
using System.IO;
using UnityEngine;

public static class TextureHelper
{
    public static void SaveAsPng(Texture2D texture, string path)
    {
        File.WriteAllBytes(path, texture.EncodeToPNG());
    }

    public static Texture2D LoadFromTextures(string name)
    {
        return (Texture2D)Resources.Load("Textures/" + name, typeof(Texture2D));
    }
}
