/*
 * Shows one score-threshold reward row: the score needed, its reward items, and either a claim
 * button or a claimed mark. InitWidgets stores the data, the two prefabs and the refresh callback,
 * sets the claim state, then rebuilds the item grid from the item prefab. A click asks the server
 * through FishingNet. When it answers, the threshold is added to FishingModel.DrawList, the row's
 * state is redrawn, the FishingView red point is refreshed, and a reward popup is built from the
 * second prefab. Awake must run before InitWidgets, and the button only responds once Start has
 * wired it.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

/*
 * 积分鱼
 */
public class FishPointsItem : BaseViewWidgets
{
    private FUILabel mValueLab;
    private FUILabel mHintLab;
    private FUIButton mBtn;
    private UIGrid mGrid;

    private Transform mTrans;

    private GameObject mGet;

    private Transform mCommonItem;
    private Transform mGetAwardItem;

    /// <summary>
    /// score is the number of points needed and also the key for the claimed check. datas lists the
    /// reward items shown and handed to the popup.
    /// </summary>
    protected SFAwardData mData;

    protected FWAwardRankData mDataRank;

    private CallBack mRefreshCall;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mGet = mTrans.Find("hasGet").gameObject;
        mValueLab = find<FUILabel>(mTrans, "PointsValue/Num");
        mHintLab = find<FUILabel>(mTrans, "GetReward/Label");
        mBtn = find<FUIButton>(mTrans, "GetReward/BtnGetReward");
        mGrid = find<UIGrid>(mTrans, "ScrollRect/Offset");

       
    }

    protected override void Start()
    {
        base.Start();
        // The click handler is attached in Start, not Awake, so the button does nothing until
        // Start has run.
        mBtn.OnClickCallback = GetAwardEvent;

        
         
    }

    public void InitWidgets(SFAwardData data, Transform item, Transform getShow,CallBack refreshAwards ) 
    {
        mData = data;
        mCommonItem = item;
        mGetAwardItem = getShow;
        mRefreshCall = refreshAwards;
        SetGetState();
        mValueLab.text = mData.score.ToString();
        AwardItemShow();
    }

    private void AwardItemShow()
    {
        // Clearing first keeps repeated InitWidgets calls from stacking duplicate items.
        // repositionNow asks the grid to lay out the new children.
        Utils.clearChild(mGrid.transform);
        for(int i=0;i<mData.datas.Count;i++)
        {
            GetAwardItem(mData.datas[i]);
        }
        mGrid.repositionNow = true;
    }

    private void GetAwardItem(AwardData award)
    {
        CommonItem ui = GetWidgets<CommonItem>(mCommonItem, mGrid.transform);
        ItemUtils.LoadAwardItem(ui, award, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Scroll = true,
            C_ShowTips = true
        });
    }

    private void SetGetState()
    {
        // A claimed threshold hides both the button and the hint. Otherwise the hint always shows,
        // while the button and the outline effect appear only when the player has enough points.
        var b = IsGet();
        if (b)
        {
            mGet.SetActive(true);
            mBtn.gameObject.SetActive(false);
            mHintLab.gameObject.SetActive(false);
        }
        else
        {
            // Enough points means integralCount >= score. With 100 points, a 100-point row is
            // claimable and a 101-point row is not.
            var a = IsFull();
            mGet.SetActive(false);
            mBtn.gameObject.SetActive(a);
            mHintLab.gameObject.SetActive(true);

            mHintLab.text = a ?
                Lang.get("collectGetbtn") :
                Lang.get("FishQuestion_lackIntegral");
            mHintLab.effectStyle = a ?
                UILabel.Effect.Outline :
                UILabel.Effect.None;
        }
    }

    private bool IsGet()
    {
        // The claimed check is keyed by this row's score.
        return FishingModel.inst.IsGet(mData.score);
    }

    private bool IsFull()
    {
        if (FishingModel.inst.integralCount >= mData.score )
            return true;
        return false;
    }

    private void GetAwardEvent(GameObject go)
    {
        Log.l("--------->领取奖励");
        // The request sends the activity UID cast to int and the score. The list passed to the
        // callback is not read; the popup shows mData.datas instead.
        GameNetBase.getNet<FishingNet>().FishingAward((int)FishingModel.inst.ActivityUID, mData.score, (List<AwardData> list) =>
        {
            Log.l("--------->领取奖励 成功");
            // The score is stored as a string. SetGetState right after re-reads the claimed state
            // through FishingModel.IsGet.
            FishingModel.inst.DrawList.Add(mData.score.ToString());
            SetGetState();
            //领取奖励动画
            FishingView view = BaseView.getView<FishingView>();
            view.UpdateRedPoint();
            // The popup is parented under the fishing view and receives the refresh callback
            // passed into InitWidgets.
            CommonGetAwardView camp = GetWidgets<CommonGetAwardView>(mGetAwardItem, view.transform);
            camp.ShowAwards(mData.datas, mRefreshCall);
        });
    }

}
