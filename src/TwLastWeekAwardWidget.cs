/*
 * Shows last week's summary: the player's head, name, server, current grade, fight statistics and
 * the award grid. InitView reads model.LastWeekAward and must run after Init has found the
 * components. Get sends the claim request; the callback copies the awards, clears the model's
 * record, shows the award popup on the root view and closes this widget. OnDestroy clears the
 * record as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class TwLastWeekAwardWidget : BaseViewWidgets
{
    Transform mContent;
    Transform mHeadRoot;
    FUILabel mTitle;
    FUILabel mUserName;
    FUILabel mServerName;
    FUITexture mGrade;
    FUILabel mGradeName;

    FUILabel mTotalNum;
    FUILabel mLaskRank;
    FUILabel mWinNum;
    FUILabel mloseNum;

    FUIButton mClose;

    UIGrid mWeekAwardGrid;
    FUIButton mGetBtn;


    Transform mHeadPre;
    Transform mItemPre;

    TwWeekData mData;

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
        // The label found under winPercent displays LastRank, as SetNumberMessage shows.
        mLaskRank = find<FUILabel>(mContent, "weekStatistics/winPercent/val");
        mWinNum = find<FUILabel>(mContent, "weekStatistics/winCount/val");
        mloseNum = find<FUILabel>(mContent, "weekStatistics/lose/val");

        mWeekAwardGrid = find<UIGrid>(mContent, "weekAward/Scroll/Grid");
        mGetBtn = find<FUIButton>(mContent, "Get");

        mHeadPre = ViewInfo.TransfDic["Head"];
        mItemPre = ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
        // The close button is hidden, so the Get callback is what closes this widget.
        mClose.gameObject.SetActive(false);
        mGetBtn.OnClickCallback = OnClickGet;
    }

    public void InitView()
    {
        ThreeWorldModel model = ThreeWorldModel.inst;
        mData = model.LastWeekAward;

        LoadHead();

        mUserName.setText(UserInfoModel.inst.Nickname);
        mServerName.setText(UserInfoModel.inst.ServerName);
        // The grade shown is the model's current level from GetNowLevel, not one stored in
        // LastWeekAward.
        ThreeWorldLevelConfig levelConfig = model.GetNowLevel();
        mGrade.load(levelConfig.icon);
        mGradeName.setText(levelConfig.nickName);

        SetNumberMessage();
        SetGiveAward();
    }

    void LoadHead()
    {
        CommonUserHead head = GetWidgets<CommonUserHead>(mHeadPre, mHeadRoot);
        UserInfo userInfo = new UserInfo(UserInfoModel.inst.Lv);
        userInfo.C_icon = GameUtils.GetUserIcon(UserInfoModel.inst.Style);
        userInfo.C_showExp = true;
        head.ShowUserHead(userInfo);
    }

    void SetNumberMessage()
    {
        mTotalNum.text = mData.FightNum.ToString();
        mLaskRank.text = mData.LastRank.ToString();
        mWinNum.text = mData.WinNum.ToString();
        // Losses are derived from the totals, for example FightNum 10 and WinNum 6 show 4.
        mloseNum.text = (mData.FightNum - mData.WinNum).ToString();
    }

    void SetGiveAward()
    {
        Utils.clearChild(mWeekAwardGrid.transform);
        // With null Awards the grid stays empty and no layout or scroll reset runs.
        if (mData.Awards != null)
        {
            for (int i = 0; i < mData.Awards.Count; i++)
            {
                CommonItem commonItem = GetWidgets<CommonItem>(mItemPre, mWeekAwardGrid.transform);
                commonItem.transform.localScale = Vector3.one * 0.9f;

                ItemUtils.LoadAwardItem(commonItem, mData.Awards[i], new GeneralCommonInfo() { C_Scroll = true, C_IsClick = true }, null);
            }
            mWeekAwardGrid.Reposition();
            // Scrolls the enclosing UIScrollView back to its start after the grid layout changes.
            mWeekAwardGrid.GetComponentInParent<UIScrollView>().ResetPosition();
        }
    }

    void OnClickGet(GameObject go)
    {
        GameNetBase.getNet<ThreeWorldNet>().GetLastWeekAward(() => {
            GetCallBack();
        });
    }

    void GetCallBack()
    {
        // The awards are copied into a new list before LastWeekAward is cleared; null Awards give
        // an empty array and an empty popup list.
        AwardData[] awards = new AwardData[mData.Awards != null ? mData.Awards.Count : 0];
        if (mData.Awards != null) mData.Awards.CopyTo(awards);
        List<AwardData> datas = new List<AwardData>();
        datas.AddRange(awards);

        ThreeWorldModel model = ThreeWorldModel.inst;
        model.LastWeekAward = null;

        Transform aw = ViewInfo.TransfDic["Award"];
        // The popup is parented under RootView, not under this widget.
        var view = GetWidgets<CommonGetAwardView>(aw, RootView.transform);
        view.ShowAwards(datas,()=> { Close(); });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ThreeWorldModel.inst.LastWeekAward = null;
    }
}
