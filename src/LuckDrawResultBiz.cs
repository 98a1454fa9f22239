/*
 * Holds one finished draw's results for the result window and lets the player repeat the same kind
 * of draw. Repeats go through the shared LuckDrawBiz, always as paid draws of the original size.
 * The result window closes only when the request was actually sent.
 */
using System.Collections.Generic;

public class LuckDrawResultBiz : CatBizBase
{
    LuckDrawBiz luckDrawBiz;

    /// <summary>
    /// 构造方法。
    /// </summary>
    /// <param name="_isGold">是否金币抽卡。</param>
    /// <param name="_isTens">是否是10连抽。</param>
    /// <param name="_resultList">抽卡结果。</param>
    public LuckDrawResultBiz(LuckDrawBiz _luckDrawBiz, bool _isGold, bool _isTens, List<LuckDrawResultInfo> _resultList)
    {
        IsTens = _isTens;
        IsGold = _isGold;
        luckDrawBiz = _luckDrawBiz;
        LuckDrawResultInfoSet = _resultList;
        // A snapshot of the diamond single-draw total at construction; later draws don't update
        // it.
        diamondLuckDrawTimesCount = _luckDrawBiz.diaOnceLuckDrawTotal.Value;

    }

    /// <summary>
    ///  判断是否10连抽奖
    /// </summary>
    public bool IsTens { get; private set; }

    /// <summary>
    /// 判断是否金币抽奖
    /// </summary>
    public bool IsGold { get; private set; }

    /// <summary>
    /// 钻石抽卡总和
    /// </summary>
    public int diamondLuckDrawTimesCount { get; set; }

    public List<LuckDrawResultInfo> LuckDrawResultInfoSet = new List<LuckDrawResultInfo>();

    /// <summary>
    /// 再次金币抽卡。
    /// </summary>
    public bool AgainGoldLuckDraw()
    {
        bool isMeetCondition = false;

        if (IsTens)
        {
            // If gold is short or a request is pending, GoldLuckDraw returns false and the window
            // stays open; a shortage also shows the purchase tip.
            isMeetCondition = luckDrawBiz.GoldLuckDraw(10, false);
        }
        else
        {
            isMeetCondition = luckDrawBiz.GoldLuckDraw(1, false);
        }

        if (isMeetCondition)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("LuckDrawResultWin", true);
        }

        return isMeetCondition;
    }
    /// <summary>
    /// 再次钻石抽卡。
    /// </summary>
    public bool AgainDiaLuckDraw()
    {
        bool isMeetCondition = false;

        if (IsTens)
        {
            isMeetCondition = luckDrawBiz.DiamondLuckDraw(10, false);
        }
        else
        {
            isMeetCondition = luckDrawBiz.DiamondLuckDraw(1, false);
        }

        if (isMeetCondition)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("LuckDrawResultWin", true);
        }

        return isMeetCondition;
    }
}
