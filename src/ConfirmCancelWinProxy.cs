/*
 * Singleton front for four prompt windows. Each property returns its cached window; if none is
 * cached, it looks for an open one through UIWindowController, and failing that opens the window
 * and caches the result. The Show methods go through these properties, so the first call creates a
 * window and later calls reuse it. Each Show method forwards its arguments unchanged to that
 * window's own ShowMessageBox.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ConfirmCancelWinProxy : Singleton<ConfirmCancelWinProxy>
{
    private ConfirmCancelWin mainWin;
    public ConfirmCancelWin MainWin
    {
        get
        {
            // Both lookup steps run again on every access while the field is null, so a failed
            // open is retried the next time.
            if (mainWin == null)
            {
                mainWin = UIWindowController.Instance.GetWindow<ConfirmCancelWin>("ConfirmCancelWin");
                if (mainWin == null)
                {
                    // The as cast yields null if the opened window is not a ConfirmCancelWin,
                    // which leaves the field null for the next access to retry.
                    mainWin = UIWindowController.Instance.OpenWindowSync("ConfirmCancelWin", null) as ConfirmCancelWin;
                }
            }
            return mainWin;
        }
    }

    private CostConfirmCancelWin m_CostConfirmCancelWin;
    public CostConfirmCancelWin costConfirmCancelWin
    {
        get
        {
            if (m_CostConfirmCancelWin == null)
            {
                m_CostConfirmCancelWin = UIWindowController.Instance.GetWindow<CostConfirmCancelWin>("CostConfirmCancelWin");
                if (m_CostConfirmCancelWin == null)
                {
                    m_CostConfirmCancelWin = UIWindowController.Instance.OpenWindowSync("CostConfirmCancelWin", null) as CostConfirmCancelWin;
                }
            }
            return m_CostConfirmCancelWin;
        }
    }

    private NetConfirmCancelWin mNetConfirmCancelWin;
    public NetConfirmCancelWin MNetConfirmCancelWin
    {
        get
        {
            if (mNetConfirmCancelWin == null)
            {
                mNetConfirmCancelWin = UIWindowController.Instance.GetWindow<NetConfirmCancelWin>("NetConfirmCancelWin");
                if (mNetConfirmCancelWin == null)
                {
                    mNetConfirmCancelWin = UIWindowController.Instance.OpenWindowSync("NetConfirmCancelWin", null) as NetConfirmCancelWin;
                }
            }
            return mNetConfirmCancelWin;
        }
    }

    private DownloadPromptWin mDownloadPromptWin;
    public DownloadPromptWin MDownloadPromptWin
    {
        get
        {
            if (mDownloadPromptWin == null)
            {
                mDownloadPromptWin = UIWindowController.Instance.GetWindow<DownloadPromptWin>("DownloadPromptWin");
                if (mDownloadPromptWin == null)
                {
                    // Unlike the other three, this window is opened through OpenWindowFromLoading
                    // rather than OpenWindowSync.
                    mDownloadPromptWin = UIWindowController.Instance.OpenWindowFromLoading("DownloadPromptWin", null) as DownloadPromptWin;
                }
            }
            return mDownloadPromptWin;
        }
    }

    #region 外部接口

    /// <summary>
    /// 显示询问框
    /// </summary>
    /// <param name="_content">询问的内容</param>
    /// <param name="_ensure">确认按钮文字</param>
    /// <param name="_cancel">取消按钮文字</param>
    /// <param name="_ensureEvent">确认按钮的回调</param>
    /// <param name="_cancelEvent">取消按钮的回调</param>
    public void ShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "", bool isPurchase = false)
    {
        // Reading MainWin may open the window before its ShowMessageBox is called.
        MainWin.ShowMessageBox(_content, _ensure, _cancel, _ensureEvent, _cancelEvent, title, isPurchase);
    }

    /// <summary>
    /// 显示询问框
    /// </summary>
    /// <param name="_content">询问的内容</param>
    /// <param name="_cancelCallBack">取消按钮的回调</param>
    /// <param name="_ensureCallBack">确认按钮的回调</param>
    /// <param name="_costId">消耗的ID列表</param>
    /// <param name="_costNum">消耗数量列表</param>
    public void ShowCostMessageBox(string _content, Action _cancelCallBack, Action _ensureCallBack, List<int> _costId, List<int> _costNum)
    {
        // Callback order here is cancel first, then ensure, matching
        // CostConfirmCancelWin.ShowMessageBox; swapping them would bind each callback to the other
        // button.
        costConfirmCancelWin.ShowMessageBox(_content, _cancelCallBack, _ensureCallBack, _costId, _costNum);
    }
    #region 显示网络询问框
    /// <summary>
    /// 显示网络询问框
    /// </summary>
    /// <param name="_content">询问的内容</param>
    /// <param name="_ensure">确认按钮文字</param>
    /// <param name="_cancel">取消按钮文字</param>
    /// <param name="_ensureEvent">确认按钮的回调</param>
    /// <param name="_cancelEvent">取消按钮的回调</param>
    public void NetShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "")
    {
        // The network prompt takes no purchase flag, so it has no purchase sound choice.
        MNetConfirmCancelWin.ShowMessageBox(_content, _ensure, _cancel, _ensureEvent, _cancelEvent, title);
    }
    #endregion
    #region 显示下载资源询问框
    /// <summary>
    /// 显示下载资源询问框
    /// </summary>
    public void DownloadShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "")
    {
        MDownloadPromptWin.ShowMessageBox(_content, _ensure, _cancel, _ensureEvent, _cancelEvent, title);
    }
    #endregion
    #endregion
}
