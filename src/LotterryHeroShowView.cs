/*
 * Drives the lottery draw effects and the hero reveal that follows a draw. There are three draw
 * effect children, one each for coin, rmb and special, and InitEffet finds them lazily on first
 * use. BeginLotterty shows the effect for a draw type and CloseLottertyEffect hides it.
 * SetHeroInfo spawns a copy of the HeroShow template under heroShowRoot and gives it a
 * CommonHeroShowAnim with a callback. That callback clears the spawned copy, hides all effects,
 * then asks LotteryView either to create an item (hero already owned) or to play the hero's skill.
 */
using UnityEngine;

public class LotterryHeroShowView : BaseViewWidgets
{
    private GameObject mGoldLoterryEffect = null;
    private GameObject mRmbLotteryEffect = null;
    private GameObject mVipLotteryEffect = null;
    private UICamera uiCamera;
    private bool mOwn;
    private string mHeroId;

    #region 抽奖获取指定英雄表现

    private GameObject m_heroShowObj;
    private GameObject m_heroShowRoot;
    private bool isShowDown = false;
    Vector3 mScale = new Vector3(1.3f, 1.3f, 1.3f);

    protected override void Awake()
    {
        base.Awake();
        // HeroShow is a template that is never shown itself; SetHeroInfo adds copies of it under
        // heroShowRoot.
        m_heroShowObj = ViewInfo.DicGet("HeroShow").gameObject;
        m_heroShowRoot = transform.Find("heroShowRoot").gameObject;
        uiCamera = UICamera.mainCamera.GetComponent<UICamera>();
    }

    public void BeginLotterty(LotteryType type)
    {
        isShowDown = false;
        InitEffet();
        if (type == LotteryType.coin)
        {
            mGoldLoterryEffect.SetActive(true);
        }
        else if (type == LotteryType.rmb)
        {
            mRmbLotteryEffect.SetActive(true);
        }
        else if (type == LotteryType.special)
        {
            mVipLotteryEffect.SetActive(true);
        }
    }

    public void CloseCureEffect()
    {
        CloseAll();
    }

    public void CloseLottertyEffect(LotteryType type)
    {
        InitEffet();
        if (type == LotteryType.coin)
            mGoldLoterryEffect.SetActive(false);
        else if (type == LotteryType.rmb)
            mRmbLotteryEffect.SetActive(false);
        else if (type == LotteryType.special)
            mVipLotteryEffect.SetActive(false);
    }

    public void SetHeroInfo(string id, bool hasOwn)
    { 
        mHeroId = id;
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(id);
        // An unknown id returns here before the camera is hidden, the sound plays or anything is
        // spawned.
        if (roleConfig == null)
        {
            Log.error("id is null");
            return;
        }
        Facade.getModuleView<LotteryController, LotteryView>().ShowCamera(false);
        mOwn = hasOwn;
        Log.l("展示英雄");
        Audio.PlaySound("EffectUI/common_get_saint");
        // The lambda reads mOwn and mHeroId when it runs, not when it is created, so a later
        // SetHeroInfo call before it runs changes which branch is taken.
        CallBack callBackBack = new CallBack(() =>
        {
            Utils.clearChild(m_heroShowRoot.transform);
            CloseAll();
            if (mOwn)
                Facade.getModuleView<LotteryController, LotteryView>().CreateItem();
            else
                Facade.getModuleView<LotteryController, LotteryView>().PlayHeroSkill(mHeroId);
        });


        GameObject obj = NGUITools.AddChild(m_heroShowRoot, m_heroShowObj);
        CommonHeroShowAnim heroAnim = obj.AddComponent<CommonHeroShowAnim>();
        heroAnim.SetHeroInfo(id, hasOwn, callBackBack);
    }

    #endregion

    /// <summary>
    /// Every public path calls this before using the three effect fields, so each lookup happens
    /// once, on first use.
    /// </summary>
    private void InitEffet()
    {
        if (mGoldLoterryEffect == null)
            mGoldLoterryEffect = transform.Find("Zhaohuan_yinka").gameObject;
        if (mRmbLotteryEffect == null)
            mRmbLotteryEffect = transform.Find("Zhaohuan_jinka").gameObject;
        if (mVipLotteryEffect == null)
            mVipLotteryEffect = transform.Find("Zhaohuan_zika").gameObject;
    }

    private void CloseAll()
    {
        InitEffet();
        mGoldLoterryEffect.SetActive(false);
        mRmbLotteryEffect.SetActive(false);
        mVipLotteryEffect.SetActive(false);
    }
}
