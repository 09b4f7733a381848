/*
 * Shows the hero rank-up screen. It lists each stage the hero can still rank through, given config
 * rows and level limits on required equips, then totals the materials and gold for an automatic
 * multi-stage advance and collects shortfalls for a sweep. GetAdvanceData builds AdvanList from
 * stage configs, bag counts and worn slots, and publishes it with the reachable stage to
 * AdvanceModel. Start, RefreshView and the empty-sweep path all rebuild it. SetAdvanceData reads
 * AdvanList to feed AdvanceAutoView, and GetSweepData reads it to feed SweepAutoView. Global
 * events refresh the view or open sweep panels, and OnDestroy unregisters them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvanceView : BaseView
{
    [ViewComponentBind(AbsolutePath = "Content/Back/Close")]
    public FUIButton UI_Close;
    [ViewComponentBind(AbsolutePath = "Content/Back/Help")]
    public FUIButton UI_Help;
    [ViewComponentBind(AbsolutePath = "Content/Back/Advance")]
    public FUIButton UI_Advance;

    [ViewComponentBind(AbsolutePath = "Content/Back/Sweep")]
    public FUIButton UI_Sweep;

    [ViewComponentBind(AbsolutePath = "Content/point/ScrollView")]
    public FUIScrollView FUI_ScrollView;

    /// <summary>
    /// Both scroll fields bind the same node. The FUIScrollView side drives item events and
    /// reloads, while the UIScrollView transform is the parent that new AdvanceItem widgets are
    /// created under.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/point/ScrollView")]
    public UIScrollView UI_ScrollView;

    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/lvlnum")]
    public FUILabel LvLabel;

    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/star/name")]
    public FUILabel BFname;
    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/star/starIcon")]
    public FUITexture BFicon;
    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/end/name")]
    public FUILabel AFname;
    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/end/endIcon")]
    public FUITexture AFicon;

    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/star")]
    public UISprite starSparite;

    [ViewComponentBind(AbsolutePath = "Content/Hero/Container/end")]
    public UISprite endSparite;

    [ViewComponentBind(AbsolutePath = "Content/Title")]
    public Transform UI_Title;
    private CommonUserTittle UserTittle;

    [ViewComponentBind(AbsolutePath = "Content/ChildView")]
    public Transform UI_ChildView;


    //成员
    List<AdvanceData> AdvanList = null;
    /// <summary>
    /// Hero sid set by ShowView and handed to every AdvanceItem and to AdvanceAutoView.
    /// </summary>
    string roleId;

    /// <summary>
    /// overStage is the highest stage the materials in hand can reach, and SetAdvanceData resets
    /// it. OverStage is the level cap (or the last stage) taken from the model, and ShowView sets it.
    /// </summary>
    int stage;
    int overStage = 1;
    int OverStage;

    RoleData mRoleData;

    /// <summary>
    /// Running per-sid totals rebuilt by each SetAdvanceData call. needNum accumulates across
    /// stages, hasNum keeps the first recorded count, and remark1 can append extra entries.
    /// </summary>
    List<CompseData> AdvanceData;      //材料数量累加总和
    /// <summary>
    /// Copy of the totals through the last stage the materials cover. AdvanceAutoView receives it
    /// and the crafting-gold pass reads it.
    /// </summary>
    List<CompseData> temporaryData = new List<CompseData>();  //材料数量累加总和备用

    /// <summary>
    /// Gold for the covered stages plus crafting gold, recomputed by SetAdvanceData.
    /// </summary>
    int Money;

    /// <summary>
    /// Shortfall per sweepable sid; after GetSweepData prunes it, only positive shortfalls remain.
    /// </summary>
    List<CompseData> SweepData;  //统计材料
    /// <summary>
    /// Sum of the remaining shortfalls, passed to SweepAutoView.
    /// </summary>
    int ListCount;

    protected override void Start()
    {
        base.Start();
        mRoleData = HeroRoleModel.inst.mRoleData;
        AdvanceModel.Inst.mRoleData = mRoleData;
        // GetAdvanceData runs before StartView and the reload because both index AdvanList; it
        // also stores the reachable stage in AdvanceModel, which the next step reads back.
        GetAdvanceData();

        overStage = AdvanceModel.Inst.overStage;
        // ShowView copies that value into OverStage, the end stage that StartView draws and
        // AdvanceOnClick compares against.
        ShowView(mRoleData, overStage);
        StartView();


        FUI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, onInitScrollView);
        FUI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateScrollView);
        // One scroll item per listed stage; both handlers are registered first so they are in
        // place for this reload.
        FUI_ScrollView.reLoad(AdvanList.Count);

        UserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UI_Title);
        UserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        UI_Close.OnClickCallback = go =>
            {
                GlobalEvent.dispatch(eEventName.RefreshEquipFormation);
                Close();
            };
        UI_Advance.OnClickCallback = AdvanceOnClick;
        UI_Sweep.OnClickCallback = SweepOnClick;
        UI_Help.OnClickCallback = OnHelpBtn;

        // These three listeners are removed in OnDestroy, so the names must match there.
        GlobalEvent.add(eEventName.JinJieRefreshView, RefreshView);
        GlobalEvent.add(eEventName.ShowSweepView, SweepEvent);
        GlobalEvent.add(eEventName.ShowSubSweep, SubSweepEvent);

    }

    /// <summary>
	/// 所有进阶材料
	/// </summary>
	void GetAdvanceData(params object[] args)
    {
        // These locals shadow the fields of the same names; only AdvanceModel receives the result,
        // and it stays 1 when no stage qualifies.
        int overStage = 1;

        //获得初始阶
        int stage = mRoleData.Stage;

        AdvanList = new List<AdvanceData>();


        bool bIsAutoStop = true;
        // This builds one entry per stage, starting at the current one, and stops at the first
        // stage where any required equip has a limitLv above the hero's level, or at the last
        // stage (one with no next stage's row). AdvanList can therefore end up empty.
        while (bIsAutoStop && GameConfig.contains<RoleStageConfig>(mRoleData.Sid + Utils.getNumZeroFill(stage + 1, 2)))
        {
            // Example: hero at stage 3 with rows 03, 04 and 05 configured. Entries for stages 3
            // and 4 are built; at stage 5 the row 06 check fails, and overStage ends at 5.
            AdvanceData itemData = new AdvanceData();
            string datasId = mRoleData.Sid + Utils.getNumZeroFill(stage, 2);
            RoleStageConfig localRoleStageConfig = Config.get<RoleStageConfig>(datasId);
            var equipsL = localRoleStageConfig.equips.Length;
            List<CompseData> Reclist = new List<CompseData>();
            for (int index = 0; index < equipsL; index++)
            {
                ItemConfig localItemConfig = GameConfig.get<ItemConfig>(localRoleStageConfig.equips[index]);
                // One equip above the hero's level ends the whole walk, not just this stage,
                // because bIsAutoStop is also the while condition.
                if (localItemConfig.limitLv > mRoleData.Lv)
                {
                    bIsAutoStop = false;
                    break;
                }
                else
                {
                    bIsAutoStop = true;
                }
            }

            //判断等级 如果不够的话 就不能继续进阶了
            //获取最大阶数  overStage
            //描述进阶材料
            if (bIsAutoStop)
            {
                // The current stage goes through mmp so worn equips count as held; later stages
                // only look at the bag, needing one of each equip.
                if (stage == mRoleData.Stage)
                {
                    mmp(Reclist);
                }
                else
                {
                    for (int i = 0; i < equipsL; i++)
                    {
                        CompseData dataV = new CompseData();
                        ItemData Temporary = BagModel.inst.GetItemBySid(localRoleStageConfig.equips[i]);
                        // A bag stack counts in full against a need of one. With none in the bag,
                        // a craftable equip is replaced by the first ingredient of its composite
                        // recipe; otherwise the equip is listed with need one and no held count
                        // set here.
                        if (Temporary != null && Temporary.count > 0)
                        {
                            dataV.itemSid = Temporary.sid;
                            dataV.hasNum = Temporary.count;
                            dataV.needNum = 1;
                        }
                        else
                        {
                            if (IsSpecial(localRoleStageConfig.equips[i]))
                            {
                                //这里要注意一下 一副装备的下一阶有4个不同的配方，这里要区分处理
                                var Check = HeroRoleModel.inst.CheckCompositeItem(mRoleData.Sid, localRoleStageConfig.equips[i]);
                                dataV = Check.ConsumeItemList[0];
                            }
                            else
                            {
                                dataV.itemSid = localRoleStageConfig.equips[i];
                                dataV.needNum = 1;
                            }
                        }
                        Reclist.Add(dataV);
                    }
                }

                itemData.Stage = stage;
                stage++;
                // After the loop this is one past the last listed stage, the level cap (or the last
                // stage) that is shown as the end stage.
                overStage = stage;
                itemData.config = Reclist;
                AdvanList.Add(itemData);
            }
        }
        AdvanceModel.Inst.overStage = overStage;
        AdvanceModel.Inst.mRoleData = mRoleData;
        AdvanceModel.Inst.AdvanceList = AdvanList;
    }

    /// <summary>
    /// Fills datas for the hero's current stage row, one entry per equip slot in config order. A
    /// slot for which CheckHasAvailableEquip returns 0 is added as isEquip with hasNum 1 and no
    /// need, and SetAdvanceData skips such entries. Any other result falls back to the same bag and
    /// recipe lookup used for later stages.
    /// </summary>
    public void mmp(List<CompseData> datas)
    {
        string SidKey = mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2);
        RoleStageConfig rolestage = Config.get<RoleStageConfig>(SidKey);
        string[] EquipList = rolestage.equips;
        for (int i = 1; i <= EquipList.Length; i++)
        {
            string sid = EquipList[i - 1];
            int result = -1;
            result = HeroRoleModel.inst.CheckHasAvailableEquip((i - 1), HeroRoleModel.inst.m_currentRoleConfig, "");

            if (result == 0)
            {
                CompseData dataV = new CompseData();
                dataV.itemSid = sid;
                dataV.isEquip = true;
                dataV.hasNum = 1;
                datas.Add(dataV);
            }
            else
            {
                CompseData dataV = new CompseData();
                ItemData Temporary = BagModel.inst.GetItemBySid(sid);
                if (Temporary != null && Temporary.count > 0)
                {
                    dataV.itemSid = Temporary.sid;
                    dataV.hasNum = Temporary.count;
                    dataV.needNum = 1;
                }
                else
                {
                    if (IsSpecial(sid))
                    {
                        //这里要注意一下 一副装备的下一阶有4个不同的配方，这里要区分处理
                        var Check = HeroRoleModel.inst.CheckCompositeItem(mRoleData.Sid, sid);
                        dataV = Check.ConsumeItemList[0];
                    }
                    else
                    {
                        dataV.itemSid = sid;
                        dataV.needNum = 1;
                    }
                }
                datas.Add(dataV);
            }
        }
    }

    /// <summary>
    /// Unregisters exactly the three listeners Start added, before the base teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.JinJieRefreshView, RefreshView);
        GlobalEvent.remove(eEventName.ShowSweepView, SweepEvent);
        GlobalEvent.remove(eEventName.ShowSubSweep, SubSweepEvent);
        base.OnDestroy();
    }

    /// <summary>
    /// 调整UI（部分UI需显示进阶前，部分显示进阶后）
    /// </summary>
    private void StartView()
    {
        // Both portraits use the same base icon; only names, colors, frames and plus markers
        // differ between the current and end stage.
        BFicon.load(mRoleData.baseData.icon);
        AFicon.load(mRoleData.baseData.icon);
        // An empty AdvanList means no stage passed the level and config checks, so tip 1 shows and
        // the view closes. The else branch indexes AdvanList[0] and needs at least one entry.
        if (AdvanList.Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Advance_Tips_1"));
            Close();
        }
        else
        {
            BFname.text = mRoleData.GetName(false, true);
            int oPlus = GameUtils.GetStagePlusByQuality(OverStage, true);
            // The end name gets "+n" only when the end stage's plus value is non-zero.
            AFname.text = oPlus == 0 ? mRoleData.baseData.name : mRoleData.baseData.name + "+" + oPlus;
            GameUtils.SetFUILabelPropByStage(mRoleData.Stage, BFname, true);
            GameUtils.SetFUILabelPropByStage(OverStage, AFname, true);
            starSparite.spriteName = GameUtils.GetRoleStage2SpriteName(AdvanList[0].Stage);
            endSparite.spriteName = GameUtils.GetRoleStage2SpriteName(OverStage);
            GameUtils.SetPieceStageShow(this.transform.Find("Content/Hero/Container/star/StagePlus"), GameUtils.GetStagePlusByQuality(AdvanList[0].Stage, false), GameUtils.GetStagePlusByQuality(AdvanList[0].Stage, true));
            GameUtils.SetPieceStageShow(this.transform.Find("Content/Hero/Container/end/StagePlus"), GameUtils.GetStagePlusByQuality(OverStage, false), GameUtils.GetStagePlusByQuality(OverStage, true));
        }
    }

    /// <summary>
    /// Sets the hero, its sid, the level label and the end stage; it draws nothing else, so
    /// StartView must follow to update names and icons.
    /// </summary>
    public void ShowView(RoleData roledata, int overStage)
    {
        mRoleData = roledata;
        roleId = roledata.Sid;

        LvLabel.text = roledata.Lv.ToString();
        OverStage = overStage;
    }

    /// <summary>
    /// 初始化 ScrollView Item
    /// </summary>
    /// <param name="args"></param>
    void onInitScrollView(params object[] args)
    {
        // args[0] is the item index, and the new widget is stored in nodeList at that same index.
        int idx = (int)args[0];
        AdvanceItem tempItem = GetWidgets<AdvanceItem>(ViewInfo.TransfDic["Info"], UI_ScrollView.transform);

        tempItem.ShowView(AdvanList[idx], idx, roleId);
        FUI_ScrollView.nodeList[idx] = tempItem.gameObject;
    }

    /// <summary>
    /// 更新 ScrollView Item
    /// </summary>
    /// <param name="args"></param>
    void onUpdateScrollView(params object[] args)
    {
        int idx = (int)args[0];
        // args[1] is a reused item object, which is redrawn with the data for the new index.
        GameObject go = (GameObject)args[1];

        AdvanceItem itemView = go.GetComponent<AdvanceItem>();
        itemView.ShowView(AdvanList[idx], idx, roleId);
        itemView.startView();
    }


    /// <summary>
    /// 帮助按钮
    /// </summary>
    /// <param name="go"></param>
    void OnHelpBtn(GameObject go)
    {
        var helpPanel = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), UI_ChildView);
        helpPanel.SetData(Config.getConfig<AdvanceConfig>());
    }

    /// <summary>
    /// 自动进阶按钮
    /// </summary>
    /// <param name="obj"></param>
    void AdvanceOnClick(GameObject obj)
    {
        // Must run first: it recomputes overStage, Money and temporaryData from the current
        // AdvanList.
        SetAdvanceData();
        // OverStage equal to the current stage means the level cap (or the last stage) allows no further rank.
        if (mRoleData.Stage == OverStage)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Advance_Tips_1"));
        }
        else if (mRoleData.Stage == overStage)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Advance_Tips_4"));
        }
        else
        {
            // Otherwise the auto-advance panel receives the gold, the totals copy and the range
            // from the current stage up to overStage.
            var autoAdvanceView = GetWidgets<AdvanceAutoView>(ViewInfo.TransfDic["AutoAdvance"], transform);
            autoAdvanceView.ShowView(roleId, Money, temporaryData, mRoleData.Stage, overStage, mRoleData);
        }
    }

    /// <summary>
    /// 确定最终进阶阶数，计算材料是否足够，找出达到可进阶的最高阶
    /// </summary>
    void SetAdvanceData()
    {
        // Results are reset first. With an empty AdvanList, Money stays 0, temporaryData stays
        // empty and overStage keeps its prior value.
        Money = 0;
        temporaryData = new List<CompseData>();
        if (AdvanList.Count != 0)
        {
            // Used only by the log lines.
            int Stage = AdvanList[0].Stage;  //初始阶数
            AdvanceData = new List<CompseData>();     //装备： 0 材料：1  这个逻辑所有材料显示出来了
            for (int i = 0; i < AdvanList.Count; i++)
            {
                for (int j = 0; j < AdvanList[i].config.Count; j++)
                {
                    // Slots already worn need nothing, so they never enter the totals.
                    if (AdvanList[i].config[j].isEquip)
                    {
                        continue;
                    }

                    bool isCanAdvance = true;    //材料的种类是否存在
                    CompseData sweepTemporary = new CompseData();
                    for (int k = 0; k < this.AdvanceData.Count; k++)
                    {
                        if (this.AdvanceData[k].itemSid == AdvanList[i].config[j].itemSid)
                        {
                            isCanAdvance = false;

                            if (AdvanList[i].config[j].isEquip)
                            {
                                this.AdvanceData[k].needNum++;
                                this.AdvanceData[k].hasNum++;
                            }
                            else
                            {
                                // When the running need would pass the held count, a sid whose
                                // numeric value is at or above 2500 gets remark1's ingredient
                                // entry instead of a higher need. Lower sids take the larger need
                                // and fail the check below. Example: total need 1, held 2, and the
                                // next stage needs 1: 2 > 2 is false, so need becomes 2; a third
                                // stage gives 3 > 2 and takes this branch.
                                if ((this.AdvanceData[k].needNum + AdvanList[i].config[j].needNum) > this.AdvanceData[k].hasNum)
                                {
                                    if (ClassStaticEx.ToInt(this.AdvanceData[k].itemSid) >= 2500)  //过滤合成材料
                                    {
                                        remark1(ref sweepTemporary, k);
                                    }
                                    else
                                    {
                                        this.AdvanceData[k].needNum += AdvanList[i].config[j].needNum;
                                    }
                                }
                                else
                                {
                                    this.AdvanceData[k].needNum += AdvanList[i].config[j].needNum;
                                }
                            }
                            break;
                        }
                        else
                        {
                            isCanAdvance = true;
                        }
                    }

                    // A sid not yet seen starts its total with this stage's need and held count.
                    if (isCanAdvance)
                    {
                        sweepTemporary.itemSid = AdvanList[i].config[j].itemSid;

                        if (AdvanList[i].config[j].isEquip)
                        {
                            sweepTemporary.needNum = 1;
                            if (BagModel.inst.GetItemBySid(sweepTemporary.itemSid) != null)
                                sweepTemporary.hasNum = BagModel.inst.GetItemBySid(sweepTemporary.itemSid).count + 1;
                            else
                                sweepTemporary.hasNum = 1;
                        }
                        else
                        {
                            sweepTemporary.needNum = AdvanList[i].config[j].needNum;
                            sweepTemporary.hasNum = AdvanList[i].config[j].hasNum;
                        }

                        this.AdvanceData.Add(sweepTemporary);
                    }
                }
                bool isCanAdvaned = true;
                // After each stage the totals so far are checked. The first stage with any
                // shortfall becomes overStage and the walk stops, leaving temporaryData and Money
                // at the previous stage's values.
                for (int j = 0; j < this.AdvanceData.Count; j++)
                {
                    if (this.AdvanceData[j].hasNum < this.AdvanceData[j].needNum)
                    {
                        overStage = AdvanList[i].Stage;
                        isCanAdvaned = false;
                        break;
                    }
                }

                if (!isCanAdvaned)
                {
                    Log.l(Stage + "初始阶");
                    Log.l(overStage + "最后阶");
                    break;
                }
                // A fresh copy per passing stage, so later changes to the running totals do not
                // reach it.
                temporaryData = new List<CompseData>();
                for (int k = 0; k < this.AdvanceData.Count; k++)
                {
                    CompseData compse = new CompseData();
                    compse.itemSid = this.AdvanceData[k].itemSid;
                    compse.hasNum = this.AdvanceData[k].hasNum;
                    compse.needNum = this.AdvanceData[k].needNum;
                    temporaryData.Add(compse);
                }

                // Example with stages 3, 4 and 5: if 3 passes and 4 falls short, overStage ends as
                // 4; if all pass, it is 6, one past the last entry.
                if (i == AdvanList.Count - 1)
                    overStage = AdvanList[i].Stage + 1;
                else
                    overStage = AdvanList[i].Stage;

                // Each passing stage adds its own row's needGold.
                RoleStageConfig localRoleStageConfig = GameConfig.get<RoleStageConfig>(mRoleData.Sid + Utils.getNumZeroFill(AdvanList[i].Stage, 2));
                Money += localRoleStageConfig.needGold;
            }

            // Crafting gold: for each total with a recipe, add gold times whole batches, where
            // batches is needNum divided by partsCount[0] in integer division. Need 5 with a part
            // count of 2 and gold 100 adds 200. partsCount[0] must be non-zero.
            for (int i = 0; i < temporaryData.Count; i++)
            {
                ItemConfig equipItem = GameConfig.get<ItemConfig>(temporaryData[i].itemSid);
                if (equipItem.composite.Length > 0)
                {
                    ItemCompositeConfig equipC = GameConfig.get<ItemCompositeConfig>(equipItem.composite[0]);
                    int price = equipC.gold * (temporaryData[i].needNum / equipC.partsCount[0]);
                    Money += price;
                }
            }
        }
    }

    /// <summary>
    /// 判断可合成材料（白色粉末，紫色接骨木枝）
    /// </summary>
    /// <param name="id">材料的Id</param>
    bool IsSpecial(string id)
    {
        // True for any id outside the six listed ids and false for those six; no config is
        // consulted.
        bool isS = false;
        if (id != "2000" && id != "2001" && id != "2002" && id != "2003" && id != "2004" && id != "2005")
        {
            isS = true;
        }

        return isS;
    }

    //扫荡
    void SweepOnClick(GameObject obj)
    {
        SweepEvent();
    }

    /// <summary>
    /// 获得扫荡所需要的数量和已有的数量
    /// </summary>
    void GetSweepData()
    {
        // Rebuilt from AdvanList on every call.
        ListCount = 0;
        SweepData = new List<CompseData>();
        for (int i = 0; i < AdvanList.Count; i++)
        {
            GetSubSweepData(AdvanList[i]);
        }
        // Walks backwards so that removing an entry does not shift entries still to visit.
        // Positive shortfalls add to ListCount and the rest are dropped: needs of 3, 0 and -2 give
        // ListCount 3 with one entry left.
        for (int i = SweepData.Count; i > 0; i--)
        {
            if (SweepData[i - 1].needNum > 0)
            {
                ListCount += SweepData[i - 1].needNum;
            }
            if (SweepData[i - 1].needNum <= 0)
            {
                SweepData.Remove(SweepData[i - 1]);
            }
        }
    }

    void GetSubSweepData(AdvanceData Data)
    {
        for (int j = 0; j < Data.config.Count; j++)
        {
            ItemConfig item = GameConfig.get<ItemConfig>(Data.config[j].itemSid);
            // A craftable equip entry is rewritten in place to its first part. Need becomes
            // partsCount[0], each held finished equip counts as that many parts, and parts in the
            // bag are added. Part count 3, one held and 2 in the bag gives need 3, held 5. The
            // AdvanList entry itself changes until GetAdvanceData rebuilds it.
            if (item.type == ItemType.Equip && IsSpecial(item.id))
            {
                ItemCompositeConfig com = GameConfig.get<ItemCompositeConfig>(Data.config[j].itemSid);
                Data.config[j].itemSid = com.parts[0];
                Data.config[j].needNum = com.partsCount[0];
                Data.config[j].hasNum = Data.config[j].needNum * Data.config[j].hasNum;
                if (BagModel.inst.GetItemBySid(Data.config[j].itemSid) != null)
                {
                    Data.config[j].hasNum += BagModel.inst.GetItemBySid(Data.config[j].itemSid).count;
                }
            }

            CompseData sweepTemporary = new CompseData();
            sweepTemporary.itemSid = Data.config[j].itemSid;
            // Only sids that AdvanceModel marks as sweepable are collected.
            if (AdvanceModel.Inst.GetIsSweep(sweepTemporary.itemSid))
            {
                bool isSweep = true;
                for (int m = 0; m < this.SweepData.Count; m++)
                {
                    if (this.SweepData[m].itemSid == sweepTemporary.itemSid)
                    {
                        isSweep = false;

                        // An existing entry adds this stage's raw need to its stored shortfall;
                        // held counts are subtracted only once, when the entry is created. Need 4
                        // with 1 held gives 3, and a later need of 2 makes it 5.
                        if (!Data.config[j].isEquip)
                        {
                            this.SweepData[m].needNum += Data.config[j].needNum;
                        }
                        break;
                    }
                    else
                    {
                        isSweep = true;
                    }
                }

                if (isSweep)
                {
                    if (sweepTemporary.needNum == 0)
                    {
                        sweepTemporary.needNum = Data.config[j].needNum;
                        sweepTemporary.hasNum = Data.config[j].hasNum;
                    }
                    // Stores the shortfall, which may be zero or negative; GetSweepData later
                    // drops those.
                    sweepTemporary.needNum -= sweepTemporary.hasNum;
                    SweepData.Add(sweepTemporary);
                }
            }
        }
    }

    void SweepEvent(params object[] args)
    {
        GetSweepData();
        // With nothing to sweep it shows tip 2 and rebuilds AdvanList, restoring entries that
        // GetSubSweepData rewrote.
        if (SweepData.Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Advance_Tips_2"));
            GetAdvanceData();
        }
        else
        {
            var sweep = GetWidgets<SweepAutoView>(ViewInfo.TransfDic["AutoSweep"], transform);
            sweep.ShowView(SweepData, ListCount, false);
        }
    }

    /// <summary>
    /// 子扫荡界面时的无法扫荡跳转页面
    /// </summary>
    /// <param name="args"></param>
    void SubSweepEvent(params object[] args)
    {
        // args[0] is the material list and args[1] the total count from the event sender. The
        // local list shadows the temporaryData field, which stays untouched.
        List<CompseData> temporaryData = (List<CompseData>)args[0];   //扫荡材料
        int listCount = (int)args[1];
        var sweep = GetWidgets<SweepAutoView>(ViewInfo.TransfDic["AutoSweep"], transform);
        sweep.ShowView(temporaryData, listCount, true);
    }

    /// <summary>
    /// 刷新进阶界面
    /// </summary>
    /// <param name="args"></param>
    void RefreshView(params object[] args)
    {
        // Rebuild, clear the old items, reload one item per stage, spring the list content toward
        // local offset (0, 143, 0) at strength 8, then redraw the header.
        GetAdvanceData();
        FUI_ScrollView.cleanAll();
        FUI_ScrollView.reLoad(AdvanList.Count);
        SpringPanel.Begin(FUI_ScrollView.gameObject, new Vector3(0f, 143f, 0f), 8);
        StartView();
    }

    #region remark

    void remark1(ref CompseData sweepTemporary, int k)
    {
        // Replaces sweepTemporary through ref with the first consume item of the composite recipe
        // for AdvanceData[k]'s sid, then takes its held count from the bag when present. It is
        // appended as a new total, and AdvanceData[k] keeps its old need.
        var Check = HeroRoleModel.inst.CheckCompositeItem(mRoleData.Sid, this.AdvanceData[k].itemSid);
        sweepTemporary = Check.ConsumeItemList[0];

        if (BagModel.inst.GetItemBySid(sweepTemporary.itemSid) != null)
        {
            sweepTemporary.hasNum = BagModel.inst.GetItemBySid(sweepTemporary.itemSid).count;
        }
        this.AdvanceData.Add(sweepTemporary);
    }

    #endregion
}
