/*
 * Fills a hero portrait with icon, class, rank art, level and star level. Child controls are bound
 * by path in Awake, so any Set method used before Awake runs meets unassigned fields. SetContent
 * runs each setter in turn, and each setter also works alone, hiding its part for values of 0 or
 * below.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPortraitCtrl : MonoBehaviour
{
    Image imgBg;
    Image imgIcon;
    Image imgFrame;

    GameObject goClass;
    Image imgClass;
    Image imgClassBg;

    GameObject goLevel;
    Text txtLevel;

    GameObject goStarLevel;
    Image imgStar;

    public void SetContent(int _actorId, int _rank, int _level, int _starLevel)
    {
        this.SetHeroIcon(_actorId);
        // Only an id of exactly 0 gets the blank rank art. A negative id hides the icon in
        // SetHeroIcon but still goes through SetRank.
        if (_actorId == 0)
            this.SetBlankRank();
        else
            this.SetRank(_rank);

        this.SetLevel(_level);
        this.SetStarLevel(_starLevel);
    }

    public void SetHeroIcon(int _actorId)
    {
        if (_actorId <= 0)
        {
            imgIcon.gameObject.SetActive(false);
            imgClass.gameObject.SetActive(false);
            imgClassBg.gameObject.SetActive(false);
        }
        else
        {
            imgIcon.gameObject.SetActive(true);
            imgClass.gameObject.SetActive(true);
            imgClassBg.gameObject.SetActive(true);

            RefActor _refActor = RefActor.GetRefData(_actorId);
            RefIcon.SetSprite(imgIcon, _refActor.HeadIcon);
            // Class values are 1-based: class 1 uses the first entry of each key set, so a class
            // below 1 is out of range.
            RefIcon.SetSprite(imgClass, Constant.HeroClassKeySet[_refActor.Class - 1]);
            RefIcon.SetSprite(imgClassBg, Constant.HeroClassBgKeySet[_refActor.Class - 1]);
        }
    }

    public void SetBlankRank()
    {
        RefIcon.SetSprite(imgBg, "equipQualityBG_0");
        RefIcon.SetSprite(imgFrame, "equipQualityFrame_0");
    }

    public void SetRank(int _rank)
    {
        // The rank is clamped into each array. With 5 entries, rank 7 uses index 4 and rank -1
        // uses index 0.
        string _imgBg = Constant.HeroHeadBgKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadBgKeySet.Length - 1)];
        string _imgFrame = Constant.HeroHeadFrameKeySet[Mathf.Clamp(_rank, 0, Constant.HeroHeadFrameKeySet.Length - 1)];
        RefIcon.SetSprite(imgBg, _imgBg);
        RefIcon.SetSprite(imgFrame, _imgFrame);
    }

    public void SetLevel(int _level)
    {
        if (_level <= 0)
        {
            goLevel.SetActive(false);
        }
        else
        {
            goLevel.SetActive(true);
            txtLevel.text = _level.ToString();
        }
    }

    public void SetStarLevel(int _starLevel)
    {
        if (_starLevel <= 0)
        {
            goStarLevel.SetActive(false);
        }
        else
        {
            goStarLevel.SetActive(true);
            // Star level 1 uses the first key. Any value above the array length is out of range,
            // because it is not clamped.
            RefIcon.SetSprite(imgStar, Constant.HeroStarKeySet[_starLevel - 1]);
        }
    }

    void Awake()
    {
        BindController();
    }

    void BindController()
    {
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");

        // transform.Find returns null for a missing child, so reading .gameObject here fails if
        // the prefab lacks the child.
        goClass = transform.Find("Go_Class").gameObject;
        imgClass = UGUITool.GetChildControl<Image>(gameObject, "Go_Class/Img_Class");
        imgClassBg = UGUITool.GetChildControl<Image>(gameObject, "Go_Class/Img_ClassBg");

        goLevel = transform.Find("Go_Level").gameObject;
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Level/Txt_Level");

        goStarLevel = transform.Find("Img_StarLevel").gameObject;
        imgStar = UGUITool.GetChildControl<Image>(gameObject, "Img_StarLevel");
    }
}
