/*
 * Plain data row of preview id arrays; ChangeId overwrites id with the given string.
 */
using Lorbebex;

public class LotteryPreShowConfig : GameConfigData, IVariableCfg
{
	public string id;

	public string[] heroId;

	public string[] itemId;

	public string[] RoleqiupcardId;

	public void ChangeId(string sid)
	{
		this.id = sid;
	}
}
