using UnityEngine;

public class MathUtilt
{
    /// <summary>
    /// Sizes the sprite to its own pixels, then scales it so its longer side is maxSize.
    /// </summary>
    public static void MakeSpritePrefect(UISprite sprite, int maxSize)
    {
        sprite.MakePixelPerfect();
        float scale = (float)maxSize / Mathf.Max(sprite.width, sprite.height);
        sprite.width = (int)(sprite.width * scale);
        sprite.height = (int)(sprite.height * scale);
    }
}
