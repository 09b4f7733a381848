/// <summary>
/// 狂欢的每一天
/// </summary>
public class SCDayData
{
	public SCDayData()
	{
		day = 0;
		mainTaskList = new System.Collections.Generic.List<SCMainTaskData>();
	}
	
	public SuperCarnivalPackageConfig packageData{ get; private set; }
	public int day { get; set; }
	public SCTaskData package { get; set; }
	public System.Collections.Generic.List<SCMainTaskData> mainTaskList{ get; set; }
	public void InitPackageConfig()
	{
		// The config is looked up by day as a string. Call this only after day is set, because the
		// constructor leaves day at 0. packageData keeps whatever was loaded until this is called
		// again.
		packageData = GameConfig.get<SuperCarnivalPackageConfig>(day .ToString());
	}
	
	public bool isGetPackage
	{
		// Only package state 2 counts as claimed. A null package reads as not claimed.
		get { return (null != package && 2 == package.state); }
	}
}

/// <summary>
/// 狂欢每天的主任务
/// </summary>
public class SCMainTaskData
{
    public SCMainTaskData(string _type)
    {
        type = _type;
        taskList = new System.Collections.Generic.List<SCTaskData>();
        // The main task config is fetched once, keyed by the type string.
        baseData = GameConfig.get<SuperCarnivalMainTaskConfig>(type);
    }
    public string type { get; private set; }
    public System.Collections.Generic.List<SCTaskData> taskList { get; set; }
    public SuperCarnivalMainTaskConfig baseData { get; private set; }
}

/// <summary>
/// 狂欢每天的子任务
/// </summary>
public class SCTaskData
{
    public string id { get; set; }
    public int num { get; set; }
    public int state { get; set; }
    /// <summary>
    /// Maps state to a fixed number: state 1 gives 1, state 0 gives 2, and any other state gives 3.
    /// </summary>
    public int Stor()
    {
        if (1 == state)
            return 1;
        else if (0 == state)
            return 2;
        else
            return 3;
    }
    public SuperCarnivalTaskConfig baseData { get; protected set; }
    public void InitTaskConfig()
    {
        // When id has no config, baseData keeps its previous value (null on a fresh object) and
        // only a log line is written.
        if (Config.contains<SuperCarnivalTaskConfig>(id))
        {
            baseData = Config.get<SuperCarnivalTaskConfig>(id);
        }
        else
        {
            Log.l("================>>超级狂欢：前台子任务配置没有"+id);
        }
    }
    /// <summary>
    /// Sets the config directly without a lookup.
    /// </summary>
    public void InitPackageConfig(SuperCarnivalTaskConfig cfg)
    {
        baseData = cfg;
    }
}
