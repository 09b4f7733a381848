//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// NPC stats; Skills varies with Stage.
/// </summary>
public class ClimbTowerNpcCfg : GameConfigData
{    
    ///~16 唯一ID	
	public string id;

    ///~16 名字	
	public string Name;
    
    ///~16 等级	
	public int Lv;
    
    ///~16 星级	
	public int Star;
    
    ///~16 阶段	
	public int Stage;
    
    ///~16 战力	
	public int FightValue;
    
    ///~37 技能, (Stage不一样就加载不一样的战斗影片)	
	public string[] Skills;
    
    ///~4 模型sid	
	public string ModelRes;
}
