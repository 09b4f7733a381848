/*
 * Config record whose Get returns desc for key "desc" and null otherwise.
 */
using UnityEngine;

public class CrystalBattleRuleCfg : GameConfigData
{
    public string id;
    public string desc;
    public override string Get(string key)
    {
        if (key == "desc")
        {
            return desc;
        }

        return null;
    }
}
