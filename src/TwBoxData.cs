/// <summary>
/// 宝箱领取状态
/// </summary>
public class TwBoxData
{
	public string sid;
	public bool isGet;
	public TwBoxAwardConfig baseData;

	/// <summary>
	/// Copies the config id into sid and starts every box as not yet got.
	/// </summary>
	public TwBoxData (TwBoxAwardConfig cfg)
	{
		sid = cfg.id;
		baseData = cfg;
		isGet = false;
	}
}
