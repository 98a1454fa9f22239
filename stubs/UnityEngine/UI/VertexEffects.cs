// Stand-in for UnityEngine.UI.BaseVertexEffect, Shadow and Outline: effects that rewrite a Graphic's vertex list.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseVertexEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyVertices(List<UIVertex> verts);
    }

    public class Shadow : BaseVertexEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        /// <summary>
        /// Unity clamps effectDistance to ±600 per axis; this stub stores any value.
        /// </summary>
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);

        // Puts a copy of verts[start..end) shifted by (x, y) and tinted with effectColor in front of the originals.
        protected void ApplyShadow(List<UIVertex> verts, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex copy = verts[i];
                verts.Add(copy);
                Vector3 p = copy.position;
                copy.position = new Vector3(p.x + x, p.y + y, p.z);
                Color32 c = effectColor;
                // Unlike Unity, the vertex alpha always scales the tint here; there is no
                // useGraphicAlpha switch.
                c.a = (byte)(c.a * verts[i].color.a / 255);
                copy.color = c;
                verts[i] = copy;
            }
        }

        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (IsActive())
                ApplyShadow(verts, 0, verts.Count, effectDistance.x, effectDistance.y);
        }
    }

    public class Outline : Shadow
    {
        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
                return;
            int count = verts.Count;
            float x = effectDistance.x;
            float y = effectDistance.y;
            ApplyShadow(verts, 0, count, x, y);
            ApplyShadow(verts, count, count * 2, x, -y);
            ApplyShadow(verts, count * 2, count * 3, -x, y);
            ApplyShadow(verts, count * 3, count * 4, -x, -y);
        }
    }
}
