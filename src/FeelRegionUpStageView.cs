/*
 * Drives a panel that raises one feel-region entry of a role by a stage. It shows the property
 * gains, the item and gold costs, and the result. LoadUpStage must run after Init to set the sid,
 * data and role; LoadInfo then picks the normal or max layout, and RefreshInfo and LoadConsumes
 * fill it from the current and next stage configs. UpStage checks the cap, role level, gold and
 * items, asks the server, and only on an "ok" reply raises the stage, deducts costs locally and
 * opens a success panel. AutoStage runs the same checks and hands a multi-stage run to another
 * view, which calls back into UpAuto. When the success panel closes, the panel is rebuilt or the
 * evolution event is sent, and GetUpStageProps builds the before/after rows that panel shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FeelRegionUpStageView : BaseViewWidgets
{
    /// <summary>
    /// Parent nodes for the item slots: current and next in the normal layout, a single slot in the
    /// max layout. LoadInfo spawns FeelItem widgets under them.
    /// </summary>
    private Transform eCurrentFeel;
    private Transform eNextFeel;
    private Transform eMaxFeel;
    private FUILabel eName;
    private FUILabel eProp;
    private FUILabel eNextProp;
    private FUILabel eMaxProp;
    private FUIButton eUpStageBtn;
    private UIScrollView eScrollView;
    /// <summary>
    /// Local position of the scroll view captured in Init. LoadConsumes restores it so every reload
    /// of the cost list starts from the same place.
    /// </summary>
    private Vector3 eScrollPos;
    private UITable eTable;
    private FUITexture eCostIcon;
    private FUILabel eCost;
    private FUILabel eMaxTips;
    /// <summary>
    /// Template from the view's transform table; InitItems clones it once per needed item.
    /// </summary>
    private Transform eItem;

    private GameObject eFeelEvoGo;
    private GameObject eCostGo;
    private GameObject ePropGo;

    /// <summary>
    /// Set by LoadUpStage and unset before it. Every check, config lookup and deduction below is
    /// keyed on these.
    /// </summary>
    private string eSid;
    /// <summary>
    /// Looked up by sid in LoadUpStage. A null role makes UpStage and AutoStage report the level
    /// tip and stop.
    /// </summary>
    private RoleData eRole;
    private FeelRegionData eFdata;


    private FeelItem eCurrentFeelItem;
    /// <summary>
    /// Assigned only when the normal (not max) layout is loaded.
    /// </summary>
    private FeelItem eNextFeelItem;

    /// <summary>
    /// Snapshot of the data from before the last automatic run. UpAuto takes it just before eFdata
    /// is replaced.
    /// </summary>
    public FeelRegionData elastFdata;

    public override void Init()
    {
        // Nodes are resolved by fixed paths. A renamed node makes Find return null, and the
        // gameObject access after it throws.
        base.Init();

        ePropGo = transform.Find("Content/prop").gameObject;
        eCostGo = transform.Find("Content/cost").gameObject;

        eFeelEvoGo = transform.Find("Content/feelEvo").gameObject;
        eCurrentFeel = transform.Find("Content/feelEvo/current");
        eNextFeel = transform.Find("Content/feelEvo/next");
        eMaxFeel = transform.Find("Content/maxFeel");
        // The max-layout nodes and the evolution group start hidden; LoadInfo turns on the group
        // that fits the data.
        eMaxFeel.gameObject.SetActive(false);

        eFeelEvoGo.SetActive(false);

        eName = find<FUILabel>(transform, "Content/name");
        eProp = find<FUILabel>(transform, "Content/prop/prop");
        eNextProp = find<FUILabel>(transform, "Content/prop/nextProp");
        eMaxProp = find<FUILabel>(transform, "Content/MaxProp");
        eMaxProp.gameObject.SetActive(false);

        eUpStageBtn = find<FUIButton>(transform, "Content/UpStage");
        eScrollView = find<UIScrollView>(transform, "Content/consume/Scroll");
        eScrollPos = eScrollView.transform.localPosition;
        eTable = find<UITable>(transform, "Content/consume/Scroll/Table");

        eCostIcon = find<FUITexture>(transform, "Content/cost/coin");
        eCost = find<FUILabel>(transform, "Content/cost/val");

        eMaxTips = find<FUILabel>(transform, "Content/MaxTips");
        eMaxTips.gameObject.SetActive(false);
        eItem = ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        // The button is wired to the single-stage path. The gold event keeps the cost label's
        // color in step with gold while the panel is open.
        base.Start();

        eUpStageBtn.OnClickCallback = UpStage;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.AddGlod, OnRefreshSkillGold);
    }

    void OnRefreshSkillGold(params object[] args)
    {
        // Recolors the cost by comparing gold with needMoney: one color tag when gold covers it,
        // another when short. Nothing changes when no current config is returned.
        FeelRegionUpStageConfig current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);
        if (current != null)
        {
            string value = UserInfoModel.inst.Gold >= current.needMoney ? "[653F22]x" + current.needMoney + "[-]" : "[DE3514]x" + current.needMoney + "[-]";
            eCost.setText(value);
        }
    }

    private void AutoStage(GameObject obj)
    {
        // Same gate as UpStage, in the same order: cap, role level for the next stage, gold for
        // the current stage, then items. Each failure shows a tip or the coin-source path and
        // stops.
        bool iSMax = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);
        if (iSMax)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_405"));
            return;
        }
        // The next config is read only after the cap check, so a capped entry returns before any
        // next-stage lookup.
        FeelRegionUpStageConfig next = MicrocosmModel.inst.GetNextUpStageCfg(eFdata);
        if (eRole == null || eRole.Lv < next.roleLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_406") + next.roleLv + Lang.get("BoxOfLevel"));
            return;
        }
        FeelRegionUpStageConfig current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);
        if (UserInfoModel.inst.Gold < current.needMoney)
        {
            GameUtils.ShowCoinGetPath(true);
            return;
        }

        if (!MicrocosmModel.inst.CheckCounsume(current.needItems))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError"));
            return;
        }
        // Only when CheckOneKeyStageMax passes does the automatic view open, with UpAuto as its
        // callback; otherwise a tip is shown.
        if (MicrocosmModel.inst.CheckOneKeyStageMax(eSid, eFdata))
        {
            GetWidgets<FeelRegionAutoUpStageView>("Microcosm/FeelRegion/FeelRegionAutoUpStageView", view =>
            {
                view.SetIntitData(eSid, eFdata, UpAuto);
            }, ParentView.transform.transform.Find("Content/Content"), false);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeelCannotUpMax"));
        }
    }

    /// <summary>
    /// Applies a run the automatic view has already resolved. nextdata is the resulting data; money
    /// and propdata are the totals to take. Each item count is removed and the money spent before
    /// the stage gain is computed.
    /// </summary>
    private void UpAuto(FeelRegionData nextdata, int money, Dictionary<string, ItemData> propdata)
    {
        FeelRegionUpStageConfig current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);
        // This is the current config of the resulting data, so the success rows compare the start
        // stage's config with the end stage's.
        FeelRegionUpStageConfig next = MicrocosmModel.inst.GetCurrentUpStageCfg(nextdata);
        foreach (var item in propdata.Values)
        {
            BagModel.inst.RemoveItem(item.sid, item.count);
        }
        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, money);

        // Example: going from stage 2 to stage 5 gives 3. GetUpStageProps subtracts 3 from the new
        // stage to get back to 2.
        int upStage = nextdata.stage - eFdata.stage;

        // Cloned before eFdata is overwritten so the success panel can take the percent bonus from
        // evolution as it stood before the run.
        elastFdata = eFdata.CloneFeel();

        eFdata = nextdata;

        // The model and fight data are updated before the role's props are recomputed, so
        // ChangeFighting reflects the new stage.
        MicrocosmModel.inst.UpStageRefresh(eSid, nextdata);

        MicrocosmModel.inst.UpdateFeelRegionFightData(eSid);
        RoleData role = BagModel.inst.GetRoleDataBySid(eSid).OnUpdateProp(Def.ePropType.Microcosm);
        // The fighting tip shows only when the value rose.
        if (role.ChangeFighting > 0) GlobalEvent.dispatch(eEventName.FightTipsShow, role.ChangeFighting, new Vector3(20, 0));
        GlobalEvent.dispatch(eEventName.FeelRegionRefresh);

        GetWidgets<UpSatgeSucessView>("Microcosm/FeelRegion/UpView/UpStageSucessView", view =>
        {
            view.Show(eFdata, GetUpStageProps(current, next, upStage, elastFdata), () =>
            {
                // After the panel closes, this view is rebuilt only when CheckFeelCanEvoMax holds
                // and the cap is not reached. Otherwise only the evolution event is sent, and this
                // panel is not refreshed.
                var isMax = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);
                if (MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata) && !isMax)
                {
                    RefreshInfo(isMax);
                    LoadConsumes(isMax);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.FeelRegionEvolution);
                }
            }, upStage);
        }, transform, false);
    }

    private void UpStage(GameObject go)
    {
        bool iSMax = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);
        if (iSMax)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_405"));
            return;
        }
        FeelRegionUpStageConfig next = MicrocosmModel.inst.GetNextUpStageCfg(eFdata);
        // The level gate uses the next stage's roleLv. A null role fails it the same as a low
        // level.
        if (eRole == null || eRole.Lv < next.roleLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_406") + next.roleLv + Lang.get("BoxOfLevel"));
            return;
        }

        // current carries the costs of the stage being left. It is captured before the request, so
        // the deductions after the reply use these pre-upgrade amounts even though the stage has
        // risen by then.
        FeelRegionUpStageConfig current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);

        if (UserInfoModel.inst.Gold < current.needMoney)
        {
            GameUtils.ShowCoinGetPath(true);
            return;
        }

        if (!MicrocosmModel.inst.CheckCounsume(current.needItems))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError"));
            return;
        }

        // Nothing changes locally until the reply arrives. A reply that is not r_ok with "ok"
        // leaves the data and UI as they were and shows no tip.
        GameNetBase.getNet<FeelRegionNet>().UpSatgeFeelRegion(eSid, eFdata.baseData.id, msg =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                ErlType type = msg.getValue("msg");
                if (type.getValueString().Equals("ok"))
                {
                    // The stage is raised in place before UpStageRefresh, so the model and later
                    // lookups see the new stage. Items and money are then taken from the local
                    // models.
                    eFdata.stage = eFdata.stage + 1;

                    MicrocosmModel.inst.UpStageRefresh(eSid, eFdata);

                    BagModel.inst.RevomeItemForCfg(current.needItems);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, current.needMoney);

                    MicrocosmModel.inst.UpdateFeelRegionFightData(eSid);

                    // Props are recomputed after the fight data update, so ChangeFighting holds
                    // the gain from this one stage.
                    RoleData role = BagModel.inst.GetRoleDataBySid(eSid).OnUpdateProp(Def.ePropType.Microcosm);
                    if (role.ChangeFighting > 0) GlobalEvent.dispatch(eEventName.FightTipsShow, role.ChangeFighting, new Vector3(20, 0));
                    GlobalEvent.dispatch(eEventName.FeelRegionRefresh);

                    GetWidgets<UpSatgeSucessView>("Microcosm/FeelRegion/UpView/UpStageSucessView", view =>
                    {
                        // autoMaxNum is 0 and no lastData is passed, so GetUpStageProps treats
                        // this as a one-stage step and uses eFdata's evolution bonus on both sides
                        // of the percent rows.
                        view.Show(eFdata, GetUpStageProps(current, next), () =>
                        {
                            // Unlike the automatic path, the panel is always rebuilt here. The
                            // evolution event is sent in addition when CheckFeelCanEvoMax is
                            // false.
                            var isMax = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);
                            RefreshInfo(isMax);
                            LoadConsumes(isMax);
                            if (!MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata))
                            {
                                ShowFeelEvo();
                            }
                        }, 0);
                    }, transform, false);
                }
            }
        });
    }

    private void ShowFeelEvo()
    {
        GlobalEvent.dispatch(eEventName.FeelRegionEvolution);
    }

    /// <summary>
    /// Entry point for showing an entry. It must come after Init, because LoadInfo writes into the
    /// nodes Init resolved. The role is looked up by sid and may be null.
    /// </summary>
    public void LoadUpStage(string sid, FeelRegionData fData)
    {
        eSid = sid;
        eFdata = fData;
        eRole = BagModel.inst.GetRoleDataBySid(eSid);
        LoadInfo();

        // The sid and data are also handed to the hero role model, in the same object array shape
        // that the item buttons in InitItems pass.
        HeroRoleModel.inst.SetMRoleCoinInfo(-1, new object[] { 2, eSid, eFdata });
    }

    private void LoadInfo()
    {
        // The header is the localized prefix plus the config name. The cost icon is always the
        // money icon, whatever the stage.
        eName.setText(Lang.get("ScriptLang_402") + eFdata.baseData.name);
        eCostIcon.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money, ""));
        // max selects the layout: the evolution pair for a normal stage, the single slot at the
        // cap.
        bool max = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);

        eFeelEvoGo.SetActive(!max);
        eMaxFeel.gameObject.SetActive(max);
        // RefreshInfo calls Load on eCurrentFeelItem and, in the normal layout, eNextFeelItem, so
        // these must be assigned by this callback before RefreshInfo runs.
        Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
        {
            if (max)
            {
                // In the max layout only the single slot is filled; eNextFeelItem keeps whatever
                // it held before.
                eCurrentFeelItem = GetWidgets<FeelItem>(go.transform, eMaxFeel);
            }
            else
            {
                eCurrentFeelItem = GetWidgets<FeelItem>(go.transform, eCurrentFeel);
                eNextFeelItem = GetWidgets<FeelItem>(go.transform, eNextFeel);
            }
        });
        RefreshInfo(max);
        LoadConsumes(max);
    }

    private void RefreshInfo(bool max)
    {
        // current is read in both layouts. At the cap it supplies the final values, otherwise the
        // "from" side.
        var current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);

        if (max)
        {
            // At the cap the prop pair, cost and button are hidden, and the max prop text and tip
            // take their place.
            ePropGo.SetActive(false);
            eCostGo.SetActive(false);
            eUpStageBtn.gameObject.SetActive(false);
            eMaxProp.gameObject.SetActive(true);
            eMaxTips.gameObject.SetActive(true);
            // Passing current as both configs with isNext false lists each shown key's current
            // value plus its evolution bonus, with names.
            eMaxProp.setText(GetAddProp(current, current, false));

            // The level shown at the cap is the entry's current evolution level, while the normal
            // layout shows the maximum evolution level allowed at the stage.
            eCurrentFeelItem.Load(new FeelItemInfo()
            {
                cfg = eFdata.baseData,
                lv = MicrocosmModel.inst.GetCurrentFeelEvoLv(eFdata) + "",
                star = eFdata.outburstLv,
                stage = eFdata.stage,
                size = 0.95f
            });
        }
        else
        {
            FeelRegionUpStageConfig next = MicrocosmModel.inst.GetNextUpStageCfg(eFdata);
            // The left text carries names and values. The right text carries values only, in the
            // same key order, so the two columns line up.
            eProp.setText(GetAddProp(current, next, false));
            eNextProp.setText(GetAddProp(current, next, true));
            // Same coloring rule as OnRefreshSkillGold, applied when the panel is built.
            string value = UserInfoModel.inst.Gold >= current.needMoney ? "[653F22]x" + current.needMoney + "[-]" : "[DE3514]x" + current.needMoney + "[-]";
            eCost.setText(value);

            var currentLv = MicrocosmModel.inst.GetFeelEvoMaxLvByStage(eFdata.stage + "");
            string lvStr = currentLv + "";
            eCurrentFeelItem.Load(new FeelItemInfo()
            {
                cfg = eFdata.baseData,
                lv = lvStr,
                star = eFdata.outburstLv,
                stage = eFdata.stage,
                size = 0.95f,
                hideStage = eFdata.stage == 0
            });
            // The next slot repeats the current level unless stage + 1 is not the final max, in
            // which case it shows the maximum evolution level for stage + 1.
            string nextLvStr = lvStr;
            if (!MicrocosmModel.inst.CheckFeelStageFinalMaxByStage(eFdata.stage + 1, eFdata))
            {
                nextLvStr = MicrocosmModel.inst.GetFeelEvoMaxLvByStage(eFdata.stage + 1 + "") + "";
            }
            eNextFeelItem.Load(new FeelItemInfo()
            {
                cfg = eFdata.baseData,
                lv = nextLvStr,
                star = eFdata.outburstLv,
                stage = eFdata.stage + 1,
                size = 0.95f
            });
        }
    }

    private void LoadConsumes(bool max)
    {
        // Old cost widgets are cleared, and the scroll is reset, restored to its stored position
        // and given a zero clip offset, so the new list always starts at its origin.
        Utils.clearChild(eTable.transform);
        eScrollView.ResetPosition();
        eScrollView.transform.localPosition = eScrollPos;
        eScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        FeelRegionUpStageConfig current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);
        // Costs always come from the current stage's config, including at the cap, where InitItems
        // shows them disabled.
        InitItems(eTable, current.needItems, max);
    }

    /// <summary>
    /// Creates one CommonItem per entry in needs, so an empty array leaves the table empty. isMax
    /// sets each item's disabled flag.
    /// </summary>
    private void InitItems(UITable awardTable, string[][] needs, bool isMax)
    {
        for (int i = 0; i < needs.Length; i++)
        {
            CommonItem temp = GetWidgets<CommonItem>(eItem, awardTable.transform);
            ItemUtils.LoadConsumeItem(temp, needs[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.9f,
                C_Disable = isMax
            }, (item, info) =>
            {
                // A click handler is attached only when the loaded info is a CommonItemInfo. It
                // opens the composite/equipment view for that item's id and count.
                if (info is CommonItemInfo)
                {
                    CommonItemInfo itemInfo = (CommonItemInfo)info;
                    FUIButton btn = item.GetComponentInChildren<FUIButton>();
                    btn.OnClickCallback = (go) =>
                    {
                        // The role config comes from the hero model's mRoleData sid, not from
                        // eSid, while eSid and eFdata go in the context array.
                        RoleConfig cfg = Config.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid);
                        HeroRoleModel.inst.SetMRoleEquipInfo(itemInfo.I_ItemCfg.id, itemInfo.I_Num, cfg, false, -1, new object[] { 2, eSid, eFdata });
                        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
                    };
                }
            });
        }
        // Asks the UITable to lay out the newly added children.
        awardTable.repositionNow = true;
    }

    private string GetAddProp(FeelRegionUpStageConfig current, FeelRegionUpStageConfig next, bool isNext)
    {
        // Fixed lines come first and percent lines after, with a newline between them only when
        // both are non-empty. Example: "Atk +10" and "Crit +5%" become two lines, while a single
        // empty side leaves the other unchanged.
        string value = GetAddProp(current.fixProp, next.fixProp, isNext, false);
        string percentText = GetAddProp(current.percentProp, next.percentProp, isNext, true);
        if (!string.IsNullOrEmpty(percentText))
        {
            if (string.IsNullOrEmpty(value)) value = percentText;
            else value = value + "\n" + percentText;
        }
        return value;
    }

    private string GetAddProp(string[][] current, string[][] next, bool isNext, bool isPercent)
    {
        string value = string.Empty;
        // When current has entries, its keys drive the lines. isNext lines take the value of
        // next's matching key, and a key missing from next gives "+0". When current is null or
        // empty, next's keys drive instead.
        if (current != null && current.Length != 0)
        {
            for (int i = 0; i < current.Length; i++)
            {
                // Hidden keys are skipped; the line break is keyed on lines already written, so
                // they leave no blank line.
                if (!GameUtils.IsShowProp(current[i][0])) continue;
                if (value.Length > 0) value += "\n";
                if (isNext)
                {
                    float propValue = 0;
                    for (int j = 0; j < next.Length; j++)
                    {
                        if (current[i][0].Equals(next[j][0]))
                        {
                            // Every value shown adds the evolution bonus that GetFeelEvoProp
                            // returns for eFdata and the key.
                            float addNum = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, next[j][0], isPercent);
                            if (isPercent)
                            {
                                // Percent values: the text before '%' is parsed and divided by
                                // 100, the bonus is added, and the sum is rounded to 4 places.
                                // Example: "12%" with bonus 0.03 gives 0.12 + 0.03 = 0.15, which
                                // is multiplied by 100 for the text.
                                propValue = Utils.StrToFloat(next[j][1].Split('%')[0]) / 100;
                                propValue += addNum;
                                propValue = (float)Math.Round(propValue, 4);
                            }
                            else
                            {
                                propValue = Utils.StrToFloat(next[j][1]);
                                propValue += addNum;
                            }
                            // Only the first key in next that matches is used.
                            break;
                        }
                    }
                    // Next-side lines carry no name; they sit beside the named current-side lines.
                    string str = isPercent ? (propValue * 100) + "%" : propValue + "";
                    value = value + "+" + str;
                }
                else
                {
                    float addNum = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, current[i][0], isPercent);
                    float propValue = 0;
                    if (isPercent)
                    {
                        propValue = Utils.StrToFloat(current[i][1].Split('%')[0]) / 100;
                        propValue += addNum;
                        propValue = (float)Math.Round(propValue, 4);
                    }
                    else
                    {
                        propValue = Utils.StrToFloat(current[i][1]);
                        propValue += addNum;
                    }
                    string str = isPercent ? (propValue * 100) + "%" : propValue + "";
                    // Current-side lines prefix the localized key name, e.g. "Atk +10".
                    value = value + Lang.get(current[i][0]) + " +" + str;
                }
            }
        }
        else
        {
            // With no current entries, next's keys drive the lines; the current side has no base
            // value and shows only the bonus.
            if (next != null && next.Length != 0)
            {
                for (int i = 0; i < next.Length; i++)
                {
                    if (!GameUtils.IsShowProp(next[i][0])) continue;
                    if (value.Length > 0) value += "\n";
                    if (isNext)
                    {
                        float propValue = 0;
                        float addNum = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, next[i][0], isPercent);
                        if (isPercent)
                        {
                            propValue = Utils.StrToFloat(next[i][1].Split('%')[0]) / 100;
                            propValue += addNum;
                            propValue = (float)Math.Round(propValue, 4);
                        }
                        else
                        {
                            propValue = Utils.StrToFloat(next[i][1]);
                            propValue += addNum;
                        }

                        string str = isPercent ? (propValue * 100) + "%" : propValue + "";
                        value = value + "+" + str;
                    }
                    else
                    {
                        float addNum = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, next[i][0], isPercent);
                        float propValue = 0;
                        // The percent bonus is rounded to 4 places, as the base-plus-bonus values
                        // are elsewhere, before being multiplied by 100.
                        if (isPercent) propValue = (float)Math.Round(addNum, 4);
                        else propValue = addNum;
                        string str = isPercent ? (propValue * 100) + "%" : propValue + "";
                        value = value + Lang.get(next[i][0]) + " +" + str;
                    }

                }
            }
        }
        return value;
    }

    /// <summary>
    /// Builds the before/after rows for the success panel. eFdata is already at the new stage here,
    /// so stage - autoMaxNum is the stage before an automatic run, and stage - 1 before a single upgrade.
    /// </summary>
    private List<UpInfo> GetUpStageProps(FeelRegionUpStageConfig current, FeelRegionUpStageConfig next, int autoMaxNum = 0, FeelRegionData lastData = null)
    {
        List<UpInfo> upInfos = new List<UpInfo>();

        // The stage row is always first. Its before side goes back autoMaxNum stages, or one stage
        // when autoMaxNum is 0.
        UpInfo upInfo = new UpInfo();
        upInfo.propName = Lang.get("ScriptLang_407");
        upInfo.currentVal = FeelItem.GetFeelStageAddValue2Color(eFdata.stage - (autoMaxNum > 0 ? autoMaxNum : 1));
        upInfo.nextVal = FeelItem.GetFeelStageAddValue2Color(eFdata.stage);
        upInfo.initWhiteColor = true;
        upInfos.Add(upInfo);

        // The level-cap row is added only while the new stage is not the final max by stage.
        if (!MicrocosmModel.inst.CheckFeelStageFinalMaxByStage(eFdata.stage, eFdata))
        {
            UpInfo upInfoLv = new UpInfo();
            upInfoLv.propName = Lang.get("ScriptLang_408");
            upInfoLv.currentVal = "Lv." + MicrocosmModel.inst.GetFeelEvoMaxLvByStage((eFdata.stage - (autoMaxNum > 0 ? autoMaxNum : 1)) + "");
            upInfoLv.nextVal = "Lv." + MicrocosmModel.inst.GetFeelEvoMaxLvByStage(eFdata.stage + "");
            upInfos.Add(upInfoLv);
        }

        // Fixed-value rows do not depend on the snapshot: on both sides they add eFdata's
        // evolution bonus to the config value. Only keys in next.fixProp produce rows, and hidden
        // keys are skipped.
        if (elastFdata != null)
        {
            if (next.fixProp.Length != 0)
            {
                for (int i = 0; i < next.fixProp.Length; i++)
                {
                    var nextFix = next.fixProp[i];
                    var nextFixKey = nextFix[0];
                    var nextFixValStr = nextFix[1];
                    var next2Val = false;
                    // A key matched in the current config shows its base plus bonus on each side.
                    // Example: current 100, next 120, bonus 5 gives "+105" then "+125".
                    for (int j = 0; j < current.fixProp.Length; j++)
                    {
                        var currentFix = current.fixProp[j];
                        var currentFixKey = currentFix[0];
                        var currentFixValStr = currentFix[1];
                        if (nextFixKey.Equals(currentFixKey) && GameUtils.IsShowProp(currentFixKey))
                        {
                            float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, currentFixKey, false);
                            UpInfo propUpInfo = new UpInfo();
                            propUpInfo.propName = Lang.get(nextFixKey) + ":";
                            propUpInfo.currentVal = "+" + (Utils.StrToFloat(currentFixValStr) + addValue);
                            propUpInfo.nextVal = "+" + (Utils.StrToFloat(nextFixValStr) + addValue);
                            upInfos.Add(propUpInfo);
                            next2Val = true;
                            break;
                        }
                    }

                    // A key that is new at this stage shows the bare bonus before and the next
                    // value plus bonus after, e.g. "+5" then "+125".
                    if (!next2Val && GameUtils.IsShowProp(nextFixKey))
                    {
                        float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, nextFixKey, false);
                        UpInfo propUpInfo = new UpInfo();
                        propUpInfo.propName = Lang.get(nextFixKey) + ":";
                        propUpInfo.currentVal = "+" + addValue;
                        propUpInfo.nextVal = "+" + (Utils.StrToFloat(nextFixValStr) + addValue);
                        upInfos.Add(propUpInfo);
                    }
                }
            }

        }
        else
        {

            if (next.fixProp.Length != 0)
            {
                for (int i = 0; i < next.fixProp.Length; i++)
                {
                    var nextFix = next.fixProp[i];
                    var nextFixKey = nextFix[0];
                    var nextFixValStr = nextFix[1];
                    var next2Val = false;
                    for (int j = 0; j < current.fixProp.Length; j++)
                    {
                        var currentFix = current.fixProp[j];
                        var currentFixKey = currentFix[0];
                        var currentFixValStr = currentFix[1];
                        if (nextFixKey.Equals(currentFixKey) && GameUtils.IsShowProp(currentFixKey))
                        {
                            float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, currentFixKey, false);
                            UpInfo propUpInfo = new UpInfo();
                            propUpInfo.propName = Lang.get(nextFixKey) + ":";
                            propUpInfo.currentVal = "+" + (Utils.StrToFloat(currentFixValStr) + addValue);
                            propUpInfo.nextVal = "+" + (Utils.StrToFloat(nextFixValStr) + addValue);
                            upInfos.Add(propUpInfo);
                            next2Val = true;
                            break;
                        }
                    }

                    if (!next2Val && GameUtils.IsShowProp(nextFixKey))
                    {
                        float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, nextFixKey, false);
                        UpInfo propUpInfo = new UpInfo();
                        propUpInfo.propName = Lang.get(nextFixKey) + ":";
                        propUpInfo.currentVal = "+" + addValue;
                        propUpInfo.nextVal = "+" + (Utils.StrToFloat(nextFixValStr) + addValue);
                        upInfos.Add(propUpInfo);
                    }
                }
            }
        }

        // With lastData (the automatic path), the before side of each percent row uses the
        // snapshot's bonus and the after side uses eFdata's, so evolution gained during the run
        // shows in the change.
        if (lastData != null)
        {
            if (next.percentProp.Length != 0)
            {
                for (int i = 0; i < next.percentProp.Length; i++)
                {
                    var nextPer = next.percentProp[i];
                    var nextPerKey = nextPer[0];
                    var nextPerValStr = nextPer[1];
                    var next2Val = false;
                    for (int j = 0; j < current.percentProp.Length; j++)
                    {
                        var currentPer = current.percentProp[j];
                        var currentPerKey = currentPer[0];
                        var currentPerValStr = currentPer[1];
                        if (nextPerKey.Equals(currentPerKey) && GameUtils.IsShowProp(currentPerKey))
                        {
                            float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(lastData, currentPerKey, true);
                            // Example: current "10%" with snapshot bonus 0.01 gives 0.11; next
                            // "12%" with new bonus 0.02 gives 0.14. Both are rounded to 4 places
                            // and multiplied by 100 for the text.
                            var currentPercent = Utils.StrToFloat(currentPerValStr.Split('%')[0]) / 100 + addValue;
                            currentPercent = (float)Math.Round(currentPercent, 4);

                            addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, currentPerKey, true);
                            var nextPercent = Utils.StrToFloat(nextPerValStr.Split('%')[0]) / 100 + addValue;
                            nextPercent = (float)Math.Round(nextPercent, 4);

                            UpInfo propUpInfo = new UpInfo();
                            propUpInfo.propName = Lang.get(nextPerKey) + ":";
                            propUpInfo.currentVal = "+" + (currentPercent * 100) + "%";
                            propUpInfo.nextVal = "+" + (nextPercent * 100) + "%";
                            upInfos.Add(propUpInfo);

                            next2Val = true;
                            break;
                        }
                    }

                    if (!next2Val && GameUtils.IsShowProp(nextPerKey))
                    {
                        // A percent key that is new at this stage shows only the snapshot's bonus
                        // on the before side.
                        float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(lastData, nextPerKey, true);
                        var currentPercent = (float)Math.Round(addValue, 4);

                        addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, nextPerKey, true);
                        var nextPercent = Utils.StrToFloat(nextPerValStr.Split('%')[0]) / 100 + addValue;
                        nextPercent = (float)Math.Round(nextPercent, 4);

                        UpInfo propUpInfo = new UpInfo();
                        propUpInfo.propName = Lang.get(nextPerKey) + ":";
                        propUpInfo.currentVal = "+" + (currentPercent * 100) + "%";
                        propUpInfo.nextVal = "+" + (nextPercent * 100) + "%";
                        upInfos.Add(propUpInfo);
                    }
                }
            }
        }
        else
        {
            // Without lastData (the single-stage path), both sides use eFdata's bonus, so only the
            // config change between the two stages shows.
            if (next.percentProp.Length != 0)
            {
                for (int i = 0; i < next.percentProp.Length; i++)
                {
                    var nextPer = next.percentProp[i];
                    var nextPerKey = nextPer[0];
                    var nextPerValStr = nextPer[1];
                    var next2Val = false;
                    for (int j = 0; j < current.percentProp.Length; j++)
                    {
                        var currentPer = current.percentProp[j];
                        var currentPerKey = currentPer[0];
                        var currentPerValStr = currentPer[1];
                        if (nextPerKey.Equals(currentPerKey) && GameUtils.IsShowProp(currentPerKey))
                        {
                            float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, currentPerKey, true);
                            var currentPercent = Utils.StrToFloat(currentPerValStr.Split('%')[0]) / 100 + addValue;
                            currentPercent = (float)Math.Round(currentPercent, 4);
                            var nextPercent = Utils.StrToFloat(nextPerValStr.Split('%')[0]) / 100 + addValue;
                            nextPercent = (float)Math.Round(nextPercent, 4);

                            UpInfo propUpInfo = new UpInfo();
                            propUpInfo.propName = Lang.get(nextPerKey) + ":";
                            propUpInfo.currentVal = "+" + (currentPercent * 100) + "%";
                            propUpInfo.nextVal = "+" + (nextPercent * 100) + "%";
                            upInfos.Add(propUpInfo);

                            next2Val = true;
                            break;
                        }
                    }

                    if (!next2Val && GameUtils.IsShowProp(nextPerKey))
                    {
                        // A percent key that is new in next shows just the rounded bonus before,
                        // and the next value plus bonus after.
                        float addValue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, nextPerKey, true);
                        var currentPercent = (float)Math.Round(addValue, 4);
                        var nextPercent = Utils.StrToFloat(nextPerValStr.Split('%')[0]) / 100 + addValue;
                        nextPercent = (float)Math.Round(nextPercent, 4);

                        UpInfo propUpInfo = new UpInfo();
                        propUpInfo.propName = Lang.get(nextPerKey) + ":";
                        propUpInfo.currentVal = "+" + (currentPercent * 100) + "%";
                        propUpInfo.nextVal = "+" + (nextPercent * 100) + "%";
                        upInfos.Add(propUpInfo);
                    }
                }
            }
        }
        // Row order: stage, then the level cap if present, then fixed rows in next.fixProp order,
        // then percent rows in next.percentProp order.
        return upInfos;
    }
}
