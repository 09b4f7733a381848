/*
 * Builds the one-time recharge activity panel, which lists reward entries that each have a claim
 * button driven by the OnceRecharge data held in the activity. Init finds the widgets, loads the
 * fixed textures and attaches the role and remaining-time components, so it must run before Load.
 * Load stores the activity, fills the header and rebuilds the table; an OnceRechargeRefresh event
 * carrying the same activity id runs Load again. Each row picks a fixed or a larger
 * fixed-plus-choice layout, and nested AsyncCombiner handles pass down to every award icon, with
 * ActivityView.Finish registered as the outer completion call. Claiming opens the recharge view, a
 * reward selection view or a network request, then bumps the local record and rebuilds the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnceRechargeView : BaseViewWidgets {

    FUILabel mTime;                 // 活动时间
    FUILabel mDesc;                 // 活动说明
    FUITexture mRoleTexture;        // 活动人物
    UIScrollView scroll;            // 滚动
    UITable mTable;                 // 活动内容表
    Transform mTrans;               // 本身
    Transform mCommonItem;
    GameObject mItemPrefab;         // 奖励物品模板
    Transform mItemBigPrefab;       // 可选择类型的奖励物品模板
    
    ActivityData mActivity;         // 本活动对应的数据结构
    OnceRecharge mOnceRecharge;     // 活动数据结构的外层包（保存了目标次数等信息）
    GmRoleMessage mGmRoleMessage;   // 活动头上的人物信息
    ActivityRestTime mRestTime;     // 活动结束时间


    public override void Init()
    {
        base.Init();
        mTrans = transform;
        // 初始化基本组件
        mTime = Utils.FindObj<FUILabel>(mTrans, "time");
        mDesc = Utils.FindObj<FUILabel>(mTrans, "desc/Label");
        mRoleTexture = Utils.FindObj<FUITexture>(mTrans, "Container/heroIcon");
        scroll = Utils.FindObj<UIScrollView>(mTrans, "Scroll");
        mTable = Utils.FindObj<UITable>(mTrans, "Scroll/Table");
        mCommonItem = RootView.ViewInfo.TransfDic["Item"];
        mItemPrefab = mTrans.Find("item").gameObject;
        mItemBigPrefab = mTrans.Find("itemBigPrefab");
        var bg = Utils.FindObj<FUITexture>(mTrans, "bg");
        bg.load("BgTexture/tex_0", null);
        var title = Utils.FindObj<FUITexture>(mTrans, "Title");
        title.load("activity/title/cash", ()=>{
            // The texture load finishes later, and Unity's bool conversion of a destroyed
            // component is false, so the callback skips MakePixelPerfect if the view is gone by
            // then.
            if(this) title.MakePixelPerfect();
        });
        var titleBg = Utils.FindObj<FUITexture>(mTrans, "Title/bg");
        titleBg.load("activity/guang", ()=>{
            if (this) titleBg.MakePixelPerfect();
        });
        // The component is added at runtime and prepared here, because Load calls
        // GmRoleMessageShow on it.
        mGmRoleMessage = mTrans.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();
        mRestTime = base.transform.Find("restTime").gameObject.AddComponent<ActivityRestTime>();
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvent.add(eEventName.OnceRechargeRefresh, UpdateThis);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This removes the subscription made in Start, so the global event no longer calls
        // UpdateThis on a destroyed view.
        GlobalEvent.remove(eEventName.OnceRechargeRefresh, UpdateThis);
    }

    public void Load(ActivityData act)
    {
        mActivity = act;
        // The activity payload must be an OnceRecharge, or this cast throws InvalidCastException.
        mOnceRecharge = (OnceRecharge)act.obj;
        mGmRoleMessage.GmRoleMessageShow(act);
        mRestTime.CheckHaveRest(act, () => { });
        mDesc.text = mActivity.desc;
        mRoleTexture.load(mActivity.GetRoleIcon(), () => { if (this) mActivity.MakeHroIconPerfect(mRoleTexture); });
        mTime.text = ActivityModel.inst.getActivityEndTimeStr(mActivity);
        InitTable();
    }

    private void UpdateThis(params object[] args)
    {
        if (args != null && args[0] is ActivityData )
        {
            var data = args[0] as ActivityData;
            // Refreshes for other activities are ignored. This comparison needs mActivity, so Load
            // must have run before the event arrives.
            if (data.id.Equals(mActivity.id))
            {
                Load(data);
            }
        }
        
    }

    private void InitTable()
    {
        // Old rows are removed first, so a rebuild after a claim or refresh does not duplicate
        // entries.
        Utils.clearChild(mTable.transform);
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() => BaseView.getView<ActivityView>().Finish());
        OnceEntryData data;
        int count = mOnceRecharge.GetEntryCount();
        for(int i = 0; i < count; i++)
        {
            data = mOnceRecharge.GetEntryWithIndex(i);
            // A positive giveNum means the player chooses awards. Both lists non-empty gives the
            // large layout. Only a choice list gives the standard row in choice mode. No choice
            // list adds no row. Example: giveNum 2, fixAward 1 item, selectAward 3 items:
            // InitSelectMessage. With giveNum 0 the row always shows fixAward.
            if (data.giveNum > 0)
            {
                if (data.fixAward != null && data.fixAward.Count > 0 && data.selectAward != null && data.selectAward.Count > 0)
                    InitSelectMessage(data, combiner);
                else if (data.selectAward != null && data.selectAward.Count > 0)
                    InitFixMessage(data, combiner, true);
            }
            else
            {
                InitFixMessage(data, combiner, false);
            }
        }
        mTable.Reposition();
        // Every row handle is created in the loop above before this call, so the combiner knows
        // all pending loads.
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 生成一份固定的奖励显示
    /// </summary>
    private void InitFixMessage(OnceEntryData data, AsyncCombiner combiner, bool isSelect)
    {
        var go = NGUITools.AddChild(mTable.gameObject, mItemPrefab);
        go.SetActive(true);
        go.name = data.sid;
        var count = find<FUILabel>(go.transform, "count");
        count.text = Main.inst.Edition == eEdition.th ? Lang.get("Act_Once_Recharge_Hint12", data.rmb) : Lang.get("Act_Once_Recharge_Hint1", data.rmb);
        LoadGetBtn(go.transform, data);
        var grid = go.GetComponentInChildren<UIGrid>();
        var v = grid.transform.localPosition;
        var selectTitle = go.transform.Find("selectTitle").GetComponent<FUILabel>();
        if (isSelect)
        {
            // Choice mode lowers the grid and scales it to 0.8 to leave room for the visible
            // selectTitle. Fixed mode restores the scale to 1 and hides the title.
            v.y = -38.5f;
            grid.transform.localPosition = v;
            grid.transform.localScale = Vector3.one * 0.8f;
            selectTitle.text = Lang.get("select_act_hint3", data.giveNum);
            selectTitle.gameObject.SetActive(true);
            InitItemTable(data.selectAward, grid, combiner.CreateAsyncHandle());
        }
        else
        {
            v.y = -28.0f;
            grid.transform.localPosition = v;
            grid.transform.localScale = Vector3.one;
            selectTitle.gameObject.SetActive(false);
            InitItemTable(data.fixAward, grid, combiner.CreateAsyncHandle());
        }
    }


    /// <summary>
    /// 生成一份包含有选择物品的显示
    /// </summary>
    private void InitSelectMessage(OnceEntryData data, AsyncCombiner combiner)
    {
        var go = NGUITools.AddChild(mTable.gameObject, mItemBigPrefab.gameObject);
        var goTrans = go.transform;
        go.SetActive(true);
        go.name = data.sid;
        var count = find<FUILabel>(goTrans, "count");
        count.text = Main.inst.Edition == eEdition.th ? Lang.get("Act_Once_Recharge_Hint12", data.rmb) : Lang.get("Act_Once_Recharge_Hint1", data.rmb);
        LoadGetBtn(go.transform, data);
        goTrans.Find("fixTitle").GetComponent<FUILabel>().text = Lang.get("select_act_hint2");
        goTrans.Find("selectTitle").GetComponent<FUILabel>().text = Lang.get("select_act_hint3", data.giveNum);
        InitItemTable(data.fixAward,    goTrans.Find("fixGrid").GetComponent<UIGrid>(), combiner.CreateAsyncHandle());
        InitItemTable(data.selectAward, goTrans.Find("selectGrid").GetComponent<UIGrid>(), combiner.CreateAsyncHandle());
    }

    /// <summary>
    /// 根据一份奖励列表，生成指定table的奖励内容
    /// </summary>
    private void InitItemTable(List<AwardData> awards, UIGrid table, AsyncCombiner.AsyncHandle handle)
    {
        // The inner combiner's completion call finishes the handle from the row, so that row
        // counts as done only after the combiner finishes its own per-icon handles.
        var combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);
        for (int i = 0; i < awards.Count; i++)
        {
            InitstanceObj(awards[i], table, combiner.CreateAsyncHandle());
        }
        // The grid is flagged to re-lay out on its next update. Each icon callback sets the flag
        // again as it loads.
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 每个奖励条目的领取状态显示
    /// </summary>
    private void LoadGetBtn(Transform itemTrans, OnceEntryData data)
    {
        var gotten = itemTrans.Find("get/getted").gameObject;
        var get = itemTrans.Find("get/get").gameObject;
        var state = mOnceRecharge.GetEntryState(data);
        // State 2 shows the claimed mark. Any other state shows the button, labelled for recharge
        // when 0 and for collecting otherwise.
        if (state == 2)
        {
            //已领取
            gotten.SetActive(true);
            get.SetActive(false);
        }
        else
        {
            gotten.SetActive(false);
            get.SetActive(true);
            // With no record the progress reads 0. Example: sCount 1 and allCount 3 feed the hint
            // text as 1 and 3.
            int curCount = 0; 
            OnceEntryRecord record = mOnceRecharge.GetOnceEntryRecord(data);
            if(record != null)
                curCount = record.sCount;
            find<FUILabel>(get.transform, "jindu").text = Lang.get("Act_Once_Recharge_Hint2", curCount, data.allCount);
            find<FUILabel>(get.transform, "Label").text = state == 0 ? Lang.get("recharge") : Lang.get("collectGetbtn");
            // The click handler captures the state and record from this build. A claim rebuilds
            // the table, so later clicks see fresh values.
            get.GetComponent<FUIButton>().OnClickCallback = (go) => { GetAwardClickEvent(data, record, state); };
        }
    }

    /// <summary>
    /// 生成每个奖励选项
    /// </summary>
    private void InitstanceObj(AwardData award, UIGrid table, AsyncCombiner.AsyncHandle handle)
    {
        // Each award gets a CommonItem widget made from the shared Item template in RootView. Its
        // load callback re-lays out the grid and finishes this icon's handle.
        CommonItem com = GetWidgets<CommonItem>(mCommonItem, table.transform);
        ItemUtils.LoadAwardItem(com, award, new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go, info) =>
        {
            table.repositionNow = true;
            handle.Finish();
        });
    }


    /// <summary>
    /// 领取按钮的点击逻辑
    /// </summary>
    private void GetAwardClickEvent(OnceEntryData data, OnceEntryRecord record, int state)
    {
        if(state == 0)
        {
            Log.l("打开充值界面");
            GlobalEvent.dispatch(eEventName.ReChargeShow);
        }
        else if(state == 1)
        {
            Log.l("可领取奖励");
            // After a claim, the local record count rises by one, activity data is refreshed, and
            // the table is rebuilt so the row shows its new progress or claimed state.
            CallBack callback = () =>
            {
                record.sCount += 1;
                ActivityModel.inst.RefreshActivityDataGet(true);
                InitTable();
            };
            if (data.giveNum > 0)
            {
                // The choice path only runs when RootView is an ActivityView; otherwise the click
                // does nothing.
                if (RootView != null && RootView is ActivityView)
                {
                    ((ActivityView)RootView).OpenSelectRewardView(mActivity.id, Utils.StrToInt(data.sid), data.giveNum, data.fixAward, data.selectAward, callback);
                }
            }
            else
            {
                // No selection is sent for a fixed award. The reply array becomes an award list
                // for the popup, which is given the rebuild callback.
                GameNetBase.getNet<ActivityNet>().GetSelectReward(mActivity.id, Utils.StrToInt(data.sid), null, 
                    (array) =>
                    {
                        CommonGetAwardView f = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                        f.ShowAwards(GetAwardList(array), callback);
                    });
            }
        }
    }
    /// <summary>
    /// Each element of the reply is read as an ErlArray and passed to the AwardData constructor.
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
