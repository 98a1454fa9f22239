/*
 * Counts down a monster card in battle rounds and, when the count runs out, spawns its monsters
 * for one side. Each Update call is one round, but the first call after creation or Reset only
 * clears justStart. At zero, monNum monsters are placed around the side's stronghold, given a lane
 * and added to the manager's per-lane dictionaries. isSended is then raised so the card manager
 * replaces the card.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// UGC怪物卡片
/// </summary>
public class NewUGCMonsterCard {
	private EFighterType __fightType;
	public RefMosterCard __refdata;
	private float __send_cd_time;
    public bool isSended;
	private NewUGCDungeonStage __currentStage;
	private NewUGCBattleManager __battleManager;

	public bool justStart;

	public ReactiveProperty<int> countDownTime = new ReactiveProperty<int> ();

	public NewUGCMonsterCard(int _card_id, EFighterType _fightType) {
		__currentStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
		__battleManager = __currentStage.BattleMgr as NewUGCBattleManager;
		__refdata = RefMosterCard.GetRefData (_card_id);
		__fightType = _fightType;
		countDownTime.Value = __refdata.cardRound;
		isSended = false;
		justStart = true;
	}
	public void Reset(){
		isSended = false;
		justStart = true;
		countDownTime.Value = __refdata.cardRound;
	}
	public void Update() {
		// With cardRound 3, the calls go: skip, 3 to 2, 2 to 1, then 1 to 0 with a spawn on the
		// fourth call.
		if( justStart){
			justStart = false;
			return;
		}
        countDownTime.Value -= 1;
        if (countDownTime.Value <= 0) {
			for (int i = 0; i < __refdata.monNum; i++) {
				Vector3 _pos;
				if (__fightType == EFighterType.Attacker) {
					// Offsets cycle through nine entries with i % 9; a point outside every
					// walkable polygon falls back to the stronghold itself.
					_pos = __battleManager.attackStrongHold + new Vector3 (__battleManager.refreshAttackMonsterPosition[i % 9].x, 0f, __battleManager.refreshAttackMonsterPosition[i % 9].y);
					// 放置越界检查
					if (PF.MovingObject.GetPointInPolygonIndex (_pos) == -1) {
						_pos = __battleManager.attackStrongHold;
					}
				} else {
					// 防守者所有怪物刷新点都要在防守者出生位置前4米处且坐标需要加上怪物的偏移
					_pos = __battleManager.defendStrongHold + new Vector3 (0, 0, -4f)
						+ new Vector3 (__battleManager.refreshDefendMonsterPosition[i % 9].x, 0f, __battleManager.refreshDefendMonsterPosition[i % 9].y);
					// 放置越界检查
					if (PF.MovingObject.GetPointInPolygonIndex (_pos) == -1) {
						_pos = __battleManager.defendStrongHold;
					}
				}
				// 从攻击路线中随机抽取刷怪点
				var _wayType = __battleManager.GetWayType(__fightType);
				// 生成一个怪物
				var _actor = new NewUGCMonster(_wayType, __refdata, __fightType, _pos, __currentStage, __battleManager);
				// 放入攻击怪物队列并计数+1
				if (__fightType == EFighterType.Attacker) {
					__battleManager.attackWayMonsterDict[_wayType].Add(_actor);
				}
				else {
					__battleManager.defendWayMonsterDict[_wayType].Add(_actor);
				}
			}
			isSended = true;
		}
	}
}
