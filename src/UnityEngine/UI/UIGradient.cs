/*
 * A vertex effect that colours a UI graphic with a vertical gradient, blending from bottomColor at
 * its lowest vertex toward topColor at its highest, with center moving where the blend starts.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class UIGradient : BaseVertexEffect
    {

        [SerializeField]
        private float center;

        [SerializeField]
        private Color32 topColor = Color.white;

        [SerializeField]
        private Color32 bottomColor = Color.black;

        public override void ModifyVertices(List<UIVertex> vertexList)
        {
            if (!IsActive())
                return;

            int count = vertexList.Count;
            if (count > 0)
            {
                float bottomY, topY;

                // Initialize with first vertex Y
                bottomY = vertexList[0].position.y;
                topY = vertexList[0].position.y;

                // Determine the bounding coordinates of this UI element
                for (int i = 1; i < count; i++)
                {
                    float y = vertexList[i].position.y;
                    // The else-if is enough because topY and bottomY start equal, so no y can be
                    // both above the top and below the bottom.
                    if (y > topY)
                    {
                        topY = y;
                    }
                    else if (y < bottomY)
                    {
                        bottomY = y;
                    }
                }

                float uiHeight = topY - bottomY;

                // Apply color gradient on each vertices
                for (int i = 0; i < count; i++)
                {
                    UIVertex v = vertexList[i];

                    // Example: with bottomY 0, a height of 100 and center 0.5, a vertex at y 100
                    // gets t 0.5 and a vertex at y 0 gets t -0.5. Color32.Lerp clamps t to the
                    // range 0 to 1, so the lower half stays bottomColor and the top reaches only
                    // the midpoint colour.
                    v.color = Color32.Lerp(bottomColor, topColor, ((v.position.y - (bottomY + uiHeight * center)) / uiHeight));

                    vertexList[i] = v;
                }
            }
        }
    }
}
