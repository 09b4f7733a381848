/*
 * Applies a comma-separated deny list in three ways: Parse masks matches, HasDenyWord detects them
 * and ReplaceDenyWord deletes them. Double quotes are stripped from each entry, and the list is
 * split again on every call.
 */
using UnityEngine;

public class DenyWordConfig : GameConfigData
{
    public string id;
    public string deny;

    /// <summary>
    /// Each whole occurrence becomes a single "*", whatever its length; for example, deny "bad"
    /// turns "a bad day" into "a * day".
    /// </summary>
    public string Parse(string msg)
    {
        string[] denyList = deny.Split(',');
        foreach (string word in denyList)
        {
            msg = msg.Replace(word.Replace("\"", ""), "*");
        }
        return msg;
    }



    #region 禁言判断
    /// <summary>
    /// 是否含有非法词汇
    /// </summary>
    /// <param name="_msg"></param>
    /// <returns>true为包含非法词汇</returns>
    public bool HasDenyWord(string _msg)
    {
        bool hasDeny = CheckDenyWord(_msg);

        //消除非法字符串 如 "870P游戏"  "游戏870P"
        if (!hasDeny)
        {
            char[] charArr = _msg.ToCharArray();
            for (int i = 0, max = charArr.Length; i < max; i++)
            {
                hasDeny = CheckDenyWord(charArr[i]);
                if (hasDeny)
                    break;
            }
        }
        return hasDeny;
    }
    /// <summary>
    /// Takes an object and searches its ToString, which lets HasDenyWord pass single chars as well
    /// as the whole message.
    /// </summary>
    private bool CheckDenyWord(object _msg)
    {
        bool isDeny = false;
        string[] denyListArr = deny.Split(',');
        foreach (string word in denyListArr)
        {
            string _word = word.Replace("\"", "");
            if (_msg.ToString().Contains(_word))
            {
                return true;
            }
        }
        return isDeny;
    }

    /// <summary>
    /// 如果检测到非法字符串的时候 截取之后 再对字符串检测一次是否包含
    /// </summary>
    /// <param name="_msg"></param>
    /// <returns></returns>
    public string ReplaceDenyWord(string _msg)
    {
        // Presence is tested against the already shortened result, and passes repeat until
        // nothing more is removed.
        string result = _msg;
        string[] denyListArr = deny.Split(',');
        string previous;
        // Example: with deny "ab", "aabb" loses its middle "ab" and becomes "ab", which a second
        // pass removes, leaving an empty string.
        do
        {
            previous = result;
            foreach (string word in denyListArr)
            {
                string _word = word.Replace("\"", "");
                if (result.Contains(_word))
                {
                    result = result.Replace(_word, "");
                }
            }
        } while (result != previous);
        return result;
    }

    #endregion
}
