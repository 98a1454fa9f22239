/*
 * Shows an item tooltip whenever GameMessage.PressItemId emits an item id: it looks up the item's
 * config, moves the panel next to the pressed screen point and fills in the name, quality colour,
 * icon, background, frame and description. CalShowPos chooses the direction the panel opens from
 * where the press lands in the viewport, so the panel opens away from the nearest top or side
 * edge.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class PressTipsWin : UIBaseWindow {

    GameObject goContent;
    RectTransform rectContent;
    Text txtContent;
    Image imgIcon;
    Image imgQualityFrame;

    Image Img_ItemBg;
    Text txtItemName;
    Text txtItemNum;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goContent = this.transform.Find("Go_Content").gameObject;
        rectContent = goContent.transform as RectTransform;

        txtContent = UGUITool.GetChildControl<Text>(goContent, "Go_Info/Go_Content/Txt_Content");

        Img_ItemBg = UGUITool.GetChildControl<Image>(goContent, "Go_Info/Go_ItemInfo/Go_ItemIcon/Img_ItemBg");
        imgIcon = UGUITool.GetChildControl<Image>(goContent, "Go_Info/Go_ItemInfo/Go_ItemIcon/Img_ItemIcon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(goContent, "Go_Info/Go_ItemInfo/Go_ItemIcon/Img_QualityFrame");

        txtItemName = UGUITool.GetChildControl<Text>(goContent, "Go_Info/Go_ItemInfo/Txt_ItemName");
        txtItemNum = UGUITool.GetChildControl<Text>(goContent, "Go_Info/Go_ItemInfo/Txt_ItemNum");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        subscribe.Add(GameMessage.PressItemId.Subscribe(x => { OnShowContent(x); }));
    }

    void OnShowContent(int _id)
    {
        RefUniformItem refCfg = RefUniformItem.GetRefdata(_id);
        // An unknown id changes nothing, so the panel keeps its previous content and position.
        if (refCfg == null) return;

        CalShowPos(GameMessage.PressMousePosition, goContent.transform as RectTransform);

        txtItemName.text = RefLanguage.GetLanguage(refCfg.Name).Content;
        // QualityColor is indexed directly by the item's Quality value.
        txtItemName.color = Constant.QualityColor[refCfg.Quality];

        // With no icon name, the icon, background and frame keep their previous sprites.
        if (!string.IsNullOrEmpty(refCfg.Icon))
        {
            RefIcon.SetSprite(imgIcon, refCfg.Icon);
            RefIcon.SetSprite(Img_ItemBg, "equipQualityBG_" + refCfg.Quality);

            // Frame types other than Normal and Shard leave the frame sprite unchanged.
            switch ((ItemFrameType)refCfg.FrameType)
            {
                case ItemFrameType.Normal: //品质框
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refCfg.Quality));
                    break;

                case ItemFrameType.Shard: //碎片框
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refCfg.Quality));
                    break;
            }
        }

        // The count text is always hidden in this tooltip.
        txtItemNum.gameObject.SetActive(false);
        txtContent.text = GameMessage.GetLang(refCfg.Description);
    }

    //计算显示tips的位置
    void CalShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
    {
        // Panel size as a fraction of a 1920×1080 reference. Example: a 480 px wide panel gives
        // 0.25, so a press with viewport x below 0.125 counts as near the left edge.
        float width = 1920;
        float height = 1080;

        float screenScaleHeight = _rectT.rect.height / height;
        float screenScaleWidth = _rectT.rect.width / width;

        // Despite its name, worldPos holds viewport coordinates, 0 to 1 on each axis.
        Vector3 worldPos = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);

        float offsetX = 0;
        float offsetY = 0;

        //向右下展开
        if (worldPos.y > 1 - screenScaleHeight && worldPos.x < screenScaleWidth * 0.5f)
        {
            offsetX = _rectT.rect.width * 0.5f;
            offsetY = -_rectT.rect.height * 0.5f;
        }
        //向左下展开
        else if (worldPos.y > 1 - screenScaleHeight && worldPos.x > 1 - screenScaleWidth * 0.5f)
        {
            offsetX = -_rectT.rect.width * 0.5f;
            offsetY = -_rectT.rect.height * 0.5f;
        }
        //向下展开
        else if (worldPos.y > 1 - screenScaleHeight)
        {
            offsetX = 0;
            offsetY = -_rectT.rect.height * 0.5f;
        }
        //向右展开
        else if (worldPos.x < screenScaleWidth * 0.5f)
        {
            offsetX = _rectT.rect.width * 0.5f;
            offsetY = 0;
        }
        //向左展开
        else if (worldPos.x > 1 - screenScaleWidth * 0.5f)
        {
            offsetX = -_rectT.rect.width * 0.5f;
            offsetY = 0;
        }
        else
        {
            // Away from every edge the panel is shifted up by half its height.
            offsetX = 0;
            offsetY = _rectT.rect.height * 0.5f;
        }

        // Moves the panel to the press point first, then adds the offset in local units; the z
        // term cancels the local z so the panel stays in its parent's plane.
        _rectT.position = CameraManager.UGUICamera.ViewportToWorldPoint(worldPos);
        _rectT.localPosition += new Vector3(offsetX, offsetY, -_rectT.localPosition.z);
    }


}
