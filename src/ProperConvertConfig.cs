//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Attribute conversion; a convertCoeff of 0 means a direct conversion.
/// </summary>
public class ProperConvertConfig : GameConfigData
{    
    ///~9 属性类型唯一标识
    public string key;
    
    ///~9 转卡片属性类型唯一标识
    public string convertKey;
    
    ///~9 转换类型（1.需要相乘系数  2.直接转换）
    public int convertType;
    
    ///~9 转换后卡牌属性名字
    public string convertName;
    
    ///~9 需要转化为下一个卡片属性需要的系数（为0就是直接转换）
    public double convertCoeff;
    
    ///~9 卡片属性属性最大值	
	public double convertMaxCoeff;
}
