/*
 * Multiple-hit config row: the hit counts and the extra score they award.
 */
using UnityEngine;

#region 数据模块
public class ArcheryMultipleeHitConfig : GameConfigData
{
    public string id;
    public int[] hitCount;
    public int addScore;
}
#endregion
