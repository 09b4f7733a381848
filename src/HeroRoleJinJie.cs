/*
 * Hosts the hero advancement tab. It builds three child widgets (role info, equipment formation
 * and the toggleable HeroRoleSqFjSx panel) and wires the reborn, awaken, talent, equip card and
 * advanced buttons to events or sub-widgets. Awake looks up every node and makes the root almost
 * transparent, and Start restores full alpha once any async loading has completed. Init must run
 * before UpdateData, which pulls the current role from HeroRoleModel, refreshes the children,
 * recomputes button visibility and red points, and then calls Finish. When a
 * CompositeAndEquipmentView is showing, the reborn, talent and awaken clicks only close it.
 */
using UnityEngine;

/// <summary>
/// 英雄晋阶界面类
/// </summary>
public class HeroRoleJinJie : BaseViewWidgets
{
    /// <summary>
    /// Whether the HeroRoleSqFjSx panel is shown; OnFjClick flips it and swaps the button's Sprite
    /// and Label.
    /// </summary>
    private bool mIsFj = false;
    private Transform mTrans;
    private GameObject mRsq;
    private GameObject mEf;
    private GameObject mRi;
    private FUIButton mBtnFj;
    private FUIButton mRebornBtn;
    private FUIButton _AwakenBtn;
    private FUIButton mTalentBtn;
    private GameObject mTalentBtnRedPoint;
    private FUIButton mRoleEquipCard;
    private FUIButton madvancedBtn;
    private GameObject mCardRedPoint;
    public HeroRoleInfo HeroRoleInfo;
    private HeroRoleSqFjSx mHeroRoleSqFjSx;
    private HeroEquipFormation mHeroEquipFormation;
    private GameObject mHeroRoleInfoTemp;
    private GameObject mHeroRoleSqFjSxTemp;
    private Transform mTranEf;
    private RoleData mRoleData;
    private RoleConfig mRoleConfig;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mRsq = mTrans.Find("Rsq").gameObject;
        mEf = mTrans.Find("Ef").gameObject;
        mRi = mTrans.Find("Ri").gameObject;
        
        mBtnFj = Utils.FindObj<FUIButton>(mTrans, "Rsq/BtnFj");
        mRebornBtn = mTrans.Find("Rsq/RebornBtn").GetComponent<FUIButton>();
        _AwakenBtn = mTrans.Find("Rsq/AwakenBtn").GetComponent<FUIButton>();
        mTalentBtn = mTrans.Find("Rsq/talentBtn").GetComponent<FUIButton>();
        mTalentBtnRedPoint = mTalentBtn.transform.Find("point").gameObject;
        mRoleEquipCard = mTrans.Find("Rsq/RoleEquipCard").GetComponent<FUIButton>();
        madvancedBtn = mTrans.Find("Rsq/advancedBtn").GetComponent<FUIButton>();
        // Widget templates come from the view's shared transform dictionary; Init creates the
        // children from them under Rsq, Ri and Ef.
        mHeroRoleSqFjSxTemp = ViewInfo.TransfDic["RoleSqFjSx"].gameObject;
        mTranEf = ViewInfo.TransfDic["EqiupFormation"];
        mCardRedPoint = mRoleEquipCard.transform.Find("point").gameObject;
        mHeroRoleInfoTemp = ViewInfo.TransfDic["RoleInfo"].gameObject;

