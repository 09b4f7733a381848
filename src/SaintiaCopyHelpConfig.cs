/*
 * Rows of rule help text; SaintiaCopyView passes the whole table to its rule widget.
 */
using UnityEngine;

/// <summary>
/// 修行规则帮助表
/// </summary>
public class SaintiaCopyHelpConfig : GameConfigData
{
    public string id;
    public string desc;
    /// <summary>
    /// Only "desc" resolves; any other key returns null.
    /// </summary>
    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return this.desc;
        }
        return null;
    }
}
