//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Gift pack; orderIndex defaults to 10 when unset.
/// </summary>
public class AthenaGiftConfig : GameConfigData
{
    ///~7 礼包唯一ID	
	public string id;

    ///~6 礼包展示名称	
	public string name;

    ///~6 展示图片接口	
	public string icon;

    ///~6 可购买活动类型	
	public int type;

    ///~6 购买次数限制	
	public int isCount;

    ///~6 礼包描述	
	public string desc;
    
    ///~12 开启等级等限制条件	
	public int[][] openLimit;
    
    ///~12 X盔封Y脸Z马A硬件B兵种C次数	
	public string[] prop;
    
    ///~24 花费列表item,num	
	public string[][] consume;

    ///~ 配置展示排序顺序	
	public int orderIndex = 10;
}
