/*
 * Scene config row: a position pair, total time, maximum speed, balloon entries, charge points and
 * allowed timing error.
 */
using UnityEngine;

#region 数据模块
public class ArcherySceneConfig : GameConfigData
{
    public string id;

    //1号位和7号位坐标
    public float[] locationPos;
    //总游戏时间
    public float totalTime;
    //单次游戏最大移动速度
    public float maxSpeed;

    //气球信息
    public string[][] balloons;

    //蓄力点
    public float[][] accumulate;

    //误差时间
    public float errorTime;
}
#endregion
