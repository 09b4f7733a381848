/*
 * Main screen of the archery activity. It shows scores, rank, remaining plays and a countdown from
 * ArcheryModel, and opens sub-panels (battle, buy plays, rank, rewards, explanation) inside the
 * Widgets container. ChildView destroys the previous sub-panel, so only one is open at a time. A
 * once-per-second UpdateTime ticks the model's remaining time down, and RefreshView re-reads the
 * model and requests the rank again. Buttons that need server data call ArcheryNet first and open
 * their panel in the success callback.
 */
using System.Collections;
using UnityEngine;

public class ArcheryView : BaseView
{
    [ViewComponentBindAttribute(AbsolutePath = "Widgets")]
    public Transform Widgets;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public Transform UI_UserTitle;
    [ViewComponentBindAttribute(AbsolutePath = "Content/StartBtn")]
    public FUIButton UI_StartBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/HelpBtn")]
    public FUIButton UI_HelpBtn;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBindAttribute(AbsolutePath = "Content/ActivityCountDown/CountDown")]
    public FUILabel UI_CountDown;
    [ViewComponentBindAttribute(AbsolutePath = "Content/MyScore/HighestScore")]
    public FUILabel UI_HighestScore;
    [ViewComponentBindAttribute(AbsolutePath = "Content/MyScore/TotalScore")]
    public FUILabel UI_TotalScore;
    [ViewComponentBindAttribute(AbsolutePath = "Content/MyScore/RankLevel")]
    public FUILabel UI_RankLevel;
    [ViewComponentBindAttribute(AbsolutePath = "Content/SurplusTimes")]
    public FUIButton UI_AddTimesBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/SurplusTimes/SurplusDesc")]
    public FUILabel UI_SurplusTimesDesc;
    [ViewComponentBindAttribute(AbsolutePath = "Content/RankBtn")]
    public FUIButton UI_RankBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/RewardBtn")]
    public FUIButton UI_RewardBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/ExplainBtn")]
    public FUIButton UI_ExplainBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/RewardBtn/RedPoint")]
    public GameObject UI_RewardRed;

    public BaseViewWidgets CurChildView;

    private Transform m_ErrorView;
    private Transform m_ExplainView;

    private ArcheryModel model;
    protected override void Start()
    {
        base.Start();

        model = ArcheryModel.Inst;

        //读取components.
        GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTitle"), UI_UserTitle);

        m_ErrorView = ViewInfo.TransfDic["ErrorView"];
        m_ExplainView = ViewInfo.TransfDic["ArcheryExplainView"];

        // This ticks once per second starting immediately; the countdown depends on that rate
        // because each call subtracts one second.
        InvokeRepeating("UpdateTime", 0f, 1f);

        RefreshView();

        UI_StartBtn.OnClickCallback = (GameObject go) =>
        {
            // Type 0 starts a real round. The battle panel opens only after the server accepts,
            // and the start time is stamped once the panel has loaded.
            GameNetBase.getNet<ArcheryNet>().BattleStart(0, () =>
            {
                ChildView<ArcheryBattleView>((battleview) => 
                {
                    RefreshView();
                    model.m_StartTime = STime.getNowUnixTime();
                });
            });
        };

        UI_Close.OnClickCallback = (GameObject go) =>
        {
            CloseAndDispatchFullView();
        };

        UI_HelpBtn.OnClickCallback = OnClickHelp;

        UI_AddTimesBtn.OnClickCallback = (GameObject go) =>
        {
            ChildView<ArcheryBuyCountView>();
        };

        UI_RankBtn.OnClickCallback = (GameObject go) =>
        {
            GameNetBase.getNet<ArcheryNet>().GetScoreRank(() =>
            {
                ChildView<ArcheryRankView>();
            });
        };

        UI_RewardBtn.OnClickCallback = (GameObject go) =>
        {
            ChildView<ArcheryScoreRewardView>();
        };

        UI_ExplainBtn.OnClickCallback = OnClickExplain;
        // On the first visit the explanation opens automatically, and OnClickExplain also reports
        // it to the server.
        if (!model.m_ExplainFlag)
        {
            OnClickExplain(null);
        }

        GlobalEvent.add(eEventName.ArcheryActivityEnd, OnActivityEnd, false);

        // After this clock event the view waits three seconds and then refreshes.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, DelayRefreshView, false, false);
    }
    
    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.ArcheryActivityEnd, OnActivityEnd);
        base.OnDestroy();
    }

    private void OnActivityEnd(object[] args)
    {
        var view = GetWidgets<ArcheryErrorView>(m_ErrorView, Widgets);
        view.InitView(Lang.get("tips_tips"), Lang.get("StolePar_Hint_14"), () =>
        {
            // Any open sub-panel is cleared before the whole view closes.
            if (Widgets.childCount > 0)
            {
                Utils.clearChild(Widgets.transform);
            }
            CloseAndDispatchFullView();
        });
    }

    private void OnClickHelp(GameObject gameObj)
    {
        var ruleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("HelpView"), transform);
        var rulesDic = Config.getConfig<ArcheryRuleConfig>();
        ruleWidget.SetData(rulesDic);
    }

    private void OnClickExplain(GameObject gameObj)
    {
        // Only the unseen case calls the server with type 1. The flag is set locally after
        // success, so later clicks open the panel directly.
        if (!model.m_ExplainFlag)
        {
            GameNetBase.getNet<ArcheryNet>().BattleStart(1, () =>
            {
                ChildView<ArcheryExplainView>();
                model.m_ExplainFlag = true;
            });
        }
        else
        {
            ChildView<ArcheryExplainView>();
        }
    }

    private void DelayRefreshView(params object[] args)
    {
        StartCoroutine(DelayRefresh());
    }

    private IEnumerator DelayRefresh()
    {
        yield return new WaitForSeconds(3);
        RefreshView();
    }

    public void RefreshView()
    {
        UI_HighestScore.setText(Lang.get("Archery_BaseView_HighestScoreDesc", model.m_HighestScore.ToString()));
        UI_TotalScore.setText(Lang.get("Archery_BaseView_TotalScoreDesc", model.m_TotalScore.ToString()));
        model.RefreshTime(null);
        // The rank label is filled asynchronously in the reply callback, while the other labels
        // update immediately from the model.
        GameNetBase.getNet<ArcheryNet>().GetScoreRank(() => 
        {
            // A value of zero or below means unranked.
            if (model.m_RankLevel <= 0)
            {
                UI_RankLevel.setText(Lang.get("noRank"));
            }
            else
            {
                UI_RankLevel.setText(Lang.get("Archery_BaseView_RankLevelDesc", model.m_RankLevel.ToString()));
            }
        });
        UI_SurplusTimesDesc.setText(Lang.get("Archery_BaseView_SurplusTimesDesc", model.m_SurplusTimes.ToString()));
        SetRewardRed();
        GlobalEvent.dispatch(eEventName.ArcheryRefreshRed);
    }

    /// <summary>
    /// A panel not registered in ViewInfo is loaded by path asynchronously. The old panel is
    /// destroyed only when the new one arrives, which keeps one child at a time.
    /// </summary>
    public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets
    {
        string name = typeof(T).Name;
        var getTran = ViewInfo.DicGet(name);
        if (getTran == null)
        {
            GetWidgets<T>("ArcheryView/" + name, (v) => 
            {
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }
                CurChildView = v;
                call?.Invoke(v);
            }, Widgets, true);
        }
        else
        {
            if (CurChildView != null)
                Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(getTran, Widgets);
            call?.Invoke((T)CurChildView);
        }
    }

    private void UpdateTime()
    {
        // At zero or less the end text is shown and counting stops.
        if (model.m_ActivityTime <= 0)
        {
            UI_CountDown.setText(Lang.get("KikiPrank_actOver"));
            return;
        }
        // The value is decremented before formatting, so 300 displays as 299 on the first tick.
        model.m_ActivityTime--;
        UI_CountDown.setText(Utils.SecondFormatTohhmmss(model.m_ActivityTime, Lang.get("ChiefsCome_RemainingTime")));
    }

    public void SetRewardRed()
    {
        // The red dot's visibility follows the model's reward check.
        UI_RewardRed.SetActive(model.CheckRewardRed());
    }
}
