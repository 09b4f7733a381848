/*
 * Holds the client-side state and calculations for a statue system arranged as areas, temples,
 * statues, parts and pendants. The area list is built lazily from FeteAreaConfig, and the lookup
 * methods search down that hierarchy by id, returning the first match or null. Part growth values
 * are summed per statue and scaled by pendant percentages, and RoleDataFighting weights turn them
 * into a fight value. UpdatePropInfo caches the totals per fete type, and GetAllFightNum and
 * GetFeteGodAddFixProp only read that cache, so it must be called first. Red-point checks classify
 * each part and pendant as a StatueType, and part ids the player has already seen are stored in
 * PlayerPrefs under a per-user key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
/// <summary>
/// One statue's computed result: its sid, its summed fight value and its rounded property values.
/// CalculateStatueAttribut fills it, and FeteAttributeValueInit collects one per statue.
/// </summary>
public class StatueAttribut
{
    public string sid;
    public float fightValue;
    /// <summary>
    /// A list of pairs is used rather than a dictionary, so keys stay unique only because
    /// AddToKeyValue enforces it.
    /// </summary>
    public List<KeyValuePair<string, float>> propList;

    public StatueAttribut()
    {
        sid = "";
        fightValue = 0;
        propList = new List<KeyValuePair<string, float>>();
    }
    /// <summary>
    /// Overwrites rather than adds. Adding ("atk", 5) and then ("atk", 7) leaves a single entry of
    /// 7. The scan is linear. Because KeyValuePair is an immutable struct, a new pair has to be
    /// written back into the list slot.
    /// </summary>
    public void AddToKeyValue(string key, float value)
    {
        for (int i = 0; i < propList.Count; i++)
        {
            if (propList[i].Key == key)
            {
                propList[i] = new KeyValuePair<string, float>(key, value);
                return;
            }
        }
        propList.Add(new KeyValuePair<string, float>(key, value));
    }
}
/// <summary>
/// Model for the statue system, reached through the static inst property. Several calculations cast
/// a passed object to a data type or resolve it by id, so callers may pass either the data object
/// or its id.
/// </summary>
public class FeteGodModel : BaseModel, IIconTips
{
    private List<FeteGodData> mFeteGodDataList;
    /// <summary>
    /// Per fete type, the summed property values of every unlocked temple plus the "sd_zdl" fight
    /// value. It is cleared and rebuilt by UpdatePropInfo, and empty until that runs.
    /// </summary>
    private Dictionary<Def.eFeteType, Dictionary<string, float>> mFeteGodPropInfoDic;
    public int FeteTempleViewCurrentNum = 0;
    public string FeteStatuePartSid;

    public FeteTempleData FeteTempData;
    public string accItemId;

    /// <summary>
    /// Resolved through Facade on every access, by controller and model type.
    /// </summary>
    public static FeteGodModel inst
    {
        get
        {
            return Facade.getModuleModel<FeteGodController, FeteGodModel>();
        }
    }

    /// <summary>
    /// Ids of parts recorded as seen. It stays null until AddPartToSave or ContainsNotHavePart
    /// first runs; each of them creates the list and loads it from PlayerPrefs.
    /// </summary>
    private List<string> mOpenPartList;
    /*****圣像系统*****/
    List<StatueAttribut> mStatueFightValueList;
    /// <summary>
    /// Built once, on first access, with one FeteGodData per FeteAreaConfig entry in the config's
    /// enumeration order. Later calls return the same list, so the config must be loaded before
    /// anything touches this property.
    /// </summary>
    public List<FeteGodData> FeteGodDataList
    {
        get
        {
            if (mFeteGodDataList == null)
            {
                mFeteGodDataList = new List<FeteGodData>();
                foreach (KeyValuePair<string, ConfigData> kvp in GameConfig.getConfig<FeteAreaConfig>())
                {
                    FeteAreaConfig config = (FeteAreaConfig)kvp.Value;
                    FeteGodData feteGodData = new FeteGodData(config.id);
                    mFeteGodDataList.Add(feteGodData);
                }
            }
            return mFeteGodDataList;
        }
    }
    /// <summary>
    /// 默认不显示属性面板
    /// </summary>
    public bool FetePropTip_TempleView = true;
    public bool FetePropTip_StatuePartView = false;
    /// <summary>
    /// Backing fields for the three read-once panel flags further down.
    /// </summary>
    private bool mShowBuyPanel = false;
    private bool mShowAttributePanel = false;
    private bool mShowAccPanel = false;
    /// <summary>
    /// Only the statue list and the property cache are created here. The area list and the
    /// seen-part list stay null so they can be built lazily.
    /// </summary>
    public FeteGodModel()
    {
        mStatueFightValueList = new List<StatueAttribut>();
        mFeteGodPropInfoDic = new Dictionary<Def.eFeteType, Dictionary<string, float>>();
    }

    /// 获取封神区
    public FeteGodData GetFeteGodData(string areaId)
    {
        // Linear search by exact Sid match. The first match wins, and null is returned when no
        // area matches.
        FeteGodData data = null;
        for (int i = 0, imax = FeteGodDataList.Count; i < imax; i++)
        {
            if (FeteGodDataList[i].Sid.Equals(areaId))
            {
                data = FeteGodDataList[i];
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// 因为圣像功能中的神殿的管理存在多个参数类型的获取方式，所以扩展一个新的函数
    /// 这个函数的出现是因为原函数并没有考虑到大区索引的情况下，神殿的查找。
    /// 此处，必须要获取大区，要不然在处理查找的时候就会出现错误，
    /// 而且此处的逻辑代码只是为了适合特定情况下的神殿获取。
    /// 此处猜测的技术上的设计问题。
    /// </summary>
    public FeteTempleData GetTempleData(object temple)
    {
        // Accepts either a FeteTempleData, which is returned unchanged, or any other object, whose
        // ToString is used as a temple id and searched for in every area. The result is null if
        // nothing matches. A null argument throws at the ToString call.
        FeteTempleData data = null;
        if (temple is FeteTempleData) data = (FeteTempleData)temple;
        if (data != null) return data;
        else
        {
            for (int i = 0, imax = FeteGodDataList.Count; i < imax; i++)
            {
                data = FeteGodDataList[i].GetTempleData(temple.ToString());
                if (data != null) { break; }
            }
        }
        return data;
    }

    /// <summary>
    /// Same area-by-area search as GetTempleData, but it takes the id string directly and does no
    /// type check.
    /// </summary>
    public FeteTempleData GetFeteTempleDataWithID(string id)
    {
        FeteTempleData data = null;
        for (int i = 0; i < FeteGodDataList.Count; i++)
        {
            data = FeteGodDataList[i].GetTempleData(id);
            if (data != null) { break; }
        }
        return data;
    }

    /// <summary>
    /// Same dual input as GetTempleData. A non-FeteStatueData argument is turned into an id with
    /// ToString and resolved through GetStatueWithId, so the argument must not be null.
    /// </summary>
    public FeteStatueData GetStatueData(object statue)
    {
        FeteStatueData data = null;
        if (statue is FeteStatueData) data = (FeteStatueData)statue;
        if (data != null) return data;
        else { data = GetStatueWithId(statue.ToString()); return data; }
    }

    /// <summary>
    /// Searches every temple of every area in order and returns the first statue the temple reports
    /// for this id. It returns null when none matches.
    /// </summary>
    public FeteStatueData GetStatueWithId(string statueId)
    {
        int baseTempleCount;
        FeteGodData fgd;
        FeteStatueData tempStatue;
        for (int i = 0; i < FeteGodDataList.Count; i++)
        {
            fgd = FeteGodDataList[i];
            baseTempleCount = fgd.BaseTempleDataList.Count;
            for (int j = 0; j < baseTempleCount; j++)
            {
                tempStatue = fgd.BaseTempleDataList[j].GetStatueData(statueId);
                if (tempStatue != null) return tempStatue;
            }
        }
        return null;
    }

    /// <summary>
    /// Three nested loops over areas, temples and statues. Data is reassigned on each inner
    /// iteration, so the cascade of breaks is what keeps a found part from being overwritten by a
    /// later null.
    /// </summary>
    public FeteStatuePartData GetStatuePartData(string partId)
    {
        FeteStatuePartData data = null;
        for (int i = 0, imax = FeteGodDataList.Count; i < imax; i++)
        {
            for (int j = 0, jmax = FeteGodDataList[i].BaseTempleDataList.Count; j < jmax; j++)
            {
                for (int k = 0, kmax = FeteGodDataList[i].BaseTempleDataList[j].BaseStatueDataList.Count; k < kmax; k++)
                {
                    data = FeteGodDataList[i].BaseTempleDataList[j].BaseStatueDataList[k].GetPartData(partId);
                    if (data != null) { break; }
                }
                if (data != null) { break; }
            }
            if (data != null) { break; }
        }
        return data;
    }

    /// <summary>
    /// The pendant counterpart of GetStatuePartData, with the same break cascade to keep the first
    /// non-null result.
    /// </summary>
    public FeteStatuePendantData GetStatuePendantData(string pendantId)
    {
        FeteStatuePendantData data = null;
        for (int i = 0, imax = FeteGodDataList.Count; i < imax; i++)
        {
            for (int j = 0, jmax = FeteGodDataList[i].BaseTempleDataList.Count; j < jmax; j++)
            {
                for (int k = 0, kmax = FeteGodDataList[i].BaseTempleDataList[j].BaseStatueDataList.Count; k < kmax; k++)
                {
                    data = FeteGodDataList[i].BaseTempleDataList[j].BaseStatueDataList[k].GetPendantData(pendantId);
                    if (data != null) { break; }
                }
                if (data != null) { break; }
            }
            if (data != null) { break; }
        }
        return data;
    }
    /// <summary>
    /// Sums the "sd_zdl" entry of each fete type in the cache, so the result reflects only the last
    /// UpdatePropInfo call. It is 0 before that call.
    /// </summary>
    public float GetAllFightNum()
    {
        float fightNum = 0;
        foreach (KeyValuePair<Def.eFeteType, Dictionary<string, float>> kvp in mFeteGodPropInfoDic)
        {
            if (kvp.Value.ContainsKey("sd_zdl"))
            {
                fightNum += kvp.Value["sd_zdl"];
            }
        }
        return fightNum;
    }

    /// <summary>
    /// Merges son into father, adding values for shared keys. For example, son {atk:5, hp:10}
    /// merged into father {atk:3} leaves father as {atk:8, hp:10}. Son is not modified.
    /// </summary>
    private void DoDicHasTheSameKeyToInFather(Dictionary<string, float> dicSon, Dictionary<string, float> dicFather)
    {
        foreach (KeyValuePair<string, float> kvp in dicSon)
        {
            if (dicFather.ContainsKey(kvp.Key))
            {
                dicFather[kvp.Key] += kvp.Value;
            }
            else
            {
                dicFather.Add(kvp.Key,kvp.Value);
            }
        }
    }

    /// <summary>
    /// Rebuilds the per-type cache from scratch. Areas and temples whose limitLv is above the
    /// player's level are skipped. The first temple of a fete type stores its own fresh dictionary,
    /// and later temples of that type are merged into it.
    /// </summary>
    public void UpdatePropInfo()
    {
        mFeteGodPropInfoDic.Clear();
        for (int i = 0, imax = FeteGodDataList.Count; i < imax; i++)
        {
            if(UserInfoModel.inst.Lv < FeteGodDataList[i].BaseData.limitLv)
            {
                continue;
            }
            for (int j = 0, jmax = FeteGodDataList[i].BaseTempleDataList.Count; j < jmax; j++)
            {
                if (UserInfoModel.inst.Lv < FeteGodDataList[i].BaseTempleDataList[j].BaseData.limitLv)
                {
                    continue;
                }

                Dictionary<string,float> templeNum = CalcTempleProp(FeteGodDataList[i].BaseTempleDataList[j]);

                if(mFeteGodPropInfoDic.ContainsKey(FeteGodDataList[i].BaseTempleDataList[j].BaseData.FeteType))
                    DoDicHasTheSameKeyToInFather(templeNum, mFeteGodPropInfoDic[FeteGodDataList[i].BaseTempleDataList[j].BaseData.FeteType]);
                else
                    mFeteGodPropInfoDic.Add(FeteGodDataList[i].BaseTempleDataList[j].BaseData.FeteType, templeNum);
            }
        }
    }
    
    /// <summary>
    /// Returns an empty dictionary when the player is below the temple's limitLv or the temple has
    /// no role. Otherwise it sums CalcStatueProp over every statue, so each statue's "sd_zdl" is
    /// summed into the temple total. The temple must resolve to non-null.
    /// </summary>
    public Dictionary<string, float> CalcTempleProp(object temple)
    {
        Dictionary<string, float> ttl_ShrinesPropInfoDic = new Dictionary<string, float>();
        FeteTempleData tempData = GetTempleData(temple);
        if (UserInfoModel.inst.Lv >= tempData.BaseData.limitLv && tempData.IsHasAnyOneRole)
        {
            for (int i = 0, imax = tempData.BaseStatueDataList.Count; i < imax; i++)
            {
                DoDicHasTheSameKeyToInFather(CalcStatueProp(tempData.BaseStatueDataList[i]), ttl_ShrinesPropInfoDic);
            }
        }
        return ttl_ShrinesPropInfoDic;
    }

    /// <summary>
    /// For an active statue in a temple that has a role, each summed part property is scaled by the
    /// matching pendant percentage. It is then weighted into the fight value and rounded before it
    /// is stored. The "sd_zdl" fight entry is added in every case, and it is 0 when the statue is
    /// inactive.
    /// </summary>
    public Dictionary<string, float> CalcStatueProp(object statue)
    {
        Dictionary<string, float> ttl_StatuePropInfoDic = new Dictionary<string, float>();
        FeteStatueData statueData = GetStatueData(statue);
        FeteTempleData templeData = GetTempleData(statueData.TempleSid);
        float ttl_FightNum = 0;
        Dictionary<string, ConfigData> dictFightValue = Config.getConfig<RoleDataFighting>();
        if (statueData.IsActive && templeData.IsHasAnyOneRole)
        {
            Dictionary<string, float> tempPropPartInfoDic = CalcStatuePartsProp(statueData);
            Dictionary<string, float> tempPropPendantInfoDic = CalcStatuePendantsProp(statueData);

            foreach (KeyValuePair<string, float> kvp in tempPropPartInfoDic)
            {
                string propKey = kvp.Key;
                float propValue = kvp.Value;
                float pendantAddPercent = 0;
                if (tempPropPendantInfoDic.ContainsKey(propKey))
                    pendantAddPercent = tempPropPendantInfoDic[propKey];
                // The pendant fraction is turned into whole percent through the helper and back
                // into a fraction. If a pendant gives 0.15 and the helper yields 15, tempDecimal
                // is 0.15, and a part value of 200 becomes 200 × 1.15 = 230.
                float tempDecimal = Utils.CeilAndFloorToLong(pendantAddPercent * 100f) * 0.01f;
                //经过挂坠增加几率后的属性值
                propValue = propValue * (1 + tempDecimal);
                #region 计算圣像战斗力
                // Only property keys that exist in RoleDataFighting add to the fight value. With a
                // weight v of 2, the 230 above adds 460.
                if (dictFightValue.ContainsKey(propKey))
                {
                    RoleDataFighting tempConfig = (RoleDataFighting)dictFightValue[propKey];
                    float fightItemNum = (float)propValue * tempConfig.v;
                    ttl_FightNum += fightItemNum;//传承里该圣像的战斗力
                }
                #endregion
                // The fight value was already taken from the unrounded propValue, so only the
                // stored property is rounded.
                propValue = Utils.CeilAndFloorToLong(propValue);
                ttl_StatuePropInfoDic.Add(propKey, propValue);
            }
        }
        #region 计算圣像战斗力
        // The fight value is multiplied by how many of the temple's roleArr roles the player owns,
        // with at least ×1. For example, 460 with three owned roles gives 1380, and 460 with none
        // owned stays 460.
        int oCn = GetHaveRoleCount(templeData.BaseData.roleArr);//判断是否已经获得英雄
        ttl_FightNum *= oCn <= 0 ? 1:oCn;
        ttl_StatuePropInfoDic.Add("sd_zdl", ttl_FightNum);
        #endregion
        return ttl_StatuePropInfoDic;
    }
    /// <summary>
    /// Counts the entries of roles that BagModel can resolve. A sid listed twice is counted twice.
    /// </summary>
    private int GetHaveRoleCount(string[] roles)
    {
        int count = 0;
        BagModel m = BagModel.inst;
        for (int i = 0; i < roles.Length; i++)
        {
            if (m.GetRoleDataBySid(roles[i]) != null) count ++;
        }
        return count;
    }
    /// <summary>
    /// 单独计算一个圣像加成的战力
    /// </summary>
    public float GetStatueAddFightValue(FeteStatueData data)
    {
        float ttl_FightNum = 0;
        FeteStatueData statueData = GetStatueData(data);
        FeteTempleData templeData = GetTempleData(statueData.TempleSid);
        Dictionary<string, ConfigData> dictFightValue = GameConfig.getConfig<RoleDataFighting>();
        if (statueData.IsActive && templeData.IsHasAnyOneRole)
        {
            Dictionary<string, float> tempPropPartInfoDic = CalcStatuePartsProp(statueData);
            Dictionary<string, float> tempPropPendantInfoDic = CalcStatuePendantsProp(statueData);

            foreach (KeyValuePair<string, float> kvp in tempPropPartInfoDic)
            {
                string propKey = kvp.Key;
                float propValue = kvp.Value;
                float pendantAddPercent = 0;
                if (tempPropPendantInfoDic.ContainsKey(propKey))
                    pendantAddPercent = tempPropPendantInfoDic[propKey];
                float tempDecimal = Utils.CeilAndFloorToInt(pendantAddPercent * 100f) * 0.01f;
                //经过挂坠增加几率后的属性值
                propValue = propValue * (1 + tempDecimal);
                #region 计算圣像战斗力
                if (dictFightValue.ContainsKey(propKey))
                {
                    RoleDataFighting tempConfig = (RoleDataFighting)dictFightValue[propKey];
                    float fightItemNum = (float)propValue * tempConfig.v;
                    ttl_FightNum += fightItemNum;//传承里该圣像的战斗力
                }
                #endregion
            }
        }
        return ttl_FightNum;

    }
    /// <summary>
    /// Sums the properties of the statue's active parts only. It is empty when the statue is
    /// inactive or its temple has no role.
    /// </summary>
    public Dictionary<string, float> CalcStatuePartsProp(object statue)
    {
        Dictionary<string, float> ttl_StatuePartsPropInfoDic = new Dictionary<string, float>();
        FeteStatueData statueData = GetStatueData(statue);
        FeteTempleData templeData = GetTempleData(statueData.TempleSid);
        if (statueData.IsActive && templeData.IsHasAnyOneRole)
        {
            for (int i = 0, imax = statueData.BasePartDataList.Count; i < imax; i++)
            {
                if (statueData.BasePartDataList[i].IsActive)
                    DoDicHasTheSameKeyToInFather(CalcOneStatuePartsProp(statueData, statueData.BasePartDataList[i]), ttl_StatuePartsPropInfoDic);
            }
        }
        return ttl_StatuePartsPropInfoDic;
    }
    /// <summary>
    /// The part is resolved through the statue's GetPartData. Each growValue row is keyed by its
    /// element 0, and its value is read through GameUtils.getArrPropValue with column 1. A key that
    /// appears on more than one row is accumulated rather than replaced.
    /// </summary>
    public Dictionary<string, float> CalcOneStatuePartsProp(object statue, object statuePart)
    {
        Dictionary<string, float> tempStatueOnePartDic = new Dictionary<string, float>();
        FeteStatueData statueData = GetStatueData(statue);
        FeteStatuePartData partData = statueData.GetPartData(statuePart);
        FeteTempleData templeData = GetTempleData(statueData.TempleSid);

        if (partData.IsActive && templeData.IsHasAnyOneRole)
        {
            FeteStatuePartQualityConfig feteStatuePartQulityConfig = partData.BasePartQualityData;
            if (feteStatuePartQulityConfig != null)
            {
                for (int i = 0, imax = feteStatuePartQulityConfig.growValue.Length; i < imax; i++)
                {
                    string tempKey = feteStatuePartQulityConfig.growValue[i][0];
                    float tempProValue = GameUtils.getArrPropValue(feteStatuePartQulityConfig.growValue, tempKey, 1);
                    //计算相同属性
                    if (tempStatueOnePartDic.ContainsKey(tempKey))
                        tempStatueOnePartDic[tempKey] += tempProValue;
                    else
                        tempStatueOnePartDic.Add(tempKey, tempProValue);

                }
            }
        }

        return tempStatueOnePartDic;
    }
    /// <summary>
    /// Gated on the statue's own IsHasRole instead of the temple's IsHasAnyOneRole. It merges the
    /// percentages of active pendants only, so two pendants giving 0.1 atk each give 0.2 atk.
    /// </summary>
    public Dictionary<string, float> CalcStatuePendantsProp(object statue)
    {
        Dictionary<string, float> ttl_StatuePendantsPropInfoDic = new Dictionary<string, float>();
        FeteStatueData statueData = GetStatueData(statue);
        if (statueData.IsActive && statueData.IsHasRole)
        {
            for (int i = 0, imax = statueData.BasePendantDataList.Count; i < imax; i++)
            {
                if (statueData.BasePendantDataList[i].IsActive)
                    DoDicHasTheSameKeyToInFather(CalcOneStatuePendantsProp(statueData, statueData.BasePendantDataList[i]), ttl_StatuePendantsPropInfoDic);
            }
        }
        return ttl_StatuePendantsPropInfoDic;
    }
    /// <summary>
    /// Works like CalcOneStatuePartsProp, but it reads percentProp with column 2. The values are
    /// fractions that CalcStatueProp later applies as multipliers.
    /// </summary>
    public Dictionary<string, float> CalcOneStatuePendantsProp(object statue, object statuePendant)
    {
        Dictionary<string, float> ttl_StatueOnePendantPropInfoDic = new Dictionary<string, float>();
        FeteStatueData statueData = GetStatueData(statue);
        FeteStatuePendantData pendantData = statueData.GetPendantData(statuePendant);
        if (pendantData.IsActive && statueData.IsHasRole)
        {
            FeteStatuePendantQualityConfig fspqc = pendantData.BasePendantQualityData;
            if (fspqc != null)
            {
                for (int i = 0, imax = fspqc.percentProp.Length; i < imax; i++)
                {
                    string tempKey = fspqc.percentProp[i][0];
                    float tempProValue = GameUtils.getArrPropValue(fspqc.percentProp, tempKey, 2);
                    //计算相同属性
                    if (ttl_StatueOnePendantPropInfoDic.ContainsKey(tempKey))
                        ttl_StatueOnePendantPropInfoDic[tempKey] += tempProValue;
                    else
                        ttl_StatueOnePendantPropInfoDic.Add(tempKey, tempProValue);

                }
            }
        }

        return ttl_StatueOnePendantPropInfoDic;
    }

    /// <summary>
    /// Casts each entry of the role's feteTypes to Def.eFeteType and sums propName over those types
    /// from the cache. For example, a role with two types giving 50 and 30 atk gets 80. The result
    /// is 0 for types or properties that are missing from the cache.
    /// </summary>
    public float GetFeteGodAddFixProp(RoleData role, string propName)
    {
        float ttl_PropNum = 0;
        for (int i = 0, imax = role.baseData.feteTypes.Length; i < imax; i++)
        { 
            Def.eFeteType eType = (Def.eFeteType)role.baseData.feteTypes[i];

            if (mFeteGodPropInfoDic.ContainsKey(eType) && mFeteGodPropInfoDic[eType].ContainsKey(propName))
                ttl_PropNum += mFeteGodPropInfoDic[eType][propName];
        }

        return ttl_PropNum;
    }

    /// <summary>
    /// Asks each owned role listed in the temple's roleArr to refresh its FeteGod property type.
    /// Roles that are not in the bag are skipped.
    /// </summary>
    public void UpdateRolesFight(object temple)
    {
        FeteTempleData tempData = GetTempleData(temple);
        for (int i = 0, imax = tempData.BaseData.roleArr.Length; i < imax; i++)
        {
            string sid = tempData.BaseData.roleArr[i];
            RoleData role_data = BagModel.inst.GetRoleDataBySid(sid);
            if (role_data != null) role_data.OnUpdateProp(Def.ePropType.FeteGod);
        }
    }

    /// <summary>
    /// Counts active statues. Areas and temples whose limitLv is above the player's level are
    /// excluded.
    /// </summary>
    public int GetCurrentUserHasActivedFeteStatueNum()
    {
        int activeStatueCount = 0;
        for (int i = 0, imax = FeteGodDataList.Count; i < imax; i++)
        {
            if (UserInfoModel.inst.Lv < FeteGodDataList[i].BaseData.limitLv)
            {
                continue;
            }
            for (int j = 0, jmax = FeteGodDataList[i].BaseTempleDataList.Count; j < jmax; j++)
            {
                if (UserInfoModel.inst.Lv < FeteGodDataList[i].BaseTempleDataList[j].BaseData.limitLv)
                {
                    continue;
                }
                for (int k = 0, kmax = FeteGodDataList[i].BaseTempleDataList[j].BaseStatueDataList.Count; k < kmax; k++)
                {
                    if (FeteGodDataList[i].BaseTempleDataList[j].BaseStatueDataList[k].IsActive) activeStatueCount++;
                }
            }
        }
        return activeStatueCount;
    }

    /// <summary>
    /// 修改从服务器获取到的加成属性名
    /// </summary>
    /// <returns>The name modify.</returns>
    /// <param name="propName">Property name.</param>
    public string OnPropNameModify(string propName)
    {
        if (propName.Equals("PArmor") || propName.Equals("MArmor") || propName.Equals("PArmorMArmor") || propName.Equals("MArmorPArmor"))
        {
            return "StatueArmor";
        }

        return propName;
    }

    /// <summary>
    /// A part's quality is taken from the last character of its Sid, parsed with ToInt, so a sid
    /// ending in "3" gives 3. The method returns the highest value among active parts, or 0 for an
    /// inactive statue. Only a single trailing digit is read, and an empty Sid throws in Substring.
    /// </summary>
    public int GetFeteStatueQuality(FeteStatueData data)
    {
        int maxQuality = 0;
        if (data.IsActive)
        {
            for (int i = 0, imax = data.BasePartDataList.Count; i < imax; i++)
            {
                FeteStatuePartData partData = data.BasePartDataList[i];
                if (partData.IsActive)
                {
                    int tempQuality = partData.Sid.Substring(partData.Sid.Length - 1, 1).ToInt();

                    if (maxQuality < tempQuality)
                        maxQuality = tempQuality;
                }
            }
        }
        return maxQuality;
    }

    /// <summary>
    /// The args are ignored. It returns 1 when the overall red point is on and 0 otherwise.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        return CheckFeteGodRecPoint() ? 1 : 0;
    }

    /// <summary>
    /// showbuypanel
    /// </summary>
    public bool showBuyPanel
    {
        // Read-once flag: the first read after it is set to true returns true and clears it, and
        // later reads return false until it is set again.
        get
        {
            bool back = mShowBuyPanel;
            if (mShowBuyPanel) mShowBuyPanel = false;
            return back;
        }
        set
        {
            mShowBuyPanel = value;
        }
    }
    /// <summary>
    /// 激活详情
    /// </summary>
    public FeteStatueData showStatueData { get; set; }
    /// <summary>
    /// 属性界面
    /// </summary>
    public bool showAttributePanel
    {
        // Read-once in the same way as showBuyPanel.
        get
        {
            bool back = mShowAttributePanel;
            if (mShowAttributePanel) mShowAttributePanel = false;
            return back;
        }
        set
        {
            mShowAttributePanel = value;
        }
    }
    /// <summary>
    /// 挂坠界面
    /// </summary>
    public bool showAccPanel
    {
        // Read-once in the same way as showBuyPanel.
        get
        {
            bool back = mShowAccPanel;
            if (mShowAccPanel) mShowAccPanel = false;
            return back;
        }
        set
        {
            mShowAccPanel = value;
        }
    }

    /// <summary>
    /// Only the first statue config whose roleId equals sid is considered; the loop stops there.
    /// With checkQuality, the method keeps pendants with Quality above 0 whose config has
    /// limitRoleQuality above 0. Without checkQuality, checkLevel keeps those with limitRoleLv
    /// above 0, and with both false nothing is kept. It returns null when the statue is missing or
    /// nothing is kept.
    /// </summary>
    public FeteStatuePendantData[] GetStatueAccByRoldID(string sid, bool checkQuality = true, bool checkLevel = true)
    {
        foreach (KeyValuePair<string, ConfigData> kvp in GameConfig.getConfig<FeteStatueConfig>())
        {
            FeteStatueConfig config = kvp.Value as FeteStatueConfig;
            if (sid.Equals(config.roleId))
            {
                FeteStatueData data = GetStatueData(config.id);
                if (data != null)
                {
                    List<FeteStatuePendantData> pendants = new List<FeteStatuePendantData>();
                    for (int i = 0; i < data.BasePendantDataList.Count; i++)
                    {
                        if (data.BasePendantDataList[i].Quality > 0)
                        {
                            if (checkQuality)
                            {
                                if (data.BasePendantDataList[i].BasePendantQualityData.limitRoleQuality > 0) pendants.Add(data.BasePendantDataList[i]);
                            }
                            else if (checkLevel)
                            {
                                if (data.BasePendantDataList[i].BasePendantQualityData.limitRoleLv > 0) pendants.Add(data.BasePendantDataList[i]);
                            }
                        }
                    }
                    if (pendants.Count == 0) return null;
                    FeteStatuePendantData[] pendantArray = new FeteStatuePendantData[pendants.Count];
                    pendants.CopyTo(pendantArray);
                    return pendantArray;
                }
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// For the first statue config matching sid, and only if that statue is active, each pendant
    /// with Quality above 0 and limitRoleQuality above 0 is deactivated and reset to quality 0.
    /// Passing checkQuality as false changes nothing.
    /// </summary>
    public void ClearStatueAccQuality(string sid, bool checkQuality = true)
    {
        foreach (KeyValuePair<string, ConfigData> kvp in GameConfig.getConfig<FeteStatueConfig>())
        {
            FeteStatueConfig config = kvp.Value as FeteStatueConfig;
            if (sid.Equals(config.roleId))
            {
                FeteStatueData data = GetStatueWithId(config.id);
                if (data != null && data.IsActive)
                {
                    for (int i = 0; i < data.BasePendantDataList.Count; i++)
                    {
                        if (checkQuality && data.BasePendantDataList[i].Quality > 0 && data.BasePendantDataList[i].BasePendantQualityData.limitRoleQuality > 0) { data.BasePendantDataList[i].IsActive = false; data.BasePendantDataList[i].Quality = 0; }
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// 检查部件是否有激活的
    /// </summary>
    public int[] CheckStatuePartActiveIsOk()
    {
        int[] tab = new int[10];
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FeteGod)) return tab;
        FeteGodData fgd;
        FeteTempleData ftd;
        FeteStatueData fsd;
        FeteStatuePartData fspd;
        int roleLv = UserInfoModel.inst.Lv;
        for (int i = 0; i < FeteGodDataList.Count; i++)
        {
            fgd = FeteGodDataList[i];
            for (int j = 0; j < fgd.BaseTempleDataList.Count; j++)
            {
                ftd = fgd.BaseTempleDataList[j];
                for (int k = 0; k < ftd.BaseStatueDataList.Count; k++)
                {
                    fsd = ftd.BaseStatueDataList[k];
                    if (fsd.IsActive)
                    {
                        for (int l = 0; l < fsd.BasePartDataList.Count; l++)
                        {
                            fspd = fsd.BasePartDataList[l];
                            if (fspd.BasePartData.needUserLv <= roleLv && fspd.IsActive)
                            {
                                tab[l]++;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        return tab;
    }
    /// <summary>
    /// 获取货币类型和价格
    /// </summary>
    public string[] GetMoneyAndCost(int[] consume, out bool red)
    {
        red = false;
        string[] result = new string[2];
        Def.GoodsResType type = (Def.GoodsResType)consume[0];
        int cost = consume[2];
        switch (type)
        {
            case Def.GoodsResType.money:
                result[0] = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                red = UserInfoModel.inst.Gold < cost;
                result[1] = red ? string.Format("[9b1212]{0}[-]", cost) : string.Format("[5f330d]{0}[-]", cost);
                break;
            case Def.GoodsResType.rmb:
                result[0] = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                red = UserInfoModel.inst.RMB < cost;
                result[1] = red ? string.Format("[9b1212]{0}[-]", cost) : string.Format("[5f330d]{0}[-]", cost);
                break;
        }
        return result;
    }
    /// <summary>
    /// 检查封神主界面圣殿总红点
    /// </summary>
    public bool CheckFeteGodRecPoint()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FeteGod))
        {
            FeteGodData fgd;
            FeteTempleData ftd;
            for (int i = 0; i < FeteGodDataList.Count; i++)
            {
                fgd = FeteGodDataList[i];
                if (UserInfoModel.inst.Lv < fgd.BaseData.limitLv)
                {
                    continue;
                }
                for (int j = 0; j < fgd.BaseTempleDataList.Count; j++)
                {
                    ftd = fgd.BaseTempleDataList[j];
                    if (UserInfoModel.inst.Lv < ftd.BaseData.limitLv)
                    {
                        continue;
                    }
                    if (ftd != null)
                    {
                        if (CheckTempleRedPoint(ftd)) return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检查圣殿红点
    /// </summary>
    public bool CheckTempleRedPoint(FeteTempleData temple)
    {
        if (UserInfoModel.inst.Lv < temple.BaseData.limitLv) { return false; }
        FeteStatueData sd;
        int statueCount = temple.BaseStatueDataList.Count;
        for (int i = 0; i < statueCount; i++)
        {
            sd = temple.BaseStatueDataList[i];
            if (sd != null)
            {
                if (CheckStatueRedPoint(sd)) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 检查圣像红点
    /// </summary>
    public bool CheckStatueRedPoint(FeteStatueData statue)
    {
        if (CheckStatuePartBuyOrLevelUp1(statue)) return true;
        if (CheckStatueAccBuyOrLevelUp1(statue)) return true;
        return false;
    }
    /// <summary>
    /// 检查圣像部件红点（只在圣像开启状态下检查）
    /// </summary>
    public bool CheckStatuePartBuyOrLevelUp1(FeteStatueData statue)
    {
        bool active;
        StatueType type;
        FeteStatuePartData part;
        int length = statue.BasePartDataList.Count;
        for (int i = 0; i < length; i++)
        {
            part = statue.BasePartDataList[i];
            if (part != null)
            {
                active = ContainsNotHavePart(part.Sid);
                type = CheckStatuePartBuyOrLevelUp3(part, statue.BaseData.roleId);
                if ((type == StatueType.Buy || (statue.IsActive && !(type == StatueType.NotPalyerLv))) & active) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 检查圣像挂坠购买或升级红点(开启)
    /// </summary>
    /// <param name="statue"></param>
    public bool CheckStatueAccBuyOrLevelUp1(FeteStatueData statue)
    {
        if (statue.IsActive)
        {
            StatueType type;
            FeteStatuePendantData pendant;
            int length = statue.BasePendantDataList.Count;
            for (int i = 0; i < length; i++)
            {
                pendant = statue.BasePendantDataList[i];
                if (pendant != null)
                {
                    type = CheckStatueAccBuyOrLevelUp3(pendant, statue.BaseData.roleId);
                    if (type == StatueType.LevelUp || type == StatueType.Buy) return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检查圣像部件红点或点击购买或等级提升
    /// </summary>
    public bool CheckStatuePartBuyOrLevelUp2(FeteStatuePartData part, string roleId, bool tips = false)
    {
        StatueType type = CheckStatuePartBuyOrLevelUp3(part, roleId);
        if (tips) ShowTips(type, roleId);
        return type == StatueType.LevelUp || type == StatueType.Buy;
    }
    /// <summary>
    /// 提示消息
    /// </summary>
    public void ShowTips(StatueType type, string roleId = "")
    {
        switch (type)
        {
            case StatueType.GoStageUp:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("statue_notquality"), Vector3.zero);
                break;
            case StatueType.NotRole:
                RoleConfig rc = GameConfig.get<RoleConfig>(roleId);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("statue_haverole", rc.name), Vector3.zero);
                break;
            case StatueType.NotRmb:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"), Vector3.zero);
                break;
            case StatueType.NotGold:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughGold"), Vector3.zero);
                break;
            case StatueType.Max:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("statue_maxqulity"), Vector3.zero);
                break;
            case StatueType.NotPalyerLv:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("playerLvIsNot"), Vector3.zero);
                break;
        }
    }
    /// <summary>
    /// 检查圣像部件购买或升级(三个返回值)
    /// </summary>
    public StatueType CheckStatuePartBuyOrLevelUp3(FeteStatuePartData part, string roleId)
    {
        if (part.IsActive && part.Quality >= part.BasePartData.qualityArr.Length)
        {
            return StatueType.Max;
        }
        if (UserInfoModel.inst.Lv < part.BasePartData.needUserLv) return StatueType.NotPalyerLv;
        FeteStatuePartQualityConfig config = part.GetQualityConfig(part.Quality + 1);
        if (config != null)
        {
            if (config.isCheckHasRole)
            {
                RoleData rd = BagModel.inst.GetRoleDataBySid(roleId);
                if (rd == null) return StatueType.NotRole;
            }
            if (config.limitReQuality != 0 && part.Quality < config.limitReQuality)
            {
                return StatueType.GoStageUp;
            }
            int result = CheckCost(config.consume);
            if (result != 0)
            {
                if (result == 1) return StatueType.NotGold;
                else return StatueType.NotRmb;
            }
            if (part.IsActive)
            {
                return StatueType.LevelUp;
            }
            else
            {
                return StatueType.Buy;
            }
        }
        else return StatueType.None;
    }
    /// <summary>
    /// 检查圣像挂坠等级提升或购买(两个返回值)
    /// </summary>
    public bool CheckStatueAccBuyOrLevelUp2(FeteStatuePendantData acc, string roleId)
    {
        StatueType st = CheckStatueAccBuyOrLevelUp3(acc, roleId);
        return st == StatueType.Buy || st == StatueType.LevelUp;
    }
    /// <summary>
    /// 检查圣像挂坠等级提升或购买（三个返回值）
    /// </summary>
    public StatueType CheckStatueAccBuyOrLevelUp3(FeteStatuePendantData acc, string roleId)
    {
        if (acc != null && !string.IsNullOrEmpty(roleId))
        {
            if (acc.IsActive && acc.Quality >= acc.BasePendantData.qualityArr.Length)
            {
                return StatueType.Max;
            }
            FeteStatuePendantQualityConfig config = acc.GetQualityConfig(acc.Quality + 1);
            if (config != null)
            {
                RoleData role = BagModel.inst.GetRoleDataBySid(roleId);
                if (role == null)
                {
                    return StatueType.NotRole;
                }
                if (role.Lv < config.limitRoleLv)
                {
                    return StatueType.GoLevelUp;
                }
                if (role.Star < config.limitRoleStar)
                {
                    return StatueType.GoStarUp;
                }
                if (role.Stage < config.limitRoleQuality)
                {
                    return StatueType.GoStageUp;
                }
                int result = CheckCost(config.consume);
                if (result != 0)
                {
                    if (result == 1) return StatueType.NotGold;
                    return StatueType.NotRmb;
                }
                if (acc.IsActive)
                {
                    return StatueType.LevelUp;
                }
                return StatueType.Buy;
            }
        }
        return StatueType.None;
    }
    /// <summary>
    /// Returns 0 when affordable, 1 when short of gold and 2 when short of RMB, with the type in
    /// consume[0] and the amount in consume[2]. Any other resource type counts as affordable.
    /// </summary>
    public int CheckCost(int[] consume)
    {
        Def.GoodsResType type = (Def.GoodsResType)consume[0];
        int cost = consume[2];
        switch (type)
        {
            case Def.GoodsResType.money:
                if (UserInfoModel.inst.Gold < cost) return 1;
                break;
            case Def.GoodsResType.rmb:
                if (UserInfoModel.inst.RMB < cost) return 2;
                break;
        }
        return 0;
    }

    /// <summary>
    /// The PlayerPrefs key is built from the user's Uid, so each account keeps its own seen-part
    /// list.
    /// </summary>
    private string getPath
    {
        get { return string.Format("StatuePart_{0}", UserInfoModel.inst.Uid); }
    }
    /// <summary>
    /// Splits the stored string on '+' and drops empty entries, so the trailing '+' that
    /// AddPartToSave writes is harmless. mOpenPartList must already exist when this runs.
    /// </summary>
    private void GetFile()
    {
        if (PlayerPrefs.HasKey(getPath))
        {
            string data = PlayerPrefs.GetString(getPath);
            if (!string.IsNullOrEmpty(data))
            {
                string[] strArr = data.Split(new char[] { '+' }, System.StringSplitOptions.RemoveEmptyEntries);
                mOpenPartList.AddRange(strArr);
            }
        }
    }
    /// <summary>
    /// 只存储为激活部件id
    /// </summary>
    public void AddPartToSave(string id)
    {
        if (mOpenPartList == null)
        {
            mOpenPartList = new List<string>();
            GetFile();
        }
        if (mOpenPartList.Contains(id)) return;
        mOpenPartList.Add(id);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < mOpenPartList.Count; i++)
        {
            builder.Append(string.Format("{0}+", mOpenPartList[i]));
        }
        if (PlayerPrefs.HasKey(getPath)) PlayerPrefs.DeleteKey(getPath);
        PlayerPrefs.SetString(getPath, builder.ToString());
    }

    /// <summary>
    /// Returns true while the id has not been recorded. Callers therefore treat true as "not yet
    /// seen", which keeps the red point on.
    /// </summary>
    public bool ContainsNotHavePart(string id)
    {
        if (mOpenPartList == null)
        {
            mOpenPartList = new List<string>();
            GetFile();
        }
        if (mOpenPartList != null)
        {
            if (mOpenPartList.Contains(id)) return false;
        }
        return true;
    }


    /// <summary>
    /// Rebuilds one StatueAttribut per statue in unlocked areas. Temple level is not checked here,
    /// and inactive statues are included with zero values.
    /// </summary>
    public void FeteAttributeValueInit()
    {
        mStatueFightValueList.Clear();
        StatueAttribut attr;
        List<FeteTempleData> templeList;
        List<FeteStatueData> statueList;
        for (int i = 0; i < FeteGodDataList.Count; i++)
        {
            if (UserInfoModel.inst.Lv < FeteGodDataList[i].BaseData.limitLv)
            {
                continue;
            }
            templeList = FeteGodDataList[i].BaseTempleDataList;
            for (int j = 0; j < templeList.Count; j++)
            {
                statueList = templeList[j].BaseStatueDataList;
                for (int k = 0; k < statueList.Count; k++)
                {
                    attr = CalculateStatueAttribut(statueList[k]);
                    mStatueFightValueList.Add(attr);
                }
            }
        }
    }

    public void UpdateFeteAttributeValueWithStatue(FeteStatueData data)
    {

    }

    public float GetAddFightValue()
    {
        return 0;
    }

    /// <summary>
    /// Uses the same per-property scaling and weighting as CalcStatueProp, without the owned-role
    /// multiplier. Each rounded property is stored through AddToKeyValue. The statue's TempleSid
    /// must resolve to a temple.
    /// </summary>
    public StatueAttribut CalculateStatueAttribut(FeteStatueData data)
    {
        StatueAttribut sa = new StatueAttribut();
        sa.sid = data.Sid;
        FeteTempleData templeData = GetFeteTempleDataWithID(data.TempleSid);
        Dictionary<string, ConfigData> dictFightValue = GameConfig.getConfig<RoleDataFighting>();
        if (data.IsActive && templeData.IsHasAnyOneRole)
        {
            Dictionary<string, float> tempPropPartInfoDic = CalcStatuePartsProp(data);
            Dictionary<string, float> tempPropPendantInfoDic = CalcStatuePendantsProp(data);

            foreach (KeyValuePair<string, float> kvp in tempPropPartInfoDic)
            {
                string propKey = kvp.Key;
                float propValue = kvp.Value;
                float pendantAddPercent = 0;
                if (tempPropPendantInfoDic.ContainsKey(propKey))
                    pendantAddPercent = tempPropPendantInfoDic[propKey];
                float tempDecimal = Utils.CeilAndFloorToInt(pendantAddPercent * 100f) * 0.01f;
                //经过挂坠增加几率后的属性值
                propValue = propValue * (1 + tempDecimal);
                #region 计算圣像战斗力
                if (dictFightValue.ContainsKey(propKey))
                {
                    RoleDataFighting tempConfig = (RoleDataFighting)dictFightValue[propKey];
                    float fightItemNum = (float)propValue * tempConfig.v;
                    sa.fightValue += fightItemNum;//传承里该圣像的战斗力
                }
                #endregion
                propValue = Utils.CeilAndFloorToInt(propValue);
                sa.AddToKeyValue(propKey, propValue);
            }
        }
        return sa;
    }

    /// <summary>
    /// Always reports the icon as visible.
    /// </summary>
    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// 检查封神id
    /// </summary>
    public bool IsRelease(RoleNeedConfig cfg, string id)
    {
        for (int i = 0; i < cfg.idArray.Length; i++)
        {
            if (cfg.idArray[i] == id)
            {
                return true;
            }
        }
        return false;
    }
}
