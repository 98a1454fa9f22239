/*
 * Singleton input component. It reads the long-press combo interval from config, falling back to
 * 0.35, and throttles repeated common attacks while PressCommonAttack is called each frame.
 */
using UnityEngine;

public class KeyBordInputListener : SingletonMonoBehaviour<KeyBordInputListener>
{
    bool hasGetAxis = false;
    float attackInterval = 0;
    private float speedFactor = 1.0f;
    private BattleTeamControl battleTeamControl;

    private Player __captainPlayer
    {
        get { return Singleton<PlayerMgr>.Instance.GetMainHero(); }
    }

    private void Start()
    {
        attackInterval = RefGeneral.GetFloatValue("LongPressComboAttackTime", 0.35f);
    }

    float tempTimer = 0;
    private void PressCommonAttack()
    {
        // tempTimer starts at 0, so the first call attacks at once. Later calls attack once per
        // interval, e.g. every 0.35 s.
        tempTimer -= Time.deltaTime;
        if (tempTimer < 0)
        {
            tempTimer = attackInterval;
            Singleton<BattleWinMgr>.Instance.DoCommonAttack();
        }
    }
}
