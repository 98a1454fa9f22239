/*
 * Parses a dot-separated attacker lineup code into a version, two skill ids, twelve card ids and
 * up to three hero ids, read in that order. Any validation failure logs and returns at once, so
 * every array filled after the failing part keeps its default zeros.
 */
using UnityEngine;

public class AttackerForm 
{
    public int mVersion;
    public int[] mSkillIdArr = new int[2];
    public int[] mCardIdArr = new int[12];
    public int[] mHeroIdArr = new int[3];

    public AttackerForm( string formCode )
    {
        string[] mDatas = formCode.Split( new char[]{ '.' } );

        // 第一部分＝版本
        if(int.TryParse(mDatas[0], out mVersion) == false)
        {
            CatDebugger.Log("版本号解析错误");
            return;
        }

        // 第二部分＝技能
        string[] mSkillIdArrStrings = mDatas[1].Split(new char[] { ',' });
        // The skill part must hold exactly two comma-separated entries. An entry that is not an
        // integer is skipped, so its slot stays 0.
        if(mSkillIdArrStrings.Length != 2)
        {
            CatDebugger.LogError("攻击者上阵全局技能数量 != " + 2);
            return;
        }

        for(int i = 0; i < mSkillIdArrStrings.Length; i++)
        {
            int outInt;
            if (int.TryParse(mSkillIdArrStrings[i], out outInt) == true)
            {
                mSkillIdArr[i] = outInt;
            }
        }

        // 第三部分＝上阵卡牌
        string[] mCardArrStrings = mDatas[2].Split(new char[]{ ',' });
        if(mCardArrStrings.Length != 12)
        {
            CatDebugger.LogError("攻击者上阵全局技能数量 != " + 12);
            return;
        }

        for(int i = 0; i < mCardArrStrings.Length; i++)
        {
            int outInt;
            if( int.TryParse( mCardArrStrings[i], out outInt ) == false)
            {
                CatDebugger.LogError(string.Format("解析第 {0} 张卡牌数据错误", i));
                return;
            }
            mCardIdArr[i] = outInt;
        }

        string[] mHeroArrStrings = mDatas[3].Split(new char[] { ',' });
        // Fewer than three heroes is allowed: parsed ids fill the front and the second loop pads
        // the rest with -1, so "7,9" gives {7, 9, -1}. An empty hero part splits to one empty
        // entry, which fails to parse, so the result is {0, -1, -1}.
        if(mHeroArrStrings.Length > 3)
        {
            CatDebugger.LogError("英雄数量 > 3");
            return;
        }

        int j = 0;
        for (; j < mHeroArrStrings.Length; j++)
        {
            int outInt;
            if (int.TryParse(mHeroArrStrings[j], out outInt) == true)
            {
                mHeroIdArr[j] = outInt;
            }
        }
        for (; j < 3; j++ )
        {
            mHeroIdArr[j] = -1;
        }
    }
}
