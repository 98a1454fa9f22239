/*
 * An actor's health and super armor bar that follows the actor's mount point. Init binds the
 * actor, sets the initial fills and level and decides whether the bar stays visible. It subscribes
 * to the Hp and SuperArmor properties, and each change updates its bar and shows it. Unless the
 * bar is always shown, a coroutine hides it after HideLifeBarTime. Subscriptions are rebuilt on
 * enable and in Init and disposed on disable, recycle and destroy. Recycle returns the bar to
 * LifeBarMgr's pool under its style.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LifeBar : FollowGameObject
{
    private bool isPlayerStyle = true;
    public Image imgBg;
    public MultipProgress mpbBloodBar;
    public MultipProgress mpbBatiBar;
    public RectTransform rectLevel;
    public Text txt_Level;
    public Text txt_Name;

    private Actor owner;
    private LifeBarStyle style;
    private Vector2 rectLevelOriginalPosition;
    private float duration;
    private bool isAlwaysShow; //默认隐藏 受到伤害显示 当血量小于20%的时候也显示
    private bool isShowing = false;
    private List<IDisposable> subscribe = new List<IDisposable>();

    protected override void OnAwake()
    {
        base.OnAwake();
        if (rectLevel != null)
            rectLevelOriginalPosition = rectLevel.anchoredPosition;
        // duration is the visible time of a bar that is not always shown, restarted by each Show.
        duration = RefGeneral.GetFloatValue("HideLifeBarTime");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Recycle();
    }

    private void SubscribeHpAndSuperArmor()
    {
        if (owner != null)
        {
            // Old subscriptions are disposed first, so calling this from both OnEnable and Init
            // does not double the callbacks.
            UGUITool.DisposeSubscribeList(subscribe);
            if (owner.ActorData == null)
            {
                CatDebugger.Log(string.Format("{0}的血条的订阅出错,", owner.name));
                return;
            }
            subscribe.Add(owner.ActorData.Properties.Hp.Subscribe(x =>
            {
                OnActorHpChange(x);
            }));
            subscribe.Add(owner.ActorData.Properties.SuperArmor.Subscribe(x =>
            {
                OnActorSuperArmorChange(x);
            }));
        }
    }
    private void OnEnable()
    {
        SubscribeHpAndSuperArmor();
    }

    private void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    public void Init(Actor _actor, LifeBarStyle _style, Vector3 _offSet, bool _isAlwaysShow = false, string _name = "")
    {
        owner = _actor;
        style = _style;
        // followObj and offset belong to FollowGameObject, which places the bar relative to the
        // mount point.
        followObj = _actor.MountPoint;
        offset = _offSet;
        gameObject.name = StringUtil.StringBuild("Lifebar_", _actor.name);
        int curHp = owner.ActorData.Properties.Hp.Value;
        int maxHp = owner.ActorData.Properties.MaxHp.Value;
        int curArmer = owner.ActorData.Properties.SuperArmor.Value;
        int maxArmer = owner.ActorData.Properties.MaxSuperArmor.Value;
        int level = owner.ActorData.Properties.MonstetLevel;
        ResetLevel(level);

        if (txt_Name != null)
        {
            txt_Name.text = _name;
        }
        // The bars take fractions; 300 of 1000 HP gives 0.3.
        mpbBloodBar.Init((float)curHp / (float)maxHp);
        if (mpbBatiBar != null)
        {
            mpbBatiBar.Init((float)curArmer / (float)maxArmer);
        }

        // Only standalone play honours _isAlwaysShow; every other gameplay type forces the bar
        // visible.
        if(Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            isAlwaysShow = _isAlwaysShow;
        }
        else
        {
            //联机血条始终存在
            isAlwaysShow = true;
        }
        SubscribeHpAndSuperArmor();
        // Hide returns at once unless isShowing is already true, so this only hides a bar that a
        // callback has shown.
        if (!isAlwaysShow)
            Hide();
    }

    public void ResetLevel(int level)
    {
        if (txt_Level != null)
        {
            txt_Level.text = level.ToString();
        }
    }

    public void Recycle()
    {
        Hide();
        UGUITool.DisposeSubscribeList(subscribe);
        // Recycle also runs from OnDestroy, so a destroyed bar is still handed back to LifeBarMgr.
        LifeBarMgr.Recycle(this, style);
        owner = null;
    }

    private void OnActorHpChange(int _hp)
    {
        // With no owner, no data or a dead owner, the bar only hides and no values are updated.
        if (owner == null || owner.ActorData == null || owner.ActorData.IsDead())
        {
            if (isShowing)
            {
                Hide();
            }
            return;
        }
        int maxHp = owner.ActorData.Properties.MaxHp.Value;
        if(mpbBloodBar)
        {
            mpbBloodBar.SetValue((float)_hp / (float)maxHp);
        }
        // Below 20% HP the bar switches to always shown for the rest of this binding; 150 of 1000
        // HP is 0.15. StopCoroutine by name matches the name-based StartCoroutine in Show,
        // cancelling the pending hide.
        if (!isAlwaysShow && ((float)_hp / (float)maxHp) < 0.2f)
        {
            isAlwaysShow = true;
            StopCoroutine("CO_WaitForHide");
        }
        if (!isShowing)
        {
            Show();
        }
    }
    private void OnActorSuperArmorChange(int _superArmor)
    {
        if (owner == null || owner.ActorData == null || owner.ActorData.IsDead())
        {
            if (isShowing)
            {
                Hide();
            }
            return;
        }
        int maxArmor = owner.ActorData.Properties.MaxSuperArmor.Value;
        if (mpbBatiBar)
        {
            mpbBatiBar.SetValue((float)_superArmor / (float)maxArmor);
        }

        if (!isShowing)
        {
            Show();
        }
    }
    private void Show()
    {
        // A dead owner is never shown.
        if (owner != null && owner.ActorData != null && owner.ActorData.IsDead())
        {
            return;
        }
        if (imgBg != null)
        {
            imgBg.gameObject.SetActiveEx(true);
        }
        if (mpbBloodBar != null)
        {
            mpbBloodBar.gameObject.SetActiveEx(true);
        }
        if (mpbBatiBar != null)
        {
            mpbBatiBar.gameObject.SetActiveEx(true);
        }
        isShowing = true;

        if (mpbBloodBar != null)
        {
            // Both bars are refreshed from current values, so a bar that was hidden reappears up
            // to date.
            int curHp = owner.ActorData.Properties.Get(ActorPropertyType.Hp).Value;
            int maxHp = owner.ActorData.Properties.Get(ActorPropertyType.MaxHp).Value;
            mpbBloodBar.SetValue((float)curHp / (float)maxHp);
        }
        if (mpbBatiBar != null)
        {
            int curArmor = owner.ActorData.Properties.Get(ActorPropertyType.SuperArmor).Value;
            int maxArmor = owner.ActorData.Properties.Get(ActorPropertyType.MaxSuperArmor).Value;
            mpbBatiBar.SetValue((float)curArmor / (float)maxArmor);
        }
        if (rectLevel != null)
        {
            rectLevel.anchoredPosition = rectLevelOriginalPosition;
        }

        // Restarting the coroutine gives each change a full duration of visibility.
        if (!isAlwaysShow)
        {
            StopCoroutine("CO_WaitForHide");
            StartCoroutine("CO_WaitForHide");
        }
    }

    private void Hide()
    {
        if (!isShowing)
            return;
        if (imgBg != null)
        {
            imgBg.gameObject.SetActiveEx(false);
        }
        if (mpbBloodBar != null)
        {
            mpbBloodBar.gameObject.SetActiveEx(false);
        }
        if (mpbBatiBar != null)
        {
            mpbBatiBar.gameObject.SetActiveEx(false);
        }
        if (rectLevel != null)
        {
            // The level label moves to zero while the bar is hidden; Show restores its saved
            // position.
            rectLevel.anchoredPosition = Vector2.zero;
        }

        isShowing = false;
    }

    private IEnumerator CO_WaitForHide()
    {
        // Counts down duration by frame time, then hides the bar.
        float timer = duration;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        Hide();
    }
}
