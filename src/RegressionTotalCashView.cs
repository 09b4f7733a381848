/*
 * Shows one regression cumulative-recharge activity. The header holds the date range, description
 * and hero art, and below it is a table of reward tiers with unclaimed tiers first, then ordered
 * by recharge threshold. The field regression is set only by Load and the two refresh handlers,
 * and both Start and OnShow dereference it, so Load has to run before either. Each tier becomes
 * either a single-grid row cloned from Item or a two-grid row cloned from itemBigPrefab, and
 * AsyncCombiner handles track award-icon loading per grid and for the whole table. Claiming a tier
 * either opens the parent view's selection widget or requests the award directly, then rebuilds
 * the table from refreshed model data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class RegressionTotalCashView : BaseViewWidgets
{
    private GameObject Item;
    private Transform mAwardItem;
    private GameObject to;
    private FUILabel time;
    private FUILabel desc;
    private FUITexture bg;
    private FUITexture heroIcon;
    private FUITexture title;
    private FUITexture titleBg;
    private UIScrollView scroll;
    private UITable mTable;
    private Transform mItemBigPrefab;
    private RegressionData regression;

    public override void Init()
    {
        base.Init();
        // Award-widget template taken from the root view's transform dictionary and spawned by
        // InitstanceObj. It is separate from Item, which is the local row template found under
        // "item".
        mAwardItem = RootView.ViewInfo.TransfDic["Item"];
        time = Utils.FindObj<FUILabel>(transform, "time");
        Item = Utils.FindObj<Transform>(transform, "item").gameObject;
        // The template stays hidden, so the only visible rows are the clones InitFixMessage
        // activates.
        Item.gameObject.SetActive(false);
        title = Utils.FindObj<FUITexture>(transform, "Title");
        titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
        bg = Utils.FindObj<FUITexture>(transform, "bg");
        desc = Utils.FindObj<FUILabel>(transform, "desc/Label");
        scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
        mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");

        bg.load("BgTexture/tex_0");
        title.load("Activity/title/cash", new CallBack(delegate
        {
            // Unity's overloaded null comparison is true once the widget is destroyed, so a
            // texture load finishing after teardown does nothing.
            if (null == this)
                return;
            title.MakePixelPerfect();
        }));

        titleBg.load("Activity/guang", new CallBack(delegate
        {
            if (null == this)
                return;
            titleBg.MakePixelPerfect();
        }));

        // Row template for tiers that offer both fixed and selectable rewards, cloned by
        // InitSelectMessage.
        mItemBigPrefab = transform.Find("itemBigPrefab");
    }



    protected override void Start()
    {
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionTotalCashUpdate, RefreshFromSeverHandler);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionActRefresh, FiveClockRefresh);
        base.Start();
        DateTime startTime = Utils.UnixTimeToDateTime(regression.StartTime);
        // The end date is derived from the start: with DurationTime 604800, endTime falls seven
        // days after startTime.
        DateTime endTime = startTime.AddSeconds(regression.DurationTime);
        // Only year, month and day are passed to the format, so the time of day is not shown.
        time.text = Lang.get("everydayrecharge_time", startTime.Year.ToString(), startTime.Month.ToString(), startTime.Day.ToString(), endTime.Year.ToString(), endTime.Month.ToString(), endTime.Day.ToString());
    }

    void FiveClockRefresh(params object[] args)
    {
        regression = RegressionModel.inst.RegressionDatas[regression.TypeKey];
        // The refresh event can arrive after this widget is destroyed, and the Unity null check
        // then skips the rebuild.
        if (this != null)
            RefreshItem();
    }

    private void RefreshFromSeverHandler(params object[] args)
    {
        // Payload-less events are ignored, and so is any update whose TypeKey differs from the
        // activity this view shows.
        if (args.Length == 0)
            return;
        RegressionData newData = (RegressionData)args[0];

        if (newData.TypeKey == regression.TypeKey)
        {
            regression = newData;
            RefreshItem();
           
        }
    }

    void RefreshItem()
    {
        // The scroll view position and panel clip offset are restored before rebuilding, so the
        // new rows are not shown at the previous scroll offset.
        scroll.transform.localPosition = new Vector3(scroll.transform.localPosition.x,
          -42, scroll.transform.localPosition.z);
        scroll.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        // Old rows must be removed first, because InitTable only appends children to mTable.
        Utils.clearChild(mTable.transform);
        List<RegressionTotalChargeItemData> list = (regression.Obj as RegressionTotalCashData).TotalCashDatas;
        list = OrderList(list);
        InitTable(list);
    }

    public void Load(RegressionData act)
    {
        this.regression = act;
    }

    protected override void OnShow()
    {
        base.OnShow();
        desc.text = regression.Desc;
        heroIcon.load(regression.RolePath, () =>
        {
            if (null == heroIcon)
                return;
            heroIcon.MakePixelPerfect();
            RoleConfig hero = GameConfig.get<RoleConfig>(regression.HeroSid);
            hero.OnMakeTransformPerfect(heroIcon, true);
        });
        // The table is built only when the activity data carries its tier payload in Obj.
        if (regression.Obj != null)
        {
            List<RegressionTotalChargeItemData> list = (regression.Obj as RegressionTotalCashData).TotalCashDatas;
            list = OrderList(list);
            InitTable(list);
        }
    }

    List<RegressionTotalChargeItemData> OrderList(List<RegressionTotalChargeItemData> list)
    {
        // Booleans sort false before true, so unclaimed tiers come first, each group by ascending
        // rmb. For example, tiers (100 claimed, 50, 300) become 50, 300, 100. The result is a new
        // list, so the source list keeps its order.
        var sortList = Enumerable.ToList(list.ToArray().OrderBy(o => o.isReward).ThenBy(o => o.rmb));
        return sortList;
    }

    void InitTable(List<RegressionTotalChargeItemData> list)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        for (int i = 0; i < list.Count; i++)
        {
            RegressionTotalChargeItemData cash = list[i];
            // Tiers with giveNum > 0 and both lists non-empty get the two-grid row. Those with
            // only a selectable list get a single grid showing that list. Those with an empty
            // selectable list get no row at all. Tiers with giveNum 0 get a single grid of
            // giveRewardList.
            if (cash.giveNum > 0)
            {
                if(cash.giveRewardList!=null &&cash.giveRewardList.Count>0 &&
                   cash.selectRewardList != null&&cash.selectRewardList.Count>0)
                    InitSelectMessage(cash,combiner);
                else if (cash.selectRewardList != null && cash.selectRewardList.Count > 0)
                    InitFixMessage(cash,combiner,true);
            }
            else
            {
                InitFixMessage(cash, combiner, false);
            }
        }
        // Both calls run only after every row has taken its handles from the combiner.
        mTable.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    void InitFixMessage(RegressionTotalChargeItemData cash,AsyncCombiner combiner,bool isSelect)
    {
        GameObject tempItem = NGUITools.AddChild(mTable.gameObject, Item);

        tempItem.SetActive(true);
        tempItem.name = cash.Id.ToString();
        FUILabel countLbl = find<FUILabel>(tempItem.transform, "count");
        countLbl.setText(Lang.get("totalcashCon", cash.rmb.ToString()));
        LoadGetBtn(tempItem.transform, cash);
        UIGrid table = tempItem.GetComponentInChildren<UIGrid>();
        Vector3 vec = table.transform.localPosition;
        FUILabel selectTitle = tempItem.transform.Find("selectTitle").GetComponent<FUILabel>();
        // A selectable-only row lowers the grid, scales it to 0.8 and shows the hint, formatted
        // with giveNum (2 gives a hint built from "2").
        if (isSelect)
        {
            vec.y = -38.5f;
            table.transform.localPosition = vec;
            table.transform.localScale = Vector3.one*0.8f;
            selectTitle.text = Lang.get("select_act_hint3", cash.giveNum.ToString());
            selectTitle.gameObject.SetActive(true);
            InitItemTable(cash.selectRewardList, table,combiner.CreateAsyncHandle());
        }
        else
        {
            vec.y = -28;
            table.transform.localPosition = vec;
            table.transform.localScale = Vector3.one;
            selectTitle.gameObject.SetActive(false);
            InitItemTable(cash.giveRewardList, table, combiner.CreateAsyncHandle());
        }
    }

    /// <summary>
    /// Fixed rewards go to fixGrid and selectable ones to selectGrid, each grid with its own handle
    /// from the caller's combiner.
    /// </summary>
    void InitSelectMessage(RegressionTotalChargeItemData cash,AsyncCombiner combiner=null)
    {
        GameObject tempItem = NGUITools.AddChild(mTable.gameObject, mItemBigPrefab.gameObject);
        Transform tempItemTrans = tempItem.transform;
        tempItem.SetActive(true);
        tempItem.name = cash.Id.ToString();
        FUILabel countLbl = find<FUILabel>(tempItemTrans, "count");
        countLbl.setText(Lang.get("totalcashCon", cash.rmb.ToString()));
        LoadGetBtn(tempItem.transform, cash);
        tempItemTrans.Find("fixTitle").GetComponent<FUILabel>().text = Lang.get("select_act_hint2");
        tempItemTrans.Find("selectTitle").GetComponent<FUILabel>().text = Lang.get("select_act_hint3", cash.giveNum.ToString());

        InitItemTable(cash.giveRewardList, tempItemTrans.Find("fixGrid").GetComponent<UIGrid>(),combiner.CreateAsyncHandle());
        InitItemTable(cash.selectRewardList, tempItemTrans.Find("selectGrid").GetComponent<UIGrid>(),combiner.CreateAsyncHandle());
    }

    void InitItemTable(List<AwardData> awards, UIGrid table,AsyncCombiner.AsyncHandle handle)
    {
        // A per-grid combiner gets the outer handle's Finish as its completion call, so the outer
        // handle is finished through this combiner once the grid's award items report back.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);
        for (var i = 0; i < awards.Count; i++)
        {
            InitstanceObj(awards[i], table, combiner.CreateAsyncHandle());
        }
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Builds the claim area in one of three states. A claimed tier shows only "getted". An
    /// unclaimed tier whose currentCash has reached rmb shows an enabled claim button that calls
    /// Get. Any other tier shows a recharge button that dispatches ReChargeShow.
    /// </summary>
    void LoadGetBtn(Transform itemTrans, RegressionTotalChargeItemData cash)
    {
        GameObject getted = itemTrans.Find("get/getted").gameObject;
        GameObject get = itemTrans.Find("get/get").gameObject;
        // Both states are hidden first, then exactly one is re-enabled from isReward.
        getted.SetActive(false);
        get.SetActive(false);
        FUILabel jindu = find<FUILabel>(itemTrans, "get/get/jindu");
        FUIButton btn = get.GetComponent<FUIButton>();
        UISprite sprite = get.GetComponent<UISprite>();
        FUILabel lab = find<FUILabel>(itemTrans, "get/get/Label");

        getted.SetActive(cash.isReward);
        get.SetActive(!cash.isReward);
        if (!cash.isReward)
        {
            if (cash.currentCash >= cash.rmb)
            {
                lab.setText(Lang.get("collectGetbtn"));
                // Progress text is current/target wrapped in NGUI color tags; currentCash 120 with
                // rmb 100 gives "120/100".
                jindu.setText(string.Concat(new object[] { "[5C3718]", cash.currentCash, "/", cash.rmb, "[-]" }));
                btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                sprite.color = DefColor.WHITE;
                btn.OnClickCallback = (GameObject) =>
                {
                    Get(cash);
                };
            }
            else
            {
                lab.setText(Lang.get("recharge"));
                // Below the target, only the current amount gets its own color tag, e.g. 80 of 100
                // shows 80 apart from "/100".
                jindu.setText(string.Concat(new object[] { "[801316]", cash.currentCash, "[-][5C3718]/", cash.rmb, "[-]" }));
                btn.OnClickCallback = (GameObject) => { GlobalEvent.dispatch(eEventName.ReChargeShow); };
            }
        }
    }

    void InitstanceObj(AwardData award, UIGrid table,AsyncCombiner.AsyncHandle handle)
    {
        // Each award widget is spawned from the mAwardItem template directly under the grid.
        CommonItem commItemW = GetWidgets<CommonItem>(mAwardItem, table.transform);
        ItemUtils.LoadAwardItem(commItemW, award, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Size = 0.9f,
            C_ShowTips = true
        }, (go, info) =>
        {
            // The grid is re-laid out as each icon finishes loading, then this item's handle is
            // finished.
            table.repositionNow = true;
            handle.Finish();
        });
    }

    void Get(RegressionTotalChargeItemData cash)
    {
        // After a successful claim, the model data is refreshed for this activity and tier, and
        // the table is rebuilt from it.
        CallBack back = () =>
        {
            regression = RegressionModel.inst.RefreshRegressionData(regression.TypeKey,cash.Id.ToString());
            RefreshItem();
        };
        if (cash.giveNum > 0)
        {
            // Tiers with a choice are claimed through RegressionView's selection widget, so
            // nothing opens if the root view is another type.
            if (RootView != null && RootView is RegressionView)
            {
                 (RootView as RegressionView).OpenSelectRewardView(regression.TypeKey, cash.Id, cash.giveNum, cash.giveRewardList, cash.selectRewardList, back);
            }
        }
        else
        {
            GameNetBase.getNet<RegressionNet>().RegressionActGetNoNumber(regression.TypeKey,cash.Id.ToString(),null,(array)=>{
                // The reward popup is spawned from the parent view's "GetAwardView" template and
                // calls back once it is dismissed.
                CommonGetAwardView commGetView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                commGetView.ShowAwards(GetAwardList(array),back);
            });
        }
    }

    /// <summary>
    /// Each element of the reply array is itself an ErlArray holding one award, and each becomes an
    /// AwardData.
    /// </summary>
    List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> list = new List<AwardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            list.Add(new AwardData(arr.Value[i] as ErlArray));
        }
        return list;
    }


}
