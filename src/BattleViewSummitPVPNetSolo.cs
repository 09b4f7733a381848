/*
 * Draws the overlay for a networked one-on-one PVP battle: title bars, HP bars and icon grids for
 * both sides, a start countdown and a give-up button. OnShow locks the UI, subscribes to scene and
 * global events, starts the countdown and fills titles and grids from the current scene. Every UI
 * array is indexed by side, and the fight start, whether from the event or from Update seeing a
 * nonzero server frame, unlocks the UI and stops the countdown. During play, dispose events gray
 * out icons, super-skill events fade the panel, and a reconnect event rebuilds icon state through
 * SyncUI.
 */
using System.Collections;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

public class BattleViewSummitPVPNetSolo : BaseViewWidgets
{
    FUILabel UI_Wait;
    /// <summary>
    /// Each of these arrays has two elements: element 0 is found under TitleLeft and element 1
    /// under TitleRight.
    /// </summary>
    FUITexture[] UI_Icon;
    FUILabel[] UI_Name;
    FUILabel[] UI_Lv;
    FUIProgress[] UI_Progress;
    UIGrid[] UI_Grid;
    /// <summary>
    /// AddPrepareBattle clones this template once per role and names each clone with the role's
    /// Sid, so later lookups by Sid can find and gray it.
    /// </summary>
    GameObject UI_PrepareBattleItem;

    FUIButton UI_GiveUp;
    UIPanel UI_Self;

    /// <summary>
    /// Set in OnShow; Update does nothing while it is still null.
    /// </summary>
    BattleScene mScene;

