using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hits an effect deals, in the order its events fire; SFXEventHelper reads them by index from
/// the last effect it played.
/// </summary>
public class SFX_Event : MonoBehaviour
{
    public List<HitData> Events = new List<HitData>();
}
