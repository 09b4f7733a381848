/*
 * Lists the current period's ranking and keeps its header showing the time left. InitItem fills
 * the list from CurrentRankDataList and marks the ArenaMoreView as loaded. Update rewrites the
 * header every frame, replacing the text InitItem set.
 */
using UnityEngine;

public class ArrenaRankkView : BaseViewWidgets
{
    private Transform L_Transform;
    private FUILabel descInfo;
    private GameObject templeItem;
    private UIScrollView m_ScrowView;
    private UIGrid m_Grid;

    protected override void Awake()
    {
        base.Awake();
        L_Transform = this.gameObject.transform;
        descInfo = Utils.FindObj<FUILabel>(L_Transform, "Content/desc");
        templeItem = L_Transform.Find("Temple").gameObject;
        m_ScrowView = Utils.FindObj<UIScrollView>(L_Transform, "Content/itemContent");
        m_Grid = Utils.FindObj<UIGrid>(L_Transform, "Content/itemContent/currentGrid");
    }

    public void InitItem()
    {
        descInfo.setText(Lang.get("ScriptLang_144"));
        for (int i = 0; i < ArenaMoreModel.Inst.CurrentRankDataList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(m_Grid.gameObject, templeItem);
            go.name = (i + 1).ToString();
            go.SetActive(true);
            ArenaMoreRankItem itemUI = go.AddComponent<ArenaMoreRankItem>();
            itemUI.InitItemInfo(ArenaMoreModel.Inst.CurrentRankDataList[i], ArenaMoreModel.RankType.CurrentRank);
        }

        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
        }
        m_Grid.repositionNow = true;
    }

    protected override void Update()
    {
        base.Update();
        // Skips the frame when the description label was not found.
        if (descInfo == null) return;
        // Once the Unix time reaches GetCalculateTime, the header shows the period-over text.
        // Before that, it shows the remaining seconds from GetTiems, formatted by SecondFormat
        // with the Arena_delatatime pattern.
        if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetCalculateTime())
        {
            descInfo.text = Lang.get("Arena_CurrentOver");
        }
        else
        {
            descInfo.setText(Lang.get("Arena_CurrentWeekTime", Utils.SecondFormat(ArenaMoreModel.Inst.GetTiems(), Lang.get("Arena_delatatime"))));
        }
    }
}
