/*
 * Holds one config row: a string id with an integer, a float and a jagged string table.
 */
using UnityEngine;

public class LimitorceSettingCfg : GameConfigData
{
    public string id;
    public int num;
    public float fnum;
    public string[][] strarr;
}
