// Stand-in for UnityEngine.UI.Image: a sprite shown on the UI, with its fill settings; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        // The sprite shown: the override when one is set, else sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set
            {
                if (m_OverrideSprite == value)
                    return;
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        public Type type { get; set; } = Type.Simple;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float next = Mathf.Clamp01(value);
                if (m_FillAmount == next)
                    return;
                m_FillAmount = next;
                SetVerticesDirty();
            }
        }

        // Sizes the rect to the shown sprite's pixel size, one pixel to one unit.
        public virtual void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            RectTransform rt = rectTransform;
            if (shown == null || rt == null)
                return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = shown.rect.size;
            SetAllDirty();
        }
    }
}
