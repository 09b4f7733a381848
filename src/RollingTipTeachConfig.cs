/*
 * Row holding an id and a single text string.
 */
using UnityEngine;

public class RollingTipTeachConfig : GameConfigData
{
    public string id;
    public string str;
}
