/*
 * Drives one hero portrait slot in the battle HUD. It shows HP, the tap skill's cooldown, the
 * awakening-energy fill, the star count and the stage frame of the bound BattleRoleView, and it
 * turns a tap or an upward drag on the portrait into a skill command. OnInit binds the role view
 * and InitInfo fills in the static look from data looked up per scene type. Update then polls the
 * live role each frame to refresh the bars and raise cooldown-ready and energy-full events. Scene
 * events for death, relive and substitution gray out or rebind the slot. Low-level players get
 * blinking guide hints, and BattleView.CurrentRole decides which slot may show its hint.
 */
using System.Collections.Generic;
using UnityEngine;

using static Def;
using System.Collections.Generic;
using System;
using BattleSystem;
using Lorbebex;

public class BattleBoxItem : BaseView
{
    private Transform mTransform;
    //当前英雄怪物血量提示
    public UISprite UI_Hp;
    /// <summary>
    /// Every place in this class that writes UI_Hp.fillAmount also gives this sprite the same fill.
    /// </summary>
    public UISprite m_hpRed;

    //大招冷却
    public UISprite UI_CDMask;

    //头像
    public FUITexture UI_Icon;

    //大招冷却完成特效
    GameObject m_skillEffect;

    //大招能力强度提示
    public UISprite UI_Xp;

    //大招能量满时特效
    public GameObject UI_XpEffect;

    //星级Widget
    public GameObject m_starRange;

    //外框颜色
    public UISprite UI_inside;
    public UISprite UI_outside;
    /// <summary>
    /// Stage-plus marker; InitInfo passes it to GameUtils.SetPieceStageShow together with the
    /// values derived from the stage.
    /// </summary>
    private Transform mStagePlus;

    //记录自动释放技能
    protected int mNextSkill = 0;

    //保存按下时的鼠标坐标
    protected Vector3 mPressMousePos;

    //星级
    protected UIGrid m_uiGrid;
    /// <summary>
    /// Hidden template; InitInfo clones it once per star into m_uiGrid.
    /// </summary>
    protected GameObject m_starPrefab;

    protected bool isShowed = false;

    //如果死亡不响应点击
    protected bool m_isDead = false;
    /// <summary>
    /// Assigned only through OnInit. While it is null, Update keeps the slot in its dead look and
    /// both skill inputs return at once.
    /// </summary>
    public BattleRoleView m_RoleView { get; private set; }
    //由于伙伴碰撞检测
    protected BoxCollider m_headBoxCollider;
    /// <summary>
    /// Uid of the bound role. Death, relive and substitution events are matched against it, and
    /// other slots read it in RoleReliveReplaceItem.
    /// </summary>
    protected string m_uid;
    /// <summary>
    /// Compared with BattleView.CurrentRole.Sid to decide whether this slot owns the guide hint now
    /// being cleared.
    /// </summary>
    public string m_sid;
    /// <summary>
    /// When true, the drag-release awakening skill is refused and the energy-full event and effect
    /// are suppressed. It is set from outside through SetIsFexNotUseSuper.
    /// </summary>
    private bool mIsFexNotUseSuper = false;
    /// <summary>
    /// Recomputed by CheckEmFubenNotUseSuperSkill on each InitInfo call and used in the same places
    /// as mIsFexNotUseSuper.
    /// </summary>
    private bool mNotUseTreatmentSuperSkill = false;

    /// <summary>
    /// Parent for the substitution effect loaded by SetSubEffect.
    /// </summary>
    private GameObject mSubRoot;
    private GameObject mSubItem;
    /// <summary>
    /// Tap feedback object, shown for two seconds by PlayClickEffect.
    /// </summary>
    private GameObject BattleUI_Click;
    /// <summary>
    /// Loaded cooldown-ready guide hint, or null when none exists. ClearGuideUiEffect destroys it
    /// and nulls it.
    /// </summary>
    public GameObject UI_killSkillEffect;
    /// <summary>
    /// Loaded awakening-ready guide hint, with the same null and clear rules as UI_killSkillEffect.
    /// </summary>
    public GameObject UI_SuperSkillEffect;


    /// <summary>
    /// Resolves every widget by a fixed child path under "Content". If a child is renamed, Find
    /// returns null and the chained .gameObject or GetComponent call throws while the prefab wakes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;

        BattleUI_Click = mTransform.Find( "Content/BattleUI_Click" ).gameObject;
        BattleUI_Click.SetActive( false );

        UI_Hp = mTransform.Find( "Content/Hp" ).GetComponent<UISprite>();
        m_hpRed = mTransform.Find( "Content/Hp_red" ).GetComponent<UISprite>();
        UI_CDMask = mTransform.Find( "Content/CDMask" ).GetComponent<UISprite>();
        m_skillEffect = mTransform.Find( "Content/killEffect" ).gameObject;
        UI_Icon = mTransform.Find( "Content/Icon" ).GetComponent<FUITexture>();
        mSubRoot = mTransform.Find( "Content/subRoot" ).gameObject;
        mSubItem = mTransform.Find( "Content/subPrefab" ).gameObject;
        UI_Xp = mTransform.Find( "Content/power" ).GetComponent<UISprite>();
        m_starRange = mTransform.Find( "Content/starRange" ).gameObject;
        UI_XpEffect = mTransform.Find( "Content/superEffect" ).gameObject;

        UI_inside = mTransform.Find( "Content/frame/inside" ).GetComponent<UISprite>();
        UI_outside = mTransform.Find( "Content/frame/outside" ).GetComponent<UISprite>();

        mStagePlus = mTransform.Find( "Content/frame/StagePlus" );

