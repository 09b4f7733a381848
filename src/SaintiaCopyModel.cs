/*
 * Holds the copy activity's state: one level record per SaintiaCopyConfig row, built in the
 * constructor, and one summary per copy id derived from them. SaintiaCopyNet.ReadInfo fills
 * counts, rewards and played flags, then calls getCopyData, which recomputes open flags and
 * rebuilds the summaries. UpdataView later decrements counts and marks a level played. Level
 * records must exist before summaries, since summaries copy from them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Matches the colorType copied from config levelBgColorType and selects a case in SetColorData;
/// pink is 4 though listed first.
/// </summary>
public enum SaintiaCopyColorType
{
    pink = 4,//粉
    red = 1,//红橙
    blue = 2,//蓝
    purple = 3//紫
}

public class SaintiaCopyModel : BaseModel
{
    /// <summary>
    /// Looked up through Facade by controller and model type rather than held in a static field.
    /// </summary>
    public static SaintiaCopyModel Inst
    {
        get
        {
            return Facade.getModuleModel<SaintiaCopyController, SaintiaCopyModel>();
        }
    }

    public ActivityData ActData;
    public string id;

    public int lv;

    /// <summary>
    /// One record per config row; records sharing an id form one copy and differ by levelid.
    /// </summary>
    public List<SaintiaCopylevelData> SaintiaCopyDatalevelList = new List<SaintiaCopylevelData>();

    /// <summary>
    /// One summary per distinct copy id, rebuilt by getCopyData.
    /// </summary>
    public List<SaintiaCopyData> SaintiaCopyDataList = new List<SaintiaCopyData>();

    public long StartTime;
    public long EndTime;
    public string BGPatch;
    public string TitlePatch;

    public string CurLevelId;
    public string CurId;

    public string CurDifficulty;

    public int showIcon;

    /// <summary>
    /// Builds the level list at construction, so it exists before any server reply is read.
    /// </summary>
    public SaintiaCopyModel()
    {
        GetConfig();
    }

    /// <summary>
    /// Rebuilds summaries in level-list order, keeping the first record seen for each id, so name,
    /// colors and count come from that record. E.g. records (A,0), (A,1), (B,0) give summaries A
    /// and B, with A taken from (A,0).
    /// </summary>
    public void getCopyData()
    {
        if (SaintiaCopyDataList == null)
            SaintiaCopyDataList = new List<SaintiaCopyData>();
        else
            SaintiaCopyDataList.Clear();

        for (int i = 0; i < SaintiaCopyDatalevelList.Count; i++)
        {
            // Refreshes every level's open flag; with an empty level list it never runs.
            setDataIsOpen();

            bool isAdd = true;
            for (int j = 0; j < SaintiaCopyDataList.Count; j++)
            {
                if (SaintiaCopyDatalevelList[i].id == SaintiaCopyDataList[j].id)
                {
                    isAdd = false;
                }
            }

            if (isAdd)
            {
                SaintiaCopyData data = new SaintiaCopyData();
                data.id = SaintiaCopyDatalevelList[i].id;
                data.name = SaintiaCopyDatalevelList[i].config.levelName;
                data.colorType = SaintiaCopyDatalevelList[i].config.levelBgColorType.ToInt();
                data.RoleTexPatch = SaintiaCopyDatalevelList[i].config.RoleTexPatch;
                data.RoleBGPatch = SaintiaCopyDatalevelList[i].config.RoleBGPatch;
                data.count = SaintiaCopyDatalevelList[i].count;
                SaintiaCopyDataList.Add(data);
            }
        }
    }

    /// <summary>
    /// Levels with levelid "0" or "1" are always open; any other level opens when the same copy has
    /// a level whose levelid is one lower with isPlayer "1". E.g. A's level 3 opens once A's level
    /// 2 is played. Flags are only ever set true here.
    /// </summary>
    void setDataIsOpen()
    {
        for (int i = 0; i < SaintiaCopyDatalevelList.Count; i++)
        {
            if (SaintiaCopyDatalevelList[i].levelid == "0"
            || SaintiaCopyDatalevelList[i].levelid == "1")
            {
                SaintiaCopyDatalevelList[i].isOpen = true;
            }
            else
            {
                for (int j = 0; j < SaintiaCopyDatalevelList.Count; j++)
                {
                    if (SaintiaCopyDatalevelList[i].id == SaintiaCopyDatalevelList[j].id)
                    {
                        if (SaintiaCopyDatalevelList[i].levelid.ToInt() - 1 == SaintiaCopyDatalevelList[j].levelid.ToInt())
                        {
                            if (SaintiaCopyDatalevelList[j].isPlayer == "1")
                            {
                                SaintiaCopyDatalevelList[i].isOpen = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates one level record per config row, with levelId as the copy id and bossId as the level
    /// id; count, rewards and isPlayer keep their defaults until ReadInfo.
    /// </summary>
    void GetConfig()
    {
        if (SaintiaCopyDatalevelList == null)
            SaintiaCopyDatalevelList = new List<SaintiaCopylevelData>();
        else
            SaintiaCopyDatalevelList.Clear();

        var copys = Config.getConfig<SaintiaCopyConfig>();
        foreach (ConfigData item in copys.Values)
        {
            var value = (SaintiaCopyConfig)item;
            SaintiaCopylevelData levelData = new SaintiaCopylevelData();
            levelData.config = value;
            levelData.id = value.levelId;
            levelData.levelid = value.bossId;
            SaintiaCopyDatalevelList.Add(levelData);
        }
    }

    /// <summary>
    /// For any levelid other than "0", decrements count on every level record and on the summary of
    /// that copy, marks the matching level played, then recomputes open flags. Level "0" changes
    /// nothing.
    /// </summary>
    public void UpdataView(string id, string levelid)
    {
        if (levelid == "0")
        {
        }
        else
        {
            for (int i = 0; i < SaintiaCopyDatalevelList.Count; i++)
            {
                if (SaintiaCopyDatalevelList[i].id == id)
                {
                    SaintiaCopyDatalevelList[i].count -= 1;
                    if (SaintiaCopyDatalevelList[i].levelid == levelid)
                    {
                        SaintiaCopyDatalevelList[i].isPlayer = "1";
                    }
                }
            }

            for (int j = 0; j < SaintiaCopyDataList.Count; j++)
            {
                if (SaintiaCopyDataList[j].id == id)
                {
                    SaintiaCopyDataList[j].count -= 1;
                }
            }
            setDataIsOpen();
        }
    }

    /// <summary>
    /// True while the current Unix time is before startTime plus operationTime; false when no
    /// activity data is set.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            if (ActData == null) return false;
            long curtime = STime.getNowUnixTime();
            if (ActData.startTime + ActData.operationTime > curtime) return true;
            return false;
        }
    }

    public bool IsShowIcon()
    {
        if (showIcon == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True as soon as any copy summary has a count above zero.
    /// </summary>
    public bool CheckRed()
    {
        for (int i = 0; i < SaintiaCopyDataList.Count; i++)
        {
            if (SaintiaCopyDataList[i].count > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps a colorType to gradient colors and texture paths; a type outside the four enum values
    /// returns default colors and null paths.
    /// </summary>
    public SaintiaCopyColorData SetColorData(int type)
    {
        SaintiaCopyColorData data = new SaintiaCopyColorData();
        switch ((SaintiaCopyColorType)type)
        {
            case SaintiaCopyColorType.pink:
                data.top = new Color(255 / 255f, 222 / 255f, 234 / 255f);
                data.bottom = new Color(252 / 255f, 42 / 255f, 136 / 255f);
                data.TexturePath = "ActDuplicate/bg_4";
                data.lightTexturePath = "SaintiaActivity/light_4";
                break;
            case SaintiaCopyColorType.red:
                data.top = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                data.bottom = new Color(255 / 255f, 192 / 255f, 0 / 255f);
                data.TexturePath = "ActDuplicate/bg_1";
                data.lightTexturePath = "SaintiaActivity/light_1";
                break;
            case SaintiaCopyColorType.blue:
                data.top = new Color(217 / 255f, 255 / 255f, 255 / 255f);
                data.bottom = new Color(4 / 255f, 192 / 255f, 246 / 255f);
                data.TexturePath = "ActDuplicate/bg_2";
                data.lightTexturePath = "SaintiaActivity/light_2";
                break;
            case SaintiaCopyColorType.purple:
                data.top = new Color(248 / 255f, 222 / 255f, 255 / 255f);
                data.bottom = new Color(166 / 255f, 44 / 255f, 251 / 255f);
                data.TexturePath = "ActDuplicate/bg_3";
                data.lightTexturePath = "SaintiaActivity/light_3";
                break;
        }

        return data;
    }
}
