/*
 * Runs the Guard Athena entry flow. When the bag loads, it prepares the eligible roles. On the
 * entry event it either fetches guard info and then loads the battle scene, or, on a return from
 * battle, shows the view at once. The function-open flag is checked before anything is displayed;
 * while the feature is closed, only its tip text appears.
 */
using UnityEngine;

public class GuardAthenaController : BaseController
{
    AsyncCombiner.AsyncHandle handle;
    SyncUiEvent syncUiEvent;
    public GuardAthenaController()
        : base(typeof(GuardAthenaView))
    {
        // These handlers stay registered for the controller's lifetime. BagInitComplete triggers
        // role preparation and GuardAthenaIn starts entry.
        SetModel<GuardAthenaModel>();
        GlobalEvent.add(eEventName.GuardAthenaIn, OnGuardAthenaIn);
        GlobalEvent.add(eEventName.GuardAthenaClose, OnGuardAthenaClose);
        GlobalEvent.add(eEventName.InitData, OnInitData);
        GlobalEvent.add(eEventName.BagInitComplete, Init);
    }

    protected void OnGuardAthenaClose(params object[] args)
    {
        base.onClose(args);
    }

    void Init(params object[] args)
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuardianAthena))
        {
            InitGuardAthenaRoles();
        }
    }

    void OnInitData(params object[] args)
    {
        
    }

    /// <summary>
    /// Refills Hp only for roles at or above GUARD_ROLE_MIN_LV. The model then refers to the bag's
    /// own list object, so later Hp changes in the model act on the same RoleData entries the bag
    /// holds.
    /// </summary>
    public void InitGuardAthenaRoles()
    {
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            if (BagModel.inst.RoleDataList[i].Lv >= GuardAthenaModel.GUARD_ROLE_MIN_LV)
            {
                BagModel.inst.RoleDataList[i].Hp = BagModel.inst.RoleDataList[i].MaxHp;
            }
        }
        GuardAthenaModel.inst.GuardAthenaRoles = BagModel.inst.RoleDataList;
    }

    protected override void onPreShow(params object[] args)
    {
        FunOpenData funOpen = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);
        if (funOpen != null && !funOpen.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, funOpen.TipStr, Vector3.zero);
            return;
        }
        base.onPreShow(args);
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }

    void OnGuardAthenaIn(params object[] args)
    {
        Init();
        syncUiEvent = SyncUiEvent.Get(args);

        FunOpenData funOpen = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);
        if (funOpen != null && !funOpen.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, funOpen.TipStr, Vector3.zero);
            return;
        }
        // A GuardAthenaParam first argument means the battle scene is already loaded, so only the
        // main UI is closed and the view shown.
        if (args.Length!=0 && args[0] is GuardAthenaParam)
        {
            AgaginEnterGuardAthena(args);
        }else
        {
            getNet<GuardAthenaNet>().GetGuardInfo(EnterGuardAthena);
        }
    }

    void EnterGuardAthena()
    {
        // The scene-enter handler is added before loading begins so it is in place when the level
        // reports entry; OnEnterScene shows the view only for the GuardAthena scene type.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, OnEnterScene, true);
        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(GuardAthenaModel.LEVEL_ID));
    }

    void AgaginEnterGuardAthena(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.MainUIClose);
        onPreShow(args);
    }

    void OnEnterScene(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GuardAthena)
        {
            onPreShow(args);
        }
    }
}
