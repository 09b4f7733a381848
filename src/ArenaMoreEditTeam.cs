/*
 * Lets the player edit an arena lineup made of two rows of hero slots and then submit the defense
 * lineup to the server. InitItem reads either the challenge or the defense lists on
 * ArenaMoreModel.Inst and fills two NGUI grids: a first row of five slots and a sub row whose size
 * comes from the freeTimes of ArenaMoreAllTimesConfig entry "4". Clicking a slot or a change
 * button opens a ChooseRoleWigets picker, and its confirm handler writes an ordered list back into
 * the model and redraws the slots through UpdateItem. The one-key button fills both defense rows
 * from the bag, and the sure button sends the defense lists through ArenaMoreNet. Closing puts
 * back the defense lists captured in Start; InitItem must run before any redraw, because
 * UpdateItem finds slots by the names InitItem gives them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ArenaMoreEditTeam : BaseViewWidgets
{
    /// <summary>
    /// Cached root transform, used as the base for every child path lookup in Awake.
    /// </summary>
    private Transform L_Transform;
    private FUILabel descInfo;
    /// <summary>
    /// Slot template under "Temple"; InitItem clones it once for each slot in both grids, so its
    /// layout must contain a FUITexture, a FUIButton and a "noTips" child, which SetRoleShow
    /// expects.
    /// </summary>
    private Transform tempelItem;
    private FUIButton BtnSure;
    private FUIButton BtnChangeF;
    private FUIButton BtnChangeS;
    private FUIButton BtnOneKeyChoose;
    private UIGrid m_FirstGrid;
    private UIGrid m_SubGrid;
    /// <summary>
    /// Which model lists (challenge or defense) the grids show and the pickers write to; set by
    /// InitItem and forced to DefenseTeam by the one-key button, and the click handlers read it
    /// when they run rather than when they are attached.
    /// </summary>
    private ArenaMoreModel.TeamType teamType;
    /// <summary>
    /// Prefab for the hero card placed inside each slot, looked up once from RootView.ViewInfo the
    /// first time SetRoleShow runs and reused after that.
    /// </summary>
    private Transform mHeroItem;
    private FUIButton mCloseBtn;
    private FUILabel mFirstTip;
    private FUILabel mSubTip;
    /// <summary>
    /// Defense first-row and sub-row lists captured in Start so that OnCloseClick can put them
    /// back; the edit handlers here assign new lists to the model instead of calling Add on these,
    /// which is what lets the restore work.
    /// </summary>
    List<string> mFirstRole = new List<string>();
    List<string> mSubRole = new List<string>();

    /// <summary>
    /// Resolves every child control by its path in the prefab; a renamed node makes the matching
    /// field null and the first use of it fails.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        L_Transform = this.transform;
        descInfo = Utils.FindObj<FUILabel>(L_Transform, "Content/desc");
        tempelItem = Utils.FindObj<Transform>(L_Transform, "Temple");
        BtnSure = Utils.FindObj<FUIButton>(L_Transform, "Content/BtnSure");
        BtnChangeF = Utils.FindObj<FUIButton>(L_Transform, "Content/firstBg/BtnChange");
        BtnChangeS = Utils.FindObj<FUIButton>(L_Transform, "Content/subBg/BtnChange");
        m_FirstGrid = Utils.FindObj<UIGrid>(L_Transform, "Content/FirstRoot");
        m_SubGrid = Utils.FindObj<UIGrid>(L_Transform, "Content/SubRoot");
        mCloseBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/closeBtn");
        mFirstTip = Utils.FindObj<FUILabel>(L_Transform, "Content/firstBg/tips");
        mSubTip = Utils.FindObj<FUILabel>(L_Transform, "Content/subBg/tips");
        // The one-key button is found with Transform.Find and GetComponent directly, so a missing
        // node throws at this line rather than later.
        BtnOneKeyChoose = L_Transform.Find("Content/oneKeyBtn").GetComponent<FUIButton>();
        descInfo.text = "";
        // The base view's close callback and the close button (wired in Start) both go through
        // OnCloseClick, so every way of closing restores the defense lists.
        CloseCallBack = new CallBack<GameObject>(OnCloseClick);
    }



    /// <summary>
    /// Runs after Awake; it wires buttons whose handlers do not depend on teamType and fills the
    /// two row tips from the model's other config.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = new CallBack<GameObject>(OnCloseClick);
        BtnOneKeyChoose.OnClickCallback = new CallBack<GameObject>(OnOneKeySelectClick);
        // Both tips take one count from the config as their format argument; the first tip uses
        // sameRowHeroCount and the sub tip uses frontRowHeroCount.
        mFirstTip.text = Lang.get("Arena_sameRowHeroCount", ArenaMoreModel.Inst.GetOtherConfig.sameRowHeroCount.ToString());
        mSubTip.text = Lang.get("Arena_frontRowHeroCount", ArenaMoreModel.Inst.GetOtherConfig.frontRowHeroCount.ToString());
        // The capture happens here, once, so the values kept are the defense lineup as it was when
        // the widget started, whatever InitItem or the pickers assign afterwards.
        mFirstRole = ArenaMoreModel.Inst.DefenseFirstTeam;
        mSubRole = ArenaMoreModel.Inst.DefenseSubTeam;
    }

    protected override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// 初始化防守队伍
    /// </summary>
    public void InitItem(ArenaMoreModel.TeamType type)
    {
        // Stored so the button handlers, UpdateItem and SetRoleShow's pickers all act on the same
        // team kind.
        teamType = type;
        ArenaMoreAllTimesConfig configData = null;
        ConfigData MveConfig = null;
        // The sub-row size comes from entry "4" of ArenaMoreAllTimesConfig; if that entry is
        // missing, configData stays null and the sub grid is left empty below.
        Dictionary<string, ConfigData> ArenaMoreAllchalConfig = GameConfig.getConfig<ArenaMoreAllTimesConfig>();
        if (ArenaMoreAllchalConfig.TryGetValue("4", out MveConfig))
        {
            configData = MveConfig as ArenaMoreAllTimesConfig;
        }

        // Both grids are emptied first so that calling InitItem again, for example to switch team
        // kind, does not stack new slots on top of old ones.
        Utils.clearChildImmediate(m_SubGrid.transform);
        Utils.clearChildImmediate(m_FirstGrid.transform);
        // The two cases match line for line apart from which model lists they read (Challenge* or
        // Defense*).
        switch (type)
        {
            case ArenaMoreModel.TeamType.ChallengeTeam://挑战队伍
                if (configData != null)
                {
                    // One sub slot for each free time, e.g. freeTimes 3 gives slots "1", "2", "3".
                    for (int i = 0; i < configData.freeTimes; i++)
                    {
                        GameObject item = NGUITools.AddChild(m_SubGrid.gameObject, tempelItem.gameObject);
                        // Slots are named from "1" upward; UpdateItem finds them again by these
                        // names, so changing the naming breaks the redraw.
                        item.name = (i + 1).ToString();
                        // Slots beyond the end of the stored list, or all of them when the list is
                        // null, are drawn empty with a "noTips" hint.
                        if (ArenaMoreModel.Inst.ChallengeSubTeam != null && ArenaMoreModel.Inst.ChallengeSubTeam.Count > i)
                        {
                            RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.ChallengeSubTeam[i]);
                            // When a stored id has no RoleConfig, SetRoleShow is not called for
                            // that slot, so it keeps the template's look and gets no click
                            // handler.
                            if (roleConfig_temp != null)
                            {
                                SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.SubCamp);
                            }
                        }
                        else
                        {
                            SetRoleShow(item, null, ArenaMoreModel.RoleType.SubCamp);
                        }
                    }
                    // Asks the NGUI grid to lay out the newly added children again.
                    m_SubGrid.repositionNow = true;
                }

                // The first row always has five slots, matching the count of 5 passed to the
                // first-row picker and to GetOneKeyRole.
                for (int i = 0; i < 5; i++)
                {
                    GameObject item = NGUITools.AddChild(m_FirstGrid.gameObject, tempelItem.gameObject);
                    item.name = (i + 1).ToString();
                    if (ArenaMoreModel.Inst.ChallengeFirstTeam != null && ArenaMoreModel.Inst.ChallengeFirstTeam.Count > i)
                    {
                        RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.ChallengeFirstTeam[i]);
                        if (roleConfig_temp != null)
                        {
                            SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.FirstCamp);
                        }
                    }
                    else
                    {
                        SetRoleShow(item, null, ArenaMoreModel.RoleType.FirstCamp);
                    }
                }
                m_FirstGrid.repositionNow = true;
                break;
            // Same construction as the challenge case, but driven by DefenseSubTeam and
            // DefenseFirstTeam.
            case ArenaMoreModel.TeamType.DefenseTeam://防守队伍   
                if (configData != null)
                {
                    for (int i = 0; i < configData.freeTimes; i++)
                    {
                        GameObject item = NGUITools.AddChild(m_SubGrid.gameObject, tempelItem.gameObject);
                        item.name = (i + 1).ToString();
                        if (ArenaMoreModel.Inst.DefenseSubTeam != null && ArenaMoreModel.Inst.DefenseSubTeam.Count > i)
                        {
                            RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.DefenseSubTeam[i]);
                            if (roleConfig_temp != null)
                            {
                                SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.SubCamp);
                            }
                        }
                        else
                        {
                            SetRoleShow(item, null, ArenaMoreModel.RoleType.SubCamp);
                        }
                    }
                    m_SubGrid.repositionNow = true;
                }

                for (int i = 0; i < 5; i++)
                {
                    GameObject item = NGUITools.AddChild(m_FirstGrid.gameObject, tempelItem.gameObject);
                    item.name = (i + 1).ToString();
                    if (ArenaMoreModel.Inst.DefenseFirstTeam != null && ArenaMoreModel.Inst.DefenseFirstTeam.Count > i)
                    {
                        RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.DefenseFirstTeam[i]);
                        if (roleConfig_temp != null)
                        {
                            SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.FirstCamp);
                        }
                    }
                    else
                    {
                        SetRoleShow(item, null, ArenaMoreModel.RoleType.FirstCamp);
                    }
                }
                m_FirstGrid.repositionNow = true;
                break;
        }
        // Opens the picker for the sub row. The handler is reassigned on each InitItem call, so it
        // captures the latest picker and team kind instead of adding a second listener.
        BtnChangeS.OnClickCallback = delegate(GameObject arg0)
        {
            // The required count is read again at click time; without entry "4" the click does
            // nothing.
            ArenaMoreAllTimesConfig followconfig = GameConfig.get<ArenaMoreAllTimesConfig>("4");
            if (followconfig == null) return;
            int heroCount = followconfig.freeTimes;
            // The picker opens only while the ArenaMoreView module view exists.
            if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
            {
                ChooseRoleWigets ChooseRole = RootView.GetWidgets<ChooseRoleWigets>(RootView.ViewInfo.DicGet("ChooseRole"), RootView.transform, null);
                // The picker is told the source type, the row, the team kind and the required
                // count; the delegate runs with the picker's transform so this widget can restyle
                // its buttons and title.
                ChooseRole.InitData(Def.SrcType.MUITIARENA, ArenaMoreModel.RoleType.SubCamp, teamType, heroCount, delegate(Transform trans)
                {
                    // The picker's back button just closes it and leaves the model as it was.
                    trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject goo)
                    {
                        ChooseRole.CloseWiget(true);
                    };
                    // The picker's "attack" button becomes the confirm button and is relabeled
                    // with the "sure" text.
                    var sureButton = trans.Find("Content/attack");
                    sureButton.Find("Label").GetComponent<UILabel>().text = Lang.get("sure");
                    // Shows the arena title block and loads the sub-row title image into it.
                    trans.Find("Content/arenaMore").gameObject.SetActive(true);
                    trans.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_sub", null, true);
                    var desc = trans.Find("Content/tittle/Label");
                    desc.parent.gameObject.SetActive(true);
                    desc.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", ArenaMoreModel.Inst.GetOtherConfig.sameRowHeroCount.ToString());
                    desc.GetComponent<UILabel>().color = Color.white;
                    desc.GetComponent<UILabel>().fontSize = 28;
                    // Confirm has three outcomes: enough heroes chosen (save at once), some but
                    // too few (ask first), or none (clear the sub row).
                    sureButton.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg1)
                    {
                        List<String> TempTeam = new List<string>();
                        if (ChooseRole.GetChooseRole().Count > 0)
                        {
                            // A full pick is one whose count reaches freeTimes, e.g. freeTimes 3
                            // and three picks save without a prompt.
                            if (ChooseRole.GetChooseRole().Count >= heroCount)
                            {

                                // The comma-joined id string is built alongside TempTeam;
                                // SetDefenseTeam receives it but only redraws.
                                StringBuilder roleSid = new StringBuilder();
                                foreach (var role in ChooseRole.GetChooseRole())
                                {
                                    roleSid.Append(role.Value.baseData.Sid).Append(",");
                                    TempTeam.Add(role.Value.baseData.Sid);
                                }
                                // Drops the trailing comma, e.g. "a,b," becomes "a,b"; the builder
                                // is never empty here, because this branch needs at least one
                                // pick.
                                string defenseTeam = roleSid.ToString().Substring(0, roleSid.Length - 1);
                                // The model gets the list after OrderByRole rather than the raw
                                // pick order, and the slots are later filled in that order.
                                if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                    ArenaMoreModel.Inst.ChallengeSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                else
                                    ArenaMoreModel.Inst.DefenseSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                SetDefenseTeam(defenseTeam);
                                ChooseRole.CloseWiget(true);
                            }
                            else
                            {
                                // With fewer heroes than the row allows, a cancel/sure box asks
                                // whether to save the partial row.
                                MessageBoxInfo mMessageBoxInfo = new MessageBoxInfo();
                                mMessageBoxInfo.btns = Lang.get("cancelOrSure");
                                mMessageBoxInfo.content = Lang.get("HeroRoleView_HasHeroNotInTeam");
                                mMessageBoxInfo.title = "";
                                // Only the OK choice saves; any other result leaves the picker
                                // open and the model unchanged.
                                mMessageBoxInfo.callback = delegate(int typee, object[] args)
                                {
                                    if (typee == MessageBoxType.OK)
                                    {

                                        StringBuilder roleSid = new StringBuilder();
                                        foreach (var role in ChooseRole.GetChooseRole())
                                        {
                                            roleSid.Append(role.Value.baseData.Sid).Append(",");
                                            // TempTeam is the list created when confirm was
                                            // pressed; it is still empty when the box's callback
                                            // fills it, since the prompt branch added nothing to
                                            // it.
                                            TempTeam.Add(role.Value.baseData.Sid);
                                        }
                                        string defenseTeam = roleSid.ToString().Substring(0, roleSid.Length - 1);
                                        if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                            ArenaMoreModel.Inst.ChallengeSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        else
                                            ArenaMoreModel.Inst.DefenseSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        SetDefenseTeam(defenseTeam);
                                        ChooseRole.CloseWiget(true);
                                    }
                                };
                                // Negative z offset for the message box, passed along with the
                                // show event.
                                mMessageBoxInfo.zPos = -800;
                                GlobalEvent.dispatch(eEventName.MessageBoxShow, mMessageBoxInfo);
                            }
                        }
                        else//转阵容，清空副阵容
                        {
                            // An empty pick clears the sub row for the current team kind and
                            // redraws; the picker closes without a prompt.
                            if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                ArenaMoreModel.Inst.ChallengeSubTeam = new List<string>();
                            else
                                ArenaMoreModel.Inst.DefenseSubTeam = new List<string>();
                            UpdateItem();
                            ChooseRole.CloseWiget(true);
                        }
                    };
                });
            }
        };
        // Same flow as the sub-row button, but for the five-slot first row and the first-row title
        // image.
        BtnChangeF.OnClickCallback = delegate(GameObject arg0)
        {
            if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
            {
                ChooseRoleWigets ChooseRole = RootView.GetWidgets<ChooseRoleWigets>(RootView.ViewInfo.DicGet("ChooseRole"), RootView.transform, null);
                // The first row always asks for five heroes.
                ChooseRole.InitData(Def.SrcType.MUITIARENA, ArenaMoreModel.RoleType.FirstCamp, teamType, 5, delegate(Transform trans)
                {
                    trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject goo)
                    {
                        ChooseRole.CloseWiget(true);
                    };
                    var sureButton = trans.Find("Content/attack");
                    sureButton.Find("Label").GetComponent<UILabel>().text = Lang.get("sure");
                    trans.Find("Content/arenaMore").gameObject.SetActive(true);
                    trans.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_first", null, true);
                    var desc = trans.Find("Content/tittle/Label");
                    desc.parent.gameObject.SetActive(true);
                    desc.GetComponent<UILabel>().fontSize = 28;
                    desc.GetComponent<UILabel>().color = Color.white;
                    desc.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", ArenaMoreModel.Inst.GetOtherConfig.sameRowHeroCount.ToString());

                    sureButton.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg1)
                    {
                        List<String> TempTeam1 = new List<string>();
                        if (ChooseRole.GetChooseRole().Count > 0)
                        {
                            // Here completeness is decided by the picker's CheckChooseOver, not by
                            // comparing the count with the required number.
                            if (ChooseRole.CheckChooseOver())
                            {

                                StringBuilder roleSid = new StringBuilder();
                                foreach (var role in ChooseRole.GetChooseRole())
                                {
                                    roleSid.Append(role.Value.baseData.Sid).Append(",");
                                    TempTeam1.Add(role.Value.baseData.Sid);
                                }
                                string defenseTeam = roleSid.ToString().Substring(0, roleSid.Length - 1);
                                if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                    ArenaMoreModel.Inst.ChallengeFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam1);
                                else
                                    ArenaMoreModel.Inst.DefenseFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam1);
                                SetDefenseTeam(defenseTeam);
                                ChooseRole.CloseWiget(true);
                            }
                            else
                            {
                                MessageBoxInfo mMessageBoxInfo = new MessageBoxInfo();
                                mMessageBoxInfo.btns = Lang.get("cancelOrSure");
                                mMessageBoxInfo.content = Lang.get("HeroRoleView_HasHeroNotInTeam");
                                mMessageBoxInfo.title = "";
                                mMessageBoxInfo.callback = delegate(int typee, object[] args)
                                {
                                    if (typee == MessageBoxType.OK)
                                    {

                                        StringBuilder roleSid = new StringBuilder();
                                        foreach (var role in ChooseRole.GetChooseRole())
                                        {
                                            roleSid.Append(role.Value.baseData.Sid).Append(",");
                                            TempTeam1.Add(role.Value.baseData.Sid);
                                        }
                                        string defenseTeam = roleSid.ToString().Substring(0, roleSid.Length - 1);
                                        if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                            ArenaMoreModel.Inst.ChallengeFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam1);
                                        else
                                            ArenaMoreModel.Inst.DefenseFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam1);
                                        SetDefenseTeam(defenseTeam);
                                        ChooseRole.CloseWiget(true);
                                    }
                                };
                                mMessageBoxInfo.zPos = -800;
                                GlobalEvent.dispatch(eEventName.MessageBoxShow, mMessageBoxInfo);
                            }
                        }
                        else
                        {
                            // An empty pick stores the new empty TempTeam1 for the first row and
                            // redraws through SetDefenseTeam.
                            string defenseTeam = "";
                            if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                ArenaMoreModel.Inst.ChallengeFirstTeam = TempTeam1;
                            else
                                ArenaMoreModel.Inst.DefenseFirstTeam = TempTeam1;
                            SetDefenseTeam(defenseTeam);
                            ChooseRole.CloseWiget(true);
                        }
                    };
                });
            }
        };
        // Submits the defense lineup; it always uses the Defense* lists, even when the grids show
        // the challenge team.
        BtnSure.OnClickCallback = delegate(GameObject arg0)
        {
            // Once the current time is past the model's calculate time, a tip is shown and nothing
            // is sent.
            if (STime.getNowUnixTime() > ArenaMoreModel.Inst.GetCalculateTime())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_currentOver"));
                return;
            }
            // A null or empty defense first row blocks submission with a tip; an empty sub row is
            // allowed.
            if (ArenaMoreModel.Inst.DefenseFirstTeam == null || (ArenaMoreModel.Inst.DefenseFirstTeam != null && !(ArenaMoreModel.Inst.DefenseFirstTeam.Count > 0)))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_136"));
            }
            else
            {
                // Before the arena has started for the player the lineup is sent as a join; after
                // that it is sent as a team change.
                if (!ArenaMoreModel.Inst.ArenaStart)
                {
                    // getTeamString must return at least two strings, one per row, which are sent
                    // as the two team arguments; a null result sends nothing.
                    string[] teamString = ArenaMoreModel.Inst.getTeamString();
                    if (teamString != null)
                    {
                        GameNetBase.getNet<ArenaMoreNet>().JoinArenaMore(teamString[0], teamString[1],
                         delegate
                         {
                             GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_JoinSucsess"));
                             // After a successful join a tip is shown and the target list is
                             // fetched; the widget closes only after that second reply, then the
                             // main view shows the current info and its buttons.
                             GameNetBase.getNet<ArenaMoreNet>().GetTargetsInfo(delegate
                             {
                                 Close();
                                 ArenaMoreView rv = Facade.getModuleView<ArenaMoreController, ArenaMoreView>();
                                 if (rv != null)
                                 {
                                     rv.ShowCurrentInfoView();
                                     rv.SetBtnShow(true);
                                 }
                             });
                         });
                    }
                }
                else
                {
                    string[] teamString = ArenaMoreModel.Inst.getTeamString();
                    if (teamString != null)
                    {
                        // A team change closes through OnClose rather than Close, and then asks
                        // the main view to show its current info.
                        GameNetBase.getNet<ArenaMoreNet>().ChangeTeam(teamString[0], teamString[1], delegate
                        {
                            OnClose();
                            if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
                                Facade.getModuleView<ArenaMoreController, ArenaMoreView>().ShowCurrentInfoView();

                        });
                    }
                }
            }
        };

        // Marks the main view as loaded once the slots and handlers are in place.
        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
        }
    }
    /// <summary>
    /// Only redraws; the id string passed in is not read, since the model lists are already
    /// assigned before each call.
    /// </summary>
    void SetDefenseTeam(string teamRoles)
    {
        UpdateItem();
    }
    /// <summary>
    /// Redraws the existing slots from the model without creating or destroying any, so it depends
    /// on InitItem having built them.
    /// </summary>
    private void UpdateItem()
    {
        // As in InitItem, the sub row is refreshed only when config entry "4" exists.
        ArenaMoreAllTimesConfig followconfig = GameConfig.get<ArenaMoreAllTimesConfig>("4");
        switch (teamType)
        {
            case ArenaMoreModel.TeamType.ChallengeTeam:
                if (followconfig != null)
                {
                    // Loops over the children now in the grid and finds each one by the name "1",
                    // "2", …; a child with any other name makes Find return null and the redraw
                    // fails.
                    for (int i = 0; i < m_SubGrid.transform.childCount; i++)
                    {
                        // Slots past the end of the model list are reset to the empty look, which
                        // is how a cleared row is shown.
                        GameObject item = m_SubGrid.transform.Find((i + 1).ToString()).gameObject;
                        if (ArenaMoreModel.Inst.ChallengeSubTeam != null && ArenaMoreModel.Inst.ChallengeSubTeam.Count > i)
                        {
                            RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.ChallengeSubTeam[i]);
                            if (roleConfig_temp != null)
                            {
                                SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.SubCamp);
                            }
                        }
                        else
                        {
                            SetRoleShow(item, null, ArenaMoreModel.RoleType.SubCamp);
                        }
                    }
                    m_SubGrid.repositionNow = true;
                }

                // The first row is refreshed whether or not the config was found.
                for (int i = 0; i < m_FirstGrid.transform.childCount; i++)
                {
                    GameObject item = m_FirstGrid.transform.Find((i + 1).ToString()).gameObject;
                    if (ArenaMoreModel.Inst.ChallengeFirstTeam != null && ArenaMoreModel.Inst.ChallengeFirstTeam.Count > i)
                    {
                        RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.ChallengeFirstTeam[i]);
                        if (roleConfig_temp != null)
                        {
                            SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.FirstCamp);
                        }
                    }
                    else
                    {
                        SetRoleShow(item, null, ArenaMoreModel.RoleType.FirstCamp);
                    }
                }
                m_FirstGrid.repositionNow = true;
                break;
            // Same redraw for the defense lists; the one-key button sets teamType so that this
            // branch runs.
            case ArenaMoreModel.TeamType.DefenseTeam:
                if (followconfig != null)
                {
                    for (int i = 0; i < m_SubGrid.transform.childCount; i++)
                    {
                        GameObject item = m_SubGrid.transform.Find((i + 1).ToString()).gameObject;
                        if (ArenaMoreModel.Inst.DefenseSubTeam != null && ArenaMoreModel.Inst.DefenseSubTeam.Count > i)
                        {
                            RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.DefenseSubTeam[i]);
                            if (roleConfig_temp != null)
                            {
                                SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.SubCamp);
                            }
                        }
                        else
                        {
                            SetRoleShow(item, null, ArenaMoreModel.RoleType.SubCamp);
                        }
                    }
                    m_SubGrid.repositionNow = true;
                }

                for (int i = 0; i < m_FirstGrid.transform.childCount; i++)
                {
                    GameObject item = m_FirstGrid.transform.Find((i + 1).ToString()).gameObject;
                    if (ArenaMoreModel.Inst.DefenseFirstTeam != null && ArenaMoreModel.Inst.DefenseFirstTeam.Count > i)
                    {
                        RoleConfig roleConfig_temp = GameConfig.get<RoleConfig>(ArenaMoreModel.Inst.DefenseFirstTeam[i]);
                        if (roleConfig_temp != null)
                        {
                            SetRoleShow(item, roleConfig_temp, ArenaMoreModel.RoleType.FirstCamp);
                        }
                    }
                    else
                    {
                        SetRoleShow(item, null, ArenaMoreModel.RoleType.FirstCamp);
                    }
                }
                m_FirstGrid.repositionNow = true;
                break;
        }
    }
    /// <summary>
    /// Fills one slot with a hero card or the empty hint and attaches the click handler that opens
    /// a picker for that slot's row.
    /// </summary>
    void SetRoleShow(GameObject go, RoleConfig role, ArenaMoreModel.RoleType type)
    {
        // The slot is activated and the texture from the template is cleared before drawing, since
        // the same slot is drawn again on each redraw.
        go.SetActive(true);
        go.GetComponent<FUITexture>().mainTexture = null;
        // Lazy cache of the card prefab, so the view lookup happens only on the first call.
        if (mHeroItem == null) mHeroItem = RootView.ViewInfo.DicGet("HeroItemCommon");
        Transform noTips = go.transform.Find("noTips");
        HeroItemCommon item;
        // The card is created once per slot under the name "InfoRoot" and found by that name on
        // later calls, so redraws reuse it instead of adding more cards.
        if (go.transform.Find("InfoRoot") == null)
        {
            item = this.GetWidgets<HeroItemCommon>(mHeroItem, go.transform, null);
            item.name = "InfoRoot";
            // The new card is moved 14 units down and scaled to 0.8 to fit inside the slot frame.
            item.transform.localPosition += new Vector3(0, -14, 0);
            item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else item = go.transform.Find("InfoRoot").GetComponent<HeroItemCommon>();

        // With a role the hint is hidden and the card shown; the card's stars, stage and level are
        // filled only when the bag holds a RoleData with the same Sid.
        if (role != null)
        {
            if (noTips != null)
                noTips.gameObject.SetActive(false);
            item.gameObject.SetActive(true);

            RoleData tempData = BagModel.inst.GetRoleDataBySid(role.Sid);
            if (tempData != null)
            {
                // Stage and star come from the bag entry, not from the config passed in.
                item.OnRefresh(role, tempData.Stage, true, tempData.Star, true, false, null, true);
                item.OnSetLevel(tempData.Lv);
            }
        }
        else
        {
            // With no role the card is hidden and the "noTips" child shown; unlike the branch
            // above, the hint is not checked for null.
            item.gameObject.SetActive(false);
            noTips.gameObject.SetActive(true);
        }
        // The slot's button is expected on the slot object itself.
        FUIButton button = go.transform.GetComponent<FUIButton>();

        // Assigned with = rather than added, so redrawing a slot replaces its handler instead of
        // stacking pickers.
        button.OnClickCallback = delegate(GameObject arg0)
        {
            // The row decides the required count: five for the first row, or freeTimes of entry
            // "4" for the sub row, with the click doing nothing if that entry is missing.
            int heroCount = 5;
            if (type == ArenaMoreModel.RoleType.SubCamp)
            {
                ArenaMoreAllTimesConfig followconfig = GameConfig.get<ArenaMoreAllTimesConfig>("4");
                if (followconfig == null) return;
                heroCount = followconfig.freeTimes;
            }
            if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() != null)
            {
                // Unlike the change buttons, slot clicks get the picker from the main view's
                // ShowChooseRoleWidget.
                ChooseRoleWigets ChooseRole = Facade.getModuleView<ArenaMoreController, ArenaMoreView>().ShowChooseRoleWidget();
                ChooseRole.InitData(Def.SrcType.MUITIARENA, type, teamType, heroCount, delegate(Transform transf)
                {
                    transf.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject goo)
                    {
                        ChooseRole.CloseWiget(true);
                    };
                    var sureButton = transf.Find("Content/attack");
                    sureButton.Find("Label").GetComponent<UILabel>().text = Lang.get("sure");
                    var desc = transf.Find("Content/tittle/Label");
                    desc.parent.gameObject.SetActive(true);
                    desc.GetComponent<FUILabel>().fontSize = 28;
                    // Both rows show the arena title; only the title image differs, and both use
                    // the same-row count text.
                    if (type == ArenaMoreModel.RoleType.SubCamp)
                    {
                        transf.Find("Content/arenaMore").gameObject.SetActive(true);
                        transf.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_sub", null, true);
                        desc.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", ArenaMoreModel.Inst.GetOtherConfig.sameRowHeroCount.ToString());
                        desc.GetComponent<UILabel>().color = Color.white;
                    }
                    else
                    {
                        transf.Find("Content/arenaMore").gameObject.SetActive(true);
                        transf.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_first", null, true);
                        desc.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", ArenaMoreModel.Inst.GetOtherConfig.sameRowHeroCount.ToString());
                        desc.GetComponent<UILabel>().color = Color.white;
                    }
                    sureButton.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg1)
                    {
                        List<String> TempTeam = new List<string>();
                        if (ChooseRole.GetChooseRole().Count > 0)
                        {
                            // A pick counts as full when it reaches the required count or takes
                            // every role the picker offers; e.g. freeTimes 3 with only 2 heroes
                            // available and both chosen saves without a prompt.
                            if (ChooseRole.GetChooseRole().Count >= heroCount || (ChooseRole.GetChooseRole().Count >= ChooseRole.GetAllRoleCount()))
                            {

                                StringBuilder roleSid = new StringBuilder();
                                foreach (var role1 in ChooseRole.GetChooseRole())
                                {
                                    roleSid.Append(role1.Value.baseData.Sid).Append(",");
                                    TempTeam.Add(role1.Value.baseData.Sid);
                                }
                                string defenseTeam = roleSid.ToString().Substring(0, roleSid.Length - 1);
                                // Both the team kind and the slot's row pick which of the four
                                // model lists is replaced.
                                if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                {
                                    if (type == ArenaMoreModel.RoleType.SubCamp)
                                        ArenaMoreModel.Inst.ChallengeSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                    else
                                        ArenaMoreModel.Inst.ChallengeFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                }
                                else
                                {
                                    if (type == ArenaMoreModel.RoleType.SubCamp)
                                        ArenaMoreModel.Inst.DefenseSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                    else
                                        ArenaMoreModel.Inst.DefenseFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                }
                                SetDefenseTeam(defenseTeam);
                                ChooseRole.CloseWiget(true);
                            }
                            else
                            {
                                MessageBoxInfo mMessageBoxInfo = new MessageBoxInfo();
                                mMessageBoxInfo.btns = Lang.get("cancelOrSure");
                                mMessageBoxInfo.content = Lang.get("HeroRoleView_HasHeroNotInTeam");
                                mMessageBoxInfo.title = "";
                                // OK on the prompt saves the partial pick exactly as a full pick
                                // would.
                                mMessageBoxInfo.callback = delegate(int typee, object[] args)
                                {
                                    if (typee == MessageBoxType.OK)
                                    {

                                        StringBuilder roleSid = new StringBuilder();
                                        foreach (var role1 in ChooseRole.GetChooseRole())
                                        {
                                            roleSid.Append(role1.Value.baseData.Sid).Append(",");
                                            TempTeam.Add(role1.Value.baseData.Sid);
                                        }
                                        string defenseTeam = roleSid.ToString().Substring(0, roleSid.Length - 1);
                                        if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                        {
                                            if (type == ArenaMoreModel.RoleType.SubCamp)
                                                ArenaMoreModel.Inst.ChallengeSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                            else
                                                ArenaMoreModel.Inst.ChallengeFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        }
                                        else
                                        {
                                            if (type == ArenaMoreModel.RoleType.SubCamp)
                                                ArenaMoreModel.Inst.DefenseSubTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                            else
                                                ArenaMoreModel.Inst.DefenseFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        }
                                        SetDefenseTeam(defenseTeam);
                                        ChooseRole.CloseWiget(true);
                                    }
                                };
                                mMessageBoxInfo.zPos = -800;
                                GlobalEvent.dispatch(eEventName.MessageBoxShow, mMessageBoxInfo);
                            }
                        }
                        else//转阵容，清空副阵容
                        {
                            // An empty pick clears only the row this slot belongs to, then closes
                            // the picker and redraws.
                            if (type == ArenaMoreModel.RoleType.SubCamp)
                            {
                                if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                    ArenaMoreModel.Inst.ChallengeSubTeam = new List<string>();
                                else
                                    ArenaMoreModel.Inst.DefenseSubTeam = new List<string>();
                                ChooseRole.CloseWiget(true);
                                UpdateItem();
                            }
                            else
                            {
                                if (teamType == ArenaMoreModel.TeamType.ChallengeTeam)
                                    ArenaMoreModel.Inst.ChallengeFirstTeam = new List<string>();
                                else
                                    ArenaMoreModel.Inst.DefenseFirstTeam = new List<string>();
                                ChooseRole.CloseWiget(true);
                                UpdateItem();
                            }
                            
                        }
                    };
                });
            }
        };
    }

    /// <summary>
    /// Shows one of the "Stage1"–"Stage3" groups under mStages and sets each of its sprites to the
    /// role's stage sprite.
    /// </summary>
    void SetStageShow(GameObject mStages, RoleData mRoleData)
    {
        for (int i = 0; i < mStages.transform.childCount; i++)
        {
            mStages.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Every group is hidden first, so a null role or a stage level of zero leaves nothing
        // shown.
        if (mRoleData == null) return;
        string stage = GameUtils.GetRoleStage2SpriteName(mRoleData.Stage);
        // The level picks the group: e.g. Stage 9 gives 9−7 = 2, so "Stage2" is shown; any level
        // of 3 or more uses "Stage3".
        int StageNum = GetStageLv(mRoleData);
        GameObject mStage = null;
        if (StageNum <= 0) return;
        else if (StageNum >= 3) mStage = mStages.transform.Find("Stage" + 3).gameObject;
        else mStage = mStages.transform.Find("Stage" + StageNum).gameObject;
        if (mStage != null)
        {
            mStage.SetActive(true);
            for (int i = 0; i < mStage.transform.childCount; i++)
            {
                // Each child of the chosen group must hold a UISprite; the sprite name is "stage_"
                // followed by the name from GetRoleStage2SpriteName.
                mStage.transform.GetChild(i).GetComponent<UISprite>().spriteName = "stage_" + stage;
            }
        } 
    }

    //一键阵型
    void OnOneKeySelectClick(GameObject go)
    {
        //获取战斗力最高的5英雄上前排
        List<RoleData> totalrole = BagModel.inst.RoleDataList;
        // The bag list is copied to an array before sorting, so the model's own list keeps its
        // order.
        RoleData[] heroRoleID = totalrole.ToArray();
        // Order is whatever ArenaMoreRoleComparerByFight defines, and each row list below keeps
        // that order.
        Array.Sort(heroRoleID, new ArenaMoreRoleComparerByFight());
        totalrole = new List<RoleData>(heroRoleID);
        int count = totalrole.Count;
        List<RoleData> qianRole = new List<RoleData>();//前排列表
        List<RoleData> zhongRole = new List<RoleData>();//中排列表
        List<RoleData> houRole = new List<RoleData>();//后排列表
        // Roles are split by position type: Near goes to the front list, Middle to the middle
        // list, and any other type to the back list.
        for (int i = 0; i < count; i++)
        {
            if (totalrole[i].baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                qianRole.Add(totalrole[i]);
            }
            else if (totalrole[i].baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                zhongRole.Add(totalrole[i]);
            }
            else
            {
                houRole.Add(totalrole[i]);
            }
        }
        List<string> oneFirstTeam = new List<string>();
        List<string> oneSubTeam = new List<string>();
        // GetOneKeyRole removes the roles it takes from the three lists, so the second call works
        // on what is left and the two rows never share a hero.
        oneFirstTeam = GetOneKeyRole(qianRole, zhongRole, houRole);
        oneSubTeam = GetOneKeyRole(qianRole, zhongRole, houRole);
        // One-key always writes the defense lists, whatever team kind was shown, and both pass
        // through OrderByRole.
        ArenaMoreModel.Inst.DefenseFirstTeam = ArenaMoreModel.Inst.OrderByRole(oneFirstTeam);
        ArenaMoreModel.Inst.DefenseSubTeam = ArenaMoreModel.Inst.OrderByRole(oneSubTeam);
        // teamType is forced to defense so the redraw below reads the lists just written.
        teamType = ArenaMoreModel.TeamType.DefenseTeam;
        SetDefenseTeam("");
    }
    //计算前后中排布阵人数
    List<string> GetOneKeyRole(List<RoleData> qrole, List<RoleData> zrole, List<RoleData> hrole)
    {
        // Counts of heroes taken from the front, middle and back lists in this call; each is
        // capped at 3.
        int a = 0;
        int b = 0;
        int c = 0;
        List<string> finalRole = new List<string>();
        // Five picks; each takes the first remaining hero from the front list, else the middle,
        // else the back, skipping any list that is empty or already at 3.
        for (int i = 0; i < 5; i++)
        {
            // Example: with 4 front, 4 middle and 1 back, the first call yields front ×3 and
            // middle ×2. The second call then has 1 front, 2 middle and 1 back and yields front,
            // middle, middle, back, and the fifth pick finds nothing.
            if (qrole.Count > 0 && a < 3)
            {
                a++;
                finalRole.Add(qrole[0].baseData.Sid);
                // Removing from the lists the caller passed in is what keeps a later call from
                // picking the same heroes.
                qrole.RemoveAt(0);
            }
            else if (zrole.Count > 0 && b < 3)
            {
                b++;
                finalRole.Add(zrole[0].baseData.Sid);
                zrole.RemoveAt(0);
            }
            else if (hrole.Count > 0 && c < 3)
            {
                c++;
                finalRole.Add(hrole[0].baseData.Sid);
                hrole.RemoveAt(0);
            }
        }
        // May hold fewer than five ids when the lists run out or every list with heroes left has
        // hit its cap of 3; it is empty if there are no roles.
        return finalRole;
    }

    /// <summary>
    /// Turns a stage into its step within a band: 1 → 0; 2–3 → 0–1; 4–6 → 0–2; 7–10 → 0–3; 11–14 →
    /// 0–3; anything else → 0.
    /// </summary>
    private int GetStageLv(RoleData oppoentRoleInfo)
    {
        int Stage = oppoentRoleInfo.Stage;
        // Stage 1 and any stage outside 1–14 give 0, which makes SetStageShow hide every group.
        if (Stage == 1)
        {
            return 0;
        }
        else if (Stage >= 2 && Stage <= 3)
        {
            return (Stage - 2);
        }
        else if (Stage >= 4 && Stage <= 6)
        {
            return (Stage - 4);
        }
        else if (Stage >= 7 && Stage <= 10)
        {
            // E.g. Stage 10 gives 3, which SetStageShow shows as "Stage3".
            return (Stage - 7);
        }
        else if (Stage >= 11 && Stage <= 14)
        {
            return (Stage - 11);
        }
        return 0;
    }


    /// <summary>
    /// Closing throws away defense edits by putting back the lists captured in Start; challenge
    /// lists assigned here are not restored.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        Close();
        // The restore comes after Close, so the main view refreshed below reads the restored
        // lists.
        ArenaMoreModel.Inst.DefenseFirstTeam = mFirstRole;
        ArenaMoreModel.Inst.DefenseSubTeam = mSubRole;
        ArenaMoreView rv = Facade.getModuleView<ArenaMoreController, ArenaMoreView>();
        // Refreshes the main view's current info if it is still open.
        if (rv != null) rv.ShowCurrentInfo();
    }
}
