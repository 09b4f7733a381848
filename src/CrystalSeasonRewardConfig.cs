/*
 * Config record pairing a rank level with award arrays.
 */
using UnityEngine;

public class CrystalSeasonRewardConfig : GameConfigData
{
    public string id;
    public int rankLevel;
    public int[][] awards;
}
