/*
 * Shows the player's own match record: head, name, server, current grade, and totals of fights,
 * wins, losses and win rate. Init caches the labels and the head prefab. OnShow refreshes
 * everything from UserInfoModel and ThreeWorldModel each time the panel is shown.
 */
using System;
using UnityEngine;

public class TwMyFightInfoWidget : BaseViewWidgets
{
    private Transform     mContent;
    private Transform     mHeadRoot;
    private FUILabel      mTitle;
    private FUILabel      mUserName;
    private FUILabel      mServerName;
    private FUITexture    mGrade;
    private FUILabel      mGradeName;
    private FUILabel      mTotalNum;
    private FUILabel      mWinPercent;
    private FUILabel      mWinNum;
    private FUILabel      mloseNum;

    private Transform mHeadPre;
    private ThreeWorldModel mModel;

    protected override void Awake()
    {
        base.Awake();
        mModel = ThreeWorldModel.inst;
    }

    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mHeadRoot = mContent.Find("headRoot");
        mTitle = this.find<FUILabel>(mContent, "title");
        mUserName = this.find<FUILabel>(mContent, "name");
        mServerName = this.find<FUILabel>(mContent, "serverName");
        mGrade = this.find<FUITexture>(mContent, "grade");
        mGradeName = this.find<FUILabel>(mContent, "grade/name");
        mTotalNum = this.find<FUILabel>(mContent, "statistics/total/val");
        mWinPercent = this.find<FUILabel>(mContent, "statistics/winPercent/val");
        mWinNum = this.find<FUILabel>(mContent, "statistics/winCount/val");
        mloseNum = this.find<FUILabel>(mContent, "statistics/lose/val");
        // The head template comes from the view's shared transform table under the "Head" key.
        mHeadPre = ViewInfo.TransfDic["Head"];
    }

    protected override void Start()
    {
        base.Start();
        this.find<FUIButton>(mContent, "close").OnClickCallback = delegate(GameObject g) { Close(); };
    }

    protected override void OnShow()
    {
        base.OnShow();
        LoadHead();
        mUserName.setText(UserInfoModel.inst.Nickname);
        mServerName.setText(UserInfoModel.inst.ServerName);
        var niowLevel = mModel.GetNowLevel();
        mGrade.load(niowLevel.icon);
        mGradeName.setText(niowLevel.nickName);
        SetNumberMessage();
    }

    private void LoadHead()
    {
        // Each call adds a CommonUserHead under mHeadRoot, built from the player's level and style
        // icon, with experience shown.
        var head = GetWidgets<CommonUserHead>(mHeadPre, mHeadRoot);
        var info = new UserInfo(UserInfoModel.inst.Lv);
        info.C_icon = GameUtils.GetUserIcon(UserInfoModel.inst.Style);
        info.C_showExp = true;
        head.ShowUserHead(info);
    }

    private void SetNumberMessage()
    {
        mTotalNum.text = mModel.fightCount.ToString();
        mWinPercent.text = GetWin();
        mWinNum.text = mModel.winCount.ToString();
        // Losses are not stored; they are derived as fights minus wins, e.g. 10 fights and 6 wins
        // give 4.
        mloseNum.text = (mModel.fightCount - mModel.winCount).ToString();
    }

    private string GetWin()
    {
        // The ratio is rounded to two places before scaling, e.g. 1 win in 4 fights gives 0.25,
        // shown as 25%. With no fights the text is "0%" and no division happens.
        if (mModel.fightCount>0)
        return string.Format("{0}%",Math.Round((float)mModel.winCount / mModel.fightCount,2)*100);
        return "0%";
    }


}
