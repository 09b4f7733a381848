/*
 * Computes what a role gets back when one of its progression tracks (stage, skill, stole, micro,
 * role level, bond) is reset. It does this in two variants: a normal return scaled down by the
 * track's ReBornConfig percent, and a full "perfect" return priced in diamonds through the
 * config's filter factors. A caller sets mCurRoleId, may ask CheckCanReborn, then runs one
 * Set*Reborn method. Each of these starts with ClearItems, adds coins and item counts into the
 * normal and perfect dictionaries, scales the normal side, and ends with SetAllItem and
 * SetPerfectAllItem, which turn both tallies into the sorted AwardData lists. The Reset* methods
 * then rewrite the role's local data.
 */
using UnityEngine;
using System.Collections.Generic;

// 角色重生数据(角色、技能、披风重生)
public class ReBornModel: BaseModel
{
    /// <summary>
    /// 石化值对应的物品id
    /// </summary>
    private Dictionary<string, int> mStoleStageItemDic = new Dictionary<string, int>();
    /// <summary>
    /// 石化其他的物品id(金币、钻石、经验、资胚)
    /// </summary>
    private Dictionary<string, int> mStoleStageOtherItemDic = new Dictionary<string, int>();

    /// <summary>
    /// Shared instance, resolved through Facade from the ReBornController/ReBornModel pair rather
    /// than stored on this class.
    /// </summary>
    public static ReBornModel inst
    {
        get { return Facade.getModuleModel<ReBornController, ReBornModel>(); }
    }

    /// <summary>
    /// 重制类型
    /// </summary>
    public RebornType mCurRebornType;
    /// <summary>
    /// 当前正在重生的角色
    /// </summary>
    public string mCurRoleId = "";
    /// <summary>
    /// 普通返还直到最后一个武器阶段道具列表，包括武器转生直到当前武器阶段的材料返还
    /// </summary>
    public List<AwardData> mRecoveryItemList = new List<AwardData>();
    /// <summary>
    /// 返还道具的金币数量
    /// </summary>
    private int mCoinCount = 0;
    /// <summary>
    /// 返回道具的钻石数量
    /// </summary>
    private int mRmbCount = 0;
    /// <summary>
    /// 返还道具的星魂数量
    /// </summary>
    private int mNebula = 0;
    /// <summary>
    /// 返还的道具id集合
    /// </summary>
    private Dictionary<string, int> mItemDic = new Dictionary<string, int>();
    /// <summary>
    /// 完美转生，最大值，包括武器转生直到当前武器阶段的材料返还
    /// </summary>
    public List<AwardData> mPerfectRecoveryItemList = new List<AwardData>();
    /// <summary>
    /// 最大值消耗的钻石数量
    /// </summary>
    public int mPerfectRebornRmb = 0;
    /// <summary>
    /// 最大值返还的金币
    /// </summary>
    private int mPerfectCoinCount = 0;
    /// <summary>
    /// 最大值返还的钻石时固定值
    /// </summary>
    private int mPerfectRmbCount = 0;
    /// <summary>
    /// 最大值返回的星魂
    /// </summary>
    private int mPerfectNebula = 0;
    /// <summary>
    /// 最大值返还的道具id
    /// </summary>
    private Dictionary<string, int> mPerfectItemDic = new Dictionary<string, int>();
    /// <summary>
    /// 完美转生的阶段返还经验列表
    /// </summary>
    private List<int> mStoleStageExp = new List<int>();
    /// <summary>
    /// 完美转生阶段消耗物品数量列表
    /// </summary>
    private List<int> mStageItemCount = new List<int>();
    /// <summary>
    /// 石化阶段返还的聚石消耗
    /// </summary>
    private int mStageOtherItemCount = 0;

    /// <summary>
    /// 石化阶段返还资源（角色阶段重生返还道具=进度自然消耗的道具)
    /// </summary>
    public void SetStageRebornResource()
    {
        // Zeroes the tallies and empties both award lists first, so values from an earlier role or
        // track don't carry into this result.
        ClearItems();

        // If the role isn't found, the method returns after ClearItems and both award lists stay
        // empty.
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return;
        }
        int nowStage = role.Stage;
        int goldCount = 0;//哀造印使命，阶段升级消耗的金币
        int itemCount = 0;//哀造印使命，下一阶段的道具升级和武器升级逻辑需要消耗个的道具
        // Stage rebirth reads ReBornConfig entry 1, and CheckStageCanReborn reads the same entry;
        // the other tracks use entries 2 to 6 in the same way.
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(1.ToString());
        if (reborncon == null)
            return;
        float percent = reborncon.percent;
        //转生系数
        float perfectrmb;

        // Only stages already passed are refunded. A role at stage 4 refunds the equipment and
        // gold of stages 1, 2 and 3, while the gear of its current stage is read from role.equips
        // below.
        for (int i = 1; i < nowStage; i++)
        {
            // The stage config key is the role's Sid followed by the stage number passed through
            // getNumZeroFill with width 2. A missing entry, or one without equips, is skipped and
            // the loop goes on.
            string stageid = role.baseData.Sid + Utils.getNumZeroFill(i, 2);
            RoleStageConfig con = GameConfig.get<RoleStageConfig>(stageid);
            if (con == null || con.equips == null) //EquipIDs
                continue;
            for (int j = 0; j < con.equips.Length; j++)
            {
                // Each listed equip counts once into both dictionaries. These item counts are not
                // multiplied by percent in this method, so the normal and perfect lists show the
                // same equipment.
                AddItemToOneDic(con.equips[j], 1, mItemDic);
                AddItemToOneDic(con.equips[j], 1, mPerfectItemDic); //计算阶段武器进化所需道具
            }
            goldCount += con.needGold;
        }
        //装备从配置表端读取
        if (role.equips != null)
        {
            // Null slots are skipped; each filled slot adds one unit of its item.
            for (int index = 0; index < role.equips.Length; index++)
            {
                if (role.equips[index] == null)
                    continue;
                AddItemToOneDic(role.equips[index], 1, mItemDic);
                AddItemToOneDic(role.equips[index], 1, mPerfectItemDic); //计算当前武器的进化道具
            }
        }
        // Stage gold is added to mCoinCount, which is zero after ClearItems. SetFeteGodResource
        // then adds pendant coin and diamond costs, so the scaling below has to come after both.
        mCoinCount = mCoinCount + goldCount;
        SetFeteGodResource(mCurRoleId);

