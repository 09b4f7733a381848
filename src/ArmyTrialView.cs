/*
 * Main army trial panel. It shows remaining level trials and summon counts, wires six buttons, and
 * hosts one child widget at a time under Widgets through ChildView. On start it can open a
 * sub-view chosen by ArmyTrialModel.m_OpenPanelType once that sub-view's data has arrived, and it
 * then resets that type. Summon-count refresh events and the five o'clock event trigger new
 * requests that rewrite the count labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmyTrialView : BaseView
{
    #region 初始化
    protected override void Awake()
    {
        base.Awake();
    }

    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform Widgets;
    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UserTitle;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_LevelTrial;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_BossSum;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_FightAdd;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_SumRank;

    [ViewComponentBind(ParentPath = "Content/LevelTrial/")]
    public FUILabel UI_TrialNum;

    [ViewComponentBind(ParentPath = "Content/BossSum/")]
    public FUILabel UI_SumNum;

    //子界面
    public BaseViewWidgets CurChildView;
    public ArmtTrialItemTipsView TipsView;
    protected override void Start()
    {
        base.Start();

        // Shows the counts already in the model right away. The LevelTrial branch below rewrites
        // the label once fresh data arrives. Example: cap 3 with 1 used shows the label text
        // followed by 2.
        int cachedTrialsLeft = ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount;
        if (cachedTrialsLeft > 0)
            UI_TrialNum.text = Lang.get("galaxtBattleNumLabel") + cachedTrialsLeft;
        else
            UI_TrialNum.text = Lang.get("tips_notEnoughChallengeCount");
        //召唤BOSS
        UI_SumNum.text = Lang.get("ArmyTrial_LevelTrial_Tips15", ArmySummonBossModel.Instance.SurplusSummonCount);

        UI_Close.OnClickCallback = ClickClose;
        UI_Help.OnClickCallback = ClickHelp;
        UI_LevelTrial.OnClickCallback = ClickLevelTrial;
        UI_BossSum.OnClickCallback = ClickBossSum;
        UI_FightAdd.OnClickCallback = ClickFightAdd;
        UI_SumRank.OnClickCallback = ClickSumRank;

        // Each branch fetches data first and opens the child view in the callback, so the view is
        // built from updated model values.
        switch (ArmyTrialModel.Inst.m_OpenPanelType)
        {
            case ArmyTrialModel.OpenPanelType.LevelTrial:
                GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(r =>
                    {
                        ChildView<LevelBossTrialView>();
                        int trialsLeft = ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount;
                        if (trialsLeft > 0)
                            UI_TrialNum.text = Lang.get("galaxtBattleNumLabel") + trialsLeft;
                        else
                            UI_TrialNum.text = Lang.get("tips_notEnoughChallengeCount");
                    });
                break;
            case ArmyTrialModel.OpenPanelType.SummonBoss:
                GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false,
                    () =>
                    {
                        ChildView<ArmySummonBossView>(bossview =>
                            {
                                ArmySummonBossInfo info = ArmySummonBossModel.Instance.GetBossInfoWithID(ArmySummonBossModel.Instance.CurrentBossViewId);
                                // The boss info widget is added on top only while the current boss
                                // has hp above 0.
                                if (info.currentBattleInfo.hp > 0)
                                {
                                    ArmySummonBossInfoView BossInfo = bossview.GetWidgets<ArmySummonBossInfoView>(bossview.ViewInfo.DicGet("SummonBossInfoView"),
                                        bossview.UI_WidgetRoot);
                                    BossInfo.InitSummonBossInfo(ArmySummonBossModel.Instance.CurrentBossViewId, bossview);
                                }
                            });

                        UI_SumNum.text = Lang.get("ArmyTrial_LevelTrial_Tips15", ArmySummonBossModel.Instance.SurplusSummonCount);
                    });
                break;
            case ArmyTrialModel.OpenPanelType.SummonBossMain:
                GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () =>
                    {
                        ChildView<ArmySummonBossView>();
                        UI_SumNum.text = Lang.get("ArmyTrial_LevelTrial_Tips15", ArmySummonBossModel.Instance.SurplusSummonCount);
                    });
                break;
        }
        // Runs right after the requests are sent, not inside their callbacks. The next opening
        // without a new type therefore shows no child view.
        ArmyTrialModel.Inst.m_OpenPanelType = ArmyTrialModel.OpenPanelType.None;
        //资源栏
        CommonUserTittle titleWidget = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        titleWidget.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);
        // The tips widget is created once and starts hidden.
        TipsView = GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), transform);
        TipsView.gameObject.SetActive(false);
        // RefreshSummonTimes is registered through GlobalEvent.add, so OnDestroy removes it by
        // hand. The five o'clock listener is added through AddEventListenerTarget instead.
        GlobalEvent.add(eEventName.RefreshSummonTimes, OnSummonBoss);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, RefreshTimes);

        // Requests consume-prop data without a callback.
        GameNetBase.getNet<ArmySummonBossNet>().GetConsumeProp(null);
    }
    protected override void OnDestroy()
    {
        // Removes the listener added in Start, so the handler does not run on this view after it
        // is destroyed.
        GlobalEvent.remove(eEventName.RefreshSummonTimes, OnSummonBoss);
        base.OnDestroy();
    }
    #endregion

    #region 按钮点击
    void ClickSumRank(GameObject arg0)
    {
        GameNetBase.getNet<ArmyTrialNet>().SumRank(data =>
        {
            ChildView<ArmyTrialSumRankView>(v => v.InitData(data));
        });
    }

    void ClickFightAdd(GameObject arg0)
    {
        GameNetBase.getNet<ArmyTrialNet>().FightAddGetInfo(() =>
        {
            ChildView<ArmyTrialBuffView>();
        });
    }

    void ClickBossSum(GameObject arg0)
    {
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () =>
            {
                ChildView<ArmySummonBossView>();
            });
    }

    void ClickLevelTrial(GameObject arg0)
    {
        // Opens the level view without a request, using whatever the model already holds.
        ChildView<LevelBossTrialView>();
    }

    void ClickClose(GameObject arg0)
    {
        // The same SyncUiEvent is passed to CloseAndDispatchFullView, and TryFinish is called on
        // it afterwards.
        SyncUiEvent e = new SyncUiEvent();
        CloseAndDispatchFullView(e);
        e.TryFinish();
    }

    void ClickHelp(GameObject arg0)
    {
        CommonRuleWidget widget;
        // Builds a rule widget and fills it with every ArmyTrialHelpCfg entry.
        widget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), transform);
        Dictionary<string, ConfigData> dic = Config.getConfig<ArmyTrialHelpCfg>();
        widget.SetData(dic);
    }

    #endregion

    /// <summary>
    /// 刷新召唤次数，关闭时注销
    /// </summary>
    /// <param name="args"></param>
    private void OnSummonBoss(params object[] args)
    {
        // Fetches army info again and updates only the summon count label.
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () =>
            {
                UI_SumNum.text = Lang.get("ArmyTrial_LevelTrial_Tips15", ArmySummonBossModel.Instance.SurplusSummonCount);
            });
    }
    private void RefreshTimes(params object[] args)
    {
        // A coroutine lets the refresh wait without blocking the frame.
        StartCoroutine(DelayRefresh());
    }
    private System.Collections.IEnumerator DelayRefresh()
    {
        // Waits 30 seconds after the event, then requests summon info and level info again and
        // rewrites both count labels.
        yield return new WaitForSeconds(30);
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(true, () =>
        {
            UI_SumNum.text = Lang.get("ArmyTrial_LevelTrial_Tips15", ArmySummonBossModel.Instance.SurplusSummonCount);
        });
        GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(r =>
        {
            int trialsLeft = ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount;
            if (trialsLeft > 0)
                UI_TrialNum.text = Lang.get("galaxtBattleNumLabel") + trialsLeft;
            else
                UI_TrialNum.text = Lang.get("tips_notEnoughChallengeCount");
        });
    }
    /// <summary>
    /// 按钮打开试炼子界面
    /// </summary>
    public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets
    {
        // Loads the child named after T. Example: ChildView<LevelBossTrialView>() looks up
        // "LevelBossTrialView" in ViewInfo and, if it is not there, loads
        // "ArmyTrial/LevelBossTrialView". The previous child is destroyed, and the new one is
        // passed to call.
        string viewName = typeof(T).Name;
        Transform transf = ViewInfo.DicGet(viewName);
        if (transf == null)
        {
            // On this path the swap and call both happen inside the loader's callback, so
            // CurChildView changes only when that callback runs.
            GetWidgets<T>("ArmyTrial/" + viewName, (v) =>
            {
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }
                CurChildView = v;
                if (call != null) call(v);
            }, Widgets, true);
        }
        else
        {
            if (CurChildView != null)
                Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(transf, Widgets);
            if (call != null) call((T)CurChildView);
        }
    }
}
