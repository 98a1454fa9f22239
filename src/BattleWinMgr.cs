using System;
using UniRx;

/// <summary>
/// The battle window's model: the hero the player controls, the auto-battle switch, and the
/// player's attack and skill buttons, which act on the controlled hero.
/// </summary>
public class BattleWinMgr
{
    public ReactiveProperty<Player> ControlledPlayer = new ReactiveProperty<Player>();
    public ReactiveProperty<bool> IsAutoBattle = new ReactiveProperty<bool>(false);

    /// <summary>
    /// Whether the battle clock runs; a pause window stops it until closed.
    /// </summary>
    public bool StartTiming = false;

    public event BroadcastCallBack EnterStageEvent;
    public event Action<Player, Player, Player> HeroRebornEvent;

    public void Init()
    {
        ControlledPlayer.Value = Singleton<PlayerMgr>.Instance.GetMainHero();
        StartTiming = true;
        MsgSender.RegisterMsg(SendType.AppointCaptain, OnAppointCaptain);
        MsgSender.RegisterMsg(SendType.EnterStage, OnEnterStage);
        MsgSender.RegisterMsg(SendType.HeroReborn, OnHeroReborn);
    }

    public void UnInit()
    {
        MsgSender.UnregisterMsg(SendType.AppointCaptain, OnAppointCaptain);
        MsgSender.UnregisterMsg(SendType.EnterStage, OnEnterStage);
        MsgSender.UnregisterMsg(SendType.HeroReborn, OnHeroReborn);
        StartTiming = false;
    }

    private void OnAppointCaptain(params object[] _objs)
    {
        ActorInfo captain = _objs.Length > 0 ? _objs[0] as ActorInfo : null;
        if (captain != null)
        {
            ControlledPlayer.Value = captain.Actor as Player;
        }
    }

    private void OnEnterStage(params object[] _objs)
    {
        if (EnterStageEvent != null)
        {
            EnterStageEvent(_objs);
        }
    }

    private void OnHeroReborn(params object[] _objs)
    {
        if (HeroRebornEvent != null)
        {
            PlayerMgr playerMgr = Singleton<PlayerMgr>.Instance;
            HeroRebornEvent(playerMgr.GetMainHero(), playerMgr.GetSecondHero(), playerMgr.GetThirdHero());
        }
    }

    public void DoCommonAttack()
    {
        if (ControlledPlayer.Value != null)
        {
            ControlledPlayer.Value.DoCommonAttack();
        }
    }

    public bool DoCastSpecialSkill()
    {
        return ControlledPlayer.Value != null && ControlledPlayer.Value.DoCastSpecialSkill();
    }

    /// <summary>
    /// _index counts the rage skills from 0.
    /// </summary>
    public bool DoCastAngerSkill(int _index)
    {
        return ControlledPlayer.Value != null && ControlledPlayer.Value.DoRageSkill(_index);
    }

    /// <summary>
    /// _index counts the skill buttons from 1.
    /// </summary>
    public bool DoCastSkill(int _index)
    {
        return ControlledPlayer.Value != null && ControlledPlayer.Value.DoCastMobaSkill(_index - 1);
    }

    public void DoCastTeamSkill()
    {
        if (ControlledPlayer.Value != null)
        {
            ControlledPlayer.Value.DoTeamSkill();
        }
    }
}
