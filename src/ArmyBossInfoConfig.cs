//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Boss rewards for kill, participation and first kill.
/// </summary>
public class ArmyBossInfoConfig : GameConfigData
{
    ///~50 军团BossID	
	public string id;
    
    ///~4 击杀奖励	
	public string[][] killAwards;

    ///~50 出生描述	
	public string feature;
    
    ///~4 参与奖励	
	public string[][] attackAwards;
    
    ///~4 首杀奖励	
	public string[][] firstAwards;
}
