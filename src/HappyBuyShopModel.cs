/*
 * Holds two config row types: one with an id and a desc that Get returns for the key "desc" (null
 * for any other key), and one with an id and a Desc.
 */
using static Def;

public class HappyBuyHelpCfg : GameConfigData
{
    public string id;
    public string desc;

    public override string Get(string key)
    {
        switch (key)
        {
            case "desc":
                return desc;
        }
        return null;
    }
}
/** 福袋抢购规则配置表 */
public class HappyBuyOtherDescCfg : GameConfigData
{
    public string id;
    public string Desc;
}
