/*
 * Shows a hero card for a team view: head icon, class icon and background, level, stars, and
 * quality art. Awake finds the child controls by name, so it must run before InitCtrl. InitCtrl
 * stores the data and renders it through ShowHero.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class HeroIconCtrl : MonoBehaviour
{
    private Image mImgIcon;
    private Image mImgIconBg;
    private Text mTxtLevel;
    private Image mImgClass;
    private Image mImgClassBg;
    private Image mImgClassAdorn;
    private Image mImgHeroFrame;
    private StarCountCtrl mStarCountCtrl;

    private TeamViewHeroData mTeamViewHeroData;

    private void Awake()
    {
        this.mImgIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Img_HeroIcon");
        this.mImgIconBg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_HeroIconBg");

        this.mTxtLevel = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Level");

        this.mImgClass = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Class");
        this.mImgClassBg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_ClassBg");
        this.mImgClassAdorn = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Adorn");
        this.mImgHeroFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Frame");
        this.mStarCountCtrl = UGUITool.GetChildControl<StarCountCtrl>(this.gameObject, "Go_StarLevel");
    }

    public void InitCtrl(TeamViewHeroData heroData)
    {
        this.mTeamViewHeroData = heroData;
        this.ShowHero();
    }

    private void ShowHero()
    {
        RefActor refHeroActor = RefActor.GetRefData(mTeamViewHeroData.heroId);
        RefIcon.SetSprite(mImgIcon, refHeroActor.HeadIcon);

        // The hero's numeric class is cast to ActorClass to select both the class icon and its
        // background.
        string tClass = CatMathUtil.GetActorClassIcon((ActorClass)refHeroActor.Class);
        string tClassBg = CatMathUtil.GetActorClassIconBg((ActorClass)refHeroActor.Class);
        RefIcon.SetSprite(mImgClass, tClass);
        RefIcon.SetSprite(mImgClassBg, tClassBg);

        mTxtLevel.text = mTeamViewHeroData.level.ToString();
        mStarCountCtrl.ShowStar(mTeamViewHeroData.starNum);

        // The star count drives the adorn, background and frame sprite keys as well as the stars.
        // For example, starNum 3 gives "heroClassAdorn_3", "equipQualityBG_3" and
        // "heroQualityFrame_3".
        RefIcon.SetSprite(mImgClassAdorn, string.Format("heroClassAdorn_{0}", mTeamViewHeroData.starNum));

        RefIcon.SetSprite(mImgIconBg, string.Format("equipQualityBG_{0}", mTeamViewHeroData.starNum));
        RefIcon.SetSprite(mImgHeroFrame, string.Format("heroQualityFrame_{0}", mTeamViewHeroData.starNum));
    }
}