        //通过钻石计算道具
        perfectrmb = mCoinCount * (1 - percent) * reborncon.filter[0];
        // The perfect diamond price covers the share of coins the normal return holds back. With
        // 10000 coins, percent 0.6 and filter[0] 0.01, the price is ceil(10000 × 0.4 × 0.01) = 40.
        mPerfectRebornRmb = Mathf.CeilToInt(perfectrmb);
        mPerfectCoinCount = mCoinCount;
        mPerfectRmbCount = mRmbCount;
        // The perfect totals are copied just above, so only the normal side is scaled here: 10000
        // coins at 0.6 becomes 6000, and CeilToInt rounds any fraction up.
        mCoinCount = Mathf.CeilToInt(mCoinCount * percent);
        mRmbCount = Mathf.CeilToInt(mRmbCount * percent);
        // Both builders run last because they read the dictionaries and counters as they stand.
        SetAllItem(reborncon);
        SetPerfectAllItem(reborncon);
    }

    /// <summary>
    /// 塑像发光配饰返还资源
    /// </summary>
    private void SetFeteGodResource(string heroid)
    {
        // Pendants come from FeteGodModel for this role; a null array adds nothing.
        FeteStatuePendantData[] pendants = FeteGodModel.inst.GetStatueAccByRoldID(heroid, true, false);
        if (pendants == null)
            return;
        FeteStatuePendantData pendant = null;
        int curquality = 0;
        for (int index = 0; index < pendants.Length; index++)
        {
            pendant = pendants[index];
            curquality = pendant.Quality;
            // A quality of 0 has no upgrades to refund.
            if (curquality == 0)
                continue;
            // Quality levels 1 through the current quality are each refunded. For example, quality
            // 3 sums the configs keyed pendant.Sid + 1, + 2 and + 3. consume[2] holds the amount,
            // and kinds other than coin and diamond are not counted.
            for (int i = 1; i <= curquality; i++)
            {
                FeteStatuePendantQualityConfig con = GameConfig.get<FeteStatuePendantQualityConfig>(pendant.Sid + i);
                if (con == null)
                    continue;
                //1表示道具，2表示碎片，3表示铜币，4表示钻石
                if (con.consume[0] == 3)
                    mCoinCount += con.consume[2];
                else if (con.consume[0] == 4)
                    mRmbCount += con.consume[2];
            }

        }
    }

    /// <summary>
    /// 重置英雄阶段数据
    /// </summary>
    public void ResetHeroStage(string roleid)
    {
        // An unknown role id leaves everything unchanged.
        RoleData role = BagModel.inst.GetRoleDataBySid(roleid);
        if (role == null)
            return;
        //重置阶段数据
        role.Stage = 1;
        //武器重置为初始状态
        if (role.equips != null)
        {
            // Emptying every slot removes the equipment that SetStageRebornResource counted from
            // role.equips.
            for (int index = 0; index < role.equips.Length; index++)
                role.equips[index] = null;
        }
        //重置塑像发光配饰
        FeteGodModel.inst.ClearStatueAccQuality(roleid, true);
        //更新属性
        role.OnUpdateProp(Def.ePropType.All);
    }

//=========================>技能重生返还<=========================
    /// <summary>
    /// 设置技能重生返还资源
    /// </summary>
    public void SetSkillRebornResource()
    {
        ClearItems();

        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return;
        }
        if (role.skillDatas == null)
            return;

        // ReBornConfig entry 2 supplies both the scale and the diamond factor. This track collects
        // no items, so its award lists hold coins only.
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(2.ToString());
        if (reborncon == null)
            return;

        string skillid = "";
        SkillUpConfig con = null;
        for (int index = 0; index < role.skillDatas.Length; index++)
        {
            skillid = role.skillDatas[index].sid;
            con = GameConfig.get<SkillUpConfig>(skillid);
            if (con == null || con.consumeGold== null)
                continue;
            // A skill at level L has paid consumeGold[0] through consumeGold[L-2]. Level 4 adds
            // entries 0, 1 and 2, and a level-1 skill adds nothing. consumeGold needs at least L-1
            // entries.
            for (int i = 1; i < role.skillDatas[index].Lv; i++)
            {
                mCoinCount += con.consumeGold[i-1];
            }
        }
        float perfectrmb;
        // The full coin total is saved as the perfect value before mCoinCount is scaled in place.
        // Swapping these two lines would make both sides equal to the scaled value.
        mPerfectCoinCount = mCoinCount;
        mCoinCount = Mathf.CeilToInt(mCoinCount * reborncon.percent);
        perfectrmb = mPerfectCoinCount * (1 - reborncon.percent) * reborncon.filter[0];
        mPerfectRebornRmb = Mathf.CeilToInt(perfectrmb);
        SetAllItem(reborncon);
        SetPerfectAllItem(reborncon);
    }

    /// <summary>
    /// 重置英雄技能数据
    /// </summary>
    public void ResetHeroSkill(string roleid)
    {
        // Only skill levels are reset; a role without skill data is left as it is.
        RoleData role = BagModel.inst.GetRoleDataBySid(roleid);
        if (role == null || role.skillDatas == null)
            return;
        //重置技能数据
        for (int index = 0; index < role.skillDatas.Length; index++)
        {
            // Level 1 is the baseline SetSkillRebornResource refunds from, so a new refund for
            // this role right after a reset would be zero.
            role.skillDatas[index].Lv = 1;
        }
        role.OnUpdateProp(Def.ePropType.Skill);
    }

