/*
 * Shows the star-up panel for one FeelRegionData that belongs to a role, plus a success popup that
 * follows it. ShowUpStar stores the role id, the entry and the RoleData. LoadInfo then picks a
 * max-level layout or a current/next layout, fills the property text through the two GetAddProp
 * overloads, and lists the required items through LoadConsumes. UpStar checks level, gold and
 * items, takes a snapshot of the property rows with GetUpStarProps, and sends the outburst
 * request. On success it raises outburstLv, updates the models, redraws the panel and hands the
 * snapshot to UpStarSucessView, which builds one animated row per entry in coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// eSid, eRole and eFdata stay null until ShowUpStar runs, and most methods below read them.
/// </summary>
public class FeelRegionUpStarView : BaseViewWidgets
{
    Transform eCurrentFeel;
    Transform eNextFeel;

    //满级时的当前界灵位置
    Transform eMaxFeel;
    FUILabel eName;
    FUILabel eProp;
    FUILabel eNextProp;

    //满级时的当前界灵属性
    FUILabel eMaxProp;

    UIScrollView eScrollView;
    /// <summary>
    /// The scroll view's local position as laid out in the prefab, captured in Init so LoadConsumes
    /// can put the view back after earlier scrolling has moved it.
    /// </summary>
    Vector3 eScrollPos;
    UITable eTable;
    FUITexture eCostIcon;
    FUILabel eCost;

    FUIButton eUpStarBtn;

    FUIButton eLowerStarBtn;

    FUILabel eLowerStarTips;

    FUILabel eMaxTips;

    GameObject eFeelEvoGo;
    GameObject eConsumeGo;
    GameObject eCostGo;
    GameObject ePropGo;

    //未满级
    Transform eItem;

    /// <summary>
    /// Role identifier given to ShowUpStar; it is used to look up the RoleData and is sent with the
    /// outburst request.
    /// </summary>
    string eSid;
    RoleData eRole;
    /// <summary>
    /// The entry being upgraded; UpStar increments its outburstLv after a successful reply.
    /// </summary>
    FeelRegionData eFdata;

    //满级时的界灵对象
    FeelItem eCurrentFeelItem;

    //没有满级的当前界灵对象
    FeelItem eNextFeelItem;

    /// <summary>
    /// Caches child widgets by path and sets the starting visibility: the evolution block and max
    /// layout are hidden and the consume list is shown. LoadInfo later overrides these for each
    /// state.
    /// </summary>
    public override void Init()
    {
        base.Init();
        ePropGo = transform.Find("Content/prop").gameObject;
        eCostGo = transform.Find("Content/cost").gameObject;
        eFeelEvoGo = transform.Find("Content/feelEvo").gameObject;
        eConsumeGo = transform.Find("Content/consume").gameObject;


        eCurrentFeel = transform.Find("Content/feelEvo/current");
        eNextFeel = transform.Find("Content/feelEvo/next");
        eMaxFeel = transform.Find("Content/maxFeel");
        eMaxFeel.gameObject.SetActive(false);

        eFeelEvoGo.SetActive(false);
        eConsumeGo.SetActive(true);

        eName = find<FUILabel>(transform, "Content/name");
        eProp = find<FUILabel>(transform, "Content/prop/prop");

        eNextProp = find<FUILabel>(transform, "Content/prop/nextProp");
        eMaxProp = find<FUILabel>(transform, "Content/MaxProp");
        eScrollView = find<UIScrollView>(transform, "Content/consume/Scroll");
        eScrollPos = eScrollView.transform.localPosition;

        eTable = find<UITable>(transform, "Content/consume/Scroll/Table");

        eCostIcon = find<FUITexture>(transform, "Content/cost/coin");
        eCost = find<FUILabel>(transform, "Content/cost/val");

        eUpStarBtn = find<FUIButton>(transform, "Content/UpStar");
        eLowerStarBtn = find<FUIButton>(transform, "Content/LowerStar");
        eLowerStarTips = find<FUILabel>(transform, "Content/LowerStarTips");
        eMaxTips = find<FUILabel>(transform, "Content/MaxTips");
        eMaxTips.gameObject.SetActive(false);

        // Template that InitItems clones once per required consumable; it comes from the view's
        // transform dictionary, not from a path lookup.
        eItem = ViewInfo.TransfDic["Item"];
    }

    /// <summary>
    /// The gold listener reads eFdata, so it relies on ShowUpStar having run before any AddGlod
    /// event arrives.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        eUpStarBtn.OnClickCallback = UpStar;
        eLowerStarBtn.OnClickCallback = LowerStar;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.AddGlod, OnRefreshSkillGold, false, false);

        eLowerStarTips.text = Lang.get("MicroLowerStarTip");
    }

    /// <summary>
    /// Recolours the gold cost whenever gold changes, making the same two-way choice as
    /// RefreshInfo: the first tagged string when Gold covers needMoney at the outburstLv index, the
    /// second otherwise.
    /// </summary>
    void OnRefreshSkillGold(params object[] args)
    {
        int need = eFdata.baseData.needMoney[eFdata.outburstLv];
        string color = UserInfoModel.inst.Gold >= need ? string.Concat("[653F22]x", need, "[-]") : string.Concat("[DE3514]x", need, "[-]");
        eCost.setText(color);
    }

    /// <summary>
    /// The guards run in order and each one returns early. Being at max shows a tip. Too little
    /// gold for needMoney[nextIndex] opens the coin source path. A missing consume config stops
    /// with no feedback. A failed item check shows a tip. Only after all of them pass is the
    /// request sent.
    /// </summary>
    void UpStar(GameObject go)
    {
        if (MicrocosmModel.inst.CheckFeelOutburstMax(eFdata))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_409"));
            return;
        }
        int nextIndex = MicrocosmModel.inst.GetNextOutburstIndex(eFdata);
        if (UserInfoModel.inst.Gold < eFdata.baseData.needMoney[nextIndex])
        {
            GameUtils.ShowCoinGetPath(true);
            return;
        }

        // The consume config is chosen by the role's AddQualifications value, and the row inside
        // it by the next outburst index. LoadConsumes, GetAddProp and GetUpStarProps use the same
        // lookup, so the list shown and the list checked come from one config.
        string consumeId = eFdata.baseData.consume[eRole.AddQualifications];
        FeelRegionConsumeConfig consumecon = GameConfig.get<FeelRegionConsumeConfig>(consumeId);
        if (consumecon == null)
            return;

        string[][] consumes = consumecon.consume[nextIndex];
        bool isAllCounsume = MicrocosmModel.inst.CheckCounsume(consumes, null);
        if (!isAllCounsume)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError"));
            return;
        }

        // The snapshot is taken before the request because it reads outburstLv. Once the success
        // handler increments the level, the same call would describe the following step instead of
        // the one just performed.
        List<UpInfo> lis = GetUpStarProps(eFdata);
        // The reply is handled in a callback. nextIndex and consumes are captured by the lambda,
        // so the gold and items deducted on success are the ones checked above.
        GameNetBase.getNet<FeelRegionNet>().FeelRegionOutburst(eSid, eFdata.baseData.id, eFdata.baseData.index, (msg) =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                ErlType result = msg.getValue("msg");
                // State changes only when the command is r_ok and the msg value is the string ok;
                // any other reply changes nothing and shows nothing.
                if (result.getValueString().Equals("ok"))
                {
                    // The level is raised first, so the model calls that follow receive the
                    // updated eFdata. Items and gold are then deducted using the values captured
                    // before the request.
                    eFdata.outburstLv++;
                    MicrocosmModel.inst.OutburstRefresh(eSid, eFdata);
                    BagModel.inst.RevomeItemForCfg(consumes);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, eFdata.baseData.needMoney[nextIndex]);
                    MicrocosmModel.inst.UpdateFeelRegionFightData(eSid);
                    // Recomputes the role's Microcosm props; a positive ChangeFighting triggers
                    // the combat-power tip.
                    RoleData role = BagModel.inst.GetRoleDataBySid(eSid).OnUpdateProp(Def.ePropType.Microcosm);
                    if (role.ChangeFighting > 0)
                        GlobalEvent.dispatch(eEventName.FightTipsShow, role.ChangeFighting, new Vector3(20, 0));

                    GlobalEvent.dispatch(eEventName.FeelRegionRefresh);
                    // Redraws this panel for the new level before the success popup opens with the
                    // pre-upgrade snapshot.
                    RefreshUI();

                    GetWidgets<UpStarSucessView>("Microcosm/FeelRegion/UpView/UpStarSucessView", (view) =>
                     {
                         view.Show(eFdata, lis);
                     }, transform, false);
                }
            }
        });
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshUI()
    {
        // LowerStar hands this instance to the lower-star view, which can call back through this
        // method to redraw.
        LoadInfo();
    }

    /// <summary>
    /// 进入降星界面
    /// </summary>
    public void LowerStar(GameObject o)
    {
        // Opens the lower-star view as a child of this transform and passes it the role, the entry
        // and this panel.
        GetWidgets<FeelRegionLowerStarView>("Microcosm/FeelRegion/FeelRegionLowerStarView", (view) =>
        {
            view.InitDownStarView(eRole, eFdata, this);
        }, transform, false);
    }

    /// <summary>
    /// Entry point; it must run before any refresh because it sets eSid, eFdata and eRole. The
    /// coin-info call registers a context array whose first element depends on whether the parent
    /// is FeelRegionEvolutionView. InitItems builds the same array for item clicks.
    /// </summary>
    public void ShowUpStar(string sid, FeelRegionData fData)
    {
        eSid = sid;
        eFdata = fData;
        eRole = BagModel.inst.GetRoleDataBySid(eSid);
        LoadInfo();
        HeroRoleModel.inst.SetMRoleCoinInfo(-1, new object[] { (ParentView is FeelRegionEvolutionView) ? 1 : 3, eSid, eFdata });
    }
 
    /// <summary>
    /// Decides once whether the entry is at max and drives both the visible blocks and the FeelItem
    /// slots from that flag. Each slot reuses an existing FeelItem child, and the prefab is loaded
    /// and attached only when there is none, so repeated refreshes do not stack duplicates.
    /// </summary>
    void LoadInfo()
    {
        eName.setText(Lang.get("ScriptLang_402") + eFdata.baseData.name);

        eCostIcon.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money), null, true);

        bool isMax = MicrocosmModel.inst.CheckFeelOutburstMax(eFdata);
        eFeelEvoGo.SetActive(!isMax);
        eMaxFeel.gameObject.SetActive(isMax);

        if (isMax)
        {
            // In the max layout this field holds the item under eMaxFeel; in the other layout it
            // holds the item under eCurrentFeel.
            eCurrentFeelItem = eMaxFeel.GetComponentInChildren<FeelItem>();
            if (eCurrentFeelItem == null)
            {
                // The loader callback assigns the field when the resource arrives.
                Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
                {
                    eCurrentFeelItem = this.GetWidgets<FeelItem>(go.transform, eMaxFeel);
                });
            }
        }
        else
        {
            eCurrentFeelItem = eCurrentFeel.GetComponentInChildren<FeelItem>();
            if (eCurrentFeelItem == null)
            {
                Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
                {
                    eCurrentFeelItem = this.GetWidgets<FeelItem>(go.transform, eCurrentFeel);
                });
            }

            eNextFeelItem = eNextFeel.GetComponentInChildren<FeelItem>();
            if (eNextFeelItem == null)
            {
                Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
                {
                    eNextFeelItem = this.GetWidgets<FeelItem>(go.transform, eNextFeel);
                });
            }
        }

        // Both steps receive the same isMax, so the texts, buttons and consume list agree.
        RefreshInfo(isMax);
        LoadConsumes(isMax);
    }

    /// <summary>
    /// Shows one of two layouts. The max layout has a single prop text, the max tip and a greyed,
    /// disabled up-star button. The normal layout has the cost, the current and next props, two
    /// FeelItems and a lower-star button whose visibility depends on the level.
    /// </summary>
    void RefreshInfo(bool max)
    {
        ePropGo.SetActive(!max);
        eCostGo.SetActive(!max);
        eConsumeGo.SetActive(!max);

        eMaxProp.gameObject.SetActive(max);
        eMaxTips.gameObject.SetActive(max);

        if (max)
        {
            eLowerStarBtn.gameObject.SetActive(true);
            eLowerStarTips.gameObject.SetActive(true);
            // At max the current index is passed as both current and next, with isNext false, so
            // GetAddProp lists only the current values.
            int last = MicrocosmModel.inst.GetCurrentOutburstIndex(eFdata);
            eMaxProp.setText(GetAddProp(last, last, eFdata.baseData, false));

            eCurrentFeelItem.Load(new FeelItemInfo()
            {
                cfg = eFdata.baseData,
                lv = MicrocosmModel.inst.GetCurrentFeelEvoLv(eFdata).ToString(),
                star = eFdata.outburstLv,
                stage = eFdata.stage,
                size = 0.95f
            });

            SetBtnStateGray(eUpStarBtn, true);
        }
        else
        {
            // Same tagged-string choice as OnRefreshSkillGold, so the text is correct before any
            // gold event arrives.
            int need = eFdata.baseData.needMoney[eFdata.outburstLv];
            string color = UserInfoModel.inst.Gold >= need ? string.Concat("[653F22]x", need, "[-]") : string.Concat("[DE3514]x", need, "[-]");
            eCost.setText(color);

            int current = MicrocosmModel.inst.GetCurrentOutburstIndex(eFdata);
            int next = MicrocosmModel.inst.GetNextOutburstIndex(eFdata);
            // eProp gets the current-side text and eNextProp the next-side text. When init is
            // true, both come from the row at the current index: the current side shows that row's
            // names with +0 and the next side shows its values.
            eProp.setText(GetAddProp(current, next, eFdata.baseData, false, eFdata.outburstLv == 0));
            eNextProp.setText(GetAddProp(current, next, eFdata.baseData, true, eFdata.outburstLv == 0));

            string feelEvoLv = MicrocosmModel.inst.GetCurrentFeelEvoLv(eFdata).ToString();

            eCurrentFeelItem.Load(new FeelItemInfo()
            {
                cfg = eFdata.baseData,
                lv = feelEvoLv,
                star = eFdata.outburstLv,
                stage = eFdata.stage,
                size = 0.95f,
                 hideStage = eFdata.stage == 0
            });

            // The preview shows one more star than now, with the same evolution level and stage.
            eNextFeelItem.Load(new FeelItemInfo()
            {
                cfg = eFdata.baseData,
                lv = feelEvoLv,
                star = eFdata.outburstLv + 1,
                stage = eFdata.stage,
                size = 0.95f,
            });

            // At outburstLv 0 the lower-star button and its tip are hidden, and the up-star button
            // and cost block move to a single-button layout. Otherwise both buttons are placed
            // side by side with the tip above the lower-star button.
            if (eFdata.outburstLv == 0)
            {
                eLowerStarBtn.gameObject.SetActive(false);
                eLowerStarTips.gameObject.SetActive(false);
                eUpStarBtn.transform.localPosition = new Vector3(27, -238, 0);
                eCostGo.transform.localPosition = new Vector3(-81.53f, -182.0044f, 0);
            }
            else
            {
                eLowerStarTips.gameObject.SetActive(true);
                eUpStarBtn.gameObject.SetActive(true);
                eLowerStarBtn.gameObject.SetActive(true);
                eUpStarBtn.transform.localPosition = new Vector3(160, -238, 0);
                eLowerStarBtn.transform.localPosition = new Vector3(-139, -238, 0);
                eLowerStarTips.transform.localPosition = new Vector3(-139, -182, 0);
                eCostGo.transform.localPosition = new Vector3(50.62f, -182.0044f, 0);
            }

            SetBtnStateGray(eUpStarBtn, false);
        }
    }



    /// <summary>
    /// Greying sets both the sprite colour and the button's defaultColor, so the button's own
    /// default matches the sprite. It also disables the button component; passing false restores
    /// white and enables it.
    /// </summary>
    void SetBtnStateGray(FUIButton btn, bool isGray)
    {
        Color color = Color.white;
        if (isGray)
        {
            color = Color.black;
        }

        btn.GetComponent<UISprite>().color = color;
        btn.defaultColor = color;
        btn.enabled = !isGray;
    }

    /// <summary>
    /// Rebuilds the consumable list only when not at max. At max the old children stay, but
    /// RefreshInfo has already hidden the consume block.
    /// </summary>
    void LoadConsumes(bool max)
    {
        if (!max)
        {
            // Old items are destroyed, and the scroll view, its saved position and the panel
            // clipOffset are reset, so the new list starts from the prefab layout.
            Utils.clearChild(eTable.transform);
            eScrollView.ResetPosition();
            eScrollView.transform.localPosition = eScrollPos;
            eScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            int next = MicrocosmModel.inst.GetNextOutburstIndex(eFdata);
            string consumeId = eFdata.baseData.consume[eRole.AddQualifications];
            FeelRegionConsumeConfig consumecon = GameConfig.get<FeelRegionConsumeConfig>(consumeId);
            if (consumecon == null)
                return;
            // A null config returns after the table has been cleared, which leaves an empty list.
            InitItems(eTable, consumecon.consume[next], max);
        }

    }

    /// <summary>
    /// Spawns one CommonItem per entry in needs from the eItem template and loads it as a consume
    /// item. After loading, it replaces the item's button click with a handler that opens the
    /// composite and equipment view for that item and count. repositionNow is set once after the
    /// loop, so the table lays out all children together.
    /// </summary>
    void InitItems(UITable awardTable, string[][] needs, bool isMax)
    {
        for (int i = 0; i < needs.Length; i++)
        {
            CommonItem com = GetWidgets<CommonItem>(eItem, awardTable.transform);
            ItemUtils.LoadConsumeItem(com, needs[i],new GeneralCommonInfo(){C_IsClick = true,C_Scroll  =true,C_Size = 0.9f,C_Disable = isMax},
            (item, info) =>
            {
                // The click override applies only when the loaded info is a CommonItemInfo; other
                // info types get no override here.
                if (info is CommonItemInfo)
                {
                    CommonItemInfo itemInfo = info as CommonItemInfo;
                    FUIButton btn = item.GetComponentInChildren<FUIButton>();
                    btn.OnClickCallback = (go) =>
                    {
                        // The RoleConfig lookup uses the hero model's current role, not eRole, and
                        // the context array has the same shape as the one in ShowUpStar.
                        RoleConfig cfg = Config.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid);
                        HeroRoleModel.inst.SetMRoleEquipInfo(itemInfo.I_ItemCfg.id, itemInfo.I_Num, cfg, false, -1, new object[] { ParentView is FeelRegionEvolutionView ? 1 : 3, eSid, eFdata }, true);
                        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
                    };
                }
            });
        }

        awardTable.repositionNow = true;
    }

    /// <summary>
    /// 拿到界灵觉醒属性
    /// 退阶后当前星的属性-----这个当前星是配置的属性，玩家本星的属性
    /// 升阶后下一星的属性-----还是用的配置属性，玩家本星的属性
    ///是升阶的话isNext=true,使用配置属性是区分降阶
    /// init表示初始化第1阶，什么也没有累加属性
    /// </summary>
    string GetAddProp(int current, int next, FeelRegionConfig cfg, bool isNext, bool init = false)
    {
        // Formats the fixProp row and the percentProp row at the given indexes through the
        // string[][] overload. The percent part is appended on a new line when it is not empty.
        // With init, the current row is passed as null, which sends the overload into its
        // next-only branch.
        string totalProp = string.Empty;
        string percentProp = string.Empty;

        FeelRegionConsumeConfig consumecon = GameConfig.get<FeelRegionConsumeConfig>(cfg.consume[eRole.AddQualifications]);

        if (init)
        {
            if(consumecon.fixProp != null && consumecon.fixProp.Length > 0)
            totalProp = GetAddProp(null, consumecon.fixProp[current], isNext);
            if (consumecon.percentProp != null && consumecon.percentProp.Length > 0)
            percentProp = GetAddProp(null, consumecon.percentProp[current], isNext);
        }
        else
        {
            if(consumecon.fixProp != null && consumecon.fixProp.Length > 0)
            totalProp = GetAddProp(consumecon.fixProp[current], consumecon.fixProp[next], isNext);
            if(consumecon.percentProp != null && consumecon.percentProp.Length > 0)
            percentProp = GetAddProp(consumecon.percentProp[current], consumecon.percentProp[next], isNext);
        }
        // Example: a fix text of +120 and a percent text of +5% give two lines; an empty percent
        // text leaves the fix text unchanged.
        if (!string.IsNullOrEmpty(percentProp))
        {
            totalProp = totalProp + "\n" + percentProp;
        }
        return totalProp;
    }

    /// <summary>
    /// Formats one property from config rows shaped as [key, value] or [key, value, unit]. Only the
    /// first row of the leading array is used, because each loop breaks when i &gt; 0. isNext
    /// produces a bare +value; otherwise it produces a localized name plus the value, or plus 0
    /// when current is null.
    /// </summary>
    string GetAddProp(string[][] current, string[][] next, bool isNext)
    {
        string s = string.Empty;

        if (current != null && current.Length > 0)
        {
            for (int i = 0; i < current.Length; i++)
            {
                if (i > 0)
                {
                    break;
                }
                // Next-side text: the value comes from the next row whose key matches
                // current[i][0]. If no key matches, val stays 0 and the text is +0.
                if (isNext)
                {
                        float val = 0;
                        bool percent = false;
                        for (int j = 0; j < next.Length; j++)
                        {
                            if (current[i][0].Equals(next[j][0]))
                            {
                                // Two percent encodings are read. A value with a % sign, such as
                                // 12.5%, becomes 0.125 after dividing by 100 and rounding to 4
                                // places. A bare value with unit %, such as 500, is divided by
                                // 10000. Both are multiplied by 100 when printed and shown with a
                                // % suffix.
                                if (next[j][1].Contains("%"))
                                {
                                    percent = true;
                                    val = Utils.StrToFloat(next[j][1].Split('%')[0]) / 100;
                                    val = (float)Math.Round(val, 4);
                                }
                                else
                                {
                                    // A three-part row whose unit is not % leaves val at 0.
                                    if (next[j].Length >= 3)
                                    {
                                        string unit = next[j][2];
                                        if (unit.Equals("%"))
                                        {
                                            percent = true;
                                            val = Utils.StrToFloat(next[j][1]) / 10000;
                                            
                                        }
                                    }
                                    else
                                    {
                                        val = Utils.StrToFloat(next[j][1]);
                                    }
                                }
                        
                        break;
                            }
                        }

                        string pv = percent ? (val * 100 + "%") : val.ToString();
                        s = s + "+" + pv;
                }
                else 
                {
                    // Current-side text: a three-part row produces text only when IsShowProp is
                    // false, the unit is % and the key is one of four hurt keys, which share two
                    // merged labels. The raw value is divided by 100, so 500 prints as +5%. A
                    // two-part row prints the localized key and the raw value.
                    if (current[i].Length >= 3)
                    {
                        if(!GameUtils.IsShowProp(current[i][0]))
                        {
                            string unit = current[i][2];
                            if (unit.Equals("%"))
                            {
                                if(current[i][0].Equals("BePHurtAttackAdd") || current[i][0].Equals("BeMHurtAttackAdd"))
                                {
                                    s += Lang.get("BeHurtAttackAdd") + " +" + Utils.StrToFloat(current[i][1]) / 100 + "%";
                                }else if(current[i][0].Equals("PHurtAdd") || current[i][0].Equals("MHurtAdd"))
                                {
                                    s += Lang.get("HurtAdd") + " +" + Utils.StrToFloat(current[i][1]) / 100 + "%";
                                }
                            }
                        }
                    }
                    else
                    {
                        s = s + Lang.get(current[i][0]) + " +" + current[i][1];
                    }
                }
            }
        }
        else
        {
            // current is null in the init case. The same formatting is applied to next alone, and
            // the non-next side prints +0 or +0% in place of a value.
            if(next != null && next.Length>0)
            {
                    for (int i = 0; i < next.Length; i++)
                    {
                        if (i > 0)
                        {
                            break;
                        }
                        if (isNext)
                        {
                            float val = 0;
                            bool percent = false;

                          
                                if (next[i][1].Contains("%"))
                                {
                                    percent = true;
                                    val = Utils.StrToFloat(next[i][1].Split('%')[0]) / 100;
                                    val = (float)Math.Round(val, 4);
                                }
                                else
                                {
                                    if (next[i].Length >= 3)
                                    {
                                        string unit = next[i][2];
                                        if (unit.Equals("%"))
                                        {
                                            percent = true;
                                            val = Utils.StrToFloat(next[i][1]) / 10000;
                                        }
                                    }
                                    else
                                    {
                                        val = Utils.StrToFloat(next[i][1]);
                                    }
                                }

                            string pv = percent ? (val * 100 + "%") : val.ToString();
                            s = s + "+" + pv;
                        }
                        else
                        {
                            if (next[i].Length >= 3)
                            {
                                string unit = next[i][2];
                                if (unit.Equals("%"))
                                {
                                if (!GameUtils.IsShowProp(next[i][0]))
                                    {
                                        if (next[i][0].Equals("BePHurtAttackAdd") || next[i][0].Equals("BeMHurtAttackAdd"))
                                        {
                                            s += Lang.get("BeHurtAttackAdd") + " +0%";
                                        }
                                        else if (next[i][0].Equals("PHurtAdd") || next[i][0].Equals("MHurtAdd"))
                                        {
                                            s += Lang.get("HurtAdd") + " +0%";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                s = s + Lang.get(next[i][0]) + " +0";
                            }
                        }
                    }
            }
        }
        return s;
    }

    /// <summary>
    /// Builds the before/after rows for the success popup: a star row first, then at most one
    /// fixProp row, then one row per entry in the next percentProp row. It must be read before
    /// outburstLv is incremented, since the star count and the level-zero branches depend on it.
    /// </summary>
    List<UpInfo> GetUpStarProps(FeelRegionData feel)
    {
        //current大于0，当前阶数属性
        int current = MicrocosmModel.inst.GetCurrentOutburstIndex(feel);
        //next/0 下一阶数属性
        int next = MicrocosmModel.inst.GetNextOutburstIndex(feel);

        List<UpInfo> infos = new List<UpInfo>();

        UpInfo starInfo = new UpInfo();
        starInfo.isUpStar = true;
        starInfo.propName = Lang.get("starLv");
        // UpStarSucessView draws currentStar stars on the old side and one more on the new side.
        starInfo.currentStar = feel.outburstLv;

        infos.Add(starInfo);

        FeelRegionConsumeConfig consumecon = GameConfig.get<FeelRegionConsumeConfig>(feel.baseData.consume[eRole.AddQualifications]);

        if(consumecon.fixProp != null && consumecon.fixProp.Length > 0)
        {
            var nextsVal = consumecon.fixProp[next];
            //从1星到2星,阶段属性不变
            if (feel.outburstLv == 0)
            {
                // At level zero only the first next row is used, and it is shown against 0 or 0%.
                for (int i = 0; i < nextsVal.Length; i++)
                {
                    if (i > 0)
                    {
                        break;
                    }

                    var nv = nextsVal[i];
                    string no = nv[0];
                    string noVal = nv[1];

                    bool nextPercent = false;
                    if (nv.Length >= 3)
                    {
                        string s = nv[2];
                        if (s.Equals("%"))
                        {
                            nextPercent = true;
                        }
                    }
                    string name = string.Empty;

                    if (!GameUtils.IsShowProp(no))
                    {
                        if (no.Equals("BePHurtAttackAdd") || no.Equals("BeMHurtAttackAdd"))
                        {
                            name += Lang.get("BeHurtAttackAdd");
                        }
                        else if (no.Equals("PHurtAdd") || no.Equals("MHurtAdd"))
                        {
                            name += Lang.get("HurtAdd");
                        }
                    }
                    else
                    {
                        name = Lang.get(no);
                    }

                    // Example: a next row [K, 250, %] gives currentVal 0% and nextVal 2.5%; a row
                    // [K, 120] gives 0 and 120.
                    var info = new UpInfo() { propName = name, currentVal = nextPercent ? "0%" : "0", nextVal = nextPercent ? (Utils.StrToFloat(noVal) / 100 + "%") : noVal };
                    infos.Add(info);
                    break;
                }
            }
            else
            {
                // Otherwise the first next row is matched by key against the rows at the current
                // index. A match shows both values, divided by 100 and suffixed with % when the
                // current row's unit is %. With no match, 0 is set against the next value.
                var currentsVal = consumecon.fixProp[current];
                for (int i = 0; i < nextsVal.Length; i++)
                {
                    //因为升阶属性,是枚举属性，有不同枚举,跟1星到2星这种相同枚举的不一样,所以只保留一个
                    if (i > 0)
                    {
                        break;
                    }

                    var nv = nextsVal[i];
                    string no = nv[0];
                    string noVal = nv[1];
                    bool change = false;

                    for (int j = 0; j < currentsVal.Length; j++)
                    {
                        var cv = currentsVal[j];
                        string co = cv[0];
                        string coVal = cv[1];
                        if (no.Equals(co))
                        {
                            bool curPercent = false;

                            if (cv.Length >= 3)
                            {
                                string s = cv[2];
                                if (s.Equals("%"))
                                {
                                    curPercent = true;
                                }
                            }

                            string name = string.Empty;

                            if (!GameUtils.IsShowProp(co))
                            {
                                if (co.Equals("BePHurtAttackAdd") || co.Equals("BeMHurtAttackAdd"))
                                {
                                    name += Lang.get("BeHurtAttackAdd");
                                }
                                else if (co.Equals("PHurtAdd") || co.Equals("MHurtAdd"))
                                {
                                    name += Lang.get("HurtAdd");
                                }
                            }
                            else
                            {
                                name = Lang.get(co);
                            }
                            var info = new UpInfo() { propName = name, currentVal = curPercent ? (Utils.StrToFloat(coVal)/100 + "%"):coVal, nextVal = curPercent ? (Utils.StrToFloat(noVal)/100 + "%"):noVal };
                            infos.Add(info);
                            change = true;
                            break;
                        }
                    }

                    if (!change)
                    {
                        bool curPercent = false;
                        if (nv.Length >= 3)
                        {
                            string unit = nv[2];
                            if (unit.Equals("%"))
                            {
                                curPercent = true;
                            }
                        }
                        // This fallback applies Lang.get to the raw key, without the merged hurt
                        // labels used above.
                        var info = new UpInfo() { propName = Lang.get(no), currentVal = curPercent ? "0%" : "0", nextVal = curPercent ? ((Utils.StrToFloat(noVal) / 100) + "%") : noVal};
                        infos.Add(info);
                    }

                    break;
                }
            }
        }
    

        // Percent rows are not limited to the first entry, and their values pass through as
        // written. The current side is 0% at level zero or when the key is absent from the current
        // row.
        if(consumecon.percentProp != null && consumecon.percentProp.Length > 0)
        {
            var nextsVal = consumecon.percentProp[next];
            //从1星到2星,阶段属性不变
            if (feel.outburstLv == 0)
            {
                for (int i = 0; i < nextsVal.Length; i++)
                {
                    var nv = nextsVal[i];
                    string no = nv[0];
                    string noVal = nv[1];

                    var info = new UpInfo() { propName = Lang.get(no), currentVal ="0%" , nextVal = noVal };
                    infos.Add(info);

                }
            }
            else
            {
                var currentsVal = consumecon.percentProp[current];

                for (int i = 0; i < nextsVal.Length; i++)
                {
                    var nv = nextsVal[i];
                    string no = nv[0];
                    string noVal = nv[1];

                    bool change = false;

                    for (int j = 0; j < currentsVal.Length; j++)
                    {
                        var cv = currentsVal[j];
                        string co = cv[0];
                        string coVal = cv[1];
                        if (no.Equals(co))
                        {
                            var info = new UpInfo() { propName = Lang.get(no), currentVal = coVal, nextVal = noVal };
                            infos.Add(info);
                            change = true;
                            break;
                        }
                    }

                    if (!change)
                    {
                        var info = new UpInfo() { propName = Lang.get(no), currentVal = "0%", nextVal = noVal };
                        infos.Add(info);
                    }

                }
            }
        }


        return infos;
    }
}

/// <summary>
/// Popup that lists the star change and property changes after a successful upgrade; Show relies on
/// Init having cached uGrid and uItem.
/// </summary>
public class UpStarSucessView : BaseViewWidgets
{
    Transform uFeel;
    FUITexture uTitle;
    UIGrid uGrid;
    FUIButton uOk;
    Transform uItem;

    public override void Init()
    {
        base.Init();
        uFeel = transform.Find("Content/feel");
        uTitle = find<FUITexture>(transform, "Content/EvolutionOK/Effect/Gongxihuode/Gongxihuode/GameObject/plane");
        uGrid = find<UIGrid>(transform, "Content/Scroll/Grid");
        uOk = find<FUIButton>(transform, "Content/Btn");
        // Row template cloned into uGrid once per UpInfo.
        uItem = ViewInfo.TransfDic["propItem"];
        uTitle.load("TittleIcon/clothUpStarSucess");
    }

    protected override void Start()
    {
        base.Start();
        uOk.OnClickCallback = (go) => Close();
    }

    /// <summary>
    /// Loads a FeelItem for the new level with the star animation flag, then starts one coroutine
    /// per info. Star rows and property rows use different halves of the same row template.
    /// </summary>
    public void Show(FeelRegionData feel, List<UpInfo> infos)
    {
        GetWidgets<FeelItem>("Microcosm/FeelRegion/FeelItem", (view) =>
        {
           view.Load(new FeelItemInfo()
           {
                stage = feel.stage,
                star = feel.outburstLv,
                cfg = feel.baseData,
               openStarAnim = true
           });
        }, uFeel, false);

        if (infos != null && infos.Count > 0)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                if (infos[i].isUpStar)
                    StartCoroutine(WaitAddStarItem(infos[i]));
                else
                    StartCoroutine(WaitAddItem(infos[i]));
            }
        }
    }


    /// <summary>
    /// Waits a frame, clones the template and keeps its Animator off while the star icons are built
    /// and the grid repositions. The Animator is enabled after 0.1 seconds. The old table gets
    /// currentStar stars and the new table currentStar + 1, so a snapshot at 2 stars shows 2 then
    /// 3.
    /// </summary>
    IEnumerator WaitAddStarItem(UpInfo info)
    {
        yield return 1;
        GameObject item = NGUITools.AddChild(uGrid.gameObject, uItem.gameObject);
        Animator anim = item.GetComponent<Animator>();
        anim.enabled = false;

        Transform labelChild = item.transform.Find("Label");
        labelChild.gameObject.SetActive(false);

        Transform listChild = item.transform.Find("list");

        Transform starPrefab = listChild.Find("star");
        // The star child serves as the prefab for the icons and is itself hidden; each clone is
        // activated.
        starPrefab.gameObject.SetActive(false);

        FUILabel current = find<FUILabel>(listChild, "Label1");
        current.setText(info.propName + "：");

        UITable oldTable = find<UITable>(listChild, "Label1/Table");

        for (int i = 0; i < info.currentStar; i++)
        {
            GameObject inst = NGUITools.AddChild(oldTable.gameObject, starPrefab.gameObject);
            inst.SetActive(true);
        }
        oldTable.repositionNow = true;


        UITable crrentTable = find<UITable>(listChild, "Table");
        for (int i = 0; i < info.currentStar + 1; i++)
        {
            GameObject inst = NGUITools.AddChild(crrentTable.gameObject, starPrefab.gameObject);
            inst.SetActive(true);
        }

        crrentTable.repositionNow = true;

        uGrid.repositionNow = true;
        yield return new WaitForSeconds(0.1f);

        // The list half is activated only after the layout wait.
        listChild.gameObject.SetActive(true);
        anim.enabled = true;
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Property row: shows the label half with the current and next values prefixed by +, hides the
    /// list half, repositions the grid, and enables the Animator one frame later.
    /// </summary>
    IEnumerator WaitAddItem(UpInfo info)
    {
        yield return 1;
        GameObject item = NGUITools.AddChild(uGrid.gameObject, uItem.gameObject);
        Animator anim = item.GetComponent<Animator>();

        Transform labelChild = item.transform.Find("Label");
        labelChild.gameObject.SetActive(true);

        Transform listChild = item.transform.Find("list");
        listChild.gameObject.SetActive(false);

        FUILabel current = find<FUILabel>(labelChild, "Label1");
        FUILabel next = find<FUILabel>(labelChild, "Label2");
        FUILabel currentVal = find<FUILabel>(labelChild, "Label1/val");
        current.setText(info.propName + "：");
        currentVal.setText("+" + info.currentVal);
        next.setText("+" + info.nextVal);

        uGrid.repositionNow = true;
        yield return 1;
        anim.enabled = true;
        yield return new WaitForSeconds(1.0f);
    }
    
}
