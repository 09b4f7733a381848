/*
 * Shows a growth-fund activity and a linked welfare activity as two tabs sharing one scroll grid,
 * and buys the fund or claims rewards through FoundationNet. Init caches child nodes, OnShow fills
 * the player's level and VIP, and Load stores both activities, fetches the purchase count and
 * hooks the tabs. Picking a tab clears the grid and rebuilds its rows, and server replies update
 * the models and then refresh buttons or rebuild rows. fData is set when fund rows are built and
 * is then read by Buy, the claim buttons and every welfare row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 新手成长基金 view
/// </summary>
public class FoundationView : BaseViewWidgets
{
    private FUILabel desc;
    private Transform vip;

    /// <summary>
    /// buyCount shows the VIP requirement when the player is below it; buyCount_1 and mHadBuyCount
    /// show the server's purchase count.
    /// </summary>
    private FUILabel buyCount, buyCount_1;
    private FUILabel mBuyCountTip;
    private FUIButton buy;
    private FUILabel buyTip;
    private FUILabel lv;
    private UIScrollView scroll;
    private Vector3 ScrollViewPos;
    private UIGrid table;
    /// <summary>
    /// Textures loaded by path in Init and Load; bg and the two title textures load once per Init,
    /// heroIcon once per Load.
    /// </summary>
    private FUITexture bg, heroIcon, Title, titleBg;
    private FUILabel tip;
    private UIToggle FoundationTab;
    private UIToggle WelfareTab;
    private GameObject FoundationRed;
    private GameObject WelfareRed;
    private GameObject VIP;
    private GameObject LV;
    /// <summary>
    /// Row template, hidden in Init and cloned into the grid once per fund item or welfare entry.
    /// </summary>
    private GameObject Item;
    /// <summary>
    /// Panel shown in place of the VIP purchase block once the fund is bought.
    /// </summary>
    private GameObject mHadBuy;
    private FUILabel mHadBuyCount;

    /// <summary>
    /// Template for the award icons inside each row, taken from the root view's transform
    /// dictionary rather than from this view's children.
    /// </summary>
    private Transform mAwardItem;

    /// <summary>
    /// The fund activity; its obj holds the FoundationData whose items become the fund rows.
    /// </summary>
    private ActivityData activity;
    /// <summary>
    /// The welfare activity tied to the fund; its obj holds a List&lt;WelfareData&gt; and its
    /// rewards depend on the total purchase count.
    /// </summary>
    private ActivityData auxiliaryAct;
    /// <summary>
    /// Set only by InitFoundationView, so Buy does nothing and welfare rows cannot be built until
    /// the fund tab has been shown once.
    /// </summary>
    private FoundationData fData;

    public override void Init()
    {
        base.Init();
        // Each Find below uses a fixed child path and throws if the prefab lacks that node, so
        // renaming a child in the prefab needs a matching change here.
        mAwardItem = RootView.ViewInfo.TransfDic["Item"];
        FoundationRed = transform.Find("Tab/Foundation/red").gameObject;
        WelfareRed = transform.Find("Tab/Welfare/red").gameObject;
        VIP = transform.Find("VIP").gameObject;
        LV = transform.Find("LV").gameObject;
        Item = transform.Find("item").gameObject;
        Item.gameObject.SetActive(false);
        this.desc = this.find<FUILabel>(transform, "desc/Label");
        this.vip = this.find<Transform>(transform, "VIP/vip");
        this.buyCount = this.find<FUILabel>(transform, "VIP/buyCount");
        this.mBuyCountTip = this.find<FUILabel>(transform, "VIP/buyCount/tip");
        this.tip = this.find<FUILabel>(transform, "VIP/tip");
        this.buy = this.find<FUIButton>(transform, "VIP/buy");
        this.buyTip = this.find<FUILabel>(transform, "VIP/buy/tip");
        this.lv = this.find<FUILabel>(transform, "LV");
        this.buyCount_1 = this.find<FUILabel>(transform, "VIP/count/val");
        this.scroll = this.find<UIScrollView>(transform, "Scroll");
        // The scroll view's starting local position is saved here before any rows are added.
        ScrollViewPos = scroll.transform.localPosition;
        this.table = this.find<UIGrid>(transform, "Scroll/Table");
        this.bg = this.find<FUITexture>(transform, "bg");
        this.heroIcon = this.find<FUITexture>(transform, "Container/heroIcon");
        this.Title = this.find<FUITexture>(transform, "Title");
        this.titleBg = this.find<FUITexture>(transform, "Title/bg");
        this.FoundationTab = this.find<UIToggle>(transform, "Tab/Foundation");
        this.WelfareTab = this.find<UIToggle>(transform, "Tab/Welfare");
        this.mHadBuy = transform.Find("HadBuy").gameObject;
        this.mHadBuyCount = transform.Find("HadBuy/count/val").GetComponent<FUILabel>();
        this.bg.load("BgTexture/tex_0");
        // Unity's overloaded == makes a destroyed view compare equal to null, so the guard stops
        // MakePixelPerfect from running on a view torn down before the texture finished loading.
        this.Title.load("Activity/title/foundation", () =>
        {
            if (null == this) return;
            this.Title.MakePixelPerfect();
        });
        this.titleBg.load("Activity/guang", () =>
        {
            if (null == this) return;
            this.titleBg.MakePixelPerfect();
        });
    }

    protected override void OnShow()
    {
        base.OnShow();
        // The level is concatenated with an empty string to pass it to Lang.get as a string
        // argument.
        lv.text = Lang.get("tips_yoursCurrentLv", UserInfoModel.inst.Lv + "");
        LoadVip();
        // Assigning rather than adding means showing the view again replaces the click handler
        // instead of stacking another purchase call.
        buy.OnClickCallback = o =>
        {
            Buy();
        };
    }

    /// <summary>
    /// Call after Init; it must run before any tab change, because OnTabChange reads activity and
    /// auxiliaryAct, which only this method sets.
    /// </summary>
    public void Load(ActivityData act, ActivityData aAct)
    {
        heroIcon.load(act.GetRoleIcon());

        activity = act;
        auxiliaryAct = aAct;

        // 获取购买人数
        GameNetBase.getNet<FoundationNet>().GetBuyCount(
            msg =>
            {
                // Same destroyed-object guard as in Init, since the purchase count may arrive
                // after the view closes.
                if (this == null) return;
                if (msg.Cmd.Equals("r_ok"))
                {
                    ErlType err = msg.getValue("msg");
                    int num = 0;
                    // The reply's "msg" must parse as an int; if it does not, the count and red
                    // dots are left unchanged.
                    if (int.TryParse(err.getValueString(), out num))
                    {
                        // This local shadows the fData field; the count is written into the
                        // activity's own FoundationData, which is the object InitFoundationView
                        // later stores in fData.
                        FoundationData fData = (FoundationData)activity.obj;
                        fData.buyCount = num.ToString();
                        mHadBuyCount.text = fData.buyCount;
                        buyCount_1.text = fData.buyCount;

                        CheckRed(fData);
                    }
                }
            }
            );

        EventDelegate.Add(FoundationTab.onChange, new EventDelegate.Callback(OnTabChange));
        // When the welfare activity is closed its tab is hidden and never hooked, so OnTabChange
        // only sees the welfare key while it is open.
        bool welfareOpen = ActivityModel.inst.CheckActOpen(auxiliaryAct);
        WelfareTab.gameObject.SetActive(welfareOpen);
        if (welfareOpen)
        {
            EventDelegate.Add(WelfareTab.onChange, new EventDelegate.Callback(OnTabChange));
        }
    }
    /// <summary>
    /// Recomputes both red dots from the models and stores the result in each activity's isGet
    /// flag. Fund: lit only when bought and some unclaimed item's level requirement is at or below
    /// the player's level; for example at level 30 with items at 20 (claimed) and 30 (unclaimed) it
    /// turns on. Welfare: lit when some unclaimed entry's condition is at or below the parsed
    /// purchase count, so a count of "120" with unclaimed conditions 100 and 150 turns it on.
    /// </summary>
    private void CheckRed(FoundationData foundation)
    {
        // The dictionary's values are copied into an array so the loop can index them and stop at
        // the first match.
        FoundationDataItem[] items = new FoundationDataItem[foundation.ItemList.Count];
        foundation.ItemList.Values.CopyTo(items, 0);
        activity.isGet = false;
        for (int i = 0; i < items.Length; i++)
        {
            if (foundation.isBuy && !items[i].isGet && items[i].baseData.lv <= UserInfoModel.inst.Lv)
            {
                activity.isGet = true;
                break;
            }
        }

        FoundationRed.SetActive(activity.isGet);

        // The welfare dot is recomputed only while that activity is open; otherwise its dot and
        // flag keep their previous state.
        if (ActivityModel.inst.CheckActOpen(auxiliaryAct))
        {
            auxiliaryAct.isGet = false;
            List<WelfareData> welfares = (List<WelfareData>)auxiliaryAct.obj;
            for (int i = 0; i < welfares.Count; i++)
            {
                if (welfares[i].condition <= Utils.StrToInt(foundation.buyCount) && !welfares[i].isGet)
                {
                    auxiliaryAct.isGet = true;
                    break;
                }
            }
            WelfareRed.SetActive(auxiliaryAct.isGet);
        }
    }

    private void ReposScroll()
    {
        scroll.ResetPosition();
    }

    /// <summary>
    /// NGUI raises onChange on the toggle gaining focus and the one losing it; only the event with
    /// value true rebuilds, so one tab switch clears and fills the grid exactly once.
    /// </summary>
    public void OnTabChange()
    {
        string key = UIToggle.current.name;
        bool value = UIToggle.current.value;

        if (value)
        {
            ReposScroll();
            // Old rows are removed before new ones are added because both tabs fill the same grid.
            Utils.clearChild(table.transform);

            if (key.Equals("Foundation"))
            {
                desc.setText(activity.desc);
                if (activity.obj != null)
                {
                    FoundationData foundation = (FoundationData)activity.obj;
                    // The leading bracketed hex is NGUI color markup; the text joins the fund's
                    // price and its award amount with two localized fragments.
                    tip.setText("[FF7A4C]"
                        + foundation.baseData.rmb + Lang.get("ScriptLang_101")
                        + foundation.baseData.awardRmb + Lang.get("ScriptLang_102"));

                    InitFoundationView(foundation);
                }
            }
            else if (key.Equals("Welfare"))
            {
                desc.setText(auxiliaryAct.desc);
                if (activity.obj != null)
                {
                    List<WelfareData> welfares = (List<WelfareData>)auxiliaryAct.obj;
                    InitWelfaresView(welfares);
                }
            }
        }
    }

    /// <summary>
    /// Shows the player's VIP level in the Label child of the VIP node.
    /// </summary>
    private void LoadVip()
    {
        vip.Find("Label").GetComponent<FUILabel>().text = UserInfoModel.inst.vip.ToString();
    }

    /// <summary>
    /// Picks one of three dialogs in order: VIP below the fund's requirement, then too little RMB,
    /// then a purchase confirmation showing the price. In every dialog callback type 1 is the
    /// action button; the first two dialogs then open recharge unless that feature is closed, in
    /// which case a small tip is shown.
    /// </summary>
    private void Buy()
    {
        if (fData != null)
        {
            if (fData.baseData.vip > UserInfoModel.inst.vip)
            {
                MessageBoxInfo box = new MessageBoxInfo();
                box.btns = Lang.get("cancelOrRecharge");
                box.content = Lang.get("NotEnoughVIP");
                box.callback = (int type, object[] args) =>
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                };
                GlobalEvent.dispatch(eEventName.MessageBoxShow, box);
            }
            else if (UserInfoModel.inst.RMB < fData.baseData.rmb)
            {
                MessageBoxInfo box = new MessageBoxInfo();
                box.btns = Lang.get("cancelOrSure");
                box.content = Lang.get("storeNotEnoughRMB3");
                box.callback = (int type, object[] args) =>
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                };
                GlobalEvent.dispatch(eEventName.MessageBoxShow, box);
            }
            else
            {
                MessageBoxInfo box = new MessageBoxInfo();
                box.btns = Lang.get("cancelOrSure");
                box.conditionIconType = Def.GoodsResType.rmb;
                // Shows the price after an "x", so a price of 300 becomes "x300".
                box.conditionNum = string.Format("x{0}", fData.baseData.rmb);
                box.title = "";
                box.content = Lang.get("foundation_BuyTip");
                box.callback = (int type, object[] args) =>
                {
                    if (type == 1)
                    {
                        // The balance is checked again at confirmation because it may have changed
                        // while the dialog was open.
                        if (UserInfoModel.inst.RMB < fData.baseData.rmb)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                            return;
                        }

                        GameNetBase.getNet<FoundationNet>().BuyGrowth(
                            msg =>
                            {
                                if (msg.Cmd.Equals("r_ok"))
                                {
                                    if (msg.getValue("msg") is ErlString)
                                    {
                                        ErlString str = (ErlString)msg.getValue("msg");
                                        // The server's string reply selects the outcome: "ok"
                                        // completes the purchase, "vip" sends the player to
                                        // recharge, and any other string does nothing.
                                        if (str.getValueString().Equals("ok"))
                                        {
                                            // The client deducts the price locally and adds one to
                                            // the stored count string, so "57" becomes "58",
                                            // before pushing the data to ActivityModel and
                                            // refreshing.
                                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, fData.baseData.rmb);
                                            fData.buyCount = (Utils.StrToInt(fData.buyCount) + 1).ToString();
                                            fData.isBuy = true;
                                            ActivityModel.inst.RefreshActDataById(activity.id.ToString(), fData);
                                            Refresh();
                                        }
                                        else if (str.getValueString().Equals("vip"))
                                        {
                                            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                            {
                                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                                return;
                                            }
                                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                        }
                                    }
                                }
                                else
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
                                }
                            });
                    }
                };
                GlobalEvent.dispatch(eEventName.MessageBoxShow, box);
            }
        }
    }

    /// <summary>
    /// Stores the fund in fData, toggles the purchase, bought and level panels by isBuy, and then
    /// builds one row per item. Each row receives a handle from a shared AsyncCombiner whose
    /// completion call runs ActivityView.Finish, linking the end of this view's loading to the
    /// parent view.
    /// </summary>
    private void InitFoundationView(FoundationData foundation)
    {
        fData = foundation;
        VIP.SetActive(!foundation.isBuy);
        mHadBuy.SetActive(foundation.isBuy);
        if (foundation.isBuy) mHadBuyCount.text = foundation.buyCount;
        LV.SetActive(foundation.isBuy);
        buyCount_1.text = foundation.buyCount;
        // Below the fund's VIP requirement the buy button is turned black in every state and the
        // label shows "VIP" plus the required level; otherwise the buy tip is hidden.
        if (foundation.baseData.vip > UserInfoModel.inst.vip)
        {
            buyCount.text = "VIP" + foundation.baseData.vip;
            mBuyCountTip.text = Lang.get("ScriptLang_103");
            buy.defaultColor = Color.black;
            buy.hover = Color.black;
            buy.pressed = Color.black;
        }
        else
        {
            buyTip.gameObject.SetActive(false);
        }
        FoundationTab.transform.Find("selectLabel").gameObject.SetActive(true);
        FoundationTab.transform.Find("normalLabel").gameObject.SetActive(false);
        WelfareTab.transform.Find("selectLabel").gameObject.SetActive(false);
        WelfareTab.transform.Find("normalLabel").gameObject.SetActive(true);
        // Unclaimed items come first because false sorts before true, then items sort by id; ids
        // are strings, so "10" sorts before "9". The result replaces ItemList on the shared
        // FoundationData.
        foundation.ItemList = foundation.ItemList.OrderBy(o => o.Value.isGet).ThenBy(p => p.Value.baseData.id).ToDictionary(r => r.Key, r => r.Value);
        AsyncCombiner completeCombiner = new AsyncCombiner();
        completeCombiner.AddCompletionCall(() =>
        {
            BaseView.getView<ActivityView>().Finish();
        });
        foreach (var e in foundation.ItemList)
        {
            FoundationDataItem fItem = e.Value;
            GameObject go = NGUITools.AddChild(table.gameObject, Item);
            // The row is named with the item id because LoadGetBtn finds the item again through
            // the row's name, so this must be set before LoadFoundtionItem runs.
            go.name = fItem.baseData.id;
            go.SetActive(true);
            LoadFoundtionItem(fItem, go.transform, foundation.isBuy, completeCombiner.CreateAsyncHandle());
        }
        table.repositionNow = true;
        // Runs after the loop, once every row has taken its handle from the combiner.
        completeCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Fills one fund row. Its own AsyncCombiner finishes the parent row handle when its award
    /// handle completes, so the outer combiner also waits on award icon loading.
    /// </summary>
    private void LoadFoundtionItem(FoundationDataItem fItem, Transform itemTrans, bool isBuy, AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner completeCombiner = new AsyncCombiner();
        completeCombiner.AddCompletionCall(handle.Finish);

        string text = string.Empty;
        // The label wording depends on whether the item's level is reached; for example, the
        // player at level 25 with the item at 30 gets the unreached wording and a red "25/30"
        // progress tip below.
        if (UserInfoModel.inst.Lv >= fItem.baseData.lv)
        {
            text = Lang.get("ScriptLang_104") + fItem.baseData.lv + Lang.get("ScriptLang_105");
        }
        else
        {
            text = Lang.get("ScriptLang_106") + fItem.baseData.lv + Lang.get("ScriptLang_107");
        }
        itemTrans.Find("lv").GetComponent<FUILabel>().setText(text);

        if (UserInfoModel.inst.Lv >= fItem.baseData.lv)
        {
            itemTrans.Find("get/tip").GetComponent<FUILabel>().text = "";
        }
        else
        {
            itemTrans.Find("get/tip").GetComponent<FUILabel>().text = "[9B1212]" + UserInfoModel.inst.Lv + "[-][5F330D]/" + fItem.baseData.lv + "[-]";
        }

        // Before purchase the whole get node is hidden, so the level tip under it is hidden as
        // well.
        itemTrans.Find("get").gameObject.SetActive(isBuy);

        LoadGetBtn(itemTrans);

        UITable awardTable = itemTrans.Find("src").GetComponent<UITable>();
        InitAward(awardTable, fItem.baseData.awards, completeCombiner.CreateAsyncHandle());
        completeCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Runs after a successful purchase. It switches the panels to the bought state, updates both
    /// count labels and red dots, and broadcasts ActivityRefresh. The fund tab only needs its
    /// existing rows' claim buttons updated, while welfare rows are rebuilt because their states
    /// depend on the new count.
    /// </summary>
    private void Refresh()
    {
        fData.isBuy = true;

        VIP.SetActive(!fData.isBuy);
        LV.SetActive(fData.isBuy);
        mHadBuy.SetActive(fData.isBuy);
        mHadBuyCount.text = fData.buyCount;
        buyCount_1.text = fData.buyCount;
        CheckRed(fData);
        GlobalEvent.dispatch(eEventName.ActivityRefresh);
        if (FoundationTab.value)
        {
            // GetChildList is called again on each pass, and each child is a row whose name is an
            // item id.
            for (int i = 0; i < table.GetChildList().Count; i++)
                LoadGetBtn(table.GetChildList()[i]);
        }
        else
        {
            RefreshWelfareItem();
        }
    }

    /// <summary>
    /// 领取完一个刷新这个Item
    /// </summary>
    private void RefreshItem()
    {
        // Red dots are recomputed before the grid is cleared and the fund rows are rebuilt from
        // the refreshed activity's data.
        CheckRed(fData);

        ReposScroll();

        Utils.clearChild(table.transform);
        FoundationData foundation = (FoundationData)activity.obj;
        InitFoundationView(foundation);
    }

    /// <summary>
    /// Sets a fund row's claim button from the row's name and fData. The button shows only after
    /// purchase. Below the item's level it becomes a "go" button that closes the activity and opens
    /// tasks; a claimed item hides it and shows the claimed marker; otherwise clicking claims the
    /// item.
    /// </summary>
    private void LoadGetBtn(Transform item)
    {
        string id = item.name;

        FUIButton getBtn = item.Find("get").GetComponent<FUIButton>();
        GameObject gettedBtn = item.Find("getted").gameObject;
        FUILabel getBtnLabel = getBtn.transform.Find("Label").GetComponent<FUILabel>();

        getBtn.gameObject.SetActive(fData.isBuy);
        gettedBtn.SetActive(false);


        // The indexer throws if the row's name is not a key of ItemList, which holds because rows
        // are named with item ids.
        FoundationDataItem fItem = fData.ItemList[id];

        if (UserInfoModel.inst.Lv < fItem.baseData.lv)
        {
            getBtnLabel.setText(Lang.get("go"));
            getBtn.OnClickCallback = o =>
            {
                GlobalEvent.dispatch(eEventName.ActivityClose);
                GlobalEvent.dispatch(eEventName.TaskSystemShow);
            };
        }
        else
        {
            if (fItem.isGet)
            {
                getBtn.defaultColor = Color.black;
                getBtn.hover = Color.black;
                getBtn.pressed = Color.black;
                gettedBtn.SetActive(true);
                getBtn.gameObject.SetActive(false);
                // The button is also disabled and loses its click handler, although it was hidden
                // on the line above.
                getBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                getBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
                getBtn.OnClickCallback = null;
            }
            else
            {
                getBtn.OnClickCallback = o => GetAward(fItem);
            }
        }
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="fItem">Item.</param>
    private void GetAward(FoundationDataItem fItem)
    {
        // The item id string is converted to an int for the server request.
        GameNetBase.getNet<FoundationNet>().GetGrowthAward(Utils.StrToInt(fItem.baseData.id), msg =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                // Only an array reply is handled; each element is itself an array converted to one
                // AwardData. Any other "ok" reply leaves the item and the view unchanged.
                if (msg.getValue("msg") is ErlArray)
                {
                    // The item is marked claimed locally before the popup, so the red dot check in
                    // RefreshItem already sees it as claimed.
                    fData.ItemList[fItem.baseData.id].isGet = true;
                    ErlArray arr = (ErlArray)msg.getValue("msg");
                    List<AwardData> awards = new List<AwardData>();
                    for (int i = 0; i < arr.Value.Length; i++)
                    {
                        ErlArray e = (ErlArray)arr.Value[i];
                        awards.Add(new AwardData(e));
                    }
                    CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                    // The activity is refreshed in the model and the rows are rebuilt only after
                    // the award popup closes.
                    view.ShowAwards(awards, () =>
                    {
                        activity = ActivityModel.inst.RefreshData(activity.id, fItem.baseData.id);
                        RefreshItem();
                    });
                }
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
            }
        });
    }

    /// <summary>
    /// Highlights the welfare tab labels and fills the grid with one row per welfare entry, showing
    /// unclaimed entries first and then sorting by id.
    /// </summary>
    private void InitWelfaresView(List<WelfareData> welfares)
    {
        FoundationTab.transform.Find("selectLabel").gameObject.SetActive(false);
        FoundationTab.transform.Find("normalLabel").gameObject.SetActive(true);
        WelfareTab.transform.Find("selectLabel").gameObject.SetActive(true);
        WelfareTab.transform.Find("normalLabel").gameObject.SetActive(false);

        // OrderBy and ToList build a new list, so the order of the list held in auxiliaryAct.obj
        // is not changed; only the parameter is reassigned.
        welfares = welfares.OrderBy(o => o.isGet).ThenBy(o => o.id).ToList();
        for (int i = 0; i < welfares.Count; i++)
        {
            Log.l(welfares[i].id, welfares[i].isGet);
            WelfareData welfare = welfares[i];
            GameObject go = NGUITools.AddChild(table.gameObject, Item);
            go.name = welfare.id.ToString();
            go.SetActive(true);
            LoadWelfareItem(welfare, go.transform);
        }
        table.repositionNow = true;
    }

    /// <summary>
    /// Chooses among four button states from whether the fund is bought and whether the purchase
    /// count reaches the entry's condition. A reached condition allows claiming whether or not the
    /// player bought the fund. An unreached one shows progress such as "80/100" for a count of 80
    /// and a condition of 100, with either a disabled button or a buy button before purchase.
    /// </summary>
    private void LoadWelfareItem(WelfareData welfare, Transform itemTrans)
    {
        string text = string.Empty;
        // fData.buyCount is a string and is parsed on each comparison; fData must already be set
        // by the fund tab.
        if (Utils.StrToInt(fData.buyCount) >= welfare.condition)
        {
            text = Lang.get("ScriptLang_108") + welfare.condition + Lang.get("ScriptLang_109");
        }
        else
        {
            text = Lang.get("ScriptLang_110") + welfare.condition + Lang.get("ScriptLang_111");
        }
        itemTrans.Find("lv").GetComponent<FUILabel>().setText(text);

        FUIButton getBtn = find<FUIButton>(itemTrans, "get");
        FUILabel tip = find<FUILabel>(itemTrans, "get/tip");
        FUILabel getBtnLabel = find<FUILabel>(itemTrans, "get/Label");

        if (fData.isBuy)
        {
            if (Utils.StrToInt(fData.buyCount) >= welfare.condition)
            {
                tip.text = "";
                getBtnLabel.setText(Lang.get("collectGetbtn"));
                getBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                getBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor = new Color(0.36f, 0.04f, 0.05f);
                getBtn.GetComponent<UISprite>().color = DefColor.WHITE;
                getBtn.OnClickCallback = o =>
                {
                    GetWelfareAwards(welfare);
                };
            }
            else
            {
                itemTrans.Find("get/tip").GetComponent<FUILabel>().text = "[9B1212]" + fData.buyCount + "[-][5F330D]/" + welfare.condition + "[-]";
                getBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                getBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
                getBtn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                getBtn.OnClickCallback = o =>
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_112"));
                };
            }
        }
        else
        {
            if (Utils.StrToInt(fData.buyCount) < welfare.condition)
            {
                tip.text = "[9B1212]" + fData.buyCount + "[-][5F330D]/" + welfare.condition + "[-]";
                getBtnLabel.setText(Lang.get("foundationBuy"));
                // Before purchase an unreached entry's button starts the same purchase flow as the
                // main buy button.
                getBtn.OnClickCallback = o => Buy();
            }
            else
            {
                tip.text = "";
                getBtnLabel.setText(Lang.get("collectGetbtn"));
                getBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                getBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor = new Color(0.36f, 0.04f, 0.05f);
                getBtn.GetComponent<UISprite>().color = DefColor.WHITE;
                getBtn.OnClickCallback = o =>
                {
                    GetWelfareAwards(welfare);
                };
            }
        }

        // Claimed state overrides all of the above: the button is hidden and the claimed marker is
        // shown.
        itemTrans.Find("getted").gameObject.SetActive(welfare.isGet);
        getBtn.gameObject.SetActive(!welfare.isGet);

        UITable awardTable = itemTrans.Find("src").GetComponent<UITable>();
        // Award icons here come from AwardData objects through InitstanceObj, unlike fund rows,
        // which use string arrays and async handles.
        for (int j = 0; j < welfare.awars.Count; j++)
        {
            InitstanceObj(awardTable, welfare.awars[j]);
        }

        awardTable.repositionNow = true;
    }

    /// <summary>
    /// 领取福利
    /// </summary>
    /// <param name="welfare">Welfare.</param>
    private void GetWelfareAwards(WelfareData welfare)
    {
        // Repeats the row's condition and claimed checks before calling the server; failing either
        // only shows a tip.
        if (Utils.StrToInt(fData.buyCount) >= welfare.condition && !welfare.isGet)
        {
            GameNetBase.getNet<FoundationNet>().GetWelfareAward(auxiliaryAct.id, welfare.id, msg =>
            {
                if (msg.Cmd.Equals("r_ok"))
                {
                    if (msg.getValue("msg") is ErlArray)
                    {
                        ErlArray arr = (ErlArray)msg.getValue("msg");
                        List<AwardData> awards = new List<AwardData>();
                        for (int i = 0; i < arr.Value.Length; i++)
                        {
                            ErlArray e = (ErlArray)arr.Value[i];
                            awards.Add(new AwardData(e));
                        }
                        CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                        // The popup receives no close callback, so the model refresh and row
                        // rebuild below run immediately, not after the popup closes.
                        view.ShowAwards(awards, null);
                        // The refreshed welfare activity replaces the field, so RefreshWelfareItem
                        // rebuilds from the new list in its obj.
                        auxiliaryAct = ActivityModel.inst.RefreshAuxiliaryData(auxiliaryAct.type, welfare.id);
                        RefreshWelfareItem();
                    }
                }
            });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_113"));
        }
    }

    /// <summary>
    /// 领取完福利后刷新界面
    /// </summary>
    private void RefreshWelfareItem()
    {
        // Red dots are recomputed, the scroll is reset and the grid is cleared before the welfare
        // rows are rebuilt from auxiliaryAct.
        CheckRed(fData);
        ReposScroll();
        Utils.clearChild(table.transform);
        List<WelfareData> welfare = (List<WelfareData>)auxiliaryAct.obj;
        InitWelfaresView(welfare);
    }

    /// <summary>
    /// Each award is a string triple of type, id and count. Type 1 is built as an item, 2 as a
    /// role, for which the count is unused, 3 as money and 4 as RMB. For example {"3", id, "500"}
    /// becomes a money resource of 500. The same handle is finished once for each award whose
    /// widget finishes loading.
    /// </summary>
    private void InitAward(UITable awardTable, string[][] awards, AsyncCombiner.AsyncHandle handle)
    {
        for (int i = 0; i < awards.Length; i++)
        {
            string type = awards[i][0];
            string id = awards[i][1];
            int count = Utils.StrToInt(awards[i][2]);

            CommonItem awardItem = GetWidgets<CommonItem>(mAwardItem, awardTable.transform);

            // int.Parse throws on a type that is not numeric, while the count goes through
            // Utils.StrToInt instead.
            if (int.Parse(type) == 1)//item
            {
                ItemConfig itemC = GameConfig.get<ItemConfig>(id);
                awardItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemC, count)
                {
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) =>
                {
                    handle.Finish();
                });
            }
            else if (int.Parse(type) == 3)//gold
            {
                Def.GoodsResType resType = Def.GoodsResType.money;

                awardItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, count)
                {
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) =>
                {
                    handle.Finish();
                });
            }
            else if (int.Parse(type) == 2)//roleID
            {
                RoleConfig role = GameConfig.get<RoleConfig>(id);

                awardItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(role)
                {
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) =>
                {
                    handle.Finish();
                });
            }
            else if (int.Parse(type) == 4)//元宝
            {
                Def.GoodsResType resType = Def.GoodsResType.rmb;
                awardItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, count)
                {
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) =>
                {
                    handle.Finish();
                });
            }
        }

        // The table is repositioned once after all widgets are requested; the load callbacks here
        // only finish the handle.
        awardTable.repositionNow = true;
    }



    /// <summary>
    /// Builds one award icon from an AwardData. Money, RMB and item awards each reposition the
    /// table in their load callback, because icons load asynchronously and the layout must be
    /// recalculated after each arrives. The widget is created before the switch, so other award
    /// types leave it uninitialized.
    /// </summary>
    private void InitstanceObj(UITable table, AwardData award)
    {
        Def.GoodsResType resourseType = Def.GoodsResType.None;
        CommonItem commonItem = this.GetWidgets<CommonItem>(this.mAwardItem, table.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                resourseType = Def.GoodsResType.money;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resourseType, award.m_gold)
                {
                    C_IsClick = true,
                    C_Size = 0.9f,
                    C_ShowTips = true
                }, (go) =>
                {
                    table.repositionNow = true;
                });
                break;
            case AwardType.rmb:
                resourseType = Def.GoodsResType.rmb;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resourseType, award.m_money)
                {
                    C_IsClick = true,
                    C_Size = 0.9f,
                    C_ShowTips = true
                }, (go) =>
                {
                    table.repositionNow = true;
                });
                break;
            case AwardType.prop:
                // Item awards use the item data's base config and count, while the two currency
                // cases read m_gold and m_money.
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count)
                {
                    C_IsClick = true,
                    C_Size = 0.9f,
                    C_ShowTips = true
                }, (go) =>
                {
                    table.repositionNow = true;
                });
                break;

        }

    }

}
