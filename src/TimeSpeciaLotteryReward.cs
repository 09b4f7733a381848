/*
 * Shows the result of a draw inside the summoning view. ShowReward sorts the model's award list,
 * sets the again label and cost, and starts CreateItem. CreateItem places one award at a time: a
 * hero award may first play CommonHeroShowAnim and resume through its callback, while other awards
 * are placed and the chain moves on at once. After every award is placed, the awards and extra
 * awards are added to the local user and bag models and the back and again buttons appear. Back
 * restores the parent view's content; again asks the parent to draw with the same type.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeSpeciaLotteryReward : BaseViewWidgets
{
    //位置
    private Transform mTransform;

    //返回按钮
    private FUIButton mBackBtn;

    //再抽一次按钮
    private FUIButton mAgainBtn;
    private FUILabel mAgainLabel;

    //货币类型
    private FUITexture mRexourceIcon;

    //价格
    private FUILabel mCostCount;

    //奖励item容器
    private GameObject mRewardItemRoot;

    //奖励item的预制
    private GameObject mRewardItem;

    //抽到道具的格子
    private GameObject mEffect;

    private CommonHeroShowAnim mHeroShowAnim;

    private GameObject mCommonItem;
    
    private GameObject mOtherAwardObj;
    private FUILabel mOtherAwardTips; 
    private FUITexture mPropIcon; 
    private FUILabel mPropCount;
    /// <summary>
    /// Draw type of the shown result. It selects the one-draw or ten-draw cost and is passed back
    /// for the again button.
    /// </summary>
    private TimeSpeciaLotteryType mType;
    private TimeLimitSpeciaModel mModel;
    /// <summary>
    /// mIndex is the next award in LotteryAwardList to place, and mAllCount is the list's count,
    /// set in ShowReward.
    /// </summary>
    private int mIndex = 0;
    private int mAllCount = 0;
    protected override void Awake()
    {
        base.Awake();

        this.mTransform = this.transform;
        this.mBackBtn = this.mTransform.Find("BackBtn").GetComponent<FUIButton>();
        this.mAgainBtn = this.mTransform.Find("AgainBtn").GetComponent<FUIButton>();
        this.mAgainLabel = this.mTransform.Find("AgainBtn/Label").GetComponent<FUILabel>();
        this.mRexourceIcon = this.mTransform.Find("AgainCost/CoinIcon").GetComponent<FUITexture>();
        this.mCostCount = this.mTransform.Find("AgainCost/CostLabel").GetComponent<FUILabel>();
        this.mRewardItemRoot = this.mTransform.Find("RewardItemContainer").gameObject;
        this.mRewardItem = this.mTransform.Find("RewardItem").gameObject;
        this.mEffect = this.mTransform.Find("effect").gameObject;

        mOtherAwardObj = mTransform.Find("OtherAward").gameObject;
        mOtherAwardTips = mTransform.Find("OtherAward/tips").GetComponent<FUILabel>();
        mPropIcon = mTransform.Find("OtherAward/prop").GetComponent<FUITexture>();
        mPropCount = mTransform.Find("OtherAward/prop/count").GetComponent<FUILabel>();
        // The extra award panel starts hidden and is shown only by ShowReward.
        mOtherAwardObj.SetActive(false);
        mModel = TimeLimitSpeciaModel.inst;
    }

    protected override void Start()
    {
        base.Start();

        // The cost colour is refreshed whenever the user's rmb changes, so it turns white or red
        // as the balance crosses the cost.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, this.OnRefreshRmb, false, false);
        this.mBackBtn.OnClickCallback = this.OnBackClick;
        this.mAgainBtn.OnClickCallback = this.OnAgainClick;
    }

    public void ShowReward(TimeSpeciaLotteryType type)
    {
        mEffect.SetActive(true);
        // Only the first extra award is shown, and only when it has item data. An empty list hides
        // the panel.
        if (mModel.LotteryOtherAwardList.Count > 0)
        {
            var data = mModel.LotteryOtherAwardList[0];
            if (data.mItemData != null)
            {
                mOtherAwardTips.text = Lang.get("ScriptLang_531");
                mOtherAwardObj.SetActive(true);
                var item = GameConfig.get<ItemConfig>(data.mItemData.sid);
                if (item != null)
                {
                    mPropIcon.load(item.icon);
                    mPropCount.text = "x" + data.mItemData.count;
                }
            }
        }
        else
            mOtherAwardObj.SetActive(false);

        // Buttons and cost stay hidden until CreateItem has placed every award.
        ShowAgain(false);
        this.mType = type;
        this.mIndex = 0;
        if (type == TimeSpeciaLotteryType.one)
        {
            mAgainLabel.text = Lang.get("ScriptLang_532");
            this.SetTextColor(this.mCostCount, mModel.LotteryOneCost, UserInfoModel.inst.RMB);
        }    
        else
        {
            mAgainLabel.text = Lang.get("LotteryView_tips10");
            this.SetTextColor(this.mCostCount, mModel.LotteryTenCost, UserInfoModel.inst.RMB);
        }
        // The sorted order is written back to the model because CreateItem reads awards by index
        // from LotteryAwardList.
        AwardData[] list = mModel.LotteryAwardList.ToArray();
        System.Array.Sort(list, new TimeLimitCustomComparer());
        mModel.LotteryAwardList = new List<AwardData>(list);
        this.mAllCount = mModel.LotteryAwardList.Count;
        this.CreateItem();
    }
    private void OnRefreshRmb(params object[] args)
    {
        // Only the ten-draw branch rewrites the again label; the one-draw label set in ShowReward
        // is left as is.
        if (this.mType == TimeSpeciaLotteryType.one)
        {
            this.SetTextColor(this.mCostCount, mModel.LotteryOneCost, UserInfoModel.inst.RMB);
        }
        else
        {
            this.mAgainLabel.text = Lang.get("LotteryView_tips10");
            this.SetTextColor(this.mCostCount, mModel.LotteryTenCost, UserInfoModel.inst.RMB);
        }        
    }


    private void CreateItem()
    {
        // Once all awards are placed, which is at once for an empty list, the rewards are added to
        // the models and the buttons are shown.
        if (mIndex >= mAllCount)
        {
            AddPropToBag();
            ShowAgain(true);
            return;
        }
        //创建奖励item
        AwardData listInfo = mModel.LotteryAwardList[mIndex];

        // Hero awards return here and continue through CreateHero, which calls CreateProp either
        // directly or from the animation callback.
        if(listInfo.mAwardType == AwardType.hero)
        {
            CreateHero(listInfo);
            return;
        }
        CreateProp(listInfo);
    }

    /// <summary>
    /// Places one award item, increments mIndex and recurses into CreateItem, so a run of non-hero
    /// awards is placed within a single call.
    /// </summary>
    private void CreateProp(AwardData data)
    {
        TimeSpeciaLotteryRewardItem item = this.GetWidgets<TimeSpeciaLotteryRewardItem>(mRewardItem.transform, mRewardItemRoot.transform, null);
        item.transform.localPosition = this.GetItemPos(mIndex, mAllCount);
        // The common item prefab is fetched once from the root view's dictionary and reused.
        if (mCommonItem == null)
            mCommonItem = this.RootView.ViewInfo.DicGet("CommonItem").gameObject;
        item.gameObject.SetActive(true);
        item.SetData(data, this.mCommonItem);
        mIndex++;
        CreateItem();
    }

    private void CreateHero(AwardData data)
    {
        string sid = data.m_heroModelInfo.sid;
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        bool bExit = (roleData != null);
        // Ownership is checked before AddPropToBag runs, so it reflects the bag before this draw.
        // When the animation was skipped, an owned hero is placed directly.
        if(mModel.IsSkipLotteryShow && bExit)
        {
            CreateProp(data);
            return;
        }
        Dictionary<string, bool> roleInfo = new Dictionary<string, bool>();
        Dictionary<string, int> sumInfo = new Dictionary<string, int>();
        // The map holds this hero's sid and whether it was already owned, and sumInfo is passed
        // empty. The animation's completion callback places the hero as an item and continues the
        // chain.
        roleInfo.Add(sid, bExit);
        mHeroShowAnim =  this.GetWidgets<CommonHeroShowAnim>(this.RootView.ViewInfo.DicGet("CommonHeroShowAnim"), this.transform, null);
        mHeroShowAnim.gameObject.SetActive(true);
        mHeroShowAnim.SetHeroInfo(roleInfo, sumInfo,()=>{CreateProp(data);},null);
    }

    /// <summary>
    /// 计算道具的位置
    /// 采用的平铺
    /// </summary>
    /// <param name="index"></param>
    /// <param name="allcount"></param>
    /// <returns></returns>
    private Vector3 GetItemPos(int index, int allcount)
    {
        // Lays items out in up to two rows, 170 apart. The top row holds num = (allcount + 1) / 2
        // items at y 90, and the rest start at the same x in a row at y -90. Both branches give a
        // start x of -85 * (num - 1), which centres the top row. For 10 items, num is 5 and each
        // row runs from x -340 to 340. For 3 items, the top row is at -85 and 85 and the third
        // item sits at (-85, -90).
        if (allcount == 1)
            return Vector3.zero;
        int num = (allcount + 1) / 2;
        int center = num / 2;
        Vector3 pos;
        if (num % 2 == 0)
        {
            pos = new Vector3(-170 * (num - 1) / 2f, 90, 0);
        }
        else
        {
            pos = new Vector3(-170 * center, 90, 0);
        }
        Vector3 itemPos;
        if (index < num)
            itemPos = pos + new Vector3(170 * index, 0, 0);
        else
            itemPos = pos + new Vector3(170 * (index - num), -180, 0);
        return itemPos;
    }

    private void ShowAgain(bool isshow)
    {
        this.mAgainBtn.gameObject.SetActive(isshow);
        this.mBackBtn.gameObject.SetActive(isshow);
        // The cost label's parent holds the currency icon and the cost, so both hide together.
        this.mCostCount.transform.parent.gameObject.SetActive(isshow);
    }

    /// <summary>
    /// 添加抽到的道具
    /// </summary>
    private void AddPropToBag()
    {
        // Both the main and extra award lists are applied to the local models once, after the last
        // item is placed.
        AddProp(mModel.LotteryAwardList);
        AddProp(mModel.LotteryOtherAwardList);
    }

    private void AddProp(List<AwardData> list)
    {
        for (int i = 0, len = list.Count; i < len; i++)
        {
            AwardData listInfo = list[i];
            // Each award type adds to its matching currency or bag entry; the types with empty
            // cases add nothing here.
            switch (listInfo.mAwardType)
            {
                case AwardType.role_exp:
                    // Role experience is held as a string and converted with Utils.StrToLong.
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.exp, Utils.StrToLong(listInfo.mRoleInfo.exp));
                    break;
                case AwardType.role_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, listInfo.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, listInfo.m_money);
                    break;
                case AwardType.guard_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinAthena, listInfo.m_guard_money);
                    break;
                case AwardType.arena_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinArena, listInfo.m_arena_money);
                    break;
                case AwardType.arena_some_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CoinArenaMore, listInfo.m_arenaMore_money);
                    break;
                case AwardType.army_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinSociaty, listInfo.m_armyMoney);
                    break;
                case AwardType.nebula:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, listInfo.mRoleInfo.starSoul);
                    break;
                case AwardType.securities:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.Ticket, listInfo.m_ticket);
                    break;
                case AwardType.prop:
                    BagModel.inst.AddItem(listInfo.mItemData.baseData.id, listInfo.mItemData.count);
                    break;
                case AwardType.stone:
                    BagModel.inst.AddItem(listInfo.m_stoneInfo.baseData.id, listInfo.m_stoneInfo.count);
                    break;
                case AwardType.hero:
                    BagModel.inst.AddRoleBySid(listInfo.m_heroModelInfo.baseData.Sid, listInfo.m_heroModelInfo.star);
                    break;
                case AwardType.role_vipexp:
                    break;
                case AwardType.hero_exp:
                    break;
                case AwardType.cash_rmb:
                    break;
                case AwardType.give_rmb:
                    break;
                case AwardType.integral:
                    break;
                case AwardType.guard_star:
                    break;
                case AwardType.honor_medal:
                    break;
                case AwardType.single_cross_money:
                    break;
                case AwardType.force_card:
                    break;
            }
        }
    }

    private void SetTextColor(FUILabel tex, long needMoney, long money)
    {
        // NGUI colour tags make the cost white when the balance covers it, equal included, and red
        // otherwise.
        if (money >= needMoney)
            tex.text = "[ffffff]" + needMoney + "[-]"; //白色
        else
            tex.text = "[9B1212]" + needMoney + "[-]"; //红色
    }

    private void OnBackClick(GameObject go)
    {
        ((TimeLimitSpeciaView)this.RootView).ShowOrCloseContent(true);
        this.Close();
    }

    private void OnAgainClick(GameObject go)
    {
        ((TimeLimitSpeciaView)this.RootView).Lottery(this.mType);
    }
}
