/*
 * Parses the opponent's dot-separated defense layout code into a version, a map id, exactly twelve
 * card ids and a list of placed map units. Parts are read strictly in order, and any parse failure
 * logs and returns at once. Fields after the failing part keep their defaults, and units already
 * added to the list stay in it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 开战前向服务器提交的战棋版以及布阵信息
/// 这里包含了解析前向服务器提交的编码信息
/// </summary>
public class DefenderForm
{
    public int mVersion;
    public int mMapId;
    public int[] mCardArr = new int[12];
    public List<ServerMapUnitData> mServerMapUnitDataList = new List<ServerMapUnitData>();

    /// <summary>
    /// 根据服务器返回的对手布局编码信息解析出地图、卡牌等编码
    /// </summary>
    /// <param name="formCode">服务器返回的对手布局编码信息</param>
    public DefenderForm(string formCode)
    {
        string[] mDatas = formCode.Split(new char[] { '.' });


        // 第一部分＝版本
        if (int.TryParse(mDatas[0], out mVersion) == false)
        {
            CatDebugger.LogError("Version字段解析错误");
            return;
        }


        // 第二部分＝地图
        if (int.TryParse(mDatas[1], out mMapId) == false)
        {
            CatDebugger.LogError("MapId 解析错误");
            return;
        }


        // 第三部分＝卡牌
        string[] cardArr = mDatas[2].Split(new char[] { ',' });
        // Each of the twelve entries must parse as an integer. The first bad one aborts the rest
        // of the parse, leaving later card slots at 0 and no units read.
        if (cardArr.Length != 12)
        {
            CatDebugger.LogError("卡牌数量 != " + 12);
            return;
        }

        for (int i = 0; i < cardArr.Length; i++)
        {
            int outInt;
            if (int.TryParse(cardArr[i], out outInt) == false)
            {
                CatDebugger.LogError(string.Format("解析第 {0} 张卡牌数据错误", i));
                return;
            }
            mCardArr[i] = outInt;
        }

        // 从第３条数据开始解析ServerMapUnitData模型
        for (int i = 3; i < mDatas.Length; i++)
        {
            // Every part from index 3 on holds ';'-separated units, each written as "z,x,id".
            // Empty parts and the empty units left by doubled or trailing semicolons are skipped.
            // For example "3,4,101;5,6,102;" adds two units, the first with mZ 3, mX 4 and mId
            // 101.
            string singjian = mDatas[i];

            if (string.IsNullOrEmpty(singjian) == false)
            {
                string[] spStrs = singjian.Split(new char[] { ';' });

                for (int j = 0; j < spStrs.Length; j++)
                {
                    string unitStr = spStrs[j];
                    if (string.IsNullOrEmpty(unitStr))
                        continue;

                    string[] unitFields = unitStr.Split(new char[] { ',' });

                    ServerMapUnitData stm = new ServerMapUnitData();

                    // The field order is z first, then x, then id. In the error messages, j
                    // locates the unit within its part and index locates the field within the
                    // unit.
                    if (int.TryParse(unitFields[0], out stm.mZ) == false)
                    {
                        CatDebugger.LogError(string.Format("解析陷阱、英雄驻扎数据错误 j = {0}, index = {1}" , j ,0));
                        return;
                    }

                    if (int.TryParse(unitFields[1], out stm.mX) == false)
                    {
                        CatDebugger.LogError(string.Format("解析陷阱、英雄驻扎数据错误 j = {0}, index = {1}", j, 1));
                        return;
                    }

                    if (int.TryParse(unitFields[2], out stm.mId) == false)
                    {
                        CatDebugger.LogError(string.Format("解析陷阱、英雄驻扎数据错误 j = {0}, index = {1}", j, 2));
                        return;
                    }

                    mServerMapUnitDataList.Add(stm);
                }
            }
        }
    }
}
