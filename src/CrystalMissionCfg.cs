/*
 * Config record for a mission: id, maximum value, description, type and award arrays.
 */
using UnityEngine;

public class CrystalMissionCfg : GameConfigData
{
    //Type对应的是配置表中的类型
    public string id;
    public float MaxValue;
    public string desc;
    public string type;
    public int[][] award;

}
