/// <summary>
/// Two public Vector3 values plus an animation hash and a normalized time.
/// </summary>
public struct SyncStruct
{
    public UnityEngine.Vector3 position;
    public UnityEngine.Vector3 direction;
    public int animation_name_hash;
    public float animation_normalize_time;
}
