/*
 * Builds a mob's behaviour tree once, in InitAICtrl, choosing a boss tree or a minion tree by
 * actor type. Each branch node runs its true action when its condition holds and its false action
 * otherwise, so the trees are chains of fallbacks. With a target within 32, a boss tries skills 1,
 * 2 and 3 under HP thresholds, then a combo attack when close, then moving to the target. With no
 * such target, it searches for one or heads to the origin. Other mobs run only while the boss
 * condition holds. They try skills 1 and 2 and otherwise close in on their target.
 */
using UnityEngine;
public class MobAI : ControledActorAI
{
    public override void InitAICtrl()
    {
        AiCtrl = new AIAction_Controller();

        // Boss checks run in the order skill 1, skill 2, skill 3, then combo, each failing branch
        // falling through to the next.
        if (ActorData.ActorType == EActorType.Boss)
        {
            // if no condition, the node will not run in action
            AiCtrl.SetCondition(new AICondition_Alive());

            AIAction_BranchNode branchCheckEnemy = AIAction_BranchNode.Create("branchCheckEnemy");
            // 32 is the engage distance, and the same radius is used when searching for a new
            // enemy.
            branchCheckEnemy.SetCondition(new AICondition_TargetDistance(32, CatMathUtil.EValueCompareType.LessOrEquals));

            //try skill 1
            AIAction_BranchNode branchTrySkill1 = AIAction_BranchNode.Create("branchTrySkill1");
            // Skill 1 needs HP below 70%, skill 2 below 80% and skill 3 below 90%. At 75% HP only
            // skills 2 and 3 qualify, and skill 2 is tried first.
            branchTrySkill1.SetCondition(AICondition_SetNode.Create("cndsetTrySkill1", EAIConditionType.AND, new AIConditionNode[]{
                new AICondition_SelfPercentHP(0.7f,CatMathUtil.EValueCompareType.Less),
                new AICondition_CheckUseSkill(1, 0f, true, false, false),
            }));
            branchTrySkill1.SetAction(new AIAction_UseSkill(1, false), true);
            //try skill 2
            AIAction_BranchNode branchTrySkill2 = AIAction_BranchNode.Create("branchTrySkill2");
            branchTrySkill2.SetCondition(AICondition_SetNode.Create("cndsetTrySkill2", EAIConditionType.AND, new AIConditionNode[]{
                new AICondition_SelfPercentHP(0.8f,CatMathUtil.EValueCompareType.Less),
                new AICondition_CheckUseSkill(2, 0f, true, false, false),
            }));
            branchTrySkill2.SetAction(new AIAction_UseSkill(2, false), true);
            //try skill 3
            AIAction_BranchNode branchTrySkill3 = AIAction_BranchNode.Create("branchTrySkill3");
            branchTrySkill3.SetCondition(AICondition_SetNode.Create("cndsetTrySkill3", EAIConditionType.AND, new AIConditionNode[]{
                new AICondition_SelfPercentHP(0.9f,CatMathUtil.EValueCompareType.Less),
                new AICondition_CheckUseSkill(3, 0f, true, false, false),
            }));
            branchTrySkill3.SetAction(new AIAction_UseSkill(3, false), true);

            //if target too close, try combo attack
            AIAction_BranchNode branchComboAttack = AIAction_BranchNode.Create("branchComboAttack");
            // Within 3.5 the boss uses a combo attack; farther away, its false action moves it
            // toward the target.
            branchComboAttack.SetCondition(new AICondition_TargetDistance(3.5f, CatMathUtil.EValueCompareType.LessOrEquals));
            branchComboAttack.SetAction(new AIAction_ComboAttack(), true);

            branchTrySkill1.SetAction(branchTrySkill2, false);
            branchTrySkill2.SetAction(branchTrySkill3, false);
            branchTrySkill3.SetAction(branchComboAttack, false);
            branchComboAttack.SetAction(new AIAction_MoveToTarget(), false);

            //if all failed
            AIAction_BranchNode branchMoveToPosition = AIAction_BranchNode.Create("branchMoveToPosition");
            // With no enemy found, the boss idles when the position check against Vector3.zero
            // with 1 passes, and otherwise moves to Vector3.zero.
            branchMoveToPosition.SetCondition(new AICondition_CheckPosition(Vector3.zero, 1f));
            branchMoveToPosition.SetAction(new AIAction_Idle(), true);
            branchMoveToPosition.SetAction(new AIAction_MoveToPosition(Vector3.zero), false);

            // With BREAK_IF_TRUE the sequence stops at the first action that succeeds, so the
            // position branch runs after a failed search.
            AIAction_SequenceNode seqSearchEnemy = AIAction_SequenceNode.Create("seqSearchEnemy", EAIActionSequenceType.BREAK_IF_TRUE);
            seqSearchEnemy.AddAction(new AIAction_SearchOneEnemyByDistance(32));
            seqSearchEnemy.AddAction(branchMoveToPosition);
            branchCheckEnemy.SetAction(branchTrySkill1, true);
            branchCheckEnemy.SetAction(seqSearchEnemy, false);

            AiCtrl.SetAction(branchCheckEnemy, true);
        }
        else
        {
            // Non-boss mobs act only while the boss condition holds, and then only while they are
            // alive.
            AiCtrl.SetCondition(new AICondition_BossAlive());

            AIAction_BranchNode branchAlive = AIAction_BranchNode.Create("branchAlive");
            branchAlive.SetCondition(new AICondition_Alive());

            AIAction_BranchNode branchSummon = AIAction_BranchNode.Create("branchSummon");
            branchSummon.SetCondition(new AICondition_TimesLimit(1));

            AIAction_BranchNode branchCheckEnemy = AIAction_BranchNode.Create("branchCheckEnemy");
            branchCheckEnemy.SetCondition(new AICondition_TargetDistance(32, CatMathUtil.EValueCompareType.LessOrEquals));
            //try skill 1
            AIAction_BranchNode branchTrySkill1 = AIAction_BranchNode.Create("branchTrySkill1");
            // Unlike the boss tree, skill use here has no HP threshold.
            branchTrySkill1.SetCondition(new AICondition_CheckUseSkill(1, 0f, true, false, false));
            //try skill 2
            AIAction_BranchNode branchTrySkill2 = AIAction_BranchNode.Create("branchTrySkill2");
            branchTrySkill2.SetCondition(new AICondition_CheckUseSkill(2, 0f, true, false, false));

            // if no enmey, move to nearest enemy then do branchCheckEnemy again
            AIAction_SequenceNode seqSearchEnemy = AIAction_SequenceNode.Create("seqSearchEnemy");
            seqSearchEnemy.AddAction(new AIAction_SearchOneEnemyByDistance(32));
            seqSearchEnemy.AddAction(new AIAction_MoveToTarget());

            branchTrySkill1.SetAction(new AIAction_UseSkill(1, false), true);
            branchTrySkill1.SetAction(branchTrySkill2, false);
            branchTrySkill2.SetAction(new AIAction_UseSkill(2, false), true);
            branchTrySkill2.SetAction(new AIAction_MoveToTarget(), false);

            branchCheckEnemy.SetAction(branchTrySkill1, true);
            branchCheckEnemy.SetAction(seqSearchEnemy, false);

            branchAlive.SetAction(branchCheckEnemy, true);

            // The root is attached on the true side.
            AiCtrl.SetAction(branchAlive, true);
        }

    }
}
