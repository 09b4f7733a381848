/*
 * Shows the army trial buff track and lets the player buy buff points. Awake caches the shared
 * trial model and reads every buff config entry into buffList. Start then takes maxBuff from the
 * last entry, places one thumb per entry along the progress bar, and builds one purchase row per
 * cost config entry. Each row's buy button checks the cap, the remaining purchases and whether the
 * player can pay before SendBuyBuff asks the server. The server's reply updates the model's buff
 * value and purchase counts and refreshes the row, the label and the bar. Pressing a thumb moves
 * the shared tip panel under it and toggles it through LoadBuff.
 */
using System;
using System.Collections.Generic;
using Lorbebex;
using UnityEngine;
using static Def;

public class ArmyTrialBuffView : BaseViewWidgets {
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_CostItem;
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_ThumbItem;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIProgress UI_BuffVal;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_CurrentVal;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/Scroll View/")]
    public UITable UI_Table;
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_BuffTipView;
    [ViewComponentBind(ParentPath = "Content/BuffTipView/")]
    public FUILabel UI_tittle;
    [ViewComponentBind(ParentPath = "Content/BuffTipView/")]
    public FUILabel UI_tips;
    /// <summary>
    /// Buff entries in the order the config dictionary yields them; Start treats the last one as
    /// the end of the track.
    /// </summary>
    List<ArmyTrialBuffCfg> buffList = new List<ArmyTrialBuffCfg>();
    ArmyTrialModel model;
    /// <summary>
    /// Pixel width of the progress bar widget, read in Start; thumb x positions are scaled to it.
    /// </summary>
    float width;
    /// <summary>
    /// Progress of the last buff entry. Thumb positions divide by it, and the buy button refuses
    /// once the model's buff value reaches it. It stays 0 when there is no buff config.
    /// </summary>
    float maxBuff;
    /// <summary>
    /// Threshold of the entry whose range, from the previous entry's progress up to but not
    /// including its own, holds the current buff value. It keeps its old value when the buff value
    /// is at or past the last threshold.
    /// </summary>
    int nextBuffVal;
    protected override void Awake() {
        base.Awake();
        model = ArmyTrialModel.Inst;
        // Awake runs before Start, so buffList is filled before Start reads its count.
        SetBuffs();
        UI_Close.OnClickCallback = CloseUI;
    }
    void SetBuffs() {
        buffList.Clear();
        // Progress of the previous entry, 0 before the first, which gives each entry its lower
        // bound.
        int tempDoabled = 0;
        var cfg = Config.getConfig<ArmyTrialBuffCfg>();
        foreach (ConfigData item1 in cfg.Values) {
            var item = (ArmyTrialBuffCfg)item1;
            buffList.Add(item);
            // Example: thresholds 10, 20 and 30 with a buff value of 15 skip the first entry (15
            // is not below 10) and match the second (10 <= 15 < 20), so nextBuffVal becomes 20.
            if (model.BuffVal >= tempDoabled && model.BuffVal < item.progress) {
                nextBuffVal = item.progress;
            }
            tempDoabled = item.progress;
        }
    }
    protected override void Start() {
        base.Start();
        UI_CurrentVal.text = Lang.get("ChiefsCome_BuffTip3", model.BuffVal);
        width = UI_BuffVal.GetComponent<UIWidget>().width;
        // The last entry sets the end of the track, so both branches read buffList[Count - 1].
        // With no entries Start returns here and builds no thumbs, no cost rows and no bar values.
        if (buffList.Count > 1) maxBuff = buffList[buffList.Count - 1].progress;
        else if (buffList.Count == 1) maxBuff = buffList[0].progress; else return;
        for (int i = 0; i < buffList.Count; i++) {
            // Thumbs are children of the bar, so their local x is measured along it; SetBuff needs
            // maxBuff and width to be set already.
            var item = NGUITools.AddChild(UI_BuffVal.gameObject, UI_ThumbItem.gameObject);
            SetBuff(item.transform, buffList[i]);
        }
        UI_BuffVal.SetMaxValue(maxBuff);
        UI_BuffVal.SetValue(ArmyTrialModel.Inst.BuffVal);
        // One purchase row per cost config entry; the table lays them out once all are added.
        var costs = Config.getConfig<ArmyTrialBuffCostConfig>();
        foreach (ConfigData item1 in costs.Values) {
            var item = NGUITools.AddChild(UI_Table.gameObject, UI_CostItem.gameObject);
            var cfg = (ArmyTrialBuffCostConfig)item1;
            SetCost(item.transform, cfg);
        }
        UI_Table.Reposition();

    }
    void SetBuff(Transform go, ArmyTrialBuffCfg cfg) {
        go.gameObject.SetActive(true);
        Vector3 localPos = go.transform.localPosition;
        // Example: progress 50, maxBuff 200 and width 400 give x = 50 / 200 * 400 = 100. Because
        // maxBuff is a float, the division is not truncated.
        go.transform.localPosition = new Vector3(cfg.progress / maxBuff * width, localPos.y, 0); ;
        FUITexture texture = go.Find("Texture").GetComponent<FUITexture>();
        texture.load(cfg.icon);
        // The single tip panel is reparented to whichever icon is pressed and placed 100 units
        // above it; on release LoadBuff is called with show false and hides it.
        texture.GetComponent<FUIButton>().onPressCallBack = (GameObject arg, bool show) => {
            UI_BuffTipView.transform.parent = arg.transform;
            UI_BuffTipView.transform.localPosition = new Vector3(0, 100);
            LoadBuff(cfg, show);
        };
        go.Find("val").GetComponent<FUILabel>().text = cfg.progress.ToString();
    }
    /// <summary>
    /// Sends the purchase for the row whose numeric id is typeid; every local change happens inside
    /// the reply callback, not before the request.
    /// </summary>
    void SendBuyBuff(ArmyTrialBuffCostConfig cfg, Transform go, int typeid, AwardData award) {
        GameNetBase.getNet<ArmyTrialNet>().FightAddBuy(typeid,
            (arr) => {
                // The reply carries the new total buff value, which replaces the model's value
                // rather than being added to it locally.
                ArmyTrialModel.Inst.BuffVal = arr;
                ItemUtils.ConsumeAward(award);
                // Counts one more purchase. The Times label then shows maxcount minus purchases,
                // so 5 allowed and 2 bought shows 3 of 5.
                model.BuyBuffList[cfg.id] += 1;
                var lab = go.Find("Times").GetComponent<FUILabel>();
                lab.text = Lang.get("ScriptLang_491_two", cfg.maxcount - model.BuyBuffList[cfg.id], cfg.maxcount);
                UI_CurrentVal.text = Lang.get("ChiefsCome_BuffTip3", ArmyTrialModel.Inst.BuffVal);
                UI_BuffVal.SetValue(ArmyTrialModel.Inst.BuffVal);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ChiefsCome_BuffTip2", cfg.buffval));
                // Recolours the price with the same red-when-short rule LoadGoodSprice uses,
                // because ConsumeAward has just lowered the player's stock.
                var val = this.find<FUILabel>(go, "cost/val");
                switch (award.mGoodsType) {
                    case GoodsResType.rmb:
                        val.color = UserInfoModel.inst.RMB < award.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                        break;
                    case GoodsResType.money:
                        val.color = UserInfoModel.inst.Gold < award.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                        break;
                    case GoodsResType.item:
                        ItemData itemdata = BagModel.inst.GetItemBySid(award.mItemData.sid);
                        bool sufficient = false;
                        if (itemdata != null) {

                            sufficient = award.mItemData.count <= itemdata.count;
                        }
                        val.color = sufficient ? UnityEngine.Color.white : UnityEngine.Color.red;
                        break;
                    case GoodsResType.starSoul:
                        val.color = UserInfoModel.inst.StarSoul < award.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                        break;
                    default:
                        break;
                }
            }
       );
    }

