// 设置左侧3D英雄显示
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UniRx;

public class TeamEditHeroModelCtrl : MonoBehaviour ,IEventSystemHandler ,IDragHandler,IEndDragHandler {

    #region widget
    private GameObject mGoLeaderIcon;
    GameObject mGo;
    #endregion


    #region private
    TeamEditBiz mTeamEditBiz;
    int mIndex = -1;
    #endregion

    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();

    /// <param name="index">model 位置</param>
   public void InitCtrl(TeamEditBiz biz,int index) {
        mTeamEditBiz = biz;
        mIndex = index;
        subscribe.Add(mTeamEditBiz.mMyCaptainId.Subscribe((x) => { OnCaptainChange(x); }));
    }

    #region Unity MonoBehaviour
    public void OnDrag(PointerEventData eventData)
    {

        // The window is looked up on every drag event; if the window or the handler is missing,
        // the drag is ignored.
        TeamEditBgWin win = Singleton<UIWindowController>.Instance.GetWindow<TeamEditBgWin>("TeamEditBgWin");
        if (win == null)
            return;
        GameObject uiModelDragHandler = win.GetDragHandler(mIndex);
        if (uiModelDragHandler == null)
                return;                
        // Rotates the model holder about the vertical axis against the horizontal drag, e.g. a
        // 10-pixel drag to the right turns it by -10 degrees.
        uiModelDragHandler.transform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
    }
    // Use this for initialization
    void Awake() {
        mGoLeaderIcon = transform.Find("Img_TeamLeaderIcon").gameObject;
        mGo = gameObject;
        UIEventListener listener = UGUITool.AddMissingComponent<UIEventListener>(mGo);
        if (listener != null)
        {
            listener.onClick = OnModelSelected;
        }
    }

    private void Destory()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    #endregion

    #region public method
    private void ShowCtrl(int captainId) {
        if (mTeamEditBiz == null)
        {
            return;
        }

	    // -1 means no captain; the icon shows only when the captain is the hero in this slot.
	    if( -1 == captainId  || captainId != mTeamEditBiz.mHeroOrderList[mIndex].mInHeroId.Value)
	    {
		    mGoLeaderIcon.SetActive(false);
	    }
	    else
	    {
		    mGoLeaderIcon.SetActive(true);
	    }
    }

    private void OnCaptainChange(int captainId)
    {
        ShowCtrl(captainId);
    }
    #endregion
    #region event method
    private void OnModelSelected()
    {
        var List = mTeamEditBiz.mHeroOrderList;
        // -1 marks an empty slot, so clicking an empty model does nothing; otherwise the hero is
        // taken off the team.
        int id = List[mIndex].mInHeroId.Value;
        if (id == -1)//没有上阵
        {
            return;
        }
        mTeamEditBiz.UnSelectedHero(id);
    }
    #endregion
}
