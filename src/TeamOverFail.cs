/*
 * Fail panel inside GalaxyTeamOverView. Init finds the labels and buttons, shows exit only for
 * IsLogBattle, and activates the fail effect's first child once the effect has loaded. Load writes
 * the score and the countdown text. Start begins a one-second timer that counts Time down from 3
 * and calls the parent's OnNext at zero. Next and exit stop the timer before forwarding to the
 * parent, and data stops it and hides the tip while the panel stays open.
 */
using UnityEngine;

public class TeamOverFail : BaseViewWidgets
{
    /// <summary>
    /// Countdown in seconds; its start value matches the literal "3" written by Load.
    /// </summary>
    private int Time = 3;
    private FUILabel mWinNum;

    private FUILabel mTimeTip;

    private FUIButton mData;

    private FUIButton mNext;
    private FUIButton mExit;

    private TeamOverInfo mInfo;

    public override void Init()
    {
        base.Init();

        mWinNum = find<FUILabel>(transform, "WinNum");
        mTimeTip = find<FUILabel>(transform, "TimeTip");
        mData = find<FUIButton>(transform, "data");
        mNext = find<FUIButton>(transform, "next");
        mExit = find<FUIButton>(transform, "exit");

        mExit.gameObject.SetActive(BattleBackModel.inst.IsLogBattle);

        InspectorPlayUIEffect ipl = transform.Find("title/failEffect").GetComponent<InspectorPlayUIEffect>();
        // If the effect has no child yet, activation waits for LoadEnd; otherwise it runs now with
        // ipl as args[0].
        if (ipl.transform.childCount == 0)
            ipl.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnEffectLoadEnd);
        else
            OnEffectLoadEnd(ipl);
    }

    private void OnEffectLoadEnd(params object[] args)
    {
        ((args[0] as InspectorPlayUIEffect).transform.GetChild(0)).gameObject.SetActive(true);
    }

    public void Load(TeamOverInfo overInfo)
    {
        mInfo = overInfo;
        // Score example: Team 2 with OwnerWinNum 1 gives "1:1"; Team 1 with OwnerWinNum 3 gives
        // -2, clamped to "3:0".
        int teamNum = overInfo.Team - GalaxyTeamOverModel.inst.OwnerWinNum;
        if (teamNum <= 0) teamNum = 0;
        mWinNum.setText(Lang.get("galaxyWinNum", GalaxyTeamOverModel.inst.OwnerWinNum.ToString() + ":" + teamNum));
        mTimeTip.setText(Lang.get("galaxyWinTimeTip", "3", (overInfo.Team + 1).ToString()));
    }

    protected override void Start()
    {
        base.Start();
        // Repeats every second (false, true: SetTimeout's repeat); TimeCall stops acting once Time goes below
        // zero.
        SetTimeout.add(1, TimeCall, false, true);
    }

    protected override void OnShow()
    {
        base.OnShow();
        mNext.OnClickCallback = (GameObject arg0) =>
        {
            SetTimeout.remove(TimeCall);
            BaseView.getView<GalaxyTeamOverView>().OnNext();
        };

        mData.OnClickCallback = (GameObject arg0) =>
        {
            GlobalEvent.dispatch(eEventName.FightDataView);
            // The timer is removed only if still registered, e.g. after the countdown has already
            // ended.
            if (SetTimeout.contains(TimeCall)) SetTimeout.remove(TimeCall);
            mTimeTip.gameObject.SetActive(false);
        };

        mExit.OnClickCallback = (GameObject arg0) =>
        {
            SetTimeout.remove(TimeCall);
            BaseView.getView<GalaxyTeamOverView>().OnExit();
        };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (SetTimeout.contains(TimeCall))
            SetTimeout.remove(TimeCall);
    }

    private void TimeCall()
    {
        Time--;
        // Ticks go 2, 1, 0, and OnNext runs at 0; later ticks reach -1 and below and return, so
        // OnNext runs once.
        if (Time < 0) return;
        mTimeTip.setText(Lang.get("galaxyWinTimeTip", Time.ToString(), (mInfo.Team + 1).ToString()));
        if (Time == 0)
        {
            BaseView.getView<GalaxyTeamOverView>().OnNext();
        }
    }
}
