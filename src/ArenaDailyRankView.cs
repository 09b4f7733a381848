/*
 * Lists the daily points ranking and clears it once a day at the model's refresh time. Awake
 * creates a one-second timer that calls Refresh on each tick. InitItem fills the description, the
 * player's own rank and one item per DailyRankDataList entry, then marks the parent ArenaMoreView
 * as loaded. Refresh turns the current time into seconds since midnight and compares it with the
 * previous tick; OnClose stops the timer.
 */
using UnityEngine;

public class ArenaDailyRankView : BaseViewWidgets
{
    private Transform m_Tramsform;
    private FUILabel descInfo;
    private GameObject templeItem;
    private UIScrollView m_ScrowView;
    private UIGrid m_Grid;
    private YKTimer timer;
    private FUILabel mMyRank;
    /// <summary>
    /// Holds the seconds-since-midnight value of the previous tick, and starts at -1 before any
    /// tick has run.
    /// </summary>
    private int lastTickSeconds = -1;

    protected override void Awake()
    {
        base.Awake();
        m_Tramsform = this.gameObject.transform;
        descInfo = Utils.FindObj<FUILabel>(m_Tramsform, "Content/desc");
        templeItem = m_Tramsform.Find("Temple").gameObject;
        m_ScrowView = Utils.FindObj<UIScrollView>(m_Tramsform, "Content/itemContent");
        m_Grid = Utils.FindObj<UIGrid>(m_Tramsform, "Content/itemContent/currentGrid");
        mMyRank = m_Tramsform.Find("Content/rank").GetComponent<FUILabel>();

        if (timer == null)
        {
            // The one-second timer is created here and only stopped, not restarted, by this class.
            timer = TimerManager.Instance.getTimer(1000);
            timer.start();
            timer.addOnTimer(new TimerHandle(() =>
            {
                Refresh();
            }));
        }
    }

    public void InitItem()
    {
        descInfo.setText(Lang.get("ScriptLang_141"));
        int myRank = 0;
        // The own-rank label is written only if a daily entry exists. Ranks from 1 to 9999999
        // print as a number; 0, negative or larger values print the not-on-list text.
        if (RankModel.inst.m_MyRankDic.TryGetValue(Rank.dailyPoints, out myRank))
            mMyRank.text = Lang.get("rank_MyRank") + (myRank > 0 && myRank < 10000000 ? myRank.ToString() : Lang.get("ArenaNotOnList_2"));
        for (int i = 0; i < ArenaMoreModel.Inst.DailyRankDataList.Count; i++)
        {
            // Each entry clones the template under the grid and is named by its 1-based position,
            // so the third entry is "3".
            GameObject go = NGUITools.AddChild(m_Grid.gameObject, templeItem);
            go.name = (i + 1).ToString();
            go.SetActive(true);
            ArenaMoreRankItem rankItem = go.AddComponent<ArenaMoreRankItem>();
            rankItem.InitItemInfo(ArenaMoreModel.Inst.DailyRankDataList[i], ArenaMoreModel.RankType.DailyRank);
        }

        // The parent view is marked loaded even when the list is empty.
        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
        }
        m_Grid.repositionNow = true;
    }


    void Refresh()
    {
        if (timer != null)
        {
            var dtNow = STime.getNowDateTime(0);
            // This holds seconds since midnight despite its name; 01:02:03 gives 3600 + 120 + 3 =
            // 3723.
            int hours = dtNow.TimeOfDay.Hours * 60 * 60 + dtNow.TimeOfDay.Minutes * 60 + dtNow.TimeOfDay.Seconds;
            // The grid is cleared on the first tick that reaches or passes the second after the
            // refresh time, so a skipped tick on that second still clears it.
            if (ArenaMoreModel.TickPassed(lastTickSeconds, hours, ArenaMoreModel.Inst.refreshTime))
            {
                if (m_Grid != null)
                {
                    Utils.clearChildImmediate(m_Grid.transform);
                    Utils.clearChild(m_Grid.transform);
                }
            }
            // The value is stored after the check, so the next tick compares against this one.
            lastTickSeconds = hours;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (timer != null) timer.stop();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
