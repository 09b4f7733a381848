/*
 * Shows the results of a lottery draw and lets the player close the result or draw again. SetData
 * first works out the cost and icon to show for another draw, then calls ShowRewardItem.
 * ShowRewardItem sorts LotteryModel's reward list and starts a chain in which CreateProp and
 * CreateItem call each other once per reward. Hero rewards pause that chain until a
 * CommonHeroShowAnim finishes, and the other rewards are placed straight away. A second path
 * (CreateHero, PlayHeroAnim and ShowHero) walks the model's hero list and puts 3D models, effects,
 * titles and info labels on stage. The chain's position is kept in LotteryModel counters, so other
 * code that reads those counters sees it too.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Finds its child widgets by fixed path names in Awake. The draw logic lives in LotteryModel,
/// BagModel and UserInfoModel, which this class reads and in places updates.
/// </summary>
public class LotteryRewardView : BaseViewWidgets
{
    Transform mTransform;
    LotteryType mLotteryType;
    LotteryCountType mLotteryCountType;
    LotteryCostType mLotteryCostType;


    GameObject mAgainCostGo;
    FUIButton mBackBtn;
    FUIButton mAgainBtn;

    GameObject mFreeCostGo;
    GameObject mCostCoinGo;
    GameObject mCostStoneGo;
    FUITexture mCostCoinItemGo;
    FUITexture mCostStoneItemGo;
    FUILabel mCostLabel;

    GameObject mRewardContainer;
    GameObject mRewardItemPrefabs;

    LotteryRoleModelView mRoleModelView;
    GameObject mRoleEffect;
    GameObject mStandPosRoot;
    FUILabel m_tipsTex;
    FUITexture m_tipsItem;

    #region 展示英雄相关
    Camera m_roleCamera;
    FUITexture m_role;
    GameObject mRoleInfoItem;
    GameObject mRoleTxt;
    List<GameObject> mRoleTxtList;
    GameObject mRoleTitle;
    List<GameObject> mRoleTitleList;
    ShowRoleEx mShowRoleEffect;
    GameObject m_effectRoot;
    GameObject m_commonItem;
    GameObject mCommonHeroShow;
    GameObject mHeroShowParent;
    int mIndex;
    int mRewardCount;
    int itemIndex;
    LotteryRewardItemView mFlyRewardItem;
    /// <summary>
    /// Title position used when exactly one hero stands on stage. The hero's info label goes 68
    /// left of it and 176 below it.
    /// </summary>
    private Vector3 vecT = new Vector3(18f, 54f, 0f);
    /// <summary>
    /// Title positions for two heroes, indexed by hero order. Each info label goes 53 left of its
    /// title and 182 below it.
    /// </summary>
    private Vector3[] vecT2 = new Vector3[]
    {
        new Vector3(-48f,54f),
        new Vector3(94f,54f)
    };
    /// <summary>
    /// Title positions for three or more heroes, one per hero index. Its ten entries match the ten
    /// title labels found in Awake. Each info label goes 52 left of its title and 176 below it.
    /// </summary>
    private Vector3[] vecT3 = new Vector3[]
    {
        new Vector3(-68f,0f),
        new Vector3(62f,0f),
        new Vector3(207f,0f),
        new Vector3(-2.87f,-2.38f,0f),
        new Vector3(128f,-2.38f,0f),
        new Vector3(-219f,46f),
        new Vector3(350f,46f),
        new Vector3(-143f,-0.4f,0f),
        new Vector3(278f,-0.4f,0f),
        new Vector3(58f,-68f,0f)
    };

    #endregion

    /// <summary>
    /// Records the visibility last passed to ShowAgainButton.
    /// </summary>
    private bool isFlag = false;

    private bool isPressRole = false;

    //是否是最后一个
    bool isTheLastOne = false;
    //数据
    LotteryRewardData[] heroDataList = new LotteryRewardData[10];
    /// <summary>
    /// Ten slots, indexed by mIndex, holding reward item objects for ShowRewardEffect.
    /// </summary>
    GameObject[] itemArr = new GameObject[10];
    /// <summary>
    /// Awake resolves every child widget by path, so a renamed child in the prefab makes Find
    /// return null here. It also sets up the render target for the hero camera.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        //按钮
        mBackBtn = mTransform.Find("BackBtn").GetComponent<FUIButton>();
        mAgainBtn = mTransform.Find("AgainBtn").GetComponent<FUIButton>();
        mAgainCostGo = mTransform.Find("AgainCost").gameObject;
        mFreeCostGo = mTransform.Find("FreeCost").gameObject;
        mFreeCostGo.SetActive(false);
        mCostCoinGo = mTransform.Find("AgainCost/CoinIcon").gameObject;
        mCostStoneGo = mTransform.Find("AgainCost/StoneIcon").gameObject;
        mCostLabel = mTransform.Find("AgainCost/CostLabel").GetComponent<FUILabel>();
        mCostCoinItemGo = mTransform.Find("AgainCost/CoinItemIcon").GetComponent<FUITexture>();
        mCostStoneItemGo = mTransform.Find("AgainCost/StoneItemIcon").GetComponent<FUITexture>();

        m_tipsTex = mTransform.Find("tips").GetComponent<FUILabel>();
        m_tipsItem = mTransform.Find("tips/item").GetComponent<FUITexture>();

        //物品挂点
        mRewardContainer = mTransform.Find("RewardItemContainer").gameObject;
        //物品预设
        mRewardItemPrefabs = mTransform.Find("RewardItem").gameObject;
        //英雄展示view
        mRoleModelView = mTransform.Find("roleModel").gameObject.AddComponent<LotteryRoleModelView>();
        mRoleEffect = transform.Find("EffectItem").gameObject;
        mStandPosRoot = transform.Find("roleModel/guard3DView/StandPosRoot").gameObject;
        m_role = transform.Find("roleModel/RoleTex").GetComponent<FUITexture>();
        // Loads the icons of the gold and stone lottery ticket items from ItemConfig, using the
        // item ids in the lottery configs.
        mCostCoinItemGo.load(GameConfig.get<ItemConfig>(LotteryModel.goldLotteryConfig.itemId.ToString()).icon, null, true);
        mCostStoneItemGo.load(GameConfig.get<ItemConfig>(LotteryModel.rmbLotteryConfig.itemId.ToString()).icon, null, true);
        m_roleCamera = mTransform.Find("roleModel/guard3DView/RoleCamera").GetComponent<Camera>();
        mRoleTitle = mTransform.Find("RoleTitle").gameObject;
        mRoleInfoItem = mTransform.Find("RoleInfoItem").gameObject;
        mRoleTxt = mTransform.Find("RoleTxt").gameObject;
        m_effectRoot = mTransform.Find("effect").gameObject;
        m_effectRoot.SetActive(false);
        m_tipsTex.gameObject.SetActive(false);

        mAgainCostGo.SetActive(true);
        mAgainBtn.gameObject.SetActive(true);
        mBackBtn.gameObject.SetActive(true);

        mHeroShowParent = gameObject;

        //英雄渲染纹理
        RenderTexture roleTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 1);
        // The hero camera draws into a temporary render texture the size of the screen, and m_role
        // shows it in the UI. OnDestroy must release this texture with ReleaseTemporary.
        roleTexture.filterMode = FilterMode.Point;
        m_roleCamera.targetTexture = roleTexture;
        m_role.mainTexture = roleTexture;
        m_role.gameObject.SetActive(true);

        mRoleTitleList = new List<GameObject>();
        mRoleTxtList = new List<GameObject>();
        // Collects the ten children Label1 to Label10 in order. updataRoleTitlePos indexes this
        // list by hero position, so it supports at most ten heroes.
        for (int i = 1; i <= 10; i++)
        {
            GameObject title = mRoleTitle.transform.Find("Label" + i).gameObject;
            mRoleTitleList.Add(title);
        }
        // Borrows a shared item template from the main LotteryView. Each reward item view receives
        // it in CreateItem.
        m_commonItem = Facade.getModuleView<LotteryController, LotteryView>().m_commonItem;
    }

    public void SetCommonHeroShowAnim(GameObject obj)
    {
        mCommonHeroShow = obj;
    }

    //设置数据
    public void SetData(LotteryType type, LotteryCountType countType, LotteryCostType costType)
    {
        // Stores the draw parameters that OnAgainClick will send back for the next draw.
        // mLotteryCostType may be rewritten below according to free draws and held tickets.
        // Buttons stay hidden until the reward chain calls ShowAgainButton(true).
        mLotteryCountType = countType;
        mLotteryType = type;
        mLotteryCostType = costType;
        //播放动画前先隐藏按钮
        ShowAgainButton(false);

        // mCostCount defaults to 1, which is the value shown when a free coin draw is chosen
        // below.
        FUILabel mAgainLabel = mAgainBtn.gameObject.transform.Find("Label").GetComponent<FUILabel>();
        int mCostCount = 1;
        string mIconName;
        // Coin draws get the money icon and every other type gets the rmb icon. Both are written
        // to the coin icon sprite.
        if (type == LotteryType.coin)
            mIconName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
        else
            mIconName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);

        mCostCoinGo.GetComponent<UISprite>().spriteName = (mIconName);
        // Single draw: a free coin draw beats a ticket item, and a ticket item beats currency.
        if (countType == LotteryCountType.one)
        {
            mAgainLabel.text = (Lang.get("ScriptLang_359"));
            bool isDelItem = false;
            // Free draws left, for example freeCount 3 minus coinFreeUseCount 1 gives 2. A free
            // draw also needs the cooldown to be at or below zero.
            var freetimes = LotteryModel.goldLotteryConfig.freeCount - LotteryModel.Inst.coinFreeUseCount;
            if (freetimes > 0 && LotteryModel.Inst.coinCDtime <= 0 && type == LotteryType.coin)
            {//金币免费了
                mLotteryCostType = LotteryCostType.coinFreeCount;
                isDelItem = true;
            }
            else
            {
                // A free cost type kept from the last draw is changed to the matching ticket type,
                // so the ticket check below tests items and not free draws.
                if (mLotteryCostType == LotteryCostType.coinFreeCount)
                    mLotteryCostType = LotteryCostType.coinItem;
                else if (mLotteryCostType == LotteryCostType.stoneFreeCount)
                    mLotteryCostType = LotteryCostType.rmbItem;
                //判断物品是否足够，足够的话就扣除物品
                isDelItem = LotteryModel.Inst.GetItemIsEnoughByType(mLotteryCostType);
            }

            // Reached with isDelItem true either because a free coin draw applies or because
            // LotteryModel reports enough tickets for the cost type.
            if (isDelItem)
            {
                if (type == LotteryType.coin)
                {
                    if (freetimes > 0 && LotteryModel.Inst.coinCDtime <= 0)
                    {//使用物品
                        mLotteryCostType = LotteryCostType.coinFreeCount;
                    }
                    else
                    {
                        mLotteryCostType = LotteryCostType.coinItem;
                        // With tickets, the label shows how many tickets the bag holds, not the
                        // price of one draw.
                        mCostCount = BagModel.inst.GetItemBySid(LotteryModel.goldLotteryConfig.itemId.ToString()).count;
                    }
                    mCostCoinGo.SetActive(false);
                    mCostCoinItemGo.gameObject.SetActive(true);
                    mCostStoneGo.SetActive(false);
                    mCostStoneItemGo.gameObject.SetActive(false);
                }
                else if (type == LotteryType.rmb)
                {
                    mCostCoinGo.SetActive(false);
                    mCostCoinItemGo.gameObject.SetActive(false);
                    mCostStoneGo.SetActive(false);
                    mCostStoneItemGo.gameObject.SetActive(true);
                    mLotteryCostType = LotteryCostType.rmbItem;
                    mCostCount = BagModel.inst.GetItemBySid(LotteryModel.rmbLotteryConfig.itemId.ToString()).count;
                }
                else if (type == LotteryType.special)
                {
                    // Special draws always cost stones here, even when the ticket check passed.
                    mCostCount = LotteryModel.vipLotteryConfig.onceCost;
                    mLotteryCostType = LotteryCostType.stoneSpeical;
                    mCostCoinGo.SetActive(false);
                    mCostCoinItemGo.gameObject.SetActive(false);
                    mCostStoneGo.SetActive(true);
                    mCostStoneItemGo.gameObject.SetActive(false);
                }
            }
            else
            {
                // No free draw and not enough tickets: the price comes from the config's onceCost,
                // and the coin or stone currency icon is shown.
                if (type == LotteryType.coin)
                {
                    mCostCount = LotteryModel.goldLotteryConfig.onceCost;
                    if (freetimes > 0 && LotteryModel.Inst.coinCDtime <= 0)
                    {//免费
                        mLotteryCostType = LotteryCostType.coinFreeCount;
                    }
                    else
                    {
                        mLotteryCostType = LotteryCostType.coin;
                    }
                    mCostCoinGo.SetActive(true);
                    mCostCoinItemGo.gameObject.SetActive(false);
                    mCostStoneGo.SetActive(false);
                    mCostStoneItemGo.gameObject.SetActive(false);
                }
                else if (type == LotteryType.rmb)
                {
                    mCostCount = LotteryModel.rmbLotteryConfig.onceCost;
                    mLotteryCostType = LotteryCostType.stone;
                    mCostCoinGo.SetActive(false);
                    mCostCoinItemGo.gameObject.SetActive(false);
                    mCostStoneGo.SetActive(true);
                    mCostStoneItemGo.gameObject.SetActive(false);
                }
                else if (type == LotteryType.special)
                {
                    mCostCount = LotteryModel.vipLotteryConfig.onceCost;
                    mLotteryCostType = LotteryCostType.stoneSpeical;
                    mCostCoinGo.SetActive(false);
                    mCostCoinItemGo.gameObject.SetActive(false);
                    mCostStoneGo.SetActive(true);
                    mCostStoneItemGo.gameObject.SetActive(false);
                }
            }
        }
        else if (countType == LotteryCountType.ten)
        {
            // Ten draws always cost currency, never tickets or free draws, so both ticket icons
            // are hidden.
            mAgainLabel.text = (Lang.get("ScriptLang_360"));
            mCostStoneItemGo.gameObject.SetActive(false);
            mCostCoinItemGo.gameObject.SetActive(false);
            if (type == LotteryType.coin)
            {
                mCostCoinGo.SetActive(true);
                mCostStoneGo.SetActive(false);
                mCostCount = LotteryModel.goldLotteryConfig.tenCost;
                mLotteryCostType = LotteryCostType.coin;
            }
            else if (type == LotteryType.rmb)
            {
                mCostCoinGo.SetActive(false);
                mCostStoneGo.SetActive(true);
                mCostCount = LotteryModel.rmbLotteryConfig.tenCost;
                mLotteryCostType = LotteryCostType.stone;
            }
            else if (type == LotteryType.special)
            {
                mCostCoinGo.SetActive(false);
                mCostStoneGo.SetActive(true);
                mCostCount = LotteryModel.vipLotteryConfig.tenCost;
                mLotteryCostType = LotteryCostType.stoneSpeical;
            }
        }
        else
        {
            // Any count type other than one or ten is priced as a single special draw in stones.
            mAgainLabel.text = (Lang.get("ScriptLang_359"));
            mCostCount = LotteryModel.vipLotteryConfig.onceCost;
            mLotteryCostType = LotteryCostType.stoneSpeical;
            mCostCoinGo.SetActive(false);
            mCostCoinItemGo.gameObject.SetActive(false);
            mCostStoneGo.SetActive(true);
            mCostStoneItemGo.gameObject.SetActive(false);
        }
        // The label turns red when the player's balance cannot pay mCostCount.
        mCostLabel.text = (GetCost(mCostCount, type));

        // Setting the cost first and then starting the reward display means the buttons are ready
        // once the chain ends.
        ShowRewardItem();
    }

    /// <summary>
    /// Returns the cost as text, wrapped in NGUI colour tags when the balance is short. For
    /// example, gold 500 against a cost of 1000 gives "[FF0000]1000[-]". Other lottery types give
    /// an empty string.
    /// </summary>
    private string GetCost(int cost, LotteryType type)
    {
        string str = string.Empty;
        if (type == LotteryType.coin)
        {
            // Coin costs are checked against Gold. Rmb and special costs are checked against RMB.
            str = UserInfoModel.inst.Gold < cost ? "[FF0000]" + cost + "[-]" : cost.ToString();
        }
        else if (type == LotteryType.rmb || type == LotteryType.special)
        {
            str = UserInfoModel.inst.RMB < cost ? "[FF0000]" + cost + "[-]" : cost.ToString();
        }
        return str;
    }


    /// <summary>
    /// 显示所有的道具(除了展示英雄)
    /// </summary>
    void ShowRewardItem()
    {
        //排好序 
        LotteryModel.Inst.lotteryRewardList = (LotteryModel.Inst.lotteryRewardList
            ).OrderByDescending(s => s.IsHero).ThenBy(q => q.IsHeroChange).ToList();

        // The sort above puts hero rewards first (true sorts before false when descending) and,
        // within equal IsHero, puts items without a hero change before converted heroes.
        // CreateProp and CreateItem rely on this order because they walk the list by index.
        List<LotteryRewardData> awards = LotteryModel.Inst.lotteryRewardList;
        mIndex = 0;
        itemIndex = 0;
        // Clears every slot, so ShowRewardEffect finds no hero data from an earlier draw.
        heroDataList = new LotteryRewardData[10];
        ClearRewardItemList();
        //重置数据
        LotteryModel.Inst.curItemCount = 0;
        // curItemCount decides each item's slot in GetItemPos and when the chain ends.
        // curItemOnShow decides which reward is created next. Both start at 0 for each draw.
        LotteryModel.Inst.curItemOnShow = 0;
        // Reward total kept for ShowRewardEffect's end check.
        mRewardCount = awards.Count;

        // Must run before the chain starts so that ShowHero sees this draw's hero list.
        InitShowHero();

        float tpMaxWaitTime = LotteryModel.Inst.lotteryRewardList.Count > 1 ? 4.175f : 2.5f;
        Log.l("展示英雄数量 ", LotteryModel.Inst.lotteryHeroList.Count);
        // Starts the display chain. With an empty reward list, CreateProp shows the buttons at
        // once.
        CreateProp();
        m_effectRoot.SetActive(true);
        ShowGetTips();

    }


    /// <summary>
    /// Creates one reward item widget and moves the chain on. It returns without doing anything
    /// once every reward has been shown.
    /// </summary>
    void CreateItem()
    {
        mIndex = 0;
        itemIndex = 0;
        var _awards = LotteryModel.Inst.lotteryRewardList;
        int _showCount = _awards.Count;
        // curItemOnShow past the last index means all rewards were created, so CreateItem does
        // nothing.
        if (LotteryModel.Inst.curItemOnShow > _showCount - 1)
        {
        }
        else
        {
            float delayTime = 0f;
            // Items wait longer before appearing in a multi-reward draw: 4.175 seconds against 2.5
            // seconds for a single reward.
            delayTime = LotteryModel.Inst.lotteryRewardList.Count > 1 ? 4.175f : 2.5f;
            LotteryRewardData _data = LotteryModel.Inst.lotteryRewardList[LotteryModel.Inst.curItemOnShow];
            GameObject obj = NGUITools.AddChild(mRewardContainer, mRewardItemPrefabs);
            // The slot comes from curItemCount and the total, for example item 6 of 10 goes on the
            // second row.
            obj.transform.localPosition = GetItemPos(LotteryModel.Inst.curItemCount, _showCount);
            obj.SetActive(true);
            LotteryRewardItemView view = GameUtils.AddScript<LotteryRewardItemView>(obj);
            // isTheLastOne was set by CreateProp for this same index before CreateItem ran.
            view.SetData(_data, m_commonItem, isTheLastOne);
            view.SetDelayTime(delayTime);
            // Both counters move on before CreateProp runs again. For plain items the calls repeat
            // without waiting until the list is done.
            LotteryModel.Inst.curItemCount++;
            LotteryModel.Inst.curItemOnShow++;
            CreateProp();
        }
    }
    /// <summary>
    /// Takes the reward at curItemCount. A hero or converted hero first plays a full-screen show
    /// and continues in its callback. Anything else goes straight to CreateItem.
    /// </summary>
    void CreateProp()
    {
        // End of the chain: every reward has been placed, so the buttons appear.
        if (LotteryModel.Inst.curItemCount >= LotteryModel.Inst.lotteryRewardList.Count)
        {
            ShowAgainButton(true);
            return;
        }
        // Marks the final reward so that its item view can act on it.
        if (LotteryModel.Inst.curItemCount == (LotteryModel.Inst.lotteryRewardList.Count - 1))
        {
            isTheLastOne = true;
        }
        else
            isTheLastOne = false;

        int curItem = LotteryModel.Inst.curItemCount;
        var lastData = LotteryModel.Inst.lotteryRewardList[curItem];
        // A reward counts as a hero when it is a role or carries a non-empty ChangeHeroSID.
        // InitShowHero uses the same test.
        if (lastData.goodsResType == Def.GoodsResType.role || !string.IsNullOrEmpty(lastData.ChangeHeroSID))
        {
            //检测是否是英雄
            string sid = "";
            // isSkip is false only for real role rewards. Converted heroes use the changed hero's
            // sid and may be skipped.
            bool isSkip = true;
            if (lastData.goodsResType == Def.GoodsResType.role)
            {
                sid = lastData.GoodResID;
                isSkip = false;
            }
            else
                sid = lastData.ChangeHeroSID;
            // With skipping turned on, converted heroes bypass the show animation, and new heroes
            // are always shown.
            if (LotteryModel.Inst.IsSkipLottery && isSkip)
            {
                CreateItem();
                return;
            }
            Log.l("英雄id", sid, isSkip);
            // Creates the show from mCommonHeroShow under this view, so SetCommonHeroShowAnim must
            // have been called before a draw that contains heroes.
            GameObject _go = NGUITools.AddChild(mHeroShowParent, mCommonHeroShow);
            _go.SetActive(true);
            CommonHeroShowAnim anim = _go.AddComponent<CommonHeroShowAnim>();
            // The chain goes on only when the animation calls this back. If it never calls back,
            // the buttons never appear.
            anim.SetHeroInfo(sid, isSkip, () =>
            {
                CreateItem();
            });
            anim.Opentype = OpenCommonHeroShowAnimType.Lottery;
        }
        else
        {
            CreateItem();
        }
    }
    //创建英雄
    public void CreateHero()
    {
        ShowHero();
    }
    /// <summary>
    /// Puts the hero at lotteryHeroIndex on stage, or continues the reward chain when the list is
    /// used up. It advances the index by one and does not call itself. PlayHeroAnim and
    /// onLoadComplete call it again to move to the next hero.
    /// </summary>
    void ShowHero()
    {
        // After the last hero this calls CreateProp, switches the effect root on and calls
        // ShowGetTips, which adds the bonus item to the bag again on each call.
        if (LotteryModel.Inst.lotteryHeroIndex >= LotteryModel.Inst.lotteryHeroList.Count)
        {
            CreateProp();
            m_effectRoot.SetActive(true);
            ShowGetTips();
            return;
        }
        int index = LotteryModel.Inst.lotteryHeroIndex;
        var lastData = LotteryModel.Inst.lotteryHeroList[index];

        // A new hero gets a 3D model parented under a fresh effect object in mStandPosRoot. A
        // converted hero is handed to the main LotteryView.
        if (lastData.goodsResType == Def.GoodsResType.role)
        {//检测是否是英雄
            string sid = lastData.GoodResID;
            // The model is named after its sid, and updataRoleTitlePos copies these names onto the
            // title labels.
            var go = mRoleModelView.addRole(sid, Vector3.zero);
            go.name = sid;
            var effectParent = NGUITools.AddChild(mStandPosRoot, mRoleEffect);
            effectParent.transform.localPosition = new Vector3(0f, 0f, 0f);
            go.transform.parent = effectParent.transform;
            var heroEffect = GameUtils.AddScript<LotterHeroEffect>(effectParent);
            heroEffect.SetData(0f, sid);
            heroEffect.gameObject.SetActive(true);
            mShowRoleEffect = go.GetComponent<ShowRoleEx>();
            // mShowRoleEffect keeps the latest hero's ShowRoleEx, which LoadHeroEffect uses later.
            // The model starts hidden.
            go.SetActive(false);

            // One info label is added per hero, so mRoleTxtList stays parallel to
            // mRoleModelView.roles and to the stand-position children.
            GameObject mRoleInfoLabel = SetRoleInfoItem(sid);
            mRoleTxtList.Add(mRoleInfoLabel); //英雄位置
            mRoleInfoLabel.SetActive(true);
            // updataRoleTitlePos sets absolute label positions, and UpdataRolePosition then adds
            // relative offsets. Running them in this order stops the offsets from adding up as
            // more heroes arrive.
            updataRoleTitlePos();
            //调整英雄位置
            UpdataRolePosition();
        }
        else if (!string.IsNullOrEmpty(lastData.ChangeHeroSID))
        {
            // Converted heroes are shown by LotteryView, and its camera is switched off.
            Facade.getModuleView<LotteryController, LotteryView>().ShowHero(lastData.ChangeHeroSID, true);
            Facade.getModuleView<LotteryController, LotteryView>().ShowCamera(false);
        }
        // Advances even for entries that are neither a role nor a converted hero, so the walk
        // always ends.
        LotteryModel.Inst.lotteryHeroIndex++;
    }
    /// <summary>
    /// Rebuilds the hero list from the sorted reward list and resets the walk index to 0.
    /// </summary>
    private void InitShowHero()
    {
        LotteryModel.Inst.lotteryHeroIndex = 0;
        LotteryModel.Inst.lotteryHeroList.Clear();
        int _showCount = LotteryModel.Inst.lotteryRewardList.Count;
        LotteryRewardData _data;
        for (int i = 0; i < _showCount; i++)
        {
            _data = LotteryModel.Inst.lotteryRewardList[i];
            if (_data.goodsResType == Def.GoodsResType.role || !string.IsNullOrEmpty(_data.ChangeHeroSID))
                LotteryModel.Inst.lotteryHeroList.Add(_data);
        }
    }

    /// <summary>
    /// Plays a hero's configured skill effect when LotteryHeroConfig has an entry for the id.
    /// Otherwise it moves straight to the next hero.
    /// </summary>
    public void PlayHeroAnim(string id)
    {
        if (Config.contains<LotteryHeroConfig>(id))
        {
            LoadHeroEffect(id);
        }
        else
            ShowHero();
    }

    /// <summary>
    /// Loads the effect asset given in the config and hands the named child effect to
    /// onLoadComplete. If any step fails, it falls back to ShowHero so that the hero walk does not
    /// stall.
    /// </summary>
    private void LoadHeroEffect(string id)
    {
        LotteryHeroConfig config = Config.get<LotteryHeroConfig>(id);
        string path = config.effectPath;
        // effectPath must hold an asset path and a child name joined by '+', for example
        // "path+name". With fewer parts, the effect is skipped.
        var arr = path.Split('+');
        if (arr.Length < 2)
        {
            ShowHero();
            return;
        }
        path = arr[0];
        var name = arr[1];
        // The load finishes through a callback. The asset must hold an InspectorEffectLinkTool
        // that can find the named child.
        AssetsCachePool.Load(null, Paths.getFinalPath(Paths.inst.EffectRoot, path, true), (info, objs) =>
        {
            var go = info.assetsData.DebugObj as GameObject;
            if (go == null)
            {
                ShowHero();
                return;
            }
            var com = go.GetComponent<InspectorEffectLinkTool>();
            if (com == null)
            {
                ShowHero();
                return;
            }
            Log.l("name ", name);
            if (com.DicGet(name) == null)
            {
                ShowHero();
                return;
            }
            var e = com.DicGet(name).Transf.gameObject;
            // The effect is attached to the hero last stored in mShowRoleEffect by ShowHero.
            onLoadComplete(mShowRoleEffect.transform, e, config.effectDelay, config.soundDelay, config.skillTime, config.soundPath);
        }, new object[0]);
    }
    /// <summary>
    /// Runs the skill timeline using the delays from LotteryHeroConfig. It plays the skill
    /// animation at once, shows the effect after effecttime, plays the sound after soundtime and
    /// returns to idle after skilltime. At that point it moves to the next hero.
    /// </summary>
    private void onLoadComplete(Transform parent, GameObject go, float effecttime,
        float soundtime, float skilltime, string soundpath)
    {
        GameObject effect = NGUITools.AddChild(parent.gameObject, go);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        // The effect starts hidden and appears only after its configured delay.
        effect.SetActive(false);
        mShowRoleEffect.Anim.Play("skill_1");
        // The next hero is shown only when the skill time ends, which keeps the heroes in order.
        DelayRun(skilltime, new CallBack(() =>
        {
            mShowRoleEffect.Anim.Play("idle");
            ShowHero();
        }));
        DelayRun(effecttime, new CallBack(() =>
        {
            effect.SetActive(true);
        }));
        DelayRun(soundtime, new CallBack(() =>
        {
            Audio.PlaySound(soundpath);
        }));
        // The effect copy is destroyed 5 seconds after loading, whatever the skill time is.
        DelayRun(5f, new CallBack(() =>
        {
            GameObject.Destroy(effect);
        }));
    }


    //根据英雄的位置调整Title 的名字
    void updataRoleTitlePos()
    {
        // First renames all ten titles to "1" to "10". Labels not used in this layout then do not
        // keep a hero's name from an earlier draw.
        int a = 1;
        foreach (GameObject go in mRoleTitleList)
        {
            go.name = a + "";
            a = a + 1;
        }

        // The layout is chosen by comparing the number of hero models with the integer values of
        // ROLE_ARRANGEMENT_TYPE.
        if (mRoleModelView.roles.Count == (int)ROLE_ARRANGEMENT_TYPE.ONEROLE)
        {//一个英雄
            mRoleTitleList[0].transform.localPosition = vecT;
            mRoleTitleList[0].name = mRoleModelView.roles[0].name;
            // For example, vecT (18, 54) puts the single hero's info label at (-50, -122).
            mRoleTxtList[0].transform.localPosition = new Vector3(vecT.x - 68.0f, vecT.y - 176.0f);  //英雄信息位置
        }
        else if (mRoleModelView.roles.Count == (int)ROLE_ARRANGEMENT_TYPE.TWOROLE)
        {
            for (int i = 0; i < mRoleModelView.roles.Count; i++)
            {
                mRoleTitleList[i].transform.localPosition = vecT2[i];
                mRoleTitleList[i].name = mRoleModelView.roles[i].name;
                mRoleTxtList[i].transform.localPosition = new Vector3(vecT2[i].x - 53.0f, vecT2[i].y - 182.0f);
            }

        }
        else if (mRoleModelView.roles.Count >= (int)ROLE_ARRANGEMENT_TYPE.THREEROLE)
        {
            // Indexes vecT3 and the title list by hero position, so this works for at most ten
            // heroes.
            for (int i = 0; i < mRoleModelView.roles.Count; i++)
            {
                mRoleTitleList[i].transform.localPosition = vecT3[i];
                mRoleTitleList[i].name = mRoleModelView.roles[i].name;
                mRoleTxtList[i].transform.localPosition = new Vector3(vecT3[i].x - 52.0f, vecT3[i].y - 176.0f);
            }
        }
    }
    /// <summary>
    /// Clones the info template under mRoleTxt and sets the star grid's x by the hero's original
    /// star count: 46 for one star, 36 for two, and 29 for any other count. The clone comes back
    /// inactive, and ShowHero activates it.
    /// </summary>
    private GameObject SetRoleInfoItem(string sid)
    {
        RoleConfig role = GameConfig.get<RoleConfig>(sid);

        GameObject RoleInfo = Utils.addChild(mRoleInfoItem, mRoleTxt.transform);
        RoleInfo.transform.localScale = Vector3.one;
        RoleInfo.transform.localPosition = Vector3.zero;
        RoleInfo.SetActive(false);
        //星星
        GameObject starparent = RoleInfo.transform.Find("star").gameObject;
        UIGrid RoleInfoGrid = RoleInfo.transform.Find("Grid").GetComponent<UIGrid>();
        FUILabel RoleInfoLabel = RoleInfo.transform.Find("Label").GetComponent<FUILabel>();

        // A larger x for fewer stars. The grid repositions itself on its next update because
        // repositionNow is set.
        if (role.originalStar == 1)
        {
            RoleInfoGrid.transform.localPosition = new Vector3(46f, 0f, 0f);
        }
        else if (role.originalStar == 2)
        {
            RoleInfoGrid.transform.localPosition = new Vector3(36f, 0f, 0f);
        }
        else
        {
            RoleInfoGrid.transform.localPosition = new Vector3(29f, 0f, 0f);
        }
        RoleInfoGrid.repositionNow = true;
        RoleInfoLabel.gameObject.SetActive(false);
        return RoleInfo;
    }

    /// <summary>
    /// Removes the hero info labels, the stand-position objects (effect parents with their models),
    /// the reward items and the role models.
    /// </summary>
    private void ClearRewardItemList()
    {
        Utils.clearChild(mRoleTxt.transform);
        mRoleTxtList.Clear();

        // The info labels are cleared before this check, so they are removed even if Awake has not
        // found these roots.
        if(mRewardContainer == null || mStandPosRoot == null)
            return;

        // Object.Destroy waits until the end of the frame, so childCount stays the same during the
        // loop and each index reaches a real child.
        for (int i = 0; i < mStandPosRoot.transform.childCount; i++)
        {
            GameObject go = mStandPosRoot.transform.GetChild(i).gameObject;
            GameObject.Destroy(go);
        }

        for (int i = 0; i < mRewardContainer.transform.childCount; i++)
        {
            GameObject go = mRewardContainer.transform.GetChild(i).gameObject;
            GameObject.Destroy(go);
        }
        // Hands model cleanup to LotteryRoleModelView, so its roles list starts empty for the next
        // draw.
        mRoleModelView.dispose();
    }

    /// <summary>
    /// Shows or hides the back and again buttons and the cost panel. A single coin draw with a free
    /// draw left always shows the free panel instead of the cost, even when isShow is false.
    /// </summary>
    void ShowAgainButton(bool isShow)
    {
        mFreeCostGo.SetActive(false);
        if (mLotteryType == LotteryType.coin)
        {
            if (mLotteryCountType == LotteryCountType.one)
            {
                var freetimes = LotteryModel.goldLotteryConfig.freeCount - LotteryModel.Inst.coinFreeUseCount;
                // Same free-draw test as in SetData, so the panel agrees with the cost type chosen
                // there.
                if (freetimes > 0 && LotteryModel.Inst.coinCDtime <= 0)
                {
                    mAgainCostGo.SetActive(false);
                    mFreeCostGo.SetActive(true);
                }
                else
                {
                    mAgainCostGo.SetActive(isShow);
                    mFreeCostGo.SetActive(false);
                }
            }
            else
            {
                mAgainCostGo.SetActive(isShow);
            }
        }
        else
        {
            mAgainCostGo.SetActive(isShow);
        }


        // Both buttons follow isShow, so the player can leave only after the reward chain calls
        // ShowAgainButton(true).
        mAgainBtn.gameObject.SetActive(isShow);
        mBackBtn.gameObject.SetActive(isShow);

        if (isShow)
        {
            GuideDoSomething();
        }
        // Showing the buttons also reports tutorial step 2 for the lottery button.
        isFlag = isShow;
    }

    /// <summary>
    /// Shows the tip label. If there is an exp-item config for the current lottery type and an
    /// extra reward exists, it shows the first extra reward's icon and count and adds that count to
    /// the bag model.
    /// </summary>
    void ShowGetTips()
    {
        m_tipsTex.gameObject.SetActive(true);
        LotteryExpItemConfig lotteryItemConfig = GameConfig.get<LotteryExpItemConfig>(LotteryModel.Inst.CurLotteryType);
        // Only the first entry of lotteryOtherRewardList is shown and added.
        if (lotteryItemConfig != null && LotteryModel.Inst.lotteryOtherRewardList.Count > 0)
        {
            var item = LotteryModel.Inst.lotteryOtherRewardList[0];
            m_tipsItem.load(item.mItemData.baseData.icon, null, true);
            m_tipsTex.text = Lang.get("ScriptLang_361") + item.mItemData.count + Lang.get("ScriptLang_362");
            // Each call adds the item count to BagModel, and ShowGetTips is called from both
            // ShowRewardItem and ShowHero.
            BagModel.inst.AddItem(item.mItemData.baseData.id, item.mItemData.count);
        }
    }

    /// <summary>
    /// Reports step 2 of the lottery button guide.
    /// </summary>
    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.LotteryBtn, 2);
    }

    /// <summary>
    /// Steps through rewards by mIndex. Hero slots in heroDataList raise a global event, and other
    /// slots animate the matching object in itemArr. Past mRewardCount it shows the buttons.
    /// </summary>
    void ShowRewardEffect()
    {
        if (mIndex >= mRewardCount)
        {
            ShowAgainButton(true);
            return;
        }
        // A non-null heroDataList entry marks the slot as a hero, and listeners of
        // LotteryShowHeroReward handle it.
        if (heroDataList[mIndex] != null)
        {
            GlobalEvent.dispatch(eEventName.LotteryShowHeroReward, heroDataList[mIndex]);
        }
        else
        {
            // Plain items are taken from itemArr at the same index as heroDataList.
            var hero = itemArr[mIndex];
            LotteryRewardItemView view = hero.GetComponent<LotteryRewardItemView>();
            ShowRewardAndContinueEffect(hero);
        }
    }

    /// <summary>
    /// Drops a reward item from 300 units above its posArr slot into place over 0.5 seconds. When
    /// the tween ends, it calls ShowRewardEffect for the next index.
    /// </summary>
    void ShowRewardAndContinueEffect(GameObject rewardItemGo)
    {
        rewardItemGo.SetActive(true);
        if (mIndex >= mRewardCount)
        {
            ShowAgainButton(true);
            return;
        }
        if (rewardItemGo != null)
        {
            // itemIndex counts only items and mIndex counts every reward, so items fill posArr
            // slots in order even when heroes come between them. posArr has ten slots.
            Vector3 pos = posArr[itemIndex];
            pos.y += 300f;
            rewardItemGo.transform.localPosition = pos;
            iTween.MoveTo(rewardItemGo, iTween.Hash("position", posArr[itemIndex], "time", 0.5f,
                "f_oncomplete", new CallBack(ShowRewardEffect)));
            // Both indices advance before the tween finishes, and its callback reads the new
            // mIndex.
            mIndex++;
            itemIndex++;
            return;
        }
        mIndex++;
        ShowRewardEffect();
    }

    /// <summary>
    /// Connects the buttons and listens for "account" network messages. OnDestroy removes that
    /// listener.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mBackBtn.OnClickCallback = OnCloseReward;
        mAgainBtn.OnClickCallback = OnAgainClick;
        // The handler receives every "account" message and acts only on "offline".
        GlobalNet.addEvent("account", OnOffLine);
    }

    /// <summary>
    /// On an "offline" account message it stops coroutines, gives the main lottery view its camera
    /// back and hides this view.
    /// </summary>
    void OnOffLine(ErlKVMessage _msg, Connect _connect)
    {
        if (_msg == null)
            return;
        ErlType type = _msg.getValue("msg");
        // The value under the "msg" key is compared with "offline" as a string.
        if (type.getValueString().Equals("offline"))
        {
            StopAllCoroutines();

            Facade.getModuleView<LotteryController, LotteryView>().ShowCamera(true);
            gameObject.SetActive(false);
        }
    }

    //关闭按钮
    void OnCloseReward(GameObject go)
    {
        // Restores the main lottery background, hides the effects and tips, announces the close,
        // and destroys all reward objects.
        LotteryView view = Facade.getModuleView<LotteryController, LotteryView>();
        if (view != null)
            view.SetBackGroundShow(true, mLotteryType);
        m_effectRoot.SetActive(false);
        m_tipsTex.gameObject.SetActive(false);
        GlobalEvent.dispatch(eEventName.LotteryRewardClose);
        ClearRewardItemList();
    }

    //再来一次按钮
    void OnAgainClick(GameObject go)
    {
        // Closes like the back button but keeps the reward objects, then asks for a new draw with
        // the same type, count and cost type.
        LotteryView view = Facade.getModuleView<LotteryController, LotteryView>();
        if (view != null)
            view.SetBackGroundShow(true, mLotteryType);
        m_effectRoot.SetActive(false);
        m_tipsTex.gameObject.SetActive(false);
        GlobalEvent.dispatch(eEventName.LotteryRewardClose);
        // Raises the local total draw counters before the request: +1 for a single draw and +10
        // for a ten draw, for special and rmb draws only. Coin draws are not counted here.
        if (mLotteryType == LotteryType.special)
        {
            if (mLotteryCountType == LotteryCountType.one)
                LotteryModel.Inst.vipServerToltalCount++;
            else if (mLotteryCountType == LotteryCountType.ten)
                LotteryModel.Inst.vipServerToltalCount += 10;
        }
        else if (mLotteryType == LotteryType.rmb)
        {
            if (mLotteryCountType == LotteryCountType.one)
                LotteryModel.Inst.rmbServerToltalCount++;
            else if (mLotteryCountType == LotteryCountType.ten)
                LotteryModel.Inst.rmbServerToltalCount += 10;
        }
        // Sends the cost type chosen in SetData, for example coinFreeCount, coinItem or coin for a
        // single coin draw.
        GlobalEvent.dispatch(eEventName.LotterySendToServer, mLotteryType, mLotteryCountType, mLotteryCostType);
    }

    /// <summary>
    /// Clears the objects from the last draw and resets the step index before a new draw animation.
    /// </summary>
    public void PreLotteryAnimation()
    {
        ClearRewardItemList();
        mIndex = 0;
    }

    /// <summary>
    /// Cleans up the objects acquired in Awake and Start.
    /// </summary>
    protected override void OnDestroy()
    {
        mTransform = null;
        // Pairs with RenderTexture.GetTemporary in Awake. The camera's target texture is the one
        // created there.
        RenderTexture.ReleaseTemporary(m_roleCamera.targetTexture);

        GlobalNet.removeEvent("account", OnOffLine);
        base.OnDestroy();
    }

    /// <summary>
    /// Moves heroes and their info labels by a fixed amount, chosen by the number of hero stand
    /// objects. For example, with 2 heroes the second model goes to x 0.64 and its label moves 59
    /// to the right. Indices without an entry keep their positions.
    /// </summary>
    void UpdataRolePosition()
    {
        int childcounts = mStandPosRoot.transform.childCount;
        Vector3 pos;
        // Each branch reads children of mStandPosRoot and mRoleTxt by the same index, which holds
        // only while both have one child per hero in the same order.
        if (childcounts == 2)
        {
            mStandPosRoot.transform.GetChild(1).localPosition = new Vector3(0.64f, 0f, 0f);
            pos = mRoleTxt.transform.GetChild(1).localPosition;
            mRoleTxt.transform.GetChild(1).localPosition = new Vector3(pos.x + 59.0f, pos.y, pos.z);
        }
        else if (childcounts == 3)
        {
            mStandPosRoot.transform.GetChild(0).localPosition = new Vector3(-1.27f, 0f, 0f);
            mStandPosRoot.transform.GetChild(1).localPosition = new Vector3(-0.57f, 0f, 0f);

            pos = mRoleTxt.transform.GetChild(0).localPosition;
            mRoleTxt.transform.GetChild(0).localPosition = new Vector3(pos.x - 137.0f, pos.y, pos.z);
            pos = mRoleTxt.transform.GetChild(1).localPosition;
            mRoleTxt.transform.GetChild(1).localPosition = new Vector3(pos.x - 60.0f, pos.y, pos.z);
        }
        else if (childcounts == 4 || childcounts == 5)
        {
            // With 4 or 5 heroes, children 0, 1 and 3 move, and child 2 keeps its place. With 5
            // heroes, child 4 also moves.
            mStandPosRoot.transform.GetChild(0).localPosition = new Vector3(-1.27f, 0f, 0f);
            mStandPosRoot.transform.GetChild(1).localPosition = new Vector3(-0.57f, 0f, 0f);
            mStandPosRoot.transform.GetChild(3).localPosition = new Vector3(-1f, 0f, 0f);

            pos = mRoleTxt.transform.GetChild(0).localPosition;
            mRoleTxt.transform.GetChild(0).localPosition = new Vector3(pos.x - 137.0f, pos.y, pos.z);
            pos = mRoleTxt.transform.GetChild(1).localPosition;
            mRoleTxt.transform.GetChild(1).localPosition = new Vector3(pos.x - 60.0f, pos.y, pos.z);
            pos = mRoleTxt.transform.GetChild(3).localPosition;
            mRoleTxt.transform.GetChild(3).localPosition = new Vector3(pos.x - 112.0f, pos.y, pos.z);

            if (childcounts == 5)
            {
                mStandPosRoot.transform.GetChild(4).localPosition = new Vector3(-0.2f, 0f, 0f);
                pos = mRoleTxt.transform.GetChild(4).localPosition;
                mRoleTxt.transform.GetChild(4).localPosition = new Vector3(pos.x - 27.0f, pos.y, pos.z);
            }
        }
    }


    /// <summary>
    /// 道具坐标，分两行排列
    /// </summary>
    /// <param name="index"></param>
    /// <param name="allcount"></param>
    /// <returns></returns>
    Vector3 GetItemPos(int index, int allcount)
    {
        // A single reward sits in the centre.
        if (allcount == 1)
            return Vector3.zero;

        // The top row holds half the rewards rounded up, for example 10 gives 5 and 3 gives 2. The
        // rest go on the second row.
        int onelinemax = (allcount + 1) / 2;
        int offsetcount = onelinemax / 2;
        Vector3 start;
        // Rows are centred with slots 170 apart. For 5 per row, offsetcount is 2 and the row
        // starts at x -340, so slots run from -340 to 340. For 2 per row, it starts at -85.
        if (onelinemax % 2 == 0)// 偶数
        {
            start = new Vector3(-170 * (onelinemax - 1) / 2f, 90, 0);
        }
        else
        {
            start = new Vector3(-170 * offsetcount, 90, 0);
        }
        Vector3 offset = Vector3.zero;
        // The top row sits at y 90 and the second row 180 lower, at y -90. The second row starts
        // at the same x as the top row, so with 3 rewards the third one sits at (-85, -90).
        if (index < onelinemax)
            offset = start + new Vector3(170 * index, 0, 0);
        else
            offset = start + new Vector3(170 * (index - onelinemax), -180, 0);
        return offset;
    }

    
    #region 抽奖中道具
    //道具挂点  
    private Vector3[] posArr = new Vector3[]
    {
        new Vector3(259f,-423f),

        new Vector3(91f,-413f),
        new Vector3(427f,-413f),

        new Vector3(-60f,-382f),
        new Vector3(578f,-382f),

        new Vector3(-170f,-316f),
        new Vector3(688f,-316f),

        new Vector3(-66f,-239f),
        new Vector3(584f,-239f),

        new Vector3(258f,-284f),
    };
    #endregion
}
