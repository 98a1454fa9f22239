/*
 * Shows a list of localized rule lines chosen by the static ruleId, with a close button and
 * escape-key handling. OnInitGUI caches ten row objects once, and each OnPreOpen fills them from
 * the RefRule row for the current ruleId, so callers set ruleId before opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralRuleDescriptionWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Close;

    private RefRule refdata;
    
    private GameObject[] Go_RuleList = new GameObject[10];

    /// <summary>
    /// Read on every open and not reset here, so it keeps the last value set; it starts as 101.
    /// </summary>
    public static int ruleId = 101;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_Close = UGUITool.GetChildControl<Button>(this.gameObject, "Go_RuleDescription/Btn_Close");

        for (int i = 0; i < this.Go_RuleList.Length; i++)
        {
            this.Go_RuleList[i] = transform.Find(string.Format("Go_RuleDescription/Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RuleList/Go_Rule{0}", i + 1)).gameObject;
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        refdata = RefRule.GetRefData(ruleId);
        // If the RefRule row is missing, the rows keep their state from the previous open.
        if (refdata != null)
        {
            for (int i = 0; i < this.Go_RuleList.Length; i++)
            {
                // Rows past the key count are hidden; keys beyond the tenth have no row and are
                // not shown.
                if (i < refdata.RuleKey.Count)
                {
                    this.Go_RuleList[i].SetActive(true);
                    UGUITool.GetChildControl<Text>(Go_RuleList[i], "Txt_Rule").text = GameMessage.GetLang(refdata.RuleKey[i]);
                }
                else
                {
                    this.Go_RuleList[i].SetActive(false);
                }
            }
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
    }

	protected override void OnPreClose()
	{
		base.OnPreClose();

        Btn_Close.onClick.RemoveAllListeners();
	}

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        // Turns home camera input back on once the window has closed.
        HomeCameraMgr.Instance.IsAcceptOperation = true;
    }

    #region IEscapeClickHandle impl

    public bool OnEscapeClick()
    {
        // Returns true only when the window was open and is being closed, so the escape press
        // counts as handled.
        if (this.windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GeneralRuleDescriptionWin");
            return true;
        }

        return false;
    }

    #endregion

    void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GeneralRuleDescriptionWin");
    }
}
