/*
 * Holds the state behind the UGC battle-prepare screen for one camp, either owner or enemy, using
 * a UGCBiz and one opponent info record. Query methods page card and skill ids from UGCBiz into
 * fixed-size arrays: slot rows of four and candidate pages of six, padded with -1 or empty
 * entries. The card and skill edit commands forward changes to UGCBiz only while InEditMode is
 * true, then raise the matching event so views can refresh. RequestRob, CheckRob, RequestView and
 * RequestSaveDeployInfo start an attack, validate it, open the castle editor or save a changed
 * defense form.
 */
using UnityEngine;
using Fight;
using System.Collections.Generic;
using ccU3DEngine;

public class UGCBattlePrepareBiz : CatBizBase {
	public UGCBiz ugcBiz {get;private set;}
	public BoUGCItem itemBiz{get;private set;}
	public BoUGCItem opponentItemBiz {get;private set;}
	public UGCSceneOpponentInfo opponentInfo{get;private set;}
	public int MapId{
		get { return opponentInfo.mMapId;}
	}
	public int OpponentMapLevel {
		get { return opponentInfo.mMapLevel;}
	}
	public UGCCampAttr CampAttr {get; private set;}
	public int CupNum {get{return opponentInfo.mScore;}}
	public int CurrentCandidateCardGroup {get;private set;}
	/// <summary>
	/// Highest zero-based candidate page index, six entries per page. With 13 defense cards, (13 -
	/// 1) / 6 = 2, so pages 0 to 2 exist. With no cards, -1 / 6 truncates to 0. The enemy camp
	/// counts attack cards and attack skills together, and any other camp value gives 0.
	/// </summary>
	public int MaxCandidateCardGroup {get{
			int maxValue = 0;
			switch (CampAttr){
			case UGCCampAttr.owner:
				maxValue = (ugcBiz.GetAvaliableCardCount(UGCCardSettingMode.UGCCardSettingDef, false) - 1) / 6;
				break;
			case UGCCampAttr.enemy:
				maxValue = (ugcBiz.GetAvaliableCardCount(UGCCardSettingMode.UGCCardSettingAtk) + ugcBiz.GetAtkAvaliableSkillList().Count - 1) / 6;
				break;
			}
			return maxValue;
		}
	}
	public int FloatIsLandLevel {get;private set;}
	public int AlterNativeCardId {get;private set;}
	public int AlterNativeSkillId {get;private set;}
	public int SlideEnterCardSlotIndex {get;set;}
	public int SlideEnterSkillSlotIndex {get;set;}
	public bool InEditMode {get;set;}
	public bool ShowMinMap {get;private set;}
	public bool IsGuildeFinished {get{
			return mapModel.IsGuideFinished;
		}}
	
	private UGCMapModel mapModel;
	
	private System.Action<bool> robCallBack;
	private System.Action<bool> viewCallBack;
	
	public struct CardData{
		public int Id;
		public UGCCardInfoBiz.UGCCardType type;
		public CardData(int _id,  UGCCardInfoBiz.UGCCardType _type){
			Id = _id;
			type = _type;
		}
	}
	
