/*
 * Shows sign-in rewards in a popup. SetRewardData resets the view and builds reward item children
 * in one of two containers, chosen by reward type. After a 0.1 second delay, ShowRewardEffect
 * reveals those children in child-index order, and hero items also start the hero show animation.
 * Once mRewardCount items are shown, RewardShowFinished picks the title, VIP label and buttons by
 * comparing the player's VIP level with mDoubleRewardVipLevel. Back clicks do nothing until then;
 * closing dispatches SignInCloseReward and destroys the created items.
 */
using UnityEngine;
using System.Collections.Generic;

public class SignInRewardView : BaseViewWidgets {

    private Transform mTransform;
    private FUIButton mNormalBackBtn;
    private GameObject mVipBtnsGO;
    private FUIButton mVipReChargeBtn;
    private FUIButton mVipBackBtn;
    private GameObject mRewardItemPrefabs;
    private GameObject mTitleGO;
    private FUILabel mVipDesLabel;
    private GameObject mHeroShowPrefab;
    private CommonHeroShowAnim mHeroShowAnim;
    private GameObject mHeroRewardContent;
    /// <summary>
    /// Set false by ShowRewardPre and true only by RewardShowFinished; OnClickBackBtn ignores
    /// clicks while it is false.
    /// </summary>
    private bool mIsHeroRewardShowFinished;
    /// <summary>
    /// Whichever container the last Show*Reward call filled; ShowRewardEffect, OnClickHeroInfo and
    /// DestroyRewardItemList all index its children.
    /// </summary>
    private GameObject mShowRewardContainer;
    /// <summary>
    /// Public hook that OnPressedRewardItem forwards item presses to; cleared in OnDestroy.
    /// </summary>
    public CallBack<SignInItemView, bool> itemPressedCallBack;
    private SignInRewardType mSignInRewardType;
    /// <summary>
    /// VIP level at which the reward doubles; 0 means no doubling applies, and ShowRewardPre resets
    /// it to 0 for each new reward set.
    /// </summary>
    private int mDoubleRewardVipLevel = 0;
    /// <summary>
    /// Child index of the next item to reveal; it starts at 0 and each revealed item advances it by
    /// one.
    /// </summary>
    private int mIndex = 0;
    /// <summary>
    /// Number of container children the reveal chain shows before it finishes.
    /// </summary>
    private int mRewardCount = 0;
    private SignInData mRewardData;

