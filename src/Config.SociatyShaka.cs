/*
 * Five Sociaty shaka rows: awards by count, box awards with an isGet value that starts at 0,
 * dialog lines with show times, help text, and times arrays. Only the help row has logic:
 * GetDescListByConfig copies the desc entries of the config passed in into a new list.
 */
using System.Collections.Generic;

using System.Xml.Serialization;
/// <summary>
/// 摇奖数额的说明
/// </summary>
public class SociatyShakaAwardConfig : GameConfigData
{
    public string       id;
    public int          count;
    public string[][]        awards;
}

/// <summary>
/// 宝箱农田对应的配置
/// </summary>
public class SociatyShakaBoxAwardConfig : GameConfigData
{
    public string       id;
    public int          count;
	public string[][]		awards;
    /// <summary>
    /// Starts at 0 for every new instance, unless the loaded data sets another value.
    /// </summary>
    public int          isGet = 0;
}

/// <summary>
/// 剧本相关的配置
/// </summary>
public class SociatyShakaDialogConfig : GameConfigData
{
    public string       id;
    /// <summary>
    /// 对话的内容
    /// </summary>
    public string       content;
    /// <summary>
    /// 这个对话显示的时间
    /// </summary>
	public float		showTime;
}

public class SociatyShakaHelpConfig : GameConfigData
{
    public string id;
    public string ruleName;
    public string ruleDesc;
    public string[] desc;

    public List<string> GetDescListByConfig(SociatyShakaHelpConfig config)
    {
        List<string> tempList = new List<string>();
        // A null config gives an empty list. This row's own desc is read only when the row passes
        // itself in.
        if (config != null)
        {
            for (int i = 0; i < config.desc.Length; i++)
            {
                tempList.Add(config.desc[i]);
            }
        }
        return tempList;
    }
}

public class SociatyShakaTimesConfig : GameConfigData
{
    public string id;
    public int[] times;
}
