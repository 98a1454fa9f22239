/*
 * Stands in for server-side hero training. RandomHeroTrainAccumulateValue rolls a stored
 * accumulated result per hero and remembers each hero's info. RequstHeroTrain later reads that
 * info to roll a fresh per-attempt result from the same level-based limits. AffirmHeroTrainResult
 * accepts every result, and TrainStone holds a spendable balance starting at 10000.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetClient;

//基础属性增加，10000砖石

public class HeroTrainTestSingleton : Singleton<HeroTrainTestSingleton>
{
    public const int HEROTRAIN_DISPARK_LEVEL = 30;
    /// <summary>
    /// Keyed by hero id; a later roll for the same hero replaces the earlier one.
    /// </summary>
    public Dictionary<int, HeroTrainResultData> heroTrainDataDict = new Dictionary<int, HeroTrainResultData>();//基础属性增加

    /// <summary>
    /// Holds the HeroInfo per hero id so RequstHeroTrain can find the hero's level.
    /// </summary>
    private Dictionary<int, HeroInfo> heroInfoDict = new Dictionary<int, HeroInfo>();

    private int trainStone = 10000;
    public int TrainStone
    {
        get { return trainStone; }
        set { trainStone = value; }
    }

    /// <summary>
    /// 每次调用该接口模拟开始训练的时候，从服务器端计算传过来的最后结果快照。
    /// </summary>
    /// <param name="_heroSet"></param>
    public void RandomHeroTrainAccumulateValue(List<HeroInfo> _heroSet)
    {
        RefHeroTrain refValue = null;
        for (int i = 0; i < _heroSet.Count; i++)
        {
            // Limits are chosen by the hero's level; heroes with no matching row are skipped and
            // get no entry in either dictionary.
            refValue = RefHeroTrain.GetDataByActorLevel(_heroSet[i]._level);
            if (refValue == null)
                continue;
            HeroTrainResultData data;
            // Each accumulated stat is rolled from zero up to its level limit.
            data.MaxHp = UnityEngine.Random.Range(0, refValue.HpLimit);
            data.PhyAtt = UnityEngine.Random.Range(0, refValue.PhyAtLimit);
            data.PhyDef = UnityEngine.Random.Range(0, refValue.PhyDfLimit);
            data.MagicAtt = UnityEngine.Random.Range(0, refValue.MagAtLimit);
            data.MagicDef = UnityEngine.Random.Range(0, refValue.MagDfLimit);
            heroTrainDataDict[(int)_heroSet[i]._hero_id] = data;
            heroInfoDict[(int)_heroSet[i]._hero_id] = _heroSet[i];
        }
    }


    /// <summary>
    /// 每次调用该接口模拟开始训练的时候，从服务器端计算传过来的最后结果快照。
    /// </summary>
    /// <param name="_heroId"></param>
    public HeroTrainResultData RequstHeroTrain(int _heroId)
    {
        HeroTrainResultData data;
        // The hero must have been registered by RandomHeroTrainAccumulateValue first; otherwise
        // the dictionary indexer throws KeyNotFoundException.
        HeroInfo _heroinfo = heroInfoDict[_heroId];

        RefHeroTrain refValue = RefHeroTrain.GetDataByActorLevel(_heroinfo._level);

        // A single attempt can lower a stat. The lower bound is minus half the limit, truncated to
        // an integer. Example: HpLimit 100 gives a range starting at -50.
        data.MaxHp =  UnityEngine.Random.Range(-(int)(refValue.HpLimit * 0.5), refValue.HpLimit);
        data.PhyAtt = UnityEngine.Random.Range(-(int)(refValue.PhyAtLimit * 0.5), refValue.PhyAtLimit);
        data.PhyDef = UnityEngine.Random.Range(-(int)(refValue.PhyDfLimit * 0.5), refValue.PhyDfLimit);
        data.MagicAtt = UnityEngine.Random.Range(-(int)(refValue.MagAtLimit * 0.5), refValue.MagAtLimit);
        data.MagicDef = UnityEngine.Random.Range(-(int)(refValue.MagDfLimit * 0.5), refValue.MagDfLimit);

        return data;
    }

    public bool AffirmHeroTrainResult()
    {
        return true;
    }
}
