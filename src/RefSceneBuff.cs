/*
 * Scene buff config rows plus a helper that places a buff in the world. CreateSceneBuff makes a
 * new GameObject, attaches a SceneBuffController, hands it the row for the given id and moves it
 * to the given position.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefSceneBuff : CatConfigDataBase<RefSceneBuff>
{
    [PrimaryKey]
    public int Id;
    public int effectId;
    public List<int> buffId;
    public List<int> dotId;
    public List<int>  shieldId; //hp生成盾
    public int healPer; //按血量百分比回血 百分比
    public int castRadius;
    public SceneBuffEffectTarget target;
    public int effectRadius;

    /// <summary>
    /// 作用对象：Hero只作用于英雄自己
    /// </summary>
    public static class Target
    {
        public const SceneBuffEffectTarget Hero = SceneBuffEffectTarget.self;
    }

    public static RefSceneBuff GetRefData(int _id)
    {
        RefSceneBuff ret = null;
        ret = RefSceneBuff.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefSceneBuff doesn't exist key : {0}", _id));
            ret = new RefSceneBuff();
        }

        return ret;
    }

    public static void CreateSceneBuff(int _scene_buff_id, Vector3 _create_pos)
    {
        GameObject go = new GameObject();
        SceneBuffController script = go.AddMissingComponent<SceneBuffController>();
        // The controller is disabled while Initialize runs and enabled again afterwards, so Unity
        // calls its OnDisable and OnEnable, if defined, once more with the config already set.
        script.enabled = false;
        script.Initialize(RefSceneBuff.GetRefData(_scene_buff_id));
        script.enabled = true;

        //场景buff实例属性
        go.transform.position = _create_pos;
        go.name = "SceneBuff" + _scene_buff_id;
        go.SetActive(true);
    }
}
