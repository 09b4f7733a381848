/*
 * Team selection screen for the guild event: two teams of up to five heroes plus guard heroes,
 * built on ChooseTeamBase. The model's saved teams seed the editor through InitTeam, and its guard
 * slots are copied into the base GuardHeros list in Start. Saving requires both teams to hold at
 * least one hero and asks for confirmation unless both are full. It then writes the guards and
 * teams back to GuildDefinitelyModel, runs the callback given to InitView and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Lorbebex;

public class GuildDefinitelyChooseRole : ChooseTeamBase
{
    private GuildDefinitelyModel mModel;
    private CallBack successCall;

    protected override void Awake()
    {
        base.Awake();
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < mModel.GuardHeros.Length; i++)
        {
            // Empty slots and the value "0" are skipped, so only those ids reach the base list.
            if (!string.IsNullOrEmpty(mModel.GuardHeros[i]) && !mModel.GuardHeros[i].Equals("0"))
                GuardHeros.Add(mModel.GuardHeros[i]);
        }

        SetGuardNum(2);
        LoadNextAndSave();
        InitGuard(true);
    }

    public void InitView(CallBack _successCall)
    {
        successCall = _successCall;
    }

    public override List<string>[] InitTeam()
    {
        return mModel.MyHeros;
    }

    public override void OnSelectTeamOne(GameObject go)
    {
        base.OnSelectTeamOne(go);
        SetGuardIcon();
    }

    public override void OnSelectTeamTwo(GameObject go)
    {
        base.OnSelectTeamTwo(go);
        SetGuardIcon();
    }

    public override void OnSelectTeamThree(GameObject go)
    {
        base.OnSelectTeamThree(go);
        SetGuardIcon();
    }

    public override void OnBackClick(GameObject go)
    {
        // Leaving is refused while any team is empty.
        for (int i = 0; i < CacheTeam.Length; i++)
        {
            if(CacheTeam[i].Count == 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                return;
            }
        }
        base.OnBackClick(go);
    }

    public override void OnChangeTeamClick(GameObject go)
    {
        // With two teams, switching means clicking the other team's tab: from team one to two,
        // from any other state to one.
        if (CurrentTeam == Def.eChooseTeam.TeamOne)
            TeamTwo.SendMessage("OnClick");
        else
            TeamOne.SendMessage("OnClick");
    }

    public override void OnNextAndSave(GameObject go)
    {
        if (ChooseRoleCache.Count <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            return;
        }
        if (CacheTeam[0].Count == 0 || CacheTeam[1].Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            return;
        }
        CallBack call = () =>
        {
            SetGuardData();
            mModel.MyHeros = CacheTeam;
            if (successCall != null)
                successCall();
            Close();
        };
        // Only two full teams of five commit at once; any shortfall shows a message box and
        // commits only when its callback reports button 1.
        if (CacheTeam[0].Count == 5 && CacheTeam[1].Count == 5)
        {
            call();
        }
        else
        {
            MessageBoxInfo messageBoxInfo = new MessageBoxInfo();
            messageBoxInfo.zPos = -500;
            messageBoxInfo.maxDepth = true;
            messageBoxInfo.tag = "MessageBox";
            messageBoxInfo.content = Lang.get("GuildFight_Apply_Hint19");
            messageBoxInfo.btns = Lang.get("GuildDefinitely_sureInBattle");
            messageBoxInfo.callback = (int types, object[] args1) =>
            {
                if (types == 1)
                    call();
            };
            GlobalEvent.dispatch(eEventName.MessageBoxShow, messageBoxInfo);
        }
    }

    public override int GetTeamCount()
    {
        return 2;
    }

    public override int GetTeamCanBattleNum()
    {
        return 5;
    }

    public override void LoadNextAndSave()
    {
        SaveLabel.setText(Lang.get("GuildFight_Apply_Btn2"));
    }

    public override void OnGuardClick(GameObject go)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard, null, null))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_NotOpen"));
        }
        else
        {
            // A HashSet collects the heroes of all non-null teams without duplicates and is passed
            // to the guard picker with the current guards; guards are re-read when that view is
            // destroyed.
            HashSet<string> hero = new HashSet<string>();
            for (int i = 0; i < CacheTeam.Length; i++)
            {
                if (CacheTeam[i] == null)
                    continue;

                for (int j = 0; j < CacheTeam[i].Count; j++)
                {
                    hero.Add(CacheTeam[i][j]);
                }
            }
            GetWidgets<HeroGuardChooseRoleFight>("HeroGuardView/HeroGuardChooseRoleFight", (HeroGuardChooseRoleFight v) =>
            {
                v.SetData(GuardHeros, hero, MaxGuardCount, ShowFight);
                v.AddEvent(eEventName.ViewDestroy, (object[] e) => InitGuard(false));
            }, transform.parent, false);
        }
    }

    public void SetGuardData()
    {
        // Each model slot is cleared first, then filled from GuardHeros by position; e.g. with
        // three slots and one guard, slot 0 gets the guard and slots 1 and 2 stay null. Guards
        // past the slot count are dropped.
        for (int i = 0; i < mModel.GuardHeros.Length; i++)
        {
            mModel.GuardHeros[i] = null;
            if (i >= GuardHeros.Count)
                continue;
            mModel.GuardHeros[i] = GuardHeros[i];
        }
    }
}
