/*
 * Team editor for the honour war that edits either the guard teams or the attack teams, picked by
 * the flag passed to InitView. InitView loads saved guard heroes from the model into GuardHeros
 * and GInitList before the base class builds its guard view, and InitTeam hands the base class the
 * matching team set from the model. On save, three non-empty teams are required; guard teams go to
 * the controller as an enroll or an update, and attack teams are stored in the model. The success
 * callback runs before the view closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 荣耀战编辑角色
/// </summary>
public class HonourWarChooseRole : ChooseTeamBase
{
    /// <summary>
    /// Runs after a successful save, before Close; it may be null.
    /// </summary>
    CallBack successCall;
    private HonourWarModel mModel;
    //是否是守护
    bool isGuard = false;
    protected override void Awake()
    {
        base.Awake();
        mModel = HonourWarModel.inst;
        // The guard root is shown only when the HeroGuard function is open; otherwise Awake stops
        // here.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            return;
        }

        if (mGuardRoot != null)
            mGuardRoot.SetActive(true);
    }

    protected override void Start()
    {
        base.Start();
        // LoadNextAndSave reads isGuard, so the label text matches the mode only if InitView ran
        // before Start.
        LoadNextAndSave();
        SetGuardNum(3);
    }

    public void InitView(CallBack _successCall, bool _isGuard)
    {
        successCall = _successCall;
        isGuard = _isGuard;
        // Guard heroes must be filled before InitGuard builds from them.
        SetInitGuard();
        InitGuard(true);
    }
    #region 重写父类方法

    /// <summary>
    /// 进入将当前出场队伍上阵角色显示出来
    /// </summary>
    public override List<string>[] InitTeam()
    {
        return isGuard ? HonourWarModel.inst.guardTeam : HonourWarModel.inst.attackTeam;
    }

    /// 返回按钮监听函数
    public override void OnBackClick(GameObject go)
    {
        // While guard teams are edited in the sifting stage, leaving is blocked if any team is
        // empty, and a tip is shown instead.
        if (HonourWarModel.inst.currentStage == HonourWarStage.Sifting && isGuard)
        {
            for (int i = 0; i < CacheTeam.Length; i++)
            {
                if (CacheTeam[i].Count == 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                    return;
                }
            }
        }
        base.OnBackClick(go);
    }

    /// 换队按钮
    public override void OnChangeTeamClick(GameObject go)
    {
        // The swap widget receives the mode so that its save writes to the guard or attack slot,
        // and ReloadNewTeam gets the new order.
        GetWidgets<HonourWarChangeTeam>("Common/ChooseTeam/CommonChangeTeam", (view) =>
        {
            view.isGuard = isGuard;
            view.Load(CacheTeam, ReloadNewTeam);
        }, transform);
    }

    /// 选择队伍一
    public override void OnSelectTeamOne(GameObject go)
    {
        base.OnSelectTeamOne(go);
        // The team index forms the label key suffix: index 0 gives HeroGuard_FightTeamNum1.
        int cur = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (cur + 1));
        SetGuardIcon();
    }

    /// 选择队伍二
    public override void OnSelectTeamTwo(GameObject go)
    {
        base.OnSelectTeamTwo(go);
        int cur = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (cur + 1));
        SetGuardIcon();
    }

    /// 选择队伍三
    public override void OnSelectTeamThree(GameObject go)
    {
        base.OnSelectTeamThree(go);
        int cur = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (cur + 1));
        SetGuardIcon();
    }

    /// 保存完成开始出战按钮监听函数
    public override void OnNextAndSave(GameObject go)
    {
        // If nothing is chosen at all, show the tip and stop.
        if (ChooseRoleCache.Count <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            return;
        }
        // Each of the three teams must hold at least one role.
        if (CacheTeam[0].Count == 0 || CacheTeam[1].Count == 0 || CacheTeam[2].Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            return;
        }
        // Shared by the direct save and the confirm dialog, so the save path is written once.
        CallBack call = () =>
        {
            SetGuardData();
            if(isGuard)
            {
                // An enrolled player only updates the guard team; otherwise the same teams are
                // sent as the enroll request. Close waits for the controller callback.
                if (HonourWarModel.inst.IsEnroll)
                {
                    Facade.getModule<HonourWarController>().SetGuardTeam(CacheTeam, () =>
                    {
                        if (successCall != null)
                        {
                            successCall();
                        }
                        Close();
                    });
                }
                else
                {
                    Facade.getModule<HonourWarController>().DoEnroll(CacheTeam, () =>
                    {
                        if (successCall != null)
                        {
                            successCall();
                        }
                        Close();
                    });
                }
            }
            else
            {
                // Attack teams are only kept in the model; nothing is sent.
                HonourWarModel.inst.attackTeam = CacheTeam;
                if (successCall != null)
                {
                    successCall();
                }
                Close();
            }
        };
        // Save straight away when every team is full (5 each, as GetTeamCanBattleNum returns) or
        // when the team total equals owned roles minus locked ones, e.g. 12 owned and 2 locked
        // with teams of 5+3+2 = 10.
        if (CacheTeam[0].Count == 5 && CacheTeam[1].Count == 5 && CacheTeam[2].Count == 5)
            call();
        else if (CacheTeam[0].Count + CacheTeam[1].Count + CacheTeam[2].Count == (BagModel.inst.RoleDataSidDic.Count - LockRoles.Count))    // 已经用光了所有的精灵
            call();
        else
        {
            // Otherwise ask for confirmation; only button type 1 runs the save.
            MessageBoxInfo info = new MessageBoxInfo
            {
                zPos = -500,
                maxDepth = true,
                tag = "MessageBox",
                content = Lang.get("HonourWar_roleDeficiency"),
                btns = Lang.get("tips_canel_ok_btn"),
                callback = (int type, object[] args) =>
                {
                    if (type == 1) call();
                }
            };
            GlobalEvent.dispatch(eEventName.MessageBoxShow, info);
        }
    }

    /// 获取队伍可出战 数量
    public override int GetTeamCanBattleNum()
    {
        return 5;
    }

    /// 保存并开始设置字
    public override void LoadNextAndSave()
    {
        // Guard mode shows the save text, and attack mode shows the start-fight text.
        if (isGuard)
            SaveLabel.setText(Lang.get("galaxySaveTeam"));
        else
            SaveLabel.setText(Lang.get("galaxyStartFight"));
    }

    public override void OnGuardClick(GameObject go)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_NotOpen"));
            return;
        }

        // Every role id in any team, with repeats dropped by the set, is passed to the guard
        // picker along with the current guards.
        var tempHero = new HashSet<string>();
        for (int i = 0; i < CacheTeam.Length; i++)
        {
            if (CacheTeam[i] == null)
                continue;

            for (int j = 0; j < CacheTeam[i].Count; j++)
            {
                tempHero.Add(CacheTeam[i][j]);
            }
        }

        GetWidgets<HeroGuardChooseRoleFight>("HeroGuardView/HeroGuardChooseRoleFight", (v) =>
        {
            v.SetData(GuardHeros, tempHero, 3, ShowFight);
            // When the picker is destroyed, the guard view is rebuilt with InitGuard(false).
            v.AddEvent(eEventName.ViewDestroy, e => InitGuard(false));
        }, transform.parent);
    }
    #endregion
    /// <summary>
    /// Writes GuardHeros into the model array chosen by mode and stage. Each slot is cleared first,
    /// so with 3 slots and 2 guards, slot 2 ends up null.
    /// </summary>
    public void SetGuardData()
    {
        if(!isGuard) //攻防守护
        {
            for(int i = 0; i < mModel.GuardAttactTeam.Length; i++)
            {
                mModel.GuardAttactTeam[i] = null;
                if (i >= GuardHeros.Count)
                    continue;
                mModel.GuardAttactTeam[i] = GuardHeros[i];
            }
        }
        else//精英守护
        {
            // Relies on HonourWarStage ordering: stages up to Sifting use the sifting array, and
            // later ones use the final array.
            if (HonourWarModel.inst.currentStage <= HonourWarStage.Sifting)
            {
                for (int i = 0; i < mModel.GuardArtificeTeamSirfting.Length; i++)
                {
                    mModel.GuardArtificeTeamSirfting[i] = null;
                    if (i >= GuardHeros.Count)
                        continue;
                    mModel.GuardArtificeTeamSirfting[i] = GuardHeros[i];
                }
            }
            else
            {
                for (int i = 0; i < mModel.GuardArtificeTeamFinal.Length; i++)
                {
                    mModel.GuardArtificeTeamFinal[i] = null;
                    if (i >= GuardHeros.Count)
                        continue;
                    mModel.GuardArtificeTeamFinal[i] = GuardHeros[i];
                }
            }
        }
    }

    /// <summary>
    /// Reverse of SetGuardData: reads the same array picked by mode and stage, skips null, empty
    /// and "0" entries, and adds each id to both GuardHeros and GInitList.
    /// </summary>
    void SetInitGuard()
    {
        if(!isGuard)    //守护攻防
        {
            for (int i = 0; i < mModel.GuardAttactTeam.Length; i++)
            {
                if (!string.IsNullOrEmpty(mModel.GuardAttactTeam[i]) && !mModel.GuardAttactTeam[i].Equals("0"))
                {
                    GuardHeros.Add(mModel.GuardAttactTeam[i]);
                    GInitList.Add(mModel.GuardAttactTeam[i]);
                }
            }
        }
        else
        {
            if (HonourWarModel.inst.currentStage <= HonourWarStage.Sifting)
            {
                for (int i = 0; i < mModel.GuardArtificeTeamSirfting.Length; i++)
                {
                    if (!string.IsNullOrEmpty(mModel.GuardArtificeTeamSirfting[i]) && !mModel.GuardArtificeTeamSirfting[i].Equals("0"))
                    {
                        GuardHeros.Add(mModel.GuardArtificeTeamSirfting[i]);
                        GInitList.Add(mModel.GuardArtificeTeamSirfting[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < mModel.GuardArtificeTeamFinal.Length; i++)
                {
                    if (!string.IsNullOrEmpty(mModel.GuardArtificeTeamFinal[i]) && !mModel.GuardArtificeTeamFinal[i].Equals("0"))
                    {
                        GuardHeros.Add(mModel.GuardArtificeTeamFinal[i]);
                        GInitList.Add(mModel.GuardArtificeTeamFinal[i]);
                    }
                }
            }
        }
    }
}
