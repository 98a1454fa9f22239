using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill's hits, in the order its animation events fire them.
/// </summary>
public class HitEvent : ScriptableObject
{
    public int SkillId;
    public List<HitData> HitDataList = new List<HitData>();
    /// <summary>
    /// The HitDataList index of each hit the server numbers.
    /// </summary>
    public List<int> AllHitEventList = new List<int>();
    public bool IgnoreUnitCollisions;
    public bool IsIgnoreWindWall;
}
