/*
 * Fills a scroll list with one service button per user-center entry from the third-party platform.
 * It does this once, during GUI setup; the other lifecycle overrides only call their base.
 */
using UnityEngine;

using UnityEngine.UI;

public class UserCenterWin : UIBaseWindow 
{
	#region Variable

    GameObject Go_List;
    #endregion

    #region Init

    #region GUI
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_List = transform.Find("Go_ServiceList/Go_ScrollRect/Go_List").gameObject;
        string res = "GO_Btn_Service";
        // Entries are split on the ";_;_;" separator. For each index up to the SDK's reported
        // count, a prefab is instantiated, moved under Go_List and given a UserCenterItem holding
        // that index and entry.
        string[] strs = System.Text.RegularExpressions.Regex.Split(ThirdPlatformManager.sdkUserConterList, ";_;_;"); 
        for (int i = 0; i < Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount(); i++)
        {
            // Stops building once the SDK count exceeds the number of split entries.
            if (strs.Length <= i)
                return;
            GameObject btnSercureObj = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate(res);
            UGUITool.SwitchParent(Go_List.transform, btnSercureObj.transform);

            UserCenterItem userCenterItem = UGUITool.AddMissingComponent<UserCenterItem>(btnSercureObj);
            userCenterItem.init(i, strs[i]);
        }
    }
    #endregion

    #region PreOpen
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    #endregion

    #region AfterOpen
    protected override void OnAfterOpen() 
    {
        base.OnAfterOpen();
    }
    #endregion

    #region AddSubscribe
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }
    #endregion

    #region PreClose
    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
    #endregion

    #endregion
}
