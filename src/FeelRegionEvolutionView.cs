/*
 * Drives the evolution panel for one feel region of one role. LoadEvo stores the role sid and
 * region data, then builds the header (name, level, property preview, experience bar) and one row
 * per configured evolution item. Clicking a row spends one of that item, and the evolution button
 * spends the set of items the model picks for a one-key evolution. Both paths send their request
 * through SendServerEvo, which on an ok reply updates local experience, gold, bag and role props,
 * then redraws or opens the evolution-max view. The one-key stage button runs a chain of checks
 * and opens an auto up-stage view; its callback, UpAuto, applies the stage change and shows a
 * success view. eSid and eFdata are read by nearly every method, so LoadEvo must run before any
 * click or gold event is handled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


    public class FeelRegionEvolutionView : BaseViewWidgets
    {
        private Transform eFeel;

        private FUILabel eName;

        private FUILabel eLv;

        private FUILabel eProp;

        private FUILabel eNextProp;

        private FUIProgress eExp;

        private FUILabel eExpLabel;

        /// <summary>
        /// Hidden row template found under "Item". LoadConsumeItem clones it once per evolution
        /// item, so the template itself never shows.
        /// </summary>
        private Transform eAddExpItem;

        private FUIButton eOneKeyEvoBtn;

        private UIScrollView eScrollView;

        /// <summary>
        /// Scroll view local position captured in Init. LoadConsumeItem restores it after clearing
        /// the rows, so a rebuilt list starts at its original offset.
        /// </summary>
        private Vector3 eScrollPos;

        private UITable eTable;

        private FUILabel eMaxTips;

        private FUILabel eMaxLv;

        private FUILabel eMaxStage;
        private FUILabel eMaxProp;

        private FUILabel eTotalCost;
        private GameObject eCost;

        private GameObject ePropGo;

        /// <summary>
        /// Template taken from ViewInfo.TransfDic and passed to GetWidgets to build the CommonItem
        /// icon inside each row.
        /// </summary>
        private Transform eItem;

        /// <summary>
        /// Role sid. It is the first field of every request param and the key for bag, model and
        /// role updates.
        /// </summary>
        private string eSid;

        private RoleData eRole;

        /// <summary>
        /// Region data shown and sent. SendServerEvo changes its experience in place, and UpAuto
        /// replaces it with the post-stage data.
        /// </summary>
        private FeelRegionData eFdata;

        /// <summary>
        /// Assigned only inside the asynchronous LoadInfo callback. RefreshInfo calls Load on it,
        /// so it needs that callback to have run.
        /// </summary>
        private FeelItem eFeelItem;
        /// <summary>
        /// Copy of the region data taken just before UpAuto swaps in new data. GetUpStageProps
        /// reads it for the pre-stage percent bonuses.
        /// </summary>
        private FeelRegionData eFdataLast;
        /// <summary>
        /// Table holding both one-key buttons. It is repositioned after their visibility changes so
        /// the visible buttons close up.
        /// </summary>
        private UITable _table;
        private FUIButton _oneKeyBtn;

        /// <summary>
        /// Resolves every widget by a fixed child path and hides the max-state labels, the cost
        /// block and the row template until RefreshInfo or LoadAutoCost decides to show them. For
        /// paths read through transform.Find, a missing child makes the chained .gameObject call
        /// throw.
        /// </summary>
        public override void Init()
        {
			base.Init();
            eAddExpItem = transform.Find("Item");
            eAddExpItem.gameObject.SetActive(false);
            ePropGo = transform.Find("Content/prop").gameObject;
            eFeel = transform.Find("Content/feel");
            eName = find<FUILabel>(transform, "Content/name");
            eLv = find<FUILabel>(transform, "Content/lv");
            eProp = find<FUILabel>(transform, "Content/prop/prop");
            eNextProp = find<FUILabel>(transform, "Content/prop/nextProp");
            eMaxProp = find<FUILabel>(transform, "Content/MaxProp");
            eMaxProp.gameObject.SetActive(false);
            eExp = find<FUIProgress>(transform, "Content/exp");
            eExpLabel = find<FUILabel>(transform, "Content/exp/Label");
            eScrollView = find<UIScrollView>(transform, "Content/Scroll");
            // Cached once here and reused on every list rebuild.
            eScrollPos = eScrollView.transform.localPosition;
            eTable = find<UITable>(transform, "Content/Scroll/Table");
            eMaxTips = find<FUILabel>(transform, "Content/MaxTips");
            eMaxLv = find<FUILabel>(transform, "Content/MaxLv");
            eMaxStage = find<FUILabel>(transform, "Content/MaxStage");
            eTotalCost = find<FUILabel>(transform, "Content/totalCost/val");
            eCost = transform.Find("Content/totalCost").gameObject;
            eCost.gameObject.SetActive(false);
            eMaxTips.gameObject.SetActive(false);
            eMaxLv.gameObject.SetActive(false);
            eMaxStage.gameObject.SetActive(false);
            eItem = ViewInfo.TransfDic["Item"];
            _table = find<UITable>(transform, "Content/Table");
            // Both buttons live under the button table, not directly under this transform, so the
            // lookup starts from _table.
            _oneKeyBtn = find<FUIButton>(_table.transform, "onekey");
            eOneKeyEvoBtn = find<FUIButton>(_table.transform, "evolution");
        }

        /// <summary>
        /// Wires the two buttons and listens for gold changes for as long as the view listens. The
        /// button callbacks read eFdata, which LoadEvo sets.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _oneKeyBtn.OnClickCallback = OnClickOneKeyUp;
            eOneKeyEvoBtn.OnClickCallback = OneKeyEvo;
            AddEventListenerTarget(GlobalEvent.inst, eEventName.AddGlod, OnRefreshSkillGold);
        }

        /// <summary>
        /// Costs in each row and in the total are colored by comparing against current gold, so any
        /// gold change rebuilds the whole row list and recomputes the one-key total.
        /// </summary>
        private void OnRefreshSkillGold(params object[] args)
        {
            LoadConsumeItem();
            LoadAutoCost();
        }

        /// <summary>
        /// 一键进化
        /// 1.点击进化按钮
        /// 2.判断当前是否满足进化条件 ：已进化阶级 进化等级 当前经验是否可通过（满级额外经验）进化【return】
        /// 3判断点击进化金币使用过程中是否满足使用 （假如金币不足 出现某些道具满足进化条件 切不予道具一起使用提升情况）
        /// 4执行进化操作
        /// </summary>
        /// <param name="go"></param>
        private void OneKeyEvo(GameObject go)
        {
            //1 是否元素进化上限
            if (MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_400"));
                return;
            }

            //剩余可提升经验可一键升级
            int money = 0;
            int exp = 0;
            // The model returns the items it chose for one-key evolution and, through the out
            // parameters, the gold they cost and the experience they give. A null or empty result
            // means nothing usable, so a tip is shown and no request is sent.
            Dictionary<string, ItemData> oneKeyEvoItems = MicrocosmModel.inst.GetOneKeyEvoItems(eFdata, out money, out exp);
            if (oneKeyEvoItems == null || oneKeyEvoItems.Count <= 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_401"));
                return;
            }

            // Gold is compared with the total for all chosen items at once. If it falls short, the
            // coin source path opens and nothing is sent, even when a subset would be affordable.
            if (money > UserInfoModel.inst.Gold)
            {
                GameUtils.ShowCoinGetPath(true);
                return;
            }

            // tempSid ends up as the sid of the last entry enumerated, and that single sid is
            // passed to the request; the full item list travels in param.
            string tempSid = string.Empty;
            string param = string.Empty;
            foreach (var itemDatae in oneKeyEvoItems)
            {
                tempSid = itemDatae.Value.sid;
                if (!string.IsNullOrEmpty(param))
                    param += ",";
                // Each item adds a group of four comma-separated fields (role sid, region config
                // id, item sid, count), and groups are joined by commas. Two items give a string
                // like "r1,7,a,3,r1,7,b,2".
                param += eSid + "," + eFdata.baseData.id +
                         "," + itemDatae.Value.sid +
                         "," + itemDatae.Value.count;
            }

            // The consumes dictionary is passed so that, on success, each chosen item is removed
            // in its full count. The single-item argument stays null.
            SendServerEvo(tempSid, param, exp,
                money,
                oneKeyEvoItems, null);
        }


        /// <summary>
        /// Entry point that must run before the view is used. It fixes the role sid and region data
        /// that the other methods read, resolves the role from the bag, starts the asynchronous
        /// header load and builds the item rows right away.
        /// </summary>
        public void LoadEvo(string sid, FeelRegionData fData)
        {
            eSid = sid;
            eFdata = fData;
            // OnClickOneKeyUp treats a null role as not meeting the next stage's level
            // requirement.
            eRole = BagModel.inst.GetRoleDataBySid(eSid);
            LoadInfo();
            LoadConsumeItem();
            GuideDoSomething();
        }

        private void GuideDoSomething()
        {
           GuideModel.inst.OnModulesLoadComplete(GuideEnum.FeelRegionEvo);
        }

        private void LoadInfo()
        {
            // The FeelItem prefab loads asynchronously. eFeelItem, the name label and the first
            // RefreshInfo happen only inside this callback, so the header can appear after the
            // item rows.
            Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", delegate(GameObject go, CacheInfoData info)
                {
                    eFeelItem = GetWidgets<FeelItem>(go.transform, eFeel);
                    eFeelItem.Load(eRole, eFdata, false);
					eName.setText (Lang.get ("ScriptLang_402") + eFdata.baseData.name);
                    RefreshInfo();
                });
        }

        private void LoadAutoCost()
        {
            // Total cost is shown only while the region is below its final max evolution level.
            // The experience returned through the out parameter is ignored here; only the gold
            // total is used.
            if (!MicrocosmModel.inst.CheckFeelEvoFinalMaxLv(eFdata))
            {
                eCost.SetActive(true);
                int money = 0;
                int exp = 0;
                MicrocosmModel.inst.GetOneKeyEvoItems(eFdata, out money, out exp);
                // The first color tag is used when current gold covers the total and the second
                // when it does not. The text is "x" followed by the amount, wrapped in the tag.
                string color = UserInfoModel.inst.Gold >= money
                    ? "[653F22]x" + money + "[-]"
                    : "[DE3514]x" + money + "[-]";
                eTotalCost.setText(color);
            }
            else
            {
                eCost.SetActive(false);
            }
        }

        /// <summary>
        /// Redraws cost, feel item, level text, property preview and experience bar. The local exp
        /// stays -1 to mark the maxed state, and that single value picks between the progress
        /// layout and the max layout and also drives the one-key button.
        /// </summary>
        private void RefreshInfo()
        {
            LoadAutoCost();
            eFeelItem.Load(eRole, eFdata, false);
            // Once shown here, the max-stage label is not hidden again by this method; only Init
            // hides it.
            if (MicrocosmModel.inst.CheckFeelStageFinalMaxByStage(eFdata.stage, eFdata))
            {
                eMaxStage.gameObject.SetActive(true);
            }

            // Below the final max level, the level text's denominator is the current stage's cap;
            // at the final max level it is the final cap.
            if (!MicrocosmModel.inst.CheckFeelEvoFinalMaxLv(eFdata))
                eLv.setText(Lang.get("ScriptLang_403") + MicrocosmModel.inst.GetCurrentFeelEvoLv(eFdata) + "/Lv." +
                            MicrocosmModel.inst.GetFeelEvoMaxLvByStage(eFdata));
            else
                eLv.setText(Lang.get("ScriptLang_403") + MicrocosmModel.inst.GetCurrentFeelEvoLv(eFdata) + "/Lv." +
                            MicrocosmModel.inst.GetFeelEvoFinalMaxLv(eFdata));

            FeelRegionEvolutionConfig current = MicrocosmModel.inst.GetCurrentFeelEvoCfg(eFdata);
            int exp = -1;
            int currTotalExp = 0;
            // With no experience, the bar starts at zero against the current config's full
            // needExp. Once evolutionExp reaches current.needExp, exp stays -1 and the max layout
            // is used. Otherwise exp is the progress within the level: evolutionExp 150 with a
            // previous total of 100 gives exp 50.
            if (eFdata.evolutionExp <= 0)
            {
                exp = 0;
            }
            else
            {
                if (eFdata.evolutionExp >= current.needExp)
                {
                }
                else
                {
                    currTotalExp = MicrocosmModel.inst.GetCurrentLvCfgTotalExp(eFdata, current.lv);
                    exp = eFdata.evolutionExp - currTotalExp;
                }
            }

            if (exp >= 0)
            {
                FeelRegionEvolutionConfig next = MicrocosmModel.inst.GetNextFeelEvoCfg(current, eFdata);
                eProp.setText(GetAddProp(current, next, false));
                eNextProp.setText(GetAddProp(current, next, true));
                // Bar max is the experience span of the current level. With needExp 300 and
                // currTotalExp 100, the example above reads 50/200. When evolutionExp is 0,
                // currTotalExp stays 0 and the bar shows 0/needExp.
                eExp.SetMaxValue(current.needExp - currTotalExp);
			    eExp.SetValue(exp);
                eExpLabel.setText(eExp.Value + "/" + eExp.MaxValue);
            }
            else
            {
                eLv.setText(eLv.text);
                // Max layout: shows the max labels, hides the evolution button and the
                // current/next property pair, and shows the current config's properties alone.
                eMaxProp.gameObject.SetActive(true);
                eMaxTips.gameObject.SetActive(true);
                eMaxLv.gameObject.SetActive(true);
                eOneKeyEvoBtn.gameObject.SetActive(false);
                eMaxProp.setText(GetAddProp(current, current, false));
                ePropGo.SetActive(false);


                // A 1/1 bar fills it completely, and the numeric text is replaced by a localized
                // label.
                eExp.SetMaxValue(1);
                eExp.SetValue(1);
                eExpLabel.setText(Lang.get("roleExpFull"));
            }


            // Passes -1 in the maxed state, which hides the one-key button.
            SetOneKeyBtnActive(exp);
        }

        /// <summary>
        /// 加载道具表格
        /// </summary>
        private void LoadConsumeItem()
        {
            // Without configured evolution items, this logs an error and returns before clearing,
            // so any rows already built stay as they were.
            if (eFdata.baseData.evolutionItems == null ||
                eFdata.baseData.evolutionItems.Length == 0)
            {
                Log.error("固定消耗道具未配置");
                return;
            }

            // The max check is made once and applied to every row's disable overlay and click
            // binding.
            bool isMax = MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata);
            // Old rows are cleared before the scroll is reset. The cached position and a zero clip
            // offset then return the panel to its starting view, so a shorter list is not left
            // scrolled out of sight.
            Utils.clearChild(eTable.transform);
            eScrollView.ResetPosition();
            eScrollView.transform.localPosition = eScrollPos;
            eScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            for (int i = 0; i < eFdata.baseData.evolutionItems.Length; i++)
            {
                // Clones of the inactive template must be activated explicitly. The table is
                // repositioned once after all rows are added.
                GameObject go = NGUITools.AddChild(eTable.gameObject, eAddExpItem.gameObject);
                go.SetActive(true);
                LoadAddExpItem(go.transform, eFdata.baseData.evolutionItems[i], isMax);
            }

            eTable.repositionNow = true;
        }

        /// <summary>
        /// 加载道具
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sid"></param>
        private void LoadAddExpItem(Transform item, string sid, bool isMax)
        {
            // The row's GameObject name carries the item sid. FeelEvoSigle reads it back from the
            // clicked object to know what to consume.
            item.name = sid;
            ItemData itemData = BagModel.inst.GetItemBySid(sid);
            int count = 0;
            ItemConfig baseData = null;
            // An item absent from the bag counts as 0, and its config comes from GameConfig
            // instead of the bag entry.
            if (itemData == null)
                baseData = GameConfig.get<ItemConfig>(sid);
            else
            {
                count = itemData.count;
                baseData = itemData.baseData;
            }

            Transform itemPos = item.transform.Find("counsume");
            FUILabel exp = this.find<FUILabel>(item.transform, "exp");
            FUITexture coinTex = this.find<FUITexture>(item.transform, "cost/coin");
            FUILabel valLab = this.find<FUILabel>(item.transform, "cost/val");
            coinTex.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money), null);
            exp.setText(Lang.get("ScriptLang_404") + baseData.exp);
            // Each row's cost is its own needCoin compared with current gold, using the same two
            // color tags as the total cost.
            string color = UserInfoModel.inst.Gold >= baseData.needCoin
                ? "[653F22]" + baseData.needCoin + "[-]"
                : "[DE3514]" + baseData.needCoin + "[-]";
            valLab.setText(color);
            CommonItem commonItem = GetWidgets<CommonItem>(eItem, itemPos);
            // The owned count is shown as text. The icon is grayed and not clickable when the
            // count is zero or less.
            commonItem.InitCommonItem(CommonItemType.ITEM,
                new CommonItemInfo() { I_Percent_Num = count.ToString(), I_ItemCfg = baseData, C_IsGray = count <= 0,  C_IsClick = count > 0});
          
            // Passes -1 and an array holding 0, the role sid and the region data, the same array
            // shape ClickEvolutionNeedIconHandle passes to SetMRoleEquipInfo.
            HeroRoleModel.inst.SetMRoleCoinInfo(-1,new object[]{0, eSid, eFdata });
            FUIButton btn = item.GetComponent<FUIButton>();
            // The disable overlay follows the max state, and the path button shows only when none
            // of the item is owned.
            item.Find("disable").gameObject.SetActive(isMax);
            item.Find("PathBtn").gameObject.SetActive(count <= 0);
            // At max this method binds no click handler to the row.
            if (!isMax)
            {
                //单消耗
                btn.OnClickCallback = FeelEvoSigle;
            }
        }

        /// <summary>
        /// Opens the composite/equipment view for an item the player lacks. The role config comes
        /// from the model's current role sid, the count passed is 1, and the same array shape as in
        /// LoadAddExpItem follows.
        /// </summary>
        private void ClickEvolutionNeedIconHandle(string itemSid)
        {
            RoleConfig roleCfg = Config.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid);
            HeroRoleModel.inst.SetMRoleEquipInfo(itemSid, 1, roleCfg,false,-1,new object[]{0, eSid, eFdata});
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
        }


        /// <summary>
        /// 进化 新增物品
        /// </summary>
        private void FeelEvoSigle(GameObject item)
        {
            // Same evolution-max gate as the one-key button: a tip is shown and nothing is sent.
            if (MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_400"));
                return;
            }

            // The sid comes from the row name set in LoadAddExpItem.
            string sid = item.name;
            Debug.Log("消耗-----------" + sid);
            ItemData itemData = BagModel.inst.GetItemBySid(sid);
            // A missing or empty item opens its source view instead of sending a request.
            if (itemData == null || itemData.count <= 0)
            {
                ClickEvolutionNeedIconHandle(sid);
                return;
            }

            // Only this item's needCoin is compared with gold; if short, the coin source path
            // opens.
            if ((itemData.baseData.needCoin) > UserInfoModel.inst.Gold)
            {
                GameUtils.ShowCoinGetPath(true);
                return;
            }

            // One group of four fields with count fixed at "1", the same layout as each group
            // built in OneKeyEvo.
            string param = eSid + "," + eFdata.baseData.id +
                           "," + sid +
                           "," + "1";
            // Passes the item's experience and gold cost for the local update, and the ItemData as
            // the single consume, so success removes exactly one.
            SendServerEvo(sid, param, itemData.baseData.exp, itemData.baseData.needCoin, null, itemData);
        }

        private void SendServerEvo(string sid, string param, int addExp,
            int costMoney, Dictionary<string, ItemData> consumes, ItemData consume)
        {
            GameNetBase.getNet<FeelRegionNet>().EvolutionFeelRegion(sid, param,
                delegate(ErlKVMessage msg)
                {
                    // Only an "r_ok" command whose "msg" value is the string "ok" changes
                    // anything; any other reply leaves local data and the UI unchanged.
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        ErlType erlType = msg.getValue("msg");
                        if (erlType.getValueString().Equals("ok"))
                        {
                            //更新本地
                            eFdata.evolutionExp += addExp;
                            // EvoRefresh receives eFdata after the experience increment above.
                            // Gold is then reduced locally by costMoney instead of being re-read.
                            MicrocosmModel.inst.EvoRefresh(eSid, eFdata);
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, costMoney);
                           MicrocosmModel.inst.UpdateFeelRegionFightData(eSid);
                            // OnUpdateProp returns the role whose ChangeFighting is read; only a
                            // positive change shows the fight tip.
                            RoleData roleData =
                                BagModel.inst.GetRoleDataBySid(eSid).OnUpdateProp(Def.ePropType.Microcosm);
                            if (roleData.ChangeFighting > 0)
                                GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting,
                                    new Vector3(20, 0));
                            GlobalEvent.dispatch(eEventName.FeelRegionRefresh);
                          
                            // The one-key path removes each chosen item in its full count, and the
                            // single path removes one of its item. Each call sets only one of the
                            // two arguments.
                            if (consumes != null)
                            {
                                foreach (var consumeItem in consumes)
                                {
                                    BagModel.inst.RemoveItem(consumeItem.Key, consumeItem.Value.count);
                                }
                            }

                            if (consume != null)
                            {
                                BagModel.inst.RemoveItem(consume.sid, 1);
                            }

                            // Reaching evolution max while the stage is not yet at its top opens
                            // the max success view, whose callback dispatches the up-stage event.
                            // Otherwise the header and rows are redrawn in place with the new
                            // experience.
                            if (MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata) &&
                                !MicrocosmModel.inst.CheckFeelUpStageMax(eFdata))
                            {
                                GetWidgets<EvoMaxSucessView>("Microcosm/FeelRegion/UpView/EvoMaxSucessView",
                                    delegate(EvoMaxSucessView view)
                                    {
                                        view.Load(ShowUpStage);
                                    }, transform);
                            }
                            else
                            {
                                RefreshInfo();
                                LoadConsumeItem();
                            }
                        }
                    }
                });
        }

        private void ShowUpStage()
        {
            GlobalEvent.dispatch(eEventName.FeelRegionUpStage);
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        private string GetAddProp(FeelRegionEvolutionConfig current, FeelRegionEvolutionConfig next, bool isNext)
        {
            // Fixed properties come first and percent properties after. A newline is inserted only
            // when both parts are non-empty, so one empty part adds no blank line.
            string str = GetAddProp(current.fixProp, next.fixProp, isNext, false);
            string str2 = GetAddProp(current.percentProp, next.percentProp, isNext, true);
            if (!string.IsNullOrEmpty(str2))
            {
                if (string.IsNullOrEmpty(str))
                    str += str2;
                else
                    str += "\n" + str2;
            }

            return str;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        private string GetAddProp(string[][] current, string[][] next, bool isNext, bool Percent)
        {
            string str = string.Empty;
            // When current has entries, rows follow current's keys. The isNext form looks up the
            // same key in next and shows only "+value"; the current form prefixes the localized
            // property name.
            if (current != null && current.Length > 0)
            {
                for (int i = 0; i < current.Length; i++)
                {
                    if (!GameUtils.IsShowProp(current[i][0]))
                        continue;
                    // Keyed on lines already written, so hidden props leave no blank line.
                    if (str.Length > 0)
                        str += "\n";
                    if (isNext)
                    {
                        float value = 0;
                        // If next lacks the key, value stays 0 and the row reads "+0".
                        for (int j = 0; j < next.Length; j++)
                        {
                            if (current[i][0].Equals(next[j][0]))
                            {
                                float upPropValue =
                                    (float)MicrocosmModel.inst.GetFeelUpStageProp(eFdata, next[j][0], Percent);
                                if (Percent)
                                {
                                    // A percent string like "5%" becomes 0.05; adding a stage
                                    // bonus of 0.02 gives 0.07, scaling gives 7, and rounding to
                                    // four decimals of the percentage yields "+7%".
                                    value = Utils.StrToFloat(next[j][1].Split('%')[0]) / 100f;
                                    value += upPropValue;
                                    value = value * 100;
                                    value = (float) Math.Round(value, 4);
                                }
                                else
                                {
                                    // Fixed values are the raw config number plus the stage bonus
                                    // for that key.
                                    value = Utils.StrToFloat(next[j][1]);
                                    value += upPropValue;
                                }

                                break;
                            }
                        }

                        string str2 = Percent ? value.ToString() + "%" : value.ToString();
                        str += "+" + str2;
                    }
                    else
                    {
                        // Same calculation as the isNext branch, applied to current's own value
                        // and key.
                        float upPropValue =
                            (float)MicrocosmModel.inst.GetFeelUpStageProp(eFdata, current[i][0], Percent);
                        float value = 0;
                        if (Percent)
                        {
                            value = Utils.StrToFloat(current[i][1].Split('%')[0]) / 100f;
                            value += upPropValue;
                            value = value * 100;
                            value = (float) Math.Round(value, 4);
                        }
                        else
                        {
                            value = Utils.StrToFloat(current[i][1]);
                            value += upPropValue;
                        }


                        string str2 = Percent ? value.ToString() + "%" : value.ToString();
                        str += Lang.get(current[i][0]) + " +" + str2;
                    }

                }
            }
            else
            {
                // When current has no entries, rows follow next's keys instead.
                if (next != null && next.Length > 0)
                {
                    for (int i = 0; i < next.Length; i++)
                    {
                        if (!GameUtils.IsShowProp(next[i][0]))
                            continue;
                        if (str.Length > 0)
                            str += "\n";
                        if (isNext)
                        {
                            float value = 0;
                            float upPropValue =
                                (float)MicrocosmModel.inst.GetFeelUpStageProp(eFdata, next[i][0], Percent);
                            if (Percent)
                            {
                                // Here the fraction is rounded to four decimals before the string
                                // multiplies it by 100, so the precision kept is two decimals of
                                // the percentage.
                                value = Utils.StrToFloat(next[i][1].Split('%')[0]) / 100f;
                                value += upPropValue;
                                value = (float) Math.Round(value, 4);
                            }
                            else
                            {
                                value = Utils.StrToFloat(next[i][1]);
                                value += upPropValue;
                            }

                            string str2 = Percent ? value * 100 + "%" : value.ToString();
                            str += "+" + str2;
                        }
                        else
                        {
                            // Without a current config entry, the current form shows only the
                            // stage bonus for the key, not next's config value.
                            float upPropValue =
                                (float)MicrocosmModel.inst.GetFeelUpStageProp(eFdata, next[i][0], Percent);
                            float cureValue = 0;
                            if (Percent)
                                cureValue = (float) Math.Round(upPropValue, 4);
                            else
                                cureValue = upPropValue;
                            string str2 = Percent ? cureValue * 100 + "%" : cureValue.ToString();
                            str += Lang.get(next[i][0]) + " +" + str2;
                        }

                    }
                }
            }

            return str;
        }


        #region 优化四 最大一键进化

        /// <summary>
        /// Runs its gates in order (evolution max, usable one-key items, their gold, stage cap,
        /// role level, stage gold, stage items, model check). Each failure shows a tip or the coin
        /// path and returns before anything is opened.
        /// </summary>
        private void OnClickOneKeyUp(GameObject go)
        {
            //1 是否元素进化上限
            if (MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_400"));
                return;
            }

            //剩余可提升经验可一键升级
            int money = 0;
            int exp = 0;
            // The same one-key selection as OneKeyEvo. Here it only gates the flow and is not
            // sent.
            Dictionary<string, ItemData> oneKeyEvoItems = MicrocosmModel.inst.GetOneKeyEvoItems(eFdata, out money, out exp);
            if (oneKeyEvoItems == null || oneKeyEvoItems.Count <= 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_401"));
                return;
            }

            if (money > UserInfoModel.inst.Gold)
            {
                GameUtils.ShowCoinGetPath(true);
                return;
            }

            //阶级是否满级
            bool isMax = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);
            // At the top stage a tip is shown and nothing further is checked.
            if (isMax)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_405"));
                return;
            }

            // The next stage config supplies the required role level, which is shown in the tip
            // when the role falls short.
            FeelRegionUpStageConfig nextUpStage = MicrocosmModel.inst.GetNextUpStageCfg(eFdata);
            //是否满足下一阶级升级等级
            if (eRole == null || eRole.Lv < nextUpStage.roleLv)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("ScriptLang_406") + nextUpStage.roleLv + Lang.get("BoxOfLevel"));
                return;
            }

            //是否有足够金币提升阶级 是否有足够物品用于提升阶级
            FeelRegionUpStageConfig cUp = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);
            // The stage's needMoney is compared with current gold separately from the one-key
            // total checked above; the two amounts are not added.
            if (UserInfoModel.inst.Gold < cUp.needMoney)
            {
                GameUtils.ShowCoinGetPath(true);
                return;
            }

            // Checks the current stage config's needItems against the bag.
            if (!MicrocosmModel.inst.CheckCounsume(cUp.needItems, null))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("risesStarPropError"));
                return;
            }

            // When the model allows the one-key stage run, the auto up-stage view opens under the
            // parent view's "Content/Content", with UpAuto as its completion callback.
            if (MicrocosmModel.inst.CheckOneKeyStageMax(eSid, eFdata))
            {
                GetWidgets<FeelRegionAutoUpStageView>("Microcosm/FeelRegion/FeelRegionAutoUpStageView",
                    delegate(FeelRegionAutoUpStageView view)
                    {
                        view.SetIntitData(eSid, eFdata, UpAuto);
                    },
                    ParentView.transform.transform.Find("Content/Content"));
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    Lang.get("FeelCannotUpMax"));
            }
        }


        /// <summary>
        /// 设置一键按钮显示
        /// </summary>
        /// <param name="exp">大于等于0表示没有到达等级上限</param>
        private void SetOneKeyBtnActive(int exp)
        {
            // The flag is per user id in PlayerPrefs. A missing key reads as an empty string and
            // hides the button; otherwise it shows only while exp is 0 or more, meaning not maxed.
            string key = "feelOneKey_" + UserInfoModel.inst.Uid;
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(key)))
                _oneKeyBtn.gameObject.SetActive(false);
            else
                _oneKeyBtn.gameObject.SetActive(exp>=0);
          // Visibility changed, so the table repositions to close the gap.
          _table.repositionNow = true;
        }

        /// <summary>
        /// Applies a finished auto up-stage: it takes the new region data, the gold spent and the
        /// items consumed from the auto view, updates the bag, gold, model and role props, then
        /// shows the success view.
        /// </summary>
        private void UpAuto(FeelRegionData nextdata, int money, Dictionary<string, ItemData> propdata)
        {
            // Both stage configs must be read here: current from the old eFdata, before it is
            // replaced below, and next from nextdata.
            FeelRegionUpStageConfig current = MicrocosmModel.inst.GetCurrentUpStageCfg(eFdata);
            FeelRegionUpStageConfig next = MicrocosmModel.inst.GetCurrentUpStageCfg(nextdata);
            foreach (var item in propdata.Values)
            {
                BagModel.inst.RemoveItem(item.sid, item.count);
            }

            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, money);
            // Number of stages gained, for example 2 when moving from stage 3 to 5.
            int upStage = nextdata.stage - eFdata.stage;
            // The copy must be taken before eFdata is replaced, because GetUpStageProps reads it
            // for the pre-stage percent bonuses.
            eFdataLast = eFdata.CloneFeel();
            eFdata = nextdata;
            MicrocosmModel.inst.UpStageRefresh(eSid, nextdata);
            MicrocosmModel.inst.UpdateFeelRegionFightData(eSid);
            RoleData roleData =
                BagModel.inst.GetRoleDataBySid(eSid).OnUpdateProp(Def.ePropType.Microcosm);
            if (roleData.ChangeFighting > 0)
                GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting,
                    new Vector3(20, 0));
            GlobalEvent.dispatch(eEventName.FeelRegionRefresh);
            GetWidgets<UpSatgeSucessView>("Microcosm/FeelRegion/UpView/UpStageSucessView",
                delegate(UpSatgeSucessView view)
                {
                    // When the success view closes, reaching evolution max below the top stage
                    // sends the up-stage event; otherwise LoadEvo reloads the panel with the new
                    // data.
                    view.Show(eFdata, GetUpStageProps(current, next, upStage, eFdataLast), delegate()
                    {
                        //检测是否满等级 打开进化界面
                        bool isMax = MicrocosmModel.inst.CheckFeelUpStageMax(eFdata);
                        if (MicrocosmModel.inst.CheckFeelCanEvoMax(eFdata) && !isMax)
                        {
                            GlobalEvent.dispatch(eEventName.FeelRegionUpStage);
                        }
                        else
                        {
                            LoadEvo(eSid, eFdata);
                        }
                    }, upStage);
                }, transform);
        }


        /// <summary>
        /// Builds the before/after rows for the success view: stage, level cap unless at the final
        /// stage, then fixed and percent properties from the new stage config. The before values
        /// are derived from the stage count gained and the previous data.
        /// </summary>
        private List<UpInfo> GetUpStageProps(FeelRegionUpStageConfig current, FeelRegionUpStageConfig next, int autoMaxNum,
            FeelRegionData lastData)
        {
            List<UpInfo> list = new List<UpInfo>();
            //频数
            UpInfo info = new UpInfo();
            info.propName = Lang.get("ScriptLang_407");
            // Previous stage: with stage 5 and autoMaxNum 2 this gives 3, and with autoMaxNum 0 it
            // gives 4.
            int s = autoMaxNum > 0 ? eFdata.stage - autoMaxNum : eFdata.stage - 1;
            info.currentVal = FeelItem.GetFeelStageAddValue2Color(s, false);
            info.nextVal = FeelItem.GetFeelStageAddValue2Color(eFdata.stage, false);
            info.initWhiteColor = true;
            list.Add(info);
            //等级
            if (!MicrocosmModel.inst.CheckFeelStageFinalMaxByStage(eFdata.stage, eFdata))
            {
                UpInfo levelUp = new UpInfo();
                levelUp.propName = Lang.get("ScriptLang_408");
                levelUp.currentVal = "Lv." + MicrocosmModel.inst.GetFeelEvoMaxLvByStage(s.ToString());
                levelUp.nextVal = "Lv." + MicrocosmModel.inst.GetFeelEvoMaxLvByStage(eFdata.stage.ToString());
                list.Add(levelUp);
            }


            //固定属性
            if (next.fixProp.Length != 0)
            {
                // Fixed properties iterate over next's keys. For a key also in current, both sides
                // add eFdata's evolution bonus, so only the config values differ between them.
                for (int i = 0; i < next.fixProp.Length; i++)
                {
                    string[] dats = next.fixProp[i];
                    string key = dats[0];
                    string value = dats[1];
                    bool isExist = false;
                    for (int j = 0; j < current.fixProp.Length; j++)
                    {
                        string[] datt = current.fixProp[j];
                        string key2 = datt[0];
                        string value2 = datt[1];
                        // A shared key must also be visible. A hidden shared key falls through to
                        // the check below, which skips it too.
                        if (key.Equals(key2) && GameUtils.IsShowProp(key2))
                        {
                            float upStageVlaue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, key2, false);
                            UpInfo u = new UpInfo();
                            u.propName = Lang.get(key) + ":";
                            u.currentVal = "+" + (Utils.StrToFloat(value2) + upStageVlaue);
                            u.nextVal = "+" + (Utils.StrToFloat(value) + upStageVlaue);
                            list.Add(u);
                            isExist = true;
                            break;
                        }
                    }

                    // A key new at this stage shows the bonus alone as its current value.
                    if (!isExist && GameUtils.IsShowProp(key))
                    {
                        float upStageVlaue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, key, false);
                        UpInfo u = new UpInfo();
                        u.propName = Lang.get(key) + ":";
                        u.currentVal = "+" + upStageVlaue;
                        u.nextVal = "+" + (Utils.StrToFloat(value) + upStageVlaue);
                        list.Add(u);
                    }
                }
            }

            //百分比属性
            if (next.percentProp.Length != 0)
            {
                // Percent properties use lastData's bonus for the current side and eFdata's for
                // the next side. "4%" with 0.01 gives "+5%", and "6%" with 0.02 gives "+8%".
                for (int i = 0; i < next.percentProp.Length; i++)
                {
                    string[] dats = next.percentProp[i];
                    string key = dats[0];
                    string value = dats[1];
                    bool isExist = false;
                    for (int j = 0; j < current.percentProp.Length; j++)
                    {
                        string[] datt = current.percentProp[j];
                        string key2 = datt[0];
                        string value2 = datt[1];
                        if (key.Equals(key2) && GameUtils.IsShowProp(key2))
                        {
                            float upStageVlaue = (float)MicrocosmModel.inst.GetFeelEvoProp(lastData, key2, true);
                            float current2 = (Utils.StrToFloat(value2.Split('%')[0]) / 100f) + upStageVlaue;
                            current2 = (float) Math.Round(current2, 4);
                            upStageVlaue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, key2, true);
                            float next2 = (Utils.StrToFloat(value.Split('%')[0]) / 100f) + upStageVlaue;
                            next2 = (float) Math.Round(next2, 4);
                            UpInfo u = new UpInfo();
                            u.propName = Lang.get(key2) + ":";
                            u.currentVal = "+" + (current2 * 100f) + "%";
                            u.nextVal = "+" + (next2 * 100f) + "%";
                            list.Add(u);
                            isExist = true;
                            break;
                        }
                    }

                    // A new percent key shows only the previous bonus as its current value,
                    // rounded to four decimals of the fraction.
                    if (!isExist && GameUtils.IsShowProp(key))
                    {
                        float upStageVlaue = (float)MicrocosmModel.inst.GetFeelEvoProp(lastData, key, true);
                        float current2 = (float) Math.Round(upStageVlaue, 4);
                        upStageVlaue = (float)MicrocosmModel.inst.GetFeelEvoProp(eFdata, key, true);
                        float next2 = (Utils.StrToFloat(value.Split('%')[0]) / 100f) + upStageVlaue;
                        next2 = (float) Math.Round(next2, 4);
                        UpInfo u = new UpInfo();
                        u.propName = Lang.get(key) + ":";
                        u.currentVal = "+" + (current2 * 100f) + "%";
                        u.nextVal = "+" + (next2 * 100f) + "%";
                        list.Add(u);
                    }
                }
            }

            // The stage row always comes first, followed by the optional level row and then the
            // properties in next's order.
            return list;
        }
        #endregion
    }
