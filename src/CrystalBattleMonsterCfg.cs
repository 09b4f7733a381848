/*
 * Config record for a monster: id, name, icon, roleID, description, integer position and parallel
 * skill texture, name and description arrays.
 */
using UnityEngine;

public class CrystalBattleMonsterCfg : GameConfigData
{
    public string id;
    public string name;
    public string icon;
    public string roleID;
    public string desc;
    public int[] pos;
    public string[] skillTex;
    public string[] skillName;
    public string[] skillDesc;
}
