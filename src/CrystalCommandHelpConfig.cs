/*
 * Config record pairing a title with an array of description strings.
 */
using UnityEngine;

public class CrystalCommandHelpConfig : GameConfigData
{
    public string title;
    public string[] desc;
}
