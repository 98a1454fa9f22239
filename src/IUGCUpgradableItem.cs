/// <summary>
/// UGC可升级物件
/// </summary>
public interface IUGCUpgradableItem
{
    /// <summary>
    /// Call CanUpgrade before Upgrade, which does no check of its own in this contract.
    /// </summary>
    bool CanUpgrade();
    void Upgrade();
}
