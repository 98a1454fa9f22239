/*
 * Star upgrade table; each row gives the coefficient RefEquip.GetBasePropertyValue adds for a star
 * level and phase, plus degrade and success rates and returned materials.
 */
using System.Collections.Generic;

public class RefEquipUpgrade : CatConfigDataBase<RefEquipUpgrade>
{
    [PrimaryKey]
    public int   ID;         //ID
    public int   StarLvl;    //星级
    public int   PhaseID;    //阶级
    public float Coefficient;//属性增加百分比
    public float DegradeRate;//失败降级概率
    public List<float> SuccessRate;// 成功额外消耗材料概率
	public List<int> returnStone;//回收材料
	public List<int> returnStoneNum;//回收材料数量

    public static RefEquipUpgrade GetRefData(int _starLv = 0, int _starPhase = 0)
    {
        RefEquipUpgrade k_ret = null;
        // Star 3 phase 2 gives key 32; phases must stay within 0..9 or keys overlap with the next
        // star level.
        int id = _starLv*10 + _starPhase;
        k_ret = GetDataByKey(id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefEquipUpgrade doesn't exist key: {0}",id));
            k_ret = new RefEquipUpgrade();
        }

        return k_ret;
    }
}
