using UnityEngine;

/// <summary>
/// Lighthouse row, with its radius and description texts.
/// </summary>
public class CsLightHouseCfg : GameConfigData
{
    public string id;
    public int radius;
    public string des;
    public string skillDes;
    public string icon;
    public string name;
}
