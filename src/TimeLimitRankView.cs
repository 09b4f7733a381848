/*
 * Shows the timed alchemy leaderboard. Start writes the player's own rank line, the refresh notice
 * and the points hint, then loads the model's RankInfos into the scroll view. The scroll view
 * calls OnInitItem to clone a row from the "item" template, or OnUpdateItem to refill a reused
 * row. Both fill the row through InitRanItem with rank, medal, avatar, level, name, points and
 * server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时炼金排行
/// </summary>
public class TimeLimitRankView : BaseViewWidgets
{
    private Transform mTransform;
    //我的名次
    private FUILabel mMyRank;
    //排行榜托管
    private FUIScrollView mScroll;
    //条目
    private GameObject mItem;
    //刷新时间提示
    private FUILabel mRefreshTimeTips;
    //差多少分
    private FUILabel mRankInTips;

    private List<TimeLimitRankInfo> mRankList = new List<TimeLimitRankInfo>();

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mMyRank = mTransform.Find("myRank").GetComponent<FUILabel>();
        mScroll = mTransform.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mTransform.Find("item").gameObject;
        mRefreshTimeTips = mTransform.Find("tips").GetComponent<FUILabel>();
        mRankInTips = mTransform.Find("rankInTips").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        //找不到排名
        if (TimeLimitLotteryModel.inst.MyRank > 50 || TimeLimitLotteryModel.inst.MyRank == 0)
        {
            // A rank above 50, or exactly 0, counts as outside the board; any other value is
            // inserted into the in-rank text.
            mMyRank.text = Lang.get("TimeLimit_curNotInRank");
        }
        else mMyRank.text = Lang.get("TimeLimit_curInRank", TimeLimitLotteryModel.inst.MyRank.ToString());

        mRefreshTimeTips.setText(Lang.get("TimeLimit_refreshTimeTips"));
        // PointInRank from the model is passed as the format argument of the points hint.
        mRankInTips.setText(Lang.get("TimeLimit_rankInTips",TimeLimitLotteryModel.inst.PointInRank.ToString()));

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        // Shares the model's list object, so row indices map directly onto RankInfos.
        mRankList = TimeLimitLotteryModel.inst.RankInfos;
        mScroll.reLoad(mRankList.Count);
    }

    #region 初始化排行条目

    private void OnInitItem(object[] args)
    {
        int index = (int)args[0];
        // An index at or past the end of the list logs an error and produces no row.
        if (index >= mRankList.Count)
        {
            Log.error("item错误");
            return;
        }

        TimeLimitRankInfo info = mRankList[index];

        // The clone is activated explicitly and then registered in nodeList at its index.
        GameObject item = NGUITools.AddChild(mScroll.gameObject, mItem);
        item.SetActive(true);
        InitRanItem(info, item.transform);
        mScroll.nodeList[index] = item;
    }


    private void OnUpdateItem(object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankList.Count)
        {
            Log.error("item错误");
            return;
        }

        TimeLimitRankInfo info = mRankList[index];
        GameObject drag = (GameObject)args[1];
        // Reused rows go through the same fill as new ones, so every field is overwritten each
        // time.
        InitRanItem(info, drag.transform);
    }



    //初始化排行列表条目
    private void InitRanItem(TimeLimitRankInfo info, Transform obj)
    {
        //排名
        obj.transform.Find("rank").GetComponent<FUILabel>().text = info.mRank.ToString();

        //奖牌
        UISprite medal = obj.transform.Find("medal").GetComponent<UISprite>();
        // The medal is switched on first and hidden only for ranks above 3, so a reused row always
        // ends in the right state: rank 1 gold, 2 silver, 3 bronze.
        medal.gameObject.SetActive(true);
        if (info.mRank == 1) medal.spriteName = "medal_gold";
        else if (info.mRank == 2) medal.spriteName = "medal_silver";
        else if (info.mRank == 3) medal.spriteName = "medal_bronze";
        else medal.gameObject.SetActive(false);
        medal.MakePixelPerfect();

        //玩家头像信息
        obj.transform.Find("heroBg/icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(info.mIcon));
        obj.transform.Find("heroBg/lvBg/lv").GetComponent<FUILabel>().text = info.mLv.ToString();

        //名字
        obj.transform.Find("name").GetComponent<FUILabel>().text = info.mName;

        //荣耀值
        obj.transform.Find("point").GetComponent<FUILabel>().text = Lang.get("TimeLimit_rankPoint",info.mPoint.ToString());

        //服务器
        obj.transform.Find("server").GetComponent<FUILabel>().text = info.mServer;
    }

    #endregion
}
