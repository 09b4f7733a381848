/*
 * Row with an id plus originType and origin arrays, shaped like those in ItemConfig.
 */
using UnityEngine;

public class ResourceGetPathConfig : GameConfigData
{
    public string id;
    public int[] originType; 
    public string[] origin; 
}
