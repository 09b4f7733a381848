//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Exam NPC card stats and skills.
/// </summary>
public class FighterExNpcConfig : GameConfigData
{    
    ///~1 唯一标识	
	public string id;

    ///~1 姓名	
	public string name;

    ///~1 玩家等级	
	public int lv;

    ///~1 玩家星级	
	public int star;

    ///~1 玩家进阶	
	public int stage;

    ///~1 卡牌头像	
	public string icon;

    ///~1 卡牌位置类型	
	public int posType;

    ///~1 卡牌职业类型	
	public int attackType;

    ///~1 卡牌战力	
	public int fightVal;

    ///~1 居合参战图标	
	public string iconSquare;
    
    ///~5 技能	
	public string[] skills;

    ///~1 备注	
	public string descEx;

    ///~9 品质	
	public string Aptitude;

    /// <summary>
    /// Role icon suffix chosen by attackType; anything but 1 to 3 gives "cannotfind".
    /// </summary>
    public string Corner
    {
        get
        {
            switch (attackType)
            {
                case 1:
                    return "wu";
                case 2:
                    return "mo";
                case 3:
                    return "fang";
                default:
                    return "cannotfind";
            }
        }
    }
    
}
