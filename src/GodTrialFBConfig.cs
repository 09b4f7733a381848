//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Dungeon settings; openTime lists the open hours.
/// </summary>
public class GodTrialFBConfig : GameConfigData
{	
	///~5 唯一ID	
	public int id;

    ///~5 推荐等级	
	public int RecLv;

    ///v 首杀奖励	
	public string[][] awards;

    ///~5 背景图	
	public string BG;

    ///~5 本副本的Icon	
	public string icon;

    ///~5 首杀名	
	public string name;
	
	///~5 通关次数	
	public int CountLimit;

    ///~5 战斗场景	
	public string BattleSceID;

    ///~5 副本描述	
	public string dec;

    ///~5 队伍刷新间隔	
	public float GetTeamInfoInterval;

    ///v 全服奖励	
	public string[][] teamAwards;

    ///~7 描述	
	public string godTrialDec;

    ///~5 仿moba引导数据描述	
	public string mainHelpHint;

    ///~9 副本开启时间	
	public int[] openTime;
}
