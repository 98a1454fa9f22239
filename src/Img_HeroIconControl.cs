/*
 * Fills one hero icon on battle load and result screens: portrait, optional name and an experience
 * bar with gain text. Init compares the hero's stored level and experience with the server hero
 * info and writes the new values back through SetHeroLevelExp. If experience was gained, it
 * registers ChangeScb_EXP with the game timer to animate the bar. The other init methods only set
 * the portrait and hide the experience parts, and every init first clears the level-up image and
 * portrait through UnInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Img_HeroIconControl : MonoBehaviour
{
    private GameObject imgLevelUp;
    private Slider sldExp;
    private Text txtExp;
    private Text txtName;

    private HeroPortraitCtrl heroPortrait;

    float beginEXP;
    float endEXP;
    int OldLevel;
    float countTime = 0;
    float speed;

    void Awake()
    {
        txtExp = UGUITool.GetChildControl<Text>(gameObject, "Txt_EXP");
        imgLevelUp = gameObject.transform.Find("Img_LevelUP").gameObject;
        sldExp = UGUITool.GetChildControl<Slider>(gameObject, "Pgb_EXP");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        heroPortrait = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_HeroProtrait");
    }
    /// <summary>
    /// right teamwin hero
    /// </summary>
    public void InitTeamInfo(int _heroid)
    {
        UnInit();
        heroPortrait.SetContent(_heroid, 0, 0,0);
        txtExp.gameObject.SetActive(false);
        sldExp.gameObject.SetActive(false);
    }

    public void InitLoadPve(int _heroid)
    {
        UnInit();
        HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(_heroid);
        if (boHero != null)
        {
            heroPortrait.SetContent(boHero.id, boHero.rankLevel.Value, boHero.level.Value, boHero.starLevel.Value);
            txtExp.gameObject.SetActive(false);
            sldExp.gameObject.SetActive(false);
        }
        else
        {
            heroPortrait.SetContent(0, 0, 0, 0);
        }
    }

    /// <summary>
    /// 加载战斗
    /// </summary>
    public void Init(NetClient.HeroInfo1 _heroInfo,bool isShowExp = true)
    {
        UnInit();
        // Total experience gained; it drives both the text and whether the bar animates.
        int sumEXP = 0;
        HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(_heroInfo._hero_id);
        RefActor refActor = RefActor.GetRefData(_heroInfo._hero_id);

        if (boHero != null)
        {
            heroPortrait.SetContent(boHero.id,boHero.rankLevel.Value, boHero.level.Value, boHero.starLevel.Value);

            // Same level: the gain is the raw experience difference, and the bar runs between the
            // two fractions of that level's requirement; a requirement of 0 pins both ends to a
            // full bar.
            if (boHero.level.Value == _heroInfo._level)
            {
                imgLevelUp.SetActive(false);
                sumEXP = (int)_heroInfo._exp - boHero.exp.Value;

                RefExp refExp = RefExp.GetRefData(_heroInfo._level);
                if (refExp.ActorExp == 0)
                {
                    beginEXP = 1;
                    endEXP = 1;
                }
                else
                {
                    beginEXP = (float)boHero.exp.Value / (float)refExp.ActorExp;
                    endEXP = (float)_heroInfo._exp / refExp.ActorExp;
                }
            }
            else
            {
                // Level up: endEXP gains 1 per level crossed. With old level 3 at 50 of 100 and
                // new level 5 at 30 of 200, begin is 0.5, end is 0.15 plus 2, which is 2.15, and
                // the gain is the requirements of levels 3 and 4, minus 50, plus 30.
                RefExp refBeginExp = RefExp.GetRefData(boHero.level.Value);
                beginEXP = (float)boHero.exp.Value / (float)refBeginExp.ActorExp;

                RefExp refEndExp = RefExp.GetRefData(_heroInfo._level);
                endEXP = (float)_heroInfo._exp / refEndExp.ActorExp;

                for (int i = boHero.level.Value; i < _heroInfo._level; i++)
                {
                    RefExp refExp = RefExp.GetRefData(i);
                    sumEXP += refExp.ActorExp;
                    endEXP++;
                }
                sumEXP = sumEXP - boHero.exp.Value + (int)_heroInfo._exp;
            }

            // The level the bar animation counts up from.
            OldLevel = boHero.level.Value;
            HeroModule.BizHero.SetHeroLevelExp(_heroInfo._hero_id, _heroInfo._level, (int)_heroInfo._exp);
        }

        txtExp.gameObject.SetActive(isShowExp);
        sldExp.gameObject.SetActive(isShowExp);

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            txtName.gameObject.SetActive(true);

            if (boHero.rankLevel.Value == 0)
            {
                txtName.text = string.Format("{0}", GameMessage.GetLang(refActor.Name));
            }
            else
            {
                txtName.text = string.Format("{0} +{1}", GameMessage.GetLang(refActor.Name), boHero.rankLevel.Value);
            }
        }
        else
        {
            txtName.gameObject.SetActive(false);
        }

        // No gain means a full bar with the ExpFull text, and no animation is registered.
        if (sumEXP == 0)
        {
            txtExp.text = GameMessage.GetLang("ExpFull");
            sldExp.value = 1;
        }
        else
        {
            txtExp.text = string.Format("{0}+{1}", GameMessage.GetLang("Exp"), sumEXP);
        }

        if (sumEXP != 0)
        {
            // Clamp(x, 0, x) keeps the speed at x when it is positive and 0 otherwise, so the bar
            // never runs backward.
            speed = Mathf.Clamp(endEXP - beginEXP, 0, endEXP - beginEXP);
            sldExp.value = beginEXP;
            countTime = 0;
            GameTimer.Instance.UpdateCallBack.Add(ChangeScb_EXP);
        }
    }

    void OnDestroy()
    {
        // The callback is removed only while GameBase is still valid, so teardown of the game
        // itself does not touch the timer.
        if (SingletonMonoBehaviour<GameBase>.IsValid())
        {
            GameTimer.Instance.UpdateCallBack.Del(ChangeScb_EXP);
        }
    }

    public void UnInit()
    {
        imgLevelUp.SetActive(false);
        heroPortrait.SetContent(0,0,0,0);
    }

    private void ChangeScb_EXP(float _deltaTimie)
    {
        // The bar waits 2 seconds, then moves speed per second until 3 seconds, so about one
        // second covers the distance from beginEXP to endEXP before the callback removes itself.
        countTime += Time.deltaTime;
        if (countTime > 2)
        {
            sldExp.value = sldExp.value + speed * Time.deltaTime;
            // On wrapping past full, the bar drops back by one and the portrait steps up one
            // level with the level-up effect.
            if (sldExp.value >= 1 && endEXP >= 1)
            {
                sldExp.value -= 1;
                heroPortrait.SetLevel(++OldLevel);
                imgLevelUp.SetActive(true);
                Singleton<SFXPlay>.Instance.Stop(imgLevelUp.gameObject);
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgLevelUp.gameObject,"E_UI_Upgrade",1,true, WindowType.Modal);
            }

            if (countTime > 3)
            {
                GameTimer.Instance.UpdateCallBack.Del(ChangeScb_EXP);
            }
        }
    }
}
