/*
 * Plain data row holding two tip strings under one id.
 */
using Lorbebex;

public class KlotskiConfig : GameConfigData
{
	public string id;

	public string oneKeyPassTip;

	public string warningTips;
}
