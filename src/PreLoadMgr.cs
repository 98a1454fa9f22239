/*
 * Warms the asset cache for the heroes in the player's battle teams. It collects the distinct hero
 * ids across all teams and resolves each to its actor row. For each row it asks LocalAssetMgr to
 * preload the model Race_<modelId> and the animator controller
 * Exhibition_<modelId>_Animator_Controller. PreLoadWindows takes a window environment and an async
 * processor but runs no code.
 */
using System;
using System.Text;
using System.Collections.Generic;

public class PreLoadMgr : Singleton<PreLoadMgr> 
{
    public void PreLoadExhibitionActor()
    {
        int modelId = 0;
        StringBuilder readPath = null;
        List<int> heroIdList = null;
        List<BattleTeamBiz> bizList = Singleton<BattleTeamMgr>.Instance.GetAllBattleTeamBiz();

        heroIdList = new List<int>();
        for (int index = 0; index < bizList.Count; ++index)
        {
            List<int> idList = bizList[index].HeroList;
            for (int subIndex = 0; subIndex < idList.Count; ++subIndex)
            {
                // The Contains check keeps each id once, so a hero that sits in three teams is
                // preloaded only once.
                if (!heroIdList.Contains(idList[subIndex]))
                {
                    heroIdList.Add(idList[subIndex]);
                }
            }
        }

        for (int index = 0; index < heroIdList.Count; ++index)
        {
            int actorId = heroIdList[index];
            RefActor refActorData = RefActor.GetRefData(actorId);
            // Ids with no actor row are skipped. For model id 12 the two names built are Race_12
            // and Exhibition_12_Animator_Controller.
            if (refActorData != null)
            {
                modelId = refActorData.ModelId;
                readPath = new StringBuilder();
                readPath.Append("Race_");
                readPath.Append(modelId);
                // 预先加载角色模型
                CatDebugger.Log(string.Format("PreLoadExhibitionActor {0}", readPath.ToString()));
                  
                Singleton<LocalAssetMgr>.Instance.PreLoadActor(readPath.ToString());
                
                readPath = new StringBuilder();

                readPath.Append("Exhibition_");
                readPath.Append(modelId);
                readPath.Append("_Animator_Controller");

                // 预先加载角色动作
                Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(readPath.ToString());
            }
        }

    }


    public void PreLoadWindows(WindowEnvironment _environment, AsyncLoadLevelAdditiveProcessor _asyncProcessor)
    {
    }

}
