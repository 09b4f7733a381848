using UnityEngine;

#region 数据模块
/// <summary>
/// Settings for one balloon type; location uses 1 or 2 for direction.
/// </summary>
public class ArcheryBalloonConfig : GameConfigData
{
    public string id;
    //气球类型
    public string type;
    //气球图标 -虚拟资源
    public string icon;
    //气球buff ID-虚拟资源
    public string buffID;
    //气球buff描述
    public string buffDesc;
    //图片路径
    public string path;
    //多重击杀ID
    public string killMultiID;
    //气球出现的方向-1.从左向右，2.为从右向左，默认为-1
    public int location;
    //丢气球的重力
    public float gravity;
    //超时时间
    public float timeOver;
    //对象大小
    public float[] objScale;
    //位置限制
    public float[][] limitPos;
    //脚本类型--单双气球
    public string script;
    //单个气球分数
    public int score;
}
#endregion