    void SetCost(Transform go, ArmyTrialBuffCostConfig cfg) {
        go.gameObject.SetActive(true);
        go.Find("ProgressVal").GetComponent<FUILabel>().text = Lang.get("ChiefsCome_BuffTip2", cfg.buffval);
        var lab = go.Find("Times").GetComponent<FUILabel>();
        lab.text = Lang.get("ScriptLang_491_two", cfg.maxcount - model.BuyBuffList[cfg.id], cfg.maxcount);
        var award = ItemUtils.Convert(cfg.price);
        go.Find("BuyBtn").GetComponent<FUIButton>().OnClickCallback = (GameObject arg) => {
            // The checks run in order: buff track full, no purchases left, then cost. The first
            // failure shows a message and stops.
            if (model.BuffVal >= maxBuff) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips31"), Vector3.zero);
                return;
            }
            if (!(cfg.maxcount - model.BuyBuffList[cfg.id] > 0)) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ChiefsCome_BuffTip4"), Vector3.zero);
                return;
            }
            // The config id doubles as the request's type id; int.Parse throws if the id is not a
            // plain integer.
            int buyTimes = int.Parse(cfg.id);
            switch (award.mGoodsType) {
                case GoodsResType.rmb:
                    if (award.mCount > UserInfoModel.inst.RMB) {
                        var messageInfo = new MessageBoxInfo();
                        messageInfo.btns = Lang.get("cancelOrSure");
                        messageInfo.content = Lang.get("RMBNotEnough");
                        // Button type 1 opens the recharge screen; any other choice just closes
                        // the box.
                        messageInfo.callback = (type, arg1) => {
                            if (type == 1) ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                        };

                        GlobalEvent.dispatch(eEventName.MessageBoxShow, messageInfo);
                        return;
                    }
                    break;
                case GoodsResType.money:
                    if (award.mCount > UserInfoModel.inst.Gold) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"), Vector3.zero);
                        return;
                    }
                    break;
                case GoodsResType.item:
                    ItemData itemdata = BagModel.inst.GetItemBySid(award.mItemData.sid);
                    bool sufficient = false;
                    if (itemdata != null) {
                        sufficient = award.mItemData.count <= itemdata.count;
                    }
                    if (!sufficient) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_not_enough"));
                        return;
                    }
                    break;
                case GoodsResType.starSoul:
                    if (award.mCount > UserInfoModel.inst.StarSoul) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_412"));
                        return;
                    }
                    break;
                // Price types not listed here are not checked and go straight to the request.
                default:
                    break;
            }
            SendBuyBuff(cfg, go, buyTimes, award);
        };
        LoadGoodSprice(go, cfg, award);
    }
    /// <summary>
    /// 加载价格道具
    /// </summary>
    void LoadGoodSprice(Transform item, ArmyTrialBuffCostConfig goodsCfg, AwardData award) {


        if (goodsCfg == null)
            return;
        var val = this.find<FUILabel>(item, "cost/val");
        var icon = this.find<FUITexture>(item, "cost/icon");
        // The price count is shown in red when the player holds less than it and in white
        // otherwise; an item price counts as short when the bag has none of that item.
        switch (award.mGoodsType) {
            case GoodsResType.rmb:
                icon.load("ItemIcon/4");
                val.color = UserInfoModel.inst.RMB < award.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                val.setText(award.mCount.ToString());
                break;
            case GoodsResType.money:
                icon.load("ItemIcon/3");
                val.color = UserInfoModel.inst.Gold < award.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                val.setText(award.mCount.ToString());
                break;
            case GoodsResType.starSoul:
                icon.load("ItemIcon/8");
                val.color = UserInfoModel.inst.StarSoul < award.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                val.setText(award.mCount.ToString());
                break;
            case GoodsResType.item:
                // Item prices take their icon from the item config, while the currency cases use
                // fixed icon paths.
                ItemConfig itemConfig = Config.get<ItemConfig>(award.mItemData.sid);
                icon.load(itemConfig.icon);
                ItemData itemdata = BagModel.inst.GetItemBySid(award.mItemData.sid);
                val.setText(award.mItemData.count.ToString());
                bool sufficient = false;
                if (itemdata != null) {

                    sufficient = award.mItemData.count <= itemdata.count;
                }
                val.color = sufficient ? UnityEngine.Color.white : UnityEngine.Color.red;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called with show true when a buff icon is pressed and false when it is released.
    /// </summary>
    public void LoadBuff(ArmyTrialBuffCfg buff, bool show) {
        if (show) {
            UI_BuffTipView.SetActive(true);
            UI_tittle.setText(buff.name);
            UI_tips.setText(buff.desc);
        } else
            UI_BuffTipView.SetActive(false);
    }
    void CloseUI(GameObject arg0) {
        Close();
    }
}