	/// <summary>
	/// The four-slot, two-skill and six-candidate arrays are created once here and reused by every
	/// query.
	/// </summary>
	public UGCBattlePrepareBiz(UGCCampAttr _campAttr, bool _showMinMap, UGCBiz _ugcBiz, UGCSceneOpponentInfo _ugcOpponentInfo){
		CampAttr = _campAttr;
		ugcBiz = _ugcBiz;
		opponentInfo = _ugcOpponentInfo;
		ShowMinMap = _showMinMap;
		
		mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
		
		// Before the guide is finished, opponentItemBiz is left null, and enemy cards come from
		// the map model instead of ugcBiz.
		if(mapModel.IsGuideFinished){
			itemBiz = mapModel.GetBoUGCItem(BoUGCItemType.ME);
			opponentItemBiz = mapModel.GetBoUGCItem(BoUGCItemType.CurOpponent);
		}else{
			itemBiz = mapModel.GetBoUGCItem(BoUGCItemType.ME);
		}
		
		InEditMode = false;
		
		ownCardSet = new int[4];
		enemyCardSet = new int[4];
		globalSkillSet = new int[2];
		cardCandidateSet = new int[6];
		
		CurrentCandidateCardGroup = 0;
		
		SlideEnterCardSlotIndex = 0;
		SlideEnterSkillSlotIndex = 0;
		
		// The FloatIsland building level is read once here, and CheckRob and RequestView use this
		// value, not a fresh one.
		FloatIsLandLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).level.Value;
	}
	
	protected override void OnAfterReconnected ()
    {
    	base.OnAfterReconnected();
    }
    
	#region Query
	
	public delegate void CardEditHandler();
	public delegate void SkillEditHandler();
	
	public event CardEditHandler UpdateAlternativeCardEvent;
	public event CardEditHandler CardSwitchEvent;
	public event CardEditHandler CardRecycleEvent;
	public event CardEditHandler CardSetEvent;
	
	public event CardEditHandler CardMoveEndEvent;
	
	public event SkillEditHandler UpdateAlternativeSkillEvent;
	public event SkillEditHandler SkillSwitchEvent;
	public event SkillEditHandler SkillRecycleEvent;
	public event SkillEditHandler SkillSetEvent;
	
	public event SkillEditHandler SkillMoveEndEvent;
	
	
	private int[] ownCardSet;
	private int[] enemyCardSet;
	private int[] globalSkillSet;
	private int[] cardCandidateSet;
	
	/// <summary>
	/// Three rows of four card slots.
	/// </summary>
	private const int MaxCardCount = 12;
	/// <summary>
	/// Returns row _index, which must be 0 to 2, of the camp's in-use card ids. The list is padded
	/// with -1 up to twelve entries, so _index 1 reads entries 4 to 7. The same array instance
	/// comes back on every call, so a later call overwrites what an earlier caller holds. CampAttr
	/// must be owner or enemy, or idSet stays null.
	/// </summary>
	public int[] QueryOwnCardSet(int _index){
		List<int> idSet = null;
		switch (CampAttr){
		case UGCCampAttr.owner:
			idSet = ugcBiz.GetInUsedCardIds();
			break;
		case UGCCampAttr.enemy:
			idSet = ugcBiz.GetAtkInUsedCardIds();
			break;
		}
		
		int idCount = idSet.Count;
		if (idCount < MaxCardCount){
			for (int i = idCount;i < MaxCardCount;i ++){
				idSet.Add(-1);
			}
		}
		
		for (int i = 0;i < ownCardSet.Length;i ++){
			ownCardSet[i] = idSet[_index * 4 + i];
		}
		
		return ownCardSet;
	}
	
	/// <summary>
	/// Fills both skill slots from the first two attack in-use skills, using -1 for a missing one.
	/// The returned array is shared between calls.
	/// </summary>
	public int[] QueryGlobalSkillSet(){
		List<int> skillIdSet = ugcBiz.GetAtkInUsedSkillList();
		for (int i = 0;i < globalSkillSet.Length;i ++){
			if (i < skillIdSet.Count){
				globalSkillSet[i] = skillIdSet[i];
			}else {
				globalSkillSet[i] = -1;
			}
		}
		return globalSkillSet;
	}
	
	public int[] QueryEnemyCardSet(int _index){
		List<int> idSet = null;
		// Before the guide is finished, the guide opponent's defMonsterCard array is copied into a
		// new list, so the -1 padding below does not touch that array.
		if(mapModel.IsGuideFinished){
			idSet = ugcBiz.mOpponentCardList.Value;
		}else{
			idSet = new List<int>(mapModel.GetCurOpponentBattleMapInfo().defMonsterCard);
		}
		
		int idCount = idSet.Count;
		if (idCount < MaxCardCount){
			for (int i = idCount;i < MaxCardCount;i ++){
				idSet.Add(-1);
			}
		}
		
		for (int i = 0;i < enemyCardSet.Length;i ++){
			enemyCardSet[i] = idSet[_index * 4 + i];
		}
		
		return enemyCardSet;
	}
	
	/// <summary>
	/// Fills one page of six candidates and records it as CurrentCandidateCardGroup on success. On
	/// failure the out array is still six default entries, with Id 0 and type None.
	/// </summary>
	public bool TryQueryCardCandidateGroup(int _groupIndex, out CardData[] _cardDataSet, bool isDefense = false){
		bool isSuccess = false;
		
		_cardDataSet = new CardData[6];
		List<int> idSet = ugcBiz.GetAvaliableCardIds();
		        if(isDefense){ 
            { 
                // Iterates backwards so that RemoveAt does not shift entries that have not been
                // checked yet. With isDefense set, cards whose monType is Break are dropped.
                for (var i = idSet.Count - 1; i >= 0; i--) 
                { 
                    var card = itemBiz.GetCardById(idSet[i]); 
                    var refData = card.GetRefData(); 
                    if(refData.monType == MonType.Break) 
                    { 
                        idSet.RemoveAt(i); 
                    } 
                } 
            } 
        } 
		
		// Valid pages run from 0 to Count / 6. With 8 ids, page 1 holds ids 6 and 7 followed by
		// four None entries.
		if (_groupIndex > idSet.Count/6 || _groupIndex < 0){
			isSuccess = false;
		}else {
			int tempIndex = 0;
			for (int i = 0;i < _cardDataSet.Length;i ++){
				tempIndex = _groupIndex * 6 + i;
				if (tempIndex < idSet.Count){
					_cardDataSet[i] = new CardData(idSet[tempIndex], UGCCardInfoBiz.UGCCardType.MonsterCard);
				}else {
					_cardDataSet[i] = new CardData(0, UGCCardInfoBiz.UGCCardType.None);
				}
			}
			CurrentCandidateCardGroup = _groupIndex;
			
			isSuccess = true;
		}
		
		return isSuccess;
	}
	
	/// <summary>
	/// Treats the available cards and then the attack skills as one sequence for paging. With 4
	/// cards and 5 skills, page 1 covers positions 6 to 11: positions 6 to 8 become skills 2 to 4,
	/// and 9 to 11 become None.
	/// </summary>
	public bool TryQueryCardSkillCandidateGroup(int _groupIndex, out CardData[] _cardDataSet){
		bool isSuccess = false;
		
		_cardDataSet = new CardData[6];
		List<int> idSet = ugcBiz.GetAvaliableCardIds();
		List<int> skillSet = ugcBiz.GetAtkAvaliableSkillList();
		
		if (_groupIndex > (idSet.Count + skillSet.Count)/6 || _groupIndex < 0){
			isSuccess = false;
		}else {
			int tempIndex = 0;
			for (int i = 0;i < _cardDataSet.Length;i ++){
				tempIndex = _groupIndex * 6 + i;
				if (tempIndex < idSet.Count){
					_cardDataSet[i] = new CardData(idSet[tempIndex], UGCCardInfoBiz.UGCCardType.MonsterCard);
				}else if (tempIndex < idSet.Count + skillSet.Count){
					_cardDataSet[i] = new CardData(skillSet[tempIndex - idSet.Count], UGCCardInfoBiz.UGCCardType.GlobalSkill);
				} else {
					_cardDataSet[i] = new CardData(0, UGCCardInfoBiz.UGCCardType.None);
				}
			}
			CurrentCandidateCardGroup = _groupIndex;
			
			isSuccess = true;
		}
		
		return isSuccess;
	}
	
	
	
	/// <summary>
	/// Returns null for a camp value other than owner or enemy.
	/// </summary>
	public UGCBuildingMapInfo QueryUGCBuildingMapInfo(UGCCampAttr _campAttr){
		UGCBuildingMapInfo battleMapInfo = null;
		switch (_campAttr){
		case UGCCampAttr.owner:
			battleMapInfo = mapModel.GetMyBattleMapInfo();
			break;
		case UGCCampAttr.enemy:
			battleMapInfo = mapModel.GetCurOpponentBattleMapInfo();
			break;
		}
		return battleMapInfo;
	}
	
	public int QueryDefenseCardTotalCost(){
		return ugcBiz.GetDefCardTotalCost();
	}
	
	public int QueryAttackCardTotalCost(){
		return ugcBiz.GetAtkCardTotalCost();
	}
	
	/// <summary>
	/// Unlock level for card row 0, 1 or 2. Any other index returns 0.
	/// </summary>
	public int QueryCampUnLockLevel(int _index){
		int openLevel = 0;
		switch (_index){
		case 0:
			openLevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(1);
			break;
		case 1:
			openLevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(5);
			break;
		case 2:
			openLevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(9);
			break;
		}
		return openLevel;
	}
	
	#endregion
	
	#region Command
	
	/// <summary>
	/// Fires UpdateAlternativeCardEvent only when the id actually changes. The default 0 clears the
	/// choice.
	/// </summary>
	public void AppointAlternativeCard(int _cardId = 0){
		if(AlterNativeCardId != _cardId){
			AlterNativeCardId = _cardId;
			if(null != UpdateAlternativeCardEvent){
				UpdateAlternativeCardEvent();
			}
		}
	}
	
	/// <summary>
	/// _slotIndex is one-based and is converted to zero-based for UGCBiz. Here 0 stands for the
	/// empty side of SwitchCardId(old, new, index). Outside edit mode nothing changes, no event
	/// fires, and false is returned. _errorId is 1 on every path.
	/// </summary>
	public bool SetCard(int _cardId, int _slotIndex, out int _errorId){
		bool result = true;
		_errorId = 1;
		if (InEditMode){
			ugcBiz.SwitchCardId(0, _cardId, _slotIndex - 1);
		if (null != CardSetEvent){
			CardSetEvent();
		}
		}else {
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Clears the slot by switching _cardId to 0.
	/// </summary>
	public bool RecycleCard(int _cardId, int _slotIndex, out int _errorId){
		bool result = true;
		_errorId = 1;
		if (InEditMode){
			ugcBiz.SwitchCardId(_cardId, 0, _slotIndex - 1);
		if (null != CardRecycleEvent){
			CardRecycleEvent();
		}
		}else {
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Replaces _oldCardId with _newCardId in the given one-based slot.
	/// </summary>
	public bool SwitchCard(int _newCardId, int _oldCardId, int _slotIndex, out int _errorId){
		bool result = true;
		_errorId = 1;
		if (InEditMode){
			ugcBiz.SwitchCardId(_oldCardId, _newCardId, _slotIndex - 1);
			if (null != CardSwitchEvent){
				CardSwitchEvent();
			}
		}else {
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Skill counterpart of AppointAlternativeCard, firing only when the id changes.
	/// </summary>
	public void AppointAlternativeSkill(int _skillId = 0){
		if(AlterNativeSkillId != _skillId){
			AlterNativeSkillId = _skillId;
			if(null != UpdateAlternativeSkillEvent){
				UpdateAlternativeSkillEvent();
			}
		}
	}
	
	/// <summary>
	/// Like SetCard, but updates the skill slots through SwitchSkillId.
	/// </summary>
	public bool SetSkill(int _cardId, int _slotIndex, out int _errorId){
		bool result = true;
		_errorId = 1;
		if (InEditMode){
			ugcBiz.SwitchSkillId(0, _cardId, _slotIndex - 1);
			if (null != SkillSetEvent){
				SkillSetEvent();
			}
		}else {
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Clears the skill slot by switching _cardId to 0.
	/// </summary>
	public bool RecycleSkill(int _cardId, int _slotIndex, out int _errorId){
		bool result = true;
		_errorId = 1;
		if (InEditMode){
			ugcBiz.SwitchSkillId(_cardId, 0, _slotIndex - 1);
			if (null != SkillRecycleEvent){
				SkillRecycleEvent();
			}
		}else {
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Replaces _oldSkillId with _newSkillId in the given one-based skill slot.
	/// </summary>
	public bool SwitchSkill(int _newSkillId, int _oldSkillId, int _slotIndex, out int _errorId){
		bool result = true;
		_errorId = 1;
		if (InEditMode){
			ugcBiz.SwitchSkillId(_oldSkillId, _newSkillId, _slotIndex - 1);
			if (null != SkillSwitchEvent){
				SkillSwitchEvent();
			}
		}else {
			result = false;
		}
		return result;
	}
		
	/// <summary>
	/// Lets views react when a card drag finishes. The model is not changed.
	/// </summary>
	public void BroadcastCardMoveEnd(){
		if(null != CardMoveEndEvent){
			CardMoveEndEvent();
		}
	}
	
	public void BroadcastSkillMoveEnd(){
		if(null != SkillMoveEndEvent){
			SkillMoveEndEvent();
		}
	}
	
	/// <summary>
	/// 请求掠夺
	/// 成功后跳转到攻击页
	/// </summary>
	public void RequestRob(System.Action<bool> _callBack){
		// The callback is kept in a field and is invoked, with true, only after the opponent
		// detail request completes. Nothing in this method calls it with false.
		robCallBack = _callBack;
		
		mapModel.RequestUGCOpponentDetail(opponentInfo.mPosId,
										()=>{
											// Enters the castle editor at the opponent's map level
											// before the callback runs.
											Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(MapId, OpponentMapLevel,CampAttr,ugcBiz);
											if(robCallBack != null){
												robCallBack(true);
											}
										});
	}
	
	/// <summary>
	/// Checks run in order: vigour first, then rows 0, 1 and 2, and the first failure sets
	/// _errorId. A row counts as empty only if it is already unlocked and all four of its ids are 0
	/// or less. With FloatIsLandLevel 3 and a row unlock level of 5, that row never fails.
	/// </summary>
	public bool CheckRob(out int _errorId){
		bool isSuccess = true;
		
		_errorId = 0;
		
		bool isLocal0Empty = false;
		bool isLocal1Empty = false;
		bool isLocal2Empty = false;
		
		var local0UnlockLevel = QueryCampUnLockLevel(0);
		var local1UnlockLevel = QueryCampUnLockLevel(1);
		var local2UnlockLevel = QueryCampUnLockLevel(2);
		
		// Indexes 0 to 11 are read directly with no padding, so this list must hold twelve
		// entries.
		List<int> cardIds = ugcBiz.GetAtkInUsedCardIds();
		isLocal0Empty = (FloatIsLandLevel >= local0UnlockLevel && cardIds[0] <= 0 && cardIds[1] <=0 && cardIds[2] <=0 && cardIds[3] <= 0);
		isLocal1Empty = (FloatIsLandLevel >= local1UnlockLevel && cardIds[4] <= 0 && cardIds[5] <=0 && cardIds[6] <=0 && cardIds[7] <= 0);
		isLocal2Empty = (FloatIsLandLevel >= local2UnlockLevel && cardIds[8] <= 0 && cardIds[9] <=0 && cardIds[10] <=0 && cardIds[11] <= 0);
		
		// Fails when the current Vigour is below the configured UGCVigorCost, whose default is 0.
		if(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) < RefGeneral.GetIntValue("UGCVigorCost", 0)){
			isSuccess = false;
			_errorId = (int)BattleVigorEnoughPanel.BattleVigorEnoughErrorType.Vigor_lack;
		}else if(isLocal0Empty){
			isSuccess = false;
			_errorId = (int)BattleAttackPrepareErrorPanel.BattleAttackErrorType.Empty_card_location_battle_0;
		}else if(isLocal1Empty){
			isSuccess = false;
			_errorId = (int)BattleAttackPrepareErrorPanel.BattleAttackErrorType.Empty_card_location_battle_1;
		}else if(isLocal2Empty){
			isSuccess = false;
			_errorId = (int)BattleAttackPrepareErrorPanel.BattleAttackErrorType.Empty_card_location_battle_2;
		}
		return isSuccess;
	}
	
	/// <summary>
	/// 请求浏览基地,跳转到基地编辑界面
	/// </summary>
	public void RequestView(System.Action<bool> _callBack = null){
		// Owner view uses FloatIsLandLevel as the map level, while enemy view uses the opponent's
		// level. The mode is set to View before the editor is entered, then the editor dungeon
		// loads.
		viewCallBack = _callBack;
		NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.View;
		switch (CampAttr){
		case UGCCampAttr.owner:
			Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(MapId, FloatIsLandLevel, CampAttr,ugcBiz);
			break;
		case UGCCampAttr.enemy:
			Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(MapId, OpponentMapLevel, CampAttr,ugcBiz);
			break;
		}
		DungeonStage.LoadDungeon((int)DungeonID.UGCEDITOR, null, null);
		Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
	}
	
	public void RequestSaveDeployInfo(System.Action _callBack = null){		
		// Saves only in defense mode and only when the defender form is dirty. In every other case
		// nothing happens.
		if(ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef){
			if(ugcBiz.IsDefFormDirty()){
				ugcBiz.SaveDefenderFormToServer(null);
			}
		}
	}
	
	#endregion
}
