/*
 * Drives training for whichever hero is current. It checks the cost in train food and currency for
 * the chosen train type and count, asks the server to roll a result, and holds that result as
 * unsaved until the player confirms it. On confirmation the result is added to the hero's
 * accumulated training. The current result, the unsaved flag and the two pending callbacks are
 * shared state, and RequestTrainResult must succeed before AffirmTrainValue, because saving adds
 * currentHeroTrainResult. IsServerInquiring is true while either request is waiting, and a
 * subscription to the current hero id restores or clears the unsaved result on every hero change.
 */
using UniRx;
using System;

public class HeroTrainBiz : CatBizBase
{
    /// <summary>
    /// Latest server-rolled result. It is a struct, so Reset zeroes this field in place.
    /// </summary>
    private HeroTrainResultData currentHeroTrainResult;
    /// <summary>
    /// Handle returned by SubscribeCurrentHeroId. It is released only by DisposeSubscribe.
    /// </summary>
    private IDisposable subscribe;

    public delegate void HeroTrainHandler();
    public event HeroTrainHandler HeroChangeEvent;

    /// <summary>
    /// True from a successful roll until it is saved, and also after a hero change finds a stored
    /// temp string for the new hero.
    /// </summary>
    private bool hasUnSaveTrainResult;
    private HeroTrainType trainType;
    /// <summary>
    /// Multiplies every cost checked in RequestTrainResult and is sent to the server as a byte.
    /// </summary>
    private int trainTimes = 1;

    /// <summary>
    /// Set by RequestTrainResult and called at most once, on a successful reply, after which it is
    /// cleared.
    /// </summary>
    private Action<HeroTrainResultData> trainResultWinCallBack;
    private Action<HeroTrainResultData, HeroTrainResultData> affirmTrainValueCallBack;

    public HeroTrainResultData CurrentHeroTrainResult { get { return currentHeroTrainResult; } }
    public bool HasUnSaveTrainResult { get { return hasUnSaveTrainResult; } set { hasUnSaveTrainResult = value; } }
    public HeroTrainType TrainType { get { return trainType; } set { trainType = value; } }
    // 进行的次数
    public int TrainTimes { get { return trainTimes; } set { trainTimes = value; } }
    // 是否正在等待服务器响应
    public ReactiveProperty<bool> IsServerInquiring { get; private set; }

