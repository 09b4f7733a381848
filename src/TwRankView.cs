/*
 * Shows the ranking list from ThreeWorldModel.inst.rankList along with the player's own rank.
 * OnShow reads the model and reloads the virtual scroll list to the list's count. The scroll view
 * calls the Init handler to create a row and the Update handler to refill a recycled row, and both
 * go through LoadRankItem. Start registers those handlers and OnDestroy removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TwRankView : BaseViewWidgets
{
    Transform mContent;
    FUIButton mClose;
 
    FUILabel mRank;
    FUIScrollView mFScrollView;

    Transform mHeadPre;
    GameObject mItemPre;

    List<TwRankData> mRanks;

    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        // The row template is a GameObject in this view's own hierarchy; the head template comes
        // from ViewInfo.TransfDic.
        mItemPre = mContent.Find("itemRoot/Item").gameObject;
        mClose = find<FUIButton>(mContent, "closeBtn");
        mRank = find<FUILabel>(mContent, "Rank/Val");
        mFScrollView = find<FUIScrollView>(mContent, "Scroll");
        mHeadPre =  ViewInfo.TransfDic["Head"];
    }

    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = g=> Close();
        mFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    protected override void OnShow()
    {
        base.OnShow();
        ThreeWorldModel model = ThreeWorldModel.inst;
        mRanks = model.rankList;
        // When rankCount is positive, the number is shown inside an NGUI color tag; otherwise the
        // localized not-on-rank text is shown inside a different color tag.
        mRank.text = model.rankCount > 0 ? string.Format("[a2642e]{0}[-]", model.rankCount) : string.Format("[9B1212]{0}[-]", Lang.get("Question_notOnRank"));

        // The list is sized to the current rank count each time the view is shown.
        mFScrollView.reLoad(mRanks.Count);
    }

    void InitFuiScrollView(params object[] args)
    {
        int viewIndex = (int)args[0];
        // An index past the list logs an error and creates no row.
        if (viewIndex >= mRanks.Count)
        {
            Log.error("item错误");
        }
        else
        {
            // The row is cloned from the template and then stored in nodeList, so the scroll view
            // can hand it back later for reuse.
            GameObject item = NGUITools.AddChild(mFScrollView.gameObject, mItemPre.gameObject);
            LoadRankItem(item.transform, mRanks[viewIndex]);
            mFScrollView.nodeList[viewIndex] = item;
        }
    }

    void UpdateFuiScrollView(params object[] args)
    {
        int viewIndex = (int)args[0];
        if (viewIndex >= mRanks.Count)
        {
            Log.error("item错误");
        }
        else
        {
            GameObject go = (GameObject)args[1];
            LoadRankItem(go.transform, mRanks[viewIndex]);
        }
    }

    /// <summary>
    /// Used for both new and recycled rows, so it sets every visible field each time, including
    /// which of medal or number is shown.
    /// </summary>
    void LoadRankItem(Transform item, TwRankData rankData)
    {
        FUILabel rankTextLabel = find<FUILabel>(item, "rank");
        UISprite medal = find<UISprite>(item, "medal");
        FUILabel userName = find<FUILabel>(item, "name");
        FUILabel userServer = find<FUILabel>(item, "server");
        FUILabel userPoints = find<FUILabel>(item, "peakPwoer/Val");
        FUILabel fightNum = find<FUILabel>(item, "fightNum/Val");
        FUILabel fightPercent = find<FUILabel>(item, "winPercent/Val");
        FUITexture levelIcon = find<FUITexture>(item, "Grade");
        FUILabel levelName = find<FUILabel>(item, "Grade/Name");

        // For example, rank 2 shows the medal with the silver sprite and hides the text, while
        // rank 7 hides the medal and shows 7.
        if (rankData.rank > 3)
        {
            medal.gameObject.SetActive(false);
            rankTextLabel.gameObject.SetActive(true);
            rankTextLabel.setText(rankData.rank.ToString());
        }
        else
        {
            medal.gameObject.SetActive(true);
            rankTextLabel.gameObject.SetActive(false);
            medal.spriteName = GetRankMedal(rankData.rank);
        }
        userName.setText(rankData.name);
        userServer.setText(rankData.serverName);
        userPoints.setText(rankData.integral.ToString());
        fightNum.setText(rankData.fightNum.ToString());
        fightPercent.setText(rankData.winpercent);
        // The grade is derived from the row's integral through GetLevelConfig with false as the
        // second argument.
        ThreeWorldLevelConfig config = ThreeWorldModel.inst.GetLevelConfig(rankData.integral, false);
        levelIcon.load(config.icon);
        levelName.setText(config.nickName);
        Transform iconRoot = item.Find("IconRoot");
        CommonUserHead head = iconRoot.GetComponentInChildren<CommonUserHead>();
        UserInfo userInfo = new UserInfo(rankData.lv);
        userInfo.C_icon = GameUtils.GetUserIcon(rankData.iconId);
        // A recycled row already has a head under IconRoot and only gets new data; otherwise one
        // head is created there, so heads do not stack.
        if (null != head)
        {
            head.ShowUserHead(userInfo);
        }
        else
        {
            head = GetWidgets<CommonUserHead>(mHeadPre, iconRoot);
            head.ShowUserHead(userInfo);
        }
        Transform vip = item.Find("vip");
        // The vip marker is hidden on every row.
        vip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps ranks 1, 2 and 3 to medal sprite names; other values return string.Empty, and
    /// LoadRankItem calls it only when rank is 3 or less.
    /// </summary>
    private string GetRankMedal(int rank)
    {
        string spName = string.Empty;
        switch (rank)
        {
            case 1:
                spName = "medal_gold";
                break;
            case 2:
                spName = "medal_silver";
                break;
            case 3:
                spName = "medal_bronze";
                break;
        }
        return spName;
    }
}