//=========================>披风重生返还<=========================
    /// <summary>
    /// 设置披风重生返还资源
    /// </summary>
    public void SetStoleRebornResource()
    {
        ClearItems();

        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return;
        }

        StoleData stoleData = ClothModel.Inst.GetRoleStoleData( mCurRoleId );
        if (stoleData == null)
            return;

        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(3.ToString());
        if (reborncon == null)
            return;

        // These stage tallies are cleared here, not in ClearItems, because only this track fills
        // them.
        mStoleStageExp.Clear();
        mStageItemCount.Clear();
        mStageOtherItemCount = 0;
        
        // The id-to-group lookups are built once from config 3 and then kept across calls, since
        // ClearItems doesn't touch them.
        if(mStoleStageItemDic.Count == 0)
            GetStoleStageItems(reborncon);
        // CalStoleStageExp appends to mStoleStageExp, so the Clear above keeps entries from
        // repeating on every call.
        CalStoleStageExp();

        string[] itemIds = new string[3] { "3535", "3536", "3537" };

        float minPercent = reborncon.percent;
        Dictionary<string, StolePiece> pieces = stoleData.StolePieces;
        
        //披风碎片总经验
        int totalExp = 0;
        int itemExp = 0;
        //遍历计算需要的返还道具资源, 获取对应的材料返还和当前披风经验
        foreach (StolePiece piece in pieces.Values)
        {
            // totalExp gathers currentExp from every piece, and itemExp follows the same running
            // sum. After the loop both equal the summed experience, and itemExp keeps the unscaled
            // value once totalExp is scaled.
            totalExp += piece.currentExp;
            itemExp = totalExp;
            
            //完美值计算
            for (int i = 1; i < piece.quality; i++)
            {
                // Evolution steps 1 to quality-1 have been paid. A piece at quality 3 refunds the
                // configs keyed stolePieceId + 1 and + 2.
                StoleEvolutionConfig evolutioncon = Config.get<StoleEvolutionConfig>(piece.stolePieceId + i);
                for (int j = 0; j < evolutioncon.needTools.Length; j++)
                {
                    // Each needTools row is [item id, count]. The count goes into both
                    // dictionaries and into the stage-group tallies that GetStoleItemRmb prices
                    // later.
                    AddItemToDic(evolutioncon.needTools[j][0].ToString(), evolutioncon.needTools[j][1]);
                    AddItemToOneDic(evolutioncon.needTools[j][0].ToString(), evolutioncon.needTools[j][1], mPerfectItemDic);
                    AddStageItems(evolutioncon.needTools[j][0].ToString(), evolutioncon.needTools[j][1]);
                }
                // Evolution coins go into both totals at full value; only the normal total is
                // scaled below.
                mCoinCount += evolutioncon.needCoin;
                mPerfectCoinCount += evolutioncon.needCoin;
            }
        }
        //转生
        float perfectCoin = mCoinCount * minPercent;
        mCoinCount = Mathf.CeilToInt(perfectCoin);
        // Scales the evolution materials in mItemDic; mPerfectItemDic keeps the full counts.
        SetItemPercentCount(minPercent, mItemDic );
        //转生后道具经验
        float tempexp = minPercent * totalExp;
        // For example, 1250 exp at percent 0.6 gives ceil(750.0) = 750 exp for the normal side.
        totalExp = Mathf.CeilToInt(tempexp);
        
        Log.l("材料经验总：" + itemExp + "  乘系数后经验：" + totalExp );
        
        //设置梼变成的道具
        string[] itemIds2 = GetStoleItems(totalExp, reborncon);
        // The scaled exp is split into items from the band GetStoleItems selects. SetEveItems
        // returns the coins those items cost, and that cost is added to the normal coin return
        // after the return has already been scaled.
        mCoinCount += SetEveItems(itemIds2, totalExp, mItemDic);

        //设置最大经验值的道具
        itemIds2 = GetStoleItems(itemExp, reborncon);
        // The perfect side repeats the split with the unscaled itemExp, which may fall into a
        // different band.
        mPerfectCoinCount += SetEveItems(itemIds2, itemExp, mPerfectItemDic);
        //最大值所需钻石
        mPerfectRebornRmb += GetStoleItemRmb( reborncon );
        Log.l("道具消耗", mPerfectRebornRmb);
        int beforeRmb = mPerfectRebornRmb;
        // Uses mPerfectCoinCount, which by this point includes the coin cost of the perfect exp
        // items.
        mPerfectRebornRmb += Mathf.CeilToInt(mPerfectCoinCount * (1 - minPercent) * reborncon.filter[0]);
        Log.l("金币消耗", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        mPerfectRebornRmb += Mathf.CeilToInt(itemExp * (1 - minPercent) * reborncon.filter[reborncon.filter.Length-1]);
        Log.l("经验消耗", mPerfectRebornRmb - beforeRmb);

        SetAllItem(reborncon);
        SetPerfectAllItem(reborncon);
    }

    /// <summary>
    /// Picks the item id set for an exp amount, reading expArr as thresholds from high to low. With
    /// expArr [1000, 500, 100], exp 1200 passes the first test and gives index 0. Exp 700 fails it,
    /// then 700 ≤ 1000 and &gt; 500 gives index 1. Exp 50 matches no band and keeps index 0. Exp of
    /// zero or less returns null, which SetEveItems treats as nothing to add.
    /// </summary>
    private string[] GetStoleItems(int exp, ReBornConfig con)
    {
        if (exp <= 0)
            return null;
        int index = 0;
        for (int i = 0; i < con.expArr.Length; i++)
        {
            if (i == 0)
            {
                if (exp > con.expArr[i])
                {
                    index = 0;
                    break;
                }
            }
            else if (exp <= con.expArr[i - 1] && exp > con.expArr[i])
            {
                index = i;
                break;
            }
        }

        // expToItem must have an entry for every index this can produce.
        return con.expToItem[index];
    }
    /// <summary>
    /// 添加石化阶段消耗的道具
    /// </summary>
    /// <param name="id"></param>
    /// <param name="count"></param>
    private void AddStageItems(string id, int count)
    {
        // An id found in a stoleStageItem group counts toward that group's slot, and an id in the
        // other list adds to one shared total. Any other id is not counted here, but it is still
        // refunded through the dictionaries.
        int index = 0;
        if(mStoleStageItemDic.TryGetValue( id ,out index))
        {
            // The index comes from the group position in stoleStageItem. The list is padded with
            // zeros up to that index so each group keeps its own slot.
            while (mStageItemCount.Count <= index)
                mStageItemCount.Add(0);
            mStageItemCount[index] += count;
        }
        else if (mStoleStageOtherItemDic.TryGetValue(id, out index))
        {
            mStageOtherItemCount += count;
        }
    }

    
    /// <summary>
    /// Builds one needExp per stage from StoleStrengthenConfig. A row whose stageLimit is higher
    /// than the last one seen appends an entry, and a row at the same stageLimit overwrites that
    /// stage's entry, so each stage ends with the needExp of its last row. This needs the rows to
    /// arrive grouped by stageLimit, rising by one per stage.
    /// </summary>
    private void CalStoleStageExp()
    {
        int limit = 0;
        Dictionary<string, ConfigData> datas = Config.getConfig<StoleStrengthenConfig>();
        foreach (StoleStrengthenConfig con in datas.Values)
        {
            if (con.stageLimit > limit)
            {
                mStoleStageExp.Add(con.needExp);
                limit = con.stageLimit;
            }
            else
                mStoleStageExp[limit - 1] = con.needExp;
        }
    }
