/*
 * Lets the player build three crystal battle teams and pick guard heroes, then sends them to the
 * server. Start hides the change-team button, sets three guard slots and wires the save button for
 * the current team through LoadNextAndSave. Save moves from team one to two to three; on team
 * three it requires all three teams to be non-empty and shows a confirmation box. Confirming calls
 * SetMyTeam, which chains IntoBattle, GetBattleInfo and GetCenterInfo before it shows a loading
 * screen and switches views. The team data itself (CacheTeam, ChooseRoleCache, GuardHeros,
 * CurrentTeam) lives in ChooseTeamBase.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CsBattleChooseRole : ChooseTeamBase
{
    private List<string>[] CsTeamList = new List<string>[] { new List<string>(), new List<string>(), new List<string>() };

    CallBack successCall;

    protected override void Awake()
    {
        base.Awake();

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
        }
        else if (mGuardRoot != null) mGuardRoot.SetActive(true);

    }

    protected override void Start()
    {
        base.Start();
        LoadNextAndSave();
        // Three guard slots, the same limit passed to the guard chooser in OnGuardClick.
        SetGuardNum(3);
        InitGuard(true);
        ChangeBtn.gameObject.SetActive(false);
    }
    
    public void InitView(CallBack _successCall, bool _isGuard)
    {
       successCall = _successCall;
    }

    /// <summary>
    /// Starts with three empty teams, one for each team toggle.
    /// </summary>
    public override List<string>[] InitTeam()
    {
        return new List<string>[] { new List<string>(), new List<string>(), new List<string>() };
    }

    public override void OnChangeTeamClick(GameObject go)
    {
        
    }

    public override void OnSelectTeamOne(GameObject go)
    {
        base.OnSelectTeamOne(go);
        // The team enum is cast to int and incremented to pick the label key; a value of 1 gives
        // "HeroGuard_FightTeamNum2".
        int teamNumber = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (teamNumber + 1));
        SetGuardIcon();
    }

    public override void OnSelectTeamTwo(GameObject go)
    {
        base.OnSelectTeamTwo(go);
        int teamNumber = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (teamNumber + 1));
        SetGuardIcon();
    }

    public override void OnSelectTeamThree(GameObject go)
    {
        base.OnSelectTeamThree(go);
        int teamNumber = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (teamNumber + 1));
        SetGuardIcon();
    }
    
    /// <summary>
    /// Only rejects an empty selection here. Moving between teams and confirming are handled by the
    /// save button callback set in LoadNextAndSave.
    /// </summary>
    public override void OnNextAndSave(GameObject go)
    {
        if (ChooseRoleCache.Count <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            return;
        }
    }

    /// <summary>
    /// Five heroes per team; the full-team check in LoadNextAndSave compares each team against this
    /// same count.
    /// </summary>
    public override int GetTeamCanBattleNum()
    {
       return 5;
    }

    public override void OnGuardClick(GameObject go)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_NotOpen"));
            return;
        }

        // Using a set means a hero placed in more than one team is passed to the guard chooser
        // only once.
        var cacheHero = new HashSet<string>(); //现在有多个守卫者 对比的时候不需要两个重复
        for (int i = 0; i < CacheTeam.Length; i++)
        {
            // Team slots that are still null are skipped.
            if (CacheTeam[i] == null)    continue;
            for (int j = 0; j < CacheTeam[i].Count; j++)
            {
                cacheHero.Add(CacheTeam[i][j]);
            }
        }

        GetWidgets<HeroGuardChooseRoleFight>("HeroGuardView/HeroGuardChooseRoleFight",v =>
        {
            // The chooser receives the current guards, the heroes already used in teams, a limit
            // of 3 and ShowFight; when the chooser is destroyed, InitGuard(false) refreshes the
            // guard display.
            v.SetData(GuardHeros, cacheHero, 3, ShowFight);
            v.AddEvent(eEventName.ViewDestroy,e=> InitGuard(false));
           
        },transform.parent);
    }

    /// <summary>
    /// Replaces the save button callback on every call according to CurrentTeam, so whichever team
    /// was loaded last decides what Save does.
    /// </summary>
    public override void LoadNextAndSave()
    {
        SetGuardIcon();
        switch (CurrentTeam)
        {
            case Def.eChooseTeam.TeamOne:
                SaveLabel.setText(Lang.get("galaxyNextTeam"));
                SaveBtn.OnClickCallback = (arg0) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    // Loads team two and then turns on its toggle, so the tab highlight follows
                    // the loaded team.
                    LoadTeam(Def.eChooseTeam.TeamTwo, true);
                    TeamTwoToggle.value = true;
                };
                break;
            case Def.eChooseTeam.TeamTwo:
                SaveLabel.setText(Lang.get("galaxyNextTeam"));
                SaveBtn.OnClickCallback = (arg0) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    LoadTeam(Def.eChooseTeam.TeamThree, true);
                    TeamThreeToggle.value = true;
                };
                break;
            case Def.eChooseTeam.TeamThree:
                SaveLabel.setText(Lang.get("GuildFight_Apply_Btn2"));
                SaveBtn.OnClickCallback = (arg0) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    // All three teams must have at least one hero; the indexes 0 to 2 assume the
                    // three teams created by InitTeam.
                    if (CacheTeam[0].Count == 0 || CacheTeam[1].Count == 0 || CacheTeam[2].Count == 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    // The only difference between full teams and partly filled teams is the
                    // confirmation text. In both cases SetMyTeam runs only when the box reports
                    // button type 1.
                    if (CacheTeam[0].Count == 5 && CacheTeam[1].Count == 5 && CacheTeam[2].Count == 5)
                    {
                        MessageBoxInfo msg = new MessageBoxInfo()
                        {
                            zPos = -500,
                            maxDepth = true,
                            tag = "MessageBox",
                            content = Lang.get("CrystalBattle_FullTeam"),
                            btns = Lang.get("GuildDefinitely_sureInBattle"),
                            callback = delegate (int types, object[] args1)
                            {
                                if (types == 1) SetMyTeam();
                            }
                        };
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, msg);
                    }
                    else
                    {
                        MessageBoxInfo msg = new MessageBoxInfo()
                        {
                            zPos = -500,
                            maxDepth = true,
                            tag = "MessageBox",
                            content = Lang.get("CrystalBattle_SaveTeam"),
                            btns = Lang.get("GuildDefinitely_sureInBattle"),
                            callback = delegate (int types, object[] args1)
                            {
                                if (types == 1) SetMyTeam();
                            }
                        };
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, msg);
                    }
                };
                break;
        }
    }

    void SetMyTeam()
    {
        StringBuilder sb = new StringBuilder();
        // Guard IDs are joined with a trailing comma, so guards a and b give "a,b,". With no
        // guards the string is empty and the fixed default below is sent instead.
        for (int i = 0; i < GuardHeros.Count; i++)
        {
            sb.Append(GuardHeros[i]).Append(",");
        }
        string sendGuardHero = sb.ToString();
        if (string.IsNullOrEmpty(sendGuardHero))
            sendGuardHero = "0,0,0";
        // The three requests run strictly one after another, each started from the previous
        // callback, and the loading screen appears only after all three succeed.
        GameNetBase.getNet<CrystalBattleNet>().IntoBattle(GetMyTeam(), sendGuardHero,
            delegate (){
                GameNetBase.getNet<CrystalBattleNet>().GetBattleInfo(
                    delegate() {
                            GameNetBase.getNet<CrystalBattleNet>().GetCenterInfo(delegate () 
                            {
                                GetWidgets<LoadingHeroShow>("HeroShow/LoadingHeroInfo", heroshow =>
                                {
                                    //加载图
                                    heroshow.SetInfo(sceneLodingType.typeLoding, 899);
                                    // After the loading info is set, the root view closes and the
                                    // battle-show, sign-close and main-UI-close events share one
                                    // SyncUiEvent. The sign screen is popped from History only if
                                    // it is there, and TryFinish runs last.
                                    RootView.Close();
                                    var evt = new SyncUiEvent();
                                    GlobalEvent.dispatch(eEventName.CrystalBattleShow, evt);
                                    GlobalEvent.dispatch(eEventName.CrystalSignClose, evt);
                                    if (History.Contains(eEventName.CrystalSignShow))
                                        History.Pop();
                                    GlobalEvent.dispatch(eEventName.MainUIClose, evt);
                                    evt.TryFinish();
                                }, NGUIRoot.transform);
                            });
                    });
            });
    }

    /// <summary>
    /// Heroes inside a team are separated by commas and each non-empty team ends with a semicolon;
    /// teams [a,b], [c], [d,e] give "a,b;c;d,e;". An empty team adds nothing.
    /// </summary>
    string GetMyTeam()
    {
        int teamCount = CacheTeam.Length;
        StringBuilder myTeam = new StringBuilder();
        for (int lst = 0; lst < teamCount; lst++)
        {
            List<string> tempTeam = CacheTeam[lst];
            for (int i = 0; i < tempTeam.Count; i++)
            {
                if (i == tempTeam.Count - 1)
                    myTeam.Append(tempTeam[i]).Append(";");
                else
                    myTeam.Append(tempTeam[i]).Append(",");
            }
        }
        return myTeam.ToString();
    }
}
