/*
 * Shows the end-of-battle result for team battles. OnShow takes a TeamOverInfo from ShowArgs[0],
 * chooses the win or fail widget, loads it, and then hides buttons by scene type. The child
 * widgets call OnNext and OnExit from their buttons and countdown. OnExit closes the view and
 * registers a completion call on a SyncUiEvent combiner that closes the battle UI, exits the scene
 * and closes the mask. It dispatches that combiner with the show event for the destination chosen
 * by scene type, then calls TryFinish.
 */
using UnityEngine;

public class GalaxyTeamOverView : BaseView
{
    private Transform mContent;

    private Transform mWin;
    private Transform mFail;

    private TeamOverInfo mOverInfo;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mWin = ViewInfo.TransfDic["Win"];
        mFail = ViewInfo.TransfDic["Fail"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        // With no arguments the view logs and stays empty; mOverInfo keeps its previous value.
        if (ShowArgs.Length == 0)
        {
            Log.error("params is null");
            return;
        }

        mOverInfo = (TeamOverInfo)ShowArgs[0];
        bool result = mOverInfo.Result;

        LevelConfig levelDB = BattleSceneManager.inst.LevelDB;
        if (levelDB != null && levelDB.type == Def.eSceneType.SpaceTimeBattle2)
        {
            // In SpaceTimeBattle2 with IsChangeDirection set, the shown result is inverted, e.g.
            // Result true displays the fail widget.
            if (SpaceTimeBattleModel.Inst.IsChangeDirection) result = !mOverInfo.Result;
        }

        Transform active = null;
        if (result)
        {
            TeamOverWin win = GetWidgets<TeamOverWin>(mWin, mContent);
            win.Load(mOverInfo);
            active = win.transform;
        }
        else
        {
            TeamOverFail fail = GetWidgets<TeamOverFail>(mFail, mContent);
            fail.Load(mOverInfo);
            active = fail.transform;
        }

        // Summit PVP scenes hide the data, next and exit buttons; the widget's own countdown can
        // still call OnNext.
        if (levelDB != null && (levelDB.type == Def.eSceneType.SummitPVPNetMult || levelDB.type == Def.eSceneType.SummitPVPNetSolo))
        {
            active.Find("data").gameObject.SetActive(false);
            active.Find("next").gameObject.SetActive(false);
            active.Find("exit").gameObject.SetActive(false);
        }

        if (levelDB != null && levelDB.type == Def.eSceneType.SpaceTimeBattle2)
        {
            // SpaceTimeBattle2 hides only exit, keeping data and next.
            active.Find("exit").gameObject.SetActive(false);
        }
    }


    public void OnNext()
    {
        // NextCall is optional; the view closes either way.
        if (mOverInfo.NextCall != null)
        {
            mOverInfo.NextCall();
        }
        Close();
    }

    public void OnExit()
    {
        Close();
        BattleBackModel.inst.IsLogBattle = false;
        SyncUiEvent combiner = new SyncUiEvent();
        // The scene is left inside the combiner's completion call, not directly here.
        combiner.Combiner.AddCompletionCall(() =>
        {
            GlobalEvent.dispatch(eEventName.BattleUIClose);//关闭战斗界面
            BattleSceneManager.inst.ExitScene();//返回场景
            GlobalEvent.dispatch(eEventName.ScreenMaskClose);//关闭遮罩
        });

        LevelConfig levelDB = BattleSceneManager.inst.LevelDB;
        if (levelDB != null && levelDB.type == Def.eSceneType.HonourWar_Sifting)
            GlobalEvent.dispatch(eEventName.HonourWarShow, combiner);
        else if (levelDB != null && (levelDB.type == Def.eSceneType.TeamServerWarFinal ||
       levelDB.type == Def.eSceneType.TeamServerWarGroup))
        {
            // OwnerWinNum is reset only on the way back to the team server war screen.
            GalaxyTeamOverModel.inst.Clear();
            GlobalEvent.dispatch(eEventName.TeamServerWarShow, combiner);//返回小队跨服战界面
        }
        else
            GlobalEvent.dispatch(eEventName.GalaxyBattleShow, combiner);

        // TryFinish comes last, after the chosen show event has received the combiner.
        combiner.TryFinish();
    }
}
