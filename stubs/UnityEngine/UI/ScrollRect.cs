// Stand-in for the Unity engine's UI: ScrollRect moves its content by drag deltas and reports the
// normalized position (no inertia, elasticity or layout).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        private bool m_Dragging;

        // 0..1 on each axis, as in Unity: where the view stands over the content, x 0 at the left, y 0 at
        // the bottom. The view is content's parent rect (the viewport).
        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null) return Vector2.zero;
                RectTransform view = content.parent as RectTransform ?? GetComponent<RectTransform>();
                Rect vr = view.rect, cr = content.rect;
                Vector3 p = content.localPosition, s = content.localScale;
                return new Vector2(Normalized(vr.x, vr.width, p.x + cr.x * s.x, cr.width * s.x),
                                   Normalized(vr.y, vr.height, p.y + cr.y * s.y, cr.height * s.y));
            }
        }

        private static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize)
        {
            float hidden = contentSize - viewSize;
            if (hidden <= 0) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = IsActive();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null || eventData.delta == Vector2.zero) return;
            content.anchoredPosition += eventData.delta;
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data) { }

        // No inertia is simulated, so there is no movement to stop.
        public virtual void StopMovement() { }
    }
}
