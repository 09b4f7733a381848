using UnityEngine;

/// <summary>
/// Camera position value, looked up by id.
/// </summary>
public class CsCameraPosCfg : GameConfigData
{
    public string id;
    public float value;

}
