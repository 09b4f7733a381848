public class RegressionData
{
	/// <summary>
	/// 大回归对外开启时间
	/// </summary>
	public long StartTime;
	/// <summary>
	/// 大回归持续时间
	/// </summary>
	public long DurationTime;
	/// <summary>
	/// 大回归标签
	/// </summary>
	public string TypeKey;
	/// <summary>
	/// 大回归生启活动描述
	/// </summary>
	public string Desc;
	/// <summary>
	/// 大回归生启活动人物Icon代表的人物唯一路径Id
	/// </summary>
	public string RolePath;
	/// <summary>
	/// 大回归主页按钮下方的名称 
	/// </summary>
	public string Name;
	/// <summary>
	/// 大回归主页按钮 
	/// </summary>
	public string IconPath;
	/// <summary>
	/// 当IconPath为"Token"时，加载备用Icon
	/// </summary>
	public string HeroSid;
	/// <summary>
	/// 大回归生启活动主页按钮弹窗
	/// </summary>
	public string IconTipPath;
	/// <summary>
	/// 按钮是否开启
	/// </summary>
	public bool OpenOrNot;
	/// <summary>
	/// 对应的数据模型
	/// </summary>
	public object Obj;
	/// <summary>
	/// 是否已领取奖励
	/// </summary>
	public bool IsGet = false;

	/// <summary>
	/// 初始化大回归生启活动首页显示的数据
	/// </summary>
	/// <param name="regressionAct">example of RegressionActConfig</param>
	public RegressionData(RegressionActConfig regressionAct)
	{
		// Copies only the home-screen display fields from the config; StartTime, DurationTime,
		// OpenOrNot and Obj stay at their defaults until set elsewhere.
		TypeKey=regressionAct.TypeKey;
		Desc = regressionAct.Desc;
		RolePath = regressionAct.RolePath;
		Name = regressionAct.Name;
		IconPath = regressionAct.IconPath;
		IconTipPath = regressionAct.IconTipPath;
		// HeroSid is kept alongside IconPath because it supplies the alternate icon when IconPath
		// is "Token".
		HeroSid = regressionAct.HeroSid;
	}
}
