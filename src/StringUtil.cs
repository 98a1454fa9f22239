/*
 * Text helpers for chat and input. Blocked-word detection and masking share one regex alternation,
 * which is built lazily from the blocked-word list in RefDataMgr and cached in static fields, so
 * whichever of the two runs first builds it for both. Chat boss invitations are checked by
 * CheckChatFormat, then turned into localized text by ChatDecode. Other helpers test for ASCII
 * letters and digits, join values through one shared StringBuilder, and count UTF-8 bytes.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

public static class StringUtil
{
    /// <summary>
    /// Cached pattern text read by both blocked-word methods; blockedWord being non-empty is what
    /// marks it as built.
    /// </summary>
    static string blockedWordString;

    static StringBuilder blockedWord = new StringBuilder();
    static StringBuilder sb = new StringBuilder();
    public static bool IsInBlockedWords(string _content)
    {
        // An empty list means nothing is blocked, and the pattern is not built.
        if (Singleton<RefDataMgr>.Instance.blockedWordsList.Count == 0)
        {
            return false;
        }

        // Built once only; later changes to blockedWordsList are not picked up, because the
        // builder is never cleared.
        if (blockedWord.Length == 0)
        {
            blockedWord.Append("(");
            for (int i = 0; i < Singleton<RefDataMgr>.Instance.blockedWordsList.Count; ++i)
            {
                if (i != 0)
                {
                    blockedWord.Append("|");
                }
                // Regex.Escape makes each word match literally, even if it holds regex
                // metacharacters.
                blockedWord.Append(Regex.Escape(Singleton<RefDataMgr>.Instance.blockedWordsList[i]));
            }
            blockedWord.Append(")");
            blockedWordString = blockedWord.ToString();
        }

        if (Regex.IsMatch(_content, blockedWordString, RegexOptions.IgnoreCase))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 聊天的屏蔽字转换
    /// </summary>
    public static string ChatReplaceBlockedWords(string _content)
    {
        if (Singleton<RefDataMgr>.Instance.blockedWordsList.Count == 0)
        {
            return _content;
        }

        if (blockedWord.Length == 0)
        {
            blockedWord.Append("(");
            for (int i = 0; i < Singleton<RefDataMgr>.Instance.blockedWordsList.Count; ++i)
            {
                if (i != 0)
                {
                    blockedWord.Append("|");
                }
                blockedWord.Append(Regex.Escape(Singleton<RefDataMgr>.Instance.blockedWordsList[i]));
            }
            blockedWord.Append(")");
            blockedWordString = blockedWord.ToString();
        }

        // Each whole match becomes one "*", whatever its length, and case is ignored. Example:
        // with "abc" blocked, "xABCy" gives "x*y".
        return Regex.Replace(_content, blockedWordString, "*", RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// 检查之前是否符合对应格式
    /// </summary>
    /// <returns>符合格式返回的数组，不符格式返回空</returns>
    /// <param name="_str">String.</param>
    public static string[] CheckChatFormat(string _str)
    {
        // The expected layout is comma-separated, at least four fields, with field 0 equal to "1".
        string[] strLast = _str.Split(',');
        if (strLast.Length < 4)
        {
            return null;
        }
        int intBossId = 0;
        int intBossLevel = 0;
        if (strLast[0] == "1")
        {
            // Fields 2 and 3 are checked as integers only when field 1 is "1"; for any other field
            // 1 the split array is returned unchecked. Example: "1,1,1001,5" passes, and "1,2,a,b"
            // is returned as it is.
            if (strLast[1] == "1")
            {
                if (!int.TryParse(strLast[2], out intBossId))
                {
                    CatDebugger.Log("怪物ID有错");
                    return null;
                }
                if (!int.TryParse(strLast[3], out intBossLevel))
                {
                    CatDebugger.Log("怪物等级有错");
                    return null;
                }

            }
            return strLast;
        }

        return null;
    }

    /// <summary>
    /// 格式化
    /// </summary>
    /// <returns>The decode.</returns>
    /// <param name="_playerName">玩家名字.</param>
    /// <param name="_strArry">格式支付数组.</param>
    public static string ChatDecode(string _playerName, string[] _strArry)
    {
        int intBossId = 0;
        int intBossLevel = 0;
        // int.Parse throws on non-numeric text, so the array should come from CheckChatFormat with
        // field 1 equal to "1".
        intBossId = int.Parse(_strArry[2]);
        intBossLevel = int.Parse(_strArry[3]);
        // The raid config gives the actor id, the actor gives the name key, and the localized name
        // fills {1} of the bossInviteInfo template, with the player in {0} and the level in {2}.
        RefbossRaid configData = RefbossRaid.GetRefData(intBossId, intBossLevel);
        RefActor bossConfigData = RefActor.GetRefData(configData.actorId);
        string bossLang = GameMessage.GetLang(bossConfigData.Name);
        return string.Format(GameMessage.GetLang("bossInviteInfo"), _playerName, bossLang, intBossLevel);
    }

    /// <summary>
    /// 仅包含数字或者字母
    /// </summary>
    public static bool OnlyContainDigitOrLetter(string content)
    {
        // An empty string gives true, since no character fails.
        for (int i = 0; i < content.Length; ++i)
        {
            if (!IsDigitOrLetter(content[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 是数字或者字母
    /// </summary>
    public static bool IsDigitOrLetter(char c)
    {
        // Only ASCII digits and Latin letters pass; any other character, non-Latin letters
        // included, gives false.
        if (c >= '0' && c <= '9')
        {
            return true;
        }

        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 额外的声明一个StringBuilder来实现类似于StringBuilder.Append的方法
    /// </summary>
    /// <param name="_inPut">输入一个obj[]这就是我们需要拼接的字符串</param>
    /// <returns>返回一个这些个字符串组成的string</returns>
    public static string StringBuild(params object[] _inPut)
    {
        // The one static builder is cleared on each call, and ToString copies the text out before
        // the next call reuses it.
        sb.Remove(0, sb.Length);
        for (int i = 0; i < _inPut.Length; ++i)
        {
            sb.Append(_inPut[i]);
        }

        return sb.ToString();
    }

    /// <summary>
    /// 计算字符串在UTF8编码下的长度（字节数）
    /// </summary>
    public static int CalculateStringByteLength(string _str)
    {
        // Example: "a中" gives 4, one byte for the letter and three for the Chinese character.
        int length = System.Text.Encoding.UTF8.GetBytes(_str).Length;
        return length;
    }
}
