/*
 * Sets a user-centre button's label and click handler. A click passes the stored index to
 * ThirdPlatformManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用户中心的一个服务按钮：点击后交给平台处理对应序号的服务
/// </summary>
public class UserCenterItem : MonoBehaviour
{
    private int index;

    public void init(int _index, string _name)
    {
        index = _index;
        // Takes the first Text found on this object or its children.
        Text txtName = GetComponentInChildren<Text>();
        if (txtName != null)
        {
            txtName.text = _name;
        }
        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            // Removing old listeners first means re-initialising keeps one handler, which uses the
            // latest index.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(OnClick);
        }
    }

    private void OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.processSDKUserCenterForIndex(index);
    }
}