    public HeroTrainBiz()
    {
        trainType = HeroTrainType.Normal;
        hasUnSaveTrainResult = false;
        IsServerInquiring = new ReactiveProperty<bool>(false);
        subscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnHeroChange);
    }

    public void DisposeSubscribe()
    {
        if (subscribe != null)
        {
            subscribe.Dispose();
        }
    }

    /// <summary>
    /// 根据英雄等级查询HeroTrain表以获取培养静态值
    /// </summary>
    public RefHeroTrain QueryTrainStaticData()
    {
        RefHeroTrain _heroTrainStaticData = null;
        int _actorId;
        _actorId = HeroModule.BizHero.GetCurrentHero();
        HeroModule.BoHero _heroInfoStruct = HeroModule.BizHero.GetBoHero(_actorId);
        int _heroLevel = _heroInfoStruct.level.Value;
        _heroTrainStaticData = RefHeroTrain.GetDataByActorLevel(_heroLevel);
        return _heroTrainStaticData;
    }

    /// <summary>
    /// 根据英雄Id查询英雄培养表以获取总计培养值
    /// </summary>
    public HeroTrainResultData QueryTrainAccumulativeData()
    {
        HeroTrainResultData _accluData;
        int _actorId = HeroModule.BizHero.GetCurrentHero();
        _accluData = HeroModule.BizHero.GetHeroTrainData(_actorId);
        return _accluData;
    }

    /// <summary>
    /// Checks that the held items and currency cover trainTimes rolls of the current train type. On
    /// a shortfall it shows a tip naming the missing item and returns without contacting the
    /// server. For example, with Advanced, trainTimes 10 and SeniorRageCost {5, 200}, it needs at
    /// least 50 train food and at least 2000 of the second currency.
    /// </summary>
    public void RequestTrainResult(Action<HeroTrainResultData> _callBack)
    {
        int _actorId = HeroModule.BizHero.GetCurrentHero();
        HeroModule.BoHero _heroInfoStruct = HeroModule.BizHero.GetBoHero(_actorId);
        RefHeroTrain _trainTable = RefHeroTrain.GetDataByActorLevel(_heroInfoStruct.level.Value);
        RefUniformItem _uniformItemTable = null;
        switch (trainType)
        {
            case HeroTrainType.Normal:
                {
                    // Cost index 0 is always compared with the count of train-food items, whatever
                    // item id index 0 names. That id is only used for the name shown in the tip.
                    _uniformItemTable = RefUniformItem.GetRefdata(_trainTable.NormalRageId[0]);
                    if (Singleton<ItemManager>.Instance.GetItemNum(ItemType.IT_TRAIN_FOOD) < trainTimes * _trainTable.NormalRageCost[0])
                    {
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CurrencyNotEnough"), GameMessage.GetLang(_uniformItemTable.Name)));
                        return;
                    }
                    break;
                }
            case HeroTrainType.Advanced:
                {
                    _uniformItemTable = RefUniformItem.GetRefdata(_trainTable.SeniorRageId[0]);
                    if (Singleton<ItemManager>.Instance.GetItemNum(ItemType.IT_TRAIN_FOOD) < trainTimes * _trainTable.SeniorRageCost[0])
                    {
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CurrencyNotEnough"), GameMessage.GetLang(_uniformItemTable.Name)));
                        return;
                    }

                    // Index 1 is compared with the currency whose type comes from the second
                    // item's table row.
                    _uniformItemTable = RefUniformItem.GetRefdata(_trainTable.SeniorRageId[1]);
                    if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(_uniformItemTable.ItemType) < trainTimes * _trainTable.SeniorRageCost[1])
                    {
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CurrencyNotEnough"), GameMessage.GetLang(_uniformItemTable.Name)));
                        return;
                    }
                    break;
                }
            case HeroTrainType.Extreme:
                {

                    _uniformItemTable = RefUniformItem.GetRefdata(_trainTable.PrimeRageid[0]);
                    if (Singleton<ItemManager>.Instance.GetItemNum(ItemType.IT_TRAIN_FOOD) < trainTimes * _trainTable.PrimeRageCost[0])
                    {
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CurrencyNotEnough"), GameMessage.GetLang(_uniformItemTable.Name)));
                        return;
                    }

                    _uniformItemTable = RefUniformItem.GetRefdata(_trainTable.PrimeRageid[1]);
                    if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(_uniformItemTable.ItemType) < trainTimes * _trainTable.PrimeRageCost[1])
                    {
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CurrencyNotEnough"), GameMessage.GetLang(_uniformItemTable.Name)));
                        return;
                    }
                    break;
                }
        }
        // The callback is stored before the request is sent, so that OnReceiveTrainResult can find
        // it.
        trainResultWinCallBack = _callBack;
        IsServerInquiring.Value = true;

        HeroModule.BizHero.HeroTrainRefresh(_actorId, (byte)trainTimes, (byte)trainType, OnReceiveTrainResult);
    }

    /// <summary>
    /// On success, parses the comma-separated attribute string and marks the result unsaved. It
    /// also stores the raw string on the hero so OnHeroChange can restore it later, and fires the
    /// pending callback once. On failure only the inquiring flag drops, and the stored callback
    /// stays in place.
    /// </summary>
    private void OnReceiveTrainResult(bool _isSuccessful, string _tempAttrString)
    {
        IsServerInquiring.Value = false;

        if (_isSuccessful)
        {
            currentHeroTrainResult = new HeroTrainResultData(_tempAttrString);
            hasUnSaveTrainResult = true;
            int _actorId = HeroModule.BizHero.GetCurrentHero();
            HeroModule.BizHero.SetHeroTrainTempString(_actorId, _tempAttrString);
            if (trainResultWinCallBack != null)
            {
                trainResultWinCallBack(currentHeroTrainResult);
                trainResultWinCallBack = null;
            }
        }
    }

    /// <summary>
    /// Asks the server to save the unsaved roll for the current hero. OnReceiveAffirmTrainValue
    /// applies it when the reply arrives.
    /// </summary>
    public void AffirmTrainValue(Action<HeroTrainResultData, HeroTrainResultData> _callBack)
    {
        IsServerInquiring.Value = true;
        affirmTrainValueCallBack = _callBack;

        int _actorHeroId = 0;
        _actorHeroId = HeroModule.BizHero.GetCurrentHero();
        HeroModule.BizHero.HeroTrainSave(_actorHeroId, OnReceiveAffirmTrainValue);
    }
    /// <summary>
    /// True only when all five accumulated values have reached their level limits. The first value
    /// found below its limit returns false.
    /// </summary>
    public bool IsAllCapacityFull()
    {
        RefHeroTrain _staticData = QueryTrainStaticData();
        HeroTrainResultData _accluData = QueryTrainAccumulativeData();

        if (_accluData.MaxHp < _staticData.HpLimit)
        {
            return false;
        }
        if (_accluData.PhyAtt < _staticData.PhyAtLimit)
        {
            return false;
        }
        if (_accluData.PhyDef < _staticData.PhyDfLimit)
        {
            return false;
        }
        if (_accluData.MagicAtt < _staticData.MagAtLimit)
        {
            return false;
        }
        if (_accluData.MagicDef < _staticData.MagDfLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the old accumulated data before adding the saved result, so the callback receives both
    /// the previous total and the amount just added. Because the result is a struct, the callback
    /// gets a copy taken before Reset zeroes the field. The hero's stored temp string is then
    /// emptied.
    /// </summary>
    private void OnReceiveAffirmTrainValue(bool _isSuccessful, int _actorId)
    {
        IsServerInquiring.Value = false;
        if (_isSuccessful == true)
        {
            HeroTrainResultData _heroCurrentTrain = HeroModule.BizHero.GetHeroTrainData(_actorId);
            HeroModule.BizHero.AddHeroTrainData(_actorId, currentHeroTrainResult);
            if (affirmTrainValueCallBack != null)
            {
                affirmTrainValueCallBack(_heroCurrentTrain, currentHeroTrainResult);
                affirmTrainValueCallBack = null;
            }
            hasUnSaveTrainResult = false;
            currentHeroTrainResult.Reset();
            HeroModule.BizHero.SetHeroTrainTempString(_actorId, string.Empty);
        }
    }

    /// <summary>
    /// Restores an unsaved roll from the temp string stored for the new hero, or zeroes the current
    /// result if there is none. It then raises HeroChangeEvent.
    /// </summary>
    private void OnHeroChange(int _actorId)
    {
        string _tempString = HeroModule.BizHero.GetHeroTrainTempString(_actorId);
        if (!string.IsNullOrEmpty(_tempString))
        {
            // The result is restored here and marked as unsaved for the new hero.
            currentHeroTrainResult = new HeroTrainResultData(_tempString);
            hasUnSaveTrainResult = true;
        }
        else
        {
            currentHeroTrainResult.Reset();
            hasUnSaveTrainResult = false;
        }

        if (HeroChangeEvent != null)
        {
            HeroChangeEvent();
        }
    }


    /// <summary>
    /// Static check that takes any hero id instead of the current hero. It returns false when team
    /// level is below the unlock level, when all five accumulated values have reached their limits,
    /// or when none of the three train types can be paid for once. Otherwise it returns true.
    /// </summary>
    public static bool IsHeroTrainable(int _actorId)
    {
        bool _isTrainable = true;
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(FunctionType.HeroTrain).TeamLevelNeed)
        {
            _isTrainable = false;
            return _isTrainable;
        }

        RefHeroTrain _trainStaticData = null;
        HeroModule.BoHero _heroInfoStruct = HeroModule.BizHero.GetBoHero(_actorId);
        int _heroLevel = _heroInfoStruct.level.Value;
        _trainStaticData = RefHeroTrain.GetDataByActorLevel(_heroLevel);

        HeroTrainResultData _value = HeroModule.BizHero.GetHeroTrainData(_actorId);
        if (_value.MaxHp >= _trainStaticData.HpLimit
            && _value.PhyAtt >= _trainStaticData.PhyAtLimit
            && _value.PhyDef >= _trainStaticData.PhyDfLimit
            && _value.MagicAtt >= _trainStaticData.MagAtLimit
            && _value.MagicDef >= _trainStaticData.MagDfLimit
            )
        {
            _isTrainable = false;
            return _isTrainable;
        }

        bool _isNormalTrainable = false;
        RefUniformItem _uniformItemTable = null;
        // Affordability here is checked for a single roll, without the trainTimes multiplier that
        // RequestTrainResult applies.
        _isNormalTrainable = Singleton<ItemManager>.Instance.GetItemNum(ItemType.IT_TRAIN_FOOD) >= _trainStaticData.NormalRageCost[0];

        bool _isAdvancedTrainable = false;
        _uniformItemTable = RefUniformItem.GetRefdata(_trainStaticData.SeniorRageId[1]);
        _isAdvancedTrainable = Singleton<ItemManager>.Instance.GetItemNum(ItemType.IT_TRAIN_FOOD) >= _trainStaticData.SeniorRageCost[0]
            && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(_uniformItemTable.ItemType) >= _trainStaticData.SeniorRageCost[1];

        bool _isExtremeTrainable = false;
        _uniformItemTable = RefUniformItem.GetRefdata(_trainStaticData.PrimeRageid[1]);
        _isExtremeTrainable = Singleton<ItemManager>.Instance.GetItemNum(ItemType.IT_TRAIN_FOOD) >= _trainStaticData.PrimeRageCost[0]
            && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(_uniformItemTable.ItemType) >= _trainStaticData.PrimeRageCost[1];

        if (_isNormalTrainable == false && _isAdvancedTrainable == false && _isExtremeTrainable == false)
        {
            _isTrainable = false;
            return _isTrainable;
        }

        return _isTrainable;
    }
}
