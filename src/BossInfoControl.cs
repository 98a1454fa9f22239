/*
 * Shows the boss banner. Init takes the boss's ActorInfo and either fills in and shows the icon,
 * name, level, blood bar and super armor bar, or hides them all when given null. For a shown boss,
 * its Hp and SuperArmor values are subscribed into a list. That list is disposed before the next
 * boss is subscribed and in Dispose. The change handlers redraw the bars against the stored boss's
 * current maximums, and GetBossInfo returns the last ActorInfo passed to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;


public class BossInfoControl : MonoBehaviour
{

    private const string BOSSBATI_READY_EFFECTNAME = "E_UI_BossBaTiReady";
    private const string BOSSBATI_EMPTY_EFFECTNAME = "E_UI_BossBaTiEmpty";


    public GameObject goBG;
    public Image bossIcon;
    public MultipleBar bossBloodBar;
    public MultipProgress bossBatiBar;
    public Text txtLevelBoss;
    public Text txtNameBoss;

    /// <summary>
    /// The boss last given to Init; it is null while no boss is shown.
    /// </summary>
    ActorInfo bossInfo = null;

    /// <summary>
    /// Holds the current boss's Hp and SuperArmor subscriptions.
    /// </summary>
    List<IDisposable> subscribe = new List<IDisposable>();

    void Awake()
    {
    }


    public void Init(ActorInfo _bossInfo)
    {
        // Passing the same non-null boss again returns early, so its subscriptions are not
        // rebuilt. Null always passes through and hides the banner.
        if (_bossInfo != null && bossInfo == _bossInfo)
        {
            return;
        }
        bossInfo = _bossInfo;
        OnBossComeOrGo(bossInfo);
    }

    public void Dispose()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    private void OnBossComeOrGo(ActorInfo _info)
    {
        if (_info != null)
        {
            goBG.SetActive(true);
            bossBloodBar.gameObject.SetActive(true);
            bossBatiBar.gameObject.SetActive(true);
            bossIcon.gameObject.SetActive(true);
            txtLevelBoss.gameObject.SetActive(true);
            txtNameBoss.gameObject.SetActive(true);
            txtNameBoss.text = RefLanguage.GetLanguage(_info.Refdata.Name).Content;
            // The level shown depends on the dungeon type: challenge, tower and trial read it from
            // their config. The novice dungeon uses a fixed 99 and every other type shows 0.
            int stageLv = 0;
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
            {
                RefChallenge challengeRef = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
                stageLv = challengeRef.stageLv;
            }
            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
            {
                ITowerModel _towerMoudle = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                stageLv = RefTower.GetRefdata(_towerMoudle.GetCurrentFightTowerId()).stageLv;
            }
            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
            {
                ITrialModel _trialModule = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                RefTrial refTrial = RefTrial.GetRefdata(_trialModule.GetCurTrialId());
                stageLv = refTrial.stageLv;
            }
            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
            {
                stageLv = 99;
            }

            // Online play shows an empty level text. Otherwise the LvKey text is followed by the
            // number, for example the LvKey text then 99 in the novice dungeon.
            txtLevelBoss.text = Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online ? string.Format("{0}{1}", GameMessage.GetLang("LvKey"), stageLv) : string.Empty;

            string[] bloodBarPath = new string[]
            {
                "BossBloodBar00",
                "BossBloodBar01",
                "BossBloodBar02",
                "BossBloodBar03",
            };
            // LifeBarNum tells the bar how many layers to draw, and the four bar styles are passed
            // alongside it.
            int barNum = _info.Refdata.LifeBarNum;
            float cHp = _info.Properties.Hp.Value;
            float mHp = _info.Properties.MaxHp.Value;
            bossBloodBar.Init(bloodBarPath, barNum, cHp, mHp);

            float cSSA = _info.Properties.SuperArmor.Value;
            float mSSA = _info.Properties.MaxSuperArmor.Value;
            // The super armor bar takes a fraction. For example, 30 of 120 gives 0.25.
            bossBatiBar.Init(cSSA / mSSA);

            // The previous boss's subscriptions are dropped first so its changes no longer drive
            // these bars.
            UGUITool.DisposeSubscribeList(subscribe);
            subscribe.Add(_info.Properties.Hp.Subscribe(x => OnBossHpChange(x)));
            subscribe.Add(_info.Properties.SuperArmor.Subscribe(x => OnBossSuperArmorChange(x)));
        }
        else
        {
            goBG.SetActive(false);
            bossBloodBar.gameObject.SetActive(false);
            bossBatiBar.gameObject.SetActive(false);
            bossIcon.gameObject.SetActive(false);
            txtLevelBoss.gameObject.SetActive(false);
            txtNameBoss.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Hp changes are ignored while no boss is stored. The bar is scaled against the stored boss's
    /// current MaxHp.
    /// </summary>
    private void OnBossHpChange(int _hp)
    {
        if (bossInfo == null)
        {
            return;
        }
        if (bossInfo.Properties != null && bossInfo.Properties.MaxHp != null)
        {
            bossBloodBar.SetValue(_hp, bossInfo.Properties.MaxHp.Value);
        }
    }

    private void OnBossSuperArmorChange(int _superArmor)
    {
        if (bossInfo == null)
        {
            return;
        }
        if (bossInfo.Properties != null && bossInfo.Properties.MaxSuperArmor != null)
        {
            // The float cast avoids integer division: 45 of 90 gives 0.5 rather than 0.
            bossBatiBar.SetValue(_superArmor / (float)bossInfo.Properties.MaxSuperArmor.Value);
        }
    }

    void OnBossSuperArmorToMax()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(bossBatiBar.gameObject, BOSSBATI_READY_EFFECTNAME, 1.0f, false, WindowType.Normal, 0);
    }
    /// <summary>
    /// The empty-armor effect is started here and stopped by the same name in
    /// OnBossSuperArmorExitEmpty, so the two calls pair up on the armor bar.
    /// </summary>
    void OnBossSuperArmorEnterEmpty()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(bossBatiBar.gameObject, BOSSBATI_EMPTY_EFFECTNAME, 1.0f, false, WindowType.Normal, 0);
    }
    void OnBossSuperArmorExitEmpty()
    {
        Singleton<SFXPlay>.Instance.Stop(bossBatiBar.gameObject, BOSSBATI_EMPTY_EFFECTNAME);
    }

    //获取实际boss的ActorInfo信息
    public ActorInfo GetBossInfo()
    {
        return bossInfo;
    }
}
