/*
 * Shows the cross-server war sign-up screen: a countdown, a description, the list of matched
 * servers, and a match button whose text and state follow the model's phase. Awake caches widgets
 * under Content and wires the buttons. Start subscribes to match success and draws the view, and
 * OnDestroy unsubscribes. When a phase timer runs out, the view fetches fresh info from the server
 * and redraws through ShowStateMessage, so it steps through none, enterFor, waitWar and makeWar
 * without reopening. In makeWar, a matched player's tap logs in to the center and then swaps this
 * view for the main war view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerWarMatchView : BaseView
{
    private FUILabel mTimeLab;
    private FUILabel mDescLab;
    private FUILabel mHintLab;
    private BoxCollider mHintCollider;
    private FUIButton mMatchBtn;
    private UITable mTable;
    private GameObject mServerPre;

    /// <summary>
    /// Shared model singleton taken in Awake; every phase, flag and server list shown here is read
    /// from it.
    /// </summary>
    private ServerWarModel mModel;
    /// <summary>
    /// Countdown component added to the time label when first needed and removed in the matched
    /// makeWar case; null while absent.
    /// </summary>
    private MissYarnRestTime mRestTime;

    protected override void Awake()
    {
        base.Awake();
        mModel = ServerWarModel.inst;
        InitUiWidgets();
    }

    protected override void Start()
    {
        base.Start();
        // Paired with the removal in OnDestroy so the handler is not left registered after the
        // view is gone.
        GlobalEvent.add(eEventName.ServerWarMyMatchSuccess, onMyMatchSuccess);
        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.ServerWarMyMatchSuccess, onMyMatchSuccess);
    }

    private void InitUiWidgets()
    {
        // All widget paths below are relative to the Content child.
        Transform content = transform.Find("Content");
        mTimeLab = find<FUILabel>(content, "LabelGroup/time");
        mDescLab = find<FUILabel>(content, "LabelGroup/desc");
        mHintLab = find<FUILabel>(content, "EnterFor/HintView/Label");
        mHintCollider = mHintLab.GetComponent<BoxCollider>();
        mMatchBtn = find<FUIButton>(content, "EnterFor/matchBtn");
        mTable = find<UITable>(content, "EnterFor/ScrollRect/Table");
        // Template row that ShowMatchServerList clones once for each matched server.
        mServerPre = content.Find("EnterFor/Prefab/server").gameObject;

        mMatchBtn.OnClickCallback = OnClickMatchServerWar;
        find<FUIButton>(content, "ButtonGroup/exitBtn").OnClickCallback = OnClickClose;
        find<FUIButton>(content, "ButtonGroup/helpBtn").OnClickCallback = OnClickHelpShow;
        find<FUIButton>(content, "ButtonGroup/awardBtn").OnClickCallback = OnClickAwardShow;
        find<FUIButton>(content, "ButtonGroup/lineupBtn").OnClickCallback = OnClickLineupShow;
    }

    private void InitView()
    {
        // Config row "2" supplies the hint text, and the collider is then sized to the label. The
        // center offset assumes a top-left pivot: a 200×60 label gets a collider centered at (100,
        // -30).
        mHintLab.text = GameConfig.get<ServerWarConfig>("2").dataStr;
        mHintCollider.size = mHintLab.localSize;
        mHintCollider.center = new Vector3(mHintLab.width / 2f, - mHintLab.height / 2f, 0);
        ShowStateMessage();
        ShowMatchServerList();
    }

    private void ShowStateMessage()
    {
        // Defaults are an enabled button and 50-point text; each phase overrides only what
        // differs.
        int fontSize = 50;
        bool matchCanUse = true;
        string matchStr = string.Empty;

        switch (mModel.currentState)
        {
            case ServerWarModel.StateType.none:
                matchStr = Lang.get("GuildFight_Apply_Btn1");
                SetWaitEnterForTime();
                break;
            case ServerWarModel.StateType.enterFor:
                matchCanUse = false;
                // In enterFor the button starts disabled either way. A matched player sees the
                // 40-point success text.
                if (mModel.isMatchOk) fontSize = 40;
                matchStr = mModel.isMatchOk ? Lang.get("GuildFight_Apply_Hint4") : Lang.get("GuildFight_Apply_Btn1");
                ShowMatchStateTime();
                break;
            case ServerWarModel.StateType.waitWar:
                if (mModel.isMatchOk)
                {
                    fontSize = 40;
                    matchCanUse = false;
                    matchStr = Lang.get("GuildFight_Apply_Hint4");
                }
                else
                {
                    matchStr = Lang.get("GuildFight_Apply_Btn1");
                }
                ShowWaitWarStateTime();
                break;
            case ServerWarModel.StateType.makeWar:
                // Matched players lose the countdown and see fixed texts. Unmatched players see
                // stateStart as year, month, day, hour and minute, each part two digits.
                if (mModel.isMatchOk)
                {
                    matchCanUse = false;
                    matchStr = Lang.get("serverWar_tips_26");
                    DestroyRestTime();
                    mTimeLab.text = Lang.get("serverWar_tips_27");
                    mDescLab.text = Lang.get("serverWar_tips_28");
                }
                else
                {
                    matchStr = Lang.get ("serverWar_tips_26");
                    mDescLab.text = Lang.get("serverWar_tips_33");
                    mTimeLab.text = Lang.get("serverWar_tips_25", Str(mModel.stateStart.Year), Str(mModel.stateStart.Month),
                        Str(mModel.stateStart.Day), Str(mModel.stateStart.Hour), Str(mModel.stateStart.Minute));
                }
                break;
        }

        mMatchBtn.SetBtnText(matchStr);
        mMatchBtn.UI_Label.fontSize = fontSize;
        SetLabelGrey(matchCanUse);
        FunOpenManager.GetInstance().SetButtonState(mMatchBtn, matchCanUse, true, null);
    }

    private void SetLabelGrey(bool isGrey)
    {
        // Does nothing when the button has no label.
        if (mMatchBtn.UI_Label != null)
        {
            if (isGrey)
            {
                mMatchBtn.UI_Label.effectColor = DefColor.FUILABEL_BORDER_GRAY;
                mMatchBtn.UI_Label.color = DefColor.DISABLE_LABEL;
                mMatchBtn.UI_Label.applyGradient = false;
            }
            else
            {
                mMatchBtn.UI_Label.effectColor = DefColor.FUILABEL_BORDER_NORMAL_RED_BTN;
                mMatchBtn.UI_Label.color = DefColor.WHITE;
                mMatchBtn.UI_Label.applyGradient = true;
            }
        }
    }

    /// <summary>
    /// For the none phase, counts down to stateOver and refreshes from the server when it ends. If
    /// stateOver has already passed, it refreshes at once.
    /// </summary>
    private void SetWaitEnterForTime()
    {
        double seconds = 0;
        DateTime current = STime.getNowDateTime();
        InstanceRestTime();
        mTimeLab.text = Lang.get("serverWar_tips_03");
        if (current < mModel.stateOver)
        {
            seconds = (mModel.stateOver - current).TotalSeconds;
            // No tick handler is passed here, unlike the other phases, which rewrite mTimeLab on
            // each tick.
            mRestTime.CheckRest(seconds, null, UpdateStateMessageForNet);
            mDescLab.text = Lang.get("serverWar_tips_04", Str(mModel.stateOver.Year), Str(mModel.stateOver.Month), Str(mModel.stateOver.Day));
        }
        else
        {
            UpdateStateMessageForNet();
        }
    }

    /// <summary>
    /// For enterFor: before stateStart it counts down to the start with fixed text. Between
    /// stateStart and stateOver it shows days, hours and minutes left. After stateOver it refreshes
    /// at once.
    /// </summary>
    private void ShowMatchStateTime()
    {
        double seconds = 0;
        DateTime current = STime.getNowDateTime();
        InstanceRestTime();
        if (current >= mModel.stateStart)
        {
            if (mModel.stateOver > current)
            {
                seconds = (mModel.stateOver - current).TotalSeconds;
                mRestTime.CheckRest(seconds, (long t) =>
                    {
                        // t is the number of whole seconds left. For example, t = 93784 gives 01
                        // (93784/86400), 02 (93784/3600 % 24) and 03 (93784/60 % 60).
                        mTimeLab.text = Lang.get("serverWar_tips_39", Str(t / 86400), Str(t / 3600 % 24), Str(t / 60 % 60));
                        // Under 35 seconds the button is enabled again, overriding the disabled
                        // state that ShowStateMessage set.
                        if (t < 35) FunOpenManager.GetInstance().SetButtonState(mMatchBtn, true, true, null);
                    }, UpdateStateMessageForNet);
                mDescLab.text = Lang.get("serverWar_tips_05", Str(mModel.stateOver.Year), Str(mModel.stateOver.Month), Str(mModel.stateOver.Day));
            }
            else
            {
                UpdateStateMessageForNet();
            }
        }
        else
        {
            seconds = (mModel.stateStart - current).TotalSeconds;
            mRestTime.CheckRest(seconds, null, UpdateStateMessageForNet);
            mTimeLab.text = Lang.get("serverWar_tips_03");
            mDescLab.text = Lang.get("serverWar_tips_04", Str(mModel.stateStart.Year), Str(mModel.stateStart.Month), Str(mModel.stateStart.Day));
        }
    }

    /// <summary>
    /// For waitWar, counts down to stateOver with seconds shown. Matched players see stateOver as a
    /// date and time; others see a fixed message.
    /// </summary>
    private void ShowWaitWarStateTime()
    {
        double seconds = 0;
        DateTime current = STime.getNowDateTime();
        InstanceRestTime();
        if (current < mModel.stateOver)
        {
            seconds = (mModel.stateOver - current).TotalSeconds;
            mRestTime.CheckRest(seconds, (long t) => ShowTime("serverWar_tips_24", t), UpdateStateMessageForNet);
            string str;
            if (mModel.isMatchOk)
            {
                str = Lang.get("serverWar_tips_25", Str(mModel.stateOver.Year), Str(mModel.stateOver.Month), Str(mModel.stateOver.Day), Str(mModel.stateOver.Hour), Str(mModel.stateOver.Minute));
            }
            else
            {
                str = Lang.get("serverWar_tips_33");
            }
            mDescLab.text = str;
        }
        else
        {
            UpdateStateMessageForNet();
        }
    }

    private void InstanceRestTime()
    {
        // Reuses one component per view, so repeated redraws do not stack timers on the label.
        if (mRestTime == null) mRestTime = mTimeLab.gameObject.AddComponent<MissYarnRestTime>();
    }

    private void DestroyRestTime()
    {
        if (mRestTime != null)
        {
            // Unity destroys the component at the end of the frame. The field is cleared now so
            // the next InstanceRestTime adds a fresh component.
            Destroy(mRestTime);
            mRestTime = null;
        }
    }

    private void ShowTime(string str, long time)
    {
        // Same split as the enterFor tick plus seconds. For example, 3725 gives 00, 01, 02, 05.
        mTimeLab.text = Lang.get(str, Str(time / 86400), Str(time / 3600 % 24), Str(time / 60 % 60), Str(time % 60));
    }

    private string Str(long t)
    {
        // Zero-pads to at least two digits: 7 becomes "07", and 2024 stays "2024".
        return string.Format("{0:D2}", t);
    }

    /// <summary>
    /// Set while a center login is in flight, so repeated makeWar taps start only one request
    /// chain.
    /// </summary>
    private bool mLoaginCenter = false;
    private void UpdateStateMessageForNet()
    {
        GameNetBase.getNet<ServerWarNet>().GetInfo(() =>
        {
            // A destroyed Unity object converts to false, so a late reply does not touch destroyed
            // widgets.
            if (this)
            {
                ShowStateMessage();
            }
        });
    }

    private void ShowMatchServerList()
    {
        // Old rows are cleared first, so each call rebuilds the list from the model.
        Utils.clearChild(mTable.transform);
        List<string> servers = mModel.GetMatchServers();
        for (int i = 0; i < servers.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(mTable.gameObject, mServerPre);
            obj.GetComponent<FUILabel>().text = servers[i];
        }
        mTable.Reposition();
        // Lays out the new rows, then resets the enclosing scroll view to its start.
        mTable.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    private void GotoServerWarMainView()
    {
        // Sets isGotoMainBattle, then dispatches the main view's show and this view's close with
        // one shared SyncUiEvent. The sync is finished only after both events have been
        // dispatched.
        mModel.isGotoMainBattle = true;
        SyncUiEvent sync = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.ServerWarShow, sync);
        GlobalEvent.dispatch(eEventName.ServerWarMatchClose, sync);
        sync.TryFinish();
    }

    private void OnClickClose(GameObject go)
    {
        SyncUiEvent sync = new SyncUiEvent();
        CloseAndDispatchFullView(sync);
        sync.TryFinish();
    }

    private void OnClickHelpShow(GameObject go)
    {
        CommonRuleWidget widget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), transform);
        widget.SetData(Config.getConfig<ServerWarShowRuleConfig>());
    }

    private void OnClickAwardShow(GameObject go)
    {
        // Opening the award panel clears the model's ShowAwardGetBtn flag.
        mModel.ShowAwardGetBtn = false;
        ServerWarAwardWidget widget = GetWidgets<ServerWarAwardWidget>(ViewInfo.DicGet("award"), transform);
    }

    private void OnClickLineupShow(GameObject go)
    {
        ServerWarChooseHero widget = GetWidgets<ServerWarChooseHero>(ViewInfo.DicGet("lineup"), transform);
        widget.Load(null, Def.eChooseTeam.TeamOne);
    }

    private void OnClickMatchServerWar(GameObject go)
    {
        // The none phase has no case, so a tap then does nothing.
        switch (mModel.currentState)
        {
            case ServerWarModel.StateType.enterFor:
                if (mModel.isMatchOk) return;
                // Eligible unmatched players go on to pick a lineup; ineligible ones get the
                // tips_46 notice.
                if (mModel.MyCanMatch()) OnClickLineupShow(null);
                else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_46"));
                break;
            case ServerWarModel.StateType.waitWar:
                if (!mModel.isMatchOk)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_46"), Vector3.zero);
                    return;
                }
                break;
            case ServerWarModel.StateType.makeWar:
                if (!mModel.isMatchOk)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_46"), Vector3.zero);
                    return;
                }
                // The guard clears when center info arrives or when the 5-unit DelayRun fires,
                // whichever comes first, so a stalled login can be tried again.
                if (mLoaginCenter) return;
                mLoaginCenter = true;
                ServerWarNet net = GameNetBase.getNet<ServerWarNet>();
                // LoginCenter runs before GetCenterInfo. Only after both finish does the view
                // switch to the main war screen.
                net.LoginCenter(0, () =>
                    {
                        net.GetCenterInfo(() =>
                            {
                                mLoaginCenter = false;
                                GotoServerWarMainView();
                            });
                    });
                DelayRun(5, () => { mLoaginCenter = false; });
                break;
        }
    }

    private void onMyMatchSuccess(params object[] args)
    {
        // Redraws the button and texts when the match-success event fires.
        ShowStateMessage();
    }
}
