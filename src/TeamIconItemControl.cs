/*
 * Draws one hero icon cell and turns a click into a head icon request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TeamIconItemControl : MonoBehaviour, IPointerClickHandler
{
    private Image Img_Bg;              // 背景
    private Image Img_Icon;            // 圆头
    private Image Img_Frame;           // 边框
    private Image Img_Mask;            // 遮罩

    /// <summary>
    /// Set only when Init finds the hero's ref data. It decides whether a click sends a request or
    /// shows a tip.
    /// </summary>
    private bool isActived;
    private int heroIconId;
    private TeamIconChangeWin parent;

    void Awake()
    {
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        Img_Mask = UGUITool.GetChildControl<Image>(gameObject, "Img_Mask");
    }

    public void Init(int _heroIconId, TeamIconChangeWin _parent)
    {
        parent = _parent;

        // An id of 0 marks padding from the row builder, and the cell is hidden.
        if (_heroIconId != 0)
        {
            gameObject.SetActive(true);

            RefActor _refactor = RefActor.GetRefData(_heroIconId);
            // If no ref data exists, the cell stays visible but heroIconId, the icon and isActived
            // keep their earlier values.
            if (_refactor != null)
            {
                heroIconId = _heroIconId;
                RefIcon.SetSprite(Img_Icon, _refactor.HeadIcon);

                // A hero that is not yet activated stays covered by the mask and cannot be chosen.
                if (HeroModule.BizHero.GetBoHeroInList(_heroIconId).actived.Value)
                {
                    Img_Mask.gameObject.SetActive(false);
                    isActived = true;
                }
                else
                {
                    Img_Mask.gameObject.SetActive(true);
                    isActived = false;
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isActived)
        {
            parent.SendSetPlayerRoleHeadIcon(heroIconId);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivateTips"), 200, 1);
        }
    }
}
