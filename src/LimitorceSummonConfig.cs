/*
 * Config row for the summon event whose string lookup exposes only its description.
 */
using UnityEngine;

public class LimitorceSummonConfig : GameConfigData
{
    public string id;
    public string desc;

    public override string Get(string key)
    {
        // Get answers only the key "desc"; any other key returns null.
        switch (key)
        {
            case "desc":
                return this.desc;
            default:
                return null;
        }
    }
}
