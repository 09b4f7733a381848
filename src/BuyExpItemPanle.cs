/*
 * Lets the player pick a quantity of an experience item and buy it with a currency, rmb by
 * default. Start wires the buttons and slider and then calls InitView, which loads the item's
 * purchase config, derives the largest affordable quantity and fills the labels. Because InitView
 * reads itemConfig, that field has to be set before Start. Every quantity change, whether from the
 * buttons, the slider or a finished purchase, ends in UpdateNowBuyItemNumber, which clamps mBuyNum
 * into range and refreshes the total and count labels. SendBuyItemNet sends the request and
 * changes the bag and currency only in the server callback, then recomputes the limit.
 */
using UnityEngine;
using Lorbebex;
using Nego=Lorbebex;

/// <summary>
/// 这个是购买经验道具界面（玉米、和大力丸）
/// </summary>
public class BuyExpItemPanle : BaseViewWidgets
{
    FUIButton buyBtn;
    FUIButton minBtn;
    FUIButton maxBtn;
    FUIButton addBtn;
    FUIButton cutBtn;
    FUIButton backBtn;

    UILabel nameLab;//名称
    UILabel valueLab; //描述
    UILabel priceLab;//单价
    UILabel haveLab; //钻石数量
    UILabel totalLab; //总价
    UILabel buyNumLab;   //购买数量    
    UILabel notBuyLab;    //未达到购买条件
    UISlider buyNumSld;     //滚动条

    Transform iconShowPos;  //道具显示位置

    public ItemConfig itemConfig;
    int mBuyNum = 1; //当前购买数量 如果值为0，策划提出需求：库存不为1时默认"购买 1个"
    /// <summary>
    /// Recomputed from the current balance by BuyItemMaxNumber in InitView and after each purchase;
    /// it is 0 when the balance is below one unit price.
    /// </summary>
    int mBuyMax = 0;   //当前物体最大购买数量

    /// <summary>
    /// Currency used for the price, the balance and the deduction; it is set only in InitView.
    /// </summary>
    Def.GoodsResType mMoneyType;
    /// <summary>
    /// Purchase entry for itemConfig from HeroRoleModel; its price and limitLv are read by the
    /// labels, the limit and the level check, so it must be loaded before those run.
    /// </summary>
    RoleBuyExpConfig mExpConfig;

    RoleInfoUpgradeTool tool;
    protected override void Awake()
    {
        base.Awake();
        buyBtn = Utils.FindObj<FUIButton>(transform, "Bg/BtnBuy");
        backBtn = Utils.FindObj<FUIButton>(transform, "Bg/BtnBack");

        minBtn = Utils.FindObj<FUIButton>(transform, "Bg/BuyNum/BtnMin");
        maxBtn = Utils.FindObj<FUIButton>(transform, "Bg/BuyNum/BtnMax");
        addBtn = Utils.FindObj<FUIButton>(transform, "Bg/BuyNum/BtnAdd");
        cutBtn = Utils.FindObj<FUIButton>(transform, "Bg/BuyNum/BtnCut");

        notBuyLab = Utils.FindObj<UILabel>(transform, "Bg/NotBuyHintLab");
        nameLab = Utils.FindObj<UILabel>(transform, "Bg/ItemInfo/NameLab");
        buyNumLab = Utils.FindObj<UILabel>(transform, "Bg/BuyNum/BuyCountLab");
        priceLab = Utils.FindObj<UILabel>(transform, "Bg/ItemInfo/SellPrice/PriceLab");
        totalLab = Utils.FindObj<UILabel>(transform, "Bg/Diammond/NeedDiamond/SumDiaLab");
        valueLab = Utils.FindObj<UILabel>(transform, "Bg/ItemInfo/ExpHintLab/ExpValueLab");
        haveLab = Utils.FindObj<UILabel>(transform, "Bg/Diammond/HaveDiamond/PriceDiaLab");
        buyNumSld = Utils.FindObj<UISlider>(transform, "Bg/BuyNum/Slider");

        iconShowPos = transform.Find("Bg/ItemInfo/ItemPos");

        CloseCallBack = OnCloseClick;
    }
    protected override void Start()
    {
        base.Start();
        // Max forces mBuyNum to mBuyMax and repositions the slider.
        maxBtn.OnClickCallback = (go) => { UpdateNowBuyItemNumber(true, true); };
        minBtn.OnClickCallback = BuyMinNumberEvent;

        addBtn.OnClickCallback = (go) =>
        {
            // Add stops at mBuyMax and cut stops at 1, which matches the range
            // UpdateNowBuyItemNumber clamps to.
            if (mBuyNum < mBuyMax)
            {
                mBuyNum++;
                UpdateNowBuyItemNumber();
            }
        };
        cutBtn.OnClickCallback = (go) =>
        {
            if (mBuyNum > 1)
            {
                mBuyNum--;
                UpdateNowBuyItemNumber();
            }
        };
        backBtn.OnClickCallback = OnCloseClick;
        buyBtn.OnClickCallback = (go) =>
        {
            SendBuyItemNet();

        };

        // Slider drags go through OnSliderValueChange, which turns the position back into a count.
        EventDelegate.Add(buyNumSld.onChange, OnSliderValueChange);

        InitView();
        
    }

