/*
 * Shows the fighting-power reward activity as a list: one row for each power target, with its
 * rewards and a claim button. PushData must come after Init. PushData fills the header from the
 * ActivityData, then InitTable rebuilds every row from the stored rows. A row's claim button is
 * enabled only when the player's current total power reaches the row's target. A claim asks the
 * server for the reward. When the award popup closes, the table is rebuilt from the updated rows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fighting-power reward activity (active_rank_power): one row per power target with its
/// rewards; a row can be claimed once the player's total fighting power reaches the target.
/// Laid out like the other reward-list activities (Scroll/Table rows from the "item" template).
/// </summary>
public class FightValueRewardView : BaseViewWidgets
{
    FUILabel mDesc;
    FUILabel mTime;
    FUILabel mPower;
    FUITexture mRoleTexture;
    UITable mTable;
    GameObject mItemPrefab;
    Transform mCommonItem;
    GmRoleMessage mGmRoleMessage;
    ActivityRestTime mRestTime;

    ActivityData mActivity;
    List<FightValueRewardData> mRows;

    public override void Init()
    {
        base.Init();
        Transform t = transform;
        mTime = Utils.FindObj<FUILabel>(t, "time");
        mDesc = Utils.FindObj<FUILabel>(t, "desc/Label");
        mPower = Utils.FindObj<FUILabel>(t, "power");
        mRoleTexture = Utils.FindObj<FUITexture>(t, "Container/heroIcon");
        mTable = Utils.FindObj<UITable>(t, "Scroll/Table");
        mItemPrefab = t.Find("item").gameObject;
        mCommonItem = RootView.ViewInfo.TransfDic["Item"];
        mGmRoleMessage = t.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();
        mRestTime = t.Find("restTime").gameObject.AddComponent<ActivityRestTime>();
    }

    public void PushData(ActivityData act)
    {
        mActivity = act;
        // If act.obj is null or not a list of FightValueRewardData, this is an empty list, so the
        // table gets no rows.
        mRows = act.obj as List<FightValueRewardData> ?? new List<FightValueRewardData>();
        mGmRoleMessage.GmRoleMessageShow(act);
        mRestTime.CheckHaveRest(act, () => { });
        if (mDesc != null) mDesc.text = act.desc;
        if (mTime != null) mTime.text = ActivityModel.inst.getActivityEndTimeStr(act);
        if (mPower != null) mPower.text = BagModel.inst.GetAllFighing(false).ToString();
        // The icon loads asynchronously, so the callback checks that this view still exists before
        // it adjusts the texture.
        if (mRoleTexture != null) mRoleTexture.load(act.GetRoleIcon(), () => { if (this) act.MakeHroIconPerfect(mRoleTexture); });
        InitTable();
    }

    void InitTable()
    {
        Utils.clearChild(mTable.transform);
        // ActivityView.Finish runs once, after the reward icons of all rows have loaded.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() => BaseView.getView<ActivityView>().Finish());
        // Power is read once for all rows. For example, at 12000 a 10000 target is claimable and a
        // 15000 target is disabled.
        int power = BagModel.inst.GetAllFighing(false);
        for (int i = 0; i < mRows.Count; i++)
        {
            FightValueRewardData row = mRows[i];
            GameObject go = NGUITools.AddChild(mTable.gameObject, mItemPrefab);
            go.SetActive(true);
            go.name = row.id.ToString();
            find<FUILabel>(go.transform, "count").text = row.fightValue.ToString();
            LoadGetBtn(go.transform, row, power);
            UIGrid grid = go.GetComponentInChildren<UIGrid>();
            AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
            // Each row has its own combiner. Its completion finishes the row's handle in the outer
            // combiner only after every reward icon of that row has called back.
            AsyncCombiner items = new AsyncCombiner();
            items.AddCompletionCall(handle.Finish);
            for (int j = 0; j < row.giveList.Count; j++)
            {
                AsyncCombiner.AsyncHandle itemHandle = items.CreateAsyncHandle();
                CommonItem com = GetWidgets<CommonItem>(mCommonItem, grid.transform);
                ItemUtils.LoadAwardItem(com, row.giveList[j], new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (g, info) =>
                {
                    grid.repositionNow = true;
                    itemHandle.Finish();
                });
            }
            // For a row with no rewards, this finishes the row's handle at once.
            items.RefreshAsyncHandles();
        }
        mTable.Reposition();
        // With no rows, or with every load already done, this calls ActivityView.Finish right
        // away.
        combiner.RefreshAsyncHandles();
    }

    void LoadGetBtn(Transform itemTrans, FightValueRewardData row, int power)
    {
        GameObject gotten = itemTrans.Find("get/getted").gameObject;
        GameObject get = itemTrans.Find("get/get").gameObject;
        gotten.SetActive(row.get);
        get.SetActive(!row.get);
        // A row that is already claimed gets no click handler.
        if (row.get) return;
        bool reached = power >= row.fightValue;
        FUIButton btn = get.GetComponent<FUIButton>();
        btn.isEnabled = reached;
        find<FUILabel>(get.transform, "Label").text = Lang.get("collectGetbtn");
        btn.OnClickCallback = go =>
        {
            GameNetBase.getNet<ActivityNet>().GetSelectReward(mActivity.id, row.id, null, array =>
            {
                // The row and the activity model are updated before the destroyed-view check, so
                // they change even if the view has closed.
                row.get = true;
                ActivityModel.inst.RefreshActivityDataGet(true);
                if (this == null) return;
                List<AwardData> awards = AwardData.ParseServerAwards(array);
                CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                // Closing the award popup rebuilds the table, so the claimed row shows as gotten.
                view.ShowAwards(awards, InitTable);
            });
        };
    }
}
