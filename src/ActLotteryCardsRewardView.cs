/*
 * Plays the result of a limited-time card lottery: it sorts the drawn awards, reveals them one at
 * a time in a two-row grid, then credits them to the local user and bag models and shows the
 * draw-again and back controls. ShowReward resets the state and starts the chain. CreateItem picks
 * the next award by mIndex; heroes and stones go through CreateHero, which may play a show
 * animation first. CreateProp places the item, advances mIndex and schedules CreateItem again
 * after 0.3 seconds. A currency-change event keeps the again-cost color current.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActLotteryCardsRewardView : BaseViewWidgets
{
    private Transform mTransform;
    private FUIButton mBackBtn;
    private FUIButton mAgainBtn;
    private FUILabel mAgainLabel;
    private FUITexture mRexourceIcon;
    private FUILabel mCostCount;
    private GameObject mRewardItemRoot;
    private GameObject mRewardItem;
    private GameObject mEffect; //公用的出现星星的特效
    private CommonHeroShowAnim mHeroShowAnim;
    private GameObject mCommonItem;

    private GameObject mOtherAwardObj;
    private FUILabel mOtherAwardTips;
    private FUITexture mPropIcon;
    private FUILabel mPropCount;

    /// <summary>
    /// Records which pull produced this result; it selects the one-pull or ten-pull cost shown for
    /// drawing again.
    /// </summary>
    private BtnType mType;

    /// <summary>
    /// Position of the next award to reveal in LotteryAwardList; mAllCount is that list's size,
    /// fixed when ShowReward starts the sequence.
    /// </summary>
    private int mIndex = 0;
    private int mAllCount = 0;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;

        mBackBtn = mTransform.Find("BackBtn").GetComponent<FUIButton>();
        mAgainBtn = mTransform.Find("AgainBtn").GetComponent<FUIButton>();
        mAgainLabel = mTransform.Find("AgainBtn/Label").GetComponent<FUILabel>();
        mRexourceIcon = mTransform.Find("AgainCost/CoinIcon").GetComponent<FUITexture>();
        mCostCount = mTransform.Find("AgainCost/CostLabel").GetComponent<FUILabel>();
        mRewardItemRoot = mTransform.Find("RewardItemContainer").gameObject;
        mRewardItem = mTransform.Find("RewardItem").gameObject;
        mEffect = mTransform.Find("effect").gameObject;
        mOtherAwardObj = mTransform.Find("OtherAward").gameObject;
        mOtherAwardTips = mTransform.Find("OtherAward/tips").GetComponent<FUILabel>();
        mPropIcon = mTransform.Find("OtherAward/prop").GetComponent<FUITexture>();
        mPropCount = mTransform.Find("OtherAward/prop/count").GetComponent<FUILabel>();

        // The extra-award panel starts hidden, and ShowReward decides whether to show it.
        mOtherAwardObj.SetActive(false);

    }

    protected override void Start()
    {
        base.Start();

        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, OnRefreshRmb, false, false);

        mBackBtn.OnClickCallback = OnBackClick;
        mAgainBtn.OnClickCallback = OnAgainClick;
    }

    public void ShowReward(BtnType type)
    {
        mEffect.SetActive(true);

        // Only the first extra award is shown, and only if it is an item; when the list is
        // non-empty but holds no item, the panel is hidden.
        mOtherAwardObj.SetActive(false);
        if (ActLotteryCardsModel.inst.LotteryOtherAwardList.Count > 0)
        {
            AwardData otherData = ActLotteryCardsModel.inst.LotteryOtherAwardList[0];
            if (otherData.mItemData != null)
            {
                mOtherAwardTips.text = Lang.get("ScriptLang_531"); //道具已存入背包领取
                mOtherAwardObj.SetActive(true);
                // Icon and count are set only if the item config is found; otherwise the panel
                // shows with just the tip text.
                ItemConfig config = GameConfig.get<ItemConfig>(otherData.mItemData.sid);
                if (config != null)
                {
                    mPropIcon.load(config.icon);
                    mPropCount.text = "x" + otherData.mItemData.count;
                }
            }
        }
        else
        {
            mOtherAwardObj.SetActive(false);
        }

        // The again button, back button and cost stay hidden during the reveal, and CreateItem
        // shows them again after the last award.
        ShowAgain(false);

        mType = type;
        // Resetting mIndex restarts the reveal from the first award on each call to ShowReward.
        mIndex = 0;
        if (type == BtnType.btnOne)
        {
            mAgainLabel.text = Lang.get("ScriptLang_532"); //再次召唤
            SetTextColor(mCostCount, ActLotteryCardsModel.inst.costOne, UserInfoModel.inst.RMB);
        }
        else
        {
            mAgainLabel.text = Lang.get("LotteryView_tips10"); //召唤十次
            SetTextColor(mCostCount, ActLotteryCardsModel.inst.costTen, UserInfoModel.inst.RMB);
        }

        //排序
        AwardData[] awards = ActLotteryCardsModel.inst.LotteryAwardList.ToArray();
        System.Array.Sort(awards, new TimeLimitCustomComparer());
        // The sorted copy replaces the model list, so the reveal order and the later bag update
        // both follow TimeLimitCustomComparer's order.
        ActLotteryCardsModel.inst.LotteryAwardList = new List<AwardData>(awards);

        mAllCount = ActLotteryCardsModel.inst.LotteryAwardList.Count;
        // Starts the timed chain; each step schedules the next, so ShowReward returns before the
        // awards appear.
        CreateItem();
    }

    private void OnRefreshRmb(params object[] args)
    {
        // Only the cost color follows RMB changes, and the ten-pull branch also rewrites the again
        // label.
        if (mType == BtnType.btnOne)
        {
            SetTextColor(mCostCount, ActLotteryCardsModel.inst.costOne, UserInfoModel.inst.RMB);
        }
        else
        {
            mAgainLabel.text = Lang.get("LotteryView_tips10"); //召唤十次
            SetTextColor(mCostCount, ActLotteryCardsModel.inst.costTen, UserInfoModel.inst.RMB);
        }
    }

    private void CreateItem()
    {
        // Reached after the last award, or at once for an empty list: the rewards are credited and
        // the again and back controls appear.
        if (mIndex >= mAllCount)
        {
            AddPropToBag();
            ShowAgain(true);
            return;
        }


        AwardData data = ActLotteryCardsModel.inst.LotteryAwardList[mIndex];
        // Heroes and stones may get a show animation first; every other type goes straight into
        // the grid.
        if (data.mAwardType == AwardType.hero || data.mAwardType == AwardType.stone)
        {
            CreateHero(data);
        }
        else
        {
            CreateProp(data);
        }
    }

    private void CreateProp(AwardData data)
    {
        TimeLimitLotteryRewardItem item = GetWidgets<TimeLimitLotteryRewardItem>(mRewardItem.transform, mRewardItemRoot.transform);
        item.transform.localPosition = GetItemPos(mIndex, mAllCount);
        // The shared item template is fetched from the root view once and then cached.
        if (mCommonItem == null) mCommonItem = RootView.ViewInfo.DicGet("CommonItem").gameObject;
        item.gameObject.SetActive(true);
        item.SetData(data, mCommonItem);

        mIndex++;
        // Advancing and rescheduling here drives the whole sequence; for a hero this runs only
        // from the animation's callback, so the next award waits until the animation finishes.
        DelayRun(0.3f, CreateItem);
    }

    private void CreateHero(AwardData data)
    {
        string sid = "";
        if (data.mAwardType == AwardType.hero) sid = data.m_heroModelInfo.sid;
        else if (data.mAwardType == AwardType.stone) sid = data.m_stoneInfo.sid;
        RoleData data_ = BagModel.inst.GetRoleDataBySid(sid);
        // Ownership is checked against the bag before this view credits the draw, because
        // AddPropToBag runs only after the last award.
        bool isHad = data_ != null;

        // With the skip option on, heroes and stones already owned skip the animation and go
        // straight into the grid.
        if (ActLotteryCardsModel.inst.IsSkipLotteryShow && isHad)
        {
            CreateProp(data);
        }
        else
        {
            Dictionary<string, bool> sidToHad = new Dictionary<string, bool>();
            Dictionary<string, int> sidToProNum = new Dictionary<string, int>();
            sidToHad.Add(sid, isHad);

            // A new animation widget is built from the root view's template for each hero shown;
            // its completion callback places the award and continues the chain.
            mHeroShowAnim = GetWidgets<CommonHeroShowAnim>(RootView.ViewInfo.DicGet("CommonHeroShowAnim"), transform);
            mHeroShowAnim.gameObject.SetActive(true);
            mHeroShowAnim.SetHeroInfo(sidToHad, sidToProNum, () =>
            {
                CreateProp(data);
            });
        }
    }

    private Vector3 GetItemPos(int index, int allcount)
    {
        // A single award sits at the centre.
        if (allcount == 1) return Vector3.zero;

        // hang is the first row's size, the larger half, and the rest go in a second row 180
        // lower; slots are 170 apart, and both rows start at the same x. For 10 awards hang is 5,
        // x runs from -340 to 340 at y 90 and again at y -90; for 3 awards the slots are (-85,90),
        // (85,90) and (-85,-90).
        int hang = (allcount + 1) / 2;
        int column = hang / 2;
        Vector3 first;                     // x起始位置
        // An even row is centred on the gap between its two middle slots (hang 4 gives -255, -85,
        // 85, 255); an odd row puts its middle slot at x 0.
        if (hang % 2 == 0)
        {
            first = new Vector3(-170 * (hang - 1) / 2f, 90, 0);
        }
        else
        {
            first = new Vector3(-170 * column, 90, 0);
        }
        Vector3 result;
        if (index < hang) result = first + new Vector3(170 * index, 0, 0);
        else result = first + new Vector3(170 * (index - hang), -180, 0);

        return result;
    }

    private void ShowAgain(bool isshow)
    {
        mAgainBtn.gameObject.SetActive(isshow);
        mBackBtn.gameObject.SetActive(isshow);
        // The cost label's parent holds the whole cost display, icon included, so it is toggled
        // together with the buttons.
        mCostCount.transform.parent.gameObject.SetActive(isshow);
    }

    //设置奖励道具到背包
    private void AddPropToBag()
    {
        // Both the main draw and the extra awards are credited to the local models, only after the
        // whole reveal.
        AddProp(ActLotteryCardsModel.inst.LotteryAwardList);
        AddProp(ActLotteryCardsModel.inst.LotteryOtherAwardList);
    }

    private void AddProp(List<AwardData> list)
    {
        int size = list.Count;
        for (int i = 0; i < size; i++)
        {
            AwardData award = list[i];

            // Currencies go to the user model, and items, stones and heroes go to the bag; the
            // types with empty cases and any unlisted type change nothing here.
            switch (award.mAwardType)
            {
                case AwardType.role_exp:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.exp, Utils.StrToLong(award.mRoleInfo.exp));
                    break;
                case AwardType.role_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, award.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, award.m_money);
                    break;
                case AwardType.guard_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinAthena, award.m_guard_money);
                    break;
                case AwardType.arena_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinArena, award.m_arena_money);
                    break;
                case AwardType.arena_some_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CoinArenaMore, award.m_arenaMore_money);
                    break;
                case AwardType.army_money:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinSociaty, award.m_armyMoney);
                    break;
                case AwardType.nebula:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, award.mRoleInfo.starSoul);
                    break;
                case AwardType.securities:
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.Ticket, award.m_ticket);
                    break;
                case AwardType.prop: //道具
                    BagModel.inst.AddItem(award.mItemData.baseData.id, award.mItemData.count);
                    break;
                case AwardType.stone:
                    BagModel.inst.AddItem(award.m_stoneInfo.baseData.id, award.m_stoneInfo.count);
                    break;
                case AwardType.hero:
                    // A hero is added by its sid at the drawn star level.
                    BagModel.inst.AddRoleBySid(award.m_heroModelInfo.baseData.Sid, award.m_heroModelInfo.star);
                    break;
                case AwardType.role_vipexp:
                    break;
                case AwardType.hero_exp:
                    break;
                case AwardType.cash_rmb: //RMB类消耗
                    break;
                case AwardType.give_rmb: //赠送RMB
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
                default: break;
            }
        }
    }

    private void SetTextColor(FUILabel tex, long needMoney, long money)
    {
        // Affordable costs show in white and others in dark red, and an equal amount counts as
        // affordable; the bracket tag sets the label color and [-] ends it.
        if (money >= needMoney)
            tex.text = "[ffffff]" + needMoney + "[-]";
        else
            tex.text = "[9B1212]" + needMoney + "[-]";
    }
    private void OnBackClick(GameObject go)
    {
        //恢复主角到背景中
        (RootView as ActLotteryCardsView).IsShowAnim(false);
        Close();
    }

    private void OnAgainClick(GameObject go)
    {
        (RootView as ActLotteryCardsView).LotteryAgin();
    }
}
