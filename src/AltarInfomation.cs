/*
 * Holds the altar's state as plain data: a level with its level config, a map of slots keyed by
 * position, and each slot's hero, star count and lock flag. AltarPerSlot and AltarInfo both turn
 * config property tables into name-to-value dictionaries, split into fixed or percent bonuses,
 * which GodsAltarModel then merges into its totals. Clone copies the whole structure so a snapshot
 * can be kept while the live copy is edited.
 */
using System;
using System.Collections.Generic;


public class AltarPerSlot : ICloneable
{
    public int posId;
    public string heroId;
    public int starCount;
    public bool enable;         //神殿强度不够,造成槽位锁死

    public AltarPropertyLib starAddProp; //槽位星级带来的属性加成

    /// <summary>
    /// 当前槽位加入进角色的固定属性
    /// </summary>
    public Dictionary<string, double> GetSlotAllAddProp(bool isPercent)
    {
        // Slot bonuses come from the model's GetProp for this position and star count, so the
        // result tracks the current starCount rather than the stored starAddProp.
        AltarPropertyLib cfgTemp = GodsAltarModel.inst.GetProp(posId, starCount);
        Dictionary<string, double> temp = new Dictionary<string, double>();

        if (isPercent)
        {
            if (cfgTemp.percentProp != null)
                PropAddUtils.SetProp(temp, cfgTemp.percentProp, true, true);
        }
        else
        {
            if (cfgTemp.fixProp != null)
                PropAddUtils.SetProp(temp, cfgTemp.fixProp, false, true);
        }

        return temp;
    }



    #region ICloneable 成员

    public object Clone()
    {
        AltarPerSlot temp = new AltarPerSlot()
        {
            enable = this.enable,
            posId = this.posId,
            heroId = this.heroId,
            starCount = this.starCount,
            starAddProp = this.starAddProp
        };
        return temp;
    }

    #endregion
}
/// <summary>
/// 祭坛信息类
/// <para>用于保存一份备用数据</para>
/// </summary>
public class AltarInfo : ICloneable
{
    /// <summary>
    /// 祭坛等级
    /// </summary>
    private int altarLv;

    public Dictionary<int, AltarPerSlot> altarAllSlots;//<key:槽位位置，>

    public AltarConfig baseData;

    public int AltarLv
    {
        get
        {
            return altarLv;
        }
        set
        {
            this.altarLv = value;
            // The highest level is read from the last config entry. A value outside 1..max is
            // still stored in altarLv, but baseData keeps its previous config and an error is
            // logged.
            AltarConfig maxCfg = Config.get<AltarConfig>(Config.getHeadInfo<AltarConfig>().LastId);
            if (this.altarLv >= 1 && this.altarLv <= maxCfg.lv.ToInt())
                this.baseData = GameConfig.get<AltarConfig>(altarLv + "");
            else
                Log.error("祭坛等级超出配置界限");
        }
    }

    public AltarInfo()
    {
        this.altarAllSlots = new Dictionary<int, AltarPerSlot>();
    }

    /// <summary>
    /// 该槽位是否被锁死
    /// <para>返回true被锁死</para>
    /// </summary>
    public bool CheckSlotIsDisable(int slot)//前面星级满足关系、 本身能力满足关系
    {
        // Sums the stars of enabled slots that come before this one, walking the map in
        // enumeration order and stopping at the first entry that is not both earlier and enabled.
        // For example, slots 1 and 2, enabled with 3 and 2 stars, give 5, so a slot that needs 4
        // stars is not locked.
        int temp = 0;
        foreach (AltarPerSlot item in this.altarAllSlots.Values)
        {
            if (item.posId < slot && item.enable) temp += item.starCount;
            else break;
        }

        AltarSlotConfig cfg = GameConfig.get<AltarSlotConfig>(slot + "");
        return temp < cfg.starCount;
    }

    /// <summary>
    /// 获得所有祭坛总的加成
    /// <para>包括次数，等级，星级牌匾加成</para>
    /// </summary>
    public Dictionary<string, double> GetAltarAddProp(bool isPercent)
    {
        Dictionary<string, double> temp = new Dictionary<string, double>();
        // Level 0 or below yields an empty dictionary; otherwise the level config names the
        // property lib to read.
        if (AltarLv <= 0) return temp;
        AltarPropertyLib cfgTemp = GameConfig.get<AltarPropertyLib>(GameConfig.get<AltarConfig>(AltarLv + "").property);
        if (isPercent)
        {
            if (cfgTemp.percentProp != null)
                PropAddUtils.SetProp(temp, cfgTemp.percentProp, true, true);
        }
        else
        {
            if(cfgTemp.fixProp != null)
                PropAddUtils.SetProp(temp, cfgTemp.fixProp, false, true);
        }
        return temp;
    }


    #region ICloneable 成员

    public object Clone()
    {
        // altarLv is written to the field directly, so the setter's config lookup does not run;
        // each slot is cloned separately, so edits to live slots do not reach the copy.
        AltarInfo temp = new AltarInfo()
        {
            altarLv = this.altarLv,
            baseData = this.baseData
        };
        foreach (var item in this.altarAllSlots)
        {
            temp.altarAllSlots.Add(item.Key, (AltarPerSlot)item.Value.Clone());
        }
        return temp;
    }

    #endregion
}
/// <summary>
/// 展示属性小项
/// </summary>
public class PropItem
{
    public string propKey;
    public string propName;
    public float value;
    public bool isPercent;
}