    void OnCloseClick(GameObject go)
    {
        OnClose();
       // After closing, the RoleInfoUpgrade widget of HeroRoleView is fetched and re-initialised
       // with HeroRoleModel's current role data.
       RoleInfoUpgrade roleInfoUpgrade = BaseView.getView<HeroRoleView>().GetShowedWidgets("RoleInfoUpgrade", false) as RoleInfoUpgrade;       
       roleInfoUpgrade.OnInitUpgradeData(HeroRoleModel.inst.mRoleData);
    }

    void InitView(Def.GoodsResType type = Def.GoodsResType.rmb)
    {

        if (itemConfig == null) Debug.Log(Lang.get("ScriptLang_305"));
        mMoneyType = type;
        // Must run before BuyItemMaxNumber and the label set-up below, because they read
        // mExpConfig.price.
        GetItemBuyConfig();  //获取当前道具购买配置  常量表OneBuyValue 道具价格OneBuyPirce

        mBuyMax = BuyItemMaxNumber();  //获取购买最大数量

        #region 初始化设置控件内容
        CommonItem ci = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["Item"], iconShowPos);
        ci.InitCommonItem(CommonItemType.ITEM,
                       new CommonItemInfo(itemConfig, 0, "", false));

        SetLabelText(nameLab, itemConfig.name);
        SetLabelText(priceLab, mExpConfig.price);
        SetLabelText(haveLab, MoneyNumberBy(mMoneyType));
        // The gain shown is the first entry of the item's propValue table, with a plus sign in
        // front.
        SetLabelText(valueLab, string.Format("+{0}", itemConfig.propValue[0][0]));
        #endregion

