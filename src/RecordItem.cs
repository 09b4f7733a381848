/*
 * Fills a catch-log row from the fish config keyed by the log's type: its icon, its name, and the
 * logged weight. When the logged weight is zero or less, the config weight is shown instead.
 */
using UnityEngine;

public class RecordItem : BaseViewWidgets
{
    public void InitWidgets(Transform prefab, FishLogInfo mInfo)
    {
        FishingConfig config = GameConfig.get<FishingConfig>(mInfo.type.ToString());
        
        find<FUITexture>(prefab,"head").load(config.icon);
        find<FUILabel>(prefab, "name").text = config.name;
        if (mInfo.weight > 0)
            find<FUILabel>(prefab, "weight").text = mInfo.weight.ToString();
        else
            find<FUILabel>(prefab, "weight").text = config.weight.ToString();
    }
}
