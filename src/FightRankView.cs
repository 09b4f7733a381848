/*
 * Shows a fight-ranking activity panel with its description, hero art, end time, the player's own
 * rank and one row per rank bracket listing that bracket's awards. Load must store the
 * ActivityData before OnShow reads it. Rows are built from a template under the scroll table.
 * Async combiners chain each award icon's load to its row, and each row to ActivityView.Finish.
 * The find button jumps to the rank screen and closes the activity view.
 */
using System;
using UnityEngine;


public class FightRankView : BaseViewWidgets
{
    private FUILabel time;
    private FUILabel userRank;
    private FUILabel Desc;
    private FUIButton findLook;
    private UITable table;

    private FUILabel rankLabel;
    private FUITexture heroIcon;
    private FUITexture title;
    private FUITexture titleBg;
    private FUITexture bg;
    private FUILabel m_remainTimeLabel;  //活动剩余时间	
    private FUILabel m_remainTime;		//活动剩余时间	

    /// <summary>
    /// Hidden template row that InitTable clones once per rank bracket.
    /// </summary>
    private GameObject Item;
    /// <summary>
    /// Award icon prefab taken from the root view's transform dictionary and instantiated by
    /// InitstanceObj for every award.
    /// </summary>
    private Transform mAwardItem;

    /// <summary>
    /// Set by Load; OnShow and SetCountDown dereference it, so Load has to run before the view is
    /// shown.
    /// </summary>
    private ActivityData activity;
    public override void Init()
    {
        base.Init();

        time = Utils.FindObj<FUILabel>(transform, "time");
        userRank = Utils.FindObj<FUILabel>(transform, "RankInfo/rank");
        findLook = Utils.FindObj<FUIButton>(transform, "RankInfo/find");
        Desc = Utils.FindObj<FUILabel>(transform, "Desc/Label");
        table = Utils.FindObj<UITable>(transform, "Scroll/Table");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
        m_remainTimeLabel = Utils.FindObj<FUILabel>(this.transform, "ActRemaiTime/Label");
        m_remainTime = Utils.FindObj<FUILabel>(this.transform, "ActRemaiTime/Time");

        title = Utils.FindObj<FUITexture>(transform, "Title");
        titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");

        Item = Utils.FindObj<Transform>(transform, "item").gameObject;
        // The template stays inactive so only the activated clones appear in the table.
        Item.SetActive(false);

        bg = Utils.FindObj<FUITexture>(transform, "bg");

        mAwardItem = RootView.ViewInfo.TransfDic["Item"];


        bg.load("BgTexture/tex_0", null);
        title.load("Activity/title/fightrank", () =>
        {
            // The texture load finishes later, and by then the widget may be destroyed; Unity's
            // equality reports a destroyed object as null, so the callback stops before touching
            // it.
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
        // 跳转到争霸排行
        findLook.OnClickCallback = delegate(GameObject arg0)
        {
            // The flag is set before dispatching so that the rank screen opened by RankShow can
            // see it was reached from the activity.
            RankModel.inst.IsTurnToActivityRank = true;
            SyncUiEvent seq = new SyncUiEvent(Rank.team);
            GlobalEvent.dispatch(eEventName.RankShow, seq);
            // Both events share one SyncUiEvent. TryFinish comes after both dispatches, so each
            // listener has already seen it.
            GlobalEvent.dispatch(eEventName.ActivityClose, seq);

            seq.TryFinish();
        };
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="act"></param>
    public void Load(ActivityData act)
    {
        activity = act;
    }

    /// <summary>
    /// 显示
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        Desc.text = activity.desc;
        heroIcon.load(activity.GetRoleIcon(), () =>
        {
            if (null == this)
            {
                return;
            }
            activity.MakeHroIconPerfect(heroIcon);
        });
        // The time label gets the model's end-time string, while SetCountDown fills the separate
        // remaining-time pair.
        time.text = ActivityModel.inst.getActivityEndTimeStr(activity);
        SetCountDown(activity);
        if (activity.obj != null)
        {
            // The cast with as yields null when obj holds some other type.
            var rankList = activity.obj as BetterList<FightRankData>;
            InitTable(rankList);
        }

        // Requests the player's own rank. The reply updates userRank only when the command is
        // r_ok; any other reply leaves the label unchanged.
        GameNetBase.getNet<FightRankNet>().GetRank(5, (ErlKVMessage msg) =>
        {
            if (null == this)
            {
                return;
            }
            if (msg.Cmd.Equals("r_ok"))
            {
                ErlType errtype = msg.getValue("msg");
                // When the returned value equals this literal, the noAddRank text is shown instead
                // of a rank number.
                if (errtype.getValueString().Equals("10000000"))
                {
                    userRank.text = Lang.get("noAddRank");
                }
                else
                {
                    userRank.text = Lang.get("tips_myRank", errtype.getValueString());
                }
            }
        });
    }

    private void SetCountDown(ActivityData act)
    {
        // End is start plus operation length. For example, start 1000 and operationTime 500 give
        // end 1500; at now 1200 remainTime is 300, so the formatted end date is shown. At now 1500
        // or later the activity counts as ended.
        long actstartEndTimt = (act.startTime + act.operationTime);//活动结束时间
        long actRemainTime = STime.getNowUnixTime();//当前时间
        long remainTime = actstartEndTimt - actRemainTime;//距离活动结束
        if (remainTime > 0)
        {
            m_remainTimeLabel.setText(Lang.get("Event_end_time"));
            m_remainTime.setText(STime.TimeFormatConversion(Utils.UnixTimeToDateTime(actstartEndTimt), null));
        }
        else
        {
            m_remainTimeLabel.setText(Lang.get("actEnd"));
            // Only the value label is hidden; the caption switches to the actEnd text.
            m_remainTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化排行榜
    /// </summary>
    /// <param name="rankList"></param>
    private void InitTable(BetterList<FightRankData> rankList)
    {
        // Each row gets one handle, and the completion call runs ActivityView.Finish once every
        // row's handles are finished.
        var c = new AsyncCombiner();
        c.AddCompletionCall(() =>
        {
            BaseView.getView<ActivityView>().Finish();
        });
        for (int i = 0; i < rankList.size; i++)
        {
            FightRankData data = rankList[i];
            GameObject gObj = NGUITools.AddChild(table.gameObject, Item);
            gObj.SetActive(true);
            InitRankItem(gObj.transform, data, c.CreateAsyncHandle());
        }
        table.repositionNow = true;
        // Handles are refreshed only after the loop has created all of them.
        c.RefreshAsyncHandles();
    }

    /// <summary>
    /// 初始化排行榜子项
    /// </summary>
    /// <param name="rankItem"></param>
    /// <param name="rank"></param>
    private void InitRankItem(Transform rankItem, FightRankData rank, AsyncCombiner.AsyncHandle handle)
    {
        FUILabel rankLabel = rankItem.Find("rank").GetComponent<FUILabel>();
        rankLabel.text = rank.getRankRange();
        UISprite rankImg = rankItem.Find("icon").GetComponent<UISprite>();
        // A medal appears only for a single-rank bracket of 1, 2 or 3. A range such as rankStart
        // 1, rankEnd 3 falls to the else branch.
        if (rank.rankStart == rank.rankEnd && rank.rankStart == 1)
        {
            rankImg.spriteName = "medal_gold";
            rankImg.MakePixelPerfect();
        }
        else if (rank.rankStart == rank.rankEnd && rank.rankStart == 2)
        {
            rankImg.spriteName = "medal_silver";
            rankImg.MakePixelPerfect();
        }
        else if (rank.rankStart == rank.rankEnd && rank.rankStart == 3)
        {
            rankImg.spriteName = "medal_bronze";
            rankImg.MakePixelPerfect();
        }
        else
        {
            // Without a medal, the label moves to a fixed local position and the icon is hidden.
            rankLabel.transform.localPosition = new Vector3(-220f, 20f);
            rankImg.gameObject.SetActive(false);
        }
        var c = new AsyncCombiner();
        // This nested combiner finishes the row's handle from InitTable only after all of this
        // row's award icons have finished.
        c.AddCompletionCall(handle.Finish);
        UITable table = rankItem.GetComponentInChildren<UITable>();
        // Each award is added to the row's own child table, not the outer scroll table.
        for (int j = 0; j < rank.awards.Length; j++)
        {
            InitstanceObj(rank.awards[j], table, c.CreateAsyncHandle());
        }
        table.repositionNow = true;
        c.RefreshAsyncHandles();
    }

    /// <summary>
    /// 初始化物品模型
    /// </summary>
    /// <param name="award"></param>
    /// <param name="table"></param>
    /// <param name="handle"></param>
    private void InitstanceObj(AwardData award, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        Def.GoodsResType t = Def.GoodsResType.None;
        // The icon is created under the row table before the award type is checked, so the default
        // case still leaves an uninitialised icon in the row.
        var itemView = GetWidgets<CommonItem>(mAwardItem, table.transform);
        // An award type not listed here finishes its handle at once, so the row's combiner and
        // the ActivityView Finish still complete.
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                t = Def.GoodsResType.money;
                itemView.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(t, award.m_gold) { C_IsClick = true, C_Size = 0.9f,C_ShowTips = true }, delegate(GameObject go)
                {
                    // The handle is finished from the InitCommonItem callback, so the row counts
                    // as done only once the icon reports itself ready.
                    handle.Finish();
                });
                break;
            case AwardType.rmb:
                t = Def.GoodsResType.rmb;
                itemView.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(t, award.m_money) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, delegate(GameObject go)
                {
                    handle.Finish();
                });
                break;
            case AwardType.prop:
                itemView.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, delegate(GameObject go)
                {
                    handle.Finish();
                });
                break;
            case AwardType.hero:
                // Hero awards also show stars, taken from the hero model's star count.
                itemView.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = 0.9f,   R_showStar = true,R_StarNum = award.m_heroModelInfo.star,C_ShowTips = true }, delegate(GameObject go)
                {
                    handle.Finish();
                });
                break;
            default:
                handle.Finish();
                break;
        }
    }
}
