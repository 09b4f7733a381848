
/// <summary>
/// 盗贼心得表
/// LineID : 75
/// </summary>
public class StoleResponseConfig : GameConfigData , IVariableCfg
{
    /// <summary>
    /// 心得ID
    /// Line:76
    /// </summary>
    public string id;
    /// <summary>
    /// 盗贼星级
    /// Line:77
    /// </summary>
    public int stoleType;
    /// <summary>
    /// 开启所需盗贼此级数量
    /// Line:78
    /// </summary>
    public int count;
    /// <summary>
    /// 属性加成
    /// Line:79
    /// </summary>
    public string[][] addPro;
    /// <summary>
    /// 盗贼心得描述
    /// Line:80
    /// </summary>
    public string responseDes;

    /// <summary>
    /// Holds the last resolved name; a stoleType outside 1..5 returns this previous value, which is
    /// null at first.
    /// </summary>
    private string name;

    public string Name
    {
        get
        {
            // Each stoleType from 1 to 5 maps to its own Lang text key, resolved again on every
            // read.
            switch (stoleType)
            {
                case 1:
                    name = Lang.get("ScriptLang_653");
                    break;
                case 2:
                    name = Lang.get("ScriptLang_654");
                    break;
                case 3:
                    name = Lang.get("ScriptLang_655");
                    break;
                case 4:
                    name = Lang.get("ScriptLang_656");
                    break;
                case 5:
                    name = Lang.get("ScriptLang_657");
                    break;
            }
            return name;
        }
    }


    /// <summary>
    /// Implements IVariableCfg by overwriting id with the given sid.
    /// </summary>
    public void ChangeId(string sid)
    {
        id = sid;
    }
}
