/*
 * Buff config row: icon, duration, and a script name with its arguments.
 */
using UnityEngine;

#region 数据模块
public class ArcheryBuffConfig : GameConfigData
{
    public string id;

    public string icon;

    public float duration;

    public string script;

    public string[] scriptArgs;
}
#endregion
