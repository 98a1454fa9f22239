/*
 * Holds one row of building display and behaviour settings per building ID, with a lookup that
 * logs a missing ID and returns a default instance instead of null.
 */
using System.Collections.Generic;

/// <summary>
/// 建筑物 RefBuildingInfo.json
/// </summary>
public class RefBuildingInfo : CatConfigDataBase<RefBuildingInfo>
{
    // public fields
    [PrimaryKey]
    public int ID;                      //主键
    public string Name;                 //名字
    public string PrefabName;           //模型
    public bool IsOpen;                 //是否开启
    public float EffectScale;           //特效比例
    /// <summary>
    /// The view position and rotation are stored as six separate float lists, one per axis, rather
    /// than as vectors.
    /// </summary>
    public List<float> ViewPosX;        //视图位置X
    public List<float> ViewPosY;        //视图位置Y
    public List<float> ViewPosZ;        //视图位置Z
    public List<float> ViewRotX;        //视图旋转X
    public List<float> ViewRotY;        //视图旋转Y
    public List<float> ViewRotZ;        //视图旋转Z

    public float NameBubbleAlphaFadeRate;   // Name Bubble 隐藏速率  

    public int MaxLevel;                    //建筑物最大等级

    public PrimaryAttrType HeroProperty;  //影响英雄属性
    public string StationEarningsTip;   //HUD上的Icon(我只取路径后边的)
    public string SoundPath;            //声音
    public string CapacityIcon;         //容量图标

    public bool CanBeStationed;         //是否可以站岗
    public string StationBubblePrefab;  //气泡预制的地址

    public string BubbleEffect;         //气泡出现时候播放的音效
    public bool IconVisable;            //是否隐藏icon



    /// <summary>
    /// The fallback instance has null strings and null lists, so a caller that reads ViewPosX or
    /// the other lists for a missing ID must check for null first.
    /// </summary>
    public static RefBuildingInfo GetRefData(int id)
    {
        RefBuildingInfo refData = null;
        refData = CatConfigDataBase<RefBuildingInfo>.GetDataByKey(id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingInfo doesn't exist key : {0}", id));
            refData = new RefBuildingInfo();
        }

        return refData;
    }
}
