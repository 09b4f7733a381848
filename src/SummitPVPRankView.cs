/*
 * Rank list panel for summit PVP. Start sets up the close button and the scroll view's init and
 * update events. It then loads as many rows as RankList holds and shows the player's rank or an
 * unranked text. Rows are SummitPVPRankPrefab clones of the Item template. OnInitItem creates one
 * for a new slot, and OnUpdateItem refills an existing one with the entry at the given index.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// 排行榜界面
/// </summary>
public class SummitPVPRankView : BaseViewWidgets
{
    /// <summary>
    /// 标题
    /// </summary>
    private FUILabel TitleLabel;

    /// <summary>
    /// 提示
    /// </summary>
    private FUILabel tips;


    /// <summary>
    /// 我的排名文本
    /// </summary>
    private FUILabel myRank;

    /// <summary>
    /// 关闭界面按钮
    /// </summary>
    private FUIButton BackButtonSprite;

    /// <summary>
    /// 排行榜单项
    /// </summary>
    private GameObject Item;

    /// <summary>
    /// 滚动容器
    /// </summary>
    private FUIScrollView ScrollView;

    

    protected override void Awake()
    {
        base.Awake();
        TitleLabel = find<FUILabel>("Content/TitleBg/TitleLabel");
        tips = find<FUILabel>("Content/tips");
        myRank = find<FUILabel>("Content/myRank");
        BackButtonSprite = find<FUIButton>("Content/BackButtonSprite");
        Item = find("Content/Item");
        ScrollView = find<FUIScrollView>("Content/ScrollView");
    }

    protected override void Start()
    {
        base.Start();
        BackButtonSprite.OnClickCallback = OnCloseClick;
        ScrollView.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        // mRealData holds the model's RankList reference, not a copy.
        mRealData = SummitPVPNetModel.Inst.RankList;
        ScrollView.reLoad(mRealData.Count);
        // IsMyRank is null for a rank of 0 or less, which selects the unranked text.
        if (SummitPVPNetModel.Inst.IsMyRank == null)
        {
            myRank.text = Lang.get("Summit_MyRank_02");
        }
        else
        {
            myRank.text = Lang.get("Summit_MyRank_01", SummitPVPNetModel.Inst.IsMyRank);

        }
        
    }


    private IEnumerator AutoRefresh()
    {
        // Waits 300 seconds, requests the ranks again, then clears and reloads the rows in the
        // callback.
        yield return new WaitForSeconds(300);
        SummitPVPNet.Inst.SummitRankGet(() =>
        {
            ScrollView.cleanAll();
            ScrollView.reLoad(mRealData.Count);
        });
    }
    /// <summary>
    /// 缓存对应的出榜信息
    /// </summary>
    private List<SummitPVPRankData> mRealData = new List<SummitPVPRankData>();

    #region item
    /// <summary>
    /// 初始化滚动窗体中的单项实例
    /// </summary>
    /// <param name="args">Arguments.</param>
    private void OnInitItem(params object[] args)
    {
        var index = (int)args[0];
        // Indexes past the end of the list are logged and skipped.
        if (index >= mRealData.Count)
        { Log.error("item错误"); return; }

        SummitPVPRankPrefab item = GetWidgets<SummitPVPRankPrefab>(Item.transform, ScrollView.transform);
        // The new row is stored in nodeList at its index.
        ScrollView.nodeList[index] = item.gameObject;
        item.SetData(mRealData[index]);
    }

    /// <summary>
    /// 更新滚动窗体中的单项实例
    /// </summary>
    /// <param name="args">Arguments.</param>
    private void OnUpdateItem(params object[] args)
    {
        var index = (int)args[0];
        if (index >= mRealData.Count)
        { Log.error("item错误"); return; }

        // args[1] is the row object to reuse. Its SummitPVPRankPrefab is refilled with the entry
        // at the index.
        GameObject itemsGO = (GameObject)args[1];
        SummitPVPRankPrefab item = itemsGO.GetComponent<SummitPVPRankPrefab>();
        item.SetData(mRealData[index]);
    }

    #endregion


    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnCloseClick(GameObject go)
    {
        Close();
    }

}
