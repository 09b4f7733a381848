/*
 * Rule config row whose Get override returns desc for the key "desc" and null for any other key.
 */
using UnityEngine;

#region 数据模块
public class ArcheryRuleConfig : GameConfigData
{
    public string id;

    public string desc;

    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return desc;

            default:
                return null;
            
        }
    }
}
#endregion
