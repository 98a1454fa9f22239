/*
 * Holds one map tile's state: its type, opponent info, referenced castle, local position, cloud
 * object and a name. The constructor sets type None, a new opponent record, no castle or cloud,
 * and a fixed bubble name.
 */
using NetClient;
using UnityEngine;

public struct UGCMapTileGridData
{
    public UGCSceneTileType mTileType;                  //格子类型
    public UGCSceneOpponentInfo mUGCOppInfo;      //敌人数据
    public UGCCastle Castle;                                    //格子引用的城堡
    public Vector3 LocalPosition;                               //本地位置
    public GameObject cloud;
    public string name;


    public UGCMapTileGridData(Vector3 _position)
    {
        mTileType = UGCSceneTileType.None;
        mUGCOppInfo = new UGCSceneOpponentInfo();
        Castle = null;
        LocalPosition = _position;
        cloud = null;
        name = "UGCCasteInfoBubbleEnemy";
    }
}
