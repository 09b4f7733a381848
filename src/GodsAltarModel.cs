/*
 * Singleton state and rules for the altar: which heroes sit in which slots, how many stars each
 * slot earns from its hero's altar fight value, and the bonus totals that follow from them. Config
 * tables supply the fight thresholds per star, the star sums that unlock slots, the upgrade costs
 * and the property libs. UpdateModelData recomputes slot stars and locks from the roles map, and
 * UpdateGodsFightData then rebuilds fixProp and percentProp and the estimated fight total. Display
 * helpers turn property tables into PropItem lists or strings, collapsing aliased keys via
 * PropOtherNameConfig. InitRoleAltarInfo must run before the methods that index roles;
 * CheckRedPoint does this when roles is null.
 */
using System;
using System.Collections.Generic;

public class GodsAltarModel : BaseModel
{
    public AltarInfo pastAltarInfo;
    public Dictionary<string, double> fixProp;
    public Dictionary<string, double> percentProp;
    public AltarInfo altarInfo;
    public Dictionary<string, RoleData> roles;
    //祭坛战力预估
    private double allFight;
    /// <summary>
    /// Stored star count per hero Sid; GetStrInServe starts from this value and SortRoleStar uses
    /// its keys to pick out heroes.
    /// </summary>
    public Dictionary<string, int> mActionfin;

    public double mAllFight
    {
        get
        {
            return this.allFight;
        }
    }

    public int slotIndex = 1;        //查阅的槽位

    public bool isStarChange = false;

    public int WillStar = 0;  //洗练时星级的临时变量


    public GodsAltarModel()
    {
        this.altarInfo = new AltarInfo();
        fixProp = new Dictionary<string, double>();
        percentProp = new Dictionary<string, double>();
        mActionfin = new Dictionary<string, int>();
    }

    public static new GodsAltarModel inst
    {
        get
        {
            return Facade.getModuleModel<GodsAltarController, GodsAltarModel>();
        }
    }
    #region
    //操作时,对外存储的数据
    public void RememberSlotInfo()
    {
        // Deep snapshot through AltarInfo.Clone, so later edits to altarInfo leave pastAltarInfo
        // unchanged.
        this.pastAltarInfo = (AltarInfo)this.altarInfo.Clone();
    }
    /// <summary>
    /// 统计祭坛总战力
    /// </summary>
    private void AllFight()
    {
        // Fixed values are summed and then scaled by one plus the summed percents, once per owned
        // role. For example, fixed 100 and 50 with percents 0.1 and 0.2 give 150 × 1.3 = 195, and
        // 4 roles give 780.
        double per = 0;
        double mulPer = 0;
        foreach (var i in fixProp)
        {
            mulPer += i.Value;
        }
        foreach (var item in percentProp)
        {
            per += item.Value;
        }
        var temAllFight = (mulPer * (1 + per)) * BagModel.inst.RoleDataSidDic.Count;
        allFight = temAllFight;
    }

    /// <summary>
    /// 将数据转换成对应的 策划数值显示种类和内容
    /// </summary>
    public static void CleanUpPropertyToShow(ref List<PropItem> prop, AltarPropertyLib altarLib, bool isPercent)
    {
        if (isPercent)
        {
            if (altarLib.percentProp == null)
                return;
            // Each row is a key and value pair; the percent value is cut at its first '%' before
            // parsing, so "12%" becomes 12.
            for (int i = 0; i < altarLib.percentProp.Length; i++)
            {
                if (IsShowProp(altarLib.percentProp[i][0]))
                {
                    PropItem propItemTemp = new PropItem();
                    propItemTemp.value = altarLib.percentProp[i][1].Split('%')[0].ToFloat();
                    propItemTemp.propKey = altarLib.percentProp[i][0];
                    propItemTemp.propName = Lang.get(altarLib.percentProp[i][0]);
                    // PArmor and MArmor share one display name, so only the first of them met is
                    // added and the second is dropped.
                    if (altarLib.percentProp[i][0] == "PArmor" || altarLib.percentProp[i][0] == "MArmor")
                    {
                        propItemTemp.propName = Lang.get("altar_defense");
                        int index = GodsAltarModel.ContainsProp(prop, Lang.get("altar_defense"));
                        if (index != -1)
                        { }
                        else prop.Add(propItemTemp);
                    }
                    else prop.Add(propItemTemp);
                }
            }
        }

        else
        {
            if (altarLib.fixProp == null)
                return;
            // Fixed rows follow the same steps as percent rows, with the value parsed as it
            // stands.
            for (int i = 0; i < altarLib.fixProp.Length; i++)
            {
                if (IsShowProp(altarLib.fixProp[i][0]))
                {
                    PropItem propItemTemp = new PropItem();
                    propItemTemp.value = altarLib.fixProp[i][1].ToFloat();
                    propItemTemp.propKey = altarLib.fixProp[i][0];
                    propItemTemp.propName = Lang.get(altarLib.fixProp[i][0]);
                    if (altarLib.fixProp[i][0] == "PArmor" || altarLib.fixProp[i][0] == "MArmor")
                    {
                        propItemTemp.propName = Lang.get("altar_defense");
                        int index = GodsAltarModel.ContainsProp(prop, Lang.get("altar_defense"));
                        if (index != -1)
                        { }
                        else prop.Add(propItemTemp);
                    }
                    else prop.Add(propItemTemp);
                }
            }
        }
    }

