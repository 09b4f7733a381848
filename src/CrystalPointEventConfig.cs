/*
 * Config record for a point event: id, name, texts and integer maxInner.
 */
using UnityEngine;

public class CrystalPointEventConfig : GameConfigData
{
    public int eventID;
    public string name;
    public string desc;
    public string output;
    public string timerDesc;
    public int maxInner;
}
