/*
 * Keeps the player's artifacts and turns them into stat bonuses for groups of roles. The
 * constructor builds an ArtifactStageData for each stage config entry. Owned artifacts enter
 * artifactDatas through AddArtifactDataToList. UpdataArtifactInfo then puts each one into its
 * stage, reads IsAllPer to refresh its values, and sums flat and percentage values into
 * artifactProp and artifactPropPer, keyed by position type and then by role type, before
 * re-evaluating every stage's Enabel. GetArtifactAddFixProp, AddPerProp and GetAddFighting read
 * these sums and the stages for one role. The red-point checks test levels and costs against gold,
 * RMB and bag items. UpdataArtifactInfo has to run after the list changes, or the lookups return
 * old sums.
 */
using System;
using System.Collections.Generic;


public class ArtifactModel : BaseModel
{
    /// <summary>
    /// Passed to ArtifactSuccessWidget.UpdateInfo: attack shows the break result, and any other
    /// value shows the awake result.
    /// </summary>
    public enum ArtifactHandleType : int
    {
        awake = 1,
        attack = 2
    }
    /// <summary>
    /// Resolved through Facade on every access.
    /// </summary>
    public static ArtifactModel inst
    {
        get
        {
            return Facade.getModuleModel<ArtifactController, ArtifactModel>();
        }
    }
    /// <summary>
    /// UpdateRoleFighting dereferences this, so it must be set before that call.
    /// </summary>
    public ArtifactData CurArtifactData;
    public bool ShowArtifactWidget = false;
    /// <summary>
    /// Keyed by stage config key; ArtifactData.baseData.stageNumber is looked up here.
    /// </summary>
    public Dictionary<string, ArtifactStageData> artifactStageDatas = new Dictionary<string, ArtifactStageData>();
    /// <summary>
    /// Holds at most one entry per sid when filled through AddArtifactDataToList.
    /// </summary>
    public List<ArtifactData> artifactDatas = new List<ArtifactData>();
    /// <summary>
    /// Position type → role type → property → summed flat value. In the lookups, outer key 4
    /// matches every position and inner key 3 matches every role type.
    /// </summary>
    public Dictionary<int, Dictionary<int, Dictionary<string, double>>> artifactProp = new Dictionary<int, Dictionary<int, Dictionary<string, double>>>();
    /// <summary>
    /// Same layout as artifactProp, holding summed percentage fractions.
    /// </summary>
    public Dictionary<int, Dictionary<int, Dictionary<string, double>>> artifactPropPer = new Dictionary<int, Dictionary<int, Dictionary<string, double>>>();

    public ArtifactModel()
    {
        // Each new stage creates level-0 ArtifactData placeholders for its artifactIds.
        var configData = GameConfig.getConfig<ArtifactStageConfig>();
        artifactStageDatas.Clear();
        foreach (var val in configData)
        {
            artifactStageDatas.Add(val.Key, new ArtifactStageData(val.Key));
        }
    }

