using UnityEngine;

public class TaskActiveConfig : GameConfigData
{
    /// <summary>
    /// 配置id维护在程序，对应JSONOBJECT的key，如“active_10”等，主逻辑==TaskActiveType
    /// </summary>
    public string ID; //（普通任务与目标任务）配置id维护在程序，对应JSONOBJECT的key，如“active_10”等，主逻辑==TaskActiveType
    /// <summary>
    /// Each TaskReward row holds kind (1 item, 2 currency), then item id or currency type, then
    /// amount.
    /// </summary>
    public int ConditionCount;	//条件需要的累积数量

    /// <summary>
    /// 奖励，第一位1道具2货币，第二位道具id3货币类型，第三位数量
    /// </summary>
    public string[][] TaskReward;
}
