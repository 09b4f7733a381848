/*
 * Runs the board screen for the MissYarn activity. Awake looks up UI parts and the MissYarnModel
 * singleton. Start wires the buttons and four GlobalEvent listeners, then InitView fills labels,
 * buff and skill lists and timers, and creates the 3D map with a render texture for the dice. A
 * roll goes from a server Play reply to PlayerMove, which plays the dice animation, moves the 3D
 * player and can refetch map data. Board events arrive as MissYarnTriggerEvent and are routed by
 * CheckOpenWidget to popups, while mModel.lastTriggerType keeps an unresolved event pending so it
 * reopens on entry or on the next roll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 妙织美谭界面
/// </summary>
public class MissYarnView : BaseView
{
    
    //作为父物体
    private Transform mTrans;
    /// <summary>
    /// Parent for the icon textures built by GetTexture.
    /// </summary>
    private Transform m2dRoot;
    //预制体
    private Transform mIconPre;
    /// <summary>
    /// Template cloned once per buff config entry in SetYarnBuffShow.
    /// </summary>
    private Transform mBuffPre;
    /// <summary>
    /// Template cloned once per skill config entry in SetYarnSkillShow.
    /// </summary>
    private Transform mSkillPre;
    //3D资源
    private GameObject m3dScenePre;
    /// <summary>
    /// Active only while the dice animation runs in PlayerMove; it is hidden again in the
    /// animation's completion callback.
    /// </summary>
    private GameObject mDice3DRoot;

    /// <summary>
    /// Rebuilt by SetYarnBuffShow and laid out again by BuffShow when a hidden buff must get its
    /// slot position.
    /// </summary>
    private UITable mBuffGrid;
    private UITable mSkillGrid;

    /// <summary>
    /// Panel filled from a MissYarnEventConfig by TipsController.
    /// </summary>
    private GameObject mDescTips;
    /// <summary>
    /// Panel filled from a MissYarnBuffConfig by TipsController.
    /// </summary>
    private GameObject mBuffTips;
    /// <summary>
    /// Shown while the point button is held down, through PointOnClickEvent.
    /// </summary>
    private GameObject mSkillTips;
    //前进按钮的红点
    private GameObject mAwardBtnRedPoint;

    private FUILabel mTimeLab;
    private FUILabel mMoveLab;
    private FUILabel mRankLab;
    private FUILabel mPlayBtnLab;
    private FUILabel mTipsLab;
    /// <summary>
    /// Clips the scrolling tips label; TitleTipsShow toggles its parent on and off.
    /// </summary>
    private UIPanel mTipsPanel;
    private FUILabel mItemCountLab;
    private FUIButton mPlayBtn;
    private FUIButton mRankBtn;
    private FUIButton mExitBtn;
    private FUIButton mHelpBtn;
    private FUIButton mAwardBrn;
    /// <summary>
    /// Uses a press callback instead of a click callback, so the tip follows the pressed and
    /// released state.
    /// </summary>
    private FUIButton mPointBtn;
    private FUIButton mBuyDiceBtn;
    private FUITexture mBuffShow;
    private FUITexture mDice3DTex;
    private FUITexture mCostItemTex;

    /// <summary>
    /// Config row "0"; its addSkillPoint is added to the skill count after every roll.
    /// </summary>
    private MissYarnMoveConfig mConfigData;
    /// <summary>
    /// Owned by this view: it is created in CreateRenderTexture and released and destroyed in
    /// OnDestroy.
    /// </summary>
    private RenderTexture mRenderTexture;
    private MissYarnModel mModel;

    /// <summary>
    /// One sprite per skill point slot, in the child order of point/table.
    /// </summary>
    private List<UISprite> mPoints = new List<UISprite>();

    /// <summary>
    /// Buff widgets in config enumeration order; BuffShow searches it for the target of the flying
    /// icon.
    /// </summary>
    private List<YarnBuff> mBuffList = new List<YarnBuff>();

    //显示界面时间
    private MissYarnRestTime mOver;
    //骰子刷新时间刷新
    private MissYarnRestTime mReDiceTime;
    //3DController
    private YarnMapController m3dController;

    /// <summary>
    /// Start position of the tips label, captured once in InitComponents; each marquee cycle resets
    /// the label to it.
    /// </summary>
    private Vector3 mVec;
	/// <summary>
	/// True while the marquee loop in TitleTipsShow runs, so a repeated MissYarnTitleTips event
	/// does not start a second loop.
	/// </summary>
	private bool showTitls=false;

    //**************初始化*****************
    protected override void Awake()
    {
        base.Awake();
        InitComponents();
        // The map prefab is only looked up here; Init3DScene instantiates it.
        m3dScenePre = ViewInfo.TransfDic["map"].gameObject;
        mModel = MissYarnModel.inst;
        // Reset each time the view is created.
        mModel.useNpcBuff = false;
        mConfigData = GameConfig.get<MissYarnMoveConfig>("0");
    }
    protected override void Start()
    {
        base.Start();
        // Callbacks are assigned here because InitComponents in Awake has already found every
        // button.
        mExitBtn.OnClickCallback = ExitOnClickEvent;
        mHelpBtn.OnClickCallback = HelpOnClickEvent;
        mPlayBtn.OnClickCallback = PlayOnClickEvent;
        mRankBtn.OnClickCallback = RankOnClickEvent;
        mAwardBrn.OnClickCallback = AwardOnClickEvent;
        mPointBtn.onPressCallBack = PointOnClickEvent;
        mBuyDiceBtn.OnClickCallback = BuyDiceOnClickEvent;

        // The listeners must be registered before CheckOldEvent dispatches a stored event, or that
        // dispatch would reach no handler.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.MissYarnTipsShow,TipsController);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.MissYarnTitleTips, TitleTipsShow);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.MissYarnTriggerEvent, TriggerEventOpenWidgets);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.MissYarnTimeUpdate, onFiveTimeUpdate);
        // InitView creates the 3D scene and widgets before CheckOldEvent can reopen a pending
        // event popup on top of them.
        InitView();
        CheckOldEvent();
        // Starts the periodic rank refresh.
        DelayRunSomeTime();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The map was instantiated without a parent, so it sits at the scene root and is not
        // destroyed with this view.
        if (m3dController != null)
        {
            Destroy(m3dController.gameObject);
        }
        if (mRenderTexture != null)
        {
            // Release frees the texture's GPU memory before the RenderTexture object itself is
            // destroyed.
            mRenderTexture.Release();
            Destroy(mRenderTexture);
            mRenderTexture = null;
        }
        // The handlers are removed explicitly so that GlobalEvent holds no delegates of this
        // destroyed view.
        GlobalEvent.remove(eEventName.MissYarnTimeUpdate, onFiveTimeUpdate);
        GlobalEvent.remove(eEventName.MissYarnTipsShow, TipsController);
        GlobalEvent.remove(eEventName.MissYarnTitleTips, TitleTipsShow);
        GlobalEvent.remove(eEventName.MissYarnTriggerEvent, TriggerEventOpenWidgets);
    }
    
    /// <summary>
    /// 初始化UI界面
    /// </summary>
    private void InitComponents()
    {
        mTrans = transform;
        // All lookups below use fixed hierarchy paths; a renamed or missing child makes the later
        // member access throw.
        m2dRoot = mTrans.Find("Content/2dRoot");
        mDice3DRoot = mTrans.Find("Content/Dice3dRoot").gameObject;
        mDice3DTex = find<FUITexture>(mDice3DRoot.transform, "Texture");
        Transform labelRoot = mTrans.Find("Content/LabelRoot");
        mRankLab = find<FUILabel>(labelRoot, "RankLabel");
        mMoveLab = find<FUILabel>(labelRoot, "MaxLabel");
        mItemCountLab = find<FUILabel>(labelRoot, "item/Label");
        mCostItemTex = find<FUITexture>(labelRoot, "item");
        Transform btnRoot = mTrans.Find("Content/ButtonRoot");
        mExitBtn = find<FUIButton>(btnRoot, "ExitBtn");
        mHelpBtn = find<FUIButton>(btnRoot, "HelpBtn");
        mPlayBtn = find<FUIButton>(btnRoot, "PlayBtn");
        mPlayBtnLab = find<FUILabel>(mPlayBtn.transform, "Label");
        mRankBtn = find<FUIButton>(btnRoot, "RankBtn");
        mAwardBrn = find<FUIButton>(btnRoot, "AwardBtn");
        mPointBtn = find<FUIButton>(btnRoot, "PointBtn");
        mBuyDiceBtn = find<FUIButton>(btnRoot, "AddDiceBtn");
        mAwardBtnRedPoint = mAwardBrn.transform.Find("point").gameObject;
        Transform tipRoot = mTrans.Find("Content/TipsRoot");
        mDescTips = tipRoot.Find("desc").gameObject;
        mTimeLab = find<FUILabel>(tipRoot, "timeLabel");
        mSkillTips = tipRoot.Find("pointDesc").gameObject;
        mTipsLab = find<FUILabel>(tipRoot, "tips/Panel/Label");
        // Read before any tween has moved the label, so it is the resting position.
        mVec = mTipsLab.transform.localPosition;
        mTipsPanel = find<UIPanel>(tipRoot, "tips/Panel");
        Transform buffRoot= mTrans.Find("Content/BuffRoot");
        mBuffGrid = find<UITable>(buffRoot, "ScrollView/Offset");
        mBuffTips = buffRoot.Find("buffDesc").gameObject;
        Transform skillRoot = mTrans.Find("Content/SkillRoot");
        mSkillGrid = find<UITable>(skillRoot, "ScrollView/Offset");
        Transform preRoot = mTrans.Find("Content/PrefabRoot");
        mBuffPre = preRoot.Find("Buff");
        mIconPre = preRoot.Find("Icon");
        mSkillPre = preRoot.Find("Skill");
        Transform otherRoot = mTrans.Find("Content/OtherRoot");
        mBuffShow = find<FUITexture>(otherRoot, "BuffShow/Texture");
        Transform pointRoot = otherRoot.Find("point/table");
        // Each child of point/table becomes one skill point slot; the count of children is the
        // count of slots.
        for (int i = 0; i < pointRoot.childCount; i++)
        {
            mPoints.Add(pointRoot.GetChild(i).GetComponent<UISprite>());
        }
        // Title bar showing three currency types, with its Power part hidden.
        CommonUserTittle cut = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("title"), mTrans.Find("Content/resRoot"));
        cut.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.GalaxyCoin);
        cut.transform.Find("Content/Power").gameObject.SetActive(false);
    }

    private void InitView()
    {
        // Init3DScene must run before CreateRenderTexture, which calls m3dController.InitDice3D.
        Init3DScene();
        InitCostCount();
        SetMaxMoveLable();
        InitCostIconShow();
        SetHaveDiceLabel();
        SetSurplusTime();
        SetBuyDiceMissage();
        SetYarnBuffShow();
        SetYarnSkillShow();
        SetSkillPoint();
        CheckAwardRedPoint(false);
        CreateRenderTexture();
        CheckmRecoveryDiceTime();
        // The rank request is asynchronous; the if (this) guard skips the update when the view was
        // destroyed before the reply.
        GameNetBase.getNet<MissYarnNet>().GetRank(mModel.baseActData.id,()=> {
            if (this) SetRankLabel();
        });
    }

    private void DelayRunSomeTime()
    {
        // After a delay of 60 the rank is refetched. The next delay is scheduled only inside the
        // reply, so requests never overlap, and a reply that never arrives ends the polling.
        DelayRun(60,()=> {
            if (this)
            {
                GameNetBase.getNet<MissYarnNet>().GetRank(mModel.baseActData.id, () =>
                {
                    if (this)
                    {
                        SetRankLabel();
                        DelayRunSomeTime();
                    }
                    
                });
            }
            
        });
    }

	private void CheckOldEvent()
    {
        // Replays a stored unresolved event through the normal MissYarnTriggerEvent path, so
        // entering the screen reopens its popup.
        if (mModel.lastTriggerType != MYEventData.EventType.None)
        {
            GlobalEvent.dispatch(eEventName.MissYarnTriggerEvent, mModel.lastTriggerType);
        }
    }
    //初始化3D
    private void Init3DScene()
    {
        // The null guard keeps a second call from creating a duplicate map.
        if (m3dController == null)
        {
            GameObject go=GameObject.Instantiate(m3dScenePre,Vector3.zero,Quaternion.identity);
            m3dController = go.AddComponent<YarnMapController>();
        }
    }
    //创建渲染图
    private void CreateRenderTexture()
    {
        if (mRenderTexture == null)
        {
            // The render target takes the UI texture's pixel size, so the dice render fills it one
            // to one.
            mRenderTexture = new RenderTexture(mDice3DTex.width, mDice3DTex.height, 1);
            mDice3DTex.mainTexture = mRenderTexture;
            m3dController.InitDice3D(mRenderTexture);
        }
    }
    //设置排名
    private void SetRankLabel()
    {
        // A rank of zero or below shows the unranked text MissYarn_Hint_02.
        if (mModel.rankCount <= 0)
        {
            mRankLab.text = Lang.get("MissYarn_Hint_02");
        }
        else
        {
            mRankLab.text = Lang.get("MissYarn_Hint_01", mModel.rankCount);
        }
    }
    //设置移动格子显示
    private void SetMaxMoveLable()
    {
        mMoveLab.text = Lang.get("MissYarn_Hint_00", mModel.MaxMoveCount);
    }
    //设置掷骰子显示
    public void SetHaveDiceLabel()
    {
        mPlayBtnLab.text = Lang.get("MissYarn_Hint_03", mModel.diceCount);
    }
    //设置剩余时间
    private void SetSurplusTime()
    {
        // Seconds left until overTime, for example 90 when the end is a minute and a half away;
        // zero or less shows the end overlay at once.
        double time = (mModel.overTime - STime.getNowDateTime()).TotalSeconds;
        if (time <= 0)
        {
            CloseShow();
        }
        else
        {
            // The countdown component is added to the time label only once and reused on later
            // calls.
            if (mOver== null) mOver= mTimeLab.gameObject.AddComponent<MissYarnRestTime>();
            mOver.CheckRest(time, SurplusTimeCallBack, CloseShow, 1);
        }
    }

    private void CloseShow()
    {
        // End overlay; clicking its background uses the exit handler, so exiting is still refused
        // while the player moves.
        Transform trans = mTrans.Find("Content/OverRoot");
        UIEventListener.Get(trans.Find("bg").gameObject).onClick = ExitOnClickEvent;
        trans.gameObject.SetActive(true);

    }
    //剩余时间回调
    private void SurplusTimeCallBack(long time)
    {
        // The tick value is not used; the label always shows the fixed end date in yyyy-MM-dd
        // HH:mm form.
        mTimeLab.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(mModel.overTime,"yyyy-MM-dd HH:mm");
    }
    //格式化time
    private string GetFormat(long v)
    {
        // Pads to two digits, for example 5 becomes "05" and 12 stays "12".
        return string.Format("{0:D2}",v);
    }
    //设置购买骰子按钮显示
    private void SetBuyDiceMissage()
    {
        // The buy button is shown only while the model reports purchasable dice.
        if (mModel.BuyDiceCount() > 0)
        {
            mBuyDiceBtn.gameObject.SetActive(true);
        }
        else
        {
            mBuyDiceBtn.gameObject.SetActive(false);
        }
    }

    //buff加成
    private void SetYarnBuffShow()
    {
        // Old widgets are removed, then one widget is built per buff config entry in dictionary
        // enumeration order.
        Utils.clearChild(mBuffGrid.transform);
        YarnBuff ybf;
        MissYarnBuffConfig mbc;
        Dictionary<string, ConfigData> dic = Config.getConfig<MissYarnBuffConfig>();
        foreach (var item in dic)
        {
            mbc = item.Value as MissYarnBuffConfig;
            ybf = GetWidgets<YarnBuff>(mBuffPre, mBuffGrid.transform);
            ybf.InitView(mbc);
            mBuffList.Add(ybf);
        }
        mBuffGrid.Reposition();
        // Scrolls the list back to its start after the new layout.
        mBuffGrid.GetComponentInParent<UIScrollView>().ResetPosition();

    }
    //技能显示
    private void SetYarnSkillShow()
    {
        Utils.clearChild(mSkillGrid.transform);
        YarnSkill ysk;
        MissYarnSkillConfig mssk;
        Dictionary<string, ConfigData> dic = Config.getConfig<MissYarnSkillConfig>();
        foreach (var item in dic)
        {
            mssk = item.Value as MissYarnSkillConfig;
            ysk = GetWidgets<YarnSkill>(mSkillPre, mSkillGrid.transform);
            ysk.InitView(mssk);
        }
        mSkillGrid.Reposition();
        mSkillGrid.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    //技能点技能
    private void SetSkillPoint()
    {
        // For example, a skillCount of 3 with 5 slots lights slots 0 to 2 with icon_1 and sets
        // slots 3 and 4 to icon_0; a count above the slot count lights them all.
        int point=mModel.skillCount;
        for (int i = 0; i < mPoints.Count; i++)
        {
            if (i < point)
            {
                mPoints[i].spriteName = "icon_1";
            }
            else
            {
                mPoints[i].spriteName = "icon_0";
            }
        }
    }

    //设置动画
    public void SetPlayAni(int type,RenderTexture target)
    {
        // Forwards to the controller with a fixed third argument of 4.
        m3dController.SetPlayAnimation(type, target, 4);
    }
    //停止动画
    public void SetStopPlay()
    {
        m3dController.StopPlay();
    }
    //获取Texture
    public FUITexture GetTexture( int offset,float v,int depth)
    {
        // Clones the icon prefab under m2dRoot as a square of side offset at the given depth. It
        // grows the first child's scale by v on every axis: a child at scale 1 with v 0.2 ends at
        // 1.2. The caller owns the returned object.
        GameObject go=GameObject.Instantiate(mIconPre.gameObject);
        go.transform.SetParent(m2dRoot, false);
        FUITexture fui=go.GetComponent<FUITexture>();
        fui.width = offset;
        fui.height = offset;
        fui.depth = depth;
        fui.transform.GetChild(0).localScale += Vector3.one * v;
        return fui;
    }
    //按钮红点显
    public void CheckAwardRedPoint(bool check = false)
    {
        // The non-short-circuit | evaluates both sides. The model is queried only when the dot is
        // hidden or check is true, so a shown dot stays on until a forced check.
        if (!mAwardBtnRedPoint.activeSelf | check)
        {
            bool v = mModel.CheckDistance();
            mAwardBtnRedPoint.SetActive(v);
        }
    }

    //检测是否可以弹出提示
    private void TitleTipsShow(params object[] args)
    {
        // Entry point for the event: it shows the marquee and starts the loop only when no loop is
        // running.
        if(!showTitls)
        {
            mTipsPanel.transform.parent.gameObject.SetActive(true);
			showTitls=true;
            TitleTipsShow();
        }
    }

    //提示很长
    private void TitleTipsShow()
    {
        // Each cycle takes the next message from the model; an empty result ends the loop, clears
        // the flag and hides the marquee.
        string str = mModel.GetTipsNewStr();
        if (string.IsNullOrEmpty(str))
        {
		showTitls=false;
            mTipsPanel.transform.parent.gameObject.SetActive(false);
        }
        else
        {            
            mTipsLab.text = str;
            // The label is reset to its start before each move, and any earlier iTween is
            // destroyed so two moves do not fight.
            mTipsLab.transform.localPosition = mVec;
            float width= mTipsPanel.GetViewSize().x;
            var v = mTipsLab.GetComponent<iTween>();
            if (v != null) Destroy(v);
            // For a 400 wide view, a 300 wide label moves to x -200. A 600 wide label moves to
            // -(200 + 200) = -400, so its extra length scrolls through the view.
            if (mTipsLab.width <= width)
            {                
                width= -width / 2;
                iTween.MoveTo(mTipsLab.gameObject, new Vector3(width, mVec.y,0), 3);
            }
            else
            {
                width = -(width / 2 + (mTipsLab.width - width));
                iTween.MoveTo(mTipsLab.gameObject, new Vector3(width, mVec.y, 0), 3);
            }
            // The next message starts after 3, matching the 3 used for the move.
            DelayRun(3, () =>
            {
                if (this)
                {
                    TitleTipsShow();
                }
            });
        }        
    }

    //检测下次骰子回复时间
    private void CheckmRecoveryDiceTime()
    {
        // The next pending dice recovery, or null when none is queued, in which case any running
        // countdown is stopped.
        MYRecoveryDiceData v = mModel.GetNewRecoveryDice();
        if (v == null)
        {
            if (mReDiceTime != null) mReDiceTime.Stop();
        }
        else
        {
            var now = STime.getNowDateTime();
            // Seconds until that recovery fires. When the countdown ends, the model applies the
            // recovery, the dice label is refreshed, and this method runs again to chain the
            // following recovery.
            var tims = (float)(v.triggerDateTime - now).TotalSeconds;
            if (mReDiceTime == null) mReDiceTime = mPlayBtnLab.gameObject.AddComponent<MissYarnRestTime>();
            mReDiceTime.CheckRest(tims, null, () =>
            {
                mModel.CheckTimeCanRecoveryDice();
                SetHaveDiceLabel();
                CheckmRecoveryDiceTime();
            }, 1);
        }
        // The dice label is shown in both branches.
        mPlayBtnLab.gameObject.SetActive(true);
    }
    //初始化碎片
    public void InitCostCount()
    {
        // Shows how many cost items the model reports.
        mItemCountLab.text = Lang.get("MissYarn_Hint_08", mModel.GetCostItemCount());
    }
    //初始化碎片ICon
    private void InitCostIconShow()
    {
        // The icon comes from a fixed item config entry.
        ItemConfig cfg = GameConfig.get<ItemConfig>("3692");
        mCostItemTex.load(cfg.icon);
    }

    //=======================================================
    //触发事件
    //=======================================================
    private void TipsController(params object[] args)
    {
        // args[0] is the show or hide flag, and the runtime type of args[1] picks the panel. On
        // hide the texts are left untouched and the panel is only deactivated.
        if (args != null && args.Length > 0)
        {
            bool v = (bool)args[0];
            if(args[1] is MissYarnEventConfig)
            {
                if (v)
                {
                    MissYarnEventConfig myc = (MissYarnEventConfig)args[1];
                    FUILabel titleLab = mDescTips.transform.Find("bg/Container/title").GetComponent<FUILabel>();
                    FUILabel tipsLab= mDescTips.transform.Find("bg/desc2").GetComponent<FUILabel>();
                    FUILabel descLab = mDescTips.transform.Find("bg/desc1").GetComponent<FUILabel>();
                    titleLab.text = myc.name;
                    tipsLab.text = myc.tips;
                    descLab.text = myc.desc;
                    UISprite sp =mDescTips.transform.Find("bg").GetComponent<UISprite>();
                    // The background grows with the three labels plus 50 padding: heights 30, 40
                    // and 60 give 180.
                    sp.height = titleLab.height + tipsLab.height + descLab.height + 50;
                }
                mDescTips.SetActive(v);
            }
            else if(args[1] is MissYarnBuffConfig)
            {
                if (v)
                {
                    MissYarnBuffConfig mybf = (MissYarnBuffConfig)args[1];
                    FUILabel nameLab = mBuffTips.transform.Find("name").GetComponent<FUILabel>();
                    FUILabel descLab = mBuffTips.transform.Find("tips").GetComponent<FUILabel>();
                    nameLab.text = mybf.name;
                    descLab.text = mybf.tips;
                }
                mBuffTips.SetActive(v);
            }
        }
    }

    //触发事件弹框
    private void TriggerEventOpenWidgets(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            // args[0] is unboxed as the event type, so the dispatcher must pass an EventType
            // value.
            MYEventData.EventType type = (MYEventData.EventType)args[0];
            CheckOpenWidget(type);
        }        
    }

    private void CheckOpenWidget(MYEventData.EventType type)
    {
        Log.l("======================>>触发事件 " + type+GetHashCode());
        switch (type)
        {
            case MYEventData.EventType.None:
                break;
            case MYEventData.EventType.TriggerFight:
                TriggerFight();
                break;   
            case MYEventData.EventType.Questions:
                // When the model still holds an award of this same unresolved type, the popup
                // reopens without a new server call; otherwise TriggerEvent runs first and the
                // popup opens in its reply.
                if (mModel.lastTriggerType == type)
                {
                    if (mModel.triggerAward != null && mModel.triggerAward.type == type)
                    {
                        OpenYarnQuestionWidget();
                        return;
                    }
                }
                GameNetBase.getNet<MissYarnNet>().TriggerEvent(mModel.baseActData.id, () => {
                    OpenYarnQuestionWidget();
                });
                break;
            case MYEventData.EventType.EnemyAttack:
            case MYEventData.EventType.BadLuck:
            case MYEventData.EventType.FierceDog:
                // Bad-outcome events share one popup, opened after the server resolves the event.
                GameNetBase.getNet<MissYarnNet>().TriggerEvent(mModel.baseActData.id, () => {
                    OpenYarnBadLuckWidget();
                });      
                break;
            case MYEventData.EventType.SaintsAid:
            case MYEventData.EventType.Lucky:
            case MYEventData.EventType.DeliciousLunch:
            case MYEventData.EventType.RandomAward:
            case MYEventData.EventType.FixAward:
            
                // Good-outcome events also refresh the cost item count, since the award shown can
                // change it.
                GameNetBase.getNet<MissYarnNet>().TriggerEvent(mModel.baseActData.id, () => {              
                    OpenYarnLuckWidget();
                    InitCostCount();
                });
                break;
            case MYEventData.EventType.PayChest:
                // Same reuse rule as Questions: a stored award of this type reopens the box
                // without a new request.
                if (mModel.lastTriggerType == type)
                {
                    if (mModel.triggerAward != null && mModel.triggerAward.type == type)
                    {
                        OpneYarnBoxWidget();
                        return;
                    }
                }
                GameNetBase.getNet<MissYarnNet>().TriggerEvent(mModel.baseActData.id, () => {              
                    OpneYarnBoxWidget();
                });
                break;
            default:
                break;
        }
    }
    //buff变化显示
    public void BuffShow(MYEventData.EventType type)
    {
        // The buff config is keyed by the event type's integer value as a string; an event type
        // without a buff config shows nothing.
        MissYarnBuffConfig buffCfg = GameConfig.get<MissYarnBuffConfig>(((int)type).ToString());
        if(buffCfg!=null)
        {
            mBuffShow.load(buffCfg.icon, () => {
                if (this)
                {
                    YarnBuff buff = mBuffList.Find(k => k.CheckBuff(buffCfg.type));
                    if (buff != null)
                    {
                        // A hidden buff is briefly activated so the grid lays it out and
                        // GetTweenPos returns its real slot, then it is hidden until the icon
                        // lands.
                        if (!buff.gameObject.activeSelf)
                        {
                            buff.gameObject.SetActive(true);
                            mBuffGrid.Reposition();
                            mBuffGrid.GetComponentInParent<UIScrollView>().ResetPosition();
                            buff.gameObject.SetActive(false);
                        }                        
                        float time = 1;
                        mBuffShow.gameObject.SetActive(true);
                        Vector3 v = buff.GetTweenPos();
                        iTween.MoveTo(mBuffShow.gameObject, v, time);
                        // After the 1 unit flight the buff number is updated and shown, the tween
                        // is removed, and the flying icon is hidden and returned to the origin for
                        // the next use.
                        SetTimeout.add(time, () =>
                        {
                            if (this)
                            {
                                if (buff != null)
                                {
                                    buff.UpdateNumber();
                                    buff.gameObject.SetActive(true);
                                }
                                iTween i = mBuffShow.GetComponent<iTween>();
                                if (i) Destroy(i);
                                mBuffShow.gameObject.SetActive(false);
                                mBuffShow.transform.localPosition = Vector3.zero;
                            }
                        });
                    }
                }

            });
        }
    }

    //玩家移动
    public void PlayerMove(bool go,int step)
    {
        // A forward move adds step to moveCount and plays the dice; the player moves only after
        // the dice animation ends, and UpdateNetMapMessage runs when the move completes.
        if (go)
        {
            mModel.moveCount += step;
            mDice3DRoot.SetActive(true);
            m3dController.PlayDiceAnimation(step, () =>
            {
                mDice3DRoot.SetActive(false);           
                m3dController.PlayerMove(go, step, UpdateNetMapMessage);
            });
        }
        else
        {            
            // A backward move is clamped at the start: with moveCount 2 and step 5, step becomes 2
            // and moveCount 0. It gets no completion callback, so no map refetch follows.
            if ((mModel.moveCount-step) < 0)
            {
                step = mModel.moveCount;
                mModel.moveCount = 0;
            }
            else
            {
                mModel.moveCount -= step;
            }
            m3dController.PlayerMove(go,step,null);
        }
    }

    //更新距离何获取地图信息
    private void UpdateNetMapMessage()
    {
        SetMaxMoveLable();      
        CheckAwardRedPoint(false);
        // Map data is refetched only after pathCount new cells since the last fetch. With
        // pathCount 20 and OldMaxMoveCount 40, a MaxMoveCount of 55 returns, while 61 fetches and
        // stores 61.
        if (mModel.MaxMoveCount - mModel.OldMaxMoveCount < mModel.pathCount)
        {
            return;
        }
        else
        {
            mModel.OldMaxMoveCount = mModel.MaxMoveCount;
            Log.l("=================>> 更新地图数据");
            GameNetBase.getNet<MissYarnNet>().GetMap(mModel.baseActData.id, () =>
            {
                // Other listeners redraw the map when MissYarmMapUpdate is raised.
                if (this) GlobalEvent.dispatch(eEventName.MissYarmMapUpdate);
            });
        }
    }
    //添加技能点
    public void ChangeSkillPoint(int count)
    {
        // The count is clamped at zero: 1 plus -3 gives 0, not -2.
        mModel.skillCount += count;
        if (mModel.skillCount < 0) mModel.skillCount = 0;
        SetSkillPoint();
    }
    //弹框
    //问答
    public void OpenYarnQuestionWidget()
    {
        // Popups are built from ViewInfo templates and parented under this view's transform.
        GetWidgets<YarnQuestionWidget>(this.ViewInfo.TransfDic["ques"], mTrans);
    }
    //获取奖励展示
    public void OpenYarnLuckWidget()
    {
        YarnLuckWidget wigets = GetWidgets<YarnLuckWidget>(this.ViewInfo.TransfDic["luck"], mTrans);
        wigets.InitView(mModel.triggerAward);
    }
    //坏运气
    public void OpenYarnBadLuckWidget()
    {
        YarnBadLuckWidget wigets = GetWidgets<YarnBadLuckWidget>(this.ViewInfo.TransfDic["badLuck"], mTrans);
        wigets.InitView(mModel.triggerAward);
    }
    //奖励展示
    public void OpenAwardMessageShow(List<AwardData> list)
    {
        CommonGetAwardView wigets = GetWidgets<CommonGetAwardView>(this.ViewInfo.TransfDic["award"], mTrans);
        // The widget receives its own new list, so changes to the caller's list do not affect it;
        // the AwardData elements themselves are shared.
        AwardData[] arr = new AwardData[list.Count];
        list.CopyTo(arr);
        List<AwardData> rewards= new List<AwardData>();
        rewards.AddRange(arr);
        wigets.ShowAwards(rewards);
    }
    //扣金钻宝箱
    public void OpneYarnBoxWidget()
    {
        // The box popup gets no data from this view.
        YarnBoxWidget wigets = GetWidgets<YarnBoxWidget>(this.ViewInfo.TransfDic["box"], mTrans);
    }
    //技能触发
    public void OpenTriggerSkillWidget(MissYarnSkillConfig cfg)
    {
        YarnTriggerSkillWidget wigets = GetWidgets<YarnTriggerSkillWidget>(this.ViewInfo.TransfDic["skill"], mTrans);
        wigets.InitView(cfg);
    }
    //战斗事件
    private void TriggerFight()
    {
        // Both buttons set lastTriggerType to TriggerFight, so backing out keeps the fight pending
        // and the next roll reopens it.
        ChooseRoleWigets chooseRole = GetWidgets<ChooseRoleWigets>(this.ViewInfo.TransfDic["chooseRole"], mTrans);
        chooseRole.InitNecessaryData(Def.SrcType.MISSYARN, null, 5, trans =>
        {
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
            {
                mModel.lastTriggerType = MYEventData.EventType.TriggerFight;
                chooseRole.Close();
            };
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (go) =>
            {
                mModel.lastTriggerType = MYEventData.EventType.TriggerFight;                
                Dictionary<string, RoleData> dic = chooseRole.GetChooseRole();
                // Nothing is sent when no role is chosen, and the popup stays open.
                if (dic.Keys.Count > 0)
                {
                    string roleKeys = string.Empty;
                    string[] strArr = new string[dic.Keys.Count];
                    dic.Keys.CopyTo(strArr, 0);
                    // Joins the chosen keys with commas: "a", "b" and "c" become "a,b,c".
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        if (i == 0) roleKeys += strArr[i];
                        else roleKeys += "," + strArr[i];
                    }
                    GameNetBase.getNet<MissYarnNet>().OnFight(mModel.baseActData.id, roleKeys, (ErlArray erl) =>
                    {
                        // The server reply is passed with a fixed level config to the scene
                        // loader, then the chooser closes.
                        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("39228"), erl);
                        chooseRole.Close();
                    });
                }
            };
        });
    }

    //ICON响应事件
    //退出
    private void ExitOnClickEvent(GameObject go)
    {
        // Like every button handler here, exiting is refused with MissYarn_Hint_34 while the
        // player moves.
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else
        {
            SyncUiEvent sync = new SyncUiEvent();
            // Close is queued as the completion call, MainUIShow is dispatched with the sync
            // object, and TryFinish is called afterwards.
            sync.Combiner.AddCompletionCall(() =>
            {
                Close();
            });
            GlobalEvent.dispatch(eEventName.MainUIShow, sync);
            sync.TryFinish();            
        }
    }
    //帮助
    private void HelpOnClickEvent(GameObject go)
    {
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else
        {
            CommonRuleWidget wigets = GetWidgets<CommonRuleWidget>(this.ViewInfo.TransfDic["help"], mTrans);
            wigets.SetData(Config.getConfig<MissYarnRuleConfig>());
        }
    }
    //掷骰子
    private void PlayOnClickEvent(GameObject go)
    {
        // The order of checks matters: a moving player is refused, a pending event is reopened
        // instead of rolling, a roll needs available plays, and otherwise buying is offered.
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else if (mModel.lastTriggerType != MYEventData.EventType.None)
        {
            CheckOpenWidget(mModel.lastTriggerType);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_19"), Vector3.zero);
        }
        else if (mModel.CheckHavePalyCount())
        {
            GameNetBase.getNet<MissYarnNet>().Play(mModel.baseActData.id, (num) =>
            {
                Log.l("=================>>  丢骰子"+num);
                // After the server reply one play is used, skill points grow by the config amount,
                // the labels refresh, and the player moves by the rolled number.
                mModel.UseOncePlayCount(1);
                mModel.skillCount += mConfigData.addSkillPoint;
                SetSkillPoint();
                SetHaveDiceLabel();
                InitCostCount();
                PlayerMove(true, num);
            });
        }
        else
        {
            if (mModel.CheckBuyDice())
            {
                // Reuses the buy handler with a null sender, so the same move check and purchase
                // limit apply.
                BuyDiceOnClickEvent(null);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_37"), Vector3.zero);
            }            
        }
    }
    //排行榜
    private void RankOnClickEvent(GameObject go)
    {
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else
            GameNetBase.getNet<MissYarnNet>().GetRank(mModel.baseActData.id, () =>
            {
                // The label refreshes from the new data before the rank popup opens.
                SetRankLabel();
                GetWidgets<YarnSmallRankWidget>(this.ViewInfo.TransfDic["small"], mTrans);
            });
    }
    //奖励
    private void AwardOnClickEvent(GameObject go)
    {
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else
            GetWidgets<YarnAwardWidget>(this.ViewInfo.TransfDic["rank"], mTrans);
    }
    //技能点介绍
    private void PointOnClickEvent(GameObject go, bool pass)
    {
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else
        {
            // A press of true shows the tip and a release of false hides it; the text is set only
            // when it is shown.
            mSkillTips.SetActive(pass);
            if (pass)
            {
                FUILabel descLab = mSkillTips.transform.Find("desc1").GetComponent<FUILabel>();
                descLab.text = Lang.get("MissYarn_Hint_32");
            }
        }
    }

    //买骰子
    private void BuyDiceOnClickEvent(GameObject go)
    {
        if (mModel.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else
        {
            // Purchases are allowed while buyCount is below buyMaxCount; otherwise a message box
            // reports the limit.
            if (mModel.buyMaxCount > mModel.buyCount)
            {
                GetWidgets<YarnBuyDiceWidget>(this.ViewInfo.TransfDic["buy"], mTrans);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    btns = Lang.get("sure"),
                    content = Lang.get("tips_countOver2"),
                });
            }
        }
    }
    //五点
    private void onFiveTimeUpdate(params object[] args)
    {
        Log.l("五点刷新纱织");
        // On MissYarnTimeUpdate only the dice label is refreshed.
        SetHaveDiceLabel();
    }
}
