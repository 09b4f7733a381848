/*
 * Help config entry whose Get returns desc for the key "desc" and null for every other key.
 */
using System;

/// <summary>
/// 帮助
/// </summary>
public class SpinPartyHelpCfg : GameConfigData
{
    public String id;
        
    public String desc;

    public override String Get(String key)
    {
        switch (key)
        {
            case "desc": return desc;
        }

        return null;
    }
}
