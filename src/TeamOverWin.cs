/*
 * Win panel inside GalaxyTeamOverView, working like TeamOverFail except that it has no effect to
 * activate. Load writes the score and the countdown text. Start begins a one-second repeating
 * timer that counts Time down from 3 and calls the parent's OnNext at zero. Next and exit remove
 * the timer before forwarding to the parent view, while data stops the countdown and hides its
 * tip, leaving the panel open.
 */
using UnityEngine;

public class TeamOverWin : BaseViewWidgets
{
    /// <summary>
    /// Countdown in seconds, matching the "3" written by Load.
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

        // Exit is shown only when BattleBackModel marks the battle as IsLogBattle.
        mExit.gameObject.SetActive(BattleBackModel.inst.IsLogBattle);
    }

    public void Load(TeamOverInfo overInfo)
    {
        mInfo = overInfo;
        // Example: Team 3 with OwnerWinNum 2 shows "2:1"; a negative difference is clamped to 0.
        int teamNum = overInfo.Team - GalaxyTeamOverModel.inst.OwnerWinNum;
        if (teamNum <= 0) teamNum = 0;
        mWinNum.setText(Lang.get("galaxyWinNum", GalaxyTeamOverModel.inst.OwnerWinNum.ToString() + ":" + teamNum));
        mTimeTip.setText(Lang.get("galaxyWinTimeTip", "3", (overInfo.Team + 1).ToString()));
    }

    protected override void Start()
    {
        base.Start();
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
            // The countdown is stopped and its tip hidden so the panel waits while the player
            // views fight data.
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
        // Once Time drops below zero further ticks do nothing, so OnNext fires only at 0.
        if (Time < 0) return;
        mTimeTip.setText(Lang.get("galaxyWinTimeTip", Time.ToString(), (mInfo.Team + 1).ToString()));
        if (Time == 0)
        {
            BaseView.getView<GalaxyTeamOverView>().OnNext();
        }
    }
}
