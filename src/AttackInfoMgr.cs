/// <summary>
/// Singleton that lends out AttackInfo objects from a pool of 32, or from a pool re-initialized by
/// InitPool, and clears each one in Despawn before it goes back for reuse.
/// </summary>
public class AttackInfoMgr : Singleton<AttackInfoMgr>
{
    public exPool<AttackInfo> attackInfoPool = new exPool<AttackInfo>();

    public AttackInfoMgr()
    {
        attackInfoPool.Init(32);
    }

    public void InitPool(int _size)
    {
        attackInfoPool.Init(_size);
    }

    public AttackInfo SpawnAttackInfo()
    {
        return attackInfoPool.Request(true);
    }

    public void Despawn(AttackInfo _attackInfo)
    {
        _attackInfo.Clear();
        attackInfoPool.Return(_attackInfo);
    }

}
