// Stand-in for Unity's UnityEngine.RectTransformUtility (UIModule): rect geometry between transforms.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Box around the rects of child and everything under it, in the local space of root.
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            RectTransform[] rects = child.GetComponentsInChildren<RectTransform>();
            if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Bounds bounds = default;
            bool first = true;
            for (int i = 0; i < rects.Length; i++)
            {
                Rect r = rects[i].rect;
                foreach (Vector2 corner in new[] { r.min, new Vector2(r.xMin, r.yMax), r.max, new Vector2(r.xMax, r.yMin) })
                {
                    Vector3 p = root.InverseTransformPoint(rects[i].TransformPoint(corner));
                    if (first) bounds = new Bounds(p, Vector3.zero);
                    else bounds.Encapsulate(p);
                    first = false;
                }
            }
            return bounds;
        }
    }
}
