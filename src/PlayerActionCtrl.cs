/*
 * Player action controller that caches the actor as Player, turns toward attack directions at once
 * and can hold back combo commands while needWaitAttackEnd is set.
 */
using UnityEngine;

public class PlayerActionCtrl : ActorActionCtrl
{
    protected Player playerCache;

    private bool needWaitAttackEnd = false;

    protected override void OnStart()
    {
        base.OnStart();
        playerCache = actor as Player;
    }

    protected override void InitCommandDic()
    {
        base.InitCommandDic();
    }

    public override bool ComboAttack(ActionCmd _cmd)
    {
        // While the flag is set, every combo command is reported as handled without attacking. The
        // first call made after the actor stops attacking clears the flag, and that call also
        // returns true.
        if(needWaitAttackEnd)
        {
            if(!this.actor.IsAttacking)
            {
                needWaitAttackEnd = false;
            }

            return true;   
        }

        bool result = true;
        result = base.ComboAttack(_cmd);
        // Commands flagged waitForFinish are marked complete right after the combo call.
        if (_cmd.waitForFinish)
        {
            _cmd.SetComplete();
            return result;
        }           
        return result;
    }

    private bool ProcessCharge(Vector3 _targetPos)
    {        
        return true;
    }

    protected override void Attack_FaceDirection(Vector3 _dir)
    {
        actor.FaceDirectionImmediately(_dir);
    }
}
