/// <summary>
/// Three reborn row types: a main row with stone costs, an exp array and jagged item tables, a row
/// of three integer level ratios, and rule rows carrying description text.
/// </summary>
public class ReBornConfig : GameConfigData
{
    public string id;
    public string name;
    public int[] needRebornStone;
    public int[] perfectRebornStone;
	public int perfectNeedRmb; //满级要求粉钻数量
    public float[] filter;
    public float percent;
    public int rebornCondition; //重生开启等级要求
    public int[] expArr; //经验组

    /// <summary>
    /// These jagged string tables are stored as loaded; nothing in this class reads or splits them.
    /// </summary>
    public string[][] expToItem;
    public string[][] microExpToItem1;//强化石经验 x倍
    public string[][] microExpToItem2;//强化石经验 x倍

    public string[][] stoleStageItem;//偷取突破经验
    public string[] stoleStageOtherItem;//如果没有偷取到，平分突破经验
    public string[] roleUpLvExpItem;//升级经验
	public string useLvLimit;//地图和关卡使用等级限制
}

public class ReBornMaxConfig : GameConfigData
{
    public string id;
    public string name;
    public int dozen;//等级level*1/10
    public int thirteen;//等级level*1/13
    public int fourteen;//等级level*1/14
}

/// <summary>
/// Uses upper-case ID and Desc fields, unlike the lower-case names of the other two reborn rows.
/// </summary>
public class RebornRulesConfig : GameConfigData
{
	public string ID;
	public string Desc;
}
