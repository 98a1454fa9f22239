/*
 * Brightens every child renderer's material colour while pressed and restores it when released,
 * always working from the colours saved in Awake.
 */
using UnityEngine;

/// <summary>
/// 世界地图上玩法建筑的模型材质：按下时提亮，松开恢复
/// </summary>
public class GamePlayChanllengeMaterialController : MonoBehaviour
{
    public Color pressColor = new Color(1.3f, 1.3f, 1.3f, 1f);

    private Renderer[] renderers;
    private Color[] normalColors;

    private void Awake()
    {
        renderers = GetComponentsInChildren<Renderer>();
        normalColors = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            normalColors[i] = renderers[i].material.color;
        }
    }

    public void SetPress(bool _press)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            // Colours multiply per channel: a red of 0.5 becomes 0.65 pressed, and alpha is kept
            // by the 1.
            renderers[i].material.color = _press ? normalColors[i] * pressColor : normalColors[i];
        }
    }
}
