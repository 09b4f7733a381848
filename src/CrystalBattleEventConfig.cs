/*
 * Config record holding an event's id, type, icon, name, UI position, localtion and three
 * string-grid areas.
 */
using UnityEngine;

public class CrystalBattleEventConfig : GameConfigData
{
    public string id;
    public int type;
    public string icon;
    public string[][] eventarea;
    public float[] uipos;
    public string[][] lightarea;
    public string[][] resarea;
    public string[] localtion;
    public string name;
}
