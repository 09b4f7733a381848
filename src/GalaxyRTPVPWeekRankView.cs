/*
 * Shows last week's ranked-battle settlement and lets the player claim its rewards. Start builds
 * everything once from the GalaxyRTPVPModel.Inst.WeekAward snapshot held in mData: head, grade
 * from the week's integral, week statistics and one item per award. The close button is hidden and
 * CloseCallBack is replaced by an empty handler, so the panel offers Get as its visible way out.
 * Get sends the claim request; its callback copies the awards, clears WeekAward, shows the award
 * popup and, when that popup finishes, closes this panel and dispatches GalaxyRTPVPInfoChange.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalaxyRTPVPWeekRankView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPWeekRankView";
    private Transform mContent;
    private Transform mHeadRoot;
    private FUILabel mTitle;
    private FUILabel mUserName;
    private FUILabel mServerName;
    private FUITexture mGrade;
    private FUILabel mGradeName;
    private FUILabel mTotalNum;
    /// <summary>
    /// Despite being bound to the "winPercent" node path, this label shows mData.LastRank.
    /// </summary>
    private FUILabel mLaskRank;
    private FUILabel mWinNum;
    private FUILabel mloseNum;
    private FUIButton mClose;
    private UIGrid mWeekAwardGrid;
    private FUIButton mGetBtn;
    private Transform mHeadPre;
    private Transform mItemPre;
    /// <summary>
    /// Snapshot of GalaxyRTPVPModel.Inst.WeekAward taken in InitView; it stays referenced here
    /// after the model's field is set to null.
    /// </summary>
    private GalaxyRTPVPWeekAwardData mData;

    public override void Init()
    {
        base.Init();

        mContent = transform.Find("Content");
        mHeadRoot = mContent.Find("HeadRoot");
        mTitle = find<FUILabel>(mContent, "title");
        mClose = find<FUIButton>(mContent, "Close");
        mUserName = find<FUILabel>(mContent, "name");
        mServerName = find<FUILabel>(mContent, "serverName");
        mGrade = find<FUITexture>(mContent, "grade");
        mGradeName = find<FUILabel>(mContent, "grade/name");
        mTotalNum = find<FUILabel>(mContent, "weekStatistics/total/val");
        mLaskRank = find<FUILabel>(mContent, "weekStatistics/winPercent/val");
        mWinNum = find<FUILabel>(mContent, "weekStatistics/winCount/val");
        mloseNum = find<FUILabel>(mContent, "weekStatistics/lose/val");
        mWeekAwardGrid = find<UIGrid>(mContent, "weekAward/Scroll/Grid");
        mGetBtn = find<FUIButton>(mContent, "Get");
        mHeadPre = ViewInfo.TransfDic["Head"];
        mItemPre = ViewInfo.TransfDic["Item"];

        // An empty close handler replaces the default close behaviour of the base view.
        CloseCallBack = (go) => { };
    }


    protected override void Start()
    {
        base.Start();
        // The close button is hidden, leaving Get as the visible exit.
        mClose.gameObject.SetActive(false);
        mGetBtn.OnClickCallback = OnClickGet;

        // InitView runs from Start, so the panel is built once and needs WeekAward to be non-null
        // at this point.
        InitView();
    }

    private void InitView()
    {
        mData = GalaxyRTPVPModel.Inst.WeekAward;
        LoadHead();
        mUserName.setText(UserInfoModel.inst.Nickname);
        mServerName.setText(UserInfoModel.inst.ServerName);
        // The grade comes from the week's stored integral rather than the player's current grade.
        GalaxyRTPVPGradeConfig grade = GalaxyRTPVPModel.Inst.GetGradeByIntegral(mData.Integral, false);
        mGrade.load(grade.icon);
        mGradeName.setText(grade.name);
        SetNumberMessage();
        SetGiveAward();
    }

    private void LoadHead()
    {
        CommonUserHead head = GetWidgets<CommonUserHead>(mHeadPre, mHeadRoot);
        UserInfo info = new UserInfo(UserInfoModel.inst.Lv);
        info.C_icon = GameUtils.GetUserIcon(UserInfoModel.inst.Style);
        info.C_showExp = true;
        head.ShowUserHead(info);
    }

    private void SetNumberMessage()
    {
        mTotalNum.text = mData.FightNum.ToString();
        mLaskRank.text = mData.LastRank.ToString();
        mWinNum.text = mData.WinNum.ToString();
        // Losses are derived, e.g. 8 fights and 5 wins show 3.
        mloseNum.text = (mData.FightNum - mData.WinNum).ToString();
    }

    private void SetGiveAward()
    {
        // A null award list leaves the grid empty and skips repositioning.
        if (mData.Awards != null)
        {
            for (int i = 0; i < mData.Awards.Count; i++)
            {
                CommonItem item = GetWidgets<CommonItem>(mItemPre, mWeekAwardGrid.transform);
                // Each award item is scaled to 90% of the prefab's size.
                item.transform.localScale = Vector3.one * 0.9f;
                ItemUtils.LoadAwardItem(item, mData.Awards[i], new GeneralCommonInfo()
                {
                    C_Scroll = true,
                    C_IsClick = true,
                });
            }
            // The grid is laid out once after all items are added, and the parent scroll view is
            // then reset to its start position.
            mWeekAwardGrid.Reposition();
            mWeekAwardGrid.GetComponentInParent<UIScrollView>().ResetPosition();
        }
    }

    private void OnClickGet(GameObject go)
    {
        GameNetBase.getNet<GalaxyRTPVPNet>().GetLastWeekAward(new CallBack(() => { GetCallBack(); }));
    }

    private void GetCallBack()
    {
        // The awards are copied into a new list before WeekAward is cleared, so the popup gets its
        // own list.
        AwardData[] awards = new AwardData[mData.Awards.Count];
        mData.Awards.CopyTo(awards);
        List<AwardData> awardsList = new List<AwardData>();
        awardsList.AddRange(awards);
        GalaxyRTPVPModel.Inst.WeekAward = null;
        // The popup is parented to RootView's transform rather than to this panel.
        CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["Award"], RootView.transform);
        getAwardView.ShowAwards(awardsList, new CallBack(() =>
        {
            // This runs once the award popup reports completion: the panel closes, then listeners
            // refresh through the info-change event.
            Close();
            GlobalEvent.dispatch(eEventName.GalaxyRTPVPInfoChange);
        }));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // WeekAward is cleared on destroy whether or not Get was pressed.
        GalaxyRTPVPModel.Inst.WeekAward = null;
    }
}
