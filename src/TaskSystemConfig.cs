

public class TaskSystemConfig : GameConfigData, IVariableCfg
{
    public string ID;  //任务类型的id 任务的唯一编号

    public int TaskType;  //任务的类型 Guide：直接连接着GuidStep,  Daily:日常，   Branch：支线     ActiveDaily:每日活跃度      ActiveWeekly:每周活跃      
    public int TaskSort;  //任务类型 用于排序
    public int ActiveCount;   //假如存在此值 任务完成后 会给角色增加对应的活跃度

    public string TaskName; //任务的名称
    /// <summary>
    /// Task links are integers even though ID is a string, so linking requires a conversion.
    /// </summary>
    public int PreTaskID;  //前置任务的编号
    public int NextTaskID;//后置任务的编号

    public string[][] GuidStep;  //大阶段下包含的各个小阶段（列表）
    public string[][] TaskReward; //完成之后得到的奖励（列表）

    /// <summary>
    /// Level and VIPLevelSee gate whether the task opens, while VIPLevelGo gates claiming it.
    /// </summary>
    public int Level;  //任务开启的限制条件之1  角色等级  4
    public int VIPLevelSee; //任务开启的限制条件之2 VIP等级 1
    public int VIPLevelGo;  //任务可领取的VIP等级

    public string[] TaskCondition; //完成对应的任务 需要满足的需求
    public string TaskDescription; //任务的描述

    public string TaskIcon; // 任务图标显示
    public string[] TaskGoTo; //前往按钮变成完成后 前往的事件

	public void ChangeId(string sid)
	{
		ID = sid;
	}
}
