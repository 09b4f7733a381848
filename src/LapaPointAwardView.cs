/*
 * Shows one point-threshold reward of the slot activity and lets the player page through every
 * entry in LapaActivityModel.Inst.PointAward and claim it. SetData must run before anything reads
 * mData, because InitData and RefreshGetState dereference it. The left and right buttons wrap the
 * index and call SetData again, which rebuilds the tips, the claim state and the item grid. A
 * successful claim marks the id in HadGetAward, opens the shared reward popup, refreshes the root
 * LapaActivityView and closes this panel.
 */
using UnityEngine;


/// <summary>
///     拉霸-奖励预览
/// </summary>
public class LapaPointAwardView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTips;
    private FUIButton mCloseBtn;

    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;
    private FUIButton mGetBtn;

    private UIGrid mGrid;

    private GameObject mHadGet;

    private LapaPointAwardData mData;
    /// <summary>
    /// Position of mData inside PointAward, used only by the arrow buttons to step and wrap.
    /// </summary>
    private int mIndex = 0;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mLeftBtn = mContent.Find("leftBtn").GetComponent<FUIButton>();
        mRightBtn = mContent.Find("rightBtn").GetComponent<FUIButton>();
        mGetBtn = mContent.Find("getBtn").GetComponent<FUIButton>();

        mGrid = mContent.Find("panel/grid").GetComponent<UIGrid>();
        mHadGet = mContent.Find("hadGet").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
        mLeftBtn.OnClickCallback = OnLeftClick;
        mRightBtn.OnClickCallback = OnRightClick;
        mGetBtn.OnClickCallback = OnGetClick;
    }

    //设置数据
    public void SetData(int index, LapaPointAwardData data)
    {
        mIndex = index;
        mData = data;
        InitData();
    }

    private void InitData()
    {
        mTips.setText(Lang.get("Lapa_awardDesc", mData.point));
        RefreshGetState();
        //初始化奖励
        Utils.clearChild(mGrid.transform);
        Transform itemObj = ParentView.ViewInfo.DicGet("CommonItem");
        for (int i = 0; i < mData.award.Count; i++)
        {
            var item = GetWidgets<CommonItem>(itemObj, mGrid.transform);
            ItemUtils.LoadAwardItem(item, mData.award[i], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true
            }, (go, info) =>
            {
                // The grid is re-laid out each time an item finishes loading, so the layout
                // settles once the last item is ready.
                mGrid.Reposition();
            });
        }
    }

    private void RefreshGetState()
    {
        // A claimed entry hides the claim button and shows the claimed marker instead.
        if (LapaActivityModel.Inst.HadGetAward.ContainsKey(mData.id))
        {
            mGetBtn.gameObject.SetActive(false);
            mHadGet.SetActive(true);
        }
        else
        {
            mHadGet.SetActive(false);
            mGetBtn.gameObject.SetActive(true);
            // The button is enabled only once the player's points reach the threshold. With 120
            // points, a threshold of 100 gives the normal state and 150 gives the disabled state.
            if (LapaActivityModel.Inst.Point >= mData.point) mGetBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            else mGetBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnLeftClick(GameObject go)
    {
        mIndex--;
        // Wraps from the first entry to the last. With 5 entries, index 0 becomes 4.
        if (mIndex < 0) mIndex = LapaActivityModel.Inst.PointAward.Length - 1;
        SetData(mIndex, LapaActivityModel.Inst.PointAward[mIndex]);
    }

    private void OnRightClick(GameObject go)
    {
        mIndex++;
        // Wraps from the last entry to the first. With 5 entries, index 4 becomes 0.
        if (mIndex >= LapaActivityModel.Inst.PointAward.Length) mIndex = 0;
        SetData(mIndex, LapaActivityModel.Inst.PointAward[mIndex]);
    }

    private void OnGetClick(GameObject go)
    {
        // The request is keyed by the activity id and the point threshold, not by mData.id.
        // mData.id is used only for the local claimed record.
        GameNetBase.getNet<LapaActivityNet>().GetAward(LapaActivityModel.Inst.ActivityData.id, mData.point, () =>
        {
            // The guard keeps a repeated callback from adding the same key twice.
            if (!LapaActivityModel.Inst.HadGetAward.ContainsKey(mData.id))
                LapaActivityModel.Inst.HadGetAward.Add(mData.id, 0);
            var view = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), transform.parent);
            view.ShowAwards(LapaActivityModel.Inst.GetPointAward, null);
            view.CloseCallBack = () =>
            {
                var currView = (LapaActivityView)RootView;
                // The item count refresh is deferred through DelayRun and happens only when the
                // reward popup closes.
                currView.DelayRun(currView.RefreshItemCount);

            };
            ((LapaActivityView)RootView).RefreshBox();

            // The claim state is refreshed before Close so the view shows the claimed marker.
            RefreshGetState();
            Close();
        });
    }
}
