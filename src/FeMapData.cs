/*
 * Builds a fighter exam map from its config. The constructor loads the map config by sid, then
 * InitLevels creates one FeLevelData per listed level id and tags each with this map's sid and a
 * 1-based index. Levels can be found by sid. The nth level id is read straight from config, and
 * pass awards are converted from raw config rows the same way as level show awards.
 */
using System;
using System.Collections.Generic;

public class FeMapData
{
    public string sid;
    public FighterExamMapConfig baseData;
    public List<FeLevelData> levelList;
    public FeLevelData currentLevel;

    public FeMapData(string id)
    {
        sid = id;
        baseData = GameConfig.get<FighterExamMapConfig>(sid);
        // InitLevels needs baseData set first. A missing config or level array leaves levelList
        // empty but not null.
        InitLevels();
    }

    private void InitLevels()
    {
        levelList = new List<FeLevelData>();
        if (baseData != null)
        {
            FeLevelData tmp;
            if (baseData.levels != null)
            {
                for (int i = 0; i < baseData.levels.Length; i++)
                {
                    tmp = new FeLevelData(baseData.levels[i]);
                    tmp.mapSid = sid;
                    // The index is 1-based, so the first config level gets index 1.
                    tmp.index = i + 1;
                    levelList.Add(tmp);
                }
            }
        }
    }

    /// <summary>
    /// GET LEVEL
    /// </summary>
    public FeLevelData GetLevelWithID(string id)
    {
        if (levelList.Count > 0)
        {
            // Returns the first level whose sid matches, or null when none does.
            return levelList.Find(delegate(FeLevelData k) { return k.sid.Equals(id); });
        }
        return null;
    }

    /// <summary>
    /// 通关奖励
    /// </summary>
    public List<AwardData> GetPassAwards()
    {
        List<AwardData> datas = new List<AwardData>();
        if (baseData != null && baseData.awards != null)
        {
            AwardData tmp;
            Def.GoodsResType resType;
            foreach (var item in baseData.awards)
            {
                resType = (Def.GoodsResType)item[0].ToInt();
                if (resType.Equals(Def.GoodsResType.item))
                {
                    tmp = new AwardData();
                    tmp.mItemData = new ItemData(item[1]);
                    tmp.mCount = item[2].ToInt();
                    tmp.mItemData.count = (int) tmp.mCount;
                    tmp.mAwardType = AwardType.prop;
                    tmp.mGoodsType = Def.GoodsResType.item;
                }
                else
                {
                    tmp = new AwardData(resType, item[2].ToInt());
                }
                datas.Add(tmp);
            }
        }
        return datas;
    }
    
    public string GetFirstLevelID(int index = 0)
    {
        // Returns string.Empty when the index is out of range or the config is missing; the
        // default of 0 gives the first level.
        if (baseData != null && baseData.levels != null && baseData.levels.Length > index)
            return baseData.levels[index];
        return string.Empty;
    }

}
