/*
 * Row pairing a sid with an effect path string.
 */
using UnityEngine;

public class ItemRewardEffectConfig : GameConfigData
{
	public string sid;
	public string effectPath;
}
