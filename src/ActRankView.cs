/*
 * Shows a ranking activity: its description, hero art, end time, a live countdown and a table of
 * reward tiers, plus the player's own rank fetched from the server. Load stores the activity and
 * its ActRankDataInfo. OnShow fills the page, builds the reward table and requests fresh rank data
 * through ActRankNet. Reward rows and their award icons report completion through nested
 * AsyncCombiner handles, and ActivityView's Finish is the outer completion call. The find button
 * opens ActRankWidget, and that widget's refreshes come back here through the ActRankRefresh event
 * handled by RefreshMyRankShow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ActRankView : BaseViewWidgets
{
    private FUILabel             time;
    private FUILabel             userRank;
    private FUILabel             userNoRank;
    private FUILabel             Desc;
    private FUIButton            findLook;
    private UITable              table;
    private FUILabel             rankLabel;
    private FUITexture           heroIcon;
    private FUITexture           title;
    private FUITexture           titleBg;
    private FUITexture           bg;
    private FUILabel             m_remainTimeLabel;
    private FUILabel             m_remainTime;
    /// <summary>
    /// Hidden template row; InitTable clones it into the table once per reward tier.
    /// </summary>
    private GameObject           Item;
    /// <summary>
    /// Award item template taken from the root view's transform dictionary; InitstanceObj creates
    /// one widget from it per award.
    /// </summary>
    private Transform            mAwardItem;
    private Transform            ActRankRoot;
    private ActivityData         activity;
    private ActRankDataInfo      rankDataInfo;

    public override void Init()
    {
        base.Init();
        time          = Utils.FindObj<FUILabel>(transform, "time");
        userRank      = Utils.FindObj<FUILabel>(transform, "RankInfo/rank");
        userNoRank    = Utils.FindObj<FUILabel>(transform, "RankInfo/noRank");
        findLook      = Utils.FindObj<FUIButton>(transform, "RankInfo/find");
        Desc          = Utils.FindObj<FUILabel>(transform, "Desc/Label");
        table         = Utils.FindObj<UITable>(transform, "Scroll/Table");
        heroIcon      = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
        m_remainTimeLabel = Utils.FindObj<FUILabel>(transform, "ActRemaiTime/Label");
        m_remainTime      = Utils.FindObj<FUILabel>(transform, "ActRemaiTime/Time");

        title         = Utils.FindObj<FUITexture>(transform, "Title");
        titleBg       = Utils.FindObj<FUITexture>(transform, "Title/bg");
        Item          = Utils.FindObj<Transform>(transform, "item").gameObject;
        // The template stays inactive, so only the active copies made in InitTable are visible.
        Item.SetActive(false);
        bg            = Utils.FindObj<FUITexture>(transform, "bg");
        mAwardItem    = RootView.ViewInfo.TransfDic["Item"];
        ActRankRoot   = Utils.FindObj<Transform>(transform, "ActRankPanel");

        bg.load("BgTexture/tex_0");
        title.load("Activity/title/actRank_Title", () =>
        {
            // Loads finish later, and a Unity object compares equal to null once destroyed, so the
            // callback stops instead of touching a dead texture.
            if (null == this)
            {
                return;
            }
            title.MakePixelPerfect();
        });
        titleBg.load("Activity/guang", () =>
        {
            if (null == this)
            {
                return;
            }

            titleBg.MakePixelPerfect();
        });
    }

    protected override void Start()
    {
        base.Start();
        // ActRankWidget dispatches ActRankRefresh after its own refresh, which keeps this page's
        // rank line in step with the popup.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActRankRefresh, RefreshMyRankShow);
        findLook.OnClickCallback = (go) =>
        {
            // Opens the ranking popup under ActRankRoot. It uses the lists in rankDataInfo as last
            // set by Load, by the GetRank reply in OnShow or by RefreshMyRankShow.
            ActRankWidget actRankWidget = GetWidgets<ActRankWidget>(ViewInfo.DicGet("ActRank"), ActRankRoot); 
            actRankWidget.Init(activity, rankDataInfo.ActRankDatas, rankDataInfo.MyRankData);
        };
    }

    private void RefreshMyRankShow(params object[] args)
    {
        if (this != null)
        {
            // Reloads from ActivityModel.activityHash, which ActRankWidget writes before
            // dispatching the event, so the current activity id must already be a key there.
            activity      = ActivityModel.inst.activityHash[activity.id];
            rankDataInfo  = activity.obj as ActRankDataInfo;
            // A rank equal to 10000000 is treated as not ranked: the localized noAddRank text is
            // shown and the userNoRank object is activated.
            if (rankDataInfo.MyRankData.rank.Equals(10000000))
            {
                userRank.text = Lang.get("noAddRank");
                userNoRank.gameObject.SetActive(true);
            }
            else
            {
                userNoRank.gameObject.SetActive(false);
                userRank.text = Lang.get("tips_myRank", rankDataInfo.MyRankData.rank.ToString());
            }
        }
    }

    /// <summary>
    /// Must run before OnShow, which reads activity without a null check. rankDataInfo stays null
    /// when obj is not an ActRankDataInfo.
    /// </summary>
    public void Load(ActivityData act)
    {
        activity = act;
        rankDataInfo = activity.obj as ActRankDataInfo;

    }

    protected override void OnShow()
    {
        base.OnShow();
        Desc.text = activity.desc;
        heroIcon.load(activity.GetRoleIcon(), () =>
        {
            if (null == heroIcon)
            {
                return;
            }

            activity.MakeHroIconPerfect(heroIcon);
        });
        time.text = ActivityModel.inst.getActivityEndTimeStr(activity);
        SetCountDown(activity);
        // With no obj, no reward table is built; the GetRank callback below skips the rank
        // line while rankDataInfo is still null.
        if (activity.obj != null)
        {
            var rankList = rankDataInfo.RankAwardInfos;
            InitTable(rankList);
        }
        // The reply replaces activity with the result of ReadRankInfo and stores it in
        // activityHash. This happens even if the view was destroyed meanwhile, because the this
        // check comes after it.
        GameNetBase.getNet<ActRankNet>().GetRank(activity.id, (msg) =>
        {
            ErlType cc = msg.getValue("msg");

            if (cc is ErlArray)
            {
                activity                  = GameNetBase.getNet<ActRankNet>().ReadRankInfo(cc as ErlArray, activity);
                ActivityModel.inst.activityHash[activity.id] = activity;
                rankDataInfo              = activity.obj as ActRankDataInfo;
            }
            // Stops when the view is gone or there is still no rank info, for example when obj was
            // null and the reply was not an ErlArray.
            if (null == this || rankDataInfo == null)
            {
                return;
            }
            if (rankDataInfo.MyRankData.rank.Equals(10000000))
            {
                userRank.text = Lang.get("noAddRank");
                userNoRank.gameObject.SetActive(true);
            }
            else
            {
                userRank.text = Lang.get("tips_myRank", rankDataInfo.MyRankData.rank.ToString());
                userNoRank.gameObject.SetActive(false);
            }
        });
    }

    private void SetCountDown(ActivityData act)
    {
        // Remaining seconds = startTime + operationTime - now. For example, start 1000, operation
        // 500 and now 1200 give 300, so a 300-second countdown starts.
        long endTime = act.startTime + act.operationTime;
        long nowTime = STime.getNowUnixTime();
        long nLeft = endTime - nowTime;
        if (nLeft > 0)
        {
            m_remainTimeLabel.setText(Lang.get("actFightLabel"));
            StartCoroutine(CountDown(nLeft));
        }
        else
        {
            m_remainTimeLabel.setText(Lang.get("actEnd"));
            m_remainTime.gameObject.SetActive(false);
        }
    }

    System.Collections.IEnumerator CountDown(float remainTime)
    {
        // Ticks once per second. remainTime 2.5 shows 2.5, then 1.5, then 0.5, and the call after
        // the loop shows 0, which switches the label to the ended text.
        for (int i = 0; i < remainTime; ++i)
        {
            ShowRemainTime(remainTime - i);
            yield return new WaitForSeconds(1.0f);
        }
        ShowRemainTime(0);
    }
    private void ShowRemainTime(float _second)
    {
        // The coroutine can outlive the view's object, so it stops once that object is destroyed.
        if (this == null)
            return;
        if (_second <= 0)
        {
            m_remainTimeLabel.setText(Lang.get("actEnd"));
            m_remainTime.gameObject.SetActive(false);
        }
        else
        {
            // The format handed to Utils.SecondFormat wraps the d, h and m markers in NGUI color
            // tags, and each marker is followed by its localized unit word.
            string s = "[c75e2f]d[-]"+Lang.get("tips_day")+"[-][c75e2f]h[-]"+Lang.get("tips_hour")+"[-][c75e2f]m[-]"+Lang.get("tips_min")+"[-]";
            m_remainTime.setText(Utils.SecondFormat(_second, s));
        }
    }

    private void InitTable(List<FightRankData> rankList)
    {
        // Outer combiner: one handle per reward row, and when all of them finish, ActivityView's
        // Finish runs. RefreshAsyncHandles is called only after every handle has been created.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() => BaseView.getView<ActivityView>().Finish());
        for (int i = 0; i < rankList.Count; i++)
        {
            FightRankData rankData = rankList[i];
            var go = NGUITools.AddChild(table.gameObject, Item);
            go.SetActive(true);
            InitRankItem(go.transform, rankData, combiner.CreateAsyncHandle());
        }
        // Flags the table for reposition now that all rows are children. Icons loaded later set
        // the flag again in their callbacks.
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    private void InitRankItem(Transform rankItem, FightRankData rank, AsyncCombiner.AsyncHandle handle)
    {
        FUILabel rankLabel      = rankItem.Find("rank").GetComponent<FUILabel>();
        rankLabel.text          = rank.getRankRange();

        var iconSprite          = rankItem.Find("icon").GetComponent<UISprite>();
        // A medal sprite is shown only for a tier that covers exactly one place: 1, 2 or 3. A
        // range such as 1 to 3, or a single place 4, takes the else branch, which hides the icon
        // and moves the range label to (-220, 20).
        if (rank.rankStart == rank.rankEnd && rank.rankStart == 1)
        {
            iconSprite.spriteName   = "medal_gold";
            iconSprite.MakePixelPerfect();
        }
        else if (rank.rankStart == rank.rankEnd && rank.rankStart == 2)
        {
            iconSprite.spriteName   = "medal_silver";
            iconSprite.MakePixelPerfect();
        }
        else if (rank.rankStart == rank.rankEnd && rank.rankStart == 3)
        {
            iconSprite.spriteName   = "medal_bronze";
            iconSprite.MakePixelPerfect();
        }
        else
        {
            rankLabel.transform.localPosition = new Vector3(-220, 20);
            iconSprite.gameObject.SetActive(false);
        }

        // Inner combiner per row. Its completion finishes the row's handle from InitTable, so the
        // outer completion waits on every award of every row.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);
        var awardTable          = rankItem.GetComponentInChildren<UITable>();
        for (int i = 0; i < rank.awards.Length; i++)
        {
            InitstanceObj(rank.awards[i], awardTable, combiner.CreateAsyncHandle());
        }

        awardTable.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    private void InitstanceObj(AwardData award, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        CommonItem awardItem = GetWidgets<CommonItem>(mAwardItem, table.transform);
        // Builds a clickable award icon with tips at 0.9 scale. The load callback repositions the
        // table, since the icon has only just been added, and then finishes this award's handle.
        ItemUtils.LoadAwardItem(awardItem, award,
                                new GeneralCommonInfo()
                                {
                                    C_IsClick   = true,
                                    C_ShowTips  = true,
                                    C_Size      = 0.9f
                                },
                                (go,info) =>
        {
            table.repositionNow = true;
            handle.Finish();
        });
    }
}
