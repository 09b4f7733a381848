//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Initial attempt count and team condition rows.
/// </summary>
public class GalaxyBattleChooseConditionConfig : GameConfigData
{    
    ///~1 北欧英雄战场唯一标识
    public string id;

    ///~1 北欧英雄战场初始次数
    public int initNum;
        
    ///~8 阵容条件
    public int[][] teamCon;
}
