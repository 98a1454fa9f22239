/*
 * Wraps one toggle that stands for a server group. When the toggle is switched on it calls the
 * stored callback, passing the group index if the indexed form was set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//===================================================
//描    述：单个服务器组控制组件
//===================================================
public class ServerGroupTogCtrl : MonoBehaviour {
    public Toggle toggle;
    public Text txtTitle;
    private int serverGroupIndex;
    private System.Action<int> callBackIndex;
    private System.Action callBack;

    void Awake()
    {
        // The listener is added once here. RemoveToggleEvent removes it, and nothing in this class
        // adds it again.
        toggle.onValueChanged.AddListener(ExcuteEvent);    
    }

    public void SetToggleGroup( ToggleGroup _group )
    {
        toggle.group = _group;
    }

    public void SetGroupIndex( int _groupIndex )
    {
        serverGroupIndex = _groupIndex;
    }

    public void SetTitle( string _title )
    {
        txtTitle.text = _title;
    }

    public void SetToggleEvent( System.Action<int> _callBackIndex  )
    {
        // Each SetToggleEvent overload clears the other overload's callback, so at most one kind
        // of callback fires.
        callBackIndex = _callBackIndex;
        callBack = null;
    }

    public void SetToggleEvent( System.Action _callBack  )
    {
        callBack = _callBack;
        callBackIndex = null;
    }

    public void RemoveToggleEvent()
    {
        toggle.onValueChanged.RemoveAllListeners();
    }

    private void ExcuteEvent( bool _value )
    {
        // Switching off is ignored, so only the toggle becoming selected triggers a callback.
        if (_value && callBackIndex != null)
        {
            callBackIndex(serverGroupIndex);
        }

        if (_value && callBack != null)
        {
            callBack();
        }
    }
}
