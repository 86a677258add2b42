// Stand-in for Unity's UnityEngine.UI.ScrollRect: content moved by drags and normalized positions, kept inside the viewport.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private bool _dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { if (Move(value.x, 0) | Move(value.y, 1)) Changed(); }
        }

        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set { if (Move(value, 0)) Changed(); } }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set { if (Move(value, 1)) Changed(); } }

        public void StopMovement() => velocity = Vector2.zero;

        // The content is a child of the viewport (or of this object); 0 shows its left/bottom edge, 1 its right/top edge.
        private Rect ViewRect => (m_Viewport != null ? m_Viewport : (RectTransform)transform).rect;
        private float ContentMin(int axis) => ((Vector2)m_Content.localPosition)[axis] + m_Content.rect.min[axis];
        private float Hidden(int axis) => m_Content.rect.size[axis] - ViewRect.size[axis];

        private float GetNormalizedPosition(int axis)
        {
            float hidden = Hidden(axis), viewMin = ViewRect.min[axis];
            if (hidden <= 0f) return viewMin > ContentMin(axis) ? 1f : 0f;
            return (viewMin - ContentMin(axis)) / hidden;
        }

        private bool Move(float value, int axis)
        {
            float delta = ViewRect.min[axis] - value * Hidden(axis) - ContentMin(axis);
            if (Mathf.Abs(delta) <= 0.01f) return false;
            Vector2 position = m_Content.anchoredPosition;
            position[axis] += delta;
            m_Content.anchoredPosition = position;
            return true;
        }

        private void Changed() => m_OnValueChanged.Invoke(normalizedPosition);

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            StopMovement();
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive() || m_Content == null) return;
            Vector2 position = m_Content.anchoredPosition;
            if (m_Horizontal) position.x += eventData.delta.x;
            if (m_Vertical) position.y += eventData.delta.y;
            m_Content.anchoredPosition = position;
            for (int axis = 0; axis < 2; axis++)
                if (Hidden(axis) > 0f) Move(Mathf.Clamp01(GetNormalizedPosition(axis)), axis);
            Changed();
        }

        public virtual void OnEndDrag(PointerEventData eventData) => _dragging = false;
    }
}
