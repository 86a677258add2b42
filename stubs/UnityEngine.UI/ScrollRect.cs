// Stand-in for Unity's UnityEngine.UI.ScrollRect: content moved by drags and kept inside the scroll rect; a drag reports the normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// OnDrag ignores the pointer and only clamps the content into view, whereas Unity's ScrollRect
    /// moves content with the drag and raises onValueChanged whenever its position changes, not
    /// only on drags.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private bool _dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        // The content is a child of this object; 0 shows its left/bottom edge, 1 its right/top edge.
        private Rect ViewRect => ((RectTransform)transform).rect;
        private float ContentMin(int axis) => ((Vector2)m_Content.localPosition)[axis] + m_Content.rect.min[axis];
        private float Hidden(int axis) => m_Content.rect.size[axis] - ViewRect.size[axis];

        private float GetNormalizedPosition(int axis)
        {
            float hidden = Hidden(axis), viewMin = ViewRect.min[axis];
            if (hidden <= 0f) return viewMin > ContentMin(axis) ? 1f : 0f;
            return (viewMin - ContentMin(axis)) / hidden;
        }

        private void Move(float value, int axis)
        {
            Vector2 position = m_Content.anchoredPosition;
            position[axis] += ViewRect.min[axis] - value * Hidden(axis) - ContentMin(axis);
            m_Content.anchoredPosition = position;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (IsActive()) _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive() || m_Content == null) return;
            for (int axis = 0; axis < 2; axis++)
                if (Hidden(axis) > 0f) Move(Mathf.Clamp01(GetNormalizedPosition(axis)), axis);
            onValueChanged.Invoke(new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1)));
        }

        public virtual void OnEndDrag(PointerEventData eventData) => _dragging = false;
    }
}
