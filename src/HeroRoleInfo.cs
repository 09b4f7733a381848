/*
 * Fills one panel of the hero screen for the hero selected in HeroRoleModel: name, level, exp bar,
 * fighting value, stars, star-up shard progress, position icon and the Jy, Sx, AdamWar, aptitude
 * and skin buttons. Init caches child nodes by path, Start wires clicks and subscribes global
 * events, and OnDestroy removes the same subscriptions. UpdateData is the main refresh. It reads
 * mRoleData and m_currentRoleConfig from the model, so those must be set first, then runs its
 * steps in a fixed order in which later visibility calls override earlier ones. m_lastLevel holds
 * the level last shown, so that a level change can play the level-up effect.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class HeroRoleInfo : BaseViewWidgets
{
    /// <summary>
    /// Holds the shard count needed for the next star; ShowSliderValue overwrites it from
    /// mRoleStarConfig.count on every refresh.
    /// </summary>
    private int mMaxChips = 20;
    /// <summary>
    /// Holds the level at the last refresh. UpdateData plays the level-up effect when the role's
    /// current level differs from it.
    /// </summary>
    private int m_lastLevel = 0;

    private Transform mTrans;
    private FUILabel mName;
    private GameObject mStars;

    private Transform mLv;
    private FUILabel mDjNum;
    private GameObject mZdlContent;
    private FUILabel m_fightingLabel;
    private UISlider mHsSlider;
    private UISlider mHsStoneSlider;
    private GameObject mHsContent;
    private FUIButton mJyBtn;
    private FUIButton mSxBtn;
    private GameObject mMj;
    private GameObject mMjsx;
    private GameObject mMx;

    private FUIProgress m_expSlider;
    private UISprite mZw;
    private FUILabel mDescEx;
    private UISprite mCorner;
    private FUILabel mMaxLvLabel;
    private UISprite mBack;
    private FUILabel mAptitudeLab;
    private FUIButton mAdamWarBtn;
    private GameObject mAdamWarBtnRedPoint;
    private FUIButton mUpAptitudeBtn;
    private GameObject mUpAptitudeBtnRed;

    /// <summary>
    /// Role and config are copied from HeroRoleModel at the start of each UpdateData.
    /// </summary>
    private RoleData mRoleData;
    private RoleConfig mRoleConfig;
    private RoleStarConfig mRoleStarConfig;
    private RoleUniversalDebrisConfig mRoleUniversalDebrisConfig;
    /// <summary>
    /// Holds the number parsed from the stage sprite name in UpdateData.
    /// </summary>
    private int mProductOrder;
    /// <summary>
    /// mHeroChips is the displayed total (own shards plus universal shards) clamped to mMaxChips.
    /// mExpStoneChips counts only the hero's own shard item, and mExpUdChips counts only the
    /// universal shard item.
    /// </summary>
    private int mHeroChips;
    private int mExpStoneChips;
    private int mExpUdChips;

    private GameObject m_levelUpEffect;
    private bool mOpenAdamWar;
    /// <summary>
    /// mHeroUpStarTemp is the template for the star-up panel. mHeroUpStarView is set on the first
    /// Sx click, and from then on UpdateData keeps it in sync.
    /// </summary>
    private Transform mHeroUpStarTemp;
    private HeroUpStarView mHeroUpStarView;

    private UISprite mSkinFont;
    private FUIButton mSkinBtn;

    /// <summary>
    /// Every path here is relative to this widget's transform, and most sit under "Content/". A
    /// missing node makes Find return null and the following member access fail.
    /// </summary>
    public override void Init()
    {
        base.Init();

        mTrans = transform;
        string path = "Content/";
        mName = Utils.FindObj<FUILabel>(mTrans, path + "Name");
        mStars = mTrans.Find(path + "Stars").gameObject;
        mLv = Utils.FindObj<Transform>(mTrans, path + "Lv");
        mDjNum = Utils.FindObj<FUILabel>(mLv, "DjNum");
        mZdlContent = mTrans.Find(path + "ZdlContent").gameObject;
        m_fightingLabel = mZdlContent.transform.Find("FightingLabel").GetComponent<FUILabel>();
        mHsContent = mTrans.Find(path + "HsContent").gameObject;
        mHsSlider = Utils.FindObj<UISlider>(mHsContent.transform, "Slider");
        mHsStoneSlider = Utils.FindObj<UISlider>(mHsContent.transform, "Slider1");
        mJyBtn = Utils.FindObj<FUIButton>(mTrans, path + "JyBtn");
        mSxBtn = Utils.FindObj<FUIButton>(mTrans, path + "SxBtn");
        mMj = mTrans.Find(path + "Mj").gameObject;
        mMjsx = mTrans.Find(path + "Mjsx").gameObject;
        mMx = mTrans.Find(path + "Mx").gameObject;

        m_expSlider = mTrans.Find("Content/expSlider").GetComponent<FUIProgress>();
        mZw = Utils.FindObj<UISprite>(mTrans, "Content/Zw/Icon");
        mCorner = Utils.FindObj<UISprite>(mTrans, "Content/Zw/Corner");
        mDescEx = Utils.FindObj<FUILabel>(mTrans, "Content/Zw/DescEx");
        mBack = Utils.FindObj<UISprite>(mTrans, "Content/Zw/Back");
        mMaxLvLabel =mTrans.Find("Content/MaxLv").GetComponent<FUILabel>();
        mAptitudeLab = Utils.FindObj<FUILabel>(mTrans, "Content/Zw/Hint/AptitudeLab");

        // The star-up template is taken from the view's shared transform table by the key
        // "HeroUpStar".
        mHeroUpStarTemp = ViewInfo.TransfDic["HeroUpStar"];
        mAdamWarBtn = mTrans.Find("Content/AdamWarBtn").GetComponent<FUIButton>();
        mAdamWarBtnRedPoint = mAdamWarBtn.transform.Find("red").gameObject;

        mUpAptitudeBtn = mTrans.Find("Content/Zw/upAptitudeBtn").GetComponent<FUIButton>(); //进阶按钮
        mUpAptitudeBtnRed = mUpAptitudeBtn.transform.Find("red").gameObject;

        mSkinBtn = this.find<FUIButton>(mTrans, "Content/Skin");
        mSkinFont = this.find<UISprite>(mSkinBtn.gameObject, "Sprite");

        // The level-up effect starts hidden and is only switched on when a level change is seen.
        m_levelUpEffect = mTrans.Find("RoleEffect").gameObject;
        m_levelUpEffect.SetActive(false);
    }
    protected override void Awake()
    {
        base.Awake();
        // The baseline comes from the model's selected role, so HeroRoleModel.inst.mRoleData must
        // be set before this widget wakes.
        m_lastLevel = HeroRoleModel.inst.mRoleData.Lv;
    }

    protected override void Start()
    {
        base.Start();
        mMaxLvLabel.text = Lang.get("ScriptLang_310");

        mSxBtn.OnClickCallback = (arg0) => OnSxBtnClick(arg0);
        mAdamWarBtn.OnClickCallback =(arg)=>GotoAdamWarClickEvent(arg);
        mUpAptitudeBtn.OnClickCallback = (go) => OnUpAptitudeBtnClick(go);//进阶按钮;
        // Each subscription here has a matching removal in OnDestroy. All four currency events
        // recompute the AdamWar red point because its cost check depends on gold and other
        // currencies.
        GlobalEvent.add(eRoleDataEvent.RoleFightingUpdate, UpdateFightValue);
        GlobalEvent.add(eEventName.RoleInfoUpgradeRefresh, OnRefreshRoleInfo);
        GlobalEvent.add(eEventName.AdamWarLevelUpSuccess, UpdateFightValue);
        GlobalEvent.add(eEventName.AddGlod, AdamWarBtnRedPoint);
        GlobalEvent.add(eEventName.AddDiamond, AdamWarBtnRedPoint);
        GlobalEvent.add(eEventName.UserGoldCoinChange, AdamWarBtnRedPoint);
        GlobalEvent.add(eEventName.UserRmbChange, AdamWarBtnRedPoint);

        mSkinBtn.OnClickCallback = (go) =>
            {
                // The current skin is stored in RoleSkinModel before the skin view is asked to
                // show, so that view opens on this hero's skin.
                RoleSkinModel.inst.Current = RoleSkinModel.inst.GetSkinWithSid(mRoleData.Sid);
                GlobalEvent.dispatch(eEventName.RoleSkinShow);
            };
    }

	protected override void OnDestroy(){
		base.OnDestroy();
		// The same handler delegates are removed, so a destroyed widget no longer receives these
		// events.
		GlobalEvent.remove(eRoleDataEvent.RoleFightingUpdate, UpdateFightValue);
		GlobalEvent.remove(eEventName.RoleInfoUpgradeRefresh, OnRefreshRoleInfo);
		GlobalEvent.remove(eEventName.AdamWarLevelUpSuccess, UpdateFightValue);
		GlobalEvent.remove(eEventName.AddGlod, AdamWarBtnRedPoint);
		GlobalEvent.remove(eEventName.AddDiamond, AdamWarBtnRedPoint);
		GlobalEvent.remove(eEventName.UserGoldCoinChange, AdamWarBtnRedPoint);
		GlobalEvent.remove(eEventName.UserRmbChange, AdamWarBtnRedPoint);
	}

    /// <summary>
    /// Lets a caller set the comparison baseline. Passing the role's current level stops the next
    /// UpdateData from playing the level-up effect.
    /// </summary>
    public void OnSetLastLevel(int _level)
    {
        m_lastLevel = _level;
    }

    /// <summary>
    /// Updates the data.
    /// </summary>
    /// <param name="ePropType">E prop type.</param>
    public void UpdateData(Def.ePropType ePropType)
    {
        // Both values come from the shared model, so HeroRoleController.onShow or another writer
        // must have filled them first.
        mRoleData = HeroRoleModel.inst.mRoleData;
        mRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;

        RefreshExpSlider(mRoleData);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroUpLevel, mJyBtn.gameObject);

        // The stage sprite name is split on '-' and its first part is parsed as an integer.
        mProductOrder = GameUtils.GetRoleStageSpriteName(mRoleData).Split('-')[0].ToInt();
        // Each refresh starts from a default state (Mj and Mjsx hidden, Jy shown with its normal
        // click) that the level checks below may change.
        mMj.SetActive(false);
        mMjsx.SetActive(false);
        mJyBtn.gameObject.SetActive(true);
        mJyBtn.OnClickCallback = (arg0) => OnJyBtnClick(arg0);

        mDjNum.text = "1";


        if (mRoleData != null)
        {
            mName.text = mRoleData.GetName(true, true);

			GameUtils.SetFUILabelPropByStage1(mRoleData.Stage, mName);

            // Turning the effect off and on restarts it. Any pending hide timer is removed and a
            // new one is added, so the hide counts from the latest level change.
            if (m_lastLevel != mRoleData.Lv)
            {
                m_levelUpEffect.SetActive(false);
                m_levelUpEffect.SetActive(true);

                GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);

                if (SetTimeout.contains(HideLevelUpEffect))
                {
                    SetTimeout.remove(HideLevelUpEffect, false);
                }
                SetTimeout.add(1, HideLevelUpEffect, true, true);

            }
            mDjNum.text = mRoleData.Lv.ToString();

            // RoleMaxLv is the global cap and MaxLv is this hero's own current cap. For example,
            // with RoleMaxLv 100, MaxLv 60 and Lv 60, the second branch runs: the bar is full,
            // Mjsx shows, and Jy stays visible but its click only shows a tip.
            if (HeroRoleModel.inst.RoleMaxLv <= mRoleData.Lv)
            {
                mMj.SetActive(true);
                mJyBtn.gameObject.SetActive(false);
                m_expSlider.SetMaxValue(1);
                m_expSlider.SetValue(1);
            }
            else if (mRoleData.MaxLv <= mRoleData.Lv)
            {
                m_expSlider.SetMaxValue(1);
                m_expSlider.SetValue(1);
                mMjsx.SetActive(true);
                mJyBtn.OnClickCallback = delegate (GameObject obj)
                {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_RoleIsMax"), Vector3.zero);
                };
            }
            // Props for the requested type are recomputed before the baseline moves to the current
            // level.
            mRoleData.OnUpdateProp(ePropType);

            m_lastLevel=mRoleData.Lv;
        }
        mRoleData.OnUpdateProp(Def.ePropType.FeteGod);

        // When mIsRefresh is set, the fighting value counts up to the new value over 0.1 seconds.
        // Otherwise the label is set directly.
        if (HeroRoleModel.inst.mIsRefresh)
        {
            TweenLabelNumber.Begin(m_fightingLabel.gameObject, 0.1f, mRoleData.Fighting);//战力变化时。有一个特特效的变化过程
        }
        else
        {
            m_fightingLabel.text = mRoleData.Fighting.ToString();
        }
        mZw.spriteName = GameUtils.GetRolePosSpriteName(mRoleConfig);

        mCorner.spriteName = mRoleConfig.Corner;
        string roleDesc = mRoleConfig.descEx;
        mDescEx.text = roleDesc;

        // The coroutine only waits for the end of the frame.
        StartCoroutine(WaitSetWidgetWidth());

        // GetStarLvBaseData must run before ShowSliderValue, because the slider reads
        // mRoleStarConfig and mRoleUniversalDebrisConfig.
        GetStarLvBaseData();
        SetStarsShow();

        ShowSliderValue();

        //更新英雄升星布局
        if (null != mHeroUpStarView)
        {
            mHeroUpStarView.UpdateData(mRoleData);
        }
        // This runs after ShowSliderValue and overrides the visibility it set for mMx, mSxBtn and
        // mHsContent.
        WidgetActiveController();

        // The shown aptitude is the base aptitude plus AddQualifications. For example, a base of
        // "12" with 2 added shows 14.
        mAptitudeLab.text = (mRoleData.baseData.Aptitude.ToInt()+mRoleData.AddQualifications).ToString();

        //如果界面要直接进入升级界面
        if (HeroRoleModel.inst.showUpLevelPanel) OnJyBtnClick(null);
        //如果界面要直接进入升星界面
        if (HeroRoleModel.inst.showUpStarPanel) OnSxBtnClick(null);
        
        // Skin and aptitude buttons are refreshed last, after all other visibility changes.
        CheckSkinState();
        //进阶按钮
        SetUpAptitudeBtnShowOrHide();
    }
    
    private System.Collections.IEnumerator WaitSetWidgetWidth()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The Unity object check stops a timer firing after destruction from touching the effect.
    /// </summary>
    private void HideLevelUpEffect()
    {
        if (this)
            m_levelUpEffect.SetActive(false);
    }
    /// <summary>
    /// Sets the stars show.
    /// </summary>
    private void SetStarsShow()
    {
        // Stars S0 to S6 are lit while their index is below the star count. For example, 3 stars
        // lights S0 to S2 and greys S3 to S6. If the role is null, the config's originalStar is
        // used instead.
        for (int i = 0; i < HeroRoleModel.inst.MAXSTARCOUNT; i++)
        {
            UISprite star = Utils.FindObj<UISprite>(mStars.transform, "S" + i);
            int mOriginalStar = mRoleConfig.originalStar;
            if (mRoleData != null) mOriginalStar = mRoleData.Star;
            if (i < mOriginalStar)
            {
                star.spriteName = "star_new";
            }
            else
            {
                star.spriteName = "star_new_grey";
            }
        }
    }

    /// <summary>
    /// Shows the slider value.
    /// </summary>
    private void ShowSliderValue()
    {
        // This check also drives the Sx button's state for the feature; its result only decides
        // whether the button is shown below.
        bool isOpenSx = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroUpStar, mSxBtn.gameObject);

        // Below the maximum star the shard progress is shown; at the maximum it is replaced by Mx.
        if (mRoleData.Star < HeroRoleModel.inst.MAXSTARCOUNT)
        {
            mSxBtn.GetComponent<UISprite>().spriteName = "new_btn_up_normal";
            mSxBtn.normalSprite = "new_btn_up_normal";
			if(isOpenSx)
            	mSxBtn.gameObject.SetActive(true);
            mMx.gameObject.SetActive(false);
            Utils.FindObj<UILabel>(mHsSlider.transform, "Label").gameObject.SetActive(true);

            // The hero's own shard item comes from the star config. The universal shard item is
            // picked by AddQualifications and is only looked up when the universal config exists
            // and isCanUse is true.
            ItemData stoneItemData = BagModel.inst.GetItemBySid(mRoleStarConfig.tId);
            ItemData udItemData=null;
            if (mRoleUniversalDebrisConfig != null&&mRoleUniversalDebrisConfig.isCanUse)
            {
                udItemData = BagModel.inst.GetItemBySid(mRoleUniversalDebrisConfig.itemID[mRoleData.AddQualifications]);
            }
            // For example, with count 20, 12 own shards and 10 universal shards: the total of 22
            // is clamped to 20, the main slider is 1.0, the stone slider is 0.6, the label reads
            // "20/20" and the effect is on.
            mMaxChips = mRoleStarConfig.count;
            mHeroChips = 0;
            mExpStoneChips = 0;
            mExpUdChips = 0;
            // When no shards are needed, both sliders are 0 and the label reads "0/0".
            if (mMaxChips == 0)
            {
                mHeroChips = 0;
                mHsSlider.value = 0;
                mHsStoneSlider.value = 0;
            }
            else
            {
                if (stoneItemData != null)
                {
                    mExpStoneChips = stoneItemData.count;
                }
                if (udItemData != null)
                {
                    mExpUdChips = udItemData.count;
                }
                mHeroChips = mExpStoneChips + mExpUdChips;
            }
            if (mHeroChips >= mMaxChips)
            {
                mHeroChips = mMaxChips;
            }
            // The check on mMaxChips prevents a division by zero.
            if (mMaxChips != 0)
            {
                mHsSlider.value = (mHeroChips * 1f) / mMaxChips;
                mHsStoneSlider.value = (mExpStoneChips * 1f) / mMaxChips;
            }
            Utils.FindObj<UILabel>(mHsSlider.transform, "Label").text = mHeroChips + "/" + mMaxChips;
            GameObject mEffect = mSxBtn.transform.Find("effect").gameObject;
            if (mRoleData.Star < HeroRoleModel.inst.MAXSTARCOUNT)
            {
                // The effect shows only when the clamped total equals the requirement.
                mEffect.SetActive(mHeroChips == mMaxChips);
            }
        }
        else
        {
            // At the maximum star the stone slider is full, Sx is hidden, Mx is shown and the
            // count label is hidden.
            mHsStoneSlider.value = 1;
            mSxBtn.gameObject.SetActive(false);
            mMx.gameObject.SetActive(true);
            Utils.FindObj<UILabel>(mHsSlider.transform, "Label").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each call creates a new star-up panel under this widget's grandparent. The panel fades its
    /// alpha from 0 to 1 over 0.5 seconds while moving to (120, 0, 0). UpdateData also calls this
    /// with null when the model requests the star-up panel.
    /// </summary>
    public void OnSxBtnClick(GameObject arg0)
    {
        mHeroUpStarView = GetWidgets<HeroUpStarView>(mHeroUpStarTemp, transform.parent.parent);
        mHeroUpStarView.UpdateData(mRoleData);
        TweenAlpha tweenAlpha = mHeroUpStarView.gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0;
        tweenAlpha.to = 1;
        tweenAlpha.duration = 0.5f;

        iTween.MoveTo(mHeroUpStarView.gameObject, new Vector3(120, 0, 0), 0.5f);
    }

    /// <summary>
    /// The star config key joins the Sid and the star number as text. For example, Sid "100001"
    /// with Star 3 gives "1000013". A missing universal config is only logged, and ShowSliderValue
    /// then skips the universal shards.
    /// </summary>
    private void GetStarLvBaseData()
    {
        if (mRoleData != null)
        {
            mRoleStarConfig = Config.getConfig<RoleStarConfig>()[mRoleData.Sid + mRoleData.Star] as RoleStarConfig;
            mRoleUniversalDebrisConfig = Config.get<RoleUniversalDebrisConfig>(mRoleData.Sid);
            if (mRoleUniversalDebrisConfig == null) {
                // 需要配置
                Log.error(mRoleData.Sid, "RoleUniversalDebrisConfig", "未配置");
            }
        }
    }

    /// <summary>
    /// With no arguments, the baseline is reset to the current level before a full refresh, so no
    /// effect plays. With a RoleData argument, only the exp bar is redrawn, using that role.
    /// </summary>
    private void OnRefreshRoleInfo(params object[] args)
    {
        if (args == null || args.Length == 0)
        {
            m_lastLevel = HeroRoleModel.inst.mRoleData.Lv;
            UpdateData(Def.ePropType.All);
        }
        else
        {
            RoleData roleData = (RoleData)args[0];
            RefreshExpSlider(roleData);
        }
    }

    /// <summary>
    /// At level 1 or below, the bar's maximum is GetLvNeedExp(Lv) and its value is the total exp.
    /// At higher levels it shows only the span between GetLvNeedExp(Lv-1) and GetLvNeedExp(Lv). For
    /// example, with need(4)=300, need(5)=500, Lv 5 and Exp 420, the bar reads 120/200.
    /// </summary>
    private void RefreshExpSlider(RoleData _roledata)
    {
        long exp = _roledata.Exp;

        if (_roledata.Lv - 1 <= 0)
        {
            m_expSlider.SetMaxValue(_roledata.GetLvNeedExp(_roledata.Lv));
            m_expSlider.SetValue(exp);
        }
        else if (_roledata.Lv == _roledata.MaxLv)
        {
            int maxCount = _roledata.GetLvNeedExp(_roledata.Lv) - _roledata.GetLvNeedExp(_roledata.Lv - 1);
            long curLvCount = (_roledata.Exp - _roledata.GetLvNeedExp(_roledata.Lv - 1));
            // At the hero's level cap, any exp at or beyond the span shows a full 1/1 bar instead
            // of overflowing.
            if (curLvCount >= maxCount)
            {
                m_expSlider.SetMaxValue(1);
                m_expSlider.SetValue(1);
            }
            else
            {
                m_expSlider.SetMaxValue(maxCount);
                m_expSlider.SetValue(curLvCount);
            }   
        }
        else
        {
            m_expSlider.SetMaxValue(_roledata.GetLvNeedExp(_roledata.Lv) - _roledata.GetLvNeedExp(_roledata.Lv - 1));
            m_expSlider.SetValue(_roledata.Exp - _roledata.GetLvNeedExp(_roledata.Lv - 1));
        }
    }
    /// <summary>
    /// Raises the jy button click event.
    /// </summary>
    /// <param name="arg0">Argument 0.</param>
    private void OnJyBtnClick(GameObject arg0)
    {
        // Pending batched skill and grade-up requests are sent before the Jy panel opens.
        HeroRoleModel.inst.SendSkillUp();
        HeroRoleModel.inst.SendGradeUp(null);

        BaseView.getView<HeroRoleView>().ShowJy();
    }
    /// <summary>
    /// true 意味着有这个功能，false没有
    /// </summary>
    /// <returns><c>true</c>, if open adam war was checked, <c>false</c> otherwise.</returns>
    private bool CheckOpenAdamWar()
    {
        // The panel only applies when the AdamWar feature is open and the role meets
        // CheckRoleOpenAdamWar (star equal to the StarToStone length).
        bool isAdamWar = HeroRoleModel.inst.CheckAdamWar();
        if (isAdamWar)
            isAdamWar = HeroRoleModel.inst.CheckRoleOpenAdamWar(mRoleData);
        return isAdamWar;
    }

    private void WidgetActiveController()
    {
        // The GM switch can turn the panel off even when the other checks pass. When it is on,
        // shard progress and Sx are hidden and the AdamWar button with its red point replaces
        // them.
        mOpenAdamWar = CheckOpenAdamWar();
        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.adam_war, false))
            mOpenAdamWar = false;
        if (mOpenAdamWar)
        {
            mMx.SetActive(false);
            mHsContent.SetActive(false);
            mSxBtn.gameObject.SetActive(false);
            mAdamWarBtn.gameObject.SetActive(true);
            AdamWarBtnRedPoint();
        }
        else
        {
            // Shard content stays visible in both star cases; Mx is added only at the maximum
            // star.
            if (mRoleData.Star < HeroRoleModel.inst.MAXSTARCOUNT)
            {
                mMx.SetActive(false);
                mHsContent.SetActive(true);
            }
            else
            {
                mMx.SetActive(true);
                mHsContent.SetActive(true);
            }

			mSxBtn.gameObject.SetActive(mRoleData.Star < HeroRoleModel.inst.MAXSTARCOUNT);
            mAdamWarBtn.gameObject.SetActive(false);
        }
    }

    private void GotoAdamWarClickEvent(GameObject go)
    {
        // Pending batched requests are sent first, as in OnJyBtnClick.
        HeroRoleModel.inst.SendSkillUp();
        HeroRoleModel.inst.SendGradeUp(null);
        //检查的更精准一点：与开放同一界面是否打开
        if (!HeroRoleModel.inst.CheckAdamWar())
        {
			// When the feature is locked, the tip shows that feature's unlock description.
			FunOpenConfig lfoc = FunOpenManager.GetInstance().GetUnlockFunOpenConfigByFunID(((int)eFunOpenType.AdamWar).ToString());
			GlobalEvent.dispatch(eEventName.SmallTipsShow, lfoc.opendescribe, Vector3.zero);
            return;
        }

        // A hero with no adamWar ids gets a tip instead of the view.
        if (null == mRoleData.baseData.adamWar || mRoleData.baseData.adamWar.Length == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("AdamWar_Tops_6"), Vector3.zero);
            return;
        }

        (RootView as HeroRoleView).GetAdamWarView();
    }
    /// <summary>
    /// 战力刷新
    /// </summary>
    /// <param name="args">Arguments.</param>
    private void UpdateFightValue(params object[] args)
    {
        // The event may carry a Sid string, a RoleData, or a RoleData in the second slot. The
        // label updates only when that role has the displayed hero's Sid, and it shows
        // mRoleData.Fighting.
        if (args == null) return;
        // 区分场景，event.param能传递多种参数类型
        // 这里是数据里的战力发生变化，传入的是Sid
        RoleData roleData = null;
        if (args[0] is string)
            roleData = BagModel.inst.GetRoleDataBySid(args[0] as string);
        else if (args[0] is RoleData)
            roleData = args[0] as RoleData;
        else if (args.Length > 1 && args[1] is RoleData)
            roleData = args[1] as RoleData;
        if (mRoleData != null && roleData != null && mRoleData.Sid.Equals(roleData.Sid))
        {
            if (HeroRoleModel.inst.mIsRefresh)
            {
                TweenLabelNumber.Begin(m_fightingLabel.gameObject, 0.1f, mRoleData.Fighting);//战力变化时。有一个特特效的变化过程
            }
            else
            {
                m_fightingLabel.text = mRoleData.Fighting.ToString();
            }
        }
        // 战力变化,红点需要重新计算
        AdamWarBtnRedPoint();
    }
    /// <summary>
    /// 神器升级是否满足条件的红点
    /// </summary>
    /// <param name="args">Arguments.</param>
    private void AdamWarBtnRedPoint(params object[] args)
    {
        // The red point shows only when the feature is open and the hero has an AdamWar entry it
        // can afford to upgrade.
        bool isRed = HeroRoleModel.inst.CheckAdamWar();
        if (isRed)
            isRed = HeroRoleModel.inst.CheckRoleUpgradeAdamWar(mRoleData);
        mAdamWarBtnRedPoint.SetActive(isRed);
    }
    //皮肤相关
    private void CheckSkinState()
    {
        RoleSkinModel model = RoleSkinModel.inst;
        // The skin button is visible only when RoleSkinModel reports skins are open for this hero.
        bool roleHasSkin = model.CheckRoleOpen(mRoleData.Sid);
        mSkinBtn.gameObject.SetActive(roleHasSkin);
    }
    /// <summary>
    /// 进阶按钮。是否可见
    /// </summary>
    private void SetUpAptitudeBtnShowOrHide()
    {
        // The button is hidden when the feature is closed or the hero has no
        // QualificationsUpHeroConfig row. Otherwise it is shown only while AddQualifications is 0
        // or less.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.QualificationsUp, null) ||
            !GameConfig.contains<QualificationsUpHeroConfig>(mRoleData.Sid))
        {
            mUpAptitudeBtn.gameObject.SetActive(false);
        }
        else
        {
            if (mRoleData.AddQualifications <= 0)
            {
                mUpAptitudeBtn.gameObject.SetActive(true);
                CheckUpAptitudeBtnRed();
            }
            else
                mUpAptitudeBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 进阶按钮。
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnUpAptitudeBtnClick(GameObject go)
    {
        // Once the hero has added qualifications, a click only shows a tip.
        if (mRoleData.AddQualifications > 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("QualificationsUp_tips12"));
        }
        else
            (RootView as HeroRoleView).ShowAptitudeUpView();
    }
    /// <summary>
    /// 进阶按钮——》红点。
    /// </summary>
    private void CheckUpAptitudeBtnRed()
    {
        // The red point is always switched off.
        mUpAptitudeBtnRed.SetActive(false);
    }
}
