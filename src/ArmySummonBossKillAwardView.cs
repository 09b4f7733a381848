/*
 * Lists every stage of one summon boss, chosen by its index, in a scroll view where each row is an
 * ArmySummonBossKillAwardItem. InitKillAwardView records the boss index and parent view, activates
 * the row template and calls RefresView, then subscribes the scroll handlers that create or reuse
 * rows for summonBossList. RefreshScroll rebuilds summonBossList from
 * ArmySummonBossModel.m_SummonBossDic and orders it by award state before reloading the scroll
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 军团召唤boss领取击杀领奖及阶段领取奖励
/// </summary>
public class ArmySummonBossKillAwardView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "Content/CloseBtn")]
    public FUIButton UI_Close;          //关闭
    [ViewComponentBindAttribute(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public FUIScrollView UI_Sv;         //阶段列表
    GameObject bossStageGameObj;

    private ArmySummonBossView rootView;
    List<ArmySummonBossInfo> summonBossList;
    int currentIndex;

    public override void Init()
    {
        base.Init();

        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        summonBossList = new List<ArmySummonBossInfo>();
    }

    protected override void  OnDestroy()
    {
        base.OnDestroy();

        UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
    }

    /// <summary>
    /// 初始化view
    /// </summary>
    public void InitKillAwardView(int index, ArmySummonBossView rootView)
    {
        ArmySummonBossModel _model = ArmySummonBossModel.Instance;
        // Entries are matched on baseData.index, so all stages of the same boss are collected;
        // RefreshScroll later clears and collects them again.
        foreach (var pair in _model.m_SummonBossDic)       //相同类型boss对应不同阶段
        {
            if (pair.Value.baseData.index == index)
            {
                summonBossList.Add(pair.Value);
            }
        }
        this.rootView = rootView;
        // currentIndex keeps the boss index for RefreshScroll, which runs again on every
        // RefresView.
        currentIndex = index;
        bossStageGameObj = ViewInfo.TransfDic["KillAwardItem"].gameObject;
        bossStageGameObj.SetActive(true);

        RefresView();

        UI_Sv.AddEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
        UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
    }

    /// <summary>
    /// Creates a row from the KillAwardItem template for the entry at args[0], passes this view as
    /// the row's root, and stores the row in nodeList.
    /// </summary>
    void InitFUIScrollView(object[] args)
    {
        int index = (int)args[0];

        var item = GetWidgets<ArmySummonBossKillAwardItem>(bossStageGameObj.transform, UI_Sv.transform);
        item.gameObject.SetActive(true);
        item.InitBossAwardItem(summonBossList[index], this);

        GameObject go = item.gameObject;
        go.SetActive(true);
        UI_Sv.nodeList[index] = go;
    }

    /// <summary>
    /// Reuses the row GameObject in args[1] and reinitialises it with the entry at args[0].
    /// </summary>
    void UpdateFUIScrollView(object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);
        ArmySummonBossKillAwardItem item = go.GetComponent<ArmySummonBossKillAwardItem>();
        item.InitBossAwardItem(summonBossList[index], this);
    }

    public void RefresView()
    {
        RefreshScroll();
    }

    void RefreshScroll()
    {
        if (UI_Sv.nodeList != null)
            UI_Sv.cleanAll();
        summonBossList.Clear();
        ArmySummonBossModel _model = ArmySummonBossModel.Instance;
        foreach (var pair in _model.m_SummonBossDic)       //相同类型boss对应不同阶段
        {
            if (pair.Value.baseData.index == currentIndex)
            {
                summonBossList.Add(pair.Value);
            }
        }

        // Maps an entry's award state to a rank: Free 1, NotComplete 2, Completed 3, any other
        // state 0; GameUtils.SortListWithElement receives it together with 3.
        Comparison<ArmySummonBossInfo> comparison = (x, y) =>
        {
            int xValue = 0;
            switch (x.awardState)
            {
                case (int)ArmySummonBossInfo.AwardState.Free:               //可领取
                    xValue = 1;
                    break;
                case (int)ArmySummonBossInfo.AwardState.NotComplete:        //未完成
                    xValue = 2;
                    break;
                case (int)ArmySummonBossInfo.AwardState.Completed:          //完成
                    xValue = 3;
                    break;
                default:
                    xValue = 0;
                    break;
            }
            return xValue;
        };

        GameUtils.SortListWithElement(summonBossList, comparison, 3);

        // reLoad gets the final count, so the scroll handlers index summonBossList only after it
        // has been rebuilt and sorted.
        UI_Sv.reLoad(summonBossList.Count);
    }
}
