//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Countdown shop item; the level range limits who sees it.
/// </summary>
public class CountdownItemConfig : GameConfigData
{    
    ///~1 商店ID	
	public string storeId;

    ///~1 商品ID	
	public string itemId;
    
    ///~14 商品价格	
	public string[] prices;

    ///~1 商品货币类型	
	public int moneyType;

    ///~1 商店类型	
	public int type;

    ///~1 倒计时持续时间	
	public int time;

    ///~1 商品每次上新数量	
	public int num;

    ///~1 商品每日可购买数量	
	public int buyNum;

    ///~1 商品显示用户等级最小值	
	public int minUserLv;

    ///~1 商品显示用户等级最大值	
	public int maxUserLv;
}
