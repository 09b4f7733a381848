//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Statue definition; growValue rows are name and value pairs.
/// </summary>
public class FeteStatueConfig : GameConfigData
{    
    ///~27 唯一标识	
	public string id;

    ///~27 角色ID	
	public string roleId;
    
    ///~108 部位	
	public string[] partIds;
    
    ///~108 挂件	
	public string[] pendantIds;

    ///~27 雕像的头像	
	public string icon;

    ///~27 小头像	
	public string iconSmall;

    ///~27 名称	
	public string name;

    ///~27 开放等级	
	public int needLevel;

    ///~27 开放要求角色等级	
	public int limitRoleLv;
    
    ///~108 成长值	
	public string[][] growValue;
    
    ///~15 打造消耗	
	public int[][] needTools;

    ///~336 改名价格	
	public int price;

    /// <summary>
    /// Returns the first matching growth value, or 0 if the name is missing; a null growValue
    /// throws.
    /// </summary>
    public float GetPropertyGrowValue(string propertyName)
    {
        for (int i = 0; i < growValue.Length; i++)
        {
            // The == here is string equality, so rows match by content.
            if (growValue[i][0] == propertyName)
                return Utils.StrToFloat(growValue[i][1]);
        }
        return 0;
    }
}
