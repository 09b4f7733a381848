/*
 * Shows the results of a role-pool draw one award at a time, then offers a repeat draw. ShowReward
 * sorts LuckSummonModel's AwardList, prices the repeat, and starts a chain. In that chain
 * CreateItem picks the next award, CreateHero first plays a hero animation for hero and stone
 * awards, and CreateProp places the item and schedules CreateItem again. mIndex and mAllCount
 * track the chain's position; once they meet, all awards go to the bag and the back and again
 * buttons appear. The button handlers cast ParentView to LuckRoleSummonView, so this widget must
 * sit under that view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleSummonReward : BaseViewWidgets
{
    LuckSummonModel mModel;
    const string RMB_ICON = "ItemIcon/4";
    Transform mTransform;
    FUIButton mBackBtn;
    FUIButton mAgainBtn;
    FUILabel mAgainLabel;
    FUITexture mRexourceIcon;
    FUILabel mCostCount;
    GameObject mRewardItemRoot;
    GameObject mRewardItem;
    GameObject mEffect;
    CommonHeroShowAnim mHeroShowAnim;
    /// <summary>
    /// mIndex is the next award to show and mAllCount the total; ShowReward resets both.
    /// </summary>
    int mIndex = 0, mAllCount = 0;
    GameObject mCommonItem;

    GameObject mOtherAwardObj;
    FUILabel mOtherAwardTips;
    FUITexture mPropIcon;
    FUILabel mPropCount;

    /// <summary>
    /// Draw size of the last ShowReward; OnRefreshRmb uses it to pick which price to redraw.
    /// </summary>
    TimeLimitLotteryType mType;

    /// <summary>
    /// A value of 1 makes the again button repeat a single draw; any other value repeats the ten
    /// draw.
    /// </summary>
    int DrawType;


    protected override void Awake()
    {
        base.Awake();
        mModel = LuckSummonModel.Inst;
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
        // The extra-award panel stays hidden until ShowReward finds an extra award with item data.
        mOtherAwardObj.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        // Rebuilds the cost label whenever the player's RMB changes.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, OnRefreshRmb, false);
        mBackBtn.OnClickCallback = OnBackClick;
        mAgainBtn.OnClickCallback = OnAgainClick;
    }

    public void ShowReward(TimeLimitLotteryType type, int drawType)
    {
        DrawType =  drawType;
        mEffect.SetActive(true);
        // Only the first extra award is shown. If it has no item data, the panel keeps its earlier
        // state; if the list is empty, the panel is hidden.
        if (LuckSummonModel.Inst.extraAwardList.Count > 0)
        {
            AwardData data = LuckSummonModel.Inst.extraAwardList[0];
            if (data.mItemData != null)
            {
                mOtherAwardTips.text = Lang.get("ScriptLang_531");
                mOtherAwardObj.SetActive(true);
                ItemConfig config = GameConfig.get<ItemConfig>(data.mItemData.sid);
                if (config != null)
                {
                    mPropIcon.load(config.icon);
                    mPropCount.text = "x" + data.mItemData.count;
                }
            }
        }
        else
            mOtherAwardObj.SetActive(false);

        // Buttons and cost stay hidden while the awards are being revealed.
        ShowAgain(false);
        mType = type;
        mIndex = 0;
        // Number of the pool's ticket item already held, or 0 when none is in the bag.
        var item = BagModel.inst.GetItemBySid(mModel.RoleRoll.ToString()); 
        int count =0; 
        if (item != null)
            count = item.count;

        if (type == TimeLimitLotteryType.one)
        {
            mAgainLabel.text = Lang.get("ScriptLang_532");
                // With enough tickets, the label shows the ticket icon and ticket count; otherwise
                // it shows the RMB needed for the missing tickets.
                if (mModel.CheckTicketEnough(TimeLimitLotteryType.one))
                {
                    string iconName = GameConfig.get<ItemConfig>(mModel.RoleRoll.ToString()).icon; ;
                    mRexourceIcon.load(iconName);
                    SetAgainCost(mCostCount, 1);
                }
                else
                {
                    mRexourceIcon.load(RMB_ICON);
                    // A single draw with 0 tickets held and Rolermb 150 costs (1 - 0) * 150 = 150.
                    int MoneyA = (1 - count) * mModel.Rolermb;
                    SetTextColor(mCostCount, MoneyA, UserInfoModel.inst.RMB);
                }
        }
        else
        {
            mAgainLabel.text =  Lang.get("LotteryView_tips10");
                if (mModel.CheckTicketEnough(TimeLimitLotteryType.ten))
                {
                    string iconName = GameConfig.get<ItemConfig>(mModel.RoleRoll.ToString()).icon; ;
                    mRexourceIcon.load(iconName);
                    SetAgainCost(mCostCount, mModel.RoleRollNum);
                }
                else
                {
                    mRexourceIcon.load(RMB_ICON);
                    // Cost is missing tickets times the single price: RoleRollNum 10, 3 held and
                    // Rolermb 150 give 7 * 150 = 1050.
                    int MoneyA = (mModel.RoleRollNum - count) * mModel.Rolermb;
                    SetTextColor(mCostCount, MoneyA, UserInfoModel.inst.RMB);
                }
        }

        // The sorted copy replaces AwardList, so the reveal and the bag follow the comparer's
        // order, while BaseAwardList keeps server order.
        var tempAwards = LuckSummonModel.Inst.AwardList.ToArray();
        Array.Sort(tempAwards, new TimeLimitCustomComparer());
        LuckSummonModel.Inst.AwardList = new List<AwardData>(tempAwards);
        mAllCount = LuckSummonModel.Inst.AwardList.Count;
        CreateItem();
    }

    /// <summary>
    /// Redraws the price from the model's fixed single or ten price (Rolermb or RoleTenrmb),
    /// colored against the new balance, whatever tickets are held.
    /// </summary>
    void OnRefreshRmb(params object[] args)
    {
        if (mType == TimeLimitLotteryType.one)
        {
            SetTextColor(mCostCount, LuckSummonModel.Inst.Rolermb,UserInfoModel.inst.RMB);
        }
        else
        {
            mAgainLabel.text = Lang.get("LotteryView_tips10");
            SetTextColor(mCostCount, LuckSummonModel.Inst.RoleTenrmb, UserInfoModel.inst.RMB);
        }
    }

    void CreateItem()
    {
        // End of the chain: awards are granted before the buttons return.
        if (mIndex >= mAllCount)
        {
            AddPropToBag();
            ShowAgain(true);
            return;
        }

        AwardData data = LuckSummonModel.Inst.AwardList[mIndex];
        // Hero and stone awards go through the show animation; other awards are placed directly.
        if (data.mAwardType == AwardType.hero || data.mAwardType == AwardType.stone)
        {
            CreateHero(data);
        }
        else
        {
            CreateProp(data);
        }
    }

    void CreateProp(AwardData data)
    {
        // The item is placed at its grid slot before mIndex moves on; DelayRun with zero delay
        // then calls CreateItem for the next award.
        var item = GetWidgets<TimeLimitLotteryRewardItem>(mRewardItem.transform, mRewardItemRoot.transform);
        item.transform.localPosition = GetItemPos(mIndex, mAllCount);
        // The shared CommonItem template is looked up once and reused for later items.
        if (mCommonItem == null)
            mCommonItem = ViewInfo.DicGet("CommonItem").gameObject;
        item.gameObject.SetActive(true);
        item.SetData(data, mCommonItem);
        mIndex++;
        DelayRun(0.00f, CreateItem);
    }

    void CreateHero(AwardData data)
    {
        // A stone award is shown with the hero named by its baseData.roleId.
        string heroSid = "";
        if (data.mAwardType == AwardType.hero)
            heroSid = data.m_heroModelInfo.sid;
        else if (data.mAwardType == AwardType.stone)
            heroSid = data.m_stoneInfo.baseData.roleId;

        RoleData roleData = BagModel.inst.GetRoleDataBySid(heroSid);
        bool isHad = roleData != null;

        // With skipping enabled, heroes the player already owns skip the animation.
        if (LuckSummonModel.Inst.IsSkipLotteryShow && isHad)
        {
            CreateProp(data);
            return;
        }
        Dictionary<string, bool> dic = new Dictionary<string, bool>();
        dic.Add(heroSid, isHad);

        mHeroShowAnim = GetWidgets<CommonHeroShowAnim>(ParentView.ViewInfo.DicGet("CommonHeroShowAnim"), transform);
        mHeroShowAnim.gameObject.SetActive(true);
        int star = 0;
        // The star comes from hero exp info when present, otherwise from the hero's star or from
        // getstar on the stone count.
        if (data.m_heroExpInfo != null)
        {
            star = data.m_heroExpInfo.roleData.Star;
        }
        else
        {
            if (data.mAwardType == AwardType.hero)
                star = data.m_heroModelInfo.star;
            else if (data.mAwardType == AwardType.stone)
                star =  getstar(data.m_stoneInfo.count);
        }
        // The chain resumes in CreateProp only when the animation calls back.
        mHeroShowAnim.SetHeroInfo(star, dic, () =>
        {
            CreateProp(data);
        }, null);
    }


    /// <summary>
    /// Maps exact stone counts to a star level: 40 gives 3, and any count not listed, such as 50,
    /// gives 0.
    /// </summary>
    int getstar(int count)
    {
        //星级石
        if (count == 8) //1星
        {
            return 1;
        }
        else if (count == 16)
        {
            return 2;
        }
        else if (count == 40)
        {
            return 3;
        }
        else if (count == 80)
        {
            return 4;
        }
        else if (count == 160)
        {
            return 5;
        }
        else if (count == 288)
        {
            return 6;
        }
        else if (count == 420)
        {
            return 7;
        }
        return 0;
    }
    /// <summary>
    /// Lays items in two rows spaced 170 apart, with the first row holding the larger half. With 10
    /// items, row1Count is 5 and the start x is -340, so index 0 sits at (-340, 90), index 4 at
    /// (340, 90) and index 5 at (-340, -90). With 4 items the start x is -170 * 1 / 2 = -85. A
    /// single item sits at the origin.
    /// </summary>
    Vector3 GetItemPos(int index, int allcount)
    {
        if (allcount == 1)
            return Vector3.zero;

        int row1Count = (allcount + 1) / 2;
        int middle = row1Count / 2;
        Vector3 starPos;
        if (row1Count % 2 == 0)
        {
            // An even row count centers between the two middle slots; an odd count centers on the
            // middle slot.
            starPos = new Vector3(-170 * (row1Count - 1) / 2, 90, 0);
        }
        else
        {
            starPos = new Vector3(-170 * middle, 90, 0);
        }

        Vector3 currentPos = Vector3.zero;
        if (index < row1Count)
            currentPos = starPos + new Vector3(170 * index, 0, 0);
        else
            currentPos = starPos + new Vector3(170 * (index - row1Count), -180, 0);
        return currentPos;
    }

    void ShowAgain(bool isshow)
    {
        mAgainBtn.gameObject.SetActive(isshow);
        mBackBtn.gameObject.SetActive(isshow);
        // Hides the whole cost group, icon included, through the label's parent.
        mCostCount.transform.parent.gameObject.SetActive(isshow);
    }

    /// <summary>
    /// Grants both the main and the extra awards through ItemUtils.AddAwards.
    /// </summary>
    void AddPropToBag()
    {
        this.AddProp(LuckSummonModel.Inst.AwardList);
        this.AddProp(LuckSummonModel.Inst.extraAwardList);
    }

    void AddProp(List<AwardData> list)
    {
        ItemUtils.AddAwards(list,null);
        int c = list.Count;
    }

    /// <summary>
    /// Uses the white tag when the balance covers the cost and the other color tag otherwise; money
    /// 100 with cost 150 gives [9B1212]150[-].
    /// </summary>
    void SetTextColor(FUILabel tex, long needMoney, long money)
    {
        if (money >= needMoney)
            tex.text = "[ffffff]" + needMoney + "[-]";
        else
            tex.text = "[9B1212]" + needMoney + "[-]";
    }

    void SetAgainCost(FUILabel tex, long needMoney)
    {
        tex.text = "[ffffff]" + needMoney + "[-]";
    }

    /// <summary>
    /// Shows the parent view's content again, then closes this widget.
    /// </summary>
    void OnBackClick(GameObject go)
    {
        ((LuckRoleSummonView)ParentView).ShowOrCloseContent(true);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, 0);
        Close();
    }

    /// <summary>
    /// Repeats the draw through the parent's OneOnClick or TenOnClick, chosen by DrawType.
    /// </summary>
    void OnAgainClick(GameObject go)
    {
        if (DrawType == 1)
        {
            ((LuckRoleSummonView)ParentView).OneOnClick(null);
        }
        else
        {
            ((LuckRoleSummonView)ParentView).TenOnClick(null);
        }
    }
}
