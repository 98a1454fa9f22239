/*
 * Fills a hero portrait widget from reference data. Awake binds the child images by path, so the
 * setters only work after it has run. SetContent chooses the head icon and class icon from the
 * actor id, then the background and frame sprites from the rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPortraitCtrlSimple : MonoBehaviour
{
    private Image imgBg;
    private Image imgIcon;
    private Image imgFrame;
    private GameObject goClass;
    private Image imgClass;
    private Image imgClassBg;

    public void SetContent(int _actorId, int _rank)
    {
        SetHeroIcon(_actorId);
        SetRank(_rank);
    }

    public void SetHeroIcon(int _actorId)
    {
        // A non-positive actor id hides the icon and class images and skips the reference lookup;
        // the rank visuals stay as they were.
        if (_actorId <= 0)
        {
            imgIcon.gameObject.SetActive(false);
            imgClass.gameObject.SetActive(false);
        }
        else
        {
            imgIcon.gameObject.SetActive(true);
            imgClass.gameObject.SetActive(true);

            RefActor refActor = RefActor.GetRefData(_actorId);
            RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
            // Class is 1-based here: Class 1 reads index 0 of HeroClassKeySet.
            RefIcon.SetSprite(imgClass, Constant.HeroClassKeySet[refActor.Class - 1]);
        }
    }
    public void SetRank(int _rank)
    {
        // Each array is clamped against its own length. For example, rank 7 with five entries uses
        // index 4, and a negative rank uses index 0.
        string bgStr = Constant.HeroHeadBgKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadBgKeySet.Length - 1)];
        string frameStr = Constant.HeroHeadFrameKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadFrameKeySet.Length - 1)];
        RefIcon.SetSprite(imgBg, bgStr);
        RefIcon.SetSprite(imgFrame, frameStr);
    }
  
    private void Awake()
    {
        BindController();
    }

    private void BindController()
    {
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        goClass = transform.Find("Go_Class").gameObject;
        imgClass = UGUITool.GetChildControl<Image>(gameObject, "Go_Class/Img_Class");
        imgClassBg = UGUITool.GetChildControl<Image>(gameObject, "Go_Class/Img_ClassBg");
    }
}
