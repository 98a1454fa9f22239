/*
 * While open, blocks UI input by shutting the UI camera and the raycasters of the 2D and 3D UI
 * roots; closing reopens them in reverse order.
 */
using UnityEngine;

public class UGCMaskWin : UIBaseWindow
{
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        //挡住所有的event事件
        CameraManager.ShutUICamera();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        SingletonMonoBehaviour<UIRootThreeD>.Instance.ShutUpRaycaster();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        SingletonMonoBehaviour<UIRootThreeD>.Instance.OpenRaycaster();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        CameraManager.OpenUICamera();
    }
}
