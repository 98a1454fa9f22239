using UnityEngine;

/// <summary>
/// The UGC scene's tile data asset, loaded from the levels bundle as "UGCSceneMiscTileInfo".
/// </summary>
public class UGCSceneMiscTileData : ScriptableObject
{
}