    protected override void Awake()
    {
        base.Awake();

        UI_Self = GetComponent<UIPanel>();

        UI_Wait = find<FUILabel>("WaitStart");

        UI_Icon = new FUITexture[] { 
            find<FUITexture>("TitleLeft/icon"), 
            find<FUITexture>("TitleRight/icon")
        };
        UI_Name = new FUILabel[] { 
            find<FUILabel>("TitleLeft/nameBg/name"), 
            find<FUILabel>("TitleRight/nameBg/name")
        };
        UI_Lv = new FUILabel[] { 
            find<FUILabel>("TitleLeft/lvBg/lv"), 
            find<FUILabel>("TitleRight/lvBg/lv")
        };
        UI_Progress = new FUIProgress[] { 
            find<FUIProgress>("TitleLeft/progress"), 
            find<FUIProgress>("TitleRight/progress")
        };
        UI_Grid = new UIGrid[] { 
            find<UIGrid>("TitleLeft/iconGrid"), 
            find<UIGrid>("TitleRight/iconGrid")
        };

        UI_PrepareBattleItem = find("iconItem");
        UI_GiveUp = find<FUIButton>("GiveUp");
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Locked under the key "BattleViewPVPNet"; OnBeginBattleFightStart releases the same key.
        BaseView.LockUI(this, true, "BattleViewPVPNet", 10f);

        // This must be set before InitData, which reads MyRoles and EnemyRoles from it, and before
        // the listeners that target it are added.
        mScene = BattleSceneManager.inst.Scene;
        AddEventListenerTarget(mScene, BattleDef.eEvent.DISPOSE, OnRoleDispose);
        AddEventListenerTarget(mScene, BattleDef.eEvent.ADD, OnRoleAdd);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwOnBeginBattleFightStart, OnBeginBattleFightStart);
        AddEventListenerTarget(mScene, BattleDef.eEvent.SUPER_SKILL_BEGIN, OnSuperSkillBegin);
        AddEventListenerTarget(mScene, BattleDef.eEvent.SUPER_SKILL_END, OnSuperSkillEnd);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.SummitPVPNetBattleReconnect, OnReconnect);

        ((BattleView)ParentView).InitThreeWorldRoleIcon();

        StartCoroutine(OnUpdateWaitTimeout());
        InitData();

        UI_GiveUp.OnClickCallback = OnClickGiveUp;

        // On a reconnect entry the battle is paused and GetBattleCmd is called with 0; SyncUI then
        // runs when the SummitPVPNetBattleReconnect event arrives.
        if (SummitPVPNetModel.Inst.IsReconnectEnter)
        {
            BattleSceneManager.inst.Pause(true, true);
            SummitPVPNet.Inst.GetBattleCmd(0);
        }

        
    }

    /// <summary>
    /// Restores the panel after a reconnect. It undoes any super-skill hiding, refills the bottom
    /// box from own-camp roles, and grays the grid icon of each slot whose first entry has no HP
    /// left.
    /// </summary>
    private void SyncUI()
    {
        ((BattleView)ParentView).SuperSkillHideUI(false);
        UI_Self.alpha = 1f;



        BattleScene scene = BattleSceneManager.inst.Scene;

        // SetBottomRoleIcon always writes BattleBoxItemList[0], so each call overwrites the last
        // one and the last non-summoned role enumerated is the one left shown.
        foreach( BattleRole item in scene.RolesDic[BattleSceneManager.inst.PVPNetMng.MineCamp].Values )
        {
            if (item is BattleSummonedRole)
                continue;

            SetBottomRoleIcon(item);
        }

        for (int i = 0; i < scene.MyRoles.Length; i++)
        {
            // Only the entry at [i][0][0] is checked, and an HP of zero or less counts as dead.
            // Grid 0 holds the own side and grid 1 the enemy side.
            if (scene.MyRoles[i][0][0][BattleRoleDef.eRoleProp.generalHpInitValue] <= 0)
            {
                Transform grid = UI_Grid[0].transform;
                GameObject ins = find(grid, scene.MyRoles[i][0][0].Sid);
                if (ins != null)
                {
                    find<FUITexture>( ins, "icon").SetGray();
                }            
            }
        }

        for (int i = 0; i < scene.EnemyRoles.Length; i++)
        {
            if (scene.EnemyRoles[i][0][0][BattleRoleDef.eRoleProp.generalHpInitValue] <= 0)
            {
                Transform grid = UI_Grid[1].transform;
                GameObject ins = find(grid, scene.EnemyRoles[i][0][0].Sid);
                if (ins != null)
                {
                    find<FUITexture>(ins, "icon").SetGray();
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Refreshes only when frameCount is a multiple of 10; at 60 fps that is six times a
        // second.
        if (mScene == null || Time.frameCount % 10 != 0)
            return;

        RefreshHpProg(UI_Progress[0], mScene.MyRoles);
        RefreshHpProg(UI_Progress[1], mScene.EnemyRoles);

        // This starts the fight whether or not TwOnBeginBattleFightStart has arrived. Once the
        // wait label is hidden, the check stops firing.
        if (BattleSceneManager.inst.PVPNetMng.ServerFrame != 0 && UI_Wait.gameObject.activeSelf)
        {
            // 战斗开始
            OnBeginBattleFightStart(null);
            
        }
    }

    /// <summary>
    /// Counts from 10 down to 0 inclusive, giving 11 texts one second apart, so the label hides
    /// after about 11 seconds unless OnBeginBattleFightStart stops the coroutine first.
    /// </summary>
    IEnumerator OnUpdateWaitTimeout()
    {
        UI_Wait.gameObject.SetActive(true);
        for (int i = 10; i >= 0; i--)
        {
            UI_Wait.setText(Lang.get("galaxyRTPVP_wait_start_fight", i));
            yield return new WaitForSeconds(1f);
        }
        UI_Wait.gameObject.SetActive(false);
    }

    void OnReconnect(object[] args)
    {
        SyncUI();
    }

    /// <summary>
    /// The args are never read, which is why Update can pass null. StopAllCoroutines stops every
    /// coroutine on this component, including the countdown.
    /// </summary>
    void OnBeginBattleFightStart(object[] args)
    {
        BaseView.LockUI(this, false, "BattleViewPVPNet", 0f);
        StopAllCoroutines();
        UI_Wait.gameObject.SetActive(false);
    }

    public void OnSuperSkillBegin(object[] args)
    {
        // The panel becomes nearly transparent during a super skill; OnSuperSkillEnd and SyncUI
        // set it back to 1.
        UI_Self.alpha = 0.01f;
    }
    public void OnSuperSkillEnd(object[] args)
    {
        UI_Self.alpha = 1f;
    }

    /// <summary>
    /// The own title goes to index MineCamp and the enemy title to the other index: MineCamp 0 puts
    /// the enemy at 1, and any other value puts it at 0. The grids, by contrast, always put own
    /// roles in 0 and enemies in 1.
    /// </summary>
    void InitData()
    {
        // 己方信息
        InitTitle(BattleSceneManager.inst.PVPNetMng.MineCamp,
                    GameUtils.GetUserIcon(UserInfoModel.inst.Style),
                    UserInfoModel.inst.Nickname,
                    HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList(),
                    UserInfoModel.inst.Lv);

        // 敌方信息
        InitTitle((BattleSceneManager.inst.PVPNetMng.MineCamp == 0) ? 1 : 0,
                    GameUtils.GetUserIcon(SummitPVPNetModel.Inst.TargetData.Style),
                    SummitPVPNetModel.Inst.TargetData.Name,
                    BattleSceneManager.inst.Scene.EnemyLikingValue[0],
                    SummitPVPNetModel.Inst.TargetData.Lv);

        ((BattleView)ParentView).UI_TimeLabel = find<FUILabel>("Time");

        AddPrepareBattle(UI_Grid[0], mScene.MyRoles);
        AddPrepareBattle(UI_Grid[1], mScene.EnemyRoles);
    }

    /// <summary>
    /// The bar starts full at 100; the next Update refresh replaces both its max and its value with
    /// real HP sums.
    /// </summary>
    void InitTitle(int index, string style, string name, int like, int lv)
    {
        UI_Icon[index].load(style);
        UI_Name[index].text = name;
        UI_Lv[index].text = lv.ToString();
        UI_Progress[index].SetValue(100d);
    }


    /// <summary>
    /// Fills the first bottom box item in three steps: the role's view looked up by Uid, then the
    /// role data, then its sub effect.
    /// </summary>
    private void SetBottomRoleIcon(BattleRole role)
    {
        BattleView pview = ((BattleView)ParentView);
        pview.BattleBoxItemList[0].OnInit(BattleSceneManager.inst.GetRoleViewByUid(role.Data.Uid));
        pview.BattleBoxItemList[0].InitInfo(role.Data);
        pview.BattleBoxItemList[0].SetSubEffect();
    }

    /// <summary>
    /// Adds one icon per role entry across all three array levels; for example, 2 slots with 1
    /// group of 3 roles each give 6 icons. Two roles with the same Sid get clones with the same
    /// name. The grid is repositioned once, after every icon is added.
    /// </summary>
    void AddPrepareBattle(UIGrid parent, BattleRoleData[][][] roles)
    {
        for (int i = 0; i < roles.Length; i++)
        {
            for (int j = 0; j < roles[i].Length; j++)
            {
                for (int k = 0; k < roles[i][j].Length; k++)
                {
                    GameObject ins = Utils.addChild(UI_PrepareBattleItem, parent.transform);
                    ins.SetActive(true);
                    RoleConfig config = GameConfig.get<RoleConfig>(roles[i][j][k].Sid);
                    find<FUITexture>(ins, "icon").load(config.icon);
                    ins.name = config.Sid;
                }
            }
        }
        parent.Reposition();
    }

    public void OnRoleAdd(object[] args)
    {
        BattleEventArgs arg = (BattleEventArgs)args[0];

        // Only heroes born in the own camp that are not summoned roles reach the bottom box.
        if (!(arg.Role.BirthCamp == BattleSceneManager.inst.PVPNetMng.MineCamp
            && arg.Role.Data.DB.RoleUnitType == BattleRoleDef.eRoleUnitType.Hero)
            || arg.Role is BattleSummonedRole)
        {
            return;
        }

        SetBottomRoleIcon(arg.Role);
    }
    public void OnRoleDispose(object[] args)
    {
        BattleEventArgs arg = (BattleEventArgs)args[0];
        Transform grid = UI_Grid[0].transform;
        // A BirthCamp of 1 picks grid 1; any other camp picks grid 0. When no icon matches the
        // Sid, nothing happens.
        if (arg.Role.BirthCamp == 1)
            grid = UI_Grid[1].transform;

        GameObject ins = find(grid, arg.Role.Data.Sid);
        if (ins != null)
        {
            find<FUITexture>(ins, "icon").SetGray();
        }
    }

    /// <summary>
    /// Sums current and max HP as long across every entry of every slot. For example, roles at
    /// 300/500 and 0/400 give a bar of 300/900. The max is set before the value.
    /// </summary>
    void RefreshHpProg(FUIProgress prog, BattleRoleData[][][] roles)
    {
        long currentHP = 0;
        long maxHP = 0;
        for (int i = 0; i < roles.Length; i++)
        {
            for (int j = 0; j < roles[i].Length; j++)
            {
                for (int k = 0; k < roles[i][j].Length; k++)
                {
                    currentHP += roles[i][j][k][BattleRoleDef.eRoleProp.generalHpInitValue];
                    maxHP += roles[i][j][k][BattleRoleDef.eRoleProp.generalHpInitMaxValue];
                }
            }
        }
        prog.SetMaxValue(maxHP);
        prog.SetValue(currentHP);
    }
    void OnClickGiveUp(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("GiveUpTips"),
            btns = Lang.get("cancelOrSureSpace"),
            maxDepth = true,
            callback = (int t, object[] args) =>
            {
                // Only the OK button sends the give-up; cancelling closes the box with no effect.
                if (t == MessageBoxType.OK)
                    SummitPVPNet.Inst.GiveUp();
            }
        });
    }

}
