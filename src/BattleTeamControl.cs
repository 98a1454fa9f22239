/*
 * Drives the three hero portrait slots of the battle team panel. Init picks where the team comes
 * from (the async enemy team, the networked enemy actors, or the local player's three heroes) and
 * passes it to InitBattleTeamInfo. That method stores the three Player references, wires each
 * slot's button and subscribes to the hero's IsCaptain, IsAlive and Hp values. Those subscriptions
 * then set the greying, button state, portrait scale, blood bar style and where the shared captain
 * flag sits. A portrait click or JoyStickChangeCaptain swaps a hero with the captain by rewriting
 * PlayerMgr's captain, second and third slots. Dispose must be called to remove the reborn handler
 * that Init adds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UniRx;

public class BattleTeamControl : MonoBehaviour
{
    public bool IsAsyncBattle;
    public bool IsDuelistEnemy;
    public GameObject goHero01;
    public GameObject goHero02;
    public GameObject goHero03;
    public GameObject goCaptainFlag;
    public Button btnHero01;
    public Button btnHero02;
    public Button btnHero03;
    public ImageEffect imgHero01;
    public ImageEffect imgHero02;
    public ImageEffect imgHero03;
    public MultipleBar mtbHeroBlood01;
    public MultipleBar mtbHeroBlood02;
    public MultipleBar mtbHeroBlood03;
    Player hero01;
    Player hero02;
    Player hero03;

    /// <summary>
    /// InstId of the hero that was captain before the last joystick swap. GetActor2 uses it so
    /// repeated presses rotate through the team instead of swapping back and forth between two
    /// heroes.
    /// </summary>
    private long __lastCaptainInstId;
    /// <summary>
    /// Uniform scale for portraits of heroes that are not captain. Init overwrites it with the
    /// BattleWinUnCaptainShrinkRatio config value, so 0.8 holds only before Init runs.
    /// </summary>
    private float UNCANPTAIN_SHRINK_RATIO = 0.8f;


    /// <summary>
    /// 设置头像显示状态
    /// </summary>
    /// <param name="_indexList">显示的头像队列</param>
    public void SetHeroHeadPortraitActive(List<int> _indexList)
    {
        // A null list hides all three portraits. Otherwise slot n is shown only when the list
        // contains n, counting from 1. For example, {1, 3} shows the first and third portraits and
        // hides the second.
        if (_indexList == null)
        {
            goHero01.SetActive(false);
            goHero02.SetActive(false);
            goHero03.SetActive(false);
        }
        else
        {
            goHero01.SetActive(_indexList.Contains(1));
            goHero02.SetActive(_indexList.Contains(2));
            goHero03.SetActive(_indexList.Contains(3));
        }
    }

    public void Dispose()
    {
        // Removes the handler added in Init. Without this call the manager singleton keeps a
        // reference to this component and goes on rebuilding its portraits after it is gone.
        Singleton<BattleWinMgr>.Instance.HeroRebornEvent -= this.OnHeroReborn;
    }


    public void Init()
    {
        UNCANPTAIN_SHRINK_RATIO = RefGeneral.GetFloatValue("BattleWinUnCaptainShrinkRatio", 0);
        // When heroes are reborn the event passes the new team, and OnHeroReborn runs
        // InitBattleTeamInfo again with it.
        Singleton<BattleWinMgr>.Instance.HeroRebornEvent += this.OnHeroReborn;
        if (IsAsyncBattle)
        {
            InitBattleTeamInfo(
                Singleton<PlayerMgr>.Instance.GetAsyncEnemyTeam(1),
                Singleton<PlayerMgr>.Instance.GetAsyncEnemyTeam(2),
                Singleton<PlayerMgr>.Instance.GetAsyncEnemyTeam(3)
            );
        }
        else if (IsDuelistEnemy)
        {
            // With fewer than three enemy actors the missing slots stay null, and any actor that
            // is not a Player also becomes null through the as cast. InitBattleTeamInfo then hides
            // those slots. For example, two actors leave e3 null and the third portrait hidden.
            List<Actor> tempActors = Singleton<NetBattleMgr>.Instance.EnemyActors();
            Player e1 = null, e2 = null, e3 = null;
            if (tempActors.Count >= 1)
            { e1 = tempActors[0] as Player; }
            if (tempActors.Count >= 2)
            { e2 = tempActors[1] as Player; }
            if (tempActors.Count >= 3)
            { e3 = tempActors[2] as Player; }

            InitBattleTeamInfo(e1, e2, e3);
        }
        else
        {
            InitBattleTeamInfo(
                Singleton<PlayerMgr>.Instance.GetMainHero(),
                Singleton<PlayerMgr>.Instance.GetSecondHero(),
                Singleton<PlayerMgr>.Instance.GetThirdHero()
            );
        }

        // While the stage is in show time, all portraits are greyed and locked. The subscription
        // is disposed together with this GameObject.
        Singleton<StageMgr>.Instance.Stage.InShowTime.Subscribe(x => OnInAndOutTeamSkillShow(x)).AddTo(gameObject);
    }

    // 玩家队长时间选择其中一个角色，队长与之交换
    private void OnPlayerSelect(Player _player)
    {
        // 异步对战不允许换队长
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            return;
        }

        // The captain is read from PlayerMgr at click time rather than taken from hero01, because
        // swaps reorder PlayerMgr's slots while the portrait slots stay fixed.
        Actor _mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // A captain without a switch handler, or one under the ReturnHome control, cannot hand
        // over captaincy, so the click is ignored.
        if (_mainHero.GetSwitchHandler() == null)
        {
            return;
        }
        if (_mainHero.UnderControlMgr.HasUnderControl(UnderControl.ReturnHome))
        {
            return;
        }
        // 自定义地牢模式切换角色要走别的逻辑
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            NewUGCDungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
            NewUGCBattleManager mgr = dungeon.BattleMgr as NewUGCBattleManager;
            Actor _newCaptainActor = _player;
            if (_mainHero == _newCaptainActor)
            { return; }
            if (!mgr.IsHeroSwitchEnable())
            { return; }
            // Picking a missing or dead hero does nothing, as does picking the current captain or
            // clicking while the UGC manager has switching disabled.
            if (_player == null || _player.ActorData == null || _player.ActorData.IsDead())
            {
                return;
            }
            // The slots are swapped locally first, and then the UGC battle manager is told to
            // switch from the old captain to the new one.
            ExChangeActor(_mainHero, _newCaptainActor);
            mgr.SwitchHero(_mainHero, _newCaptainActor, true);
        }
        else
        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                // In online play the swap is not applied at once. It runs in the callback given to
                // DoSwitchLeader, and it is skipped if the chosen hero is already the captain. The
                // InstId is narrowed to ushort for that call.
                Singleton<NetBattleMgr>.Instance.DoSwitchLeader((ushort)_player.InstId, () =>
                {
                    Actor _newCaptainActor = _player;
                    if (_mainHero != _newCaptainActor)
                    {
                        ExChangeActor(_mainHero, _newCaptainActor);
                    }
                });
            }
            else
            {
                // Offline, the swap happens immediately, and choosing the current captain changes
                // nothing.
                Actor _newCaptainActor = _player;
                if (_mainHero != _newCaptainActor)
                {
                    ExChangeActor(_mainHero, _newCaptainActor);
                }
            }            
        }
    }

    
    /// <summary>
    /// In the novice dungeon a per-slot flag on NoviceStage can block captain switching for this
    /// portrait. In every other dungeon type the click goes straight to OnPlayerSelect.
    /// </summary>
    private void BtnHero_OnClick01()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
        {
            NoviceStage mgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (!mgr.isFirstHeroCanSwitchCaptain)
            {
                // 新手场景第1个主角切换功能被关闭
                return;
            }
        }
        OnPlayerSelect(hero01);
    }
    /// <summary>
    /// Same as the first slot's handler, but gated by the second-hero flag.
    /// </summary>
    private void BtnHero_OnClick02()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
        {
            NoviceStage mgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (!mgr.isSecondHeroCanSwitchCaptain)
            {
                // 新手场景第2个主角切换功能被关闭
                return;
            }
        }
        OnPlayerSelect(hero02);
    }
    /// <summary>
    /// Same as the first slot's handler, but gated by the third-hero flag.
    /// </summary>
    private void BtnHero_OnClick03()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
        {
            NoviceStage mgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (!mgr.isThirdHeroCanSwitchCaptain)
            {
                // 新手场景第3个主角切换功能被关闭
                return;
            }
        }
        OnPlayerSelect(hero03);
    }


    /// <summary>
    /// Bound to hero01's IsAlive. A death greys the portrait and disables its button, and a revival
    /// undoes both.
    /// </summary>
    private void OnHeroDead01(bool _isAlive)
    {
        if (_isAlive)
        {
            imgHero01.EndGray();
        }
        else
        {
            imgHero01.BeginGray();
        }
        btnHero01.interactable = _isAlive;
        // Outside online play a death also starts the captain handover in OnActorDead. In online
        // play that handover is not triggered from here.
        if (!_isAlive && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            OnActorDead(hero01);
        }
    }
    private void OnHeroDead02(bool _isAlive)
    {
        if (_isAlive)
        {
            imgHero02.EndGray();
        }
        else
        {
            imgHero02.BeginGray();
        }
        btnHero02.interactable = _isAlive;
        if (!_isAlive && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            OnActorDead(hero02);
        }
    }
    private void OnHeroDead03(bool _isAlive)
    {
        if (_isAlive)
        {
            imgHero03.EndGray();
        }
        else
        {
            imgHero03.BeginGray();
        }
        btnHero03.interactable = _isAlive;
        if (!_isAlive && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            OnActorDead(hero03);
        }
    }
    /// <summary>
    /// Bound to hero01's IsCaptain. Changes for a dead hero are ignored, so its greyed portrait
    /// keeps its scale and bar.
    /// </summary>
    private void OnHeroBeCaptain01(bool _isCaptain)
    {
        if (!hero01.ActorData.IsAlive.Value)
        {
            return;
        }
        // The captain is shown at full size. Others are scaled by the ratio: with 0.8, localScale
        // becomes (0.8, 0.8, 0.8).
        goHero01.transform.localScale = _isCaptain ? Vector3.one : (UNCANPTAIN_SHRINK_RATIO * Vector3.one);

        if (_isCaptain)
        {
            mtbHeroBlood01.Init(new string[] { "CaptainBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            // The single captain flag object is reparented under the new captain's portrait. Only
            // the captain branch moves it, so it follows whichever hero last became captain.
            UGUITool.SetParentEx(goHero01.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            // As the first sibling it is drawn before, and so behind, the portrait's other
            // children.
            goCaptainFlag.transform.SetAsFirstSibling();
        }
        else
        {
            // A hero losing captaincy only switches to the teammate bar style. The flag is moved
            // by the new captain's handler instead.
            mtbHeroBlood01.Init(new string[] { "TeammateBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
        }
    }
    /// <summary>
    /// Same captain handling as the first slot, applied to hero02's portrait, bar and the shared
    /// flag.
    /// </summary>
    private void OnHeroBeCaptain02(bool _isCaptain)
    {
        if (!hero02.ActorData.IsAlive.Value)
        {
            return;
        }
        goHero02.transform.localScale = _isCaptain ? Vector3.one : (UNCANPTAIN_SHRINK_RATIO * Vector3.one);

        if (_isCaptain)
        {
            mtbHeroBlood02.Init(new string[] { "CaptainBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            UGUITool.SetParentEx(goHero02.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
        }
        else
        {
            mtbHeroBlood02.Init(new string[] { "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
        }
    }
    /// <summary>
    /// Same captain handling as the first slot, applied to hero03's portrait, bar and the shared
    /// flag.
    /// </summary>
    private void OnHeroBeCaptain03(bool _isCaptain)
    {
        if (!hero03.ActorData.IsAlive.Value)
        {
            return;
        }
        goHero03.transform.localScale = _isCaptain ? Vector3.one : (UNCANPTAIN_SHRINK_RATIO * Vector3.one);

        if (_isCaptain)
        {
            mtbHeroBlood03.Init(new string[] { "CaptainBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            UGUITool.SetParentEx(goHero03.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
        }
        else
        {
            mtbHeroBlood03.Init(new string[] { "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
        }
    }
    /// <summary>
    /// MaxHp is read fresh on each Hp change, so the bar ratio stays right if the maximum has
    /// changed.
    /// </summary>
    private void OnHeroHpChange01(int _hp)
    {
        mtbHeroBlood01.SetValue(_hp, hero01.ActorData.Properties.MaxHp.Value);
    }
    private void OnHeroHpChange02(int _hp)
    {
        mtbHeroBlood02.SetValue(_hp, hero02.ActorData.Properties.MaxHp.Value);
    }
    private void OnHeroHpChange03(int _hp)
    {
        mtbHeroBlood03.SetValue(_hp, hero03.ActorData.Properties.MaxHp.Value);
    }

    /// <summary>
    /// Entering show time greys and locks all three slots, including hidden ones. Leaving it
    /// re-enables only slots whose hero exists and is alive, so dead heroes stay grey.
    /// </summary>
    private void OnInAndOutTeamSkillShow(bool _inShowTime)
    {
        if (_inShowTime)
        {
            imgHero01.BeginGray();
            imgHero02.BeginGray();
            imgHero03.BeginGray();
            btnHero01.interactable = false;
            btnHero02.interactable = false;
            btnHero03.interactable = false;
        }
        else
        {
            if (hero01 != null && hero01.ActorData.IsAlive.Value)
            {
                imgHero01.EndGray();
                btnHero01.interactable = true;
            }
            if (hero02 != null && hero02.ActorData.IsAlive.Value)
            {
                imgHero02.EndGray();
                btnHero02.interactable = true;
            }
            if (hero03 != null && hero03.ActorData.IsAlive.Value)
            {
                imgHero03.EndGray();
                btnHero03.interactable = true;
            }
        }
    }
    /// <summary>
    /// Acts only when the dead hero is PlayerMgr's current captain. If neither teammate is alive,
    /// nothing changes.
    /// </summary>
    private void OnActorDead(Player _hero)
    {
        Actor heroActor = _hero as Actor;
        Actor actor1 = Singleton<PlayerMgr>.Instance.GetMainHero();
        Actor actor2 = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor actor3 = Singleton<PlayerMgr>.Instance.GetThirdHero();

        // In async battles captaincy is not reassigned. Only the camera moves on, to the second
        // hero if alive, otherwise to the third.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            if (heroActor == actor1)
            {
                if (actor2 && actor2.ActorData.IsAlive.Value)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor2.transform, false);
                }
                else if (actor3 && actor3.ActorData.IsAlive.Value)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor3.transform, false);
                }
            }
        }
        else
        {
            if (heroActor == actor1)
            {
                if (actor2 && actor2.ActorData.IsAlive.Value)
                {
                    // The living second hero becomes captain and the dead one takes its slot. The
                    // third hero is used only when the second is dead or missing.
                    Singleton<PlayerMgr>.Instance.SetCaptainActor(actor2);
                    Singleton<PlayerMgr>.Instance.SetSecondActor(heroActor);

                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                    {
                        NewUGCDungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
                        NewUGCBattleManager mgr = dungeon.BattleMgr as NewUGCBattleManager;
                        // In UGC mode the battle manager is also told about the forced switch.
                        mgr.SwitchHero(heroActor, actor2, true);
                    }
                }
                else if (actor3 && actor3.ActorData.IsAlive.Value)
                {
                    Singleton<PlayerMgr>.Instance.SetCaptainActor(actor3);
                    Singleton<PlayerMgr>.Instance.SetThirdActor(heroActor);

                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                    {
                        NewUGCDungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
                        NewUGCBattleManager mgr = dungeon.BattleMgr as NewUGCBattleManager;
                        mgr.SwitchHero(heroActor, actor3, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebinds the portraits to the heroes the reborn event supplies.
    /// </summary>
    private void OnHeroReborn(Player _mainHero, Player _secondHero, Player _thirdHero)
    {
        InitBattleTeamInfo(_mainHero, _secondHero, _thirdHero);
    }

    /// <summary>
    /// The slots of the two actors are found by comparing them with PlayerMgr's current main and
    /// second hero, and anything else is counted as third. Each actor is then written into the
    /// other's slot.
    /// </summary>
    private void ExChangeActor(Actor _actor01, Actor _actor02)
    {
        Actor mainActor = Singleton<PlayerMgr>.Instance.GetMainHero();

        var handler = mainActor.GetSwitchHandler();
        // A missing switch handler means the captain is under control. A warning is logged and all
        // slots are left unchanged.
        if (handler == null)
        {
            CatDebugger.LogWarning("当前角色处于受控状态，不能切换队长");
            return;
        }
        Actor secondActor = Singleton<PlayerMgr>.Instance.GetSecondHero();
        // Example: captain A, second B, third C, and ExChangeActor(A, C). That gives index1 = 0
        // and index2 = 2, so SetActor(0, C) and SetActor(2, A) leave C as captain and A third.
        int index1 = (_actor01 == mainActor) ? 0 : ((_actor01 == secondActor) ? 1 : 2);
        int index2 = (_actor02 == mainActor) ? 0 : ((_actor02 == secondActor) ? 1 : 2);
        SetActor(index1, _actor02);
        SetActor(index2, _actor01);
    }
    /// <summary>
    /// Slot index 0 is the captain, 1 the second hero and 2 the third. Any other index is ignored.
    /// </summary>
    private void SetActor(int _index, Actor _actor)
    {
        switch (_index)
        {
            case 0:
                Singleton<PlayerMgr>.Instance.SetCaptainActor(_actor);
                break;
            case 1:
                Singleton<PlayerMgr>.Instance.SetSecondActor(_actor);
                break;
            case 2:
                Singleton<PlayerMgr>.Instance.SetThirdActor(_actor);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each null hero hides its slot and skips all wiring for it, so later handlers for that slot
    /// are not subscribed.
    /// </summary>
    private void InitBattleTeamInfo(Player _hero01, Player _hero02, Player _hero03)
    {
        hero01 = _hero01;
        hero02 = _hero02;
        hero03 = _hero03;

        goHero01.SetActive(hero01 != null);
        goHero02.SetActive(hero02 != null);
        goHero03.SetActive(hero03 != null);

        if (hero01)
        {
            // Removing before adding keeps exactly one click handler when this runs again after a
            // reborn.
            btnHero01.onClick.RemoveListener(BtnHero_OnClick01);
            btnHero01.onClick.AddListener(BtnHero_OnClick01);
            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);
            // The first slot starts with the captain bar style and the second and third with the
            // teammate style. The IsCaptain subscriptions below then correct the style, scale and
            // flag for whoever is actually captain.
            mtbHeroBlood01.Init(new string[] { "CaptainBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            hero01.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain01(x)).AddTo(gameObject);
            hero01.ActorData.IsAlive.Subscribe(x => OnHeroDead01(x)).AddTo(gameObject);
            hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange01(x)).AddTo(gameObject);

            // The captain flag starts under the first portrait.
            UGUITool.SetParentEx(goHero01.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
        }

        if (hero02)
        {
            btnHero02.onClick.RemoveListener(BtnHero_OnClick02);
            btnHero02.onClick.AddListener(BtnHero_OnClick02);
            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);
            mtbHeroBlood02.Init(new string[] { "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            hero02.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain02(x)).AddTo(gameObject);
            hero02.ActorData.IsAlive.Subscribe(x => OnHeroDead02(x)).AddTo(gameObject);
            hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange02(x)).AddTo(gameObject);
        }

        if (hero03)
        {
            btnHero03.onClick.RemoveListener(BtnHero_OnClick03);
            btnHero03.onClick.AddListener(BtnHero_OnClick03);
            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);
            mtbHeroBlood03.Init(new string[] { "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            hero03.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain03(x)).AddTo(gameObject);
            hero03.ActorData.IsAlive.Subscribe(x => OnHeroDead03(x)).AddTo(gameObject);
            hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange03(x)).AddTo(gameObject);
        }
    }

    /// <summary>
    /// Picks the joystick swap partner. A living second or third hero that was not the previous
    /// captain is preferred, then any living second or third hero; with no living teammate it
    /// returns null.
    /// </summary>
    Actor GetActor2()
    {
        Actor secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();

        // Trace with captain A, second B, third C. The first press swaps in B and records A. The
        // second press skips A, now second, and picks C. The third press picks A again, so
        // captaincy cycles A, B, C.
        if (secondHero != null && secondHero.InstId != __lastCaptainInstId && !secondHero.ActorData.IsDead())
        {
            return secondHero;
        }
        if (thirdHero != null && thirdHero.InstId != __lastCaptainInstId && !thirdHero.ActorData.IsDead())
        {
            return thirdHero;
        }

        if (secondHero != null && !secondHero.ActorData.IsDead())
        {
            return secondHero;
        }
        if (thirdHero != null && !thirdHero.ActorData.IsDead())
        {
            return thirdHero;
        }


        return null;

    }

    public void JoyStickChangeCaptain()
    {
        Actor mActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        Actor assActor = GetActor2();

        // With no living teammate there is nothing to swap.
        if (assActor == null)
            return;

        ExChangeActor(mActor, assActor);
        // Records the outgoing captain, which is read before the swap, so the next call's
        // GetActor2 can skip it.
        __lastCaptainInstId = mActor.InstId;
        
    }
}
