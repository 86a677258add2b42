// Stand-in for Unity's UnityEngine.UI.CanvasScaler: holds the reference resolution the layout was made for.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution => new Vector2(800f, 600f);
    }
}
