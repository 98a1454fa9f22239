/// <summary>
/// Tracks one current hero id and builds SkillViewInfo snapshots of that hero's icon key and
/// localized name from RefActor data. GetLastHeroSkillViewInfo and GetNextHeroSkillViewInfo first
/// move ActorId to the neighbor that HeroModule returns for -1 or +1 and keep it, so repeated calls
/// step through heroes. GetCurHeroSkillViewInfo does not move ActorId.
/// </summary>
public class HeroSkillInfoBiz : CatBizBase
{
    public int ActorId;

    public HeroSkillInfoBiz(int _actorId)
    {
        ActorId = _actorId;
    }

    public SkillViewInfo GetCurHeroSkillViewInfo()
    {
        return GetHeroSkillViewInfo(ActorId);
    }

    public SkillViewInfo GetLastHeroSkillViewInfo()
    {
        ActorId = HeroModule.BizHero.GetNeighbor(ActorId, -1);
        return GetHeroSkillViewInfo(ActorId);
    }

    public SkillViewInfo GetNextHeroSkillViewInfo()
    {
        ActorId = HeroModule.BizHero.GetNeighbor(ActorId, 1);
        return GetHeroSkillViewInfo(ActorId);
    }

    private SkillViewInfo GetHeroSkillViewInfo(int _actorId)
    {
        SkillViewInfo _skillViewInfo = null;

        _skillViewInfo = new SkillViewInfo(_actorId);

        return _skillViewInfo;
    }

    public class SkillViewInfo
    {
        public int ActorId;
        public string HeroIconKey;
        public string HeroName;

        public SkillViewInfo(int _actorId)
        {
            ActorId = _actorId;
            var _heroConfig = RefActor.GetRefData(ActorId);
            HeroIconKey = _heroConfig.HeadIcon;
            HeroName = GameMessage.GetLang(_heroConfig.Name);
        }
    }

}
