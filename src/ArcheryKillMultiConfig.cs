/*
 * Multi-kill config row: the type, the count and the extra score it adds.
 */
using UnityEngine;

#region 数据模块
public class ArcheryKillMultiConfig : GameConfigData
{
    public string id;
    public string type;
    public int count;
    public int addScore;
}
#endregion
