/*
 * Shows the first-stage enrollment screen. Awake finds the widgets and attaches an
 * EnrollServerListView to the server info node. Start wires the buttons and compares the current
 * unix time with the model's BeginTime: before that time the label shows the formatted start and
 * the enroll button is disabled. SetData keeps an async handle, loads the play mode's enroll
 * background, and finishes the handle one frame after the load completes. Saving a team from the
 * role picker chains enrollment, an info refresh and a rebuild of the root view.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

public class TeamServerWarFirstEnrollView : BaseViewWidgets
{
    public FUILabel UI_Time;
    public FUILabel UI_PlayModeName;
    public FUIButton UI_PlayModeBtn;
    public FUIButton UI_Enroll;
    public FUIButton UI_Shop;
    public FUIButton UI_Award;
    public FUITexture UI_Bg;
    /// <summary>
    /// Handle from the caller, finished in SetData once the background has loaded.
    /// </summary>
    private AsyncCombiner.AsyncHandle mHandle = null;

    protected override void Awake()
    {
        base.Awake();
        UI_Enroll = this.find<FUIButton>("Content/Enroll");
        UI_Time = this.find<FUILabel>("Content/Time");
        UI_PlayModeName = this.find<FUILabel>("Content/PlayMode/Name");
        UI_PlayModeBtn = this.find<FUIButton>("Content/PlayMode/bg");
        this.ToWidgets<EnrollServerListView>("Content/ServerInfo");
        UI_Shop = this.find<FUIButton>("Bottom/Shop");
        UI_Award = this.find<FUIButton>("Bottom/Award");
        UI_Bg = this.find<FUITexture>("bg");
    }

    protected override void Start()
    {
        base.Start();
        UI_Enroll.OnClickCallback = onClickEnroll;
        UI_Shop.OnClickCallback = onClickShop;
        UI_Award.OnClickCallback = onClickAward;
        UI_PlayModeName.text = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode).name;
        UI_PlayModeBtn.OnClickCallback = onClickPlayMode;
        if (STime.getNowUnixTime() >= TeamServerWarModel.Inst.BeginTime)
        {
            UI_Time.text = Lang.get("TeamServerWar_EnrollTime");
          
        }
        else
        {
            var beginTime = STime.ConvertLongDateTime(TeamServerWarModel.Inst.BeginTime);
            // The inner Lang call formats year, month, day and hour into a date string. The outer
            // call inserts that string into the begin-time message.
            UI_Time.text = Lang.get("HonourWar_EnrollBeginTime", Lang.get("yearMonthDayHour", beginTime.Year, beginTime.Month, beginTime.Day, beginTime.Hour));
            UI_Enroll.SetBttonDisableState(UIButtonColor.State.Disabled);
        }
    }

    public void SetData(AsyncCombiner.AsyncHandle handle)
    {
        mHandle = handle;
        UI_Bg.load(GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode).enrollBg, () =>
        {
            // Finish runs from a coroutine one frame after the texture load callback. A null
            // handle skips it.
            StartCoroutine(DelayNextFrameRun(() =>
            {
                if (mHandle != null)
                {
                    mHandle.Finish();
                }
            }));
        }, true);
    }

    private void onClickEnroll(GameObject go)
    {
        // Repeats Start's time check at click time. Before BeginTime it shows a small tip and
        // opens nothing.
        if (STime.getNowUnixTime() < TeamServerWarModel.Inst.BeginTime)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_03"));
            return;
        }
        var _v = GetWidgets<EnrollChooseRolesView>(RootView.ViewInfo.DicGet("SelectRolesView"), transform);
        _v.AddEvent(EnrollChooseRolesView.eEvent.SaveTeam, e =>
        {
            // Each request starts in the previous one's callback: enroll, then fetch fresh info,
            // then have the root view, cast to TeamServerWarView, rebuild itself.
            GameNetBase.getNet<TeamServerWarNet>().Enrolled(() =>
            {
                GameNetBase.getNet<TeamServerWarNet>().getInfo(() =>
                {
                    ((TeamServerWarView)RootView).InitView();
                });
            });
        }, false, false);
    }

    private void onClickShop(GameObject go)
    {
        // The store event is dispatched only after the store info response arrives.
        GameNetBase.getNet<TeamServerWarNet>().GetStoreInfo(() =>
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.TeamServerWar);
        });
    }

    private void onClickAward(GameObject go)
    {
        GetWidgets<TeamServerWarGroupAwardView>("TeamServerWarView/GroupFight/TeamServerWarGroupAwardView", null, transform);
    }

    private void onClickPlayMode(GameObject go)
    {
        // The rule widget is filled with the play mode's name and description in its load
        // callback.
        GetWidgets<CommonRuleWidget>("GalaxyRTPVPView/RtPvpPlayRuleWidget", help =>
        {
            var data = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode);
            help.SetData(data.name, data.desc);
        }, transform);
    }
}
