/*
 * Shows the PvP ladder ranking held by GalaxyRTPVPModel in a recycled scroll list. OnShow takes
 * the model's rankList, writes the player's own rank or a not-on-rank text, and reloads the scroll
 * view with the list's count. The scroll view then raises Init for each node it creates, which
 * clones the row template and stores it in nodeList, and UpdateItem to rebind an existing node to
 * another index. Both handlers fill rows through LoadRankItem, and the handlers are added in Start
 * and removed in OnDestroy.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// pvp天梯排行
/// </summary>
public class GalaxyRTPVPRankView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPRankView";
    private Transform mContent;

    // 关闭按钮
    private FUIButton mClose;

    /// <summary>
    /// 排名
    /// </summary>
    private FUILabel mRank;

    /// <summary>
    /// 排行滚动控件
    /// </summary>
    private FUIScrollView mFScrollView;
    
    /// <summary>
    /// Head widget prefab from ViewInfo.TransfDic, instantiated into a row's IconRoot only when
    /// that row has no CommonUserHead yet.
    /// </summary>
    private Transform mHeadPre;

    /// <summary>
    /// Template row cloned under the scroll view for each node created by InitFuiScrollView.
    /// </summary>
    private GameObject mItemPre;
    
    /// <summary>
    /// Refers to the model's rankList, assigned in OnShow; the indexes passed by scroll events
    /// index into it.
    /// </summary>
    private List<GalaxyRTPVPRankData> mRanks;
    
    public override void Init()
    {
        base.Init();
        mContent = this.transform.Find("Content");
        mItemPre = mContent.Find("itemRoot/Item").gameObject;
        mClose = find<FUIButton>(mContent, "closeBtn");
        mRank = find<FUILabel>(mContent, "Rank/Val");
        mFScrollView = find<FUIScrollView>(mContent, "Scroll");
        
        mHeadPre = ViewInfo.TransfDic["Head"];
    }
    
    
    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = g => Close();
        
        mFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFScrollView.RemoveEvent (eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFScrollView.RemoveEvent (eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }
    
    protected override void OnShow()
    {
        base.OnShow();
        GalaxyRTPVPModel model = GalaxyRTPVPModel.Inst;
        mRanks = model.rankList;
        // A positive rankCount is shown as a number wrapped in NGUI colour markup; 0 or below
        // shows the localized not-on-rank text in another colour.
        mRank.text = (model.rankCount > 0 ? string.Format("[a2642e]{0}[-]", model.rankCount) : string.Format("[9B1212]{0}[-]", Lang.get("Question_notOnRank")));
        // reLoad receives the row count, so it must run after mRanks is assigned above.
        mFScrollView.reLoad(mRanks.Count);
    }

    private void InitFuiScrollView(params object[] args)
    {
        int i = (int)args[0];
        // An index past the end of the list logs an error and leaves the node unfilled.
        if (i >= mRanks.Count)
        {
            Log.error("item错误");
            return;
        }
        
        GameObject cf = NGUITools.AddChild(mFScrollView.gameObject, mItemPre.gameObject);
        LoadRankItem(cf.transform, mRanks[i]);
        // The clone is stored at its index so the scroll view can hand it back through UpdateItem
        // later.
        mFScrollView.nodeList[i] = cf;
    }
    
    private void UpdateFuiScrollView(params object[] args)
    {
        int i = (int)args[0];
        if (i >= mRanks.Count)
        {
            Log.error("item错误");
            return;
        }
        // args[1] is an existing node being reused for index i.
        GameObject item = (GameObject)args[1];
        LoadRankItem(item.transform, mRanks[i]);
    }
    
    /// <summary>
    /// 加载排行榜
    /// </summary>
    private void LoadRankItem(Transform item, GalaxyRTPVPRankData rankData)
    {

        FUILabel rank = find<FUILabel>(item, "rank");
        UISprite medal = find<UISprite>(item, "medal");
        FUILabel Name = find<FUILabel>(item, "name");
        FUILabel Sever = find<FUILabel>(item, "server");
        FUILabel peakPwoer = find<FUILabel>(item, "peakPwoer/Val");
        FUILabel fightNum = find<FUILabel>(item, "fightNum/Val");
        FUILabel winPercent = find<FUILabel>(item, "winPercent/Val");
        FUITexture grade = find<FUITexture>(item, "Grade");
        FUILabel gradeName = find<FUILabel>(item, "Grade/Name");
        
        // Ranks 1 to 3 show a medal sprite and hide the number; rank 4 shows the text "4", while
        // rank 2 gets medal_silver.
        if (rankData.rank > 3)
        {
            medal.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);
            rank.setText(rankData.rank.ToString());
        }
        else
        {
            medal.gameObject.SetActive(true);
            rank.gameObject.SetActive(false);
            medal.spriteName = GetRankMedal(rankData.rank);
        }

        Name.setText(rankData.name);
        Sever.setText(rankData.serverName);

        peakPwoer.setText(rankData.integral.ToString());
        fightNum.setText(rankData.fightNum.ToString());
        winPercent.setText(rankData.winpercent);
        
        // The grade icon and grade name both come from the row's integral.
        GalaxyRTPVPGradeConfig cfg = GalaxyRTPVPModel.Inst.GetGradeByIntegral(rankData.integral);
        grade.load(cfg.icon);
        gradeName.setText(cfg.name);
        
        Transform iconRT = item.Find("IconRoot");
        // A recycled row already holds a head widget and reuses it; a fresh row gets one
        // instantiated from mHeadPre.
        CommonUserHead iconContent = iconRT.GetComponentInChildren<CommonUserHead>();
        UserInfo user = new UserInfo(rankData.lv);
        user.C_icon = GameUtils.GetUserIcon(rankData.iconId);
        if (null != iconContent)
        {
            iconContent.ShowUserHead(user);
        }
        else
        {
            iconContent = GetWidgets<CommonUserHead>(mHeadPre, iconRT);
            iconContent.ShowUserHead(user);
        }
        
        Transform vip = item.Find("vip");
        // The VIP marker is hidden on every row.
        vip.gameObject.SetActive(false);
    }

    /// <summary>
    /// 或得排行UI
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    private string GetRankMedal(int rank)
    {
        // Any rank other than 1, 2 or 3 leaves this empty, so the medal sprite gets an empty name.
        string MedalStr = string.Empty;

        switch (rank)
        {
            case 1:
                MedalStr = "medal_gold";
                break;
            case 2:
                MedalStr = "medal_silver";
                break;
            case 3:
                MedalStr = "medal_bronze";
                break;
        }

        return MedalStr;
    }
}