    /// <summary>
    /// 该属性是否显示  根据配置表定义,是否在显示列表
    /// </summary>
    private static bool IsShowProp(string _propName)
    {
        // The list of visible keys always comes from the level-1 altar config, whatever the
        // current level is.
        AltarConfig cfg = GameConfig.get<AltarConfig>("1");
        bool isShow = false;
        foreach (string s in cfg.showProp)
        {
            if (s.Equals(_propName))
            {
                isShow = true;
                break;
            }
        }
        return isShow;
    }

    /// <summary>
    /// 是否已经包含 该 属性
    /// </summary>
    public static int ContainsProp(List<PropItem> prop, string ChaineseName)
    {
        for (int i = 0; i < prop.Count; i++)
        {
            if (prop[i].propName.Equals(ChaineseName))
            {
                return i;
            }
        }
        return -1;
    }

    public int ContainsPropKey(List<PropItem> prop, string key)
    {
        for (int i = 0; i < prop.Count; i++)
        {
            if (prop[i].propKey.Equals(key))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 对 祭坛 Prop 显示的数据 合并
    /// </summary>
    public List<PropItem> GetPropItemMerge(List<PropItem> propItems)
    {
        // One dictionary serves both cases: plain entries are keyed by propKey and aliased entries
        // by replaceName. A repeated plain key therefore throws from Dictionary.Add.
        Dictionary<string, PropItem> tempProp = new Dictionary<string, PropItem>();
        List<PropItem> endProp = new List<PropItem>();
        if (propItems == null) return propItems;
        for (int i = 0; i < propItems.Count; i++)
        {
            if (!GameConfig.contains<PropOtherNameConfig>(propItems[i].propKey))
            {
                PropItem newProp = new PropItem();
                newProp.propKey = propItems[i].propKey;
                newProp.propName = propItems[i].propName;
                newProp.value = propItems[i].value;
                tempProp.Add(newProp.propKey, newProp);
                endProp.Add(newProp);
                continue;
            }
            PropOtherNameConfig prop = GameConfig.get<PropOtherNameConfig>(propItems[i].propKey);
            // Only the first entry of each alias group is kept, with the alias display name; later
            // members of the group are skipped, not summed.
            if (!tempProp.ContainsKey(prop.replaceName))
            {
                PropItem p = new PropItem();
                p.propKey = propItems[i].propKey;
                p.propName = prop.name;
                p.value = propItems[i].value;
                if (prop.percent == 1)
                {
                    // Percent aliases are stored in units of one ten-thousandth, so 2500 becomes
                    // 25 (shown as 25%).
                    p.value = p.value / 100;
                    p.isPercent = true;
                }
                tempProp.Add(prop.replaceName, p);
                endProp.Add(p);
            }
        }
        return endProp;
    }
    #endregion
    #region
    /// <summary>
    /// 检测卡牌内星级与属性数值是否 匹配
    /// </summary>
    public bool CheckStarCountIsMatch(int slotId)
    {
        // Indexing throws if slotId is not in the map, or if the slot's hero is missing from
        // roles.
        AltarPerSlot slot = this.altarInfo.altarAllSlots[slotId];
        var heroId = slot.heroId;
        if (heroId != null)
        {
            var data = this.roles[heroId];
            if (slot.enable)
            {
                // An enabled slot matches when its stored stars equal the stars its hero's fight
                // earns at this position. A locked slot matches only with 0 stars.
                if (slot.starCount == this.GetStarLv(slot.posId, data.GodsAltarFight))
                {
                    return true;
                }
                Log.error("前后台角色星级不匹配");
                return false;
            }
            else
                return slot.starCount == 0;
        }
        else
        {
            Log.error("槽位 " + slotId + " 无角色");
        }
        return false;
    }
    
    public Dictionary<string, string> GetMergeProp(Dictionary<string, double> initProp)
    {
        Dictionary<string, string> endTemp = new Dictionary<string, string>();
        foreach (var item in initProp)
        {
            // Keys without an alias keep their raw value. An aliased key is written once under its
            // replaceName, and a percent alias is divided by 100 with a '%' appended, so 2500
            // becomes "25%".
            if (!GameConfig.contains<PropOtherNameConfig>(item.Key))
                endTemp.Add(item.Key, item.Value.ToString());
            else
            {
                PropOtherNameConfig prop = GameConfig.get<PropOtherNameConfig>(item.Key);
                if (!endTemp.ContainsKey(prop.replaceName))
                {
                    if (prop.percent == 1)
                        endTemp.Add(prop.replaceName, ((item.Value / 100d)).ToString() + "%");
                    else
                        endTemp.Add(prop.replaceName, item.Value.ToString());
                }
            }
        }
        return endTemp;
    }
    
    public Dictionary<string, string> GetMergeProp(string[][] initProp){
        Dictionary<string, string> endTemp = new Dictionary<string, string>();
        for (int i = 0; i < initProp.Length; i++)
        {
            // Rows whose value parses to 0 or less are left out; the rest follow the same alias
            // rules as the dictionary overload.
            if (initProp[i][1].ToDouble() > 0)
            {
                if (!GameConfig.contains<PropOtherNameConfig>(initProp[i][0]))
                    endTemp.Add(initProp[i][0], initProp[i][1]);
                else
                {
                    PropOtherNameConfig prop = GameConfig.get<PropOtherNameConfig>(initProp[i][0]);
                    if (!endTemp.ContainsKey(prop.replaceName))
                    {
                        if (prop.percent == 1)
                            endTemp.Add(prop.replaceName, ((initProp[i][1].ToDouble() / 100d)).ToString() + "%");
                        else
                            endTemp.Add(prop.replaceName, initProp[i][1]);
                    }
                }
            }
        }
        return endTemp;
    }
    /// <summary>
    /// Slot之前需要 星级数
    /// </summary>
    /// <returns></returns>
    public int GetStarRequest(int slot = 100)
    {
        // With the default of 100 this sums the stars of every enabled slot. Unlike
        // CheckSlotIsDisable, it skips non-matching entries instead of stopping at them.
        int begin = 0;
        foreach (var item in this.altarInfo.altarAllSlots.Values)
        {
            if (item.posId < slot && item.enable) begin += item.starCount; 
        }
        return begin;
    }
    /// <summary>
    /// 检查神殿是否满星 并且 提示升星要求与扣除物品
    /// </summary>
    public bool CheckAltarCanUpgrade(bool isTips = true)
    {
        bool isCanAdv = false;
        // The star total is compared with the star requirement of the next level's slot count; the
        // checks run in this order: level below max, user level, stars, resources.
        int starCount = GetStarRequest();
        int nextLv = this.altarInfo.AltarLv + 1;
        //满星
        if (CheckAltarNotFullStar())
        {
            AltarConfig cfg = GameConfig.get<AltarConfig>(nextLv + "");
            // The star threshold is read from the slot config whose id is the next level's
            // slotCount.
            int addStarCount = GameConfig.get<AltarSlotConfig>(cfg.slotCount.ToString()).starCount;
            //人物等级不足
            if (UserInfoModel.inst.Lv < cfg.userLv)
            {
                if (isTips)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_user_lv_not_enough", cfg.userLv.ToString()));
                }
            }
            //星数不足
            else if (starCount < addStarCount)
            {
                if (isTips)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_need_more_star", addStarCount.ToString()));
                }
            }
            else if (this.CheckResEnough(cfg.cost, isTips))
            {
                isCanAdv = true;
            }
        }
        return isCanAdv;
    }