        CheckBuyExpOpenState();
        // With setMax false, the starting mBuyNum of 1 is kept unless the limit is lower; with a
        // limit of 0 it becomes 0.
        UpdateNowBuyItemNumber(false, true);
       
    }

    private void SetLabelText(UILabel lab, object str)
    {
        // Null labels are skipped, but str is converted with ToString, so it must not be null.
        if (lab != null)
            lab.text = str.ToString();
    }

    private void GetItemBuyConfig()
    {
        mExpConfig = HeroRoleModel.inst.GetBuyExpCfg(itemConfig.id);
        if (mExpConfig == null) Debug.Log(Lang.get("ScriptLang_306") + itemConfig.id);
    }


    /// <summary>
    /// 检测角色是否达到购买经验道具的条件（等级足够）
    /// </summary>
    void CheckBuyExpOpenState()
    {
        // The buy button and the level hint are never shown together: below limitLv only the hint,
        // naming the required level, is visible.
        bool lvEnough = UserInfoModel.inst.Lv >= mExpConfig.limitLv;
        if (!lvEnough)
        {
            notBuyLab.text = Lang.get("ScriptLang_307", mExpConfig.limitLv.ToString());

        }
        buyBtn.gameObject.SetActive(lvEnough);
        notBuyLab.gameObject.SetActive(!lvEnough);
    }

    #region 购买数量相关


    /// <summary>
    /// 设当前道具显示数量
    /// </summary>
    /// <param name="setMax"></param>
    void UpdateNowBuyItemNumber(bool setMax = false, bool setSlider = true)
    {
        // Clamping order: first cap at mBuyMax, or jump to it when setMax is true, then raise to
        // at least 1, or to 0 when nothing is affordable. Example: a max of 0 gives 0, and a max
        // of 12 with mBuyNum 20 gives 12.
        if (mBuyNum > mBuyMax|| setMax)
            mBuyNum = mBuyMax;
        if (mBuyNum < 1)
            mBuyNum = mBuyMax > 0 ? 1 : 0;

        if (setSlider)
        {
            float sliderValue = 0;
            // With a max of 0 the slider stays at 0 rather than dividing by zero.
            if(mBuyMax != 0)
            sliderValue = mBuyNum / (float)mBuyMax;           
            SetSliderValue(sliderValue);
        }

        // Total cost is quantity times unit price, for example 5 × 20 = 100.
        SetLabelText(totalLab, mBuyNum * mExpConfig.price);
        SetLabelText(buyNumLab,  string.Format("{0}/{1}", mBuyNum, mBuyMax));

    }

    void SetSliderValue(float sld)
    {
        buyNumSld.value = sld;
        // ForceUpdate redraws the slider at the new value right away.
        buyNumSld.ForceUpdate();
    }

    /// <summary>
    /// Returns Gold for money, RMB for rmb and 0 for any other currency type.
    /// </summary>
    long MoneyNumberBy(Def.GoodsResType type)
    {
        switch (type)
        {
            case Def.GoodsResType.money:
                return UserInfoModel.inst.Gold;
            case Def.GoodsResType.rmb:
                return UserInfoModel.inst.RMB;
            default:
                break;
        }
        return 0;
    }


    /// <summary>
    /// 设置总金额
    /// </summary>
    /// <param name="num"></param>

    void SetMoneryNumber(int num)
    {
        // Both supported currencies go to UseMoneyByType with the amount; any other type deducts
        // nothing.
        switch (mMoneyType)
        {
            case Def.GoodsResType.money:
                UserInfoModel.inst.UseMoneyByType(mMoneyType, num);
                break;
            case Def.GoodsResType.rmb:
                UserInfoModel.inst.UseMoneyByType(mMoneyType, num);
                break;
            default:
                break;
        }
    }

    int BuyItemMaxNumber()
    {
        long money = MoneyNumberBy(mMoneyType);
        // Divides the balance by the unit price and caps the result at 99999. Example: a balance
        // of 1,050 and a price of 100 give 10.
        int num = Mathf.FloorToInt((money / mExpConfig.price));
        if (num > 99999) num = 99999;
        return num;
    }


    /// <summary>
    /// 滚动条上下移动值改变事件回调
    /// </summary>
    void OnSliderValueChange()
    {
        // Turns the slider position into a count by flooring position × max.
        float resValue = Mathf.Clamp01(buyNumSld.value);

        if (mBuyMax > 0)
        {
            // Example: with a max of 40 and a position of 0.02, the product 0.8 truncates to 0, so
            // the position moves to 1/40 and the count becomes 1. With a max of 0 the position and
            // the count become 0.
            if ((int)(resValue * mBuyMax) == 0) //如果条很短而且点击底下，规定滚动到1个
                 resValue = 1f / mBuyMax;
        }
        else
        {
            resValue = 0;
        }

        buyNumSld.value = resValue;
        mBuyNum = Mathf.FloorToInt(resValue * mBuyMax);     //返回较小的整数

        // setSlider is false so the position written just above is not recomputed from the floored
        // count.
        UpdateNowBuyItemNumber(false, false);

    }

    /// <summary>
    /// 最低出售金等于1
    /// </summary>
    void BuyMinNumberEvent(GameObject go)
    {
        // The limit is not checked here; UpdateNowBuyItemNumber lowers the value to 0 when mBuyMax
        // is 0.
        mBuyNum = 1;
        UpdateNowBuyItemNumber();
    }
    /// <summary>
    /// 发送购买指令
    /// </summary>
    void SendBuyItemNet()
    {
        //0.与服控约定为，玩家身上的对应物体达到9999则服务器自动 使当前背包达到9999
        ItemData _i = BagModel.inst.GetItemBySid(itemConfig.id);
        // Keeps the bag at 9999 or less. With 9,990 already held and 20 chosen, only 9 are
        // requested; with 9999 or more held, the quantity drops to 0 or below.
        if (_i != null && (_i.count + mBuyNum) > 9999)
        {
            mBuyNum = 9999 - _i.count;
            Debug.Log(Lang.get("ScriptLang_308"));
        }

        //1.发送消息
        if (mBuyNum <= 0)
        {
            // A quantity of 0 or less is never sent. A message box offers recharge instead; button
            // type 1 opens the recharge view when that feature is open and otherwise shows a tip.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("cancelOrRecharge"),
                content = Lang.get("storeNotEnoughRMB3"),
                callback = (type, args) =>            //充值跳转
                {

                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return ;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                }
            });

            return;
        }

        // Inventory and currency are changed on the client only in the server-response callback.
        // The count sent with the request is captured when the callback is created.
        int buyNum = mBuyNum;
        CallBack fun = () =>
        {
            Debug.Log(Lang.get("ScriptLang_309", itemConfig.name, buyNum.ToString()));
            //2.增加增加物品
            BagModel.inst.AddItem(itemConfig.id, buyNum);
            // Deducts buyNum times the unit price from the chosen currency.
            SetMoneryNumber(buyNum * mExpConfig.price);
            


            // The limit and the balance label are refreshed from the new balance.
            mBuyMax = BuyItemMaxNumber();  //获取购买最大数量

            SetLabelText(haveLab, MoneyNumberBy(mMoneyType));
            // Resetting to 0 lets UpdateNowBuyItemNumber choose 1 again, or 0 if nothing more is
            // affordable, and move the slider to match.
            mBuyNum = 0;
            UpdateNowBuyItemNumber();

        };


        GameNetBase.getNet<BagNet>().BuyExpItem(itemConfig.id, buyNum, fun);
        
    }
    #endregion
}
