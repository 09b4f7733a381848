/*
 * Holds the state of a timed, level-based activity: the ordered level ids, how many levels are
 * passed, the remaining and maximum counts, award and rank lists, and the board cells. Level
 * state, the current level's config and the red-point checks all come from comparing
 * passLevelCount with positions in nowMaps. Board cells are kept in a private cache, mCells, which
 * holds the current level's layout between visits. GetCellsBy fills the public NowCells working
 * list from that cache or from level config, and the Change methods swap one cell in either list.
 * A per-user PlayerPrefs entry stores the last date the hint was saved, so IsNeedHint is false for
 * the rest of that day.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MagicMirrorModel : BaseModel
{
    public const byte ARRAY_X = 6;
    public const byte ARRAY_Y = 4;
    public const byte CELL_SIZE_WIDTH = 115;
    public const byte CELL_SIZE_HEIGHT = 115;

    public DateTime startDateTime;
    public DateTime overDateTime;

    /// <summary>
    /// 剩餘 能量 的數量
    /// </summary>
    public int restCount;
    public int maxRestCount;

    public int passLevelCount;

    /// <summary>
    /// 最高通關關卡数量
    /// </summary>
    public int maxPassLevelCount;

    public ActivityData activityData;

    public int buyCount;

    public int levelPlayCount;

    public static MagicMirrorModel inst
    {
        get { return Facade.getModuleModel<MagicMirrorController, MagicMirrorModel>(); }
    }

    public List<string> nowMaps = new List<string>();

    public List<MagicMirAwardData> progressAwards = new List<MagicMirAwardData>();
    public List<MagicMirAwardData> rankAwards = new List<MagicMirAwardData>();

    private List<MirCellData> mCells = new List<MirCellData>();

    public List<MirCellData> NowCells = new List<MirCellData>();

    /// <summary>
    /// 排行榜数据
    /// </summary>
    public int rankCount;
    /// <summary>
    /// 排行榜列表
    /// </summary>
    public List<RankData> rankList = new List<RankData>();

    public MagicMirrorModel()
    {
        buyCount = 0;
        restCount = 0;
        rankCount = 0;
        levelPlayCount = 0;
    }

    /// <summary>
    /// 获取剩余时间秒数
    /// </summary>
    /// <returns></returns>
    public float GetResidualTime()
    {
        float second = 0;
        DateTime nowTime = STime.getNowDateTime(0);
        if (nowTime < overDateTime)
            second = (float)(overDateTime - nowTime).TotalSeconds;
        return second;
    }

    /// <summary>
    /// A cfg whose id is not in nowMaps keeps count at 0 and is judged as the first level.
    /// </summary>
    public int GetLevelState(MagicMirrorLevelConfig cfg)
    {
        int count = 0;
        for (int i = 0; i < nowMaps.Count; i++)
        {
            if (nowMaps[i] == cfg.id)
            {
                count = i;
                break;
            }
        }
        return CheckLevelState(count);

    }
    /// <summary>
    /// Returns 0 for locked or out-of-range levels, 1 for the level being played, and 2 for passed
    /// levels. For example, with 5 maps and passLevelCount 2, index 1 gives 2, index 2 gives 1 and
    /// index 3 gives 0. Once passLevelCount equals the map count, every valid index gives 2.
    /// </summary>
    public int CheckLevelState(int count)
    {
        if (count >= nowMaps.Count) return 0;
        if (passLevelCount == nowMaps.Count) //已经通关
            return 2;
        if (passLevelCount == count)//正在玩
            return 1;
        if (passLevelCount > count) //已经通过
            return 2;
        return 0;
    }

    public bool IsOver()
    {
        return passLevelCount == nowMaps.Count;
    }

    /// <summary>
    /// Any out-of-range index falls back to the last map, so nowMaps must not be empty, or the
    /// fallback index becomes -1.
    /// </summary>
    public MagicMirrorLevelConfig GetMagicMirrorLevel(int index)
    {
        string sid = string.Empty;

        if (index >= 0 && index < nowMaps.Count)
            sid = nowMaps[index];
        else
            sid = nowMaps[nowMaps.Count - 1];

        MagicMirrorLevelConfig cfg = GameConfig.get<MagicMirrorLevelConfig>(sid);
        return cfg;
    }

    /// <summary>
    /// After every level is passed, passLevelCount equals the map count, so this returns the last
    /// level.
    /// </summary>
    public MagicMirrorLevelConfig GetMagicMirrorLevel()
    {
        return GetMagicMirrorLevel(passLevelCount);
    }

    public bool CheckAwardRedPoint()
    {
        for (int i = 0; i < progressAwards.Count; i++)
        {
            // Each award sid is parsed as a level-count threshold. With maxPassLevelCount 3, an
            // unclaimed award with sid "3" returns true.
            if (maxPassLevelCount >= progressAwards[i].sid.ToInt()
                && !progressAwards[i].isGet)//通关关卡数量大于id
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckRedPoint()
    {
        if (maxRestCount > restCount)//有体力
            return true;
        else if (CheckAwardRedPoint())
            return true;
        return false;
    }

    /// <summary>
    /// The new cell takes the old cell's type and sid, and the first cached cell with that sid is
    /// replaced. If none matches, Find gives null, nothing is removed and the new cell is still
    /// added.
    /// </summary>
    public void ChangeCacheCell(MirCellData old, MirCellData newCell)
    {
        newCell.type = old.type;
        newCell.sid = old.sid;
        MirCellData data = mCells.Find(k => k.sid.Equals(old.sid));
        RemoveCell(data);
        AddToCell(newCell);
    }

    public void ChangeNewCell(MirCellData old, MirCellData newCell)
    {
        newCell.type = old.type;
        newCell.sid = old.sid;
        MirCellData data = NowCells.Find(k => k.sid.Equals(old.sid));

        NowCells.Remove(data);
        NowCells.Add(newCell);
    }

    /// <summary>
    /// Copies the cached references into NowCells. The lists are separate, but they share the same
    /// cell objects.
    /// </summary>
    public void GetCellsBy()
    {
        NowCells.Clear();

        if (mCells.Count > 0)
        {
            MirCellData[] array = new MirCellData[mCells.Count];
            mCells.CopyTo(array);
            NowCells.AddRange(array);
        }
    }

    /// <summary>
    /// 缓存
    /// </summary>
    /// <param name="cfg"></param>
    public void GetCellsBy(MagicMirrorLevelConfig cfg)
    {
        NowCells.Clear();
        MagicMirrorLevelConfig lastCfg = GetMagicMirrorLevel();

        // Only the level at passLevelCount uses the cache. It is seeded from config when empty, so
        // progress on that level persists. Any other level is rebuilt from config and leaves the
        // cache untouched.
        if (lastCfg.id.Equals(cfg.id))
        {
            if (!(mCells.Count > 0))
            {
                for (int i = 0; i < cfg.cell.Length; i++)
                {
                    mCells.Add(new MirCellData(cfg.cell[i]));
                }
            }

            MirCellData[] array = new MirCellData[mCells.Count];
            mCells.CopyTo(array);
            NowCells.AddRange(array);
        }
        else
        {
            for (int i = 0; i < cfg.cell.Length; i++)
            {
                NowCells.Add(new MirCellData(cfg.cell[i]));
            }
        }
    }

    public void AddToCell(MirCellData data)
    {
        mCells.Add(data);
    }

    public void RemoveCell(MirCellData data)
    {
        if (mCells.Contains(data))
            mCells.Remove(data);
    }

    public void ClearCells()
    {
        mCells.Clear();
    }

    public int GetCellCount()
    {
        return mCells.Count;
    }

    /// <summary>
    /// Returns the live cache list, not a copy.
    /// </summary>
    public List<MirCellData> GetCells()
    {
        return mCells;
    }

    public string savePath
    {
        get { return string.Format("magicMir_{0}", UserInfoModel.inst.Uid); }
    }

    /// <summary>
    /// Returns true unless the stored value equals today's date in yyyyMMdd form, as written by
    /// SaveKey.
    /// </summary>
    public bool IsNeedHint()
    {
        string key = savePath;
        if (PlayerPrefs.HasKey(key))
        {
            string cacheStr = PlayerPrefs.GetString(key);
            DateTime time = STime.getNowDateTime(0);
            string nowStr = time.ToString("yyyyMMdd");
            if (nowStr.Equals(cacheStr)) return false;
        }
        return true;
    }

    public void SaveKey()
    {
        string key = savePath;
        if (PlayerPrefs.HasKey(key))
            PlayerPrefs.DeleteKey(key);

        DateTime time = STime.getNowDateTime(0);
        string cacheStr = time.ToString("yyyyMMdd");
        PlayerPrefs.SetString(key, cacheStr);
    }
}

[Serializable]
public class MagicMirAwardData
{
    public string sid;
    public string show;
    public int rank;

    public List<AwardData> awards;
    public bool isGet;

    public MagicMirAwardData()
    {
        rank = 0;
        isGet = false;

        sid = string.Empty;
        show = string.Empty;
        awards = new List<AwardData>();
    }
}

[Serializable]
public class MirCellData
{
    /// <summary>
    /// 0为空 1为卡牌 2为元素块 3为障碍
    /// </summary>
    public int type;

    public int sid;

    public int x;
    public int y;

    public MirCellData(int i, int j)
    {
        this.x = i;
        this.y = j;
        sid = 0;
        type = 0;
    }

    /// <summary>
    /// The config array must have at least four entries, laid out as x, y, type, sid.
    /// </summary>
    public MirCellData(int[] array)
    {
        x = array[0];
        y = array[1];
        sid = array[3];
        type = array[2];
    }

    /// <summary>
    /// Copies all four fields into a new instance, so changing the clone does not affect the
    /// original.
    /// </summary>
    public MirCellData Clone()
    {
        MirCellData data = new MirCellData(x, y);
        data.sid = sid;
        data.type = type;
        return data;
    }

}
