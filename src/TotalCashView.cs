/*
 * Builds the cumulative-recharge activity panel: a list of cash thresholds, each with awards and a
 * claim button driven by TotalCashData. Init finds widgets and loads fixed textures. Load stores
 * the activity and shows the role message. OnShow fills the header and builds the rows from
 * activity.obj, so Load must come first. A TotalCashRefresh event with the same activity id swaps
 * in the new activity and rebuilds. Rows are sorted with unclaimed ones first, then by threshold,
 * and use the same fixed or fixed-plus-choice layouts and nested AsyncCombiner handles leading to
 * ActivityView.Finish. Claiming opens a selection view or requests the reward, then reloads the
 * entry through ActivityModel.RefreshData and rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class TotalCashView : BaseViewWidgets
{
    GameObject Item;
    Transform mAwardItem;

    GameObject to;
    FUILabel time;
    FUILabel desc;
    FUITexture bg, heroIcon, title, titleBg;
    UIScrollView scroll;
    UITable mTable;
    Transform mItemBigPrefab;
    ActivityData activity;
    GmRoleMessage mGmRoleMessage;

    public override void Init()
    {
        base.Init();
        mAwardItem = RootView.ViewInfo.TransfDic["Item"];
        time = Utils.FindObj<FUILabel>(transform, "time");
        Item = Utils.FindObj<Transform>(transform, "item").gameObject;
        // The row template is hidden; each row is cloned from it and activated on its own.
        Item.gameObject.SetActive(false);
        title = Utils.FindObj<FUITexture>(transform, "Title");
        titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
        bg = Utils.FindObj<FUITexture>(transform, "bg");
        desc = Utils.FindObj<FUILabel>(transform, "desc/Label");
        scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
        mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");
        bg.load("BgTexture/tex_0", null);
        title.load("Activity/title/cash", ()=> {
            // Unity's overloaded == reports a destroyed component as null, so a late texture
            // callback returns without touching the title.
            if(null == this)
            {
                return;
            }
            title.MakePixelPerfect();
       } );
        titleBg.load("Activity/guang", () => {
            if (null == this)
            {
                return;
            }
            titleBg.MakePixelPerfect();
        } );
        mItemBigPrefab = transform.Find("itemBigPrefab");
        mGmRoleMessage = transform.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();
    }

    protected override void Start()
    {
        // The listener is registered before the base Start runs.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TotalCashRefresh, RefreshFromSeverHandler);
        base.Start();
    }

    private void RefreshFromSeverHandler(params object[] args)
    {
        // Empty event arguments are ignored. The id check needs activity to have been set by Load.
        if (args.Length == 0) return;
        ActivityData act = (ActivityData)args[0];
        if (act.id == activity.id)
        {
            activity = act;
            RefreshItem();
        }
    }

    void RefreshItem()
    {
        // Rows are cleared and the scroll view reset, so the rebuilt list starts at the top
        // without duplicates.
        Utils.clearChild(mTable.transform);
        scroll.ResetPosition();
        List<TotalCashData> datas = (List<TotalCashData>)activity.obj;
        datas = OrderList(datas);
        InitTable(datas);
    }

    public void Load(ActivityData act)
    {
        activity = act;
        mGmRoleMessage.GmRoleMessageShow(act);
    }

    protected override void OnShow()
    {
        base.OnShow();
        this.desc.text = activity.desc;
        this.heroIcon.load(activity.GetRoleIcon(), () => {
            if (null == this)
            {
                return;
            }
            activity.MakeHroIconPerfect(heroIcon);
        });
        this.time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
        // Without a payload no rows are built and no completion call is registered here.
        if(activity.obj!=null)
        {
            List<TotalCashData> datas = (List<TotalCashData>)activity.obj;
            datas = OrderList(datas);
            InitTable(datas);
        }
        
    }

    private List<TotalCashData> OrderList(List<TotalCashData> list) {
        // A false isGet sorts before true, then cash ascends; OrderBy is stable. Example:
        // (claimed, 100), (unclaimed, 500), (unclaimed, 200) become 200, 500, 100. A new list is
        // returned and the input is left as is.
        List<TotalCashData> newList = list.ToArray().OrderBy(o => o.isGet).ThenBy(o => o.cash).ToList();
        return newList;
    }
    /// <summary>
    /// 生成活动详细信息
    /// </summary>
    private void InitTable(List<TotalCashData> list)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(()=>BaseView.getView<ActivityView>().Finish());
        for (int i = 0; i < list.Count; i++)
        {
            var cash = list[i];
            // As in the one-time view: a positive giveNum with both lists gives the large layout;
            // only choice awards gives the standard row in choice mode; otherwise no row. A zero
            // giveNum shows the fixed awards.
            if (cash.giveNum > 0)
            {
                if (cash.awards != null && cash.awards.Count > 0 && cash.selectAwards != null && cash.selectAwards.Count > 0)
                    InitSelectMessage(cash, combiner);
                else if (cash.selectAwards != null && cash.selectAwards.Count > 0)
                    InitFixMessage(cash, combiner, true);
            }
            else
            {
                InitFixMessage(cash, combiner, false);
            }
        }
        // Unlike an immediate Reposition, this flag makes the table re-lay out on its next update,
        // after icons may have resized rows.
        mTable.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }


    /// <summary>
    /// 生成一份固定的奖励显示
    /// </summary>
    private void InitFixMessage(TotalCashData cash, AsyncCombiner combiner, bool isSelect)
    {
        var go = NGUITools.AddChild(mTable.gameObject, Item);
        go.SetActive(true);
        go.name = cash.id.ToString();
        var count = find<FUILabel>(go.transform, "count");
        // The th edition uses its own text key for the threshold line.
        if(Main.inst.Edition == eEdition.th)
        {
            count.setText(Lang.get("totalCashCon_1", cash.cash));
        }else
        {
            count.setText(Lang.get("totalcashCon", cash.cash));
        }
        
        LoadGetBtn(go.transform, cash);
        var grid = go.GetComponentInChildren<UIGrid>();
        var v = grid.transform.localPosition;
        var selectTitle = go.transform.Find("selectTitle").GetComponent<FUILabel>();
        if (isSelect)
        {
            v.y = -38.5f;
            grid.transform.localPosition = v;
            grid.transform.localScale = Vector3.one * 0.8f;
            selectTitle.text = Lang.get("select_act_hint3", cash.giveNum);
            selectTitle.gameObject.SetActive(true);
            InitItemTable(cash.selectAwards, grid, combiner.CreateAsyncHandle());
        }
        else
        {
            v.y = -28.0f;
            grid.transform.localPosition = v;
            grid.transform.localScale = Vector3.one;
            selectTitle.gameObject.SetActive(false);
            InitItemTable(cash.awards, grid, combiner.CreateAsyncHandle());
        }
    }


    /// <summary>
    /// 生成一份包含有选择物品的显示
    /// </summary>
    private void InitSelectMessage(TotalCashData cash, AsyncCombiner combiner)
    {
        var go = NGUITools.AddChild(mTable.gameObject, mItemBigPrefab.gameObject);
        var goTrans = go.transform;
        go.SetActive(true);
        go.name = cash.id.ToString();
        var count = find<FUILabel>(goTrans, "count");
        if (Main.inst.Edition == eEdition.th)
        {
            count.setText(Lang.get("totalCashCon_1", cash.cash));
        }
        else
        {
            count.setText(Lang.get("totalcashCon", cash.cash));
        }
        
        LoadGetBtn(goTrans, cash);
        goTrans.Find("fixTitle").GetComponent<FUILabel>().text = Lang.get("select_act_hint2");
        goTrans.Find("selectTitle").GetComponent<FUILabel>().text = Lang.get("select_act_hint3", cash.giveNum);
        InitItemTable(cash.awards, goTrans.Find("fixGrid").GetComponent<UIGrid>(), combiner.CreateAsyncHandle());
        InitItemTable(cash.selectAwards, goTrans.Find("selectGrid").GetComponent<UIGrid>(), combiner.CreateAsyncHandle());
    }

    /// <summary>
    /// 根据一份奖励列表，生成指定table的奖励内容
    /// </summary>
    private void InitItemTable(List<AwardData> awards, UIGrid table, AsyncCombiner.AsyncHandle handle)
    {
        var combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);
        for (int i = 0; i < awards.Count; i++)
        {
            InitstanceObj(awards[i], table, combiner.CreateAsyncHandle());
        }
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 每个奖励条目的领取状态显示
    /// </summary>
    private void LoadGetBtn(Transform itemTrans, TotalCashData cash)
    {
        var gotten = itemTrans.Find("get/getted").gameObject;
        var get = itemTrans.Find("get/get").gameObject;
        // Both children are hidden first, then exactly one is shown according to isGet.
        gotten.SetActive(false);
        get.SetActive(false);
        var ss = find<FUILabel>(itemTrans, "get/get/jindu");
        var btn = get.GetComponent<FUIButton>();
        var bgSprite = get.GetComponent<UISprite>();
        var getLabel = find<FUILabel>(itemTrans, "get/get/Label");
        gotten.SetActive(cash.isGet);
        get.SetActive(!cash.isGet);
        if (!cash.isGet)
        {
            // The threshold is met when currentCash is at least cash. Example: 300 of 200 shows
            // collect, one-colour progress, a white enabled button, and a click calls Get. 150 of
            // 200 shows recharge, the current amount in a second colour, and a click jumps by
            // cash.jump.
            if (cash.currentCash >= cash.cash)
            {
                getLabel.setText(Lang.get("collectGetbtn"));
                ss.setText(string.Format("[5C3718]{0}/{1}[-]", cash.currentCash, cash.cash));
                btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                bgSprite.color = DefColor.WHITE;
                btn.OnClickCallback = arg0 => { Get(cash); };
            }
            else
            {
                getLabel.setText(Lang.get("recharge"));
                ss.setText(string.Format("[801316]{0}[-][5C3718]/{1}[-]", cash.currentCash, cash.cash));
                btn.OnClickCallback = arg0 => { ActivityModel.inst.JumpFun(cash.jump); };
            }
        }

    }

    /// <summary>
    /// 生成每个奖励选项
    /// </summary>
    private void InitstanceObj(AwardData award, UIGrid table, AsyncCombiner.AsyncHandle handle)
    {
        // Each award gets a CommonItem made from RootView's Item template under the grid. Its load
        // callback re-lays out the grid and finishes the icon's handle.
        CommonItem com = GetWidgets<CommonItem>(mAwardItem, table.transform);
        ItemUtils.LoadAwardItem(com, award, new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (g, info) =>
        {
            table.repositionNow = true;
            handle.Finish();
        });
    }

    /// <summary>
    /// 领取按钮的点击逻辑
    /// </summary>
    private void Get(TotalCashData cash)
    {
        CallBack callBack = () =>
        {
            // After the claim completes, the activity is reloaded from the model by its id and the
            // entry id as a string, and the rows are rebuilt so the entry moves into the claimed
            // group.
            activity = ActivityModel.inst.RefreshData(activity.id, cash.id.ToString());
            RefreshItem();
        };
        if (cash.giveNum > 0)
        {
            // The choice path only runs when RootView is an ActivityView; otherwise the click does
            // nothing.
            if (RootView != null && RootView is ActivityView)
            {
                ((ActivityView)RootView).OpenSelectRewardView(activity.id, cash.id, cash.giveNum, cash.awards, cash.selectAwards, callBack);
            }
        }
        else{
            // A fixed award is requested with no selection. The reply is shown in an award popup
            // that runs the refresh callback.
            GameNetBase.getNet<ActivityNet>().GetSelectReward(activity.id, cash.id, null,
                (array) =>
                {
                    CommonGetAwardView f = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                    f.ShowAwards(GetAwardList(array), callBack);
                });
        }
        
    }
    
    /// <summary>
    /// Each element of the reply is read as an ErlArray and turned into one AwardData.
    /// </summary>
    private List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> arry = new List<AwardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            arry.Add(new AwardData(arr.Value[i] as ErlArray));
        }
        return arry;
    }

}
