using UnityEngine;

/// <summary>
/// 华容道 排行
/// </summary>
public class KlotskiRankInfo{

	/// <summary>
	/// 玩家等级
	/// </summary>
	public int lv;
	/// <summary>
	/// 排名
	/// </summary>
	public int rank;
	/// <summary>
	/// VIP等级
	/// </summary>
	public int vip;
	/// <summary>
    /// 完关数量
	/// </summary>
	public int count ;
	/// <summary>
	/// 玩家id
	/// </summary>
	public string Uid ;
    /// <summary>
    /// 头像
    /// </summary>
    public string icon;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string name;
  
}
