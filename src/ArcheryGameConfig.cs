using UnityEngine;

#region 数据模块
/// <summary>
/// 射箭游戏内容数据
/// </summary>
public class ArcheryGameConfig : GameConfigData
{
    public string id;
    //出现时间点
    public float[] times;
    //种类以及气球信息
    public string[][] balloons;
}
#endregion
