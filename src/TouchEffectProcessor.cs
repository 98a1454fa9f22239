/*
 * Plays a screen-touch effect at each left mouse press, except while the game scene is the
 * dungeon.
 */
using UnityEngine;

/// <summary>
/// Plays a touch effect where the screen is tapped.
/// </summary>
public class TouchEffectProcessor : SingletonMonoBehaviour<TouchEffectProcessor> {

    void Update()
    {
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            ProcessTouchEffect();
        }
    }

    #region private function
    void ProcessTouchEffect()
    {
        var point = SingletonMonoBehaviour<UIRootOverLay>.Instance.mCamera.ScreenToWorldPoint(Input.mousePosition);

        // Only x and y come from the camera conversion; z is set to the netMessageCanvas depth so
        // the effect sits on that canvas plane.
        point = new Vector3(point.x, point.y, SingletonMonoBehaviour<UIRootOverLay>.Instance.netMessageCanvas.transform.position.z);

        Singleton<SFXPlay>.Instance.PlayOverLayEffect(point, "E_UI_ScreenTouch_1");
    }
    #endregion
}
