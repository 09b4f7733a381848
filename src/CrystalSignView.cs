/*
 * Runs the crystal battle sign-up screen. It shows the player's guild panel, the sign-up and join
 * buttons, a time line that depends on the battle phase and, in some states, a grid of matched
 * guilds. Start wires the button callbacks and two global events, caches the CrystalBattleModel
 * singleton, sets up the currency title bar and then calls ShowDiffView, which reads the battle
 * model and the guild model to decide what is visible and what each label says. A CsUpdateState
 * event fetches battle info again and redraws through ShowDiffView, while CsSignOk only switches
 * the sign-up button to its already-signed look. Button handlers either open a child widget under
 * UI_Widgets or show a small tip when a check fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrystalSignView : BaseView
{
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_Widgets;

    //关闭
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    //帮助
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;

    //参战
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_JoinBtn;

    //报名
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_SiginUpBtn;

    //报名文字
    [ViewComponentBind(ParentPath = "Content/SiginUpBtn/")]
    public FUILabel UI_SignLabel;

    //用户信息
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_UserTittle;

    //奖励
    [ViewComponentBind(ParentPath = "Content/BtnContainer/")]
    public FUIButton UI_AwardBtn;

    //详情
    [ViewComponentBind(ParentPath = "Content/BtnContainer/")]
    public FUIButton UI_Detailsbtn;

    //时间
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Time;

    //战况
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_MatchResult;

    //公会名字
    [ViewComponentBind(ParentPath = "Content/ArmyInfo")]
    public FUILabel UI_ArmyName;

    //公会等级
    [ViewComponentBind(ParentPath = "Content/ArmyInfo")]
    public FUILabel UI_ArmyLv;

    //公会成员
    [ViewComponentBind(ParentPath = "Content/ArmyInfo")]
    public FUILabel UI_ArmyMemberNum;

    //公会排名
    [ViewComponentBind(ParentPath = "Content/ArmyInfo")]
    public FUILabel UI_ArmyRank;

    //公会活跃
    [ViewComponentBind(ParentPath = "Content/ArmyInfo")]
    public FUILabel UI_ArmyAct;

    //报名结果
    [ViewComponentBind(ParentPath = "Content/MatchResult")]
    public UIGrid UI_root;

    [ViewComponentBind(ParentPath = "Content/MatchResult")]
    public GameObject UI_ResultItem;

    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UserTitle;

    /// <summary>
    /// Holds CrystalBattleModel.Inst once Start has run; ShowDiffView and all click and event
    /// handlers read from it.
    /// </summary>
    CrystalBattleModel model;

    protected override void Start()
    {
        base.Start();
        AddListener();
        model = CrystalBattleModel.Inst;
        // The title bar widget is built from the view's registered "UserTitle" entry under the
        // UserTitle transform, then given the three resource types it should display.
        var userTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        userTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);
        ShowDiffView();
    }

    void AddListener()
    {
        UI_Close.OnClickCallback = OnClickClose;
        UI_Help.OnClickCallback = OnClickHelp;
        UI_AwardBtn.OnClickCallback = OnClickAward;
        UI_Detailsbtn.OnClickCallback = OnClickDetails;
        UI_JoinBtn.OnClickCallback = OnClickJoin;
        UI_SiginUpBtn.OnClickCallback = OnClickSign;

        // OnDestroy removes exactly these two handlers, so any event added here needs a matching
        // remove there.
        GlobalEvent.add(eEventName.CsSignOk, ChangeSignState);
        GlobalEvent.add(eEventName.CsUpdateState, UpdateState);
    }

    /// <summary>
    /// Works in two independent steps: first the guild panel, based only on whether the player has
    /// a guild name, then the buttons, result grid and time text, based on CurrentBattleState and
    /// CurrentMyState.
    /// </summary>
    void ShowDiffView()
    {
        // An empty or null guild name counts as having no guild: the name label shows the
        // localized no-army text and the other four labels are cleared.
        if (!string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
        {
            UI_ArmyName.text = SociatySystemModel.s_instance.m_sociatyName;
            UI_ArmyLv.text = SociatySystemModel.s_instance.SociatyLv.ToString();
            UI_ArmyAct.text = model.myActivityValue.ToString();
            UI_ArmyMemberNum.text = SociatySystemModel.s_instance.m_MemberList.Count.ToString();
            // The rank text combines a localized name keyed by honor level with the score in
            // parentheses; for example, level 3 with score 1200 gives the text of
            // "Crystal_Battle_RankLevel_3" followed by "(1200)".
            UI_ArmyRank.text = Lang.get("Crystal_Battle_RankLevel_" + model.myArmyHonorLevel) + "(" + model.myArmyHonorScore + ")";
        }
        else
        {
            UI_ArmyName.text = Lang.get("buddySystem_noArmy");
            UI_ArmyLv.text = string.Empty;
            UI_ArmyAct.text = string.Empty;
            UI_ArmyMemberNum.text = string.Empty;
            UI_ArmyRank.text = string.Empty;
        }
        // In the SignUp phase the sign-up button is always shown and the join button and result
        // grid are hidden. The three sub-cases only change whether sign-up is enabled, its label
        // and the time text.
        if (model.CurrentBattleState == eCsBattleState.SignUp)
        {
            UI_MatchResult.SetActive(false);
            UI_SiginUpBtn.gameObject.SetActive(true);
            UI_SiginUpBtn.SetButtonState(UIButtonColor.State.Normal, false);
            UI_JoinBtn.gameObject.SetActive(false);
            // The model's EndTime is the date shown in every sign-up message; the minute is
            // zero-padded with {0:D2}, so 5 becomes "05".
            DateTime signTime = STime.ConvertLongDateTime(CrystalBattleModel.Inst.EndTime);
            // Before StartingTime the button stays disabled even though the phase is already
            // SignUp.
            if (STime.getNowUnixTime() < model.StartingTime)
            {
                UI_SiginUpBtn.isEnabled = false;
                UI_Time.text = Lang.get("SpaceTimeBattle_SiginUpTime", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
                UI_SignLabel.text =Lang.get("GuildFight_Apply_Btn1");
            }
            else if (model.CurrentMyState == eCsMyState.NotSign)
            {
                UI_SiginUpBtn.isEnabled = true;
                UI_SignLabel.text = Lang.get("GuildFight_Apply_Btn1");
                UI_Time.text = Lang.get("SpaceTimeBattle_SiginUpTime2", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
            }
            else
            {
                UI_SiginUpBtn.isEnabled=false;
                UI_SignLabel.text = Lang.get("GuildFight_Apply_Hint4");
                UI_Time.text = Lang.get("CrystalBattle_SignTime1", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
            }
        }
        else
        {
            // Outside SignUp, NoJoin shows a disabled sign-up button and NoSetTeam shows the join
            // button and results. Any other personal state is decided by the battle phase.
            if (model.CurrentMyState == eCsMyState.NoJoin)
            {
                UI_MatchResult.SetActive(false);
                UI_SiginUpBtn.gameObject.SetActive(true);
                UI_SiginUpBtn.SetButtonState(UIButtonColor.State.Disabled, false);
                UI_JoinBtn.gameObject.SetActive(false);
            }
            else if (model.CurrentMyState == eCsMyState.NoSetTeam)
            {
                UI_MatchResult.SetActive(true);
                UI_SiginUpBtn.gameObject.SetActive(false);
                UI_JoinBtn.gameObject.SetActive(true);
                // SetResult fills the grid only on its first call, so redraws keep the rows that
                // were already built.
                SetResult();
            }
            else
            {
                if (model.CurrentBattleState == eCsBattleState.InMatch)
                {
                    UI_MatchResult.SetActive(false);
                    UI_SiginUpBtn.gameObject.SetActive(false);
                    UI_JoinBtn.gameObject.SetActive(true);
                }
                else if (model.CurrentBattleState == eCsBattleState.OverMatch)
                {
                    UI_MatchResult.SetActive(true);
                    UI_SiginUpBtn.gameObject.SetActive(false);
                    UI_JoinBtn.gameObject.SetActive(true);
                    SetResult();
                }
                else if (model.CurrentBattleState == eCsBattleState.OverWar || model.CurrentBattleState == eCsBattleState.Null)
                {
                    UI_MatchResult.SetActive(false);
                    UI_SiginUpBtn.SetButtonState(UIButtonColor.State.Disabled, false);
                }
            }
            // The time text depends on the battle phase alone, except in InWar, where NoJoin picks
            // a different message. The InWar messages take no date arguments, unlike the other
            // phases.
            DateTime signTime = STime.ConvertLongDateTime(CrystalBattleModel.Inst.EndTime);
            if (model.CurrentBattleState == eCsBattleState.InMatch)
                UI_Time.text = Lang.get("CrystalBattle_SignTime4", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
            else if (model.CurrentBattleState == eCsBattleState.OverMatch)
                UI_Time.text = Lang.get("CrystalBattle_SignTime2", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
            else if (model.CurrentBattleState == eCsBattleState.InWar)
            {
                if (model.CurrentMyState == eCsMyState.NoJoin)
                {
                    UI_Time.text = Lang.get("CrystalBattle_SignTime6");
                }
                else
                {
                    UI_Time.text = Lang.get("CrystalBattle_SignTime3");
                }
            }
            else if (model.CurrentBattleState == eCsBattleState.OverWar || model.CurrentBattleState == eCsBattleState.Null)
                UI_Time.text = Lang.get("CrystalBattle_SignTime5", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
        }
    }

    /// <summary>
    /// The result item template must contain children named SeverName, ArmyName and Group, because
    /// Find looks them up by those exact names.
    /// </summary>
    void SetGuildInfo(Transform trans, GfResultData data)
    {
        trans.Find("SeverName").GetComponent<FUILabel>().text = data.server;
        trans.Find("ArmyName").GetComponent<FUILabel>().text = data.guildName;
        trans.Find("Group").GetComponent<UISprite>().spriteName = GetGroupLv(data.honorLv);
    }

    /// <summary>
    /// Maps honor levels 1 to 5 to group sprite names; any other value, such as 0 or 6, returns an
    /// empty sprite name.
    /// </summary>
    string GetGroupLv(int lv)
    {
        var groupStr = "";
        switch (lv)
        {
            case 1:
                groupStr = "junior";
                break;
            case 2:
                groupStr = "middle";
                break;
            case 3:
                groupStr = "advanced";
                break;
            case 4:
                groupStr = "elite";
                break;
            case 5:
                groupStr = "master";
                break;
        }
        return groupStr;
    }

    //关闭
    public void OnClickClose(GameObject go)
    {
        CloseAndDispatchFullView();
    }

    //帮助
    private void OnClickHelp(GameObject arg0)
    {
        // The rule widget is created under UI_Widgets and filled from the CrystalBattleRuleCfg
        // table.
        var view = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), UI_Widgets);
        view.SetData(Config.getConfig<CrystalBattleRuleCfg>());
    }

    //奖励
    private void OnClickAward(GameObject arg0)
    {
        GetWidgets<CrystalRewardView>(ViewInfo.DicGet("CrystalRewardView"), UI_Widgets);
    }

    //详情
    private void OnClickDetails(GameObject arg0)
    {
        Log.l("报名详情事件");
        // The apply-list widget is created only inside the callback, after the server has returned
        // the sign-up list.
        GameNetBase.getNet<CrystalBattleNet>().GetSignInfo(
            delegate (List<GfResultData> msg)
            {
                var applyWidget = GetWidgets<CrystalApplyWidgets>(ViewInfo.DicGet("GetApply"), UI_Widgets);
                applyWidget.SetList(msg);
            });
    }

    //参战
    private void OnClickJoin(GameObject arg0)
    {
        // The checks run in order: a player in the NoJoin state gets the not-enrolled tip whatever
        // the phase. The team picker opens only during InWar and starts on team one.
        if (model.CurrentMyState == eCsMyState.NoJoin)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_cross_crystal_battle_not_enrollment"));
        }
        else if (model.CurrentBattleState != eCsBattleState.InWar)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_JoinTime"));
        }
        else
            GetWidgets<CsBattleChooseRole>("Common/ChooseTeam/CommonChooseTeam", view =>
            {
                view.Load(null, Def.eChooseTeam.TeamOne);

            }, UI_Widgets);

    }

    //报名
    private void OnClickSign(GameObject arg0)
    {
        // Each check stops at the first failure and shows its own tip, in this order: personal
        // state, having a guild, position, activity, guild level, then phase. Guild info is
        // fetched only after every check passes.
        if (model.CurrentMyState == eCsMyState.NoJoin)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_cross_crystal_battle_not_enrollment"));
            return;
        }
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint26"));
            return;
        }
        // The test is greater-than, so a larger m_position number fails and the configured
        // "PositionLv" is the highest allowed value; with a limit of 2, positions 1 and 2 pass and
        // 3 is refused.
        if (SociatySystemModel.s_instance.MyMemberInfo.m_position > GameConfig.get<CrystalBattleSysCfg>("PositionLv").num)
        {
            string position = Lang.get("Army_Job_" + GameConfig.get<CrystalBattleSysCfg>("PositionLv").num);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_cross_crystal_battle_not_position1", position));
            return;
        }
        // The activity threshold comes from the "ActivityValue" config entry, and the model's
        // myActivityValue is converted with ToInt before the comparison.
        int minActivityValue = GameConfig.get<CrystalBattleSysCfg>("ActivityValue").num;
        if (CrystalBattleModel.Inst.myActivityValue.ToInt() < minActivityValue)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_NotActivityValue",minActivityValue));
            return;
        }

        int lvLimit = GameConfig.get<CrystalBattleSysCfg>("ArmyLvLimit").num;
        if (SociatySystemModel.s_instance.SociatyLv < lvLimit)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_cross_crystal_battle_army_lv_error2",lvLimit));
            return;
        }
        // Sign-up from this path is refused outside the SignUp phase.
        if (CrystalBattleModel.Inst.CurrentBattleState != eCsBattleState.SignUp)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_NotJoinTime"));
            return;
        }

        // Inside the callback, after guild info has been refreshed, the member list is sorted by
        // ascending position and then by descending contribution. This sort happens before the
        // commander view is created.
        GameNetBase.getNet<JoinSociatyNet>().GetSociatyInfo(delegate ()
        {
            //社团成员列表
            SociatySystemModel.s_instance.m_MemberList = SociatySystemModel.s_instance.m_MemberList.OrderBy(value => value.m_position).ThenByDescending(value => value.m_contribution).ToList();
            var widget = GetWidgets<CsCommanderView>(ViewInfo.DicGet("CsCommanderView"), UI_Widgets);
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.CsUpdateState, UpdateState);
        GlobalEvent.remove(eEventName.CsSignOk, ChangeSignState);
    }

    /// <summary>
    /// Applies the same button, label and time text as the already-signed branch of ShowDiffView,
    /// with no server call.
    /// </summary>
    void ChangeSignState(params object[] args)
    {
        UI_SiginUpBtn.isEnabled = false;
        UI_SignLabel.text = Lang.get("GuildFight_Apply_Hint4");
        DateTime signTime = STime.ConvertLongDateTime(CrystalBattleModel.Inst.EndTime);
        UI_Time.text = Lang.get("CrystalBattle_SignTime1", signTime.Month, signTime.Day, signTime.Hour, string.Format("{0:D2}", signTime.Minute));
    }

    /// <summary>
    /// Fetches battle info from the server and redraws the whole view only when that request
    /// completes.
    /// </summary>
    void UpdateState(params object[] args)
    {
        GameNetBase.getNet<CrystalBattleNet>().GetBattleInfo(
            delegate () { ShowDiffView(); });
    }

    void SetResult()
    {
        // The grid is built once per view; after the first fill this returns at once, so later
        // changes to GuildInfoList do not add rows.
        if (UI_root.transform.childCount > 0) return;
        for (int i = 0; i < model.GuildInfoList.Count; i++)
        {
            // Each row is cloned from the UI_ResultItem template, activated and then filled.
            // Reposition runs once, after all rows have been added.
            var trans1 = NGUITools.AddChild(UI_root.gameObject, UI_ResultItem);
            trans1.SetActive(true);
            SetGuildInfo(trans1.transform, model.GuildInfoList[i]);
        }
        UI_root.Reposition();
    }
}
