/// <summary>
/// 战斗关卡摄像机配置表
/// </summary>
public class RefSceneCamera : CatConfigDataBase<RefSceneCamera>
{
    [PrimaryKey]
    public int Id;
    public float Distance; //离目标距离
    public float RotUp;    //俯仰角
    public float RotSide;  //轴向角

    /// <summary>
    /// Returns the camera distance and angles for a level id. On a miss it logs and returns a new
    /// instance whose distance and both angles are zero.
    /// </summary>
    public static RefSceneCamera GetRefData(int _id)
    {
        RefSceneCamera ret = null;
        ret = RefSceneCamera.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefSceneCamera doesn't exist key : {0}", _id));
            ret = new RefSceneCamera();
        }

        return ret;
    }
}