    /// <summary>
    /// Rebuilds both sum tables from scratch. Values are therefore never counted twice across
    /// calls.
    /// </summary>
    public void UpdataArtifactInfo()
    {
        artifactProp.Clear();
        artifactPropPer.Clear();
        for (int i = 0, imax = artifactDatas.Count; i < imax; i++)
        {
            ArtifactStageData retStageData = null;
            ArtifactData data = artifactDatas[i];
            // An artifact whose stageNumber matches no stage is skipped and adds nothing to any
            // sum.
            artifactStageDatas.TryGetValue(data.baseData.stageNumber, out retStageData);
            if (retStageData != null)
            {
                //update StageData's data
                if (retStageData.artifactDatas.ContainsKey(data.sid))
                {
                    // Replaces the stage's placeholder with the owned object, so the stage's
                    // progress sees real levels.
                    retStageData.artifactDatas[data.sid] = data;
                }
                else
                {
                    retStageData.artifactDatas.Add(data.sid, data);
                }
                //update ArtifactModel's data
                int effectRolePosType = data.baseData.effectRolePosType;
                int effectRoleType = data.baseData.effectRoleTypes;
                // Reading IsAllPer also refills DicRealValue or DicRealPerValue, so it must be
                // read before either dictionary is used below. An artifact with flat values keeps
                // its percentages for properties without a flat value in DicRealPerValue.
                bool isAllPer = data.IsAllPer;
                // Percentages are added when the artifact has only percentages, and also when it
                // has flat values plus leftover percentages.
                if (isAllPer || data.DicRealPerValue.Count > 0)
                {
                    if (artifactPropPer.ContainsKey(effectRolePosType))
                    {
                        Dictionary<int, Dictionary<string, double>> tmpDic = artifactPropPer[effectRolePosType];
                        if (tmpDic.ContainsKey(effectRoleType))
                        {
                            Dictionary<string, double> effectDic = tmpDic[effectRoleType];
                            foreach (var kv in data.DicRealPerValue)
                            {
                                if (effectDic.ContainsKey(kv.Key))
                                {
                                    // Entries of the same group add up. Example: two artifacts
                                    // each giving 0.1 to one property give 0.2.
                                    artifactPropPer[effectRolePosType][effectRoleType][kv.Key] += kv.Value;
                                }
                                else
                                {
                                    artifactPropPer[effectRolePosType][effectRoleType].Add(kv.Key, kv.Value);
                                }
                            }
                        }
                        else
                        {
                            // Copied, so adding later artifacts' values does not change this
                            // artifact's DicRealPerValue.
                            artifactPropPer[effectRolePosType].Add(effectRoleType, new Dictionary<string, double>(data.DicRealPerValue));
                        }
                    }
                    else
                    {
                        Dictionary<int, Dictionary<string, double>> newDic = new Dictionary<int, Dictionary<string, double>>();
                        // Copied, for the same reason as the branch above.
                        newDic.Add(effectRoleType, new Dictionary<string, double>(data.DicRealPerValue));
                        artifactPropPer.Add(effectRolePosType, newDic);
                    }
                }
                // Flat sums are built only from artifacts that have at least one flat value.
                if (!isAllPer)
                {
                    if (artifactProp.ContainsKey(effectRolePosType))
                    {
                        Dictionary<int, Dictionary<string, double>> tmpDic = artifactProp[effectRolePosType];
                        if (tmpDic.ContainsKey(effectRoleType))
                        {
                            Dictionary<string, double> effectDic = tmpDic[effectRoleType];
                            foreach (var kv in data.DicRealValue)
                            {
                                if (effectDic.ContainsKey(kv.Key))
                                {
                                    artifactProp[effectRolePosType][effectRoleType][kv.Key] += kv.Value;
                                }
                                else
                                {
                                    artifactProp[effectRolePosType][effectRoleType].Add(kv.Key, kv.Value);
                                }
                            }
                        }
                        else
                        {
                            // Copied, so that adding later artifacts does not change this
                            // artifact's DicRealValue.
                            Dictionary<string, double> newDic = new Dictionary<string, double>(data.DicRealValue);
                            artifactProp[effectRolePosType].Add(effectRoleType, newDic);
                        }
                    }
                    else
                    {
                        // Copied element by element into a new dictionary for a new position type.
                        Dictionary<int, Dictionary<string, double>> newDic = new Dictionary<int, Dictionary<string, double>>();
                        newDic.Add(effectRoleType, new Dictionary<string, double>());
                        foreach (var val in data.DicRealValue)
                            newDic[effectRoleType].Add(val.Key, val.Value);
                        artifactProp.Add(effectRolePosType, newDic);
                    }
                }
            }
        }
        //refreshStage
        foreach (var val in artifactStageDatas)
        {
            // Runs after every artifact is placed, because a stage's state depends on other
            // stages' progress. Assigning here also overwrites an earlier cached true.
            val.Value.Enabel = CheckStageDataEnabel(val.Value);
        }
    }

    /// <summary>
    /// Replaces the entry with the same sid or appends a new one. The sums are not updated until
    /// UpdataArtifactInfo runs.
    /// </summary>
    public void AddArtifactDataToList(ArtifactData data)
    {
        bool has = false;
        for (int i = 0, imax = this.artifactDatas.Count; i < imax; i++)
        {
            ArtifactData temp = this.artifactDatas[i];
            if (temp.sid == data.sid)
            {
                this.artifactDatas[i] = data;
                has = true;
                break;
            }
        }
        if (!has)
        {
            this.artifactDatas.Add(data);
        }
    }

    /// <summary>
    /// Each openByLastLvSum row is [stage key, required level sum]. A stage opens when the player's
    /// Lv reaches openLv and every listed stage's progress reaches its requirement. Keys with no
    /// stage are ignored. Example: row {1, 30} with stage "1" levels 10 + 15 = 25 keeps the stage
    /// closed.
    /// </summary>
    public bool CheckStageDataEnabel(ArtifactStageData stageData)
    {
        bool datasEnough = true;
        // Also reached when ArtifactStageData.Enabel cannot find its own sid.
        if (stageData == null)
            return false;
        int[][] tmp = stageData.baseData.openByLastLvSum;
        if (tmp != null)
            for (int i = 0; i < tmp.Length; i++)
            {
                ArtifactStageData tmpData = null;
                artifactStageDatas.TryGetValue(tmp[i][0].ToString(), out tmpData);
                if (tmpData != null && tmpData.progress < tmp[i][1])
                {
                    datasEnough = false;
                    break;
                }
            }
        return UserInfoModel.inst.Lv >= stageData.baseData.openLv && datasEnough;
    }

