/*
 * One row of the points-reward list. It shows the points a reward needs, lays out that reward's
 * items in its grid, and shows or hides a claim button based on StolelPracticeModel. InitWidgets
 * takes the data, the item and award-popup templates and the list's refresh callback, then draws
 * the state and the items. A click sends GetAward with the activity id and mData.need. On success
 * the model records the claim, the row redraws, the view's red point updates, and an award popup
 * opens and is handed the refresh callback.
 */
using UnityEngine;


public class BonusPointsItem : BaseViewWidgets {
    private FUILabel mValueLab;
    private FUILabel mHintLab;
    private FUIButton mBtn;
    private UIGrid mGrid;
    private Transform mTrans;
    private GameObject mGet;
    private Transform mCommonItem;
    private Transform mGetAwardItem;

    protected SPAwardData mData;
    private CallBack mRefreshCall;

    protected override void Awake() {
        base.Awake();
        mTrans = transform;

        mGet = mTrans.Find("hasGet").gameObject;
        mValueLab = find<FUILabel>(mTrans, "PointsValue/Num");
        mHintLab = find<FUILabel>(mTrans, "GetReward/Label");
        mBtn = find<FUIButton>(mTrans, "GetReward/BtnGetReward");
        mGrid = find<UIGrid>(mTrans, "ScrollRect/Offset");
    }

    protected override void Start() {
        base.Start();
        mBtn.OnClickCallback = GetAwardEvent;
    }

    public void InitWidgets(SPAwardData data, Transform item, Transform getShow, CallBack refreshAwards) {
        mData = data;
        mCommonItem = item;
        mGetAwardItem = getShow;
        mRefreshCall = refreshAwards;

        mValueLab.text = mData.need.ToString();

        SetGetState();
        AwardItemShow();
    }

    /// <summary>
    /// 奖励物品显示
    /// </summary>
    private void AwardItemShow() {
        for(int i = 0; i < mData.giveItems.Count; i++) {
            GetAwardItem(mData.giveItems[i]);
        }
        // This is set once, after every item is added, so the grid lays them all out together.
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// 显示物品
    /// </summary>
    private void GetAwardItem(AwardData award) {
        CommonItem commonItem = GetWidgets<CommonItem>(mCommonItem, mGrid.transform);
        ItemUtils.LoadAwardItem(commonItem, award, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_ShowTips = true });
    }

    /// <summary>
    /// 设置领取状态
    /// </summary>
    private void SetGetState() {
        // There are three states. A claimed reward shows hasGet alone. An unclaimed reward with
        // enough points shows the button and an outlined hint. An unclaimed reward without enough
        // points shows only the plain hint.
        bool isGet = IsGet();
        if(isGet) {
            mGet.SetActive(true);
            mBtn.gameObject.SetActive(false);
            mHintLab.gameObject.SetActive(false);
        } else {
            bool full = IsFull();
            mGet.SetActive(false);
            mBtn.gameObject.SetActive(full);
            mHintLab.gameObject.SetActive(true);
            mHintLab.text = full ? Lang.get("collectGetbtn") : Lang.get("ScriptLang_149");
            mHintLab.effectStyle = full ? UILabel.Effect.Outline : UILabel.Effect.None;
        }
    }

    /// <summary>
    /// 是否已经领取
    /// </summary>
    private bool IsGet() {
        return StolelPracticeModel.inst.IsGet(mData.need);
    }

    /// <summary>
    /// 积分是否达到
    /// </summary>
    private bool IsFull() {
        // The target is reached when integralCount is at least need: with need 100, a count of 100
        // qualifies and 99 does not.
        if(StolelPracticeModel.inst.integralCount < mData.need) return false;
        return true;
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void GetAwardEvent(GameObject go) {
        GameNetBase.getNet<StolelPracticeNet>().GetAward(StolelPracticeModel.inst.activityData.id, mData.need, GetSuccessCallBack);
    }

    /// <summary>
    /// 领取成功回调
    /// </summary>
    private void GetSuccessCallBack() {
        // need doubles as the key for the claimed record, so the SetGetState call right after it
        // reads the row as claimed.
        StolelPracticeModel.inst.AddToGet(mData.need);
        SetGetState();

		var v = BaseView.getView<StolelPracticeView>();
		v.UpdateRedPoint();

        var getShow = GetWidgets<CommonGetAwardView>(mGetAwardItem, v.transform);
        getShow.ShowAwards(mData.giveItems, mRefreshCall);
    }
}
