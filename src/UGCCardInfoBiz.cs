/// <summary>
/// Wraps one card or global skill from the local player's UGC item, chosen by type at construction.
/// MonsterCard fills itemCard, GlobalSkill fills itemSkill, and None leaves both null.
/// </summary>
public  class UGCCardInfoBiz : CatBizBase{
	
	public enum UGCCardType{
		None = 0,
		MonsterCard         	= 1,
        GlobalSkill = 2
	};
		
	public UGCCardInfoBiz(UGCCardType _type, int _id){
		boUGCItem = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetBoUGCItem(BoUGCItemType.ME);
		
		type = _type;
		switch (_type){
		case UGCCardType.MonsterCard:
			itemCard = boUGCItem.GetCardById(_id);
			break;
		case UGCCardType.GlobalSkill:
			itemSkill = boUGCItem.GetGlobalSkillById(_id);
			break;
		}
	}
	
	private BoUGCItem boUGCItem;
		
	public UGCCardType type {get;private set;}
	public UGCItemCard itemCard {get;private set;}
	public UGCItemGlobalSkill itemSkill {get;private set;}
	
}
