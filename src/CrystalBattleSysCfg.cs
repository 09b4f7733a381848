/*
 * Config record with an id, an integer, a float and a string grid.
 */
using UnityEngine;

public class CrystalBattleSysCfg : GameConfigData
{
    public string id;
    public int num;
    public float fnum;
    public string[][] strarr;
}
