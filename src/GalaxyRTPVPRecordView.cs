/*
 * Fills the ranked-battle record panel with the player's head, name, server, current grade and
 * overall fight totals. Init looks up the child widgets under "Content" once, and Start wires the
 * close button. Each OnShow call reads the latest values again from UserInfoModel and
 * GalaxyRTPVPModel, so the panel reflects the model at the moment it is shown. The win rate and
 * the loss count are derived from UserInfoData rather than read from it.
 */
using System;
using UnityEngine;

public class GalaxyRTPVPRecordView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPRecordView";
    private Transform mContent;
    private Transform mHeadRoot;
    private FUILabel mTitle;
    private FUILabel mUserName;
    private FUILabel mServerName;
    private FUITexture mGrade;
    private FUILabel mGradeName;
    private FUILabel mTotalNum;
    private FUILabel mWinPercent;
    private FUILabel mWinNum;
    private FUILabel mloseNum;
    private FUIButton mClose;

    private Transform mHeadPre;

    public override void Init()
    {
        base.Init();

        mContent = transform.Find("Content");
        mHeadRoot = mContent.Find("headRoot");
        mTitle = find<FUILabel>(mContent, "title");
        mClose = find<FUIButton>(mContent, "close");
        mUserName = find<FUILabel>(mContent, "name");
        mServerName = find<FUILabel>(mContent, "serverName");
        mGrade = find<FUITexture>(mContent, "grade");
        mGradeName = find<FUILabel>(mContent, "grade/name");
        mTotalNum = find<FUILabel>(mContent, "statistics/total/val");
        mWinPercent = find<FUILabel>(mContent, "statistics/winPercent/val");
        mWinNum = find<FUILabel>(mContent, "statistics/winCount/val");
        mloseNum = find<FUILabel>(mContent, "statistics/lose/val");

        // Prefab template handed to GetWidgets in LoadHead; the head widget is built under
        // mHeadRoot.
        mHeadPre = ViewInfo.TransfDic["Head"];
    }

    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = (g) => Close();
    }

    protected override void OnShow()
    {
        base.OnShow();
        LoadHead();
        mUserName.setText(UserInfoModel.inst.Nickname);
        mServerName.setText(UserInfoModel.inst.ServerName);
        // The false argument is passed through to GetCurrentGrade; its icon and name fill the
        // grade widgets.
        GalaxyRTPVPGradeConfig grade = GalaxyRTPVPModel.Inst.GetCurrentGrade(false);
        mGrade.load(grade.icon);
        mGradeName.setText(grade.name);
        SetNumberMessage();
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
        GalaxyRTPVPUserInfoData user = GalaxyRTPVPModel.Inst.UserInfoData;
        mTotalNum.text = user.TotalFightNum.ToString();
        mWinPercent.text = GetWin();
        mWinNum.text = user.WinNum.ToString();
        // Losses are not stored, so they are derived as total minus wins, e.g. 10 fights with 6
        // wins gives 4.
        mloseNum.text = (user.TotalFightNum - user.WinNum).ToString();
    }

    private string GetWin()
    {
        GalaxyRTPVPUserInfoData info = GalaxyRTPVPModel.Inst.UserInfoData;
        // The fraction is rounded to two decimals before scaling, so the text is a whole percent,
        // e.g. 1 win of 4 gives 0.25, then 25 and "25%"; with no fights the guard returns "0%"
        // instead of dividing 0 by 0.
        if (info.TotalFightNum > 0) return string.Format("{0}%", Math.Round((double)(info.WinNum / (float)info.TotalFightNum), 2) * 100);
        else return "0%";
    }
}
