/*
 * A list entry for one star-level attribute that responds to pointer presses. Init caches its
 * child objects, hides the highlight and the inline effect text, and builds the attribute text
 * once from the level data. Pressing and releasing the entry asks the owning window to show and
 * then hide a tip with that text. WelkinTip marks the entry as selected, shows the text inline and
 * stops any further tips. Init must run before any pointer event or other call, because every
 * member reads the fields it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;
using UnityEngine.EventSystems;

public class Go_WelkinItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private GameObject Btn_Welkin;
    private GameObject Go_Effect;
    private Text Txt_Effect;
    private Image Img_Selected;

    private HeroAttributeWin parent;
    private RefStarLevel starLevelData;
    private string content;
    private bool isActiva = true;

    public void Init(HeroAttributeWin _parent, RefStarLevel _data)
    {
        Btn_Welkin = gameObject.transform.Find("Btn_Welkin").gameObject;
        Go_Effect = gameObject.transform.Find("Go_Effect").gameObject;
        Txt_Effect = UGUITool.GetChildControl<Text>(gameObject, "Go_Effect/Txt_Effect");
        Img_Selected = UGUITool.GetChildControl<Image>(gameObject, "Img_Selected");
        Img_Selected.gameObject.SetActive(false);
        Txt_Effect.gameObject.SetActive(false);
        Go_Effect.SetActive(false);

        this.parent = _parent;
        starLevelData = _data;

        isActiva = true;

        // Phase 0 shows only the attribute name. Any later phase appends the gain over the
        // previous phase, both computed at the current hero's level. For example, values of 120 at
        // phase 3 and 100 at phase 2 give "name+20".
        if (starLevelData.Phase == 0)
        {
            content = GameMessage.GetLang(starLevelData.nextAttr);
        }
        else
        {
            BoHeroInList data = BizHero.GetBoHeroInList(BizHero.GetCurrentHero());
            content = string.Format("{0}+{1}", GameMessage.GetLang(starLevelData.nextAttr), BizHero.CalculateCurHeroDetailedPropertiesByWelkin(starLevelData.attrType, starLevelData.StarLv, starLevelData.Phase, data.level.Value)
                - BizHero.CalculateCurHeroDetailedPropertiesByWelkin(starLevelData.attrType, starLevelData.StarLv, starLevelData.Phase-1, data.level.Value));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isActiva)
            return;
        // The tip is placed half a world unit above the entry, keeping its x and z.
        parent.ShowWelkinTips(content, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f, gameObject.transform.position.z));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isActiva)
            return;
        parent.HideWelkinTips();
    }

    public void SetWelkinActive(bool _value)
    {
        Btn_Welkin.SetActive(_value);
    }

    public void WelkinTip()
    {
        Img_Selected.gameObject.SetActive(true);
        Txt_Effect.gameObject.SetActive(true);
        Go_Effect.SetActive(true);
        Txt_Effect.text = content;
        // Once this is false, both pointer handlers return early, so a selected entry never shows
        // or hides the floating tip.
        isActiva = false;
    }
}
