/*
 * Config record holding an id, an integer index and a description.
 */
using UnityEngine;

public class CrystalRewardRuleConfig : GameConfigData
{
    public string id;
    public int index;
    public string desc;
    
}
