using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// The art is not part of the project: blank sprites that carry a name stand in for it.
    /// </summary>
    public static class BlankSprites
    {
        public static Sprite Get(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 10.0f);
            sprite.name = name;
            return sprite;
        }
    }
}
