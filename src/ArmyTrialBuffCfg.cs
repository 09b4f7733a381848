/// <summary>
/// Config row for a trial buff shown at a progress value.
/// </summary>
public class ArmyTrialBuffCfg : GameConfigData
{
    public string id; //id  
    public int progress; //进度
    public string name; //名字
    public string icon; //图标
    public string desc; //介绍
}
