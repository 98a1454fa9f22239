/*
 * Carries what an upgrade-success display needs for one hero. This is the kind of success, a list
 * of before-and-after property values and one optional special property. GetHeroData adds the
 * hero's name, icon and levels, read from the reference table and the hero list.
 */
using UnityEngine;

public class HeroUpgradeSuccessBiz : CatBizBase
{
    private const int RANKUPPROPERTY_COUNT = 5;

    private int heroId;
    private UpgradeSuccessType successType;
    private PromoteProperty[] propertyArray;
    private PromoteProperty specialProperty;  // 目前只有阶段才有特殊属性

    /// <summary>
    /// When _specialProperty is omitted, it is the default struct, with zero before and now values.
    /// </summary>
    public HeroUpgradeSuccessBiz(int _actorId, UpgradeSuccessType _successType, PromoteProperty[] _propertyArray, PromoteProperty _specialProperty = default(PromoteProperty))
    {
        heroId = _actorId;
        SuccessType = _successType;
        propertyArray = _propertyArray;
        specialProperty = _specialProperty;
    }

    public int HeroId
    {
        get { return heroId; }
        set { heroId = value; }
    }

    public UpgradeSuccessType SuccessType
    {
        get { return successType; }
        set { successType = value; }
    }

    public PromoteProperty[] PropertyArray
    {
        get { return propertyArray; }
        set { propertyArray = value; }
    }

    public PromoteProperty SpecialProperty
    {
        get { return specialProperty; }
        set { specialProperty = value; }
    }


    public struct HeroData
    {
        public int ActorId;
        public string Name;
        public string HeadIconKey;
        public int StarLv;
        public int StarPhase;
        public int RankLevel;
        public int BreakLevel;
    }   

    /// <summary>
    /// Each flag chooses whether that level is reported as it is now or one lower, which gives the
    /// value before the upgrade. For example, with rankLevel 5 and _isLastRankLevel true, RankLevel
    /// is 4. Name is passed through the language lookup using the actor's reference row.
    /// </summary>
    public HeroData GetHeroData(bool _isLastRankLevel, bool _isLastStarLv, bool _isLastStarPhase, bool _isLastBreakLevel)
    {
        HeroData _data;
        RefActor _actor = RefActor.GetRefData(heroId);
        HeroModule.BoHeroInfoStruct _heroInfo = HeroModule.BizHero.GetBoHeroStructInList(heroId);
        _data.ActorId = heroId;
        _data.Name = GameMessage.GetLang(_actor.Name);
        _data.HeadIconKey = _actor.HeadIcon;
        _data.RankLevel = _isLastRankLevel ? _heroInfo.rankLevel - 1 : _heroInfo.rankLevel;
        _data.StarLv = _isLastStarLv ? _heroInfo.starLevel - 1 : _heroInfo.starLevel;
        _data.StarPhase = _isLastStarPhase ? _heroInfo.phase - 1 : _heroInfo.phase;
        _data.BreakLevel = _isLastBreakLevel ? _heroInfo.breakLevel - 1 : _heroInfo.breakLevel;

        return _data;
    }

    /// <summary>
    /// One property's value before and after a promotion, tagged with its property type.
    /// </summary>
    public struct PromoteProperty
    {
        public ActorPropertyType Type;
        public float ValueBefore;
        public float ValueNow;
    }
}
