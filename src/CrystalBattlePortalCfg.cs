/*
 * Config record for a portal: id, name, icon, description and integer position.
 */
using UnityEngine;

public class CrystalBattlePortalCfg : GameConfigData
{
    public string id;
    public string name;
    public string icon;
    public string desc;
    public int[] pos;
}
