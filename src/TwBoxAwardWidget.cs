/*
 * Lists point-threshold box rewards from ThreeWorldModel.inst.boxAwards next to the current
 * playCount. Rows are ordered with claimable boxes first, then boxes not yet reached, then claimed
 * boxes, and ties go by numeric sid. The first fill creates one TwBoxItem per entry; later
 * refreshes reuse the existing children by position. After a claim, a row calls ShowGetAward,
 * which opens the award popup and re-sorts and refreshes all rows when the popup finishes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TwBoxAwardWidget : BaseViewWidgets
{
    UIGrid rewardItemRoot;
    UILabel todayPoints;
    FUIButton closeBtn;
    UILabel rewardDes;
    Transform mItem;
    Transform mItemPre;

    List<TwBoxData> mDatas;
    string getIndex;
    Dictionary<string, ArenaPointsRewardItem> rewardItems;

    ArenaPointsRewardInfo mArenaPointsRewardInfo;

    protected override void Awake()
    {
        base.Awake();
        rewardItemRoot = this.transform.GetComponentInChildren<UIGrid>();
        todayPoints = Utils.FindObj<UILabel>(transform, "PointsValue");
        closeBtn = Utils.FindObj<FUIButton>(transform, "BtnClose");
        rewardDes = Utils.FindObj<UILabel>(todayPoints.transform, "Title");
        mItem = ViewInfo.TransfDic["Item"];
        mItemPre = ViewInfo.TransfDic["RewardItem"];
        // mDatas starts as the model's list; LinqStor replaces it with a new sorted list instead
        // of reordering the model's list.
        mDatas = ThreeWorldModel.inst.boxAwards;
    }

    protected override void Start()
    {
        base.Start();
        closeBtn.OnClickCallback = OnCloseEvnent;
        InitView();
    }

    void InitView()
    {
        todayPoints.text = ThreeWorldModel.inst.playCount.ToString();
        // Clearing the grid makes UpdateItems take the creation branch.
        Utils.clearChild(rewardItemRoot.transform);
        UpdateItems();
    }

    void UpdateItems()
    {
        if (mDatas.Count > 0) LinqStor();
        TwBoxItem item;
        TwBoxAwardConfig baseData;
        Transform container = rewardItemRoot.transform;
        if (container.childCount <= 0)
        {
            for (int i = 0; i < mDatas.Count; i++)
            {
                baseData = mDatas[i].baseData;
                item = GetWidgets<TwBoxItem>(mItemPre, container);
                item.transform.name = baseData.id;
                item.itemTemp = mItem;
                item.InitItem(mDatas[i]);
            }
            rewardItemRoot.Reposition();
        }
        else
        {
            // Child i is paired with mDatas[i] after sorting, so a row may now show a different
            // box; InitItem rewrites every row. The GameObject name is set from the id only at
            // creation.
            for (int i = 0; i < mDatas.Count; i++)
            {
                baseData = mDatas[i].baseData;
                item = container.GetChild(i).GetComponent<TwBoxItem>();
                item.InitItem(mDatas[i]);
            }
        }
    }

    public void ShowGetAward(TwBoxData data)
    {
        Audio.PlaySound("EffectUI/common_get_goods");
        // Reads the reward array that the popup displays.
        int[][] rewards = data.baseData.rwardArr;
        Transform aw = ViewInfo.TransfDic["GetAwardView"];
        var view = GetWidgets<CommonGetAwardView>(aw, transform.parent);
        view.ShowAwards(rewards, () =>
        {
            // Runs after the popup finishes, so the sort and row states reflect the claim.
            UpdateItems();
        });
    }

    void LinqStor()
    {
        // Example: with playCount 50, an unclaimed 30-point box scores 1, an 80-point box scores 0
        // and a claimed box scores -1; descending order gives 1, 0, -1, and ties fall back to
        // ascending numeric sid.
        var news = mDatas.OrderByDescending(child => GetSort(child)).ThenBy(child => child.sid.ToInt());
        mDatas = news.ToList();
    }

    int GetSort(TwBoxData box)
    {
        if (box.isGet) return -1;
        if (ThreeWorldModel.inst.playCount >= box.baseData.points)
            return 1;
        return 0;
    }

    private void OnCloseEvnent(GameObject go)
    {
        (RootView as ThreeWorldView).SetBoxRedPoint();
        // The cast assumes the root view is a ThreeWorldView; the red point is refreshed before
        // closing.
        OnClose();
    }

}