        m_uiGrid = mTransform.Find( "Content/starBack/starGrid" ).GetComponent<UIGrid>();
        m_starPrefab = mTransform.Find( "Content/starPrefab" ).gameObject;
        // The template stays inactive, so only the clones that InitInfo activates appear in the
        // grid.
        m_starPrefab.SetActive( false );
        m_headBoxCollider = gameObject.GetComponent<BoxCollider>();

        UI_XpEffect.SetActive( false );
    }


    /// <summary>
    /// Update calls this on the first frame the tap skill's cooldown reaches zero. It returns early
    /// when BattleView is missing, and it treats the battle as auto-fighting when the auto button
    /// is active and shows the "autoFight_true" sprite.
    /// </summary>
    void CDRecover()
    {
        BattleView battleView = BaseView.getView<BattleView>();

        if( null == battleView )
        {
            return;
        }

        //当前是自动战斗
        if( battleView.m_autoButton.gameObject.activeSelf && battleView.m_autoButton.GetComponent<UISprite>().spriteName.Equals( "autoFight_true" ) )
        {
            // During auto-fight the cooldown hint is removed instead of shown.
            ClearGuideUiEffect( true , false );
            return;
        }

        //如果是新手关卡，不用特效引导
        if( BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GUIDE && null == UI_killSkillEffect && UserInfoModel.inst.Lv < 5)
        {
            // The hint is loaded only outside guide levels, when no hint is loaded yet and the
            // player level is below 5. It loads asynchronously and is parented under the GuideTips
            // child, whose UIPanel alpha RunEffect blinks.
            Loader.getUIEffect( "Novice_Guide/Novice_Guide", ( ( DynamicGameObject effect ) =>
            {
                GameObject dg = effect.gameObject;
                      dg.name = "killSkill";

                UI_killSkillEffect = dg;

                //如果其他英雄正在提示机制
                if( BaseView.getView<BattleView>().CurrentRole != null )
                {
                    // Another slot already holds CurrentRole, so this hint stays loaded but
                    // hidden.
                    dg.SetActive( false );
                }
                else
                {
                    // This slot's awakening hint is already visible, so the cooldown hint hides
                    // itself and gives way.
                    if( null != UI_SuperSkillEffect && UI_SuperSkillEffect.activeSelf )
                    {
                        UI_killSkillEffect.SetActive( false );
                        return;
                    }
                    // Claiming CurrentRole makes hints that other slots load afterwards start
                    // hidden. ClearGuideUiEffect releases the claim.
                    BaseView.getView<BattleView>().CurrentRole = m_RoleView.RoleDB;
                    RunEffect();
                }
            } ) ).transform.SetParent( transform.Find( "GuideTips" ) , false );
        }
    }

    /// <summary>
    /// Update calls this once when awakening energy becomes full. It follows the same level and
    /// scene gates as CDRecover, but passes the GuideTips parent directly to the loader.
    /// </summary>
    void XPMax()
    {
        if( BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GUIDE && null == UI_SuperSkillEffect && UserInfoModel.inst.Lv < 5)
        {
            Loader.getUIEffect( "Novice_Guide_juexing/Novice_Guide_juexing" , transform.Find( "GuideTips" ) , ( ( DynamicGameObject dg ) =>
            {
                GameObject ga = dg.gameObject;
                      ga.name = "superSkill";
                UI_SuperSkillEffect = ga;

                //如果当前机制正在激活
                if( BaseView.getView<BattleView>().CurrentRole != null )
                {
                    ga.SetActive( false );
                    return;
                }
                // The claim is made before checking the cooldown hint. If that hint is visible, it
                // is hidden and this callback returns without scheduling another blink cycle.
                BaseView.getView<BattleView>().CurrentRole = m_RoleView.RoleDB;

                //如果UI_killSkillEffect正在激活状态，则不执行
                if( null != UI_killSkillEffect && UI_killSkillEffect.activeSelf )
                {
                    UI_killSkillEffect.SetActive( false );
                    return;
                }

                RunEffect();

            } ) );
        }
    }

    /// <summary>
    /// With over set, both hints are destroyed regardless of state, as OnDestroy needs. Otherwise
    /// each flagged hint is destroyed. A visible one also stops its blink, and if this slot's sid
    /// holds CurrentRole, the claim is released and BattleView is asked to play the next guide tip.
    /// </summary>
    protected void ClearGuideUiEffect( bool killSkill , bool superSkill , bool over = false )
    {
        if( over )
        {
            StopRunEffect();
            UnityEngine.Object.Destroy( UI_killSkillEffect );
            UnityEngine.Object.Destroy( UI_SuperSkillEffect );
            UI_killSkillEffect = null;
            UI_SuperSkillEffect = null;
        }
        else
        {
            if( null != UI_killSkillEffect && killSkill )
            {
                if( UI_killSkillEffect.activeSelf )
                {
                    StopRunEffect();
                    UnityEngine.Object.Destroy( UI_killSkillEffect );
                    UI_killSkillEffect = null;

                    if( BaseView.getView<BattleView>().CurrentRole != null && BaseView.getView<BattleView>().CurrentRole.Sid.Equals( m_sid ) )
                    {
                        BaseView.getView<BattleView>().CurrentRole = null;
                        BaseView.getView<BattleView>().PlaySkillGuideTips();
                    }
                }
                else
                {
                    UnityEngine.Object.Destroy( UI_killSkillEffect );
                    UI_killSkillEffect = null;
                }
            }


            if( null != UI_SuperSkillEffect && superSkill )
            {
                if( UI_SuperSkillEffect.activeSelf )
                {
                    StopRunEffect();
                    UnityEngine.Object.Destroy( UI_SuperSkillEffect );
                    UI_SuperSkillEffect = null;

                    if( BaseView.getView<BattleView>().CurrentRole != null && BaseView.getView<BattleView>().CurrentRole.Sid.Equals( m_sid ) )
                    {
                        BaseView.getView<BattleView>().CurrentRole = null;
                        BaseView.getView<BattleView>().PlaySkillGuideTips();
                    }

                }
                else
                {
                    UnityEngine.Object.Destroy( UI_SuperSkillEffect );
                    UI_SuperSkillEffect = null;
                }
            }
        }
    }

    //开始播放特效
    public void RunEffect()
    {
        // The hint panel is hidden after runTime seconds and shown again after twice that. For
        // example, with the cooldown hint visible it hides at 3 s and reappears at 6 s; otherwise
        // the times are 3.6 s and 7.2 s. Each call schedules one cycle.
        float runTime = null != UI_killSkillEffect && UI_killSkillEffect.activeSelf ? 3 : 3.6f;
        SetTimeout.add( runTime , GuideTipsHide , false , true );
        SetTimeout.add( runTime * 2 , GuideTipsShow , false , true );
    }

    //停止播放特效
    public void StopRunEffect()
    {
        // Alpha is restored first, so a hint cancelled during its hidden phase does not leave the
        // GuideTips panel invisible. The pending timers are removed afterwards.
        GuideTipsShow();
        if( SetTimeout.contains( GuideTipsHide ) ) SetTimeout.remove( GuideTipsHide , false );
        if( SetTimeout.contains( GuideTipsShow ) ) SetTimeout.remove( GuideTipsShow , false );
    }

    public void GuideTipsHide()
    {
        // The GuideTips child must carry a UIPanel, because the alpha is written without a null
        // check.
        UIPanel panel = find<UIPanel>( transform , "GuideTips" );
        panel.alpha = 0.0f;
    }

    public void GuideTipsShow()
    {
        UIPanel panel = find<UIPanel>( transform , "GuideTips" );
        panel.alpha = 1.0f;
    }

    protected override void Start()
    {
        base.Start();

        // Unity's overloaded bool test stops here if this component has already been destroyed.
        if( !this )
            return;
        // The slot is filled only if OnInit ran before Start. Otherwise InitInfo must be called
        // later by whoever binds the role.
        if( m_RoleView != null ) InitInfo( m_RoleView.BattleRole.Data );

        UIEventListener.Get( gameObject ).onPress = onPresse;
        UIEventListener.Get( gameObject ).onClick = onClick;
        UIEventListener.Get( gameObject ).onDragEnd = onDragEnd;

        // The handlers are registered on the scene object, so every slot receives every death,
        // relive and substitution and filters by uid itself.
        AddEventListenerTarget(
            BattleSceneManager.inst.Scene ,
            BattleDef.eEvent.ROLE_DEAD ,
            onRoleDeath ,
            false ,
            false
            );

        AddEventListenerTarget(
            BattleSceneManager.inst.Scene ,
            BattleDef.eEvent.RELIVE ,
            onRoleRelive ,
            false ,
            false
            );

        AddEventListenerTarget(
              BattleSceneManager.inst.Scene ,
              BattleDef.eEvent.SUBSTITUTE_ROLE ,
              onSubstituteRole ,
              false ,
              false
              );
    }

    /// <summary>
    /// 初始化英雄样式
    /// </summary>
    /// <param name="heroData"></param>
    public void InitInfo( BattleRoleData heroData )
    {
        // Fills HP, portrait, stage frame and stars from heroData, then resets the slot to alive
        // and re-marks it dead if no role view is bound or the bound role is already dead.
        isShowed = true;
        if( heroData != null )
        {
            m_uid = heroData.Uid;
            m_sid = heroData.Sid;
            float maxHp = heroData[BattleRoleDef.eRoleProp.HP_MAX];
            float hp = heroData[BattleRoleDef.eRoleProp.HP];
            // The fraction drives both bars; for example, 750 of 1000 HP gives 0.75.
            float percent = hp / maxHp;
            UI_Hp.fillAmount = percent;
            m_hpRed.fillAmount = percent;
            string sid = GameConfig.get<RoleConfig>( heroData.Sid ).icon;
            RoleConfig roleConfig = GameConfig.get<RoleConfig>( heroData.Sid );
            // The portrait path comes from RoleSkinModel. The texture loads asynchronously and is
            // sized pixel-perfect only once it arrives.
            UI_Icon.load( RoleSkinModel.inst.GetRoleHeadPath( roleConfig ) , () =>
            {
                UI_Icon.MakePixelPerfect();
            } );
            CheckEmFubenNotUseSuperSkill( heroData );

            // Star and stage stay 0 when no branch below finds a source for this role.
            int star = 0;
            int stage = 0;

            // In GodTrial, every member's hero list is scanned for the sid and the last match
            // wins. If none matches, the config's original star and stage are used.
            if( BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GodTrial )
            {
                bool isExit = false;
                for( int i = 0; i < GodTrialModel.inst.mCurFbData.mTeam.mMembers.Count; i++ )
                {
                    for( int j = 0; j<GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros.Count; j++)
                    {
                        if ( heroData.Sid.Equals( GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros[j].mID ) )
                        {
                            star = GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros[j].mStar;
                            stage = GodTrialModel.inst.mCurFbData.mTeam.mMembers[i].mHeros[j].mRank;
                            isExit = true;
                        }
                    }
                }

                if ( !isExit )
                {
                    RoleConfig htmlRoleConfig = Config.getConfig<RoleConfig>()[heroData.Sid] as RoleConfig;
                    if ( htmlRoleConfig != null )
                    {
                        star = htmlRoleConfig.originalStar;
                        stage = htmlRoleConfig.originalStage;
                    }
                }
            }
            else if( BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVP )
            {
                // In PVP, the arena's own-role list is searched by sid, with no fallback, so an
                // unmatched role shows 0 stars.
                if( ArenaModel.Inst.currentFightRole != null && ArenaModel.Inst.currentFightRole.myRoleInfos != null )
                {
                    List<ArenaOpponentRoleInfo> Infos = ArenaModel.Inst.currentFightRole.myRoleInfos;

                    for( int i = 0; i < Infos.Count; i++ )
                    {
                        if( Infos[i].roleSid == heroData.Sid )
                        {
                            stage = Infos[i].stage;
                            star = Infos[i].star;
                        }
                    }
                }
            }
            else if( BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ServerWar)
            {
                ServerWarModel inst = ServerWarModel.inst;
                List<ServerWarHeroData> Infos = null;
                // When replaying a ServerWar log, a log state of "1" selects the own hero list and
                // any other value selects the enemy list. Live battles always use the own list.
                if (BattleBackModel.inst.IsLogBattle && inst.CurrentLog!=null)
                {
                    Infos = inst.CurrentLog.state.Equals("1") ? inst.FightMyHerosList : inst.FightEnemyHerosList;
                }
                else
                {
                    Infos = inst.FightMyHerosList;
                }

                if (Infos !=null)
                {
                    for (int i = 0; i < Infos.Count; i++)
                    {
                        if (Infos[i].HeroSid == heroData.Sid)
                        {
                            stage = Infos[i].stage;
                            star = Infos[i].star;
                        }
                    }
                }
            }
            else
            {       
                // A role data with both Star and Stage at 0 carries no display values, so they are
                // taken from the bag copy, then the role config, and finally the fixed pair of
                // stage 14 and star 5.
                if (heroData.Star == 0 && heroData.Stage == 0)
                {
                    RoleData roleData = BagModel.inst.GetRoleDataBySid( heroData.Sid );

                    if( roleData == null )
                    {
                        RoleConfig htmlRoleConfig = Config.get<RoleConfig>( heroData.Sid );

                        if( htmlRoleConfig != null )
                        {
                            star = htmlRoleConfig.originalStar;
                            stage = htmlRoleConfig.originalStage;
                        }
                        else
                        {
                            stage = 14;
                            star = 5;
                        }
                    }
                    else
                    {
                        star = roleData.Star;
                        stage = roleData.Stage;
                    }
                }
                else
                {
                    star = heroData.Star;
                    stage = heroData.Stage;
                }
            }

            // Both frame sprites and the stage-plus marker are derived from the stage alone.
            UI_inside.spriteName = GameUtils.GetRoleStage2SpriteName( stage );
            UI_outside.spriteName = GameUtils.GetRoleStage3SpriteName( stage );
            GameUtils.SetPieceStageShow( mStagePlus , GameUtils.GetStagePlusByQuality( stage , false ) , GameUtils.GetStagePlusByQuality( stage , true ) , false );
            // Old stars are removed first, so rebinding a slot to another role does not pile up
            // stars.
            Utils.clearChild( this.m_uiGrid.transform );
            for( int i = 0; i < star; i++ )
            {
                GameObject starObj = NGUITools.AddChild( m_uiGrid.gameObject , m_starPrefab );

                starObj.SetActive( true );
                starObj.transform.localScale = Vector3.one * 0.55f;
            }
            // Asks the grid to lay out the new children.
            m_uiGrid.repositionNow = true;

            // A rebound slot starts alive again; the check below returns it to the dead look when
            // needed.
            m_isDead = false;
            UI_Icon.SetGray( false );
            m_headBoxCollider.enabled = true;
            if( m_RoleView == null || m_RoleView.BattleRole.IsDeath )
                setRoleDead();
        }
    }

    /// <summary>
    /// 角色复活
    /// </summary>
    /// <param name="args"></param>
    private void onRoleRelive( object[] args )
    {
        // The relive event carries a BattleEventArgs in args[0]. A slot that lost its role view
        // first looks it up again by its own uid and the reviving role's BirthCamp.
        BattleEventArgs battleEventArgs = args[0] as BattleEventArgs;

        if( m_RoleView == null || m_RoleView.BattleRole == null )
        {
            m_RoleView = BattleSceneManager.inst.GetRoleViewByUid( m_uid , battleEventArgs.Role.BirthCamp );
        }
        if( battleEventArgs.Role != null && battleEventArgs.Role.Data != null )
        {
            // This slot's own role revived, so the portrait is un-grayed and accepts input again.
            if( battleEventArgs.Role.Data.Uid.Equals( m_uid ) )
            {
                m_isDead = false;
                UI_Icon.SetGray( false );
                m_headBoxCollider.enabled = true;
            }
            else
            {
                // In ArenaMore, a dead slot may be taken over by a different revived role. Every
                // slot computes the same target uid, and only the slot owning that uid rebinds,
                // using camp -1 in the lookup.
                if ( m_isDead && BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ArenaMore )
                {
                    string deadUid = RoleReliveReplaceItem( battleEventArgs.Role );

                    if( string.IsNullOrEmpty( deadUid ) )
                    {
                        return;
                    }

                    if ( deadUid.Equals( m_uid ) )
                    {
                        BattleRoleView roleView = BattleSceneManager.inst.GetRoleViewByUid( battleEventArgs.Role.Data.Uid , -1 , true );
                        OnInit( roleView );
                        InitInfo( roleView.BattleRole.Data );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null when any slot already shows the revived uid, or when any bound slot has a
    /// BirthCamp different from the revived role's. Otherwise it returns the uid of the first dead
    /// slot in BattleView order. For example, with slots A dead and B alive, both in the revived
    /// role's camp, it returns A's uid.
    /// </summary>
    private string RoleReliveReplaceItem( BattleRole role )
    {
        BattleView battleView = BaseView.getView<BattleView>();

        if( null != battleView )
        {
            for( int i = 0; i < battleView.BattleBoxItemList.Count; i++ )
            {
                BattleBoxItem item = battleView.BattleBoxItemList[i];

                //相同UID
                if( item.m_uid.Equals( role.Data.Uid ) || item.m_RoleView != null && item.m_RoleView.BattleRole.BirthCamp != role.BirthCamp )
                {
                    return null;
                }
            }

            for( int i = 0; i < battleView.BattleBoxItemList.Count; i++ )
            {
                BattleBoxItem item = battleView.BattleBoxItemList[i];

                if( item.m_isDead  )
                {
                    return item.m_uid;
                }
            }
        }

        return null;
    }

    private void onSubstituteRole( object[] args )
    {
        // args[0] holds the incoming role's data and args[1] the role being replaced. Only the
        // slot showing the replaced uid rebinds to the newcomer and plays the substitution effect.
        BattleRoleData data = args[0] as BattleRoleData;
        BattleRole role = args[1] as BattleRole;


        if( role != null && role.Data.Uid == m_uid )
        {
            BattleRoleView roleView = BattleSceneManager.inst.GetRoleViewByUid( data.Uid , -1 , false );
            OnInit( roleView );
            InitInfo( roleView.BattleRole.Data );

            SetSubEffect();

        }
    }

    /// <summary>
    /// 有英雄死亡
    /// </summary>
    /// <param name="args"></param>
    private void onRoleDeath( object[] args )
    {
        // The event is ignored until a role view is bound, even if the uid matches.
        BattleEventArgs battleEventArgs = args[0] as BattleEventArgs;
        if( battleEventArgs.Role != null && battleEventArgs.Role.Data != null )
        {
            if( m_RoleView != null && battleEventArgs.Role.Data.Uid.Equals( m_uid ) )
            {
                setRoleDead();
            }
        }
    }



    /// <summary>
    /// 设置角色死亡
    /// </summary>
    private void setRoleDead()
    {
        // Both bars are zeroed and the collider is disabled, so taps and drags stop reaching the
        // handlers. Clearing both hints also releases this slot's CurrentRole claim.
        UI_Hp.fillAmount = 0;
        m_hpRed.fillAmount = UI_Hp.fillAmount;
        m_isDead = true;
        UI_Icon.SetGray( true );
        m_headBoxCollider.enabled = false;
        ClearGuideUiEffect( true , true );
        UI_CDMask.fillAmount = 1;
        UI_Xp.fillAmount = 0;
        m_skillEffect.SetActive( false );
        UI_XpEffect.SetActive( false );
    }


    /// <summary>
    /// Loads the substitution effect under mSubRoot with a reset local transform and destroys it
    /// three seconds later. The timeout checks that both this component and the effect still exist.
    /// </summary>
    public void SetSubEffect()
    {

        Loader.getUIEffect( "BattleUI_Tibu/BattleUI_Tibu" , mSubRoot.transform , ( ( DynamicGameObject effect ) =>
        {
            if( effect == null )
                return;
            Log.l(  "加载了特效。。。。。。。。。。。。。。。"  );
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.gameObject.SetActive( true );
            SetTimeout.add( 3f , () => { if( this != null && effect != null )UnityEngine.Object.Destroy( effect.gameObject ); } , true , true );

        } ) );
    }

    /// <summary>
    /// Destroys any hint effects and removes the death listener from the scene, if the scene still
    /// exists.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        ClearGuideUiEffect( false , false , true );

        if( BattleSceneManager.inst.Scene != null )
        {
            BattleSceneManager.inst.Scene.RemoveEvent( BattleDef.eEvent.ROLE_DEAD , onRoleDeath );
        }
    }

    /// <summary>
    /// Each frame, Update refreshes HP, cooldown and energy from the bound role. It detects the
    /// frame on which the cooldown or energy becomes ready and then raises a global event, plays a
    /// sound and starts the guide hint.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Without a role view the slot goes dead once; m_isDead keeps setRoleDead from running
        // every frame.
        if( m_RoleView == null )
        {
            if( !m_isDead )
                setRoleDead();
            return;
        }
        else if( m_isDead ) //如果已经死亡 英雄本身已经是死亡
        {
            // While dead, the cooldown mask stays full and both ready effects stay off until a
            // relive or rebind clears m_isDead.
            UI_CDMask.fillAmount = 1;
            UI_Xp.fillAmount = 0;
            m_skillEffect.SetActive( false );
            UI_XpEffect.SetActive( false );
            return;
        }
        // This catches deaths that happen without a ROLE_DEAD event reaching this slot.
        if( m_RoleView.BattleRole != null && m_RoleView.BattleRole.IsDeath )
            setRoleDead();
        // This uses the cooldown fill left from the previous frame. The ready check below
        // therefore fires only on the first frame the fill is 0, because the next frame turns this
        // effect on and blocks a repeat.
        m_skillEffect.SetActive( UI_CDMask.fillAmount == 0 );

        UI_XpEffect.SetActive( UI_Xp.fillAmount == 1 );
        if( m_RoleView.BattleRole != null )
        {
            float maxHp = m_RoleView.BattleRole.Data[BattleRoleDef.eRoleProp.HP_MAX];
            float hp = m_RoleView.BattleRole.Data[BattleRoleDef.eRoleProp.HP];
            float percent = hp / maxHp;
            Color color = UI_Hp.color;
            // HP also sets the bar's alpha, so at 25% HP the bar is drawn at alpha 0.25.
            color.a = percent;
            UI_Hp.fillAmount = percent;
            m_hpRed.fillAmount = UI_Hp.fillAmount;
            UI_Hp.color = color;
            // Skills[1] is the tap skill. Its remaining cooldown at the current scene time runs
            // from 1 just after use down to 0 when ready.
            BattleSkillSys.CDInfo info = m_RoleView.BattleRole.Skill.CDGetByPool( m_RoleView.BattleRole.Data.Skills[1].DB.id );
            float v = (float)info.GetRemainingPercentage( BattleSceneManager.inst.Scene.Time );
            UI_CDMask.fillAmount = v;


            // A nearly full mask means the tap skill has just been used, so the cooldown hint is
            // dropped.
            if(UI_CDMask.fillAmount >= 0.99f)
            {
                ClearGuideUiEffect( true , false ); 
            }

            if( 0 == UI_CDMask.fillAmount && !m_skillEffect.activeSelf )
            {
                GlobalEvent.dispatch(
                    eEventName.BattleCDRecover ,
                    m_RoleView ,
                    m_RoleView.BattleRole.Data.Skills[1]
                    );

                Audio.PlaySound("EffectUI/common_complete_CDrecover" , 0 , null);

                CDRecover();
            }

            //自动释放技能
            if( mNextSkill != 0 )
            {
                //释放大招
                if( mNextSkill == 1 )
                    onClick( null );
                //释放明机制技能
                else if( mNextSkill == 2 )
                {
                    // This fakes an upward drag: the stored press height is set float.MaxValue
                    // below the current mouse, so onDragEnd sees a rise of about float.MaxValue,
                    // far above its 100-pixel threshold.
                    mPressMousePos = Input.mousePosition - new Vector3( 0 , float.MaxValue );
                    onDragEnd( null );

                }
            }

            // Energy is XP over XP_MAX, so 50 of 100 gives 0.5 and the awakening becomes usable
            // only at exactly 1.
            UI_Xp.fillAmount = m_RoleView.BattleRole.Data[BattleRoleDef.eRoleProp.XP] / (float)m_RoleView.BattleRole.Data[BattleRoleDef.eRoleProp.XP_MAX];
            // As with the cooldown, the energy-full event fires only while the effect is still
            // off, so it runs once per fill. When the awakening is blocked, the effect turned on
            // earlier in this Update is switched off again.
            if( UI_Xp.fillAmount >= 1f && !UI_XpEffect.activeSelf && !mIsFexNotUseSuper && !mNotUseTreatmentSuperSkill)
            {
                GlobalEvent.dispatch(
                    eEventName.BattleXPMax ,
                    m_RoleView
                    );

                Audio.PlaySound("EffectUI/common_complete_superskill",0,null);

                XPMax();
            } else if(UI_Xp.fillAmount >= 1f && UI_XpEffect.activeSelf && (mIsFexNotUseSuper || mNotUseTreatmentSuperSkill))
            {
                UI_XpEffect.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Throttles network skill requests. Sending one sets this value 10 s into the future, which
    /// blocks further presses until the reply resets it to the reply time; after that, presses need
    /// a 0.2 s gap. For example, a request sent at t=5 stores 15, so a press at t=6 gives -9 and is
    /// refused; a reply at 5.3 stores 5.3, so a press at 5.6 gives 0.3 and passes.
    /// </summary>
    private float mLastActionSkillTime = 0.0f;
    private int mIndex = 0; 

    /// <summary>
    /// Returns true only for a PVE level that has not yet shown its boss entrance, has a show
    /// config with a boss sid, and whose configured wave equals the scene's CompanyIndex plus one.
    /// The drag skill is refused while this holds.
    /// </summary>
    private bool HaveBossShow()
    {
        string levelID =  BattleSceneManager.inst.LevelDB.id ;
        Def.eSceneType sceneType = BattleSceneManager.inst.LevelDB.type;

        //已经播放过 就不显示了
        if( BossShowView.LevelIDList.Contains( levelID ) ) return false;
        //用于是PVE 而且配置里说需要播放boss出场动画
        if( sceneType == Def.eSceneType.PVE && GameConfig.contains<BattleShowRoleConfig>( levelID ) )
        {
            BattleShowRoleConfig battleShowConfig = GameConfig.get<BattleShowRoleConfig>( levelID );
            if ( string.IsNullOrEmpty( battleShowConfig.bossSid ) ) return false;
            int compangIndex = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1;
            if( !battleShowConfig.waves.Equals( compangIndex ) )
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// The press position is stored whatever the press state is, and ignored during log replays.
    /// </summary>
    void onPresse( GameObject go , bool state )
    {
        if( BattleBackModel.inst.IsLogBattle )
            return;

        //保存按下时鼠标坐标
        mPressMousePos = Input.mousePosition;
    }

    /// <summary>
    /// 释放英雄超级技能
    /// </summary>
    /// <param name="go"></param>
    protected virtual void onDragEnd( GameObject go )
    {
       

        // The awakening skill (Skills[2]) is released only when every gate passes: a bound role, a
        // live battle with no defeated camp (-1), no block flags, no pending boss entrance, a role
        // on the floor with no skill limit, full energy, a non-auto scene, and an upward swipe.
        // Networked scenes send a request; other scenes run the command locally.
        if( m_RoleView == null )
        {
            return;
        }

        if ( BattleBackModel.inst.IsLogBattle )
            return;
        if ( mIsFexNotUseSuper )
            return;
        //如果此时治疗不能使用技能，则不能按下觉醒技（红蝎女）
        if ( mNotUseTreatmentSuperSkill )
            return;

        // -1 means no camp has lost yet, so any other value means the battle is over.
        if( -1 != BattleSceneManager.inst.Scene.GameOverDefeatCamp )
            return;

        if( HaveBossShow() )
        {
            return;
        }

        //如果角色不在作战，不能放技能
        if( !m_RoleView.BattleRole.IsInFloor || m_RoleView.BattleRole.LimitUseSkill >0 )
            return;

        if( UI_Xp.fillAmount != 1 || ( BattleSceneManager.inst.LevelDB.IsAutoFightScene ) )
            return;
        // The release must be at least 100 pixels above the recorded press; for example, a press
        // at y=200 released at y=350 rises 150 and passes.
        if( Input.mousePosition.y - mPressMousePos.y < 100.0f )
            return;

        
        // Only the awakening hint is cleared here; the cooldown hint is left alone.
        ClearGuideUiEffect( false , true );

        //天界情缘专用
        if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.GALAXY_RT_PVP )
        {

            // The networked branches share the throttle in mLastActionSkillTime and require at
            // least one living enemy that can be targeted.
            if( Time.time - mLastActionSkillTime > 0.2f )
            {
                //如果场景死的人是有阵营 则不能加
                if( m_RoleView.BattleRole.Scene.AllDeadCamp >= 0 )
                {
                    // A scene whose AllDeadCamp is 0 or more has a wiped-out camp, so no awakening
                    // is sent.
                    Log.l(  "当前无法使用觉醒技" );
                    return;
                }

                bool isCanUse = false; //能放技能
                var roleDicts = m_RoleView.BattleRole.Scene.RolesDic;
                // The opposing side is side 1 for a role born in camp 0 and side 0 for any other
                // camp.
                int side = m_RoleView.BattleRole.BirthCamp == 0 ? 1 : 0;

                foreach( var item in roleDicts[side].Values )
                {
                    //能否使用觉醒技状态
                    if( !item.IsDeath && !BattleUtils.HexState( (uint)item.Data[BattleRoleDef.eRoleProp.STATUS_TYPE] , 64u ) )
                    {
                        isCanUse = true; break;
                    }
                }

                //没有可使用角色
                if( !isCanUse )
                {
                    return;
                }

                // Locks further presses until the server reply resets the time.
                mLastActionSkillTime = Time.time + 10.0f;

                //天界情缘释放大招
                GameNetBase.getNet<GalaxyRTPVPNet>().ExecuteCmd(
                                        m_RoleView.BattleRole.Data.Uid ,
                                        BattleDef.eBattleCmdHead.ROLE ,
                                        BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                                        m_RoleView.BattleRole.Data.Skills[2].DB.id + ",1" , (ErlKVMessage erlMsg) =>
                                        {
                                            mLastActionSkillTime = Time.time;
                                        } );
            }
        }
        else if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.THREE_WORLD || m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.THREE_WORLD_END || m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.GUILD_ADV )
        {
            // This branch repeats the same throttle and target checks, then routes THREE_WORLD
            // through ThreeWorldNet and the other two scene types through SummitPVPNet.
            if( Time.time - mLastActionSkillTime > 0.2f )
            {
                //如果场景死的人是有阵营 则不能加
                if( m_RoleView.BattleRole.Scene.AllDeadCamp >= 0 )
                {
                    Log.l(  "当前无法使用觉醒技" );
                    return;
                }

                bool isCanUse = false; //能放技能
                var roleDicts = m_RoleView.BattleRole.Scene.RolesDic;
                int side = m_RoleView.BattleRole.BirthCamp == 0 ? 1 : 0;

                foreach( var item in roleDicts[side].Values )
                {
                    //能否使用觉醒技状态
                    if( !item.IsDeath && !BattleUtils.HexState( (uint)item.Data[BattleRoleDef.eRoleProp.STATUS_TYPE] , 64u ) )
                    {
                        isCanUse = true; break;
                    }
                }

                //没有可使用角色
                if( !isCanUse )
                {
                    return;
                }

                mLastActionSkillTime = Time.time + 10.0f;

                if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.THREE_WORLD )
                {
                    //三界战场释放大招
                    GameNetBase.getNet<ThreeWorldNet>().ExecuteCmd(
                                            m_RoleView.BattleRole.Data.Uid ,
                                            BattleDef.eBattleCmdHead.ROLE ,
                                            BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                                            m_RoleView.BattleRole.Data.Skills[2].DB.id + ",1" , ( ( ErlKVMessage erlMsg ) =>
                                            {
                                                mLastActionSkillTime = Time.time;
                                            } ) );
                }
                else if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.THREE_WORLD_END || m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.GUILD_ADV)
                {
                    //巅峰之战释放大招
                    SummitPVPNet.Inst.ExecuteCmd(
                                            m_RoleView.BattleRole.Data.Uid ,
                                            BattleDef.eBattleCmdHead.ROLE ,
                                            BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                                            m_RoleView.BattleRole.Data.Skills[2].DB.id + ",1" , ( ( ErlKVMessage erlMsg ) =>
                                            {
                                                mLastActionSkillTime = Time.time;
                                            } ) );

                }
            }
           
        }
        else
        {
            // Offline scenes execute the awakening directly as SKILL_EXECUTE with the ",1"
            // argument, while the tap path below sends SKILL_EXECUTE_REQ.
            BattleSceneManager.inst.Scene.ExecuteCmd( new BattleDef.BattleCmdDataItem()
            {
                Args = m_RoleView.BattleRole.Data.Skills[2].DB.id + ",1" ,
                RoleUid = m_RoleView.BattleRole.Data.Uid ,
                CmdHead = BattleDef.eBattleCmdHead.ROLE ,
                CmdBody = BattleDef.eBattleCmdBody.SKILL_EXECUTE
            } );
        }
    }

    /// <summary>
    /// 释放大招
    /// </summary>
    /// <param name="gameObj"></param>
    protected virtual void onClick( GameObject gameObj )
    {

        // The tap releases Skills[1] when a role is bound, the battle is live, it is not a replay,
        // the role is on the floor with LimitUseSkill not above 1, the scene is not auto-fight, no
        // non-passive skill is already readied and the cooldown has run out.
        if( m_RoleView == null )
        {
            return;
        }

        if( -1 != BattleSceneManager.inst.Scene.GameOverDefeatCamp )
            return;

        if( BattleBackModel.inst.IsLogBattle )
            return;

        //如果角色不在作战，不能放技能
        if( !m_RoleView.BattleRole.IsInFloor || m_RoleView.BattleRole.LimitUseSkill >1 )
            return;

        //如果是自动战斗
        if( BattleSceneManager.inst.LevelDB.IsAutoFightScene )
            return;


        // A readied active skill is still pending, so the tap is refused to avoid stacking another
        // on it.
        if( m_RoleView.BattleRole.Skill.CurrentReadySkillData != null &&
            m_RoleView.BattleRole.Skill.CurrentReadySkillData.DB.useType !=
            BattleSystem.eBattleSkillUseType.PASSIVE )
            return;
        BattleSkillSys.CDInfo info = m_RoleView.BattleRole.Skill.CDGetByPool( m_RoleView.BattleRole.Data.Skills[1].DB.id );
        float v = (float)info.GetRemainingPercentage( BattleSceneManager.inst.Scene.Time );
        // Any remaining cooldown fraction above 0 refuses the tap.
        if( v > 0 )
            return;

        // The cooldown hint is removed and the tap feedback is shown before the command is sent,
        // even if the throttle below then holds the network request back.
        ClearGuideUiEffect( true , false );
        PlayClickEffect();

        //天界情缘专用
        if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.GALAXY_RT_PVP )
        {
            // This uses the same throttle as the drag path; the tap request sends only the skill
            // id.
            if( Time.time - mLastActionSkillTime > 0.2f )
            {
                mLastActionSkillTime = Time.time + 10.0f;

                //天界情缘释放大招
                GameNetBase.getNet<GalaxyRTPVPNet>().ExecuteCmd(
                                        m_RoleView.BattleRole.Data.Uid ,
                                        BattleDef.eBattleCmdHead.ROLE ,
                                        BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                                        m_RoleView.BattleRole.Data.Skills[1].DB.id , ( ( ErlKVMessage erlMsg ) =>
                                        {
                                            mLastActionSkillTime = Time.time;
                                        } ) );
            }
            
        }
        else if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.THREE_WORLD)
        {
            if( Time.time - mLastActionSkillTime > 0.2f )
            {
                mLastActionSkillTime = Time.time + 10.0f;

                //三界战场释放大招
                GameNetBase.getNet<ThreeWorldNet>().ExecuteCmd(
                                        m_RoleView.BattleRole.Data.Uid ,
                                        BattleDef.eBattleCmdHead.ROLE ,
                                        BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                                        m_RoleView.BattleRole.Data.Skills[1].DB.id , ( ( ErlKVMessage erlMsg ) =>
                                        {
                                            mLastActionSkillTime = Time.time;
                                        } ) );
            }

        }
        else if( m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.THREE_WORLD_END|| m_RoleView.BattleRole.Scene.DB.type == BattleSystem.eSceneType.GUILD_ADV)
        {
            if( Time.time - mLastActionSkillTime > 0.2f )
            {
                mLastActionSkillTime = Time.time + 10.0f;

                //巅峰之战释放大招
                SummitPVPNet.Inst.ExecuteCmd(
                                        m_RoleView.BattleRole.Data.Uid ,
                                        BattleDef.eBattleCmdHead.ROLE ,
                                        BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                                        m_RoleView.BattleRole.Data.Skills[1].DB.id , ( ( ErlKVMessage erlMsg ) =>
                                        {
                                            mLastActionSkillTime = Time.time;
                                        } ) );
            }

        }
        else
        {
            // Offline scenes enqueue the tap as a request command in the local battle scene.
            BattleSceneManager.inst.Scene.ExecuteCmd( new BattleDef.BattleCmdDataItem()
            {
                Args = m_RoleView.BattleRole.Data.Skills[1].DB.id ,
                CmdHead = BattleDef.eBattleCmdHead.ROLE ,
                CmdBody = BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ ,
                RoleUid = m_RoleView.BattleRole.Data.Uid ,
            } );
        }
    }

    /// <summary>
    /// Shows the tap feedback for two seconds. The delayed callback checks that the component still
    /// exists before hiding it.
    /// </summary>
    protected void PlayClickEffect()
    {
        BattleUI_Click.SetActive( true );

        DelayRun( 2.0f , () => {
            if( this )
            {
                BattleUI_Click.SetActive( false );
            }
        } );
    }
    /// <summary>
    /// This is the only place that binds a role view. Callers that rebind also call InitInfo so the
    /// display matches.
    /// </summary>
    public void OnInit( BattleRoleView _roleView , int index = 0 )
    {
        m_RoleView = _roleView;
        mIndex = index;
    }

    ///设置普通小怪是不能使用一些强力技能（觉醒技）
    public void SetIsFexNotUseSuper(bool b)
    {
        mIsFexNotUseSuper = b;
    }

    /**
     * 副本中身上带有无法使用治疗无法使用技能的玩家
     * 此时红蝎女的伤害技能不能被使用
     * */
    private void CheckEmFubenNotUseSuperSkill(BattleRoleData role)
    {
        // Reset first, so rebinding from a blocked role to an unblocked one clears the flag. It is
        // set only in EmFuBen levels with pass type Type24 whose role's Skills[2] has the
        // TREATMENT hurt type.
        mNotUseTreatmentSuperSkill = false;
        if( BattleSceneManager.inst.LevelDB.type == Def.eSceneType.EmFuBen && BattleSceneManager.inst.LevelDB.emPassType.Contains(LevelPassType.Type24) )
        {
            if( role.Skills[2].HurtType == eBattleSkillHurtType.TREATMENT )
            {
                mNotUseTreatmentSuperSkill = true;
            }
        }
    }
}
