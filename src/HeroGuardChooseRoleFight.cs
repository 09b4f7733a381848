/*
 * Runs a Unity/NGUI panel where the player picks up to three guard fighters from the roles whose
 * guard skill stage is above zero. SetData must run before Start, because Start reads FightRoles
 * to sort the icon list and LoadRoleIcon reads GuardFighterRoles. GuardFighterRoles is the
 * caller's own list and is edited in place. After each change updateGuardFighterRoles rebuilds the
 * three slots, the summed team props and the fight total, then passes the list to SelectRoleCall.
 * Clicking a scroll icon toggles that role's selection, clicking a filled slot removes it, and
 * holding a prop icon shows that hero's guard skill details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroGuardChooseRoleFight : BaseViewWidgets
{
    public FUIButton UI_Close;
    public FUIScrollView UI_IconScroll;
    public Transform UI_RoleItemPre;
    public FUILabel UI_FightValue;
    public FUILabel UI_Prop;
    public Transform[] UI_PropIcons;
    public FUILabel[] UI_TeamName;
    /// <summary>
    /// Screen offset passed with the small tip shown when a role that is already fighting is
    /// clicked.
    /// </summary>
    public Vector3 TipOffset = new Vector3(0, -55, 0);
    // 查看技能
    private GameObject mSkillDescRoot;
    /// <summary>
    /// Labels inside the skill-detail panel; they are filled only by SetSkillDescShow.
    /// </summary>
    private FUILabel mSkillLv;
    private FUILabel mSkillName;
    private FUILabel mSkillStage;
    private FUILabel mSkillDesc;
    private FUILabel mStartCondition;
    private FUILabel mStartCount;
    private FUILabel mSkillHurt;
    private Transform mArtificeRoot;
    /// <summary>
    /// Resolves every widget by path. There are always exactly three slot labels and three prop
    /// icons, matching the three guard slots.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        UI_Close = find<FUIButton>("Content/Close");
        UI_IconScroll = find<FUIScrollView>("Content/Roles/Icons/Scroll");
        UI_RoleItemPre = find<Transform>("RoleItem");
        UI_FightValue = find<FUILabel>("Content/Fighting");
        UI_PropIcons = new Transform[] 
        {
            find<Transform>("Content/Prop/PropIcon/0"),
            find<Transform>("Content/Prop/PropIcon/1"),
            find<Transform>("Content/Prop/PropIcon/2"),
        };

        UI_Prop = find<FUILabel>("Content/Prop/Value");
        UI_TeamName = new FUILabel[3];
        for (int i = 0; i < 3; i++)
        {
            UI_TeamName[i] = transform.Find("Content/Roles/GuardFighters/" + i + "/Label").GetComponent<FUILabel>();
            // Slot index i uses key suffix i + 1, so the keys run from 1 to 3.
            UI_TeamName[i].text = Lang.get("HeroGuard_FightTeamNum" + (i + 1));
        }

        // 查看技能
        var t = transform.Find("Content/SkillDesc");
        mSkillDescRoot = t.gameObject;
        mSkillLv = t.Find("Lv").GetComponent<FUILabel>();
        mSkillName = t.Find("Name").GetComponent<FUILabel>();
        mSkillStage = t.Find("stage").GetComponent<FUILabel>();
        mSkillDesc = t.Find("Desc").GetComponent<FUILabel>();
        mStartCondition = t.Find("startCondition").GetComponent<FUILabel>();
        mStartCount = t.Find("startCount").GetComponent<FUILabel>();
        mSkillHurt = t.Find("hurt").GetComponent<FUILabel>();
        mArtificeRoot = t.Find("artificeRoot");
    }

    /// <summary>
    /// Invoked at the end of every updateGuardFighterRoles with the live selection list, including
    /// once when the panel opens.
    /// </summary>
    public CallBack<List<string>> SelectRoleCall;
    /// <summary>
    /// Sids of roles already fighting; they can't be selected and are sorted after the other roles.
    /// </summary>
    public HashSet<string> FightRoles;
    /// <summary>
    /// Slots at index MaxRoleNum and above are shown disabled, and selection is capped at
    /// Mathf.Min(3, MaxRoleNum).
    /// </summary>
    public int MaxRoleNum;
    /// <summary>
    /// Data source for the scroll view, indexed by the real index the scroll events pass in.
    /// </summary>
    public RoleData[] RoleIcons;
    /// <summary>
    /// Selected sids in slot order: entry i fills slot i and prop icon i.
    /// </summary>
    public List<string> GuardFighterRoles;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // roleIcon
        List<RoleData> roleList = new List<RoleData>();
        RoleIcons = new RoleData[HeroGuardModel.Inst.HeroGuardSkillDic.Count];
        int i = 0;
        foreach (var kv in HeroGuardModel.Inst.HeroGuardSkillDic)
        {
            // Only roles whose guard skill stage is above zero can be offered.
            if (kv.Value.stage > 0)
                roleList.Add(BagModel.inst.GetRoleDataBySid(kv.Key));
        }
        RoleIcons = roleList.ToArray();

        // Each outer pass puts the strongest remaining non-fighting role at position i, so
        // fighting roles end up last. Trace with A fighting, B at 10 and C at 20, in the order [A,
        // B, C]: it becomes [B, A, C], then [C, A, B], then [C, B, A].
        for (i = 0; i < RoleIcons.Length; i++)
            for (int j = i; j < RoleIcons.Length; j++)
            {
                RoleData t = RoleIcons[i];
                RoleData tt = RoleIcons[j];
                if (FightRoles.Contains(t.Sid) ||
                    (t.Fighting < tt.Fighting && !FightRoles.Contains(tt.Sid)))
                {
                    RoleIcons[i] = tt;
                    RoleIcons[j] = t;
                }
            }

        // Handlers are registered before reLoad so the init and update events raised by reLoad
        // reach them.
        UI_IconScroll.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_IconScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        UI_IconScroll.reLoad(RoleIcons.Length);
        updateGuardFighterRoles();
        UpdateProp();
        UI_Close.OnClickCallback = g => Close();
    }

    protected override void OnDestroy()
    {
        DispatchEvent(eEventName.ViewDestroy);
        base.OnDestroy();
    }

    /// <summary>
    /// Must be called before Start. Scanning backwards lets RemoveAt drop empty or "0" entries
    /// without skipping the entry after a removed one.
    /// </summary>
    public void SetData(List<string> guardFighterRoles, HashSet<string> fightRoles, int maxRoleNum = 3, CallBack<List<string>> call = null)
    {
        MaxRoleNum = maxRoleNum;
        GuardFighterRoles = guardFighterRoles;
        FightRoles = fightRoles;
        for (int i = GuardFighterRoles.Count - 1; i >= 0; i--)
        {
            if (GuardFighterRoles[i].IsNullOrEmpty() || GuardFighterRoles[i] == "0")
                GuardFighterRoles.RemoveAt(i);
        }
        SelectRoleCall = call;
    }

    /// <summary>
    /// args[0] is the pooled node slot and args[1] is the index into RoleIcons. Storing the new
    /// node in nodeList lets onClickFighterGuardRole find it later.
    /// </summary>
    private void InitFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        int realyIndex = (int)args[1];
        GameObject g = NGUITools.AddChild(UI_IconScroll.gameObject, UI_RoleItemPre.gameObject);
        g.SetActive(true);
        LoadRoleIcon(g.transform, RoleIcons[realyIndex].Sid);
        UI_IconScroll.nodeList[index] = g;
    }

    /// <summary>
    /// Reuses an existing node for another data index, so LoadRoleIcon must fully reset every part
    /// of the cell.
    /// </summary>
    private void UpdateFuiScrollView(params object[] args)
    {
        int realyIndex = (int)args[0];
        GameObject g = args[1] as GameObject;
        LoadRoleIcon(g.transform, RoleIcons[realyIndex].Sid);
    }

    /// <summary>
    /// Fills one scroll cell for a sid. The hero button's Data keeps the sid so that
    /// onClickFighterGuardRole can find the matching cell again.
    /// </summary>
    private void LoadRoleIcon(Transform transf, string sid)
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);

        find(transf, "checked").SetActive(GuardFighterRoles.Contains(sid));
        find(transf, "attack").GetComponent<UISprite>().spriteName = roleData.baseData.Corner;
        find(transf, "zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(roleData.baseData);
        (find(transf, "hero/lv").GetComponent<FUILabel>()).text = roleData.Lv.ToString();

        var starPrefab = find(transf, "hero/starPrefab");
        UIGrid starBack = find(transf, "hero/starBack/starGrid").GetComponent<UIGrid>();
        // The old stars are cleared first, otherwise a reused cell would keep the previous role's
        // stars as well as the new ones.
        Utils.clearChild(starBack.transform);
        for (int i = 0; i < roleData.Star; i++)
            NGUITools.AddChild(starBack.gameObject, starPrefab).SetActive(true);
        starBack.repositionNow = true;
        GameUtils.SetPieceStageShow(find(transf, "hero/StagePlus").transform, ClassStaticEx.ToInt(GameUtils.GetRoleStageBgSpriteName(roleData.Sid)), GameUtils.GetRoleStagePlusByRoleSid(roleData.Sid), false);
        find(transf, "hero/stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(roleData);
        find(transf, "hero").GetComponent<FUITexture>().load(roleData.baseData.icon, null, true);

        find(transf, "Fight").SetActive(FightRoles.Contains(sid));
        FUIButton btn = find(transf, "hero").GetComponent<FUIButton>();
        btn.Data = sid;
        // If the role is not fighting, a click toggles its selection. A new pick is appended, so
        // it fills the next free slot. With MaxRoleNum 2 and two roles already chosen, clicking a
        // third role does nothing, while clicking a chosen one removes it.
        btn.OnClickCallback = g =>
        {
            if (FightRoles.Contains(sid))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_ClickFightRole"), TipOffset);
            }
            else
            {
                if (GuardFighterRoles.Count >= Mathf.Min(3, MaxRoleNum) && !GuardFighterRoles.Contains(sid))
                {
                    return;
                }
                int index = GuardFighterRoles.IndexOf(sid);
                if (index == -1)
                    GuardFighterRoles.Add(sid);
                else
                    GuardFighterRoles.RemoveAt(index);
                updateGuardFighterRoles();
                // Reloads this cell so its checked mark follows the new selection.
                LoadRoleIcon(transf, sid);
                BaseView.LockUI(this, true, "", 0.2f);
            }
        };
    }

    /// <summary>
    /// Rebuilds all three slots: it clears any existing model, shows Disabled for slot indices at
    /// MaxRoleNum and above, shows NoRole for empty entries, and otherwise creates the role model.
    /// </summary>
    private void updateGuardFighterRoles()
    {
        for (int i = 0; i < 3; i++)
        {
            Transform tf = find<Transform>("Content/Roles/GuardFighters/" + i);
            Transform tf2 = find<Transform>(tf, "Model");
            GameUtils.TransfClearChilds(tf2);
            if (i >= MaxRoleNum)
            {
                find(tf, "NoRole").SetActive(false);
                find(tf, "Disabled").SetActive(true);
            }
            else
            {
                find(tf, "Disabled").SetActive(false);
                string sid = GuardFighterRoles.Count > i ? GuardFighterRoles[i] : null;
                if (sid.IsNullOrEmpty() || sid == "0")
                    find(tf, "NoRole").SetActive(true);
                else
                {
                    find(tf, "NoRole").SetActive(false);
                    ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), tf2);
                }
            }

            // Uses assignment, so repeated rebuilds replace the handler rather than stacking extra
            // ones.
            UIEventListener.Get(tf.gameObject).onClick = onClickFighterGuardRole;
        }
        UpdateProp();
        updateFightValue();
        if (SelectRoleCall != null) SelectRoleCall(GuardFighterRoles);
    }

    /// <summary>
    /// Prop icon i mirrors GuardFighterRoles[i]. Each selected hero adds its TeamPropPlus rows for
    /// its skill level, where a row is [key, value], and keys shared by several heroes are summed.
    /// For example, two heroes each giving Attack 50 produce a single Attack line of 100.
    /// </summary>
    private void UpdateProp()
    {
        Dictionary<string, int> props = new Dictionary<string, int>();
        for (int i = 0; i < UI_PropIcons.Length; i++)
        {
            string sid = GuardFighterRoles.Count > i ? GuardFighterRoles[i] : null;
            FUITexture bg = find<FUITexture>(UI_PropIcons[i], "Bg");
            FUITexture icon = find<FUITexture>(UI_PropIcons[i], "Icon");
            FUIButton btn = UI_PropIcons[i].GetComponent<FUIButton>();
            if (sid.IsNullOrEmpty() || sid == "0")
            {
                bg.mainTexture = null;
                icon.load("HeroGuard/icon/0", null, true);
                // Clearing the press callback keeps an empty icon from opening the skill panel.
                btn.onPressCallBack = null;
            }
            else
            {
                HeroGuardSkillConfig skillConfigItem = GameConfig.get<HeroGuardSkillConfig>(sid);
                HeroGuardSkillData skillDataItem = HeroGuardModel.Inst.HeroGuardSkillDic[sid];
                icon.load(skillConfigItem.icon, null, true);
                // The background texture is picked by the stage-plus value derived from the skill
                // stage.
                int stageplus = GameUtils.GetStagePlusByQuality(skillDataItem.stage, false);
                bg.load("HeroGuard/PropIcon/" + stageplus, null, true);

                for (int j = 0; j < skillConfigItem.TeamPropPlus[skillDataItem.lv].Length; j++)
                {
                    string key = skillConfigItem.TeamPropPlus[skillDataItem.lv][j][0];
                    if (!props.ContainsKey(key))
                        props[key] = 0;
                    props[key] += skillConfigItem.TeamPropPlus[skillDataItem.lv][j][1].ToInt();
                }
                SetSkillClick(btn, sid);
            }
        }
        // The whole text is wrapped in one colour tag, and each value gets its own colour, one
        // line per prop key.
        string s = "[5B360E]";
        foreach (var kv in props)
            s += Lang.get("RoleProp_" + kv.Key) + " : [037F00]" + kv.Value +"[-]\n";
        s += "[-]";
        UI_Prop.text = s;
    }

    /// <summary>
    /// Sums the fight value of each selected hero and skips empty or "0" entries, so an empty
    /// selection shows 0.
    /// </summary>
    private void updateFightValue()
    {
        int val = 0;
        for (int i = 0; i < GuardFighterRoles.Count; i++)
        {
            if ((!GuardFighterRoles[i].IsNullOrEmpty() && GuardFighterRoles[i] != "0"))
                val += HeroGuardModel.Inst.GetOneHeroFight(GuardFighterRoles[i]);
        }
        UI_FightValue.text = val.ToString();
    }

    /// <summary>
    /// The slot object's name ("0" to "2") is the index. Removing an entry shifts later picks
    /// forward, so removing slot 0 of [A, B] leaves B in slot 0. Only cells currently in nodeList
    /// can be found and refreshed.
    /// </summary>
    private void onClickFighterGuardRole(GameObject go)
    {
        int i = go.name.ToInt();
        string sid = GuardFighterRoles.Count > i ? GuardFighterRoles[i] : null;
        if (sid.IsNullOrEmpty() || sid == "0") return;
        sid = GuardFighterRoles[i];
        GuardFighterRoles.RemoveAt(i);
        updateGuardFighterRoles();

        for (int j = 0; j < UI_IconScroll.nodeList.Count; j++)
        {
            FUIButton btn = find<FUIButton>(UI_IconScroll.nodeList[j], "hero");
            if ((string)btn.Data == sid)
            {
                LoadRoleIcon(UI_IconScroll.nodeList[j].transform, sid);
                break;
            }
        }
        BaseView.LockUI(this, true, "", 0.2f);
    }

    /// <summary>
    /// The panel stays shown while the press callback's bool is true and hides when it becomes
    /// false.
    /// </summary>
    private void SetSkillClick(FUIButton btn, string sid)
    {
        btn.onPressCallBack = (obj, b) => { SetSkillDescShow(sid, b); };
    }

    /// <summary>
    /// The root's visibility is set before the data checks, so hiding still works when a sid has no
    /// data. Stage-indexed arrays fill the description, start condition and start count, and
    /// level-indexed arrays fill the damage line.
    /// </summary>
    private void SetSkillDescShow(string heroid, bool isshow)
    {
        HeroGuardModel modelInst = HeroGuardModel.Inst;
        mSkillDescRoot.SetActive(isshow);
        if (!modelInst.HeroGuardSkillDic.ContainsKey(heroid)) return;

        HeroGuardSkillData modelDataItem = modelInst.HeroGuardSkillDic[heroid];
        HeroGuardSkillConfig guardSkillConfigItem = GameConfig.get<HeroGuardSkillConfig>(heroid);
        RoleConfig roleConfigItem = GameConfig.get<RoleConfig>(heroid);
        if (guardSkillConfigItem == null || roleConfigItem == null) return;

        mSkillName.text = Lang.get("HeroGuard_WhosGuard", roleConfigItem.name);
        mSkillLv.text = "Lv." + modelDataItem.lv;
        mSkillStage.text = GameUtils.GetStageDescAddValueForCloth(modelDataItem.stage, "");

        // The args array is filled from the stage values for the placeholders in EffectDesc.
        string[] args = new string[guardSkillConfigItem.EffectStageValue[modelDataItem.stage].Length];
        for (int i = 0; i < args.Length; i++) args[i] = guardSkillConfigItem.EffectStageValue[modelDataItem.stage][i].ToString();
        mSkillDesc.text = string.Format(guardSkillConfigItem.EffectDesc, args);

        // The stage's condition values fill the tip text chosen by the skill's StartCondition.
        args = new string[guardSkillConfigItem.StageToStartCondition[modelDataItem.stage].Length];
        for (int i = 0; i < args.Length; i++) args[i] = guardSkillConfigItem.StageToStartCondition[modelDataItem.stage][i];
        mStartCondition.text = Lang.get("HeroGuard_StartCondition") + Lang.get("HeroGuard_StartConditionTip_" + guardSkillConfigItem.StartCondition, args);

        mStartCount.text = Lang.get("HeroGuard_StartCount") + Lang.get("HeroGuard_StartCountDesc", guardSkillConfigItem.StageToStartTimes[modelDataItem.stage]);
        // Reads as the level's base value plus the role name and prop name, times the level's
        // coefficient.
        mSkillHurt.text = Lang.get("HeroGuard_Hurt") + guardSkillConfigItem.HurtLvValue[modelDataItem.lv] + "+" + roleConfigItem.name + Lang.get(guardSkillConfigItem.HurtProp) + "*" + guardSkillConfigItem.HurtLvPropValue[modelDataItem.lv];

        // Child label i describes artifice slot i + 1, because artifice keys start at 1. The slot
        // reads as locked while the stage is below artificeToOpenStage[i], and as not equipped
        // when it is open but empty. Every hero uses the one shared config row "1".
        int childcount = mArtificeRoot.childCount;
        var otherConfig = GameConfig.get<HeroGuardArtificeOtherConfig>("1");
        for (int i = 0; i < childcount; i++)
        {
            string artificekey = "";

            if (modelDataItem.stage >= otherConfig.artificeToOpenStage[i])
            {
                if (modelDataItem.artifice.ContainsKey(i + 1))
                {
                    HeroGuardArtificeConfig artificeConfigItem = GameConfig.get<HeroGuardArtificeConfig>(modelDataItem.artifice[i + 1]);
                    artificekey = artificeConfigItem.desc;
                }
                else
                    artificekey = Lang.get("HeroGuard_NotEquip");
            }
            else
            {
                artificekey = Lang.get("Store_SociatyUnLock");
            }

            mArtificeRoot.GetChild(i).GetComponent<FUILabel>().text = Lang.get("HeroGuard_Artifice1",i+1) + artificekey;
        }

    }
}
