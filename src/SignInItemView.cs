/*
 * Shows one sign-in reward slot and turns clicks on it into sign-in requests. Awake caches child
 * widgets by path. SetBaseConfigData fills the slot from a reward config and finishes an async
 * handle once the icon loads. CheckState asks SignInModel for the slot's state and sets the
 * markers and effects to match. In the month area, a short click goes through OnCallSignIn, which
 * either shows a tip or dispatches SignInCallServer with the area type and state; holding the
 * press shows a goods tooltip instead. Update hides hero effects when the slot scrolls outside a
 * fixed vertical band of its panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInItemView : BaseViewWidgets
{
    private Transform mTransform;
    private FUITexture mIcon;                      //图标
    private GameObject mRepairFlagGO;              //补签标记
    private GameObject mFinishedFlagGO;            //已签到标记
    private FUILabel mCountLabel;                  //总的数量
    private FUILabel mDoubleLabel;                 //VIP成倍的倍数
    private FUIButton mSignInBtn;                //按钮
    GameObject mDoubleUnFinishBG;
    GameObject stoneBg;
    GameObject chipsBg;
    UISprite mBackItem;
    Transform mHeroPatchEffect;
    UISprite m_stage;
    UISprite m_stageBg;
    GameObject m_redPoint;
    Transform m_commonEffect;
    FUILabel m_vipCount_1;
    UIGrid mHeroStarGrid;
    SignRewardItemConfigData mBaseConfigData;
    public SignInItemAreaType itemAreaType;
    Transform m_panel;
    Vector3 m_tranPos;     //cache tran pos
    SignInState mSignInState;
    SignInData mRewardData;

    /// <summary>
    /// 重置签到状态，根据日期和vip
    /// </summary>
    public void CheckState()
    {
        // The state is recomputed each time, and all four markers are hidden first, so only the
        // current state's markers end up visible.
        mSignInState = SignInModel.Inst.GetSignInStateByConfigData(mBaseConfigData);
        mRepairFlagGO.SetActive(false);
        mFinishedFlagGO.SetActive(false);
        mDoubleUnFinishBG.SetActive(false);
        m_redPoint.SetActive(false);
        switch (mSignInState)
        {
            case SignInState.signed:
                mFinishedFlagGO.SetActive(true);
                SetEffectState(false);
                break;
            case SignInState.signedNoDoubleReward:
                //可补签
                mDoubleUnFinishBG.SetActive(true);
                // The double-reward effect shows only when VIP meets the config level, e.g. level
                // 3 with VIP 2 leaves it off.
                if (UserInfoModel.inst.vip >= mBaseConfigData.doubleFlagVipLevel)
                {
                    //vip等级符合，补签特效存在
                    SetEffectState(true);
                }
                else
                {
                    SetEffectState(false);
                }
                break;
            case SignInState.canSign:
                // A signable slot uses the hero effect for role rewards and the common effect
                // otherwise, plus the red point.
                SetEffectState(true, mBaseConfigData.goodsResType == Def.GoodsResType.role);
                m_redPoint.SetActive(true);
                break;
            case SignInState.preRepair:
                //可补签
                mRepairFlagGO.SetActive(true);
                SetEffectState(true);
                break;
            case SignInState.noSignAndNoRepair:
                //什么都不处理
                break;
            case SignInState.repair:
                //补签
                mRepairFlagGO.SetActive(true);
                SetEffectState(true);
                break;
        }
        // Role rewards always reapply the last open flag with the hero variant, overriding the
        // common effect set by the branches above.
        if (mBaseConfigData.goodsResType == Def.GoodsResType.role) SetEffectState(m_isOpen, true);
    }

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        // Each of these child paths must exist under the slot, since the results are used without
        // null checks.
        mIcon = mTransform.Find("Icon").GetComponent<FUITexture>();
        mRepairFlagGO = mTransform.Find("RepairSignIn").gameObject;
        mFinishedFlagGO = mTransform.Find("Finished").gameObject;
        mCountLabel = mTransform.Find("CountLabel").GetComponent<FUILabel>();
        mDoubleLabel = mTransform.Find("DoubleTipLabel").GetComponent<FUILabel>();
        m_vipCount_1 = mTransform.Find("DoubleTipLabel/count_1").GetComponent<FUILabel>();
        mHeroStarGrid = mTransform.Find("starGrid").GetComponent<UIGrid>();
        mHeroPatchEffect = mTransform.Find("Effect/HeroEffect");
        m_commonEffect = mTransform.Find("Effect/CommonEffect");
        mSignInBtn = base.gameObject.GetComponent<FUIButton>();
        mDoubleUnFinishBG = mTransform.Find("DoubleUnFinish").gameObject;
        mBackItem = Utils.FindObj<UISprite>(this.transform, "BackGround/back_item");
        stoneBg = mTransform.Find("Icon/stoneBg").gameObject;
        chipsBg = mTransform.Find("Icon/chipsBg").gameObject;
        m_stage = mTransform.Find("Icon/stage").GetComponent<UISprite>();
        m_stageBg = mTransform.Find("Icon/stage/stagebg").GetComponent<UISprite>();
        m_redPoint = mTransform.Find("RedPoint").gameObject;
    }

    public void SetBaseConfigData(SignRewardItemConfigData baseConfigData,AsyncCombiner.AsyncHandle handle,UIPanel _panel = null)
    {
        // Without a panel, m_panel stays null and CheckEffectActive does nothing.
        if (_panel != null) m_panel = _panel.transform;
        mBaseConfigData = baseConfigData;
        mTransform.name = baseConfigData.propID.ToString();
        mCountLabel.gameObject.SetActive(true);
        mCountLabel.text = mBaseConfigData.rewardCount.ToString();
        mBackItem.gameObject.SetActive(true);
        // A doubleFlagVipLevel of zero or less means no VIP doubling, so the doubling label is
        // hidden.
        if (mBaseConfigData.doubleFlagVipLevel > 0)
        {
            mDoubleLabel.gameObject.SetActive(true);
            m_vipCount_1.text = mBaseConfigData.doubleFlagVipLevel.ToString();
            m_vipCount_1.fontSize = 12;
            mDoubleLabel.text = Lang.get("ClothTrialView_tips4");
        }
        else
        {
            mDoubleLabel.gameObject.SetActive(false);
        }
        stoneBg.gameObject.SetActive(false);
        chipsBg.gameObject.SetActive(false);
        // A propID of 0 skips the background and stage setup; an ID missing from ItemConfig shows
        // the stone background with its piece marker hidden.
        if (mBaseConfigData.propID != 0)
        {
            if (GameConfig.contains<ItemConfig>(mBaseConfigData.propID.ToString()))
            {
                ItemConfig Item = GameConfig.get<ItemConfig>(mBaseConfigData.propID.ToString());
                // Stage sprites and the stone or chip background are set only for item-type
                // rewards, and only when the hero effect child was found.
                if (baseConfigData.goodsResType == Def.GoodsResType.item && mHeroPatchEffect)
                {
                    if (Item != null)
                    {
                        if (Item.childType == ItemChildType.saintStone)
                        {
                            stoneBg.gameObject.SetActive(true);
                        }
                        if (Item.childType == ItemChildType.equipChip)
                        {
                            chipsBg.gameObject.SetActive(true);
                        }
                        var stageinfo = GameUtils.GetItemStage(Item.id);
                        m_stage.spriteName = stageinfo.stage;
                        m_stageBg.spriteName = stageinfo.bg;
                    }
                }
            }
            else
            {
                stoneBg.gameObject.SetActive(true);
                chipsBg.gameObject.SetActive(false);
                stoneBg.transform.Find("piece").gameObject.SetActive(false);
            }
        }

        mHeroStarGrid.gameObject.SetActive(false);
        // Role rewards show the star grid in place of the count label.
        if (baseConfigData.goodsResType == Def.GoodsResType.role)
        {
            SetRoleStar(baseConfigData.heroStar);
            mCountLabel.gameObject.SetActive(false);
        }
            
        mIcon.load(mBaseConfigData.icon,()=>
            {
                // The async handle is finished inside the icon's load callback, so whoever
                // combines these handles waits for this icon.
                handle.Finish();
            },true);
        mSignInState = SignInModel.Inst.GetSignInStateByConfigData(mBaseConfigData);
        // Only a signable month slot starts the auto-sign coroutine.
        if (mSignInState.Equals(SignInState.canSign) && itemAreaType == SignInItemAreaType.monthItemArea) StartCoroutine(TryAutoSignIn());
    }

    public void SetRewardDataAndBaseConfigData(SignInData rewadData,SignRewardItemConfigData baseConfigData)
    {
        mRewardData = rewadData;
        mBaseConfigData = baseConfigData;
        mHeroStarGrid.gameObject.SetActive(false);
        if (baseConfigData.goodsResType == Def.GoodsResType.role)
        {
            // The config's star count is copied into the reward data so later role displays use
            // it.
            mRewardData.heroStar = baseConfigData.heroStar;
            SetRoleStar(baseConfigData.heroStar);
            mCountLabel.gameObject.SetActive(false);
        }
            
    }

    public bool isHero
    {
        get
        {
            if (mRewardData != null)
            {
                return mRewardData.IsHero;
            }
            return false;
        }
    }

    /// <summary>
    /// These two flags hold the last arguments passed to SetEffectState, which CheckState and
    /// CheckEffectActive read back.
    /// </summary>
    bool m_isOpen = false;
    bool m_isHero = false;
    public void SetEffectState(bool open,bool isrole = false)
    {
        // If either effect child is missing, nothing changes, and the cached flags keep their old
        // values.
        if (mHeroPatchEffect == null || m_commonEffect == null) return;
        if (!open)
        {
            mHeroPatchEffect.gameObject.SetActive(false);
            m_commonEffect.gameObject.SetActive(false);
        }
        else
        {
            if (isrole)
            {
                mHeroPatchEffect.gameObject.SetActive(true);
                m_commonEffect.gameObject.SetActive(false);
            }
            else
            {
                mHeroPatchEffect.gameObject.SetActive(false);
                m_commonEffect.gameObject.SetActive(true);
            }
        }
        m_isOpen = open;
        m_isHero = isrole;
    }

    /// <summary>
    /// 是否是武将碎片
    /// </summary>
    public bool isHeroChange
    {
        get
        {
            if (mRewardData != null)
            {
                return mRewardData.IsHeroChange;
            }
            return false;
        }
    }

    public SignInData rewardData
    {
        get
        {
            return mRewardData;
        }
    }

    public void ShowRewardData()
    {
        if (mRewardData == null)
            return;
       
        mCountLabel.gameObject.SetActive(true);
        mHeroStarGrid.gameObject.SetActive(false);
        // The three branches cover hero fragments, whole heroes shown with stars, and items.
        if (mRewardData.IsHeroChange)
        {
            mIcon.load(mRewardData.NormalIcon);
            mCountLabel.text = mRewardData.RewardAmount.ToString();
        }
        else if (mRewardData.IsHero)
        {
            mIcon.load(mRewardData.HeroIcon);
            mCountLabel.text = mRewardData.RewardAmount.ToString();
            stoneBg.transform.Find("piece").gameObject.SetActive(false);
            SetRoleStar(baseConfigData.heroStar);
            mCountLabel.gameObject.SetActive(false);
        }
        else
        {
            ItemConfig Item = mRewardData.itemConfig;
            // The piece marker shows only for saint stones, equip chips and stole chips.
            if (Item != null && (Item.childType == ItemChildType.saintStone
                || Item.childType == ItemChildType.equipChip
                || Item.childType == ItemChildType.stoleChip))
            {
                stoneBg.transform.Find("piece").gameObject.SetActive(true);
            }
            else
            {
                stoneBg.transform.Find("piece").gameObject.SetActive(false);
            }
            mIcon.load(mRewardData.NormalIcon);
            if (Item != null)
            {
                var stage = GameUtils.GetItemStage(Item.id);
                m_stage.spriteName = stage.stage;
                m_stageBg.spriteName = stage.bg;
            }
            mCountLabel.text = mRewardData.RewardAmount.ToString();
        }
        // When VIP meets the doubling level and this slot is not the one marked for repair, the
        // count shows half the reward, e.g. RewardAmount 20 shows 10. The doubling label is hidden
        // either way.
        if (mBaseConfigData.doubleFlagVipLevel > 0 && UserInfoModel.inst.vip >= mBaseConfigData.doubleFlagVipLevel)
        {
            mDoubleLabel.gameObject.SetActive(false);
            if (SignInModel.Inst.RepairSignInIndex != mBaseConfigData.index)
                mCountLabel.text = (mRewardData.RewardAmount / 2).ToString();
        }
        else
        {
            mDoubleLabel.gameObject.SetActive(false);
        }
    }

    private void SetRoleStar(int star)
    {
        mHeroStarGrid.gameObject.SetActive(true);
        // The first star children are shown and the rest hidden, e.g. star 3 on a five-child grid
        // shows children 0–2 and hides 3–4.
        for (int i = 0; i < star; i++)
            mHeroStarGrid.transform.GetChild(i).gameObject.SetActive(true);
        for (int i = star; i < mHeroStarGrid.transform.childCount; i++)
            mHeroStarGrid.transform.GetChild(i).gameObject.SetActive(false);
        mHeroStarGrid.Reposition();
    }
    protected override void Start()
    {
        base.Start();
        m_tranPos = transform.localPosition;
        // Click and press callbacks are wired here and cleared again in OnDestroy.
        mSignInBtn.OnClickCallback = OnCallSignIn;
        mSignInBtn.onPressCallBack = OnSignInPressBack;
    }
    protected override void Update()
    {
        base.Update();
        // Runs every frame so effects follow the scroll position.
        CheckEffectActive();
    }
    void CheckEffectActive()
    {
        if (m_panel == null) return;
        if (!m_isOpen) return;
        if (m_isHero)
        {
            // The item's y plus the panel's y must lie between -583.5 and -233, e.g. -100 + -200 =
            // -300 is inside. Only the hero case is handled here, so common effects keep whatever
            // SetEffectState gave them.
            if (this.mTransform.localPosition.y + m_panel.localPosition.y > -233 || this.mTransform.localPosition.y + m_panel.localPosition.y < -583.5f)
            {
                m_commonEffect.gameObject.SetActive(false);
                mHeroPatchEffect.gameObject.SetActive(false);
            }
            else
            {
                m_commonEffect.gameObject.SetActive(m_isOpen);
                mHeroPatchEffect.gameObject.SetActive(m_isHero);
            }
        }
    }
    float mOnPressedTime = 0;
    void OnCallSignIn(GameObject go)
    {
        if (itemAreaType == SignInItemAreaType.monthItemArea)
        {
            // A click counts only if it comes within 0.2 seconds of the press time stored by
            // OnSignInPressBack. A longer hold is treated as a tooltip press.
            var deltaTime = Time.time - mOnPressedTime;
            if (deltaTime > 0.2f) return;
            if ((itemAreaType == SignInItemAreaType.rewardItemArea))
                return;

            SignInModel model = SignInModel.Inst;

            if ((mSignInState == SignInState.noSignAndNoRepair
                || mSignInState == SignInState.preRepair))
            {
                //不够天数进度，不可以签到，补签
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_reSignTip1"), Vector3.zero);              
            }
            else if (mSignInState == SignInState.signed)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_reSignTip"), Vector3.zero);
            }
            else if (mSignInState == SignInState.repair)
            {
                // Repair is allowed only on the slot right after the signed days, e.g. signInDays
                // 4 lets index 5 be repaired. Confirming with button 1 hands off to the
                // controller, which still checks level, VIP and RMB.
                if (model.signInDays + 1 == mBaseConfigData.index)
                {
                    int needCost = SignInModel.Inst.GetRepairNeedCost();
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSure"),
                        content = Lang.get("tips_reSignCost"),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionNum = string.Format("x{0}", needCost),
                        callback = (int type, object[] arg) =>
                        {
                            if (type == 1)
                            {
                                GlobalEvent.dispatch(eEventName.SignInCallServer, itemAreaType,mSignInState);
                            }
                        }
                    });
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_reSignTip1"), Vector3.zero);
                    
                }
            }
            else
            {
                //可以补签
                if (mSignInState == SignInState.signedNoDoubleReward)
                {
                    // Below the doubling VIP level, a tip names the required level and no request
                    // is sent.
                    if (UserInfoModel.inst.vip < mBaseConfigData.doubleFlagVipLevel)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_456") + mBaseConfigData.doubleFlagVipLevel + Lang.get("ScriptLang_457"));
                        return;
                    }
                    else
                    {
                        //进行补签标记
                        model.RepairSignInIndex = mBaseConfigData.index;
                    }
                }
                
                // Reached for signable slots and for VIP-qualified signed slots; the controller
                // picks the server call from the state.
                GlobalEvent.dispatch(eEventName.SignInCallServer, itemAreaType, mSignInState);
            }
        }
    }

    private void OnSignInPressBack(GameObject go, bool isPress)
    {
        Def.GoodsResType itemType = Def.GoodsResType.None;
        object goodsId = null;
        // Tooltips use the reward data when it has been set, and otherwise fall back to the base
        // config.
        if (mRewardData != null)
        {
            itemType = mRewardData.goodsResType;
            goodsId = mRewardData.GoodResID;
        }
        else
        {
            itemType = mBaseConfigData.goodsResType;
            goodsId = mBaseConfigData.propID;
        }
        if (isPress)
        {
            // Stores the press time that OnCallSignIn compares against the click.
            mOnPressedTime = Time.time;
            ToolTipsManager.Instance.ShowGoodsResTipsByType(itemType, go, goodsId);
        }
        else
        {
            ToolTipsManager.Instance.HideItemTips();
        }
    }

    protected override void OnDestroy()
    {
      
        mSignInBtn.OnClickCallback = null;
        mSignInBtn.onPressCallBack = null;
        base.OnDestroy();
    }

    public SignRewardItemConfigData baseConfigData
    {
        get
        {
            return mBaseConfigData;
        }
    }


    #region xinshou
    /// <summary>
    /// Waits until the end of the frame, then, if the model's isFromNotice is set, fakes a fresh
    /// press time so the 0.2-second check passes, and clicks the slot itself.
    /// </summary>
    private IEnumerator<WaitForEndOfFrame> TryAutoSignIn()
    {
        yield return new WaitForEndOfFrame();
        SignInModel model = SignInModel.Inst;
        if (model.isFromNotice)
        {
            Log.l("自动签到=====try");
            mOnPressedTime = Time.time;
            OnCallSignIn(mSignInBtn.gameObject);
        }

    }

}

#endregion
