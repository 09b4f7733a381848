/*
 * Shows a two-tab panel over one scroll list, with the player's own rank in a label. One tab lists
 * ranking entries from MagicMirrorModel.inst.rankList and the other lists rank awards from
 * rankAwards. Start registers the list's Init and UpdateItem handlers and then opens the award
 * tab. Each tab click sets the shared type field, swaps the button highlights and reloads the list
 * with that tab's count. The item handlers read type to choose which list and which item widget to
 * use, so type must be set before reLoad runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MagicMirAwardWidget : BaseViewWidgets
{
    private FUILabel mTitleLab;
    private FUILabel mRankLab;
    private FUIButton mBuBtn;
    private FUIButton mRankBtn;
    private FUIButton mExitBtn;
    private FUIScrollView mF;  //滚动条
    private Transform mRankPre;  //排行榜预设
    private Transform mAwardPre;  //奖励预设

    private List<RankData> mRankList;
    private List<MagicMirAwardData> mAwardList;

    protected override void Awake()
    {
        base.Awake();
        Transform trans = transform;
        mTitleLab = find<FUILabel>(trans, "title/Label");
        mRankLab = find<FUILabel>(trans, "rankVal");
        mBuBtn = find<FUIButton>(trans, "tab/buBtn");
        mRankBtn = find<FUIButton>(trans, "tab/rankBtn");
        mExitBtn = find<FUIButton>(trans, "exitBtn");
        mF = find<FUIScrollView>(trans, "ScrollRect/View");
        mRankPre = trans.Find("Prefab/man");
        mAwardPre = trans.Find("Prefab/rank");
    }

    protected override void Start()
    {
        base.Start();
        mF.AddEvent(eFUIScrollViewEvent.Init, onInitItem);
        mF.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateItem);

        // The mBuBtn tab opens the ranking list (type 1) and mRankBtn opens the awards (type 2),
        // whatever their names suggest.
        mBuBtn.OnClickCallback = OnClickRank;
        mExitBtn.OnClickCallback = OnClickClose;
        mRankBtn.OnClickCallback = OnClickAward;

        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mF.RemoveEvent(eFUIScrollViewEvent.Init, onInitItem);
        mF.RemoveEvent(eFUIScrollViewEvent.UpdateItem, onUpdateItem);
    }

    /// <summary>
    /// Sets normalBg and selectBg to opposite states; click true shows selectBg and hides normalBg.
    /// </summary>
    private void BtnChnageBtn(FUIButton btn, bool click)
    {
        GameObject normal = btn.transform.Find("normalBg").gameObject;
        GameObject select = btn.transform.Find("selectBg").gameObject;

        normal.SetActive(!click);
        select.SetActive(click);
    }

    private void InitView()
    {
        SetRank();
        OnClickAward(null);
    }

    /// <summary>
    /// A rank of zero or below counts as not ranked and shows the localized Question_notOnRank text
    /// instead of a number.
    /// </summary>
    private void SetRank()
    {
        int rank = MagicMirrorModel.inst.rankCount;
        if (rank <= 0)
            mRankLab.text = Lang.get("Question_notOnRank");
        else
            mRankLab.text = rank.ToString();
    }

    //奖励展示
    private int type = 0;
    /// <summary>
    /// type holds the active tab: 0 before any tab is chosen, 1 for ranking, 2 for awards.
    /// Returning early when the tab is already active avoids clearing and rebuilding the list on
    /// repeated clicks.
    /// </summary>
    private void OnClickAward(GameObject go)
    {
        if (type == 2)
            return;

        type = 2;

        mTitleLab.text = Lang.get("Question_rankAwardTittle");
        LoadAward();

        BtnChnageBtn(mRankBtn, true);
        BtnChnageBtn(mBuBtn, false);

        mF.cleanAll();
        // LoadAward above has assigned mAwardList before its Count is read here.
        mF.reLoad(mAwardList.Count);
    }

    private void LoadAward()
    {
        // Fetched from the model only once; later tab switches reuse the same list reference.
        if (mAwardList == null)
        {
            mAwardList = MagicMirrorModel.inst.rankAwards;
        }
    }


    private void OnClickRank(GameObject go)
    {
        if (type == 1)
            return;

        type = 1;

        mTitleLab.text = Lang.get("magicMirror_bu");
        LaodRank();

        BtnChnageBtn(mRankBtn, false);
        BtnChnageBtn(mBuBtn, true);

        mF.cleanAll();
        mF.reLoad(mRankList.Count);
    }

    private void LaodRank()
    {
        if (mRankList == null)
        {
            mRankList = MagicMirrorModel.inst.rankList;
        }
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    private void onInitItem(params object[] args)
    {
        // args[0] is the row index. Indices past the end of the active list are ignored, and any
        // type other than 1, including 0, is treated as the award list.
        int index = (int)args[0];

        if (type == 1) 
        {
            if (index >= mRankList.Count)
                return;

            MagicMirRankItem rankItem = GetWidgets<MagicMirRankItem>(mRankPre, mF.transform);
            rankItem.UpdateItem(mRankList[index]);
            // Registers the newly built row object under its index in nodeList.
            mF.nodeList[index] = rankItem.gameObject;
        }
        else
        {
            if (index >= mAwardList.Count)
                return;

            MiagicMirAwardItem awardItem = GetWidgets<MiagicMirAwardItem>(mAwardPre, mF.transform);
            awardItem.UpdateItem(mAwardList[index]);
            mF.nodeList[index] = awardItem.gameObject;
        }
    }

    private void onUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        // args[1] is an existing row object, which is refreshed in place through the item
        // component already on it instead of building a new row.
        GameObject go = (GameObject)args[1];

        if (type == 1)
        {
            if (index >= mRankList.Count)
                return;

            MagicMirRankItem rankItem = go.GetComponent<MagicMirRankItem>();
            rankItem.UpdateItem(mRankList[index]);
        }
        else
        {
            if (index >= mAwardList.Count)
                return;

            MiagicMirAwardItem awardItem = go.GetComponent<MiagicMirAwardItem>();
            awardItem.UpdateItem(mAwardList[index]);
        }
    }
}
