using UnityEngine;
using System;

/// <summary>
/// 艺术字表
/// </summary>
public class RefArtFont : CatConfigDataBase<RefArtFont>
{
    /// <summary>
    /// ID
    /// </summary>
    [PrimaryKey]
    public string ID;
    /// <summary>
    /// 图片索引
    /// </summary>
    public int Index;

    /// <summary>
    /// 构造函数
    /// </summary>
    public RefArtFont()
    {

    }
    
    /// <summary>
    /// 根据id查找图片索引
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static int GetIndex(string _id)
    {
        // Reads the RefDataMgr artfont dictionary directly instead of going through GetDataByKey.
        RefArtFont data = null;
        Singleton<RefDataMgr>.Instance.artfont.TryGetValue(_id, out data);
        if (data != null)
        {
            return data.Index;
        }
        
        CatDebugger.LogError(string.Format("RefArtFont doesn't exist key : {0}", _id));
        // A missing key falls back to index 0 after logging, so it cannot be told apart from a
        // real index 0.
        return 0;
    }
}
