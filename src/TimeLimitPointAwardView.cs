/*
 * Shows a popup for one point-milestone reward. SetData fills the title, the player's current
 * points and the reward items, and picks the button action from model state. If the player has too
 * few points or has already claimed the reward, the button only closes the popup. Otherwise it
 * sends a claim request; on reply it records the claim in the model, opens the shared award
 * display and broadcasts a refresh before closing. Clicking the mask behind the popup also closes
 * it.
 */
using UnityEngine;

public class TimeLimitPointAwardView : BaseViewWidgets
{
    private Transform mTrans;
    private FUILabel mTittle;
    private FUILabel mMyPoint;
    private UIGrid mGrid;
    private FUIButton mBtn;
    private FUILabel mBtnLabel;
    private FUIButton mMask;
    private GameObject mHasGet;
    /// <summary>
    /// Item prefab taken from the root view's info in SetData. InitOneAward clones it, so SetData
    /// must set it before any award is added.
    /// </summary>
    private Transform mCommonItem;

    private TimeLimitPointAwardInfo mData;

    protected override void Awake() 
    {
        base.Awake();
        this.mTrans = this.transform;
        this.mTittle = mTrans.Find("Content/tittle/tittle").GetComponent<FUILabel>();
        this.mMyPoint = mTrans.Find("Content/myPoint").GetComponent<FUILabel>();
        this.mGrid = mTrans.Find("Content/sortItem/itemUIGrid").GetComponent<UIGrid>();
        this.mBtn = mTrans.Find("Content/btn").GetComponent<FUIButton>();
        this.mBtnLabel = mTrans.Find("Content/btn/Label").GetComponent<FUILabel>();
        this.mHasGet = mTrans.Find("Content/hasGet").gameObject;
        // The mask is a button covering the popup's background, used only for closing; Start wires
        // it.
        this.mMask = mTrans.Find("Mask").GetComponent<FUIButton>();

    }

    protected override void Start() 
    {
        base.Start();
        this.mMask.OnClickCallback = delegate(GameObject go) 
        {
            this.Close();
        };
    }

    //set data
    public void SetData(TimeLimitPointAwardInfo data)
    {
        this.mData = data;
        this.mCommonItem = this.RootView.ViewInfo.DicGet("CommonItem");

        this.mTittle.setText(Lang.get("TimeLimit_pointAwardTittle"));
        this.mMyPoint.setText(Lang.get("TimeLimit_curPoint",TimeLimitLotteryModel.inst.MyPoint.ToString()));

        // Claiming is offered only when neither condition holds. For example, a 500-point reward
        // with MyPoint 320 gets the back label and close action, while MyPoint 600 with no entry
        // in HasGetAwardsDic gets the get label and the server request.
        if(this.mData.mPoint > TimeLimitLotteryModel.inst.MyPoint || TimeLimitLotteryModel.inst.HasGetAwardsDic.ContainsKey(this.mData.id))
        {
            this.mBtnLabel.setText(Lang.get("TimeLimit_backLabel"));
            this.mBtn.OnClickCallback = (go)=>
            {
                this.Close();
            };
        }
        else
        {
            this.mBtnLabel.setText(Lang.get("TimeLimit_getLabel"));
            this.mBtn.OnClickCallback = this.OnGetBtnClick;
        }
            
        // The claimed stamp is reset first and shown only for ids already in the claimed
        // dictionary.
        this.mHasGet.SetActive(false);
        if(TimeLimitLotteryModel.inst.HasGetAwardsDic.ContainsKey(this.mData.id))
            this.mHasGet.SetActive(true);

        Transform root = this.mGrid.transform;
        // Each award adds a new item to the grid, and the grid is not cleared first, so any items
        // added by earlier calls remain.
        for(int i = 0;i < this.mData.mAwardList.Count;i ++)
        {
            this.InitOneAward(this.mData.mAwardList[i],root,true,true,true,1f);   
        }
        // Reposition lays the newly added items out once all of them exist.
        this.mGrid.Reposition();
    }

