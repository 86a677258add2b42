using UnityEngine;

namespace MainApplication.Views.Game
{
    /// <summary>
    /// The letter tiles' sprites, for the letters of every language.
    /// </summary>
    public class Alphabet : MonoBehaviour
    {
        public Sprite ReturnSpriteRus(char c)
        {
            return Resources.Load<Sprite>(c.ToString());
        }
    }
}
