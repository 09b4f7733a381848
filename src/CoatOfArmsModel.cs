/*
 * Keeps the coat configs and one CoatInfo per coat, with properties keyed by property key, and
 * overwrites their values from server sync. ClearUpProps folds the values of unlocked coats into
 * fixed and percent totals, which GetFixProp and GetPercentProp read. Other methods compute fight
 * value, material cost with 1, 5 or 10 multipliers, unlock checks over condition rows, and the red
 * dot. InitCoatOfArmsConfigData must run first, because most methods index configs and CoatInfos
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoatOfArmsModel:BaseModel
{
    /// <summary>
    /// Fetched from the Facade on every access.
    /// </summary>
    public static CoatOfArmsModel Inst
    {
        get
        {
            return Facade.getModuleModel<CoatOfArmsController, CoatOfArmsModel>();
        }
    }

    public bool haveChange = false;                                 //是否有改变
    public Dictionary<string, CoatOfArmsConfig> configs;             //印记数据
    public Dictionary<string, CoatInfo> CoatInfos;                  //印记信息    key为印记Id

    /// <summary>
    /// Sum of type-0 values of unlocked coats, keyed by property key. Only ClearUpProps rebuilds
    /// it.
    /// </summary>
    public Dictionary<string, double> fixProp = new Dictionary<string, double>();       //固有属性   key为属性内容

    /// <summary>
    /// Sum of type-1 values of unlocked coats, rebuilt the same way.
    /// </summary>
    public Dictionary<string, double> percentProp = new Dictionary<string, double>();       //百分比属性加成   key为属性内容

    #region 初始化定义
    /// <summary>
    /// 对印记进行数据初始化
    /// </summary>
    public void InitCoatOfArmsConfigData()
    {
        // Replaces both dictionaries on every call, so any synced values are reset.
        Dictionary<string, ConfigData> datas = Config.getConfig<CoatOfArmsConfig>();
        configs = new Dictionary<string, CoatOfArmsConfig>();
        foreach (var item in datas)
        {
            configs.Add(item.Key, (CoatOfArmsConfig)item.Value);
        }

        // Each coat starts locked, with every propArr row as a property valued 0. A row is laid
        // out as [propId, maxValue, type]. Two rows resolving to the same key would make
        // Dictionary.Add throw.
        CoatInfos = new Dictionary<string, CoatInfo>();
        foreach (var item in this.configs.Values)
        {
            CoatInfo info = new CoatInfo();
            info.id = item.id;
            info.IsUnLock = false;
            for (int i = 0; i < item.propArr.Length;i++)
            {
                CoatProperty prop = new CoatProperty();
                string coatPropId = item.propArr[i][0];
                prop.id = coatPropId;
                prop.value = 0D;
                prop.name = GetPropName(coatPropId);
                prop.key = GetPropKey(coatPropId);
                prop.maxValue = item.propArr[i][1].ToDouble();
                prop.type = item.propArr[i][2].ToInt();
                info.mProps.Add(prop.key, prop);
            }
            CoatInfos.Add(info.id, info);
        }
    }  
    #endregion

    #region 提供属性
    /// <summary>
    /// 获取印记固定属性
    /// </summary>
    /// <param name="propKey"></param>
    /// <returns></returns>
    public double GetFixProp(string propKey)
    {
        // An unknown key yields 0 rather than an exception.
        if (fixProp.ContainsKey(propKey))
        {
            return fixProp[propKey];
        }
        return 0D;
    }

    /// <summary>
    /// 获取印记百分比属性
    /// </summary>
    /// <param name="propKey"></param>
    /// <returns></returns>
    public double GetPercentProp(string propKey)
    {
        if (percentProp.ContainsKey(propKey))
        {
            return percentProp[propKey];
        }
        return 0D;
    }
    #endregion

    /// <summary>
    /// 清空属性
    /// </summary>
    public void ClearUpProps()
    {
        fixProp.Clear();
        percentProp.Clear();
        foreach (var item in CoatInfos.Values)
        {
            if (item.IsUnLock)
            {
                foreach (var info in item.mProps.Values)
                {
                    if (info.type == 0)
                    {
                        if (fixProp.ContainsKey(info.key))
                        {
                            fixProp[info.key] += info.value;
                        }
                        else
                        {
                            fixProp.Add(info.key, info.value);
                        }
                    }
                    else if (info.type == 1)
                    {
                        if (percentProp.ContainsKey(info.key))
                        {
                            percentProp[info.key] += info.value;
                        }
                        else
                        {
                            percentProp.Add(info.key, info.value);
                        }
                    }
                    else
                        Log.error("类型错误");
                }
            }
        }
    }

    /// <summary>
    /// 服务器发送来的属性 属性处理
    /// </summary>
    /// <param name="coatId"></param>
    /// <param name="syscCoatProperty"></param>
    public void SyscTwofoldProperties(string coatId, CoatProperty syscCoatProperty)
    {
        // The server property's key must be in ProperConvertConfig. Its id plus one is the client
        // CoatPropItemConfig id, so server id "5" looks up "6", whose key locates the property.
        // Only the value is copied. Any mismatch is logged and changes nothing.
        if (GameConfig.contains<ProperConvertConfig>(syscCoatProperty.key))
        {
            string id = (syscCoatProperty.id.ToInt() + 1).ToString();
            if (GameConfig.contains<CoatPropItemConfig>(id))
            {
                string key = GameConfig.get<CoatPropItemConfig>(id).key;
                if (!CoatInfos.ContainsKey(coatId))
                {
                    Log.error("印记id错误");
                }
                else if (CoatInfos[coatId].mProps.ContainsKey(key))
                    CoatInfos[coatId].mProps[key].value = syscCoatProperty.value;
                else
                    Log.error("属性转换错误");
            }
            else
                Log.error("属性转换时id溢出，是否使用的是服务器发来的属性？");
        }
        else
            Log.error("该属性不在转换配置表中");
    }

    #region 战力计算方法
    /// <summary>
    /// 获取当前印记战力
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public long GetCoatFight(string id)
    {
        // Sums value times fixFight for type-0 properties and value times perFight for all others,
        // rounding each product with CeilAndFloorToLong. The sum is then multiplied by the bag's
        // role count. For example, value 10 × fixFight 1.5 = 15, and with 3 roles the result is
        // 45.
        long fight = 0;
        foreach (var item in CoatInfos[id].mProps.Values)
        {
            if (item.type == 0)
            {
                float fixfight = GameConfig.get<CoatPropItemConfig>(item.id).fixFight;
                fight += Utils.CeilAndFloorToLong(item.value * fixfight);
            }
            else
            {
                float perfight = GameConfig.get<CoatPropItemConfig>(item.id).perFight;
                fight += Utils.CeilAndFloorToLong(item.value * perfight);
            }
        }
        return fight * BagModel.inst.RoleDataList.Count;
    } 
    #endregion

    #region 特殊方法
    /// <summary>
    /// 获取实际消耗资源数量
    /// </summary>
    /// <param name="origion"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public long GetMarkRealConsumeCount(CoatOfArmsConfig config, long origion, int time)
    {
        // Returns ceil(origion × time × favor), computed in float. For example, 20 × 5 × favor5
        // 0.9 = 90. Any time other than 1, 5 or 10 is logged and priced at favor 1.
        float favor = 1;
        switch (time)
        {
            case 1:
                favor = 1; break;
            case 5:
                favor = config.favor5; break;
            case 10:
                favor = config.favor10; break;
            default:
                Log.error("状态错误"); break;
        }
        return (long)Mathf.Ceil(origion * time * favor);
    }

    /// <summary>
    /// 消耗材料
    /// </summary>
    /// <param name="coatId"></param>
    /// <param name="numType"></param>
    /// <param name="lv"></param>
    public void ConsumeProps(string coatId, int numType, int lv)
    {
        // lv 1, 2 or 3 picks the primary, intermediate or advanced material list; any other lv
        // logs and consumes an empty list. numType 1, 2 or 3 means 1, 5 or 10 times, and any other
        // value stays 1. Each count is replaced by its discounted total before consuming.
        List<AwardData> awards = new List<AwardData>();

        switch (lv)
        {
            case 1:
                awards = ItemUtils.ConvertToList(configs[coatId].primMater); break;
            case 2:
                awards = ItemUtils.ConvertToList(configs[coatId].interMater); break;
            case 3:
                awards = ItemUtils.ConvertToList(configs[coatId].advanceMater); break;
            default:
                Log.error("类型不匹配"); break;
        }

        int time = 1;
        switch (numType)
        {
            case 1:
                time = 1; break;
            case 2:
                time = 5; break;
            case 3:
                time = 10; break;
        }

        for (int i = 0; i < awards.Count; i++)
        {
            awards[i].mCount = GetMarkRealConsumeCount(configs[coatId], awards[i].mCount, time);
        }

        ItemUtils.ConsumeAwards(awards);
    }
    #endregion

    #region 提供方法

    /// <summary>
    /// 获取印记属性名
    /// </summary>
    /// <param name="propId"></param>
    /// <returns></returns>
    public string GetPropName(string propId)
    {
        CoatPropItemConfig config = GameConfig.get<CoatPropItemConfig>(propId);
        return config.name;
    }

    /// <summary>
    /// 获取印记属性key
    /// </summary>
    /// <param name="propId"></param>
    /// <returns></returns>
    public string GetPropKey(string propId)
    {
        CoatPropItemConfig config = GameConfig.get<CoatPropItemConfig>(propId);
        return config.key;
    }

    /// <summary>
    /// 获取印记属性最大值
    /// </summary>
    /// <param name="coatId"></param>
    /// <param name="propId"></param>
    /// <returns></returns>
    public double GetPropMaxValue(string coatId, string propId)
    {
        // Linear search of propArr by id, using string value equality. No match is logged and
        // returns 0.
        for (int i = 0; i < configs[coatId].propArr.Length; i++)
        {
            if (configs[coatId].propArr[i][0] == propId)
            {
                return configs[coatId].propArr[i][1].ToDouble();
            }
        }
        Log.error("前后台属性配置不匹配");
        return 0;
    }

    /// <summary>
    /// 获取印记属性当前值
    /// </summary>
    /// <param name="coatId"></param>
    /// <param name="propId"></param>
    /// <returns></returns>
    public double GetPropValue(string coatId, string propId)
    {
        // The propId must exist in CoatPropItemConfig and its key must exist in the coat's mProps.
        string key = GetPropKey(propId);
        return CoatInfos[coatId].mProps[key].value;
    }

    /// <summary>
    /// Returns the pending value for the property's key, or 0 when nothing is pending.
    /// </summary>
    public double GetAddPropValue(string coatId,string propId)
    {
        string key = GetPropKey(propId);

        if (CoatInfos[coatId].WaitAddProps.ContainsKey(key))
        {
            if (CoatInfos[coatId].WaitAddProps.ContainsKey(key))
                return CoatInfos[coatId].WaitAddProps[key].value;
            else
                return 0D;
        }
        return 0D;
    }

    /// <summary>
    /// 当前印记是否可以开启
    /// </summary>
    /// <returns></returns>
    public bool CheckCanOpenMark(string coatId, bool isTips = true)
    {
        // Checks conditions first, then that every unlock material is enough. Tips are dispatched
        // only when isTips is true.
        CoatOfArmsConfig config = this.configs[coatId];
        if(this.CheckConditions(config.Conditions))
        {
            List<AwardData> awards = ItemUtils.ConvertToList(config.unLockMaterial);  
            bool result = true;
            for (int i = 0; i < awards.Count; i++)
            {
                if (!awards[i].CheckEnough())
                {
                    result = false;
                }
            }
            if (result)
            {
                return true;
            }
            else
            {
                if (isTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_props_not_enough"));
                return false;
            }
        }
        else
        {
            if (isTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_condition_not_enough"));
            return false;
        }
    }

    /// <summary>
    /// 是否显示红点
    /// </summary>
    /// <returns></returns>
    public bool IsRedPoint()
    {
        // Returns true at the first locked coat with stateFlag 1 that can open, checked without
        // tips.
        bool result = false;
        foreach (var item in CoatInfos.Values)
        {
            int flag = GameConfig.get<CoatOfArmsConfig>(item.id).stateFlag;
            if (!item.IsUnLock && flag == 1)
            {
                if (CheckCanOpenMark(item.id, false))
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 检查印记是否开启
    /// </summary>
    /// <returns></returns>
    public bool CheckCoatIsOpen(string id)
    {
        return CoatInfos[id].IsUnLock;
    }

    /// <summary>
    /// 印记开启条件
    /// </summary>
    /// <param name="conditions"></param>
    /// <returns></returns>
    public bool CheckConditions(string[][] conditions)
    {
        // Each row is [type, args...]. Rows are combined with AND and the loop stops at the first
        // false, so an empty array passes.
        bool result = true;
        for (int i = 0; i < conditions.Length; i++)
        {
            switch (conditions[i][0].ToInt())
            {
                case 1:
                    result = this.CheckUserLv(conditions[i]); break;
                case 2:
                    result = this.CheckStarCount(conditions[i]); break;
                case 3:
                    result = this.CheckStageCount(conditions[i]); break;
                case 4:
                    result = this.CheckRoleCount(conditions[i]); break;
                case 5:
                    result = this.CheckPassLevel(conditions[i]); break;
                case 6:
                    result = this.CheckClothCount(conditions[i]); break;
                case 7:
                    result = this.CheckFightRoleCount(conditions[i]); break;
                case 8:
                    result = this.CheckTheTypeRoleCount(conditions[i]); break;
                case 9:
                    result = this.CheckLvRoleCount(conditions[i]); break;
                case 10:
                    result = this.CheckStarRoleCount(conditions[i]); break;
                case 11:
                    result = this.CheckMarkOpen(conditions[i]); break;
                default:
                    Log.error("印记开启条件类型错误"); break;
            }
            if (!result) break;
        }
        return result;
    }

    /// <summary>
    /// 是否属性已满
    /// </summary>
    /// <param name="coatId"></param>
    /// <returns></returns>
    public bool IsCoatPropFull(string coatId)
    {
        // Returns false for a coat with no properties. Otherwise every config row's key must be
        // present and every value must exactly equal its max, so 99.5 against a max of 100 fails.
        if (CoatInfos[coatId].mProps.Count > 0)
        {
            bool flag = true;
            for (int i = 0; i < configs[coatId].propArr.Length; i++)
            {
                if (!CoatInfos[coatId].mProps.ContainsKey(GetPropKey(configs[coatId].propArr[i][0])))
                {
                    flag = false;
                    break;
                }
            }
            if (flag)
            {
                foreach (var item in CoatInfos[coatId].mProps.Values)
                {
                    string id = item.id;
                    if (this.GetPropValue(coatId, id) != this.GetPropMaxValue(coatId, id))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            return flag;
        }
        return false;
    }
    #endregion

    #region 条件检查
    /// <summary>
    /// 主角等级检查
    /// </summary>
    /// <param name="condition">条件</param>
    /// <returns></returns>
    public bool CheckUserLv(string[] condition)
    {
        bool result = false;
        // Every checker requires an exact row length, 2 or 3, and otherwise logs and returns
        // false. This one passes when the player level is at least the value.
        if (condition.Length==2)
        {
            if (condition[1].ToInt() <= UserInfoModel.inst.Lv)
                result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 副本总星数数量
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckStarCount(string[] condition)
    {
        bool result = false;
        if (condition.Length==2)
        {
            // Compares against the total stars across all chapters.
            int count = LevelModel.inst.GetAllChapterGainTotalStar();
            if (count >= condition[1].ToInt()) 
                result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 上阵阶层数量
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckStageCount(string[] condition)
    {
        bool result = false;
        if (condition.Length == 3)
        {
            int stage = condition[1].ToInt();
            int needCount = condition[2].ToInt();

            int count = 0;
            // For example, row [3, 5, 2] passes when at least 2 roles have Stage 5 or higher.
            for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
            {
                if (BagModel.inst.RoleDataList[i].Stage >= stage)
                    count++;
            }
            if (count >= needCount) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 角色招募数量
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckRoleCount(string[] condition)
    {
        bool result = false;
        if (condition.Length==2)
        {
            int count = condition[1].ToInt();
            // Compares the bag's role count with the required count.
            if (BagModel.inst.RoleDataList.Count >= count) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 通关特定关卡
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckPassLevel(string[] condition)
    {
        bool result = false;
        if (condition.Length==2)
        {
            LevelData data = LevelModel.inst.GetLevelDataByLevelId(condition[1]);
            // Passing alone is not enough; the level also needs at least 3 stars.
            if (data.Pass == true && data.Star >= 3) result = true;
        }
        else
            Log.error("条件参数错误");

        return result;
    }

    /// <summary>
    /// 指定的饰品星级人数
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckClothCount(string[] condition)
    {
        bool result = false;
        if (condition.Length==3)
        {
            int count = 0;
            for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
            {
                // Counts roles whose cloth star count from ClothModel reaches condition[1], and
                // compares that with condition[2].
                int stars = ClothModel.Inst.GetClothStars(BagModel.inst.RoleDataList[i]);
                if (stars >= condition[1].ToInt()) count++;
            }
            if (count >= condition[2].ToInt()) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 指定的防守队战力人数
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckFightRoleCount(string[] condition)
    {
        bool result = false;
        if (condition.Length==3)
        {
            int needFight = condition[1].ToInt();
            int needCount = condition[2].ToInt();

            int count = 0;
            for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
            {
                // Counts roles whose Fighting reaches the threshold.
                if (BagModel.inst.RoleDataList[i].Fighting >= needFight)
                    count++;
            }
            if (count >= needCount) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 拥有职业的数量
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckTheTypeRoleCount(string[] condition)
    {
        bool result = false;
        if (condition.Length==3)
        {
            int type = condition[1].ToInt();
            int needCount = condition[2].ToInt();

            // Counting by type is delegated to ClothModel.
            int count = ClothModel.Inst.GetTheTypeRoleNum(type);
            if (count >= needCount) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 拥有等级角色的数量
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckLvRoleCount(string[] condition)
    {
        bool result = false;
        if (condition.Length == 3)
        {
            int needLv = condition[1].ToInt();
            int needCount = condition[2].ToInt();

            int count = 0;
            for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
            {
                // Counts roles at or above the required level.
                if (BagModel.inst.RoleDataList[i].Lv >= needLv)
                    count++;
            }
            if (count >= needCount) result = true;
        }
        else
            Log.error("条件参数错误");

        return result;
    }

    /// <summary>
    /// 指定星级人数
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckStarRoleCount(string[] condition)
    {
        bool result = false;
        if (condition.Length == 3)
        {
            int needStar = condition[1].ToInt();
            int needCount = condition[2].ToInt();

            int count = 0;
            for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
            {
                // Counts roles at or above the required star.
                if (BagModel.inst.RoleDataList[i].Star >= needStar)
                    count++;
            }
            if (count >= needCount) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }

    /// <summary>
    /// 检查印记开启情况
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public bool CheckMarkOpen(string[] condition)
    {
        bool result = false;
        if (condition.Length==2)
        {
            string coatId = condition[1];
            // The referenced coat id must be a key of CoatInfos.
            if (CoatInfos[coatId].IsUnLock) result = true;
        }
        else
            Log.error("条件参数错误");
        return result;
    }
    #endregion
}
