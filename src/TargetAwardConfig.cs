/*
 * Award row that also holds references to a TaskInfoFromServer and a FunOpenConfig.
 */
using UnityEngine;

public class TargetAwardConfig : GameConfigData
{
	public string id;
	public string targetID;//根据 id将 Target表和TargetAward表连接起来获取每浪的数据

	public int rewardType; //奖励是否需要领取,0不需要领取,1需要领取
	public int type;

	public TaskInfoFromServer taskInfoFromServer;

	public FunOpenConfig funOpenConfig;
}