    private bool CheckAltarNotFullStar()
    {
        AltarConfig maxCfg = Config.get<AltarConfig>(Config.getHeadInfo<AltarConfig>().LastId);
        // True while the current level is below the last configured level, so the upgrade path is
        // only taken when a next level exists.
        return maxCfg.lv.ToInt() > this.altarInfo.AltarLv;
    }

    /// <summary>
    /// 循环检测 祭坛 红点
    /// </summary>
    public bool CheckRedPoint()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GodsAltar))
        {
            if (roles == null)
            {
                // Roles are filled lazily here because the later checks index roles by hero Sid.
                InitRoleAltarInfo();
            }
            // 检测神殿升级
            bool isRed = false;
            if (CheckAltarCanUpgrade(false))
            {
                isRed = true;
            }
            // 充能可以开启 数据不对称 用 当前槽位信息判断错误
            else if (this.altarInfo.AltarLv > this.altarInfo.altarAllSlots.Count)
            {
                isRed = true;
            }
            // 有装载/卸载变化
            else if (isStarChange == true)
            {
                isRed = true;
            }
            //  充能可以开启
            else
            {
                foreach (var i in this.altarInfo.altarAllSlots.Values)
                {
                    // Each slot is tested for its next star: CostProp gets starCount + 1, so a
                    // 2-star slot is priced at its star3 cost.
                    if (this.isActvation(i, this.CostProp(i.heroId, i.starCount + 1)))
                    {
                        isRed = true;
                        break;
                    }
                }
            }
            return isRed;
        }
        return false;
    }

    /// <summary>
    /// 访问当前槽位数据结构体
    /// <para>访问无数据时自动返回ERROR</para>
    /// </summary>
    public AltarPerSlot GetCurrentSlot(bool isTipsError = true)
    {
        // Looks up slotIndex, the slot being viewed; a missing entry returns null and logs unless
        // isTipsError is false.
        if (this.altarInfo.altarAllSlots.ContainsKey(slotIndex))
        {
            return this.altarInfo.altarAllSlots[slotIndex];
        }
        else
        {
            if (isTipsError) Log.error("当前槽位数据为空");
            return null;
        }
    }

    /// <summary>
    /// 初始化Role信息
    /// </summary>
    public void InitRoleAltarInfo()
    {
        // The copied dictionary holds the same RoleData objects as the bag, so the GodsClear
        // update below acts on the bag's roles.
        this.roles = new Dictionary<string, RoleData>(BagModel.inst.RoleDataSidDic);
        foreach (RoleData item in this.roles.Values)
        {
            item.OnUpdateProp(Def.ePropType.GodsClear);
        }
    }
    #endregion
    #region   #卡牌列表显示顺序函数
    /// <summary>
    /// 按祭坛战力降序排列,战力相同时按Sid降序
    /// </summary>
    public static Dictionary<string, RoleData> DicOrder(Dictionary<string, RoleData> tempConfi)
    {
        List<KeyValuePair<string, RoleData>> tempList = new List<KeyValuePair<string, RoleData>>();
        foreach (KeyValuePair<string, RoleData> itmo in tempConfi)
        {
            tempList.Add(new KeyValuePair<string, RoleData>(itmo.Key, itmo.Value));
        }
        //排序算法
        tempList.Sort((x, y) =>
        {
            // Higher altar fight comes first; equal fight falls back to the higher numeric Sid
            // first.
            if (x.Value.GodsAltarFight == y.Value.GodsAltarFight)
            {
                return y.Value.Sid.ToInt() - x.Value.Sid.ToInt();
            }
            return y.Value.GodsAltarFight - x.Value.GodsAltarFight;
        });
        // The result is built by adding entries in sorted order into a fresh dictionary.
        Dictionary<string, RoleData> mTempConfig = new Dictionary<string, RoleData>();
        foreach (var item in tempList)
        {
            mTempConfig.Add(item.Key, item.Value);
        }
        return mTempConfig;
    }
    /// <summary>
    /// 根据上阵角色从卡牌集合中移除,不改变实参 ,特殊条件下以非强引用的方式输出无序卡牌集合
    /// <para>先将索引转为Sid,根据星级战力进行排序;返回值与参数集合构成线性关系 </para>
    /// </summary>
    public Dictionary<string, RoleData> SortRoleData(Dictionary<string, RoleData> rolesDatas)
    {
        Dictionary<string, RoleData> temp = new Dictionary<string, RoleData>(rolesDatas);
        Dictionary<string, RoleData> order = new Dictionary<string, RoleData>();
        // Slotted heroes go first in slot enumeration order. Each slot's heroId must be present in
        // rolesDatas and appear once, or the indexer or Add throws.
        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            order.Add(item.heroId, temp[item.heroId]);  
            temp.Remove(item.heroId);
        }
        Dictionary<string, RoleData> dicStr;
        Dictionary<string, RoleData> sortDatas = this.SortRoleStar(temp, out dicStr);
        Dictionary<string, RoleData> tempStrSort = DicOrder(sortDatas);
        // After the slotted heroes come heroes with a stored star entry, in mActionfin order, and
        // then the remaining heroes in DicOrder order.
        foreach (var item in dicStr)
        {
            order.Add(item.Key, item.Value);
        }
        foreach (var item in tempStrSort)
        {
            order.Add(item.Key, item.Value);
        }
        return order;
    }
    /// <summary>
    /// 根据装载卡牌集合从卡牌集合中移除,不改变第一个参数的值 ,两个集合的排序是随机的,无线性联系  
    /// </summary>
    public Dictionary<string, RoleData> SortRoleStar(Dictionary<string, RoleData> rolesDatas, out Dictionary<string, RoleData> strDic)
    {
        Dictionary<string, RoleData> temp = new Dictionary<string, RoleData>(rolesDatas);
        Dictionary<string, RoleData> dic = new Dictionary<string, RoleData>();
        // Heroes that have an entry in mActionfin move from the copy into strDic; what remains in
        // the copy is returned. The input dictionary itself is not changed.
        foreach (KeyValuePair<string, int> item in this.mActionfin)
        {
            if (temp.ContainsKey(item.Key))
            {
                dic.Add(item.Key, temp[item.Key]);
                temp.Remove(item.Key);
            }
        }
        strDic = dic;
        return  temp;
    }
    #endregion

    /// <summary>
    /// 查找槽位对应该的星级
    /// <para>根据槽位和英雄的的总战力确定英雄的星级</para><para> 根据配置表星级应该能升的等级制定的要求确定</para><para>0表示 锁死，1-5表示不同的战斗力级别</para>
    /// </summary> 
    public int GetStarLv(int slot, int fight)
    {
        int star = 0;
        bool isBreak = false;
        // Only positions 1 to 10 are accepted; any other value logs an error and gives 0.
        if (slot > 0 && slot < 11)
        {
            AltarSlotConfig slotCfg = GameConfig.get<AltarSlotConfig>(slot.ToString());
            // The star is the index of the first threshold the fight falls below. For example,
            // with thresholds 100, 200 and 300, a fight of 150 gives 1 star, and a fight of 350
            // passes all three and gives 3.
            for (int i = 0; i < slotCfg.fightRq.Length; i++)
            {
                int jnTemp = slotCfg.fightRq[i].ToInt();
                if (fight < jnTemp)
                {
                    isBreak = true;
                    star = i;
                    break;
                }
            }
            if (isBreak == false)
            {
                star = slotCfg.fightRq.Length;
            }

            return star;
        }
        Log.error("当前槽位id错误: " + slot);
        return 0;
    }
    /// <summary>
    /// 检测上阵卡牌星级最终数据,前后台对比参考
    /// </summary>
    public int GetStrInServe(string herid, bool isFight = true)
    {
        int r = 0;
        // The result starts from the stored star for this hero, or 0 if none; with isFight false,
        // that stored value is returned as is.
        if (this.mActionfin.ContainsKey(herid))
        {
            r = this.mActionfin[herid];
        }
        if (!isFight) return r;

        // Thresholds come from the slot being viewed (slotIndex), not from the slot the hero
        // occupies. For example, stored 3 stars with thresholds 100, 200 and 300 and a fight of
        // 250 drops to 2.
        AltarSlotConfig cfg = GameConfig.get<AltarSlotConfig>(this.slotIndex.ToString());
        if (this.roles != null)
        {
            // Indexing throws if herid is not in roles; the null check only covers a stored null
            // entry.
            RoleData fr = this.roles[herid];
            if (fr != null)
            {
                while (r > 0)
                {
                    // Threshold r-1 is compared on each pass; while the fight does not reach it,
                    // r drops by one, so a fight below every threshold falls to 0.
                    int jnTemp = cfg.fightRq[r - 1].ToInt();
                    if (jnTemp > fr.GodsAltarFight)
                    {
                        r--;
                    }
                    else break;
                }
            }
        }

        return r;
    }

    /// <summary>
    /// 卡牌换上会不会 将那个槽位锁住
    /// </summary>
    /// <param name="changeRole">被装的角色Sid</param>
    public bool IsChangeRoleSlotDisable(int slotId, string changeRole)
    {
        // A missing or null slot counts as no lock.
        if (!this.altarInfo.altarAllSlots.ContainsKey(slotId) || this.altarInfo.altarAllSlots[slotId] == null) return false;

        // A null changeRole means unloading, so the target slot's stars are treated as 0 in the
        // simulation.
        int changeRoleStarCount = (changeRole == null) ? 0 : this.GetStrInServe(changeRole, true);
        // For every slot, the stars of earlier enabled slots are re-summed with the target slot's
        // stars swapped for the new role's. The function returns true as soon as any currently
        // enabled slot would fall below its required star count.
        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            int intStarCount = 0;
            foreach (AltarPerSlot item2 in this.altarInfo.altarAllSlots.Values)
            {
                if (item2.posId < item.posId && item2.enable)
                {
                    intStarCount += item2.posId == slotId ? changeRoleStarCount : item2.starCount;
                }
                else
                    break;
            }
            AltarSlotConfig cfg = GameConfig.get<AltarSlotConfig>(item.posId.ToString());
            if (intStarCount < cfg.starCount && this.altarInfo.altarAllSlots[item.posId].enable)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 该槽位是否有属性下降现象
    /// </summary>
    public bool IsChangeRolePropDown(int slot, string changeRole)
    {
        if (!altarInfo.altarAllSlots.ContainsKey(slot) || this.altarInfo.altarAllSlots[slot] == null ) return false;

        // Drop means the slot's current stars exceed the stars the new role would keep under the
        // viewed slot's thresholds.
        var curStar = this.GetStrInServe(changeRole, true);
        return this.altarInfo.altarAllSlots[slot].starCount > curStar;
    }
    /// <summary>
    /// 更新model内部今后数据，操作该槽位是否发生变化
    /// </summary>
    public void UpdateModelData()
    {
        // Stars are set before the lock flag on each slot, so CheckSlotIsDisable sees the new
        // stars of the slots already visited. isStarChange is only ever raised here, never
        // cleared.
        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            // Every slot must hold a heroId present in roles, or the indexer throws.
            var data = roles[item.heroId];
            var intTemp = this.GetStrInServe(data.Sid);
            if (intTemp != item.starCount) isStarChange = true;
            item.starCount = intTemp;
            item.enable = !this.altarInfo.CheckSlotIsDisable(item.posId);
        }
    }

    /// <summary>
    /// 当前角色的技能等级 改变
    /// </summary>
    public bool CheckRoleStarChange(string sid)
    {
        if (this.roles == null)return false;
        // This local shadows the isStarChange field, so the field is left unchanged; only the
        // first slot holding sid is checked, after its GodsClear refresh.
        bool isStarChange = false;
        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            if (sid.Equals(item.heroId))
            {
                roles[sid].OnUpdateProp(Def.ePropType.GodsClear);
                var data = roles[item.heroId];
                var intTemp = this.GetStrInServe(data.Sid);
                isStarChange = (intTemp != item.starCount);
                break;
            }
        }
        return isStarChange;
    }

    /// <summary>
    /// 获取该槽位对应星级的属性
    /// </summary>
    public AltarPropertyLib GetProp(int slotIndex, int starCount)
    {
        AltarSlotConfig cfg = GameConfig.get<AltarSlotConfig>(slotIndex.ToString());
        // Stars from 1 up to the number of configured property ids map to property[starCount - 1];
        // 0 or a higher count returns a new empty AltarPropertyLib.
        if (starCount <= cfg.property.Length && starCount >= 1)
        {
            AltarPropertyLib propCfg = GameConfig.get<AltarPropertyLib>(cfg.property[starCount - 1]);
            return propCfg;
        }
        return new AltarPropertyLib();
    }

    /// <summary>
    /// 祭坛等级对应的槽位数量
    /// </summary>
    public int GetMaxSlotCount()
    {
        // baseData is only set by the AltarLv setter, so this needs a valid level to have been
        // assigned first.
        return this.altarInfo.baseData.slotCount;
    }

    /// <summary>
    /// 检测当前操作槽位是否合法
    /// </summary>
    public bool CheckSlotIndex()
    {
        return slotIndex >= 1 && slotIndex <= this.GetMaxSlotCount();
    }

    /// <summary>
    /// 检测物品是否足够
    /// </summary>
    public bool CheckResEnough(string[][] cfg, bool isShowTips = true)
    {
        // Null rows are skipped, and the first short resource ends the check with false after its
        // tip. isShowTips false keeps the check silent, as in CheckRedPoint.
        for (int i = 0; i < cfg.Length; i++)
        {
            if (cfg[i] == null)
                continue;
            AwardData data = ItemUtils.Convert(cfg[i]);
            if (!data.CheckEnough())
            {
                switch (data.mGoodsType)
                {
                    case Def.GoodsResType.item:
                        if (isShowTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_res_not_enough"));
                        break;
                    case Def.GoodsResType.money:
                        if (isShowTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_glod_not_enough"));
                        break;
                    case Def.GoodsResType.rmb:
                        if (isShowTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_rmb_not_enough"));
                        break;
                    case Def.GoodsResType.starSoul:
                        if (isShowTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_starSoulNotEnough"));
                        break;
                    default:
                        Log.error("资源不足的提示部分,类型匹配缺失");
                        break;
                }
                return false;
            }
        }
        return true;
    }
    #region
    /// <summary>
    /// 充能需要花费的资源
    /// </summary>
    public string[][] CostProp(string id, int netstar = -1)
    {
        string[][] temp = null;
        // A positive netstar overrides WillStar and is capped at 5. Any star outside 1 to 5, such
        // as WillStar 0 with the default -1, leaves the result null.
        int star = this.WillStar;
        if (netstar >= 5) netstar = 5;
        if (netstar > 0) star = netstar;
        //充能需求,可能是升星或充能,升星时将倒数第二结点作为需求：当前星级为N时：配置表[star-1]

        AltarActivationPropConfig hpTemp = Config.get<AltarActivationPropConfig>(id);
        switch (star)
        {
            case 1:
                temp = hpTemp.star1;
                break;
            case 2:
                temp = hpTemp.star2;
                break;
            case 3:
                temp = hpTemp.star3;
                break;
            case 4:
                temp = hpTemp.star4;
                break;
            case 5:
                temp = hpTemp.star5;
                break;
        }

        return temp;
    }
    /// <summary>
    /// 获取该槽位四维信息
    /// </summary>
    public AltarPerSlot GetSlotRoleInfo(int slot)
    {
        if (this.altarInfo.altarAllSlots.ContainsKey(slot))
        {
            return this.altarInfo.altarAllSlots[slot];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 检查卡牌是否在其他槽位
    /// </summary>
    public bool CheckIsInAltarExceptCurRole(int curSlot, string sid)
    {
        bool b = false;
        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            if (item.posId != curSlot && item.heroId == sid)
            {
                b = true;
                break;
            }
        }
        return b;
    }
    /// <summary>
    /// 检查卡牌是否在其他槽位
    /// </summary>
    public AltarPerSlot CheckIsInAltar(string sid)
    {
        AltarPerSlot slot = null;
        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            if (item.heroId == sid)
            {
                slot = item;
                break;
            }
        }
        return slot;
    }

    /// <summary>
    /// 检测是否可以进行充能
    /// </summary>
    public bool isActvation(AltarPerSlot slot, string[][] hercost)
    {
        //无配置能力直接返回false
        AltarSlotConfig cfg = GameConfig.get<AltarSlotConfig>(slot.posId.ToString());
        //星级需求超过配置上限直接返回false,
        if (slot.starCount < cfg.fightRq.Length)
        {
            var roleTemp = this.roles[slot.heroId];
            //战斗力满足,
            if (cfg.fightRq[slot.starCount].ToInt() < roleTemp.GodsAltarFight)
            {
                if (this.CheckResEnough(hercost, false))
                {
                    return true;
                }    //资源足够
            }
        }
        return false;
    }
    /// <summary>
    /// 检查卡牌强化等级,返回下一级强化等级与当前强化等级差值,差值为0表示已达强化上限
    /// <para>卡牌未满足强化条件返回-1</para>
    /// </summary>
    public int CheckRoleStr(string sid, int strCount)
    {
        int intTemp = 0;
        //前台验证
        if (this.roles == null) return -1;
        RoleData fr = this.roles[sid];

        AltarSlotConfig cfg = GameConfig.get<AltarSlotConfig>(this.slotIndex.ToString());
        if (fr != null)
        {
            // Counts thresholds from index strCount down to 1 that exceed the hero's fight; index
            // 0 is never checked. Thresholds come from the viewed slot's config. The result is -1
            // only when roles is null.
            for (int i = strCount; i > 0; i--)
            {
                if (cfg.fightRq[i].ToInt() > fr.GodsAltarFight)
                {
                    intTemp++;
                }
            }
        }
        return intTemp;
    }
    /// <summary>
    /// 角色装上后 刷新数据
    /// </summary>
    public void UpdateGodsFightData(bool isRefreshRoleFight)
    {
        // The dictionaries are cleared rather than replaced, so references handed out by
        // GetGodsAllAddProp stay live and see the new totals.
        this.fixProp.Clear();
        this.percentProp.Clear();
        //祭坛次数类属性
        PropAddUtils.MergeProp(ref fixProp, this.altarInfo.GetAltarAddProp(false));
        PropAddUtils.MergeProp(ref percentProp, this.altarInfo.GetAltarAddProp(true));

        foreach (AltarPerSlot item in this.altarInfo.altarAllSlots.Values)
        {
            //获取角色所在槽位的所有增加属性
            if (item.starCount > 0 && item.enable)
            {
                // Whichever branch is taken, the slot's fixed bonuses are merged into fixProp.
                if (fixProp.ContainsKey(item.heroId))
                {
                    PropAddUtils.MergeProp(ref fixProp, item.GetSlotAllAddProp(false));
                } else PropAddUtils.MergeProp(ref fixProp, item.GetSlotAllAddProp(false));
            }
            if (item.starCount > 0 && item.enable)
            {
                if (percentProp.ContainsKey(item.heroId))
                {
                    PropAddUtils.MergeProp(ref percentProp, item.GetSlotAllAddProp(true));
                } else PropAddUtils.MergeProp(ref percentProp, item.GetSlotAllAddProp(true));
            }
        }
        if (isRefreshRoleFight)
        {
            // Optionally each role in the bag refreshes its Gods properties, after the totals
            // above have been rebuilt.
            for (int j = 0; j < BagModel.inst.RoleDataList.Count; j++)
            {
                BagModel.inst.RoleDataList[j].OnUpdateProp(Def.ePropType.Gods);
            }
        }
        // The fight estimate is computed last, so it uses the rebuilt fixProp and percentProp.
        this.AllFight();
    }

    /// <summary>
    /// 根据属性词条名字 获取增加值
    /// </summary>
    public double GetGodsAddProp(string propName, bool isPercent)
    {
        double value = 0;
        if (isPercent)
        {
            value = this.percentProp.ContainsKey(propName) ? percentProp[propName] : 0;

        }
        else
        {
            value = this.fixProp.ContainsKey(propName) ? fixProp[propName] : 0;
        }
        return value;
    }

    /// <summary>
    /// 获得祭坛加成信息
    /// </summary>
    public Dictionary<string, double> GetGodsAllAddProp(bool isPercent)
    {
        // Returns the model's own dictionary rather than a copy, so changes made by the caller
        // alter the model's totals.
        return isPercent ? this.percentProp : this.fixProp;

    }
    #endregion
}
