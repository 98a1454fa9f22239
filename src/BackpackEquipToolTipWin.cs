/*
 * Binds an EquipInfoGroup to the Go_Main child once the GUI is built, then redraws it with every
 * value CurShowEquip emits; the binding has to come first, because the subscription's callback
 * draws into that group.
 */
using UniRx;

/// <summary>
/// 背包装备信息界面：背包中点选装备时打开，显示ItemManager.CurShowEquip，所选装备改变时刷新
/// </summary>
public class BackpackEquipToolTipWin : UIBaseWindow
{
    //信息模块
    EquipInfoGroup equipInfo = new EquipInfoGroup();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        equipInfo.OnInitGUI(transform.Find("Go_Main").gameObject);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x => equipInfo.OnShowEquipment(x)));
    }
}
