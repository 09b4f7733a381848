/*
 * Drives the guild ("sociaty") screen. The constructor registers the view's show and close events,
 * creates the model, subscribes handlers to global events and starts the network listener for
 * server-pushed messages. Each handler takes positional arguments from a global event and passes
 * them to the matching SociatySystemNet request. Before showing, onPreShow checks whether the
 * feature is unlocked. For a synced show with function type 1 or 2, it first chains three data
 * fetches and only then lets the base show run and finishes the async handle.
 */
using System;
using BattleSystem;

public class SociatySystemController : BaseController
{
    public SociatySystemController() : base(typeof(SociatySystemView),
        eEventName.SociatySystemShow,eEventName.SociatySystemClose)
    {
        // The model is registered first because SociatySystemModel.s_instance resolves through
        // Facade to this controller's model, and later calls such as GetSkillAndActInfo read it.
        this.SetModel<SociatySystemModel>();
        InitEvent();
        getNet<SociatySystemNet>().OnRecieveGlobleMSG();
    }

    void InitEvent()
    {
        GlobalEvent.add(eEventName.SociatySystemApplyInfo, OnGetApplyInfo);
        GlobalEvent.add(eEventName.SociatySystemOperateAplly, OnOperateApply);
        GlobalEvent.add(eEventName.SociatySystemGetRecuitment, OnGetRecuitmentInfo);
        GlobalEvent.add(eEventName.SociatySystemChangeRecruitInfo, OnChangeRecruitInfo);
        GlobalEvent.add(eEventName.SociatySystemSetAddSkill, OnSetAddSkill);
        GlobalEvent.add(eEventName.SociatySystemBeQuit, SociatySystemBeQuit);

    }
    /// <summary>
    /// When the feature's open data exists and Flag is false, only a tip is shown and
    /// base.onPreShow is never called, so the view stays closed. Missing open data is treated as
    /// unlocked.
    /// </summary>
    protected override void onPreShow(params object[] args)
    {
        FunOpenData opendata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sociaty);
        if (opendata != null && !opendata.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, opendata.TipStr, UnityEngine.Vector3.zero);
        }
        else
        {
            var syncArgs = SyncUiEvent.Get(args);
            if (syncArgs != null && syncArgs.Args.Length > 0)
            {
                // The handle is taken before any async work so the combiner waits. Every branch
                // below calls Finish after base.onPreShow, including the delayed fetch path.
                AsyncCombiner.AsyncHandle handle = syncArgs.Combiner.CreateAsyncHandle();
                // Args[0] must be a boxed int, or the unboxing cast throws.
                int funType = (int)syncArgs.Args[0];
                if (funType == 1 || funType == 2)
                    GetSkillAndActInfo(delegate { base.onPreShow(args); handle.Finish(); });
                else
                {
                    base.onPreShow(args);
                    handle.Finish();
                }
            }
            else
                base.onPreShow(args);
        }
    }

    /// <summary>
    /// Runs three requests one after another, each started inside the previous one's callback: army
    /// skill for m_sociatyID, then shaka info, then boss info. The callback runs only after the
    /// last one returns, and a null callback is allowed.
    /// </summary>
    public void GetSkillAndActInfo(CallBack call)
    {
        GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, delegate
        {
            GameNetBase.getNet<SociatySystemNet>().GetShakaInfo(delegate
            {
                Facade.getModule<ArmyBossController>().GetBossInfo(delegate(bool b)
                {
                    if (call != null) call();
                }, true);
            });
        });
    }

    protected override void onShow(params object[] args)
    {
        
        base.onShow(args);
    }
    void SociatySystemBeQuit(params object[] _args)
    {
        // Does nothing while a battle scene is loaded.
        if (BattleSceneManager.inst.Scene != null)
            return;
        // Any open message box is closed first so the notice replaces it rather than stacking on
        // it.
        GlobalEvent.dispatch(eEventName.MessageBoxClose);
        GlobalEvent.dispatch( eEventName.MessageBoxShow, new MessageBoxInfo
        {           
            title = Lang.get("ScriptLang_377"),
            btns = Lang.get("sure"),
            callback = (types, args) =>
            {
                // Only button index 0 runs the teardown. It has a single button, so that is the
                // usual path.
                if (types == 0)
                {
                    GlobalEvent.dispatch(eEventName.GuildFightViewClose);
                    GlobalEvent.dispatch(eEventName.MainUIShow);
                    GlobalEvent.dispatch(eEventName.ArmyBossViewClose);
                    // The guild view and the store are closed only if the guild view currently
                    // exists.
                    if (GetView<SociatySystemView>() != null)
                    {
                        GlobalEvent.dispatch(eEventName.SociatySystemClose);
                        GlobalEvent.dispatch(eEventName.StoreNormalClose);
                    }
                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                }
            },
        });
    }

    /// <summary>
    /// Every handler below follows the same rule: too few arguments and it returns silently. Wrong
    /// types read with "as" become null, but the (int) casts throw.
    /// </summary>
    void OnGetApplyInfo(params object[] args)
    {
        if (args.Length < 2)
            return;
        string sociatyID = args[0] as string;
        CallBack call = args[1] as CallBack;
        this.getNet<SociatySystemNet>().OnGetApplyInfo(sociatyID, call);
    }

    void OnOperateApply(params object[] args)
    {
        if (args.Length < 4)
            return; 
        string type = args[0] as string;  
        string sociatyID = args[1] as string;
        int applyID = (int)args[2];
        CallBack<ErlArray> call = args[3] as CallBack<ErlArray>;
        this.getNet<SociatySystemNet>().OnOperateApply(type, sociatyID, applyID, call);
    }

    void OnGetRecuitmentInfo(params object[] args)
    {
        if (args.Length < 2)
            return;
        string sociatyID = args[0] as string;
        CallBack call = args[1] as CallBack;
        this.getNet<SociatySystemNet>().OnGetRecuitInfo(sociatyID, call);
    }
    void OnChangeRecruitInfo(params object[] args)
    {
        if (args.Length < 5)
            return;
        string id = args[0] as string;
        int type = (int)args[1];
        int lv = (int)args[2];
        string info = args[3] as string;
        CallBack<string> call = args[4] as CallBack<string>;
        this.getNet<SociatySystemNet>().OnChangeRecuitmentInfo(id, type, lv, info, call);
    }
    void OnSetAddSkill(params object[] args)
    {
        if (args.Length < 3)
            return;
        string uid = args[0] as string;
        int type = (int)args[1];
        CallBack<string> call = args[2] as CallBack<string>;
        getNet<SociatySystemNet>().OnSetAddSkill(uid, type, call);
    }
}

/// <summary>
/// Holds one applicant's data. The model copies it into a MemberInfo when the applicant is
/// accepted.
/// </summary>
public class SociatyApplyRoleData
{
    public string UID;
    public string Name;
    public int Exp;
    public int Lv;
    public int Icon;
    public long Time;
    public int vip;
}
/// <summary>
/// Holds one guild tech effect: its config row, the accumulated exp and whether it is open.
/// </summary>
public class SociatyEffectData
{
    public string id;
    public int exp;
    /// <summary>
    /// The getter ignores _lv and always works out the level from exp through GetTechLv. The setter
    /// writes only _lv, so assigning lv does not change what lv reads.
    /// </summary>
    public int lv { get { return SociatySystemModel.s_instance.GetTechLv(id, exp); } set { _lv = value; } } //等级不显式保存，通过加载表数据和经验值取出来
    public int _lv = 0;
    public bool isOpen = false;
    public TechEffectConfig _baseConfig;
    public SociatyEffectData(TechEffectConfig config)
    {
        _baseConfig = config;
    }
}
