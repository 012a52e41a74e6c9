/*
 * Converts between Vector2 and Vector3, dropping z or adding the given z.
 */
using UnityEngine;

public static class VectorHelper
{
    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static Vector3 ToVector3(this Vector2 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }
}
