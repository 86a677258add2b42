// Stand-in for Vectrosity (VectorLine, LineType): keeps the line's points and settings and, like the plug-in, puts the line
// on its own GameObject (with a RectTransform) under a shared "VectorCanvas" canvas. It draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public class VectorLine
    {
        private static Canvas _canvas;

        public Color color;
        public float textureScale;
        public List<Vector3> points3;
        public RectTransform rectTransform { get; }

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType)
        {
            points3 = points;
            // A destroyed canvas compares equal to null, so the next line gets a new one.
            if (_canvas == null) _canvas = new GameObject("VectorCanvas", typeof(RectTransform)).AddComponent<Canvas>();
            rectTransform = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
            rectTransform.SetParent(_canvas.transform, false);
        }

        public void Draw() { }
    }
}
