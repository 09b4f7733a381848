/*
 * First-recharge row holding a jagged int reward array and effect paths.
 */
using UnityEngine;

public class FirstReChargeConfig : GameConfigData
{
    public string id;
    public int[][] firstReward;
    public string[] effectPath;
}
