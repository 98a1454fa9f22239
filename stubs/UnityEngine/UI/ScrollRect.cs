// Stand-in for UnityEngine.UI.ScrollRect: drags move the content inside the view, and the normalized position follows.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStartLocalCursor;
        private Vector2 m_ContentStartPosition;
        private bool m_Dragging;
        // Min and max of the view and of the content, in the view's local space.
        private Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;

        /// <summary>
        /// Always this object's own RectTransform, because the stub has no viewport field; Unity
        /// uses the viewport when one is set and falls back to this transform.
        /// </summary>
        protected RectTransform viewRect { get { return (RectTransform)transform; } }

        private void UpdateBounds()
        {
            Rect view = viewRect.rect;
            m_ViewMin = view.min;
            m_ViewMax = view.max;
            if (content == null)
            {
                m_ContentMin = m_ViewMin;
                m_ContentMax = m_ViewMax;
                return;
            }
            Vector3[] corners = new Vector3[4];
            content.GetWorldCorners(corners);
            m_ContentMin = new Vector2(float.MaxValue, float.MaxValue);
            m_ContentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 corner in corners)
            {
                Vector3 p = viewRect.InverseTransformPoint(corner);
                m_ContentMin = new Vector2(Mathf.Min(m_ContentMin.x, p.x), Mathf.Min(m_ContentMin.y, p.y));
                m_ContentMax = new Vector2(Mathf.Max(m_ContentMax.x, p.x), Mathf.Max(m_ContentMax.y, p.y));
            }
            // A content smaller than the view counts as view-sized, grown around its pivot.
            for (int axis = 0; axis < 2; axis++)
            {
                float diff = (m_ViewMax[axis] - m_ViewMin[axis]) - (m_ContentMax[axis] - m_ContentMin[axis]);
                if (diff > 0f)
                {
                    m_ContentMin[axis] -= diff * content.pivot[axis];
                    m_ContentMax[axis] += diff * (1f - content.pivot[axis]);
                }
            }
        }

        private float GetNormalized(int axis)
        {
            UpdateBounds();
            float contentSize = m_ContentMax[axis] - m_ContentMin[axis];
            float viewSize = m_ViewMax[axis] - m_ViewMin[axis];
            if (contentSize <= viewSize)
                return m_ViewMin[axis] > m_ContentMin[axis] ? 1f : 0f;
            return (m_ViewMin[axis] - m_ContentMin[axis]) / (contentSize - viewSize);
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null)
                return;
            UpdateBounds();
            float hidden = (m_ContentMax[axis] - m_ContentMin[axis]) - (m_ViewMax[axis] - m_ViewMin[axis]);
            float contentMin = m_ViewMin[axis] - value * hidden;
            Vector3 local = content.localPosition;
            float next = local[axis] + contentMin - m_ContentMin[axis];
            if (Mathf.Abs(local[axis] - next) > 0.01f)
            {
                local[axis] = next;
                content.localPosition = local;
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        // How far the content must move to lie back inside the view along each scrolled axis.
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted)
                return offset;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical)
                    continue;
                float min = m_ContentMin[axis] + delta[axis];
                float max = m_ContentMax[axis] + delta[axis];
                if (min > m_ViewMin[axis])
                    offset[axis] = m_ViewMin[axis] - min;
                else if (max < m_ViewMax[axis])
                    offset[axis] = m_ViewMax[axis] - max;
            }
            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal)
                position.x = content.anchoredPosition.x;
            if (!vertical)
                position.y = content.anchoredPosition.y;
            if (position == content.anchoredPosition)
                return;
            content.anchoredPosition = position;
            UpdateBounds();
            // Here onValueChanged fires on every move, and SetNormalized fires it too; Unity fires
            // it from LateUpdate at most once a frame, when the bounds or content position have
            // changed.
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
                return;
            UpdateBounds();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
                return;
            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - content.anchoredPosition);
            // Unity adds the offset for Elastic as well and only then subtracts RubberDelta; here
            // Elastic skips that step, so an over-pulled content lands in a different place.
            if (movementType == MovementType.Clamped)
                position += offset;
            else if (movementType == MovementType.Elastic)
            {
                // Past the edge the content follows the pointer less and less, like a rubber band.
                for (int axis = 0; axis < 2; axis++)
                {
                    if (offset[axis] != 0f)
                        position[axis] = position[axis] - RubberDelta(offset[axis], m_ViewMax[axis] - m_ViewMin[axis]);
                }
            }
            SetContentAnchoredPosition(position);
        }

        // An elastic content that was pulled past an edge settles back inside the view at once.
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            m_Dragging = false;
            if (content == null || movementType != MovementType.Elastic)
                return;
            UpdateBounds();
            // Unity eases the content back over later frames, with elasticity and keeping inertia
            // after the drag; here there is no inertia and the whole offset is applied in one
            // step.
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (offset != Vector2.zero)
                SetContentAnchoredPosition(content.anchoredPosition + offset);
        }
    }
}
