/*
 * Drives one numbered rune slot button on a hero's rune promotion panel. The constructor finds the
 * slot's child images by a path built from the slot index and subscribes to item stack changes.
 * RefreshUI picks a look from the current hero's rank and the slot's rune ids: rank-table rune at
 * max rank, locked, grayed and not inlaid, or inlaid with filled rings. It then resubscribes to
 * hero rune slot replacements, and a replacement at this index refreshes again, at once or after a
 * timer. DoDestroy drops the subscriptions and timer callback taken here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using static HeroModule;
using UniRx;

public class RuneSlot
{

	/// <summary>
	/// Shared by every slot; a click stores its own index here just before RuneOperationWin is
	/// opened.
	/// </summary>
	public static byte SelectedRuneIndex = 0;                //选择符文位置
	private GameObject __Root;
	private int __RuneID; /// 符文ID
	private byte __Index;
	private BoHero __Hero;
	public Button __Btn_Rune;
	private Image __Img_Rune;
	private ImageEffect __Img_Rune_Effect;
	private Image Img_Mask;
	private Image __Img_Tip;
	private Image __Img_Tipblue;
	private Image __Img_Lock;
	private Image __Img_LockBG;
	private Image __arrow;
	private IDisposable __Disposable;
	public RuneSlotRing __RuneSlotRing;
	private List<Image> AllRuneRing;
	public GameObject EffectRun;
	/// <summary>
	/// When true, a slot replacement waits in ChangHlod before refreshing; ChangHlod and DoDestroy
	/// set it back to false.
	/// </summary>
	public bool IsAllChane = false;//散仙全换

	/// <summary>
	/// _index picks the child objects by name, so index 3 reads ".../Btn_Rune3_Slot/Img_Rune"; the
	/// item event taken here stays until DoDestroy removes it.
	/// </summary>
	public RuneSlot(GameObject _parent, byte _index, List<Image> _allRuneRing)
	{
		__Root = _parent;
		__Index = _index;
		AllRuneRing = _allRuneRing;
		__Btn_Rune = UGUITool.GetChildControl<Button>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot", __Index));
		__Img_Rune = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Rune", __Index));
		__Img_Rune_Effect = __Img_Rune.GetComponent<ImageEffect>();
		__Img_Tip = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Tip", __Index));
		__Img_Tipblue = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Tipblue", __Index));
		__Img_Lock = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Lock", __Index));
		__Img_LockBG = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_LockBG", __Index));
		__arrow = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Arrow", __Index));
		Img_Mask = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Mask", __Index));
		__RuneSlotRing = __Btn_Rune.GetComponent<RuneSlotRing>();
		Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemRuneOrRuneShardChanged;
	}

	/// <summary>
	/// Plays the looping effect only when a rune is inlaid in this slot, turned about z by the ring
	/// component's Effectz.
	/// </summary>
	public void PlayEffect()
	{
		int RuneID = BizRune.GetRuneIdAtSlot(__Index);
		if (RuneID != 0)
		{
			EffectRun = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Rune.gameObject, "E_UI_RunePromote_7", 1f, true);
			EffectRun.transform.eulerAngles = new Vector3(0, 0, __RuneSlotRing.Effectz);
		}
	}

	/// <summary>
	/// 清除Ring
	/// </summary>
	void ClearRing()
	{
		for (int i = 0; i < AllRuneRing.Count; i++)
		{
			AllRuneRing[i].fillAmount = 0;
		}
	}

	/// <summary>
	/// Every overlay is hidden first, so each branch below switches on only what it needs; this
	/// call also sets __Hero, which OnClicked reads.
	/// </summary>
	public void RefreshUI(bool _isSetting = false, bool _isEffectCircleChang = false)
	{
		int current_HeroID = BizHero.GetCurrentHero();
		__Hero = BizHero.GetBoHero(current_HeroID);
		__Img_Tip.gameObject.SetActive(false);
		__Img_Tipblue.gameObject.SetActive(false);
		__Img_Lock.gameObject.SetActive(false);
		__Img_LockBG.gameObject.SetActive(false);
		Img_Mask.gameObject.SetActive(false);
		__Btn_Rune.interactable = true;
		// At max rank the icon comes from the rank table entry at MaxHeroRankLevel - 1, and the
		// early return skips the slot subscription below.
		if (__Hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel", 0))
		{
			__Img_Rune.gameObject.SetActive(true);
			RefRankInfo refData = RefRankInfo.GetRefData(current_HeroID, RefGeneral.GetIntValue("MaxHeroRankLevel", 0) - 1);
			RefUniformItem _refR = RefUniformItem.GetRefdata(refData.RuneID[__Index]);
			if (!string.IsNullOrEmpty(_refR.Icon))
			{
				RefIcon.SetSprite(__Img_Rune, _refR.Icon);
			}
			__Img_Rune_Effect.EndGray();
			__Btn_Rune.onClick.RemoveAllListeners();
			__Btn_Rune.onClick.AddListener(OnClicked);
			return;
		}

		int RuneId = BizRune.GetRuneId(__Index);
		// Id 0 marks a locked slot: lock images on, rune icon and arrow off.
		if (RuneId == 0)
		{
			__Img_Rune.gameObject.SetActive(false);
			__Img_Lock.gameObject.SetActive(true);
			__Img_LockBG.gameObject.SetActive(true);
			__arrow.gameObject.SetActive(false);
		}
		else
		{
			__Img_Rune.gameObject.SetActive(true);
			RefUniformItem _ref = RefUniformItem.GetRefdata(RuneId);
			if (!string.IsNullOrEmpty(_ref.Icon))
			{
				RefIcon.SetSprite(__Img_Rune, _ref.Icon);
			}

			int old_RuneID = BizRune.GetRuneIdAtSlot(__Index);
			// A rune exists for the slot but none is inlaid, so the icon is grayed and masked; a
			// tip shows only if at least one is owned, Img_Tip when IsRuneCanInlay allows it, else
			// Img_Tipblue.
			if (old_RuneID == 0)
			{
				__Img_Rune_Effect.BeginGray();
				__arrow.gameObject.SetActive(false);
				Img_Mask.gameObject.SetActive(true);
				if (BizRune.HasRune(RuneId, 1))
				{
					if (BizRune.IsRuneCanInlay(RuneId))
					{
						__Img_Tip.gameObject.SetActive(true);
					}
					else
					{
						__Img_Tipblue.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				// _isSetting is true when a slot replacement triggered the refresh, so the rings
				// animate and a message goes out; other refreshes fill every ring at once.
				if (_isSetting)
				{
					for (int i = 0; i < __RuneSlotRing.Ringlist.Count; i++)
					{
						__RuneSlotRing.RingChane();
					}
					MsgSender.SendMsg(SendType.GradualePlayEffectCircleChang);
				}
				else
				{
					for (int i = 0; i < __RuneSlotRing.Ringlist.Count; i++)
					{
						__RuneSlotRing.Ringlist[i].fillAmount = 1;
					}
				}
				__Img_Rune_Effect.EndGray();
				__arrow.gameObject.SetActive(true);
			}
		}
		// Disposing the old subscription first keeps one live subscription however often RefreshUI
		// runs.
		if (__Disposable != null)
		{
			__Disposable.Dispose();
		}
		__Disposable = HeroModule.BizHero.SubscribeRuneSlot(On_RuneSlotIds_Changed);
		__Btn_Rune.onClick.RemoveAllListeners();
		__Btn_Rune.onClick.AddListener(OnClicked);
	}

	/// <summary>
	/// Uses __Hero from the last RefreshUI, so RefreshUI must run before the button can be clicked.
	/// </summary>
	private void OnClicked()
	{
		int RuneId = BizRune.GetRuneId(__Index);
		if (RuneId == 0)
		{
			// A slot with no rune below max rank only shows the unlock tip and opens nothing.
			if (__Hero.rankLevel.Value < RefGeneral.GetIntValue("MaxHeroRankLevel", 0))
			{
				GameMessage.TipsMessage(GameMessage.GetLang("RuneSlotUnlock"), 200);
				return;
			}
		}
		int runeid = BizRune.GetRuneIdAtSlot(this.__Index);
		// At or above max rank the rune id sent to the window is replaced by the rank table's
		// entry for this index.
		if (__Hero.rankLevel.Value >= RefGeneral.GetIntValue("MaxHeroRankLevel", 0))
		{
			RefRankInfo refinfo = RefRankInfo.GetRefData(__Hero.id, (RefGeneral.GetIntValue("MaxHeroRankLevel", 0) - 1));
			RefUniformItem _RU = RefUniformItem.GetRefdata(refinfo.RuneID[this.__Index]);
			runeid = _RU.ItemID;
			RuneId = runeid;
		}
		SelectedRuneIndex = this.__Index;
		RuneOperationWin.RuneId = RuneId;
		RuneOperationWin.OperationType = RuneOperationType.Operation;
		Singleton<UIWindowController>.Instance.OpenWindow("RuneOperationWin");
	}

	private void On_RuneSlotIds_Changed(CollectionReplaceEvent<int> _value)
	{
		// The event fires for every slot; only a replacement at this slot's own index goes on.
		if (_value.Index != __Index)
		{
			return;
		}
		if (IsAllChane)
		{
			time = 0;
			GameTimer.Instance.UpdateCallBack.Add(ChangHlod);
		}
		else
		{
			RefreshUI(true);
		}
	}
	float time;
	/// <summary>
	/// Sums the _time values per call; once the sum passes 2 it refreshes with animation and
	/// removes itself, so it runs once per slot change.
	/// </summary>
	void ChangHlod(float _time)
	{
		time += _time;
		if (time > 2)
		{
			RefreshUI(true);
			GameTimer.Instance.UpdateCallBack.Del(ChangHlod);
			IsAllChane = false;
		}
	}

	void OnItemRuneOrRuneShardChanged(ItemStack _item)
	{
		// Refreshes only when the changed stack is a rune or rune shard whose item id equals this
		// slot's rune id.
		if (_item.Item.UniformRefdata.ItemType == ItemType.Rune ||
					 _item.Item.UniformRefdata.ItemType == ItemType.RuneShard)
		{
			int RuneId = BizRune.GetRuneId(__Index);
			if (_item.Item.UniformRefdata.ItemID == RuneId)
			{
				RefreshUI();
			}
		}
	}

	/// <summary>
	/// Undoes the constructor's item subscription, RefreshUI's slot subscription and listener, and
	/// any pending ChangHlod callback.
	/// </summary>
	public void DoDestroy()
	{
		if (__Disposable != null)
		{
			__Disposable.Dispose();
		}
		__Btn_Rune.onClick.RemoveAllListeners();
		GameTimer.Instance.UpdateCallBack.Del(ChangHlod);
		IsAllChane = false;
		Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemRuneOrRuneShardChanged;
	}
}
