/// <summary>
/// 编辑场景中的兵营，只做展示，不可拆除。
/// </summary>
public class UGCEditBarrack : UGCBuilding
{
    public override void Recycle()
    {
        if (ugcBuilding == null)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }
}
