/*
 * Holds one countdown shop entry: its CountdownItemConfig, the ItemConfig for its itemId, and a
 * buy count and countdown time that start at 0 when built from a config, or are supplied with a
 * store id.
 */
using UnityEngine;

public class CountdownItemData
{
    public int buyNum { get; set; }
    public int countdownTime { get; set; }
    public string itemId;

    public ItemConfig itemConfig;
    public CountdownItemConfig baseConfig;

    public CountdownItemData(CountdownItemConfig cfg)
    {
        buyNum = 0;
        baseConfig = cfg;
        countdownTime = 0;
        itemId = cfg.itemId;
        itemConfig = GameConfig.get<ItemConfig>(itemId);
    }

    public CountdownItemData(int storeId, int time , int buy)
    {
        buyNum = buy;
        countdownTime = time;
        baseConfig = GameConfig.get<CountdownItemConfig>(storeId.ToString());
        itemId = baseConfig.itemId;
        itemConfig = GameConfig.get<ItemConfig>(itemId);
    }
}