    /// <summary>
    /// Sums one property's flat bonus over every group that matches the role. The position key must
    /// be 4 or role.baseData.types[3], and the role-type key must be 3 or types[4]. Example: for
    /// position 1 and type 2, entries [1][2], [1][3], [4][2] and [4][3] all add, while [2][2] does
    /// not. Returns 0 while the Artifact function is closed.
    /// </summary>
    public double GetArtifactAddFixProp(RoleData role, string propName)
    {
        double ret = 0;
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Artifact))
            return ret;
        int pos = role.baseData.types[3];
        int type = role.baseData.types[4];
        // Returns early when neither the role's position nor position 4 has entries.
        if (!artifactProp.ContainsKey(pos) && !artifactProp.ContainsKey(4))
            return ret;
        foreach (var val in artifactProp)
        {
            Dictionary<int, Dictionary<string, double>> tempDic = val.Value;
            if (val.Key == 4)
            {
                foreach (var val1 in tempDic)
                {
                    if (val1.Key == 3)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                    else if (type == val1.Key)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                }
            }
            else if (pos == val.Key)
            {
                foreach (var val1 in tempDic)
                {
                    if (val1.Key == 3)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                    else if (type == val1.Key)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Same matching as GetArtifactAddFixProp over artifactPropPer. The result is a summed
    /// fraction, such as 0.15 for 15%.
    /// </summary>
    public double AddPerProp(RoleData role, string propName)
    {
        double ret = 0;
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Artifact))
            return ret;
        int pos = role.baseData.types[3];
        int type = role.baseData.types[4];
        if (!artifactPropPer.ContainsKey(pos) && !artifactPropPer.ContainsKey(4))
            return ret;
        foreach (var val in artifactPropPer)
        {
            Dictionary<int, Dictionary<string, double>> tempDic = val.Value;
            if (val.Key == 4)
            {
                foreach (var val1 in tempDic)
                {
                    if (val1.Key == 3)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                    else if (type == val1.Key)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                }
            }
            else if (pos == val.Key)
            {
                foreach (var val1 in tempDic)
                {
                    if (val1.Key == 3)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                    else if (type == val1.Key)
                    {
                        if (val1.Value.ContainsKey(propName))
                        {
                            ret += val1.Value[propName];
                        }
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Fighting power comes from buff artifacts in enabled stages that target the role. Each level
    /// value and awake value is either flat or a percentage, and the result is flat × (1 +
    /// percentages). Example: "50" and "10%" give 50 × 1.1 = 55 before GameUtils.CeilAndFloorToInt.
    /// Contributions from several artifacts are summed.
    /// </summary>
    public int GetAddFighting(RoleData role)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Artifact))
            return 0;
        int retValue = 0;
        int pos = role.baseData.types[3];
        int type = role.baseData.types[4];
        if (!artifactProp.ContainsKey(pos) && !artifactProp.ContainsKey(4))
            return retValue;
        foreach (var val in artifactStageDatas)
        {
            // Artifacts in stages that are not enabled add nothing.
            if (!val.Value.Enabel)
                continue;
            foreach (var val1 in val.Value.artifactDatas)
            {
                // These are the same four matches as the property lookups: exact position and
                // type, position 4 with the type, type 3 with the position, and 4 with 3.
                if (val1.Value.baseData.isBuff && ((val1.Value.baseData.effectRolePosType == pos && val1.Value.baseData.effectRoleTypes == type)
                        || (val1.Value.baseData.effectRolePosType == 4 && val1.Value.baseData.effectRoleTypes == type)
                        || (val1.Value.baseData.effectRoleTypes == 3 && val1.Value.baseData.effectRolePosType == pos)
                        || (val1.Value.baseData.effectRolePosType == 4 && val1.Value.baseData.effectRoleTypes == 3)))
                {
                    int buffValue = 0;
                    double perBuffValue = 0;
                    ArtifactBuffConfig buff = GameConfig.get<ArtifactBuffConfig>(val1.Value.baseData.BuffId);
                    string lvDesc = buff.GetFightValueByLevel(val1.Value.level);
                    string effDesc = buff.GetAwakeFightValueByTimes(val1.Value.awakenTimes);
                    if (lvDesc.Contains("%"))
                    {
                        double tt = Utils.StrToDouble(lvDesc.Split('%')[0]);
                        perBuffValue += tt / 100;
                    }
                    else
                    {
                        int tt = StringKit.toInt(lvDesc);
                        buffValue += tt;
                    }
                    if (effDesc.Contains("%"))
                    {
                        double tt = Utils.StrToDouble(effDesc.Split('%')[0]);
                        perBuffValue += tt / 100;
                    }
                    else
                    {
                        int tt = StringKit.toInt(effDesc);
                        buffValue += tt;
                    }
                    retValue += GameUtils.CeilAndFloorToInt(buffValue * (1 + perBuffValue));
                }
            }
        }
        return retValue;
    }

    /// <summary>
    /// Makes each role affected by the current artifact's target group recompute its artifact
    /// properties.
    /// </summary>
    public void UpdateRoleFighting()
    {
        ArtifactData data = CurArtifactData;
        List<RoleData> roleDataList = BagModel.inst.GetRoleDataForArtifact(data.baseData.effectRolePosType, data.baseData.effectRoleTypes);
        for (int i = 0, imax = roleDataList.Count; i < imax; i++)
        {
            RoleData role = roleDataList[i];
            if (role != null)
                role.OnUpdateProp(Def.ePropType.Artifact);
        }
    }

    /// <summary>
    /// Stops at the first stage that reports a red point.
    /// </summary>
    public bool CheckArtifactRedPoint()
    {
        bool has = false;
        foreach (var val in this.artifactStageDatas)
        {
            has = CheckArtifactStageRedPointByStage(val.Value);
            if (has)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A disabled stage never reports one.
    /// </summary>
    public bool CheckArtifactStageRedPointByStage(ArtifactStageData stageData)
    {
        bool has = false;
        if (!stageData.Enabel)
            return has;
        foreach (var val in stageData.artifactDatas)
        {
            has = CheckArtifactRedPointByData(val.Value);
            if (has)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Levelling and breaking are checked first; awakening is checked only if neither is possible.
    /// </summary>
    public bool CheckArtifactRedPointByData(ArtifactData data)
    {
        bool has = false;
        has = CheckArtifactDataCanBreakOrUpLevel(data);
        if (!has)
            has = CheckArtifactDataCanAwake(data);
        return has;
    }
    /// <summary>
    /// Below the maximum level, an artifact that has not reached CurMaxLv counts as upgradable
    /// without any cost check. At the cap, it counts only if a break remains and its cost,
    /// breakCostIds[breakTimes], is affordable. Example: level 20, CurMaxLv 20 and breakTimes 0
    /// check breakCostIds[0].
    /// </summary>
    public bool CheckArtifactDataCanBreakOrUpLevel(ArtifactData data)
    {
        if (data.level < data.baseData.artifactMaxLv)
        {
            if (data.level >= data.CurMaxLv)
            {
                if (data.breakTimes < data.baseData.breakMaxTimes)
                {
                    ArtifactCostConfig cost = GameConfig.get<ArtifactCostConfig>(data.baseData.breakCostIds[data.breakTimes]);
                    if (CheckCostCanHandle(cost))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The next awakening's cost is at awakeCostIds[awakenTimes].
    /// </summary>
    public bool CheckArtifactDataCanAwake(ArtifactData data)
    {
        if (data.awakenTimes < data.baseData.awakeMaxTimes)
        {
            ArtifactCostConfig cost = GameConfig.get<ArtifactCostConfig>(data.baseData.awakeCostIds[data.awakenTimes]);
            if (CheckCostCanHandle(cost))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each costArr row is [resource type, item sid, count]. Gold, RMB and bag item counts are
    /// compared, and the method returns false at the first shortfall. Other resource types are not
    /// checked. With showTips set, a tip is dispatched before returning false; the calls in this
    /// class leave it false.
    /// </summary>
    private bool CheckCostCanHandle(ArtifactCostConfig cost, bool showTips = false)
    {
        for (int i = 0, imax = cost.costArr.Length; i < imax; i++)
        {
            Def.GoodsResType resType = (Def.GoodsResType)StringKit.toInt(cost.costArr[i][0]);
            string itemSid;
            int needCount;
            if (resType == Def.GoodsResType.money)
            {
                needCount = StringKit.toInt(cost.costArr[i][2]);
                if (needCount > UserInfoModel.inst.Gold)
                {
                    if (showTips)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_Gold_notEnough"));
                    }
                    return false;
                }
            }
            else if (resType == Def.GoodsResType.rmb)
            {
                needCount = StringKit.toInt(cost.costArr[i][2]);
                if (needCount > UserInfoModel.inst.RMB)
                {
                    if (showTips)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_RMB_notEnough"));
                    }
                    return false;
                }
            }
            else if (resType == Def.GoodsResType.item)
            {
                itemSid = cost.costArr[i][1];
                needCount = StringKit.toInt(cost.costArr[i][2]);
                ItemData item = BagModel.inst.GetItemBySid(itemSid);
                if (item == null || item.count < needCount)
                {
                    if (showTips)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_not_enough"));
                    }
                    return false;
                }
            }
        }
        return true;
    }

}
