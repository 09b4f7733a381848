/*
 * Lists the previous period's ranking and reloads it from the server one second after the model's
 * end time. InitItem fills the header from mOldRankDataStr and adds one item per OldRankDataList
 * entry. It then marks the ArenaMoreView loaded and creates or restarts a one-second timer that
 * calls Refresh; OnClose stops that timer.
 */
using UnityEngine;

public class ArrenaOldRankView : BaseViewWidgets
{
    private Transform L_Transform;
    private FUILabel descInfo;
    private GameObject templeItem;
    private UIScrollView m_ScrowView;
    private UIGrid m_Grid;
    private YKTimer timer;
    private FUILabel mRank;

    protected override void Awake()
    {
        base.Awake();
        L_Transform = this.gameObject.transform;
        descInfo = Utils.FindObj<FUILabel>(L_Transform, "Content/desc");
        templeItem = L_Transform.Find("Temple").gameObject;
        m_ScrowView = Utils.FindObj<UIScrollView>(L_Transform, "Content/itemContent");
        m_Grid = Utils.FindObj<UIGrid>(L_Transform, "Content/itemContent/currentGrid");
        mRank = L_Transform.Find("Content/rank").GetComponent<FUILabel>();
        // The own-rank label is cleared here and is not set anywhere else in this class.
        mRank.text = "";
    }

    void Refresh()
    {
        if (timer != null)
        {
            var dtNow = STime.getNowDateTime(0);
            // This holds seconds since midnight; 20:00:01 gives 72001.
            int hours = dtNow.TimeOfDay.Hours * 60 * 60 + dtNow.TimeOfDay.Minutes * 60 + dtNow.TimeOfDay.Seconds;
            // Equality is exact, so with an end time of 72000 the reload fires only on the tick
            // that reads 72001; a tick that skips that second does not reload.
            if (hours == (ArenaMoreModel.Inst.GetEndTimes() + 1))
            {
                // The grid is cleared and rebuilt only after the history rank returns. The rebuild
                // calls InitItem, which restarts the existing timer.
                GameNetBase.getNet<ArenaMoreNet>().GetHistoryRank(() =>
                {
                    Utils.clearChildImmediate(m_Grid.transform);
                    Utils.clearChild(m_Grid.transform);
                    InitItem();
                });
            }
        }
    }
    public void InitItem()
    {
        descInfo.text = Lang.get("ArenaMore_OldRankHead") + ArenaMoreModel.Inst.mOldRankDataStr + Lang.get("ScriptLang_143");
        for (int i = 0; i < ArenaMoreModel.Inst.OldRankDataList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(m_Grid.gameObject, templeItem);
            go.name = (i + 1).ToString();
            go.SetActive(true);
            ArenaMoreRankItem rankItem = go.AddComponent<ArenaMoreRankItem>();
            rankItem.InitItemInfo(ArenaMoreModel.Inst.OldRankDataList[i], ArenaMoreModel.RankType.OldRank);
        }

        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
        }
        m_Grid.repositionNow = true;

        // The first InitItem creates the timer, and later calls restart it, so refreshing resumes
        // after OnClose has stopped it.
        if (timer == null)
        {
            timer =TimerManager.Instance.getTimer(1000);
            timer.start();
            timer.addOnTimer(new TimerHandle(() =>
           {
               Refresh();
           }));
        }
        else
        {
            timer.start();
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
