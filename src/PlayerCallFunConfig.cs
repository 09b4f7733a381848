/*
 * Plain data row holding begin and end times as strings.
 */
using Lorbebex;

public class PlayerCallFunConfig : GameConfigData
{
	public string id;

	public string beginTime;

	public string endTime;
}
