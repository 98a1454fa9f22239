/*
 * Schedules monster cards for both sides in rounds of fixed length. Initialize builds per-side
 * card id lists with four slots per battle phase, where 0 marks an empty slot. It picks the round
 * length and phase from the opponent map's stronghold count, activates that phase's cards and
 * ticks them once. After Start, Update moves to the next round whenever the round time passes.
 * UpdateImmediately then ticks every active card and replaces any card that has spawned with a
 * fresh copy in the same slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class NewUGCMonsterCardManager {

	private float __actived_wait_time;
	private float __began_time;
	private float __round_cd_time;
	private float __round_per_s;
	private UGCMapModel m_IUGCMapInterface;
	/// <summary>
	/// Reactive so observers see cards added, removed and replaced; slot order follows the phase
	/// list.
	/// </summary>
	public ReactiveCollection<NewUGCMonsterCard> atkActivedMonstercardList = new ReactiveCollection<NewUGCMonsterCard>();
	private List<NewUGCMonsterCard> __atk_un_actived_monstercard_list = new List<NewUGCMonsterCard> ();
	private List<NewUGCMonsterCard> __atk_original_monstercard_list = new List<NewUGCMonsterCard> ();
	public ReactiveCollection<NewUGCMonsterCard> defActivedMonstercardList = new ReactiveCollection<NewUGCMonsterCard> ();
	private List<NewUGCMonsterCard> __def_un_actived_monstercard_list = new List<NewUGCMonsterCard> ();
	private List<NewUGCMonsterCard> __def_original_monstercard_list = new List<NewUGCMonsterCard> ();

	private int m_BattlePhase;
	private bool __start;
	public UniRx.ReactiveProperty<float> countDownTime = new UniRx.ReactiveProperty<float>(0);

	/// <summary>
	/// Four slots per phase across three phases; under unit test both arrays are overwritten by the
	/// client robot's lists before being copied.
	/// </summary>
	int[] tmp_Atk_PhaseCardList = new int[]{101,201,0,0,301,401, 0,0,501,601,0,0};
	int[] tmp_Def_PhaseCardList = new int[]{501,601,0,0,101,201, 0,0,301,401,0,0};

	private List<int> m_AttackOriginalList = new List<int>();
	private List<int> m_DefendOriginalList = new List<int>();

	public NewUGCMonsterCardManager(UGCMapModel _mapInterface)
    {
		m_IUGCMapInterface = _mapInterface;
    }


	public void SetRoundTime(float _second) {
		__round_per_s = _second;
		var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
		var _battle_manager = _stage.BattleMgr as NewUGCBattleManager;
		// The activation wait is refreshArmsRound rounds long: 3 rounds of 5 s give 15 s.
		__actived_wait_time = _battle_manager.UgcConfigs.refreshArmsRound * __round_per_s;
	}

	public void SetBattlePhase(int battlePhase)
	{
		m_BattlePhase = battlePhase;

		// Removing cards one by one before Clear gives observers of the reactive lists a remove
		// event for each old card.
		for (int i = atkActivedMonstercardList.Count - 1; i >= 0; --i)
			atkActivedMonstercardList.RemoveAt(i);
		for (int i = defActivedMonstercardList.Count - 1; i >= 0; --i)
			defActivedMonstercardList.RemoveAt(i);

		atkActivedMonstercardList.Clear();
		defActivedMonstercardList.Clear();
		for (int i = 0; i < 4; ++i)
		{
			NewUGCMonsterCard _card;
			// Phase p uses slots p * 4 to p * 4 + 3, so phase 1 reads indices 4 to 7. Indices past
			// the end of the list and 0 ids are skipped, so a phase can hold fewer than four
			// cards.
			if (m_BattlePhase * 4 + i < m_AttackOriginalList.Count &&
				m_AttackOriginalList[m_BattlePhase * 4 + i] != 0)
			{
				_card = new NewUGCMonsterCard(m_AttackOriginalList[m_BattlePhase * 4 + i], EFighterType.Attacker);
				atkActivedMonstercardList.Add(_card);
			}
			if (m_BattlePhase * 4 + i < m_DefendOriginalList.Count &&
				m_DefendOriginalList[m_BattlePhase * 4 + i] != 0)
			{
				_card = new NewUGCMonsterCard(m_DefendOriginalList[m_BattlePhase * 4 + i], EFighterType.Defencer);
				defActivedMonstercardList.Add(_card);
			}
		}
	}

	public void Initialize() {
		__began_time = Time.time;
		__round_cd_time = Time.time;

		if (CatGame.IsUnitTest())
		{
			tmp_Atk_PhaseCardList = Singleton<UGCMapInfoManager>.Instance.ClientRobot.monsterCard;
			tmp_Def_PhaseCardList = Singleton<UGCMapInfoManager>.Instance.ClientRobot.defMonsterCard;

			m_AttackOriginalList.Clear();
			m_DefendOriginalList.Clear();
			m_AttackOriginalList.AddRange(tmp_Atk_PhaseCardList);
			m_DefendOriginalList.AddRange(tmp_Def_PhaseCardList);
		}
		else
		{
			var atkList = new List<int>();
			atkList.AddRange(m_IUGCMapInterface.GetAtkInUsedCardIdList());
			for (int k = 0; k < atkList.Count; ++k)
			{
				var uI = m_IUGCMapInterface.GetBoUGCItem(BoUGCItemType.ME);
				if (atkList[k] == 0)
				{
					// Empty slots stay as 0 so later ids keep their slot positions.
					m_AttackOriginalList.Add(0);
					continue;
				}
				var card = uI.GetCardById(atkList[k]);
				var cardRef = card.GetRefData();
				m_AttackOriginalList.Add(cardRef.id);
			}
			var defList = new List<int>();
			// Before the guide is finished, the opponent's raw map card ids are used as they are;
			// after it, each id is resolved through the opponent's card data.
			if (m_IUGCMapInterface.IsGuideFinished)
				defList.AddRange(m_IUGCMapInterface.GetCurOpponentDefCardIdList());
			else
				defList.AddRange(m_IUGCMapInterface.GetCurOpponentBattleMapInfo().defMonsterCard);

			for (int k = 0; k < defList.Count; ++k)
			{
				if (defList[k] == 0)
				{
					m_DefendOriginalList.Add(0);
					continue;
				}
				if (m_IUGCMapInterface.IsGuideFinished)
				{
					var defUI = m_IUGCMapInterface.GetBoUGCItem(BoUGCItemType.CurOpponent);
					var defCard = defUI.GetCardById(defList[k]);
					var defCardRef = defCard.GetRefData();
					m_DefendOriginalList.Add(defCardRef.id);
				}
				else
				{
					m_DefendOriginalList.Add(defList[k]);
				}
			}
		}

		var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
		var _battle_manager = _stage.BattleMgr as NewUGCBattleManager;
		if (!CatGame.IsUnitTest())
		{
			var _opponent_info = m_IUGCMapInterface.GetCurUGCSceneOpponentInfo();
			var _map_rank_ref_data = RefFloatIslandRank.GetRefData(_opponent_info.mMapLevel);
			// More strongholds give a later phase and a different round length; any other count
			// leaves both unset.
			switch (_map_rank_ref_data.StrongholdCount)
			{
				case 1:
					SetRoundTime (_battle_manager.UgcConfigs.roundPerSecond_3);
					SetBattlePhase(0);
					break;
				case 2:
					SetRoundTime (_battle_manager.UgcConfigs.roundPerSecond_2);
					SetBattlePhase(1);
					break;
				case 3:
					// 本关只有3个
					SetRoundTime (_battle_manager.UgcConfigs.roundPerSecond_1);
					SetBattlePhase(2);
					break;
			}
		}
		else
		{
			SetRoundTime (_battle_manager.UgcConfigs.roundPerSecond_1);
			SetBattlePhase(2);
		}
		// This first tick uses up each new card's justStart, so countdowns begin on the next
		// round.
		UpdateImmediately();
	}

	public void Start() {
		__start = true;
	}

	public void Update() {
		if (!__start) {
			return;
		}
		// The fraction of the round still left, from 1 down to 0: a 5 s round that is 2 s in gives
		// 0.6.
		countDownTime.Value = (__round_per_s - (Time.time - __round_cd_time)) / __round_per_s;
		if (Time.time - __round_cd_time > __round_per_s) {
			UpdateImmediately();
			
			__round_cd_time = Time.time;
		}
	}

	public void UpdateImmediately() {
		// Walking backwards lets a sent card be removed and a new one inserted at the same index
		// without disturbing cards not yet visited. The replacement has justStart false, so its
		// countdown runs from the next round.
		for (int i = atkActivedMonstercardList.Count - 1; i >= 0; --i) {
			{
				var _activeCard = atkActivedMonstercardList [i];
				// 回合计数
				_activeCard.Update ();
				if (_activeCard.isSended) {
					atkActivedMonstercardList.RemoveAt(i);
					var _card = new NewUGCMonsterCard(_activeCard.__refdata.id, EFighterType.Attacker);
					_card.justStart = false;
					atkActivedMonstercardList.Insert(i, _card);
				}
			}
		}
        // Defender cards are not ticked while IsDoingTest2 is set.
        if (!NewUGCBattleManager.IsDoingTest2)
        {
            for (int i = defActivedMonstercardList.Count - 1; i >= 0; --i) {
                {
                    // 回合计数
                    var _activeCard = defActivedMonstercardList[i];
					_activeCard.Update();
                    if (_activeCard.isSended) {
						defActivedMonstercardList.RemoveAt(i);
						var _card = new NewUGCMonsterCard(_activeCard.__refdata.id, EFighterType.Defencer);
						_card.justStart = false;
						defActivedMonstercardList.Insert(i, _card);
					}
                }
            }
        }
	}
}
