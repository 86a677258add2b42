/*
 * Draws a smooth line with a LineRenderer through a list of points that ends at the pointer.
 * UpdatePath only replaces the stored points. Each Update then rebuilds the line from one cubic
 * Bézier segment per pair of neighbouring points, with numberOfPoints samples per segment. It runs
 * in edit mode too, and colour and width are applied again every frame, so inspector changes show
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MainApplication.Views.Game
{
    [ExecuteInEditMode, RequireComponent(typeof(LineRenderer), typeof(RectTransform))]
    public class PathDrawer : MonoBehaviour
    {
        LineRenderer _lineRenderer;

        public Color color = Color.white;
        public float width = 0.2f;
        public int numberOfPoints = 20;

        /// <summary>
        /// Applied to the LineRenderer only in Start.
        /// </summary>
        public bool UseWordSpace = true;

        readonly List<Vector3> _path = new List<Vector3>();

        readonly List<Vector3> _linePoints = new List<Vector3>();

        void Start()
        {
            _lineRenderer = GetComponent<LineRenderer>();
            _lineRenderer.useWorldSpace = UseWordSpace;
            SetupLineRenderer();
        }

        public void ClearPath()
        {
            _path.Clear();
            // Needs Start to have run, because _lineRenderer is assigned there.
            _lineRenderer.positionCount = 0;
        }

        public void UpdatePath(List<Vector3> characters, Vector3 mousePostion)
        {
            _path.Clear();
            _path.AddRange(characters);
            _path.Add(mousePostion);
        }

        void Update()
        {
            // With fewer than two points nothing is rebuilt, and the line keeps its last shape
            // until ClearPath empties it.
            if (_lineRenderer == null || _path.Count < 2)
            {
                return;
            }

            SetupLineRenderer();
            _linePoints.Clear();
            var entryHandle = _path[0];
            // For each inner point, the direction from its previous to its next neighbour sets the
            // curve's tangent. Its two handles lie dist/5 before and after the point along that
            // direction. For points (0,0), (1,1), (2,0): the direction is (2,0) and dist is 2, so
            // the handles are (0.6,1) and (1.4,1).
            for (var i = 0; i < _path.Count - 2; i++)
            {
                Vector3 dir = _path[i + 2] - _path[i];
                float dist = dir.magnitude;
                Vector3 normDir = dir.normalized;

                Vector3 perpDirLeft = new Vector3(-normDir.y, normDir.x, normDir.z);
                Vector3 perpDirRight = new Vector3(normDir.y, -normDir.x, normDir.z);

                // Turning the perpendicular a further 90 degrees brings the left angle back to
                // minus normDir and the right angle to plus normDir. Handle z is always set to 0.
                float angleLeft = Mathf.Atan2(perpDirLeft.y, perpDirLeft.x) + Mathf.PI / 2;
                float angleRight = Mathf.Atan2(perpDirRight.y, perpDirRight.x) + Mathf.PI / 2;

                Vector3 controlPointLeft =
                    new Vector3(_path[i + 1].x + Mathf.Cos(angleLeft) * dist / 5f,
                        _path[i + 1].y + Mathf.Sin(angleLeft) * dist / 5f, 0);

                // The first segment uses its start point as its own first handle. Later segments
                // use the right-side handle kept from the step before.
                DrawCubicBezierCurve(_path[i], entryHandle, controlPointLeft, _path[i + 1], _linePoints);

                entryHandle = new Vector3(_path[i + 1].x + Mathf.Cos(angleRight) * dist / 5f,
                    _path[i + 1].y + Mathf.Sin(angleRight) * dist / 5f, 0);
            }

            // The last segment runs to the pointer. Its second handle and end point are both the
            // pointer, so it bends only at its start.
            DrawCubicBezierCurve(_path[_path.Count - 2], entryHandle, _path[_path.Count - 1], _path[_path.Count - 1],
                _linePoints);

            // For 20 samples and 4 path points this gives 3 segments × 20 = 60 positions. Each
            // shared end point appears twice.
            _lineRenderer.positionCount = _linePoints.Count;
            _lineRenderer.SetPositions(_linePoints.ToArray());
        }

        /// <summary>
        /// Appends numberOfPoints samples from t = 0 to t = 1 inclusive. numberOfPoints must be at
        /// least 2, because t divides by numberOfPoints - 1.
        /// </summary>
        void DrawCubicBezierCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, List<Vector3> points = null)
        {
            var pts = points ?? new List<Vector3>();
            for (var i = 0; i < numberOfPoints; i++)
            {
                float t = i / (numberOfPoints - 1.0f);
                var oneMinusT = 1.0f - t;
                float tt = t * t;
                float oneMinusTT = oneMinusT * oneMinusT;
                float oneMinusTTT = oneMinusTT * oneMinusT;
                float ttt = tt * t;

                // The Bernstein form of a cubic Bézier: the weights (1-t)³, 3(1-t)²t, 3(1-t)t² and
                // t³ always add up to 1.
                var position = oneMinusTTT * p0 + 3.0f * oneMinusTT * t * p1 + 3.0f * oneMinusT * tt * p2 + ttt * p3;
                pts.Add(position);
            }
        }

        void SetupLineRenderer()
        {
            _lineRenderer.startColor = color;
            _lineRenderer.endColor = color;
            _lineRenderer.startWidth = width;
            _lineRenderer.endWidth = width;
        }
    }
}