        mBtnFj.transform.Find("Sprite").gameObject.SetActive(mIsFj);
        mBtnFj.transform.Find("Label").gameObject.SetActive(!mIsFj);
        SetManuallyFinish();
        // Alpha is set near zero rather than to zero, which hides the tab until Start sets it back
        // to 1.
        UIPanel pc = gameObject.GetComponent<UIPanel>();
        if (pc)
            pc.alpha = 0.00001f;
        else
        {
            UIWidget pc1 = gameObject.GetComponent<UIWidget>();
            if (pc1)
                pc1.alpha = 0.00001f;
        }
    }

    public override void Init()
    {
        base.Init();
        // Each child widget is created only once; repeated Init calls reuse it.
        if (null == mHeroRoleSqFjSx) mHeroRoleSqFjSx = RootView.GetWidgets<HeroRoleSqFjSx>(mHeroRoleSqFjSxTemp.transform, mRsq.transform);

        if (null == HeroRoleInfo) HeroRoleInfo = RootView.GetWidgets<HeroRoleInfo>(mHeroRoleInfoTemp.transform, mRi.transform);

        if (null == mHeroEquipFormation) mHeroEquipFormation = RootView.GetWidgets<HeroEquipFormation>(mTranEf, mEf.transform);

        mHeroRoleSqFjSx.gameObject.SetActive(mIsFj);
        // The panel's mask click calls onClick, so the panel closes through the same toggle as the
        // button.
        mHeroRoleSqFjSx.onClick = OnFjClick;
        mRebornBtn.OnClickCallback = OnRebornClick;
        _AwakenBtn.OnClickCallback = OnAwakeClick;
        mTalentBtn.OnClickCallback = TalentOnClickEvent;
        mRoleEquipCard.OnClickCallback = OnClickRoleEquipCard;
        madvancedBtn.OnClickCallback = OnAdvancedClick;
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroSpeedAdv, madvancedBtn.gameObject);
    }

    protected override void Start()
    {
        base.Start();
        if (AsyncCombiner != null)
        {
            // With an async combiner the tab stays hidden until the pending loads complete;
            // otherwise it is shown at once.
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel pc = gameObject.GetComponent<UIPanel>();
                if (pc)
                    pc.alpha = 1f;
                else
                {
                    UIWidget pc1 = gameObject.GetComponent<UIWidget>();
                    if (pc1)
                        pc1.alpha = 1f;
                }
            });
        }
        else
        {
            UIPanel pc = gameObject.GetComponent<UIPanel>();
            if (pc)
                pc.alpha = 1f;
            else
            {
                UIWidget pc1 = gameObject.GetComponent<UIWidget>();
                if (pc1)
                    pc1.alpha = 1f;
            }
        }

        // The toggle button is wired in Start, while the other buttons are wired in Init.
        mBtnFj.OnClickCallback = OnFjClick;
    }


    private void OnFjClick(GameObject obj)
    {
        mIsFj = !mIsFj;
        mBtnFj.transform.Find("Sprite").gameObject.SetActive(mIsFj);
        mBtnFj.transform.Find("Label").gameObject.SetActive(!mIsFj);
        mHeroRoleSqFjSx.gameObject.SetActive(mIsFj);
    }

    private void OnRebornClick(GameObject go)
    {
        // An open composite view absorbs the click: it is closed and nothing else happens.
        if (BaseView.isShow<CompositeAndEquipmentView>())
        {
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
            return;
        }

        // The reborn view reads its role from ReBornModel, so the id is set before the show event.
        ReBornModel.inst.mCurRoleId = mRoleData.Sid;
        GlobalEvent.dispatch(eEventName.ReBornViewShow);
    }

    void TalentOnClickEvent(GameObject go)
    {
        if (BaseView.isShow<CompositeAndEquipmentView>())
        {
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
            return;
        }

        var talentModel = RoleTalentModel.inst;
        if (talentModel.CheckOpen(true))
        {
            // A role with no talent tiers gets a tip instead of the talent view.
            if (null == mRoleData.baseData.talentTier ||
                mRoleData.baseData.talentTier.Length == 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_20"), Vector3.zero);
                return;
            }

            // The same SyncUiEvent is passed to both the close event and the show event before
            // TryFinish is called.
            SyncUiEvent show = new SyncUiEvent();
            RoleTalentModel.inst.currentRole = mRoleData;
            GlobalEvent.dispatch(eEventName.HeroRoleClose, show);
            GlobalEvent.dispatch(eEventName.RoleTalentShow, show);
            show.TryFinish();
        }
    }

    void OnClickRoleEquipCard(GameObject go)
    {
        // The first slot's level requirement gates the whole card view.
        if (mRoleData.Lv < GameConfig.get<RoleEquipCardPosConditionCfg>(mRoleData.Sid).Lv[0])
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips25"));
            return;
        }

        // Unlike the other buttons, closing the composite view here does not end the click.
        if (BaseView.isShow<CompositeAndEquipmentView>())
        {
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
        }

        // An open card view is closed first, so the show event below opens it again.
        if (BaseView.isShow<RoleEquipCardView>())
            GlobalEvent.dispatch(eEventName.RoleEquipCardClose);

        // The assignment stores the role id in RoleEquipCardModel and also passes that id as the
        // event argument.
        GlobalEvent.dispatch(eEventName.RoleEquipCardShow, RoleEquipCardModel.Inst.roleSid = mRoleData.Sid);
    }

    private void OnAwakeClick(GameObject go)
    {
        // There are three cases: a role whose awaken view can be shown gets RoleAwakenView, an
        // already awakened role that cannot gets RoleAwakenSealedView, and any other role gets
        // RoleAwakeningView.
        if (HeroRoleModel.inst.RoleCanShowAwakenOrNot(mRoleData.Sid))
        {
            if (BaseView.isShow<CompositeAndEquipmentView>())
            {
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
                return;
            }

            CallBack<RoleAwakenView> cbk = cs =>
            {
                cs.InitAwakenInfo(mRoleData.Sid);
            };
            GetWidgets<RoleAwakenView>("HeroRoleWidgets/RoleAwakenView", cbk, transform);
        }
        else if (mRoleData.RoleAwakenOrNot && !HeroRoleModel.inst.RoleCanShowAwakenOrNot(mRoleData.Sid))
        {
            if (BaseView.isShow<CompositeAndEquipmentView>())
            {
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
                return;
            }

            CallBack<RoleAwakenSealedView> cbk = cs =>
            {
                cs.InitAwakenInfo(mRoleData.Sid);
            };
            GetWidgets<RoleAwakenSealedView>("HeroRoleWidgets/RoleAwakenSealedView", cbk, transform,false);
        }
        else
        {
            if (BaseView.isShow<CompositeAndEquipmentView>())
            {
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
                return;
            }

            CallBack<RoleAwakeningView> cbk = cs =>
            {
                cs.InitAwakeInfo(mRoleData.Sid);
            };
            GetWidgets<RoleAwakeningView>("HeroRoleWidgets/RoleAwakeningView", cbk, transform,false);
        }
    }


    void OnAdvancedClick(GameObject arg0)
    {
        SyncUiEvent show = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.AdvanceViewShow, show);
        show.TryFinish();
    }

    /// <summary>
    /// Opens the awakening view directly, without the composite-view check that OnAwakeClick makes.
    /// </summary>
    public void ShowRoleAwakeningView()
    {
        CallBack<RoleAwakeningView> cbk = cs =>
        {
            cs.InitAwakeInfo(mRoleData.Sid);
        };
        GetWidgets<RoleAwakeningView>("HeroRoleWidgets/RoleAwakeningView", cbk, transform,false);
    }

    public void UpdateData(bool isEquip = false, Def.ePropType ePropType = Def.ePropType.end)
    {
        mRoleData = HeroRoleModel.inst.mRoleData;
        mRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;

        // The card button stays hidden unless the force_card GM function is on.
        mRoleEquipCard.gameObject.SetActive(false);
        if (FunOpenModel.inst.CheckGMFun(GMFunEnum.force_card))
        {
            // A role with no card entry gets an empty five-slot array, so the slot checks below
            // can index it.
            if (!RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(mRoleData.Sid))
                RoleEquipCardModel.Inst.RoleCardDic.Add(mRoleData.Sid,
                    new RoleEquipCard.CardData[5]);
            var cfg = GameConfig.get<RoleEquipCardPosConditionCfg>(mRoleData.Sid);
            var funOpen = GameConfig.get<FunOpenConfig>("94");
            // Visibility depends on the player's level against the userLv of the config entry read
            // above; whether the button is enabled depends on the role's level against the first
            // slot's level.
            if (UserInfoModel.inst.Lv < funOpen.userLv)
                mRoleEquipCard.gameObject.SetActive(false);
            else
                mRoleEquipCard.gameObject.SetActive(true);
            if (mRoleData.Lv < cfg.Lv[0])
            {
                mRoleEquipCard.SetButtonState(UIButtonColor.State.Disabled, false);
                mCardRedPoint.SetActive(false);
            }
            else
            {
                mRoleEquipCard.SetButtonState(UIButtonColor.State.Normal, false);
                // The red point shows if some slot whose star, stage and level thresholds the role
                // meets is still empty, or if a free lottery is available. For example, with slot
                // 0's thresholds met by a level-20 role and that slot empty, the first pass lights
                // the point and stops. If no slot qualifies, the last pass leaves it off.
                for (int i = 0; i < cfg.Lv.Length; i++)
                {
                    if ((mRoleData.Star >= cfg.Star[i] && mRoleData.Stage >= cfg.Quality[i] &&
                         mRoleData.Lv >= cfg.Lv[i] &&
                         RoleEquipCardModel.Inst.RoleCardDic[mRoleData.Sid][i] == null)
                        || RoleEquipCardModel.Inst.CheckFreeLottery())
                    {
                        mCardRedPoint.SetActive(true);
                        break;
                    }
                    else mCardRedPoint.SetActive(false);
                }
            }
        }

        // Children are refreshed after mRoleData is set; the formation also receives the attribute
        // panel, whose SqTip1 and SqTip2 hold the last highlighted bonus.
        HeroRoleInfo.UpdateData(ePropType);
        mHeroRoleSqFjSx.UpdateData();
        mHeroEquipFormation.UpdateData(mRoleData, mRoleConfig, false, isEquip, mHeroRoleSqFjSx);

        // Without the awaken GM function the button is hidden. Otherwise the function-open check
        // runs, visibility follows CheckRoleAwakenEnable, and the red point shows only for a role
        // not yet awakened that can awaken now.
        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.awaken))
            _AwakenBtn.gameObject.SetActive(false);
        else
        {
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.RoleAwaken, _AwakenBtn.gameObject);
            _AwakenBtn.gameObject.SetActive(HeroRoleModel.inst.CheckRoleAwakenEnable(mRoleData.Sid));
            _AwakenBtn.transform.Find("point").gameObject.SetActive(!mRoleData.RoleAwakenOrNot &&
                                                                    HeroRoleModel.inst.CheckRoleCanAwakening(
                                                                        mRoleData.Sid, false));
        }

        CheckTalentState();

        // Finish runs last, after every child and button has been refreshed.
        Finish();
    }

    public override void Dispose()
    {
        base.Dispose();
        // The three children created in Init are disposed with this tab, so Dispose expects Init
        // to have run.
        HeroRoleInfo.Dispose();
        mHeroRoleSqFjSx.Dispose();
        mHeroEquipFormation.Dispose();
    }

    private void CheckTalentState(params object[] msg)
    {
        bool redShow = false;
        var inst = RoleTalentModel.inst;
        // The red point needs both the talent system open and this role's tier open; the button's
        // function-open check runs either way.
        var inOpen = inst.CheckOpen(false) && inst.CheckRoleOpenTalentTier(mRoleData.Sid);
        if (inOpen)
        {
            redShow = inst.CheckRoleTalentRedPoint(mRoleData.Sid);
        }
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.RoleTalent, mTalentBtn.gameObject);
        mTalentBtnRedPoint.SetActive(redShow);
    }
}