/// <summary>
/// 返还道具中需要直接转为钻石的消耗钻石总值
/// </summary>
/// <param name="con"></param>
/// <returns></returns>
    int GetStoleItemRmb( ReBornConfig con )
    {
        int rmb = 0;

        float temp = 0;

        float percent = con.percent;

        for( int i = 0; i < mStageItemCount.Count; i++)
        {
            // For each group i, the price is the held-back share times filter[i+1]. For example,
            // 10 items at percent 0.6 hold back 10 - ceil(6.0) = 4, and with filter[i+1] = 5 that
            // adds 20 diamonds. The kept part is rounded up first, so the held-back count is
            // always a whole number.
            temp = ( mStageItemCount[i] - Mathf.CeilToInt( mStageItemCount[i] * percent ) ) * con.filter[i + 1];
            rmb += Mathf.CeilToInt(temp);
        }

        // The other-item tally uses filter[Length-2], one before the exp factor
        // SetStoleRebornResource takes from the last entry. The filter array therefore needs the
        // coin factor at 0, the group factors from 1, and then these two.
        temp = (mStageOtherItemCount - Mathf.CeilToInt(mStageOtherItemCount * percent)) * con.filter[con.filter.Length - 2];
        rmb += Mathf.CeilToInt(temp);

        return rmb;
    }
    

    /// <summary>
    /// 重置英雄披风（阶段数据）
    /// </summary>
    public void ResetHeroStole(string roleid)
    {
        // A role that is unknown or has no skill data is left unchanged.
        RoleData role = BagModel.inst.GetRoleDataBySid(roleid);
        if (role == null || role.skillDatas == null)
            return;

        //重置阶段数据
        StoleData stoleData = ClothModel.Inst.GetRoleStoleData( mCurRoleId );
        // The stole data is read for mCurRoleId, so the caller should have set it to the same role
        // as roleid.
        if (stoleData == null)
            return;
        Dictionary<string, StolePiece> pieces = stoleData.StolePieces;
        foreach (StolePiece piece in pieces.Values)
        {
            // Quality 1 with zero exp is the baseline SetStoleRebornResource refunds from.
            piece.quality = 1;
            piece.currentExp = 0;
        }
        //更新英雄属性
        role.OnUpdateProp(Def.ePropType.Stole);
    }

    /// <summary>
    /// Fills the two lookups. Each id in stoleStageItem maps to the index of its group, and each id
    /// in stoleStageOtherItem maps to 0. An id listed more than once keeps its first mapping.
    /// </summary>
    private void GetStoleStageItems(ReBornConfig con)
    {
        if (con.stoleStageItem != null)
        {
            for (int i = 0; i < con.stoleStageItem.Length; i++)
            {
                for (int j = 0; j < con.stoleStageItem[i].Length; j++)
                {
                    if(!mStoleStageItemDic.ContainsKey(con.stoleStageItem[i][j]))
                        mStoleStageItemDic.Add(con.stoleStageItem[i][j], i);
                }
            }
        }
        if (con.stoleStageOtherItem!= null)
        {
            for (int i = 0; i < con.stoleStageOtherItem.Length; i++)
            {
                if (!mStoleStageOtherItemDic.ContainsKey(con.stoleStageOtherItem[i]))
                    mStoleStageOtherItemDic.Add(con.stoleStageOtherItem[i], 0);
            }
        }
    }

    /// <summary>
    /// 设置魂核重生返还资源
    /// </summary>
    public void SetMicroRebornResource()
    {
        ClearItems();
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return;
        }

        RoleMicrocosmData roleMicrocosmData = null;
        // A role with no entry in RoleMicDic has nothing to refund, and the method returns after
        // ClearItems.
        if (MicrocosmModel.inst.RoleMicDic.ContainsKey(mCurRoleId))
            roleMicrocosmData = MicrocosmModel.inst.RoleMicDic[mCurRoleId];
        else
            return;

        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(4.ToString());
        if (reborncon == null)
            return;

        float percent = reborncon.percent;

        // Returning here skips the award builders, so both lists stay empty.
        List<NebulaData> neburaltDatas = roleMicrocosmData.NebulaDatas;
        if (neburaltDatas == null)
            return;

        float perfectnum;
        // Only active nebulae count, and within them only lit star lives. Each AssestNum string is
        // converted with Utils.StrToInt and summed.
        for (int index = 0; index < neburaltDatas.Count; index++)
        {
            if (neburaltDatas[index].Active == false)
                continue;
            List<StarLifeData> starlifesData = neburaltDatas[index].StarLifeDatas;
            for (int i = 0; i < starlifesData.Count; i++)
            {
                if (starlifesData[i].Illume == true)
                    mNebula += Utils.StrToInt( starlifesData[i].AssestNum);
            }
        }
        // The full star soul is kept for the perfect side, and the normal side rounds up: 15 at
        // 0.6 gives 9.
        mPerfectNebula = mNebula;
        perfectnum = mNebula * percent;
        mNebula = Mathf.CeilToInt(perfectnum);


        //碰撞区域(data空时跳过)
        List<FeelRegionData> feelRegionDatas = roleMicrocosmData.FeelRegionDatas;
        // Returning here means the star soul computed above never becomes an award entry.
        if (feelRegionDatas == null)
            return;

        // These four totals are priced with separate diamond factors, filter[1] to filter[4].
        int heroExp = 0;        //神之意志消耗该角色该道具的数量
        int arwisExp = 0;       //死亡觉醒消耗该角色该道具的数量
        float fightStarExp = 0;  //斗士之星的资源返回率为0.6
        float burningStarExp = 0;//燃烧之星将全部使用的资源返还给玩家

        FeelRegionConfig fightCon = null;
        FeelRegionConfig burningCon = null;

        float totalCoin = 0.0f; //总共金币
        Dictionary<string, int> itemDic = new Dictionary<string, int>();

        for (int index = 0; index < feelRegionDatas.Count; index++)
        {
            FeelRegionData data = feelRegionDatas[index];
            if (data == null)
                continue;
            
            // Regions with baseData.index 6 or 8 add their evolution exp to the fight-star total
            // and all others to the burning total. Each config variable keeps the last region of
            // its kind.
            if (data.baseData.index == 6 || data.baseData.index == 8)
            {
                fightStarExp += data.evolutionExp;
                fightCon = data.baseData;
            }
            else
            {
                burningStarExp += data.evolutionExp;
                burningCon = data.baseData;
            }
            
            //计算区域升级阶段所消耗的道具
            for (int cur = 0; cur < data.stage; cur++)
            {
                // upStages has one entry per reached stage, so a region at stage 2 refunds
                // upStages[0] and upStages[1].
                FeelRegionUpStageConfig upStageCon = GameConfig.get<FeelRegionUpStageConfig>(data.baseData.upStages[cur]);
                if (upStageCon == null)
                    continue;
                //道具数据
                string[][] needItems = upStageCon.needItems;
                if (needItems != null)
                {
                    for (int i = 0; i < needItems.Length; i++)
                    {
                        // Upgrade material counts are split by index 6 or 7 versus the rest, which
                        // is a different split from the exp grouping above. In each row, column 1
                        // holds the item id and column 2 the count, converted with ToInt.
                        if (data.baseData.index == 6 || data.baseData.index == 7)
                        {
                            heroExp += needItems[i][2].ToInt();
                        }
                        else
                        {
                            arwisExp += needItems[i][2].ToInt();
                        }
                        // Upgrade materials go into the local itemDic, which is scaled later
                        // before merging into mItemDic, and at full value into mPerfectItemDic.
                        AddItemToOneDic(needItems[i][1], needItems[i][2].ToInt(), itemDic);
                        AddItemToOneDic(needItems[i][1], needItems[i][2].ToInt(), mPerfectItemDic);
                    }
                    totalCoin += upStageCon.needMoney;
                }
            }
            //区域突破消耗的道具,获取对应的突破材料
            if (data.baseData.consume == null)
                continue;
            // The breakthrough cost table is picked by using the role's AddQualifications value as
            // an index into consume.
            FeelRegionConsumeConfig consumecon = GameConfig.get<FeelRegionConsumeConfig>(data.baseData.consume[role.AddQualifications]);
            if (consumecon.consume == null)
                continue;
            // Each breakthrough level below outburstLv is refunded. Its materials go straight into
            // mItemDic without the percent scaling applied to upgrade materials, and needMoney[j]
            // adds to mCoinCount.
            for (int j = 0; j < data.outburstLv; j++)
            {
                string[][] needconsume = consumecon.consume[j];
                for (int k = 0; k < needconsume.Length; k++)
                {
                    AddItemToDic(needconsume[k][1], needconsume[k][2].ToInt());
                    AddItemToOneDic(needconsume[k][1], needconsume[k][2].ToInt(), mPerfectItemDic);
                }
                mCoinCount += data.baseData.needMoney[j];
            }
        }

        int beforeRmb = 0;
        // Held-back hero-group items: heroExp 10 at 0.6 holds back 10 - 6 = 4, which is then
        // multiplied by filter[1]. mPerfectRebornRmb and beforeRmb are both 0 at this point, so
        // the first log shows this part alone.
        mPerfectRebornRmb += Mathf.CeilToInt(( heroExp - Mathf.CeilToInt(heroExp * percent )) * reborncon.filter[1]);
        Log.l("神之意志消耗钻石数量", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        mPerfectRebornRmb += Mathf.CeilToInt((arwisExp - Mathf.CeilToInt(arwisExp * percent)) * reborncon.filter[2]);
        Log.l("死亡觉醒消耗钻石数量", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        // Exp totals are priced on their held-back fraction directly, without rounding the kept
        // share first.
        mPerfectRebornRmb += Mathf.CeilToInt(fightStarExp * (1 - percent) * reborncon.filter[3]);
        Log.l("斗士之星消耗钻石数量", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        mPerfectRebornRmb += Mathf.CeilToInt(burningStarExp * (1 - percent) * reborncon.filter[4]);
        Log.l("燃烧之星消耗钻石数量", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        // Perfect coins take the breakthrough coins already in mCoinCount plus all upgrade coins.
        // The normal side adds the scaled upgrade coins, but a later step replaces that total.
        mPerfectCoinCount += mCoinCount + Mathf.CeilToInt(totalCoin);
        mCoinCount += Mathf.CeilToInt(totalCoin * percent);
        //计算所有道具的消耗百分比
        SetItemPercentCount( percent, itemDic );
        //计算进化消耗的道具
        foreach( string id in itemDic.Keys )
        {
            // The scaled upgrade materials are merged into mItemDic and add to any breakthrough
            // counts already there for the same id.
            AddItemToDic( id, itemDic[ id ] );
        }
        //计算战斗之星，燃烧之星消耗的道具
        if (fightStarExp > 0 && fightCon!=null)
        {
            // Each exp total is turned into items twice: in full for the perfect dictionary, then
            // scaled by percent for the normal one. The coin cost of those items is added to the
            // matching coin total. The fight-star branch also requires fightCon to be set.
            string[] itemids1 = GetMicroItems(Mathf.CeilToInt(fightStarExp), 1, reborncon);
            mPerfectCoinCount += SetEveItems(itemids1, Mathf.CeilToInt(fightStarExp), mPerfectItemDic);
            fightStarExp *= percent;
            itemids1 = GetMicroItems(Mathf.CeilToInt(fightStarExp), 1 , reborncon);
            mCoinCount += SetEveItems(itemids1, Mathf.CeilToInt(fightStarExp), mItemDic);
        }
        if (burningStarExp > 0)
        {
            string[] itemids2 = GetMicroItems(Mathf.CeilToInt(burningStarExp), 2, reborncon );
            mPerfectCoinCount += SetEveItems(itemids2, Mathf.CeilToInt(burningStarExp), mPerfectItemDic);
            burningStarExp *= percent;
            itemids2 = GetMicroItems(Mathf.CeilToInt(burningStarExp), 2, reborncon);
            mCoinCount += SetEveItems(itemids2, Mathf.CeilToInt(burningStarExp), mItemDic);
        }

        // Overwrites the running normal coin total, so the coin return becomes percent of the
        // perfect coin total: 20000 perfect coins at 0.6 give 12000.
        mCoinCount = Mathf.CeilToInt(mPerfectCoinCount * percent);
        // The held-back star soul is priced with filter[5].
        mPerfectRebornRmb += Mathf.CeilToInt(mPerfectNebula * (1 - percent) * reborncon.filter[5]);
        Log.l("星魂消耗钻石数量", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        // Coins are priced last with filter[0], so the price includes the coin cost of the exp
        // items.
        mPerfectRebornRmb += Mathf.CeilToInt(mPerfectCoinCount * (1 - percent) * reborncon.filter[0]);
        Log.l("金币消耗钻石数量", mPerfectRebornRmb - beforeRmb);
        beforeRmb = mPerfectRebornRmb;
        SetAllItem(reborncon);
        SetPerfectAllItem(reborncon);
    }

    /// <summary>
    /// Uses the same band selection over expArr as GetStoleItems, then reads microExpToItem1 for
    /// type 1 and microExpToItem2 for any other type.
    /// </summary>
    private string[] GetMicroItems(int exp, int type,ReBornConfig con)
    {
        if (exp <= 0)
            return null;
        int index = 0;
        for(int i = 0; i < con.expArr.Length; i++)
        {
            if (i == 0)
            {
                if (exp > con.expArr[i])
                {
                    index = 0;
                    break;
                }
            }
            else if (exp <= con.expArr[i - 1] && exp > con.expArr[i])
            {
                index = i;
                break;
            }
        }
        if (type == 1)//执着之光
            return con.microExpToItem1[index];
        else                    //执着之心
            return con.microExpToItem2[index];

    }

    /// <summary>
    /// 重置英雄活动碰撞区域数据
    /// </summary>
    public void ResetHeroMicro(string roleid)
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(roleid);
        if (role == null || role.skillDatas == null)
            return;
        RoleMicrocosmData roleMicrocosmData = null;
        if (MicrocosmModel.inst.RoleMicDic.ContainsKey(mCurRoleId))
            roleMicrocosmData = MicrocosmModel.inst.RoleMicDic[mCurRoleId];
        if (roleMicrocosmData == null)
            return;
        List<NebulaData> neburaltDatas = roleMicrocosmData.NebulaDatas;
        if (neburaltDatas == null)
            return;
    }

    /// <summary>
    /// 设置角色升级重生返还资源
    /// </summary>
    public void SetRoleLvRebornResources()
    {
        ClearItems();

        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return;
        }

        // ReBornConfig entry 5 supplies the scale, the diamond factor and the item band settings.
        ReBornConfig con = GameConfig.get<ReBornConfig>(5.ToString());
        if (con == null)
            return;

        // The ids come sorted by descending exp, which the greedy split in SetEveItems depends on.
        string[] itemIds = GetRoleLvItems(con);

        // The full role exp goes to the perfect side. The coin cost that SetEveItems returns is
        // not used here, so these lists carry items only.
        float roleexp = role.Exp;
        SetEveItems(itemIds, Mathf.CeilToInt(roleexp), mPerfectItemDic);
        roleexp *= con.percent;
        // After the normal split, the diamond price casts the held-back exp to int and multiplies
        // it by filter[1]. For example, 5000 exp at percent 0.6 gives 2000 × filter[1], rounded
        // up.
        SetEveItems(itemIds, Mathf.CeilToInt(roleexp), mItemDic);

        //转成钻石
        mPerfectRebornRmb = Mathf.CeilToInt((int)(role.Exp * (1 - con.percent)) * con.filter[1]);

        SetAllItem(con);
        SetPerfectAllItem(con);
    }

    /// <summary>
    /// 根据等级段获取需要返还道具表
    /// </summary>
    /// <param name="con"></param>
    /// <returns></returns>
    private string[] GetRoleLvItems(ReBornConfig con)
    {
        if (con == null)
            return null;
        string[] itemIds = null;
        // When useLvLimit is "0", the fixed roleUpLvExpItem list is used. Otherwise the account
        // level from UserInfoModel picks a band of expArr with inclusive lower bounds: with [60,
        // 30, 1], level 45 fails ≥ 60, then is < 60 and ≥ 30, which gives index 1.
        if (con.useLvLimit =="0")
            itemIds = con.roleUpLvExpItem;
        else
        {
            int curlv = UserInfoModel.inst.Lv;
            int index = 0;
            for (int i = 0; i < con.expArr.Length; i++)
            {
                if (i == 0)
                {
                    if (curlv >= con.expArr[i])
                    {
                        index = 0;
                        break;
                    }
                }
                else if (curlv < con.expArr[i - 1] && curlv >= con.expArr[i])
                {
                    index = i;
                    break;
                }
            }
            itemIds = con.expToItem[index];
        }
        //按照exp的大小排序
        List<ItemConfig> itemCons = new List<ItemConfig>();
        for (int i = 0; i < itemIds.Length; i++)
        {
            ItemConfig itemcon = GameConfig.get<ItemConfig>(itemIds[i]);
            itemCons.Add(itemcon);
        }
        // Sorts by descending exp, then writes the ids back into the array chosen above,
        // reordering that array in place.
        itemCons.Sort(SortList);
        for (int i = 0; i < itemCons.Count; i++)
        {
            itemIds[i] = itemCons[i].id;
        }
        return itemIds;
    }

    /// <summary>
    /// 设置角色羁绊重生返还资源
    /// </summary>
    public void SetRoleLinkingRebornResources()
    {
        ClearItems();

        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return;
        }

        ReBornConfig con = GameConfig.get<ReBornConfig>(6.ToString());
        if (con == null)
            return;

        // A role without bond data has nothing to refund.
        LikingData linking = role.LikingData;
        if (linking == null)
            return;

        // Follows the same pattern as the role-level track: full bond exp to the perfect side, exp
        // scaled by percent to the normal side, item coin cost unused, and the diamond price is
        // the truncated held-back exp times filter[1].
        string[] itemids = GetRoleLinkingItems();

        float roleexp = linking.Exp;
        SetEveItems(itemids, Mathf.CeilToInt(roleexp), mPerfectItemDic);
        roleexp *= con.percent;
        SetEveItems(itemids, Mathf.CeilToInt(roleexp), mItemDic);

        //转成钻石
        mPerfectRebornRmb = Mathf.CeilToInt((int)(linking.Exp * (1 - con.percent)) * con.filter[1]);

        SetAllItem(con);
        SetPerfectAllItem(con);
    }

    /// <summary>
    /// 获取羁绊共鸣道具
    /// </summary>
    /// <returns></returns>
    private string[] GetRoleLinkingItems()
    {
        // Finds the role's bond group through LikingRoleConfig. A missing config returns null,
        // which SetEveItems treats as no items.
        LikingRoleConfig con = GameConfig.get<LikingRoleConfig>(mCurRoleId);
        if (con == null)
            return null;
        string groupid = con.groupId;
        LikingConfig likingcon = GameConfig.get<LikingConfig>(groupid);
        if (likingcon == null)
            return null;
        // The items array is cloned so that the reordering below doesn't change the LikingConfig's
        // own array.
        string[] itemids = likingcon.items.Clone() as string[];
        //按照exp的大小排序
        List<ItemConfig> itemCons = new List<ItemConfig>();
        for (int i = 0; i < itemids.Length; i++)
        {
            ItemConfig itemcon = GameConfig.get<ItemConfig>(itemids[i]);
            itemCons.Add(itemcon);
        }
        itemCons.Sort(SortList);
        for (int i = 0; i < itemCons.Count; i++)
        {
            itemids[i] = itemCons[i].id;
        }
        return itemids;
    }


    /// <summary>
    /// 设置一组道具数值
    /// </summary>
    /// <param name="itemIds"></param>
    /// <param name="exp"></param>
    /// <param name="dic"></param>
    private int SetEveItems(string[] itemIds, int exp, Dictionary<string, int> dic)
    {
        // Splits exp into items greedily in the given order. With items of exp 1000, 300 and 50
        // and 2500 exp, it adds 2 (500 left), then 1 (200 left), then 4 (0 left). Any remainder
        // below the last item's exp is dropped. An id without config is skipped, and its share
        // passes to the next id. Returns the sum of needCoin × count.
        if (itemIds == null)
            return 0;
        int temp = exp;
        int tempnum = 0;
        int itemCost = 0;
        for (int index = 0; index < itemIds.Length; index++)
        {
            //根据道具id获取字典的value值
            ItemConfig itemcon = GameConfig.get<ItemConfig>(itemIds[index]);
            if (itemcon == null)
                continue;
            // Each configured item needs a nonzero exp. A count of 0 is ignored by
            // AddItemToOneDic.
            tempnum = temp / itemcon.exp;
            AddItemToOneDic(itemcon.id, tempnum, dic);
            temp = temp % itemcon.exp;
            itemCost += itemcon.needCoin * tempnum;
        }
        return itemCost;
    }

    /// <summary>
    /// 获取一组材料中，可以返还道具的总次数
    /// </summary>
    /// <param name="itemIds"></param>
    /// <param name="exp"></param>
    /// <returns></returns>
    private int GetItemCount(string[] itemIds, int exp)
    {
        // Uses the same greedy division as SetEveItems, but walks the ids from last to first and
        // only totals the counts. With ids of exp 50, 300 and 1000 and 2500 exp, it counts 0 + 0 +
        // 2, since the largest item is reached last.
        if (itemIds == null)
            return 0;
        int temp = exp;
        int tempnum = 0;
        int count = 0; //此阶段材料 总获得经验
        for (int index = itemIds.Length - 1; index >= 0; index--)
        {
            //根据道具id获取字典的value值
            ItemConfig itemcon = GameConfig.get<ItemConfig>(itemIds[index]);
            if (itemcon == null)
                continue;
            tempnum = temp / itemcon.exp;
            count += tempnum;
            temp = temp % itemcon.exp;
        }
        return count;
    }

    /// <summary>
    /// 添加道具进行统计道具数量
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="count"></param>
    private void AddItemToDic(string itemid, int count)
    {
        // Zero or negative counts are ignored; this overload always writes to mItemDic.
        if (count <= 0)
            return;
        if (!mItemDic.ContainsKey(itemid))
            mItemDic.Add(itemid, count);
        else
            mItemDic[itemid] += count;
    }

    /// <summary>
    /// 添加道具进行统计道具数量
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="count"></param>
    private void AddItemToOneDic(string itemid, int count, Dictionary<string, int> dic)
    {
        // Same rule as AddItemToDic, for any dictionary the caller passes.
        if(count > 0)
        {
            if (!dic.ContainsKey(itemid))
                dic.Add(itemid, count);
            else
                dic[itemid] += count;
        }
    }

    /// <summary>
    /// 获取按比重返还的道具数量
    /// </summary>
    private void SetItemPercentCount(float percent, Dictionary<string, int> dic )
    {
        float tempnum = 0;
        // The keys are copied first because writing through the indexer while enumerating dic.Keys
        // would invalidate the enumerator. Each count becomes ceil(count × percent): 7 at 0.6
        // gives ceil(4.2) = 5, and a count of 1 stays 1 for any percent above 0.
        List<string> keys = new List<string>(dic.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            tempnum = dic[keys[i]] * percent;
            dic[keys[i]] = Mathf.CeilToInt(tempnum);
        }
    }

    /// <summary>
    /// 重置字典数据
    /// </summary>
    private void ClearItems()
    {
        // Resets the state the Set* methods write; each of them calls this first.
        mRecoveryItemList.Clear();
        mItemDic.Clear();
        mCoinCount = 0;
        mRmbCount = 0;
        mNebula = 0;

        mPerfectRecoveryItemList.Clear();
        mPerfectItemDic.Clear();
        mPerfectCoinCount = 0;
        mPerfectNebula = 0;
        mPerfectRebornRmb = 0;
    }

    /// <summary>
    /// 设置所有的奖励
    /// </summary>
    /// <param name="reborncon"></param>
    private void SetAllItem(ReBornConfig reborncon )
    {
        // Items are added and sorted first. The special entries are then each inserted at index 0
        // in reverse order, so the final order is coins, diamonds, star soul, then items.
        foreach (string itemid in mItemDic.Keys)
        {
            AwardData itemdata = new AwardData();
            itemdata.SetAwardItemData(itemid, mItemDic[itemid]);

            mRecoveryItemList.Add(itemdata);
        }
        mRecoveryItemList.Sort(SortList);
        if(mNebula >0)
        {
            AwardData itemdata = new AwardData(AwardType.nebula);
            itemdata.mRoleInfo = new RoleInfo();
            itemdata.mRoleInfo.starSoul = mNebula;
            itemdata.mCount = mNebula;
            mRecoveryItemList.Insert(0, itemdata);
        }
        if (mRmbCount > 0)
        {
            AwardData itemdata = new AwardData(AwardType.rmb);
            itemdata.m_money = mRmbCount;
            itemdata.mCount = mRmbCount;
            mRecoveryItemList.Insert(0, itemdata);
        }
        // Each special entry appears only when its count is positive.
        if (mCoinCount > 0)
        {
            AwardData itemdata = new AwardData(AwardType.role_money);
            itemdata.m_gold = mCoinCount;
            itemdata.mCount = mCoinCount;
            mRecoveryItemList.Insert(0, itemdata);
        }
    }

    /// <summary>
    /// 设置最大值的奖励
    /// </summary>
    /// <param name="reborncon"></param>
    private void SetPerfectAllItem(ReBornConfig reborncon )
    {
        // Mirrors SetAllItem using the perfect tallies. The star soul and diamond entries appear
        // only when the normal-side mNebula and mRmbCount are positive, but they carry the perfect
        // amounts.
        foreach (string itemid in mPerfectItemDic.Keys)
        {
            AwardData itemdata = new AwardData();
            itemdata.SetAwardItemData(itemid, mPerfectItemDic[itemid]);

            mPerfectRecoveryItemList.Add(itemdata);
        }
        mPerfectRecoveryItemList.Sort(SortList);

        if (mNebula > 0)
        {
            AwardData itemdata = new AwardData(AwardType.nebula);
            itemdata.mRoleInfo = new RoleInfo();
            itemdata.mRoleInfo.starSoul = mPerfectNebula;
            itemdata.mCount = mPerfectNebula;
            mPerfectRecoveryItemList.Insert(0, itemdata);
        }
        if (mRmbCount > 0)
        {
            AwardData itemdata = new AwardData(AwardType.rmb);
            itemdata.m_money = mPerfectRmbCount;
            itemdata.mCount = mPerfectRmbCount;
            mPerfectRecoveryItemList.Insert(0, itemdata);
        }
        if (mPerfectCoinCount > 0)
        {
            AwardData itemdata = new AwardData(AwardType.role_money);
            itemdata.m_gold = mPerfectCoinCount;
            itemdata.mCount = mPerfectCoinCount;
            mPerfectRecoveryItemList.Insert(0, itemdata);
        }

        //钻石消耗总和不超过铂金
        Log.l("完美重生消耗钻石", mPerfectRebornRmb);
        // Caps the perfect diamond price at the per-aptitude maximum after every Set* addition is
        // done.
        int mostrmb = GetMostRmbCost(reborncon);
        if (mPerfectRebornRmb > mostrmb)
            mPerfectRebornRmb = mostrmb;
    }

    /// <summary>
    /// 获取极限转生的钻石消耗
    /// </summary>
    /// <param name="con"></param>
    /// <returns></returns>
    private int GetMostRmbCost( ReBornConfig con)
    {
        // The cap table shares the rebirth config's id. If the table is missing, or the aptitude
        // is not "12", "13" or "14", the method returns the fixed value 20000000.
        ReBornMaxConfig maxcon = GameConfig.get<ReBornMaxConfig>(con.id);
        if (maxcon == null)
            return 20000000;
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        string apitude = role.baseData.Aptitude;
        if (apitude.Equals("12"))
            return maxcon.dozen;
        else if (apitude.Equals("13"))
            return maxcon.thirteen;
        else  if (apitude.Equals("14"))
            return maxcon.fourteen;
        else
            return 20000000;


    }

    /// <summary>
    /// 道具排序
    /// </summary>
    /// <param name="data1"></param>
    /// <param name="data2"></param>
    /// <returns></returns>
    private int SortList( AwardData data1, AwardData data2 )
    {
        // Only two prop entries are ordered; any pair involving another award type compares equal.
        // Items with sid "6031" go after all others. The rest are sorted by higher quality, then
        // higher count, then lower numeric sid.
        if(data1.mAwardType == AwardType.prop && data2.mAwardType == AwardType.prop)
        {
            //武魂丹放到末尾
            if (data1.mItemData.sid == "6031" && data2.mItemData.sid == "6031")
                return 0;
            else if (data1.mItemData.sid == "6031" && data2.mItemData.sid != "6031")
                return 1;
            else if (data1.mItemData.sid != "6031" && data2.mItemData.sid == "6031")
                return -1;
            else if (data1.mItemData.baseData.quality > data2.mItemData.baseData.quality)
                return -1;
            else if (data1.mItemData.baseData.quality < data2.mItemData.baseData.quality)
                return 1;
            else if(data1.mItemData.count > data2.mItemData.count)
                return -1;
            else if (data1.mItemData.count < data2.mItemData.count)
                return 1;
            else
            {
                if (data1.mItemData.sid.ToInt() < data2.mItemData.sid.ToInt())
                    return -1;
                else
                    return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="con1"></param>
    /// <param name="con2"></param>
    /// <returns></returns>
    private int SortList(ItemConfig con1, ItemConfig con2)
    {
        // Sorts by descending exp, the order the greedy split in SetEveItems relies on.
        if (con1.exp > con2.exp)
            return -1;
        else if (con1.exp < con2.exp)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// 检测是否可以重生值得
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public bool CheckCanReborn(RebornType _type)
    {
        // Sends each rebirth type to its own check; types not listed return false.
        switch (_type)
        {
            case RebornType.stage:
                return CheckStageCanReborn();
            case RebornType.skill:
                return CheckSkillCanReborn();
            case RebornType.cloth:
                return CheckStoleCanReborn();
            case RebornType.micro:
                return CheckMicroCanReborn();
            case RebornType.roleLv:
                return CheckRoleLvCanReborn();
            case RebornType.linking:
                return CheckRoleLinkingCanReborn();
        }

        return false;
    }

    private bool CheckStageCanReborn()
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return false;
        }
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(1.ToString());
        if (reborncon == null)
            return false;
        // The role's stage is compared directly with rebornCondition.
        if (role.Stage >= reborncon.rebornCondition)
            return true;
        return false;
    }

    /// <summary>
    /// 技能重生
    /// </summary>
    /// <returns></returns>
    private bool CheckSkillCanReborn()
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return false;
        }
        if (role.skillDatas == null)
            return false;
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(2.ToString());
        if (reborncon == null)
            return false;
        // Sums skill levels and returns as soon as the total reaches rebornCondition. For example,
        // levels 3 and 5 with a condition of 7 return true after the second skill.
        int allLv = 0;
        for(int i = 0; i < role.skillDatas.Length; i++)
        {
            allLv += role.skillDatas[i].Lv;
            if (allLv >= reborncon.rebornCondition)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 披风重生
    /// </summary>
    /// <returns></returns>
    private bool CheckStoleCanReborn()
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return false;
        }
        StoleData stoleData = ClothModel.Inst.GetRoleStoleData( mCurRoleId );
        if (stoleData == null)
            return false;
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(3.ToString());
        if (reborncon == null)
            return false;
        Dictionary<string, StolePiece> pieces = stoleData.StolePieces;
        int templevel = 0;
        // Sums the currentLevel of each piece and returns as soon as the total reaches the
        // condition.
        foreach (StolePiece piece in pieces.Values)
        {
            templevel += piece.currentLevel;
            if (templevel >= reborncon.rebornCondition)
                return true;
        }
        return false;

    }

    /// <summary>
    /// 活动碰撞重生
    /// </summary>
    /// <returns></returns>
    private bool CheckMicroCanReborn()
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return false;
        }

        RoleMicrocosmData roleMicrocosmData = null;
        if (MicrocosmModel.inst.RoleMicDic.ContainsKey(mCurRoleId))
            roleMicrocosmData = MicrocosmModel.inst.RoleMicDic[mCurRoleId];
        else
            return false;

        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(4.ToString());
        if (reborncon == null)
            return false;

        List<NebulaData> neburaltDatas = roleMicrocosmData.NebulaDatas;
        int templevel = 0;
        // Counts active nebulae and returns true once the count reaches the condition.
        for (int index = 0; index < neburaltDatas.Count; index++)
        {
            if (neburaltDatas[index].Active == true)
                templevel += 1;
            if (templevel >= reborncon.rebornCondition)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 角色升级阶段
    /// </summary>
    /// <returns></returns>
    private bool CheckRoleLvCanReborn()
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return false;
        }
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(5.ToString());
        // The role's own level is compared with config entry 5.
        if (role.Lv >= reborncon.rebornCondition)
            return true;
        return false;

    }

    /// <summary>
    /// 角色羁绊阶段
    /// </summary>
    /// <returns></returns>
    private bool CheckRoleLinkingCanReborn()
    {
        RoleData role = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        if (role == null)
        {
            Log.error(mCurRoleId + "is null");
            return false;
        }
        LikingData linking = role.LikingData;
        if(linking == null)
        {
            Log.error(mCurRoleId + "LikingData is null");
            return false;
        }
        ReBornConfig reborncon = GameConfig.get<ReBornConfig>(6.ToString());
        // The bond level comes from the BaseLikingExpConfig.lv string, converted by
        // StringKit.toInt.
        if (StringKit.toInt(linking.BaseLikingExpConfig.lv) >= reborncon.rebornCondition)
            return true;
        return false;
    }

    /// <summary>
    /// 替换头像icon，所有角色
    /// </summary>
    /// <returns></returns>
    public bool CheckUserIcon()
    {
        //检测阶段用
        RoleData roleData = BagModel.inst.GetRoleDataBySid(mCurRoleId);
        // Returns true when the current role's Sid equals the icon role id that
        // GameUtils.GetUserIconId derives from the user's Style.
        string roleid = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
        if (roleData.Sid == roleid)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 重置缺席数据
    /// </summary>
    public void RebornReset()
    {
        // Only a stage rebirth clears the role's statue pendant quality here and refreshes
        // FeteGodModel's props; other types do nothing.
        if(mCurRebornType == RebornType.stage)
        {
            FeteGodModel.inst.ClearStatueAccQuality(mCurRoleId, true);
            FeteGodModel.inst.UpdatePropInfo();
        }
        
    }
}