    protected override void Awake() {
        base.Awake();
        mTransform = this.transform;
        mNormalBackBtn = mTransform.Find("BackBtn").GetComponent<FUIButton>();
        mVipBtnsGO = mTransform.Find("VipBtns").gameObject;
        mVipReChargeBtn = mTransform.Find("VipBtns/ReChargeBtn").GetComponent<FUIButton>();
        mVipBackBtn = mTransform.Find("VipBtns/BackBtn").GetComponent<FUIButton>();
        mRewardItemPrefabs = mTransform.Find("SignInRewardItem").gameObject;
        mTitleGO = mTransform.Find("TotalRewardTitle").gameObject;
        mVipDesLabel = mTransform.Find("VipBtns/VipDesLabel").GetComponent<FUILabel>();
        mHeroRewardContent = mTransform.Find("RewardHeroContent").gameObject;

        // The hero show prefab comes from the view's registered assets, not the transform
        // hierarchy; Start instantiates it.
        mHeroShowPrefab = this.ViewInfo.DicGet("HeroShowAnim").gameObject;

        // Players with no VIP level start with the VIP label hidden.
        if (UserInfoModel.inst.vip == 0) {
            mTransform.Find("VipLabel").gameObject.SetActive(false);
        }
    }
    //初始化按钮事件
    protected override void Start() {
        base.Start();
        // The hero animation instance is created once and kept hidden until ShowHeroReward
        // activates it.
        mHeroShowAnim = NGUITools.AddChild(this.gameObject, mHeroShowPrefab).AddComponent<CommonHeroShowAnim>();
        mHeroShowAnim.gameObject.SetActive(false);
        // Clicks on the background, the normal back button and the VIP back button all close the
        // popup through the same finished-check.
        UIEventListener.Get(mTransform.Find("BackGround").gameObject).onClick = OnClickBackBtn;
        mNormalBackBtn.OnClickCallback = OnClickBackBtn;
        mVipBackBtn.OnClickCallback = OnClickBackBtn;
        mVipReChargeBtn.OnClickCallback = OnOpenReChargeView;
    }
    /// <summary>
    /// Shows the reward pre.
    /// </summary>
    private void ShowRewardPre() {
        // Hides every title and button so nothing can be clicked while the reveal runs;
        // RewardShowFinished turns the right ones back on.
        mIsHeroRewardShowFinished = false;
        mTitleGO.SetActive(false);
        mNormalBackBtn.gameObject.SetActive(false);
        mTransform.Find("NormalRewardTitle").gameObject.SetActive(false);
        mVipBtnsGO.SetActive(false);
        mIndex = 0;
        mDoubleRewardVipLevel = 0;
    }
    /// <summary>
    /// 显示奖励结束
    /// </summary>
    private void RewardShowFinished() {
        mIsHeroRewardShowFinished = true;
        
        // The VIP label is moved to y -54 each time; only the doubleVipReward path below moves it
        // to 41.
        Transform transVipLabel = mTransform.Find("VipLabel");
        transVipLabel.localPosition = new Vector3(transVipLabel.localPosition.x,-54,0);
        if (mSignInRewardType == SignInRewardType.totalReward) {
            mTitleGO.SetActive(true);

        } else {
            mTransform.Find("NormalRewardTitle").gameObject.SetActive(true);

            if (mDoubleRewardVipLevel == 0)
                mTransform.Find("VipLabel").gameObject.SetActive(false);
            else
                mTransform.Find("VipLabel").gameObject.SetActive(true);
        }
        // Player is below the doubling level, so the VIP buttons replace the normal back button.
        // Example: level 3 and VIP 1 make the description "ScriptLang_458" text, then 3, then
        // "ScriptLang_459" text.
        if (UserInfoModel.inst.vip >= 0 && mDoubleRewardVipLevel > UserInfoModel.inst.vip) {
            mVipBtnsGO.SetActive(true);
            mVipDesLabel.text = Lang.@get("ScriptLang_458") + mDoubleRewardVipLevel + Lang.@get("ScriptLang_459");
            mNormalBackBtn.gameObject.SetActive(false);
            if (mSignInRewardType != SignInRewardType.totalReward)
                mTransform.Find("VipLabel").gameObject.SetActive(false);
        }
        else {
            mVipBtnsGO.SetActive(false);
            mNormalBackBtn.gameObject.SetActive(true);
            mTransform.Find("VipLabel").gameObject.SetActive(false);
            // ShowGetVipReward leaves mDoubleRewardVipLevel at 0, so for that type any VIP above 0
            // reaches this line and the label is shown at y 41.
            if (mSignInRewardType == SignInRewardType.doubleVipReward && UserInfoModel.inst.vip > 0 && UserInfoModel.inst.vip >= mDoubleRewardVipLevel) {
                transVipLabel.gameObject.SetActive(true);
                transVipLabel.localPosition = new Vector3(transVipLabel.localPosition.x,41,0);
            }
        }
        // Final override after both branches: a qualifying VIP on a doubled reward always sees the
        // label. Example: level 2 and VIP 5 shows it, but level 0 never does.
        if (UserInfoModel.inst.vip > 0 && UserInfoModel.inst.vip>=mDoubleRewardVipLevel && mDoubleRewardVipLevel >0)
        {
            mTransform.Find("VipLabel").gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// 显示全勤奖励
    /// </summary>
    /// <param name="listData"></param>
    private void ShowTotalReward(List<SignRewardItemConfigData> listData) {
        mShowRewardContainer = mTransform.Find("TotalRewardContainer").gameObject;
        mTransform.Find("NormalRewardTitle").gameObject.SetActive(true);
        mTransform.Find("NormalRewardTitle/effect").gameObject.SetActive(true);
        // Every config entry gets its own item, so all of them are revealed.
        mRewardCount = listData.Count;
        for (int i = 0; i < listData.Count; i++) {
            GameObject go = NGUITools.AddChild(mShowRewardContainer.gameObject, mRewardItemPrefabs);
            SignInItemView view = GameUtils.AddScript<SignInItemView>(go);
            go.SetActive(true);
            view.itemAreaType = SignInItemAreaType.rewardItemArea;
            SignInData temp = SignInModel.Inst.GetRewardDataByConfigData(listData[i]);
            view.SetRewardDataAndBaseConfigData(temp, listData[i]);
            // When several entries carry a doubling level, the last positive one in list order
            // wins.
            if (listData[i].doubleFlagVipLevel > 0) {
                mDoubleRewardVipLevel = listData[i].doubleFlagVipLevel;
            }
        }
        // UIGrid lays the new children out; the other two reward types place items by hand
        // instead.
        mShowRewardContainer.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// 显示每月奖励
    /// </summary>
    /// <param name="listData"></param>
    private void ShowNormalReward(List<SignRewardItemConfigData> listData) {
        mShowRewardContainer = mTransform.Find("MonthRewardContainer").gameObject;
        mTransform.Find("NormalRewardTitle/effect").gameObject.SetActive(true);
        mIndex = 0;
        // Overwritten just below, since only listData[0] is shown; an empty list throws at the
        // next index access.
        mRewardCount = listData.Count;
        {
            SignRewardItemConfigData configData = listData[0];
            mRewardCount = 1;
            int len = 1;
            mDoubleRewardVipLevel = configData.doubleFlagVipLevel;
            // Doubling is shown as a second identical item, but only when the player's VIP already
            // meets the level.
            if (configData.doubleFlagVipLevel > 0 && UserInfoModel.inst.vip >= configData.doubleFlagVipLevel) {
                len = 2;//双倍
                mRewardCount = 2;
            }
            // The container is raised to y 42 for two items so the pair sits centred, and stays at
            // y 0 for one.
            Vector3 mPosition = mShowRewardContainer.transform.localPosition;
            if (1 == len)
                mPosition.y = 0;
            else
                mPosition.y = 42;
            mShowRewardContainer.transform.localPosition = mPosition;
            Vector3 relatived = Vector3.zero;
            for (int i = 0; i < len; i++) {
                GameObject go = NGUITools.AddChild(mShowRewardContainer.gameObject, mRewardItemPrefabs);
                SignInItemView view = GameUtils.AddScript<SignInItemView>(go);
                go.SetActive(true);
                view.itemAreaType = SignInItemAreaType.rewardItemArea;
                SignInData temp = SignInModel.Inst.GetRewardDataByConfigData(listData[0]);
                view.SetRewardDataAndBaseConfigData(temp, listData[0]);
                // With a divisor of 1 the x offset is always 0 and y steps by -200, so item 0 sits
                // at (0,0) and item 1 at (0,-200).
                relatived.x = i % 1 * 150;
                relatived.y = -(i / 1) * 200;
                go.transform.localPosition = relatived;
            }
        }
    }
    /// <summary>
    /// 显示vip 补充领取
    /// </summary>
    /// <param name="listData"></param>
    private void ShowGetVipReward(List<SignRewardItemConfigData> listData) {
        mShowRewardContainer = mTransform.Find("MonthRewardContainer").gameObject;
        Vector3 relatived = Vector3.zero;
        // Exactly one item is built from the first config entry, placed at y -100.
        mRewardCount = 1;
        {
            GameObject go = NGUITools.AddChild(mShowRewardContainer.gameObject, mRewardItemPrefabs);
            SignInItemView view = GameUtils.AddScript<SignInItemView>(go);
            go.SetActive(true);
            view.itemAreaType = SignInItemAreaType.rewardItemArea;
            SignInData temp = SignInModel.Inst.GetRewardDataByConfigData(listData[0]);
            view.SetRewardDataAndBaseConfigData(temp, listData[0]);
            relatived.y = -100;
            go.transform.localPosition = relatived;
        }
    }
    /// <summary>
    /// 设置奖励数据
    /// </summary>
    /// <param name="listData"></param>
    /// <param name="rewardType"></param>
    public void SetRewardData(List<SignRewardItemConfigData> listData, SignInRewardType rewardType) {
        mSignInRewardType = rewardType;
        // Reset must come before building, because the Show*Reward methods set mRewardCount and
        // mDoubleRewardVipLevel, which ShowRewardPre would otherwise zero.
        ShowRewardPre();
        if (mSignInRewardType == SignInRewardType.normal) {
            ShowNormalReward(listData);
        } else if (mSignInRewardType == SignInRewardType.totalReward) {
            ShowTotalReward(listData);
        } else if (mSignInRewardType == SignInRewardType.doubleVipReward) {
            ShowGetVipReward(listData);
        }
        // The short delay lets the newly added children exist before the reveal chain indexes
        // them.
        DelayRun(0.1f, ShowRewardEffect);
    }

    private void ShowRewardEffect() {
        // Recursive chain: each call reveals child mIndex, advances it and calls itself, so all
        // items appear in one pass; the final call plays the sound and enables the buttons.
        if (mIndex < mRewardCount) {
            GameObject go = mShowRewardContainer.transform.GetChild(mIndex).gameObject;
            SignInItemView currentView = go.GetComponent<SignInItemView>();
            if (currentView != null) {
                // The hero animation is started alongside the item; the item reveal does not wait
                // for it.
                if (currentView.isHero) {
                    ShowHeroReward(currentView.rewardData);
                }
                go.SetActive(true);
                currentView.ShowRewardData();
                mIndex++;
                ShowRewardEffect();
            }
        } else {
            Audio.PlaySound("EffectUI/common_get_goods", 0, null);
            RewardShowFinished();
        }
    }
    /// <summary>
    /// 显示英雄奖励
    /// </summary>
    /// <param name="rewardData"></param>
    private void ShowHeroReward(SignInData rewardData) {
        // Does nothing before Start has created the animation instance.
        if (mHeroShowAnim == null)
            return;
        mHeroShowAnim.gameObject.SetActive(true);
        bool isTips = false;
        string heroSID = "";
        // A plain new hero shows its own resource id without tips; otherwise ChangeHeroSID is
        // shown with tips enabled.
        if (rewardData.IsHero && !rewardData.IsHeroChange) {
            isTips = false;
            heroSID = rewardData.GoodResID;
        } else {
            isTips = true;
            heroSID = rewardData.ChangeHeroSID;
        }
        mHeroShowAnim.SetHeroInfo(heroSID, isTips, null, rewardData.heroStar);
    }
    /// <summary>
    /// 显示英雄信息
    /// </summary>
    private void ShowHerInfoContent() {
        // Swaps the hero panel from the animation to the info view, filled from mRewardData, and
        // makes its OK button continue the reveal.
        mHeroRewardContent.transform.Find("HeroAnimation").gameObject.SetActive(false);
        mHeroRewardContent.transform.Find("HeroInfoContent").gameObject.SetActive(true);
        mHeroRewardContent.transform.Find("HeroInfoContent/HeroIcon").GetComponent<FUITexture>().load(mRewardData.HeroIcon);
        mHeroRewardContent.transform.Find("HeroInfoContent/HeroNameLabel").GetComponent<FUILabel>().text = mRewardData.HeroName;
        mHeroRewardContent.transform.Find("HeroInfoContent/HeroItemLabel").gameObject.SetActive(mRewardData.IsHeroChange);
        UIEventListener.Get(mHeroRewardContent.transform.Find("HeroInfoContent/OkBtn").gameObject).onClick = OnClickHeroInfo;
    }

    private void OnClickHeroInfo(GameObject go) {
        // Reveals the item at mIndex, hides the hero panel, then advances and resumes the reveal
        // chain.
        GameObject itemGo = mShowRewardContainer.transform.GetChild(mIndex).gameObject;
        SignInItemView currentView = itemGo.GetComponent<SignInItemView>();
        itemGo.SetActive(true);
        currentView.ShowRewardData();
        mHeroRewardContent.SetActive(false);
        mIndex++;
        ShowRewardEffect();
    }

    private void OnPressedRewardItem(SignInItemView item, bool isPress) {
        // Forwards only when a listener is set.
        if (itemPressedCallBack != null) itemPressedCallBack(item, isPress);
    }

    private void OnClickBackBtn(GameObject go) {

        if (!mIsHeroRewardShowFinished)
            return;
        // Closing dispatches SignInCloseReward first, then removes the items this view built.
        FlyRewardBack();
    }

    private void FlyRewardBack() {
        GlobalEvent.dispatch(eEventName.SignInCloseReward);
        DestroyRewardItemList();
    }

    private void DestroyRewardItemList() {
        if (mShowRewardContainer == null)
            return;
        // Object.Destroy is deferred to the end of the frame, so childCount stays fixed and the
        // loop visits every child.
        for (int i = 0; i < mShowRewardContainer.transform.childCount; i++) {
            GameObject go = mShowRewardContainer.transform.GetChild(i).gameObject;
            Object.Destroy(go);
        }
    }
    /// <summary>
    /// 打开充值界面
    /// </summary>
    /// <param name="go"></param>
    private void OnOpenReChargeView(GameObject go) {
        // When recharge is not open, a small tip with the "openCharge" text is shown instead of
        // the recharge view.
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.@get("openCharge"), Vector3.zero);
            return;
        }

        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    protected override void OnDestroy() {
        // Items are destroyed first, then the container itself, and the external callback is
        // cleared.
        DestroyRewardItemList();
        if (mShowRewardContainer != null) {
            Destroy(mShowRewardContainer.gameObject);
            mShowRewardContainer = null;
        }
        itemPressedCallBack = null;
        base.OnDestroy();
    }
}
