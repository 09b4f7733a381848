using UnityEngine;

public class MoodsKingRankInfo  
{

    public string uid;
    public string nickName;
    public string icon;
    /// <summary>
    /// 玩家等级
    /// </summary>
    public int lv;
    public string vip;   //vip等级
    /// <summary>
    /// 票数
    /// </summary>
    public int ticket;

}
