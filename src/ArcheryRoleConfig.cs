/*
 * Role config row: normal and charging image paths, arrow-drop gravity and position limits.
 */
using UnityEngine;

#region 数据模块
public class ArcheryRoleConfig : GameConfigData
{
    public string id;
    //普通图片
    public string normalPath;
    //蓄力图片
    public string accumulatePath;
    //丢箭重力
    public float gravity;
    //位置限制
    public float[][] limitPos;
}
#endregion