    private void OnGetBtnClick(GameObject go)
    {
        // Runs only after the server replies to the claim request below.
        CallBack cbback = ()=>{

            // Dictionary.Add throws on a duplicate key, so the id is added only if absent; the
            // dictionary serves as a record of claimed ids.
            if(!TimeLimitLotteryModel.inst.HasGetAwardsDic.ContainsKey(this.mData.id))
                TimeLimitLotteryModel.inst.HasGetAwardsDic.Add(this.mData.id,0);

            // The award display is parented to the root view rather than to this popup.
            var scroll = this.GetWidgets<CommonGetAwardView>(this.RootView.ViewInfo.DicGet("CommonGetAwardView"), this.RootView.gameObject.transform);
            scroll.ShowAwards(this.mData.mAwardList);

            // The refresh event is dispatched before Close so listeners can redraw claim state.
            GlobalEvent.dispatch(eEventName.TimeLimitRefreshPointAward);
            this.Close();
        };

        // The reward id is kept as a string and converted to an int for the request, and the
        // activity is identified by the model's ActivityUID.
        GameNetBase.getNet<TimeLimitLotteryNet>().GetPointAwards(TimeLimitLotteryModel.inst.ActivityUID,Utils.StrToInt(this.mData.id),cbback);
    }

    //init one
    private void InitOneAward(AwardData awardData, Transform root, bool isClick, bool isScroll, bool isNum, float size)
    {
        // Creates one CommonItem under root and fills it from the award. Currency-like types
        // become RESOURCE entries with a GoodsResType and the matching amount field, prop and
        // stone become ITEM entries from their base data and count, and hero becomes a ROLE entry.
        // The click, scroll, number and size settings are copied into every initializer.
        var temp = awardData;
        var _curItem = this.GetWidgets<CommonItem>(this.mCommonItem,root);

        Def.GoodsResType restype = Def.GoodsResType.None;
        switch (temp.mAwardType)
        {
            case AwardType.role_exp:
                //经验物品
                restype = Def.GoodsResType.exp;
                // Experience and star soul amounts are read from mRoleInfo, while each other
                // currency has its own field on AwardData.
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.mRoleInfo.exp, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.role_money:
                //用户金币
                restype = Def.GoodsResType.money;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_gold, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.rmb:
                //元宝
                restype = Def.GoodsResType.rmb;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_money, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.guard_money:
                //雅典币
                restype = Def.GoodsResType.coinAthena;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_guard_money, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.arena_money:  
                //竞技场徽章
                restype = Def.GoodsResType.coinArena;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_arena_money, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.arena_some_money:   
                //傲斗币
                restype = Def.GoodsResType.CoinArenaMore;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_arenaMore_money, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.army_money:  
                //荣耀币
                restype = Def.GoodsResType.coinSociaty;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_armyMoney, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.nebula:
                //星魂
                restype = Def.GoodsResType.starSoul;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.mRoleInfo.starSoul, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.securities:
                //点券
                restype = Def.GoodsResType.Ticket;
                _curItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(restype, temp.m_ticket, true) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.prop:
                //item
                _curItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.mItemData.baseData, temp.mItemData.count,"",false) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.stone:
                //item
                _curItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.m_stoneInfo.baseData, temp.m_stoneInfo.count ,"",false) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.hero:
                _curItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(temp.m_heroModelInfo.baseData) { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum });
                break;
            case AwardType.role_vipexp:
                //VIP经验
                break;
            case AwardType.hero_exp:
                //宠物经验
                break;
            case AwardType.cash_rmb:
                //元宝
                break;
            case AwardType.give_rmb:
                //绑定元宝
                break;
            case AwardType.integral:
                //积分
                break;
            case AwardType.guard_star:
                //雅典心魂
                break;
            case AwardType.honor_medal:
                //荣耀勋章
                break;
            case AwardType.single_cross_money:
                //巅峰币
                break;
            case AwardType.force_card:
                //开锁器
                break;
        }
    }
}
