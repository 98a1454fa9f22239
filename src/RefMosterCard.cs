/*
 * Monster card rows keyed by id, plus three static caches built on demand: level-1 cards, those
 * same cards grouped by monType, and the distinct cardId values across all levels. Each cache is
 * built on the first call to its getter, from a full pass over the table. After that the same
 * shared list or dictionary is returned, so later table changes are not seen and a caller's edits
 * affect every other caller. The type dictionary is built from the level-1 list, so building it
 * also builds that list.
 */
using System;
using System.Collections.Generic;

public class RefMosterCard : CatConfigDataBase<RefMosterCard>
{
	
	[PrimaryKey] public int  id;
	public int  cardId;
	public string  cardName;
	public string  cardDes;
	public string  cardIcon;
	public int  actorId;
	public int  cardLv;
	public int  cardRound;
	public int  monNum;
	public int  costId;
	public int  costNum;
	public MosterAttackType  attackType;
	public MonType  monType;
	public int  summonCardId;
	public int  summonCardCount;
	public float  growFix;
	public List<String>  speedKey;
	public int  cardCost;
    public int cardRare;
    public string monTypeKey;

	private static List<RefMosterCard> mAllCardList;//等级为1的卡牌集合
    private static Dictionary<MonType, List<RefMosterCard>> mCardTypeDict;//怪物卡牌类型对应的卡牌集合
	private static List<int> mAllCardIdList;//所有卡牌的怪id，因为有3星卡

    public string FriendIcon;
    public string EnemyIcon;


	public static RefMosterCard GetRefData(int _id)
	{
		RefMosterCard data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			// A miss is logged at normal level rather than as an error, and still yields a blank
			// row rather than null.
			CatDebugger.Log(string.Format("RefMosterCard doesn't exist key : {0}", _id));
			data = new RefMosterCard();
		}
		return data;
	}

    //获取等级为1的卡牌集合
	public static List<RefMosterCard> GetAllCardList()
	{
		if(mAllCardList == null)
		{
			BuildCardList();
		}
		return mAllCardList;
	}
    //获取卡牌类型字典
    public static Dictionary<MonType,List<RefMosterCard>> GetCardTypeDict()
    {
        if (mCardTypeDict == null)
        {
            BuildCardTypeDict();
        }
        return mCardTypeDict;
    }

	//检查是否是怪物卡牌
	public static bool IsMosterCard(int id)
	{
		RefMosterCard tempData = null;
		tempData = GetDataByKey(id);
		// A miss yields a blank row whose Key is -1, so unknown ids are reported as false.
		return tempData != null && tempData.Key == id;
	}
    //获取所有卡牌的怪物id
	public static List<int> GetAllCardId()
	{
		if(mAllCardIdList == null)
		{
			BuildAllCardId();
		}
		return mAllCardIdList;
	}

    //生成等级为1的卡牌集合
	private static void BuildCardList()
	{
		mAllCardList = new List<RefMosterCard>();
		var em = GetEnumerator();
		while(em.MoveNext())
		{
			var item = em.Current;
			if(item.cardLv == 1)
			{
				mAllCardList.Add(item);
			}
		}
	}
    //生成卡牌类型对应的怪物卡牌集合的字典
    private static void BuildCardTypeDict()
    {
        mCardTypeDict = new Dictionary<MonType, List<RefMosterCard>>();
        List<RefMosterCard> cardList = GetAllCardList();
        for (int i = 0; i < cardList.Count; i++)
        {
            RefMosterCard refData = cardList[i];
            MonType monsterType = refData.monType;
            if (!mCardTypeDict.ContainsKey(monsterType))
            {
                mCardTypeDict.Add(monsterType, new List<RefMosterCard>());                
            }
            mCardTypeDict[monsterType].Add(refData);
        }
    }
    //生成怪id的列表
	private static void BuildAllCardId()
	{
		mAllCardIdList = new List<int>();
		var em = GetEnumerator();
		while(em.MoveNext())
		{
			var item = em.Current;
			// IndexOf keeps first-seen order and drops repeats: cardId 5 at levels 1, 2 and 3
			// appears once. The check is a linear scan for each row.
			if(mAllCardIdList.IndexOf(item.cardId) == -1)
			{
				mAllCardIdList.Add(item.cardId);       
			}
		}
	}

    public static IEnumerator<RefMosterCard> GetEnumerator()
    {
        return GetEnumeratorT();
    }
}
