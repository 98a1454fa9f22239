/*
 * Fills one card slot of a settings panel from a player level, a slot index and a card id. Awake
 * caches child controls by fixed hierarchy paths, so Initialize works only after Awake has run.
 * Initialize picks one of three looks: locked when the slot's unlock level exceeds the given
 * level, empty when the card id is zero or less, or filled with icon, rarity frame, level text and
 * rarity colors read from reference data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCardInfo : MonoBehaviour
{
	private Text txtLevel;
	private Text txtRoundNum;
	private Image imgIcon;
	private Image imgCardFrame;
	private Image imgLevelBackground;
	private GameObject goCard;
	private GameObject goLock;
	private Image imgLock;

	void Awake()
	{
		imgIcon = UGUITool.GetChildControl<Image>(gameObject, "CardInfoCtrl/Img_Icon");
		imgCardFrame = UGUITool.GetChildControl<Image>(gameObject, "CardInfoCtrl/Img_CardFrame");
		txtLevel = UGUITool.GetChildControl<Text>(gameObject, "CardInfoCtrl/Img_Levelbase/Txt_Level");
		txtRoundNum = UGUITool.GetChildControl<Text>(gameObject, "CardInfoCtrl/Img_RoundNumbase/Txt_RoundNum");
		imgLevelBackground = UGUITool.GetChildControl<Image>(gameObject, "CardInfoCtrl/Img_LevelBg");
		imgLock = UGUITool.GetChildControl<Image>(gameObject, "Btn_SkillAdd/Img_Lock");

		// transform.Find returns null when a path is missing from the prefab, so reading
		// .gameObject here throws if the hierarchy changes.
		goCard = transform.Find("CardInfoCtrl").gameObject;
		goLock = transform.Find("Btn_SkillAdd").gameObject;
	}

	public void Initialize(UGCSettingWinFrame _card_type, UGCCampAttr _campAttr, UGCBiz _ugc_biz, int level, int index, int _card_id)
	{
		// The lookup takes a 1-based slot number, so index 0 asks for the unlock level of slot 1.
		int cardLevel = RefFloatIslandRank.GetCardLocaltionUnLockLevel(index + 1);
		if (cardLevel > level)
		{
			goLock.SetActive(true);
			goCard.SetActive(false);
			imgLock.gameObject.SetActive(true);
		}
		else
		{
			goLock.SetActive(false);
			goCard.SetActive(true);

			// Zero or a negative id marks an unlocked but empty slot: the lock container stays
			// visible with its padlock image hidden and the card hidden.
			if (_card_id <= 0)
			{
				goLock.SetActive(true);
				imgLock.gameObject.SetActive(false);
				goCard.SetActive(false);
			}
			else
			{
				goLock.SetActive(false);
                imgLock.gameObject.SetActive(false);
				goCard.SetActive(true);

				// Only the edit-card frame treats the id as a monster card, looked up in the
				// island or land card item chosen by camp; any other frame reads it as a global
				// skill id.
				if (_card_type == UGCSettingWinFrame.EditCardFrame)
				{
					var mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
					var item = (_campAttr == UGCCampAttr.FloatIsland ? mapInterface.GetBoUGCItem(BoUGCItemType.UGCCard_Island) : mapInterface.GetBoUGCItem(BoUGCItemType.UGCCard_Land)).GetCardById(_card_id);
					var card = item.GetRefData();
					RefIcon.SetSprite(imgIcon, card.cardIcon);
					// The rarity value is appended after a literal 0, so rarity 3 gives
					// "Adorn_Outer_edgeFrame_03"; it also indexes both quality color arrays below,
					// so it must be within their bounds.
					RefIcon.SetSprite(imgCardFrame, string.Format("Adorn_Outer_edgeFrame_0{0}", card.cardRare));
					txtLevel.text = GameMessage.GetLang("LvKey") + card.cardLv.ToString();
					txtLevel.color = Constant.CardFontQualityColor[card.cardRare];
					txtRoundNum.text = card.cardRound.ToString();
					imgLevelBackground.color = Constant.CardQualityColor[card.cardRare];
				}
				else
				{
					var card = RefUGCGlobalSkill.GetRefData(_card_id);
					RefIcon.SetSprite(imgIcon, card.Icon);
					RefIcon.SetSprite(imgCardFrame, string.Format("Adorn_Outer_edgeFrame_0{0}", card.skillRare));
					txtLevel.text = GameMessage.GetLang("LvKey") + card.skillLv;
					txtLevel.color = Constant.CardFontQualityColor[card.skillRare];
					imgLevelBackground.color = Constant.CardQualityColor[card.skillRare];
				}
			}
		}
	}    
}
