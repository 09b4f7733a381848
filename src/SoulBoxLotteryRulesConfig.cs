/*
 * Rules row pairing an id with a description string.
 */
using UnityEngine;
public class SoulBoxLotteryRulesConfig : GameConfigData
{
    public string id;
    public string desc;

}
