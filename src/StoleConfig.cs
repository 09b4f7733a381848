
/// <summary>
/// 盗贼基础表
/// LineID : 1
/// </summary>
public class StoleConfig : GameConfigData
{
    /// <summary>
    /// 受影响角色sid
    /// Line:2
    /// </summary>
    public string roleId;
    /// <summary>
    /// 盗贼的sid
    /// Line:4
    /// </summary>
    public string[] stoleId;
    /// <summary>
    /// 盗贼名称
    /// Line:5
    /// </summary>
    public string name;
    /// <summary>
    /// 属性影响
    /// Line:6
    /// </summary>
    public string PropertyDes;
    /// <summary>
    /// icon路径
    /// Line:7
    /// </summary>
    public string icon;
    /// <summary>
    /// 外观id
    /// Line:9
    /// </summary>
    public int type;
    /// <summary>
    /// 红白蓝星
    /// Line:10
    /// </summary>
    public string[][] partIds;
    /// <summary>
    /// 近卫队所需银币
    /// Line:12
    /// </summary>
    public int goldCoin;
    /// <summary>
    /// 作为玩家激活条件的配置文件ID
    /// Line:15
    /// </summary>
    public string[] conditionId;
    /// <summary>
    /// 升星所需条件
    /// Line:17
    /// </summary>
    public string[][] upStarConditionId;

    /// <summary>
    /// 外观名称
    /// </summary>
    private string gmName;

    /// <summary>
    /// 角色做大等级
    /// </summary>
    public int needLevel;

    /// <summary>
    /// 获取外观全名
    /// </summary>
    public string GmName
    {
        // Looks up the outfit name from ClothTypeConfig on every read, keyed by type; a missing
        // row there throws here.
        get { return GameConfig.get<ClothTypeConfig>(type.ToString()).fullName; }
    }

    /// <summary>
    /// 获取当前星级的升星条件
    /// </summary>
    /// <param name="currentStar"></param>
    /// <returns></returns>
    public string[] GetUpStarConditionId(int currentStar)
    {
        // An out-of-range star returns an empty array rather than null, so callers can loop
        // without checks. Example: with 3 rows, star 3 or higher gives empty.
        string[] _upStarConditionId = new string[0];
        if (upStarConditionId.Length > currentStar)
        {
            _upStarConditionId = upStarConditionId[currentStar];
        }
        return _upStarConditionId;
    }


    /// <summary>
    /// 最大进化等级的进化次数
    /// </summary>
    public int maxEvoLv;

    /// <summary>
    /// 最大进化时候的阶段
    /// </summary>
    public int maxEvoStage;
}
