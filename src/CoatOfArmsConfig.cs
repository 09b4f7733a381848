//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Crest unlock and enhancement materials per tier, plus property and condition rows.
/// </summary>
public class CoatOfArmsConfig : GameConfigData
{
    ///~3 唯一标识	
	public string id;

    ///~24 名称	
	public string name;

    ///~3 名称图标	
	public string nameIcon;

    ///~3 图片名称	
	public string icon;

    ///~3 锁图片名	
	public string iconLock;

    ///~3 图片大名称	
	public string iconBig;
    
    ///~12 初级强化可解锁材料	
	public string[][] unLockMaterial;
    
    ///~12 初级强化材料	
	public string[][] primMater;
    
    ///~12 中级强化材料	
	public string[][] interMater;
    
    ///~12 高级强化材料	
	public string[][] advanceMater;

    ///~7 好感度加成1	
	public float favor10;

    ///~7 好感度加成5	
	public float favor5;
    
    ///~19 关系到属性的改变	
	public string[][] propArr;
    
    ///~19 成就开关	
	public string[][] Conditions;

    ///~7 开启状态，ValueEnum.COATOFARMS_STATE_1 ValueEnum.COATOFARMS_STATE_2 ValueEnum.COATOFARMS_STATE_3 ValueEnum.COATOFARMS_STATE_4	
	public int stateFlag;
}
