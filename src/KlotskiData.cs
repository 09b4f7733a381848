/*
 * Holds item records with their looked-up config, plus plain containers for a puzzle map, its
 * placed pieces and rank award bands. ItemData resolves its config on construction, and Clone does
 * a fresh lookup and copies only count.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemData
{
    public string sid;

    public int count;

    public ItemConfig baseData;

    public ItemData(string sid)
    {
        this.sid = sid;
        try
        {
            // A failed lookup is logged and leaves baseData null, so callers must handle a missing
            // config.
            baseData = Config.get<ItemConfig>(sid);
        }
        catch (Exception)
        {
            Log.error("Item not find by " + sid);
        }
    }

    public ItemData Clone()
    {
        var data = new ItemData(sid);

        data.count = count;
        
        return data;
    }
}

public class KlotskiItemData
{

    public string id;
    public int xPos;
    public int yPos;
    public KlotskiMapItemConfig con;
}
public class KlotSkiMapData
{
    public string id;
    public int[,] mapStateData;
    public KlotskiMapConfig con;
    public bool IsOver = false;
    public  System.Collections.Generic.List<KlotskiItemData> itemList = new System.Collections.Generic.List<KlotskiItemData>();
}
public class KlotsRnak
{

    public  int max;
    public  int mix;
    public  System.Collections.Generic.List<AwardData> rankAwards = new System.Collections.Generic.List<AwardData>();

}
