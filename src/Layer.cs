using UnityEngine;

/// <summary>
/// The project's physics and render layers: each layer's index, its mask (1 shifted by the index)
/// and the sorting layer names the UI draws on.
/// </summary>
public static class Layer
{
    public const int Default = 0;
    public const int UILayer = 5;
    public const int PlayerLayer = 8;
    public const int MobLayer = 9;
    public const int BreakableLayer = 10;
    public const int GroundLayer = 11;
    public const int WallLayer = 12;
    public const int IngoreCollisionLayer = 13;
    public const int MapTriggerLayer = 14;
    public const int UI3DLayer = 15;
    public const int LoadingLayer = 16;
    public const int JoyStickLayer = 17;
    public const int GameGuideLayer = 18;
    public const int TeamSkillEffectLayer = 19;
    public const int LightingLayer = 20;
    public const int MainCityLayer = 21;

    public const int DefaultMask = 1 << Default;
    public const int UILayerMask = 1 << UILayer;
    public const int PlayerLayerMask = 1 << PlayerLayer;
    public const int MobLayerMask = 1 << MobLayer;
    public const int BreakableLayerMask = 1 << BreakableLayer;
    public const int GroundMask = 1 << GroundLayer;
    public const int WallLayerMask = 1 << WallLayer;
    public const int IngoreCollisionLayerMask = 1 << IngoreCollisionLayer;
    public const int MapTriggerLayerMask = 1 << MapTriggerLayer;
    public const int UI3DLayerMask = 1 << UI3DLayer;
    public const int JoyStickLayerMask = 1 << JoyStickLayer;

    // Sorting layers of canvases and particle renderers.
    public const string UILayerName = "UI";
    public const string GameGuideLayerName = "GameGuide";

    /// <summary>
    /// Puts the object on the layer; with _includeChildren every object below it too.
    /// </summary>
    public static void SetMaskLayer(GameObject _go, int _layer, bool _includeChildren = false)
    {
        if (_go == null)
        {
            return;
        }
        _go.layer = _layer;
        if (_includeChildren)
        {
            foreach (Transform child in _go.transform)
            {
                SetMaskLayer(child.gameObject, _layer, true);
            }
        }
    }
}
