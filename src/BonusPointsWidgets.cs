/*
 * Builds the points-reward list. It copies the model's award list, puts unclaimed rewards first,
 * and creates one BonusPointsItem per entry from a prefab under the grid. Each row gets the item
 * and award-popup templates plus RefreshAwards, which re-sorts and rebuilds the whole list after a
 * claim completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;



public class BonusPointsWidgets : BaseViewWidgets {
    public UIScrollView ScrollRect ;

    private Transform mTrans;
    private Transform mPrefabs;
    private Transform mCommontItem;
    private Transform mGetAwardItem;
    private FUILabel mValueTitleLab;
    private UIGrid mGrid;

    private FUIButton mExitBtn;

    private StolelPracticeModel mModel;
    private List<SPAwardData> mDataList;


    protected override void Awake() {
        base.Awake();
        mTrans = transform;

        mPrefabs = mTrans.Find("PrefabRoot/prefab");
        mValueTitleLab = find<FUILabel>(mTrans, "valueTitle");
        mExitBtn = find<FUIButton>(mTrans, "exitBtn");
        mGrid = find<UIGrid>(mTrans, "ScrollRect/View/Offset");
        mCommontItem = ViewInfo.TransfDic["Item"];
        mGetAwardItem = ViewInfo.TransfDic["GetAwardView"];
        ScrollRect = find<UIScrollView>(mTrans, "ScrollRect/View");

        find<FUILabel>(mTrans, "title/Label").text = Lang.get("Arena_Points");
        find<FUILabel>(mTrans, "hintTitle/Label").text = Lang.get("StolePar_Hint_11");

        mModel = StolelPracticeModel.inst;
        mDataList = mModel.awardList;
    }

    protected override void Start() {
        base.Start();
        mExitBtn.OnClickCallback = (go) => Close();

        InitView();
    }

    private void InitView() {
        OrderByData();
        GiveAwardMessage();
        mValueTitleLab.text = Lang.get("Arena_DailyPoints") + mModel.integralCount;
    }

    private void OrderByData() {
        // OrderBy on a bool puts false before true and keeps the original order within each group,
        // so [A claimed, B, C claimed, D] becomes [B, D, A, C]. ToList makes a new list, which
        // leaves the model's awardList in its own order.
        mDataList = mDataList.OrderBy(o => mModel.IsGet(o.need)).ToList();
    }

    /// <summary>
    /// 显示奖励信息
    /// </summary>
    private void GiveAwardMessage() {
        // The grid is emptied first because each rebuild creates every row again.
        Utils.clearChild(mGrid.transform);
        ScrollRect.ResetPosition();

        if(mDataList != null && mDataList.Count > 0) {
            for(int i = 0; i < mDataList.Count; i++) {
                Transform prefab = mPrefabs;
                BonusPointsItem item = GetWidgets<BonusPointsItem>(prefab, mGrid.transform);
                item.InitWidgets(mDataList[i], mCommontItem, mGetAwardItem, RefreshAwards);
            }
            mGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// 刷新物品
    /// </summary>
    private void RefreshAwards() {
        OrderByData();
        GiveAwardMessage();
    }
}
