/*
 * Holds one arrow's config row: image path, speed ratio, gravity, timeout, cooldown, scale,
 * position limits, and a script name with its arguments.
 */
using UnityEngine;

#region 数据模块
public class ArcheryArrowConfig : GameConfigData
{
    public string id;

    //图片路径
    public string path;
    //射击速度比例参数
    public float speedRate;

    public float gravity;
    //超时时间  
    public float timeOver;
    //冷却时间
    public float coolDown;
    //对象大小
    public float[] objScale;
    //位置限制
    public float[][] limitPos;
    //脚本类型
    public string script;
    //脚本参数
    public string[] scriptArgs;
}
#endregion
