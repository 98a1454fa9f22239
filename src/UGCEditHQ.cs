/// <summary>
/// 编辑场景中的防守方总部，只做展示，不可拆除。
/// </summary>
public class UGCEditHQ : UGCBuilding
{
    /// <summary>
    /// Without a ugcBuilding the whole object is destroyed; otherwise only this component is
    /// removed.
    /// </summary>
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
