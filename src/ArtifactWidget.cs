/*
 * Draws an artifact's upgrade panel with two tabs, enhancement (the "attack" handle type) and
 * awakening, from the artifact in CurArtifactData, and routes the single action button to confirm,
 * success, description and team-selection widgets. Awake caches every transform, label and
 * template by path. Start wires the tab buttons, sends a click to the attack tab and subscribes to
 * ArtifactDataChange so later data redraws whichever tab curHandleType names. Each tab draw sets
 * curHandleType, refreshes the header, blanks the lower areas with ClearAllShow, then fills labels
 * and the cost list and rebinds Btn. The enhancement action goes through the description view to
 * OpenTeamView, which checks required roles and requests a fight before scene loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Every reference field below is null until Awake runs, and the draw methods use them without null
/// checks, so nothing here may be drawn before Awake.
/// </summary>
public class ArtifactWidget:BaseViewWidgets {
    Transform MTrans;

    Transform InfoRoot;
    Transform CurRoot;
    Transform NextRoot;
    Transform HandleRoot;

    /// <summary>
    /// Templates taken from ViewInfo rather than the hierarchy; they are only instantiated later
    /// through GetWidgets when a dialog or cost icon is needed.
    /// </summary>
    Transform ArtifactSureItem;
    Transform chooseRolefab;
    Transform ArtifactDescView;
    Transform ArtifactSuccessView;
    /// <summary>
    /// Artifact being drawn. Every draw method dereferences it and its baseData without a null
    /// check, and it is replaced by UpdateRoleInfo or by an ArtifactDataChange event.
    /// </summary>
    ArtifactData CurArtifactData;
    /// <summary>
    /// Tab currently drawn. It is written only at the top of SetAwakeShow and SetAttackShow and
    /// read by RefreshPanel and the two tab guards to decide what to redraw.
    /// </summary>
    ArtifactModel.ArtifactHandleType curHandleType;
    Transform commonItemm;

    FUIButton close;
    FUIButton attackBtn;
    FUIButton awakeBtn;

    FUILabel attackCurrentLv;
    FUILabel attackEffect;
    FUILabel awakeCurStage;
    FUILabel awakeEffect;
    FUILabel awakeEffect2;

    FUILabel attackNextLv;
    FUILabel attackNextEffect;
    FUILabel attackMaxLv;
    FUILabel breakMax;
    FUILabel breakfront;
    FUILabel breakNext;
    UISprite breakArrow;

    FUILabel awakeFront;
    FUILabel awakeNextEffect;
    FUILabel awakeNextStage;
    FUILabel awakeNext;
    UISprite awakeArrow;
    FUILabel awakeeMaxLv;

    FUIButton Btn;
    FUILabel BtnName;
    FUILabel condition;
    FUILabel attackCurLevel;
    FUILabel attackCurDesc;
    UIScrollView costscroll;
    UIGrid costGrid;
    Transform costItem;

    UISprite stageBack;
    FUILabel name;
    FUILabel lv;
    FUILabel awakeTimes;
    FUILabel Desc;
    FUITexture icon;

    /// <summary>
    /// Lookups run once here so later redraws touch only cached references; every path is relative
    /// to this transform or one of the four area roots found first.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        MTrans = transform;
   
        commonItemm = ViewInfo.DicGet("CommonItem");
        ArtifactSureItem = ViewInfo.DicGet("ArtifactSure");
        chooseRolefab = ViewInfo.DicGet("ChooseRole");
        ArtifactDescView = ViewInfo.DicGet("ArtifactDesc"); //神器作用界面
        ArtifactSuccessView = ViewInfo.DicGet("ArtifactSuccess"); //神器升级（突破）成功界面
        // The four area roots must be found before the labels below, because those lookups search
        // under them.
        InfoRoot = Utils.FindObj<Transform>(MTrans, "Content/artifactInfo");
        CurRoot = Utils.FindObj<Transform>(MTrans, "Content/currentRoot");
        NextRoot = Utils.FindObj<Transform>(MTrans, "Content/nextRoot");
        HandleRoot = Utils.FindObj<Transform>(MTrans, "Content/handleRoot");

        close = Utils.FindObj<FUIButton>(MTrans, "Content/close");
        attackBtn = Utils.FindObj<FUIButton>(MTrans, "Content/btns/attack");
        awakeBtn = Utils.FindObj<FUIButton>(MTrans, "Content/btns/awake");

        stageBack = Utils.FindObj<UISprite>(InfoRoot, "back");
        name = Utils.FindObj<FUILabel>(InfoRoot, "name");
        lv = Utils.FindObj<FUILabel>(InfoRoot, "lv");
        awakeTimes = Utils.FindObj<FUILabel>(InfoRoot, "awakeLv");
        Desc = Utils.FindObj<FUILabel>(InfoRoot, "Desc");
        icon = Utils.FindObj<FUITexture>(InfoRoot, "icon");

        attackCurrentLv = Utils.FindObj<FUILabel>(CurRoot, "attackCurrentLv");
        attackEffect = Utils.FindObj<FUILabel>(CurRoot, "attackEffect");
        awakeCurStage = Utils.FindObj<FUILabel>(CurRoot, "awakeCurStage");
        awakeEffect = Utils.FindObj<FUILabel>(CurRoot, "awakeEffect");
        awakeEffect2 = Utils.FindObj<FUILabel>(CurRoot, "awakeEffect2");

        attackNextLv = Utils.FindObj<FUILabel>(NextRoot, "attackNextLv");
        attackNextEffect = Utils.FindObj<FUILabel>(NextRoot, "attackNextEffect");
        attackMaxLv = Utils.FindObj<FUILabel>(NextRoot, "attackMaxLv");
        breakMax = Utils.FindObj<FUILabel>(NextRoot, "breakMax");
        breakfront = Utils.FindObj<FUILabel>(NextRoot, "breakfront");
        breakNext = Utils.FindObj<FUILabel>(NextRoot, "breakNext");
        breakArrow = Utils.FindObj<UISprite>(NextRoot, "breakArrow");

        awakeFront = Utils.FindObj<FUILabel>(NextRoot, "awakeFront");
        awakeNextEffect = Utils.FindObj<FUILabel>(NextRoot, "awakeNextEffect");
        awakeNextStage = Utils.FindObj<FUILabel>(NextRoot, "awakeNextStage");
        awakeNext = Utils.FindObj<FUILabel>(NextRoot, "awakeNext");
        awakeArrow = Utils.FindObj<UISprite>(NextRoot, "awakeArrow");
        awakeeMaxLv = Utils.FindObj<FUILabel>(NextRoot, "awakeMaxLv");

        // BtnName sits under Btn inside HandleRoot, so ClearAllShow blanks it together with the
        // other handle labels.
        Btn = Utils.FindObj<FUIButton>(HandleRoot, "Btn");
        BtnName = Utils.FindObj<FUILabel>(HandleRoot, "Btn/Name");
        condition = Utils.FindObj<FUILabel>(HandleRoot, "condition");
        attackCurLevel = Utils.FindObj<FUILabel>(HandleRoot, "attackCurLevel");
        attackCurDesc = Utils.FindObj<FUILabel>(HandleRoot, "attackCurDesc");
        costscroll = Utils.FindObj<UIScrollView>(HandleRoot, "CostScroll");
        costGrid = Utils.FindObj<UIGrid>(HandleRoot, "CostScroll/grid");
        costItem = Utils.FindObj<Transform>(HandleRoot, "CostScroll/ItemTemple");
    }

    /// <summary>
    /// 注册页面事件
    /// </summary>
    protected override void Start() {
        base.Start();

        // Tab callbacks are assigned before the simulated click below, so the click reaches the
        // handler that draws the first tab.
        awakeBtn.OnClickCallback = OnClickAwake; 
        attackBtn.OnClickCallback = OnClickAttack; 
        close.OnClickCallback = (go) => { Close(); };

        // Unity's SendMessage calls any method named OnClick on the attack button's GameObject, so
        // the panel opens on the enhancement tab without a real press.
        attackBtn.SendMessage("OnClick");
        // From here on, every ArtifactDataChange event replaces the data and redraws the open tab
        // through RefreshData.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ArtifactDataChange, RefreshData);
    }

    private void RefreshData(object[] args) {
        // Events without arguments are ignored and leave the panel as it is.
        if (args == null || args.Length == 0) return;
        // The first argument is cast with "as", so whatever it holds becomes the data RefreshPanel
        // draws immediately after.
        CurArtifactData = args[0] as ArtifactData;
        RefreshPanel();
    }
    private void RefreshPanel() {
        // Any value other than attack, including awake, falls to the awakening draw.
        if (curHandleType == ArtifactModel.ArtifactHandleType.attack) {
            SetAttackShow();
        } else {
            SetAwakeShow();
        }
    }
    /// <summary>
    /// 觉醒按钮回调
    /// </summary>
    private void OnClickAwake(GameObject go) {
        // Clicking the tab already shown does nothing; curHandleType itself is switched inside
        // SetAwakeShow.
        if (curHandleType == ArtifactModel.ArtifactHandleType.awake) return;
        SetAwakeShow();
    }

    /// <summary>
    /// 攻击按钮回调
    /// </summary>
    private void OnClickAttack(GameObject go) {
        if (curHandleType == ArtifactModel.ArtifactHandleType.attack) return;
        SetAttackShow();
    }

    /// <summary>
    /// 铭牌信息更新
    /// </summary>
    public void UpdateRoleInfo(ArtifactData data, ArtifactModel.ArtifactHandleType type) {
        // Stores the artifact both on the shared model and locally but draws nothing; a draw
        // follows only from a tab click, the Start click or an ArtifactDataChange event.
        ArtifactModel.inst.ShowArtifactWidget = false;
        ArtifactModel.inst.CurArtifactData = data;
        CurArtifactData = data; 
    }

    private void SetArtifactInfo() {
        // Header background is chosen by awaken count: the sprite name is "stege_" followed by
        // whatever GameUtils returns for that count.
        stageBack.spriteName = "stege_" + GameUtils.GetArtifactStageSpriteName(CurArtifactData.awakenTimes);
        name.setText(CurArtifactData.baseData.name);
        // Level is shown against CurMaxLv, the cap for the current break stage, not against the
        // artifact's absolute maximum level.
        lv.setText(Lang.get("Artifact_Lv", CurArtifactData.level.ToString(), CurArtifactData.CurMaxLv.ToString()));
        
        awakeTimes.setText(Lang.get("Artifact_AwakeLv", CurArtifactData.awakenTimes.ToString()));
        // The header description always uses the enhancement form of the text, whichever tab is
        // open.
        Desc.setText(GetArtifactShowInfo(CurArtifactData.level, CurArtifactData.awakenTimes, ArtifactModel.ArtifactHandleType.attack));
        // Once the artifact has been awakened at least once the awakened icon replaces the base
        // icon.
        icon.load((CurArtifactData.awakenTimes > 0) ? CurArtifactData.baseData.awakenIcon : CurArtifactData.baseData.icon); 
    }

    /// <summary>
    /// num：强化等级，awake：觉醒次数
    /// </summary>
    private string GetArtifactShowInfo(int num, int awake, ArtifactModel.ArtifactHandleType type) {
        // Builds a target prefix from position then role type; "all" or an unknown value on either
        // axis adds nothing, so an artifact for all positions and all types gets an empty prefix.
        string roleType = "";
        switch (CurArtifactData.baseData.effectRolePosType) {
            case (int)Def.ArtifactPos.near:
                roleType = Lang.get("Artifact_Near");
                break;
            case (int)Def.ArtifactPos.middle:
                roleType = Lang.get("Artifact_Middle");
                break;
            case (int)Def.ArtifactPos.far:
                roleType = Lang.get("Artifact_Far");
                break;
            case (int)Def.ArtifactPos.all:
                roleType = "";
                break;
        }
        switch (CurArtifactData.baseData.effectRoleTypes) {
            case (int)Def.ArtifactType.physics:
                roleType += Lang.get("Artifact_Wu");
                break;
            case (int)Def.ArtifactType.magic:
                roleType += Lang.get("Artifact_Magic");
                break;
            case (int)Def.ArtifactType.all:
                roleType = roleType == null ? "" : roleType;
                break;
        }
        // Buff artifacts take their numbers from ArtifactBuffConfig via BuffId; other artifacts
        // read the levelEffects and awakeEffects rows of baseData, where column 1 holds the value
        // text.
        if (CurArtifactData.baseData.isBuff) {
            string desc = "";
            float awakeValue = 0;
            double awakePer = 0;
            ArtifactBuffConfig artifactBuffconfig = GameConfig.get<ArtifactBuffConfig>(CurArtifactData.baseData.BuffId);
            // Awakening text shows only the awaken bonus, with "0%" before the first awakening,
            // and is wrapped in the NGUI color tag [5F330D] ... [-].
            if (type == ArtifactModel.ArtifactHandleType.awake) {
                if (awake <= 0) {
                    desc = Lang.get("Artifact_AttackEffectUp", CurArtifactData.baseData.name, "0%");
                } else {
                    desc = Lang.get("Artifact_AttackEffectUp", CurArtifactData.baseData.name, artifactBuffconfig.GetAwakeDescValueByTimes(awake));
                }
                return "[5F330D]" + desc + "[-]";
            } else {
                // The level value is parsed as a percentage when it contains "%" (text before it
                // divided by 100) and otherwise as a flat number; level 0 contributes nothing.
                if (num > 0) {
                    string str = artifactBuffconfig.GetDescValueByLevel(num);
                    if (str.Contains("%")) {
                        awakePer = StringKit.toFloat(str.Split('%')[0]) / 100.0f;
                    } else {
                        awakeValue = StringKit.toFloat(str);
                    }
                }
                // A percentage awaken bonus scales whichever level value is positive, percent
                // first; a flat awaken bonus is added to the flat value. For example a level value
                // "50" with awaken "10%" gives 55, and with awaken "30" gives 80.
                if (awake > 0) {
                    string str = artifactBuffconfig.GetAwakeDescValueByTimes(awake);
                    if (str.Contains("%")) {
                        if (awakePer > 0) {
                            awakePer *= 1 + StringKit.toFloat(str.Split('%')[0]) / 100.0f;
                        } else if (awakeValue > 0) {
                            awakeValue *= 1 + StringKit.toFloat(str.Split('%')[0]) / 100.0f;
                        }
                    } else {
                        awakeValue += Utils.StrToFloat(str);
                    }
                }
                // A flat result wins over a percentage; the percentage is shown times 100 with
                // "%", and with no positive value the text shows zero.
                if (awakeValue > 0) {
                    desc = Lang.get("Artifact_BuffPropDesc", roleType, artifactBuffconfig.desc, awakeValue.ToString());
                } else if (awakePer > 0) {
                    desc = Lang.get("Artifact_BuffPropDesc", roleType, artifactBuffconfig.desc, (float)(awakePer * 100) + "%"); 
                } else {
                    desc = Lang.get("Artifact_BuffPropDesc", roleType, artifactBuffconfig.desc, type == ArtifactModel.ArtifactHandleType.awake ? "0%" : "0"); 
                }
                return desc;
            }
        } else {
            string desc = "";
            // Non-buff awakening text indexes awakeEffects by awake - 1, so a count of n reads row
            // n - 1 and the table needs a row for every reachable count.
            if (type == ArtifactModel.ArtifactHandleType.awake) {
                if (awake <= 0) {
                    desc = Lang.get("Artifact_AttackEffectUp", CurArtifactData.baseData.name, "0%");
                } else {
                    desc = Lang.get("Artifact_AttackEffectUp", CurArtifactData.baseData.name, CurArtifactData.baseData.awakeEffects[awake - 1][1]);
                }
                return "[5F330D]" + desc + "[-]";
            } else { 
                float awakeValue = 0;
                double awakePer = 0;    
                if (num > 0) {
                    // Level n reads levelEffects[n - 1], so the table needs a row for every level
                    // up to the one requested, including level + 1 for the next-level preview.
                    string str = CurArtifactData.baseData.levelEffects[num - 1][1];
                    if (str.Contains("%")) {
                        awakePer = StringKit.toFloat(str.Split('%')[0]) / 100.0f;
                    }else {
                        awakeValue = StringKit.toFloat(str);
                    }
                }
                if (awake > 0) {
                    string str = CurArtifactData.baseData.awakeEffects[awake - 1][1];
                    if (str.Contains("%")) {
                        if (awakePer > 0) {
                            awakePer *= 1 + StringKit.toFloat(str.Split('%')[0]) / 100.0f;
                        } else if (awakeValue > 0) {
                            awakeValue *= 1 + StringKit.toFloat(str.Split('%')[0]) / 100.0f;
                        }
                    } else {
                        awakeValue += Utils.StrToFloat(str);
                    }
                }
                if (awakeValue > 0) {
                    // The property name is always the language key in awakeEffects[0][0], even for
                    // level bonuses, so that row must exist for every non-buff artifact.
                    desc = Lang.get("Artifact_PropDesc", roleType, Lang.get(CurArtifactData.baseData.awakeEffects[0][0]), awakeValue.ToString());
                } else if (awakePer > 0) {
                    desc = Lang.get("Artifact_PropDesc", roleType, Lang.get(CurArtifactData.baseData.awakeEffects[0][0]), (float)(awakePer * 100) + "%");
                }else {
                    desc = Lang.get("Artifact_PropDesc", roleType, Lang.get(CurArtifactData.baseData.awakeEffects[0][0]), type == ArtifactModel.ArtifactHandleType.awake ? "0%" : "0");
                }
                return desc;
            }
        }
    }
    private void SetAwakeShow() {
        // The tab is recorded first so RefreshPanel and the tab guards see awakening even if a
        // later step throws.
        curHandleType = ArtifactModel.ArtifactHandleType.awake;
        SetArtifactInfo();
        // Clearing comes after the header and before every lower label, because ClearAllShow
        // blanks everything under CurRoot, NextRoot and HandleRoot, BtnName included.
        ClearAllShow();

        // The awakening is maxed once the count reaches awakeMaxTimes; the arrow, the next stage
        // text and the button all follow this flag.
        bool isMaxLv = CurArtifactData.awakenTimes >= CurArtifactData.baseData.awakeMaxTimes;

        awakeArrow.gameObject.SetActive(!isMaxLv);
        awakeCurStage.setText(Lang.get("Artifact_AwakeCur", CurArtifactData.awakenTimes.ToString()));
        awakeEffect.setText(GetArtifactShowInfo(CurArtifactData.level, CurArtifactData.awakenTimes, ArtifactModel.ArtifactHandleType.awake)); 

        awakeeMaxLv.gameObject.SetActive(isMaxLv);
        awakeeMaxLv.setText(Lang.get("artifact_awaken_max"));
        // At max the next stage and next effect are left empty, and awakeeMaxLv, just activated,
        // shows the max text instead.
        awakeNextStage.setText(isMaxLv ? string.Empty : Lang.get("Artifact_AwakeNext", (CurArtifactData.awakenTimes + 1).ToString()));
        awakeNextEffect.setText(isMaxLv ? string.Empty : GetArtifactShowInfo(CurArtifactData.level, CurArtifactData.awakenTimes + 1, ArtifactModel.ArtifactHandleType.awake)); 

        // Set after ClearAllShow, which would otherwise blank it.
        BtnName.text = Lang.get("Artifact_BtnName_awake");

        if (CurArtifactData.baseData.isBuff) {
            if (!isMaxLv) {
                ArtifactBuffConfig artifactBuffconfig = GameConfig.get<ArtifactBuffConfig>(CurArtifactData.baseData.BuffId); 
                // Buff artifacts show the bonus at the current count and at count + 1 through
                // ArtifactBuffConfig; the "+" value on awakeNext is tagged green [1F8B09].
                awakeFront.setText("[5F330D]" + Lang.get("Artifact_AttackEffect") + "+" + artifactBuffconfig.GetAwakeDescValueByTimes(CurArtifactData.awakenTimes) + "[-]");
                awakeNext.setText("[5F330D]" + Lang.get("Artifact_AttackEffect") + "[-][1F8B09]+" + artifactBuffconfig.GetAwakeDescValueByTimes(isMaxLv ? CurArtifactData.awakenTimes : CurArtifactData.awakenTimes + 1)); 
            }
        } else {
            if (!isMaxLv) {
                // Before any awakening there is no row to read, so "0%" is shown; otherwise row
                // awakenTimes - 1 holds the current bonus and row awakenTimes the next one. With 2
                // of 5 awakenings done, rows 1 and 2 are shown.
                if (CurArtifactData.awakenTimes <= 0) {
                    awakeFront.setText("[5F330D]" + Lang.get("Artifact_AttackEffect") + "+" + "0%" + "[-]");
                }else {
                    awakeFront.setText("[5F330D]" + Lang.get("Artifact_AttackEffect") + "+" + CurArtifactData.baseData.awakeEffects[CurArtifactData.awakenTimes - 1][1] + "[-]");
                }
                awakeNext.setText("[5F330D]" + Lang.get("Artifact_AttackEffect") + "[-][1F8B09]+" + CurArtifactData.baseData.awakeEffects[isMaxLv ? CurArtifactData.awakenTimes - 1 : CurArtifactData.awakenTimes][1]);
            }
        }


        // The cost list shows the next awakening's cost, or at max the cost of the last one, taken
        // from awakeCostIds at awakenTimes or awakenTimes - 1. With 2 done of 5, id 2 is used.
        ArtifactCostConfig awakeConfig = isMaxLv ? GameConfig.get<ArtifactCostConfig>(CurArtifactData.baseData.awakeCostIds[CurArtifactData.awakenTimes - 1]) : GameConfig.get<ArtifactCostConfig>(CurArtifactData.baseData.awakeCostIds[CurArtifactData.awakenTimes]);
        SetCostInfo(awakeConfig.costArr);
        // At max the button is disabled and drawn black, but its callback is still rebound so it
        // is ready when the data changes.
        Btn.enabled = !isMaxLv;
        Btn.GetComponent<UISprite>().color = isMaxLv ? Color.black : Color.white;
        Btn.defaultColor = isMaxLv ? Color.black : Color.white;
        BtnName.color = isMaxLv ? Color.white : Color.white;
        // Btn is shared by the tabs, so each draw rebinds it; the awakening checks themselves run
        // in AwakeArtifact.
        Btn.OnClickCallback = AwakeArtifact;
    }

    private void SetAttackShow() {
        curHandleType = ArtifactModel.ArtifactHandleType.attack;
        SetArtifactInfo();
        ClearAllShow();

        // Break mode applies when the level has reached the current stage cap while breaks remain;
        // then the button breaks instead of enhancing.
        bool isBreakMax = CurArtifactData.level >= CurArtifactData.CurMaxLv && CurArtifactData.breakTimes < CurArtifactData.baseData.breakMaxTimes;
        // Absolute max is a separate check against artifactMaxLv, not the stage cap CurMaxLv.
        bool isMaxLv = CurArtifactData.level >= CurArtifactData.baseData.artifactMaxLv;

        breakArrow.gameObject.SetActive(isBreakMax);
        attackCurrentLv.setText(Lang.get("Artifact_AttackLevel", CurArtifactData.level.ToString()));
        attackEffect.setText(GetArtifactShowInfo(CurArtifactData.level, CurArtifactData.awakenTimes, ArtifactModel.ArtifactHandleType.attack));

        // Break mode shows the cap before and after the break instead of a next-level preview.
        if (isBreakMax) {
            BtnName.text = Lang.get("Artifact_BtnName_break");
            breakMax.setText(Lang.get("Artifact_attackLevelMax"));
            if (isMaxLv) {
                breakfront.setText(Lang.get("Artifact_CurlevelMax", CurArtifactData.baseData.artifactMaxLv.ToString()));
                breakNext.setText(Lang.get("Artifact_CurlevelMax", CurArtifactData.baseData.artifactMaxLv.ToString()));
            } else {
                // breakNeedLevels[breakTimes] is shown as the current cap and the next entry as
                // the cap after the break.
                breakfront.setText(Lang.get("Artifact_CurlevelMax", CurArtifactData.baseData.breakNeedLevels[CurArtifactData.breakTimes].ToString()));
                // After the last break the cap becomes artifactMaxLv. With breakMaxTimes 3 and
                // breakTimes 2, 3 < 3 fails, so artifactMaxLv is shown.
                if(CurArtifactData.breakTimes + 1 < CurArtifactData.baseData.breakMaxTimes) {
                    breakNext.setText(Lang.get("Artifact_CurlevelMax", CurArtifactData.baseData.breakNeedLevels[CurArtifactData.breakTimes + 1].ToString()));
                }else {
                    breakNext.setText(Lang.get("Artifact_CurlevelMax", CurArtifactData.baseData.artifactMaxLv.ToString()));
                }
            }
            // Break cost is taken from breakCostIds at breakTimes, or at breakTimes - 1 when the
            // level is already at absolute max.
            ArtifactCostConfig breakConfig = isMaxLv ? GameConfig.get<ArtifactCostConfig>(CurArtifactData.baseData.breakCostIds[CurArtifactData.breakTimes - 1]) : GameConfig.get<ArtifactCostConfig>(CurArtifactData.baseData.breakCostIds[CurArtifactData.breakTimes]);
            SetCostInfo(breakConfig.costArr);
            Btn.enabled = !isMaxLv;
            Btn.GetComponent<UISprite>().color = isMaxLv ? Color.black : Color.white;
            Btn.defaultColor = isMaxLv ? Color.black : Color.white;
            BtnName.color = isMaxLv ? Color.white : Color.white;
            // Btn is rebound to break; the break-count guard is repeated in BreakArtifact.
            Btn.OnClickCallback = BreakArtifact;
        } else {
            BtnName.text = Lang.get("Artifact_BtnName_attack");

            // ClearAllShow blanked this label, so its text is rebuilt from the language key stored
            // on the label itself.
            attackCurDesc.setText(Lang.get(attackCurDesc.language));
            attackCurDesc.gameObject.SetActive(true);
            attackCurLevel.setText(Lang.get("Artifact_CurPassLevel", CurArtifactData.level.ToString(), CurArtifactData.CurMaxLv.ToString()));

            // At absolute max only the max notice is shown; otherwise the next level number and
            // its effect are previewed.
            if (isMaxLv) {
                attackMaxLv.gameObject.SetActive(true);
                attackMaxLv.setText(Lang.get("artifact_level_max"));
            } else {
                attackNextLv.setText(Lang.get("Artifact_AttackNextLevel", (CurArtifactData.level + 1).ToString()));
                // The preview reuses the effect builder with level + 1 and the current awaken
                // count, so awaken scaling is included.
                attackNextEffect.setText(GetArtifactShowInfo(CurArtifactData.level + 1, CurArtifactData.awakenTimes, ArtifactModel.ArtifactHandleType.attack));
            }
            Btn.enabled = !isMaxLv;
            Btn.GetComponent<UISprite>().color = isMaxLv ? Color.black : Color.white;
            Btn.defaultColor = isMaxLv ? Color.black : Color.white;
            BtnName.color = isMaxLv ? Color.white : Color.white;
            // Enhancing does not upgrade directly; AttackArtifact opens the description view,
            // which leads to the team fight.
            Btn.OnClickCallback = AttackArtifact;
        }
    }

    private void OpenArtifactDescView() {
        // The callback runs when the description view's continue action fires and moves on to team
        // selection for the same artifact.
        var desView = RootView.GetWidgets<ArtifactFightDescView>(ArtifactDescView, MTrans);
        desView.InitData(CurArtifactData, () => {
            OpenTeamView(CurArtifactData);
        });
    }

    public void OpenTeamView(ArtifactData data) {
        // Selects the fight for the next level from levelIds at index level; at max level it
        // reuses the last entry, artifactMaxLv - 1. At level 3, levelIds[3] is used.
        var config = data.level >= data.baseData.artifactMaxLv ? GameConfig.get<LevelConditionConfig>(data.baseData.levelIds[data.baseData.artifactMaxLv - 1]) : GameConfig.get<LevelConditionConfig>(data.baseData.levelIds[data.level]);
        LevelConfig _config = GameConfig.get<LevelConfig>(config.levelId);
        var helpers = config.aliveSids;
        var needRoles = config.needSids;
        var needRolesLength = needRoles.Length;
        // Every role in needSids must be owned; the first missing one produces a tip naming it and
        // stops before the chooser opens.
        for (int i = 0; i < needRolesLength; i++) {
            var role = BagModel.inst.GetRoleDataBySid(needRoles[i]);
            if (role == null) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_NeedRoleIsNull", GameConfig.get<RoleConfig>(needRoles[i]).name));
                return;
            }
        }
        // Team size is mustNum when positive, else maxNum, else 5. mustNum 0 and maxNum 3 give 3;
        // both 0 give 5.
        int chooseLength = (config.mustNum > 0) ? config.mustNum : ((config.maxNum <= 0) ? 5 : config.maxNum);
        ChooseRoleWigets chooseRole = RootView.GetWidgets<ChooseRoleWigets>(chooseRolefab, MTrans);
        chooseRole.transform.Find("Mask").GetComponent<FUITexture>().load(_config.modelResBg);
        List<string> _helperSidList = new List<string>();
        // Helper roles go into both lists: the chooser receives helpers followed by required
        // roles, while the helper list is kept to leave helpers out of the fight request.
        List<string> _needSidList = new List<string>();
        if (helpers != null) {
            for (int i = 0; i < helpers.Length; i++) {
                _helperSidList.Add(helpers[i]);
                _needSidList.Add(helpers[i]);
            }
        }
        if (needRoles != null) {
            for (int i = 0; i < needRoles.Length; i++) {
                _needSidList.Add(needRoles[i]);
            }
        }

        //lock click 
        chooseRole.lockClickCallback = (r) => {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_ChooseRoleError"));
        };

        // The callback receives the chooser's transform, whose back and attack buttons are rebound
        // here.
        chooseRole.InitNecessaryData(Def.SrcType.ARTIFACT_FIGHT, _needSidList.ToArray(), chooseLength, (trans) => {

            // Going back closes the chooser and reopens the description view, so its continue
            // action can open a fresh chooser.
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) => {
                chooseRole.CloseWiget(true);
                OpenArtifactDescView();
            };

            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (go) => {
                // isAttack is set in the fight reply of either path and is never reset
                // here, so once a fight starts, later presses on this widget do nothing.
                if (isAttack) return;
                // An empty selection only shows a tip; the condition check handles any other
                // invalid team.
                var dic = chooseRole.GetChooseRole();
                if (dic.Count > 0) {
                    // With true passed, the chooser checks whether the chosen team meets the
                    // fight's conditions; when it does not, nothing happens here.
                    if (chooseRole.CheckChooseRoleCondition(true)) {
                        // If the picked team is not yet complete, the player has to confirm before
                        // the fight is requested. That confirm path also sets isAttack.
                        if (chooseRole.CheckChooseOver()) {
                            StringBuilder sb = new StringBuilder();
                            foreach (var pair in chooseRole.GetChooseRole()) {
                                // Only chosen roles that are not helpers are sent, comma-joined
                                // with the trailing comma removed. Choosing A, B and helper H
                                // sends "A,B"; choosing only helpers sends "".
                                if (!_helperSidList.Contains(pair.Value.baseData.Sid)) {
                                    sb.Append(pair.Value.baseData.Sid + ",");
                                }
                            }
                            string helperSids = sb.Length == 0 ? "" : sb.ToString().Substring(0, sb.Length - 1);
                            // The reply carries the list forwarded to scene loading; the UI close
                            // events are registered to fire on loading, so the panel stays open
                            // until then.
                            GameNetBase.getNet<ArtifactNet>().OnFight(CurArtifactData.sid, helperSids, (erlList) => {
                                isAttack = true;
                                SceneLoadingModel.inst.OnSetLoadingCallBack(() => {
                                    GlobalEvent.dispatch(eEventName.UserTitleClose);
                                    GlobalEvent.dispatch(eEventName.ArtifactClose);
                                    GlobalEvent.dispatch(eEventName.MainUIClose);
                                });
                                SceneLoadingController.dispatch(eEventName.SceneLoading, _config, erlList);
                            });
                        } else {
                            // The confirm box repeats the same request-building steps; Cancel does
                            // nothing and leaves the chooser open.
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                                btns = Lang.get("cancelOrSureSpace"),
                                content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                                title = "",
                                callback = (type, args) => {
                                    if (type == MessageBoxType.OK) {
                                        StringBuilder sb = new StringBuilder();
                                        foreach (var pair in chooseRole.GetChooseRole()) {
                                            if (!_helperSidList.Contains(pair.Value.baseData.Sid)) {
                                                sb.Append(pair.Value.baseData.Sid + ",");
                                            }
                                        }
                                        string helperSids = sb.ToString().IsNullOrEmpty() ? "" : sb.ToString().Substring(0, sb.Length - 1);
                                        GameNetBase.getNet<ArtifactNet>().OnFight(CurArtifactData.sid, helperSids, (erlList) => {
                                            isAttack = true;
                                            SceneLoadingModel.inst.OnSetLoadingCallBack(() => {
                                                GlobalEvent.dispatch(eEventName.UserTitleClose);
                                                GlobalEvent.dispatch(eEventName.ArtifactClose);
                                                GlobalEvent.dispatch(eEventName.MainUIClose);
                                            });
                                            SceneLoadingController.dispatch(eEventName.SceneLoading, _config, erlList);
                                        });
                                    }
                                }
                            });
                        }
                    }
                } else {
                    // Tip shown when no role is chosen at all.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
                }
            };
            
        });
    }


    /// <summary>
    /// 突破按钮回调
    /// </summary>
    private void BreakArtifact(GameObject go) {
        var config = CurArtifactData.baseData;
        // Breaking is refused with a tip once all breaks are used; otherwise a confirm dialog does
        // the rest.
        if (CurArtifactData.breakTimes >= config.breakMaxTimes) {  
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_quality_max"));
            return;
        }
        var box = RootView.GetWidgets<ArtifactSureWidget>(ArtifactSureItem, MTrans);
        // The confirm dialog is given the enhancement handle type and reports back through
        // OpenSuccessView.
        box.UpdateData(CurArtifactData, ArtifactModel.ArtifactHandleType.attack, OpenSuccessView); 
    }

    /// <summary>
    /// 觉醒按钮回调
    /// </summary>
    private void AwakeArtifact(GameObject go) {
        var config = CurArtifactData.baseData;

        // Checks run in order: max awakening first, then the level required for the next
        // awakening.
        if (CurArtifactData.awakenTimes >= config.awakeMaxTimes) { 
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_awaken_max"));
            return;
        }
        // awakeNeedLevels is indexed by the current count. With 1 done and awakeNeedLevels[1] =
        // 20, level 15 shows a tip naming 20.
        if (CurArtifactData.level < config.awakeNeedLevels[CurArtifactData.awakenTimes]) { 
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_AwakeCondition", config.awakeNeedLevels[CurArtifactData.awakenTimes].ToString())); 
            return;
        }
        var box = RootView.GetWidgets<ArtifactSureWidget>(ArtifactSureItem, MTrans);
        box.UpdateData(CurArtifactData, ArtifactModel.ArtifactHandleType.awake, OpenSuccessView);
    }

    /// <summary>
    /// 攻击按钮回调
    /// </summary>
    private void AttackArtifact(GameObject go) {
        var config = CurArtifactData.baseData;
        // At absolute max the tip replaces the fight flow; otherwise enhancement goes through the
        // description view and a fight.
        if (CurArtifactData.level >= config.artifactMaxLv) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_level_max"));
            return;
        }
        OpenArtifactDescView();
    }

    /// <summary>
    /// 突破、觉醒界面
    /// </summary>
    private void OpenSuccessView(ArtifactModel.ArtifactHandleType type, ArtifactData data) { 
        // Unlike the other dialogs, this one is created through this widget's own GetWidgets
        // rather than RootView's, under the same parent.
        var successView = this.GetWidgets<ArtifactSuccessWidget>(ArtifactSuccessView, MTrans);
        successView.UpdateInfo(data, type);
    }

    private void SetCostInfo(string[][] costs) {
        // Earlier cost icons are removed before the new rows are added.
        Utils.clearChild(costGrid.transform);
        for (int i = 0; i < costs.Length; i++) {
            // Each row holds the resource type as an integer, the id, and the needed amount, in
            // that order.
            Def.GoodsResType resType = (Def.GoodsResType)(StringKit.toInt(costs[i][0]));
            string id = costs[i][1];
            int need = StringKit.toInt(costs[i][2]);
            // The template is cloned under the grid and activated, since a clone copies the
            // template's active state.
            GameObject item = NGUITools.AddChild(costGrid.gameObject, costItem.gameObject);
            item.SetActive(true);
            Transform icon = item.transform.Find("Icon");
            FUILabel num = Utils.FindObj<FUILabel>(item.transform, "Num");
            long value = 0;
            var _item = GetWidgets<CommonItem>(commonItemm, icon);
            switch (resType) {
                case Def.GoodsResType.item:
                    var itemCfg = Config.get<ItemConfig>(id);
                    _item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemCfg, 0, "", false) { C_IsClick = true, C_Scroll = true, C_ShowTips = true, C_Size = 0.7f }, (go) => {
                        // Items with at least one source listed make their icon open the get-way
                        // view instead.
                        if (itemCfg.GetOrginInfo().Count > 0) {
                            var no = go.GetComponentInChildren<FUIButton>();
                            no.OnClickCallback = (arg0) => {
                                GlobalEvent.dispatch(eEventName.GetWayViewShow, BagModel.inst.GetItemBySid(id), itemCfg, GetWayItemType.item, -1, false, false);
                            };
                        }
                    });
                    // Owned count comes from the bag and is 0 when the item isn't held; gold and
                    // RMB come from the user model.
                    var item1 = BagModel.inst.GetItemBySid(id);
                    value = item1 != null ? item1.count : 0;
                    break;
                case Def.GoodsResType.money:
                    _item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, 0, true, 1) { C_IsClick = true, C_Scroll = true, C_ShowTips = true, C_Size = 0.7f },
                        (go) => {
                            var coinItem = go.GetComponentInChildren<FUIButton>();
                            coinItem.OnClickCallback = (arg0) => {
                                GameUtils.ShowCoinGetPath(false);
                            };
                        });
                    value = UserInfoModel.inst.Gold;
                    break;
                case Def.GoodsResType.rmb:
                    _item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, 0, true, 1) { C_IsClick = true, C_Scroll = true, C_ShowTips = true, C_Size = 0.7f });
                    value = UserInfoModel.inst.RMB;
                    break;
            }
            // Shows owned over needed, for example "120/300"; other resource types get an icon
            // without setup and an owned count of 0.
            num.setText(value + "/" + need);
        }
        // The grid is repositioned once after all rows are added, so the new children are laid
        // out.
        costGrid.Reposition();
    }

    private void ClearAllShow() {
        // GetComponentsInChildren without includeInactive returns only active labels, so text on
        // hidden labels survives until they are shown and set again.
        FUILabel[] labels = CurRoot.GetComponentsInChildren<FUILabel>();
        for (int i = 0; i < labels.Length; i++) {
            labels[i].setText(string.Empty);
        }

        FUILabel[] labels1 = NextRoot.GetComponentsInChildren<FUILabel>();
        for (int i = 0; i < labels1.Length; i++) {
            labels1[i].setText(string.Empty);
        }

        FUILabel[] labels2 = HandleRoot.GetComponentsInChildren<FUILabel>();
        for (int i = 0; i < labels2.Length; i++) {
            labels2[i].setText(string.Empty);
        }


        // The scroll is reset and cost icons are removed, and every optional marker is hidden so
        // each draw method shows only its own.
        costscroll.ResetPosition();
        Utils.clearChild(costGrid.transform);
        awakeArrow.gameObject.SetActive(false);
        breakArrow.gameObject.SetActive(false);
        attackCurDesc.gameObject.SetActive(false);
        attackMaxLv.gameObject.SetActive(false);
        awakeeMaxLv.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set in either fight reply and never cleared, so once set it blocks every later fight request
    /// from this widget.
    /// </summary>
    bool isAttack = false;
}
