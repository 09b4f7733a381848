/*
 * Runs the popup for buying dice with RMB, one or five at a time. Awake caches the labels and
 * buttons, and Start wires the buttons and calls InitView. InitView fetches the current price
 * record from the model and then refreshes the remaining-count label, the dice label, the cost
 * label, the button grey states and the price badges. OnBuyDiceBy checks the purchase limit, the
 * item cap and the balance before it sends the request. Its success callback applies the purchase
 * locally, raises the model's buyCount and re-runs the same refreshes, so every displayed value
 * follows the new count.
 */
using UnityEngine;

public class YarnBuyDiceWidget : BaseViewWidgets {
    FUILabel mDiceLab;
    FUILabel mNumLab;
    FUILabel mCostRmbLab;
    FUIButton mExitBtn;
    FUIButton mBuyBtn1;
    FUIButton mBuyBtn5;
    MissYarnModel mModel;
    /// <summary>
    /// Current price record from GetNewBuyDice; its rmbCount fills the cost label, and it is
    /// fetched again after each purchase.
    /// </summary>
    MYBuyDiceData mBuyData;
    MissYarnRestTime mRestTime;
    

    protected override void Awake()
    {
        base.Awake();
        // All lookups below are relative to the "Content" child, not to the widget root.
        Transform trans=transform.Find("Content");
        mNumLab = find<FUILabel>(trans, "NumLabel");
        mDiceLab = find<FUILabel>(trans, "DiceLabel");
        mCostRmbLab = find<FUILabel>(trans, "cost/Label");

        mExitBtn = find<FUIButton>(trans,"exitBtn");
        mBuyBtn1 = find<FUIButton>(trans, "buyBtn1");
        mBuyBtn5 = find<FUIButton>(trans, "buyBtn5");
        
        mModel = MissYarnModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = OnClickClose;
        // Both buy buttons share OnBuyDiceBy and differ only in batch size; the clicked GameObject
        // is ignored.
        mBuyBtn1.OnClickCallback =delegate(GameObject go) {
            OnBuyDiceBy(1);
        };
        mBuyBtn5.OnClickCallback = delegate(GameObject go) {
            OnBuyDiceBy(5);
        };
        // Called after the callbacks are wired, so the labels are filled before the first click
        // can arrive.
        InitView();
    }
    
    void InitView()
    {
        // Must run before SetBuyMessage, which reads mBuyData.rmbCount.
        mBuyData = mModel.GetNewBuyDice();
        SetBuyNumber();
        SetBuyMessage();
        SetBtnController();
        SetPriceMessage();
    }
    
    void SetBuyMessage()
    {
        SetDiceNumber();
        mCostRmbLab.text = Lang.get("MissYarn_Hint_08", mBuyData.rmbCount.ToString());
        // The cost text changes width, so its parent row is laid out again around its centre.
        ByAlignCenter(mCostRmbLab.transform.parent);
    }
    
    void SetDiceNumber()
    {   
        mDiceLab.text = Lang.get("MissYarn_Hint_38", mModel.GetCostItemCount().ToString());
    }
    
    void SetBuyNumber()
    {   
        // Remaining purchases are buyMaxCount minus buyCount; with a max of 10 and 3 bought, the
        // label shows 7.
        mNumLab.text = Lang.get("MissYarn_Hint_39", (mModel.buyMaxCount-mModel.buyCount).ToString());
    }

    void SetBtnController()
    {
        // Once the limit is reached, both buttons are greyed whatever the balance.
        if (mModel.buyMaxCount <= mModel.buyCount)
        {
            SetGrey(true,mBuyBtn1);
            SetGrey(true,mBuyBtn5);
        }
        else
        {
            int rmb = mModel.GetBuyDiceNeedRmbBy(1);
            SetGrey(rmb>UserInfoModel.inst.RMB, mBuyBtn1);
            rmb = mModel.GetBuyDiceNeedRmbBy(5);
            // The five-dice button needs both at least five purchases left and enough RMB; with a
            // max of 10 and 7 bought only 3 remain, so it stays grey even if affordable.
            if (mModel.buyMaxCount - mModel.buyCount >= 5 && rmb <= UserInfoModel.inst.RMB)
                SetGrey(false, mBuyBtn5);
            else
                SetGrey(true, mBuyBtn5);
        }
    }

    void SetPriceMessage()
    {
        // Price badges use the same limits as SetBtnController: the single badge shows while any
        // purchase remains, and the five badge only while at least five remain.
        bool canBuy = mModel.buyMaxCount > mModel.buyCount;
        mBuyBtn1.transform.Find("need").gameObject.SetActive(canBuy);
        if (canBuy)
        {
            mBuyBtn1.transform.Find("need/num").GetComponent<FUILabel>().text =
                Lang.get("MissYarn_Hint_08", mModel.GetBuyDiceNeedRmbBy(1).ToString());
        }
        canBuy = mModel.buyMaxCount - mModel.buyCount >= 5;
        mBuyBtn5.transform.Find("need").gameObject.SetActive(canBuy);
        if (canBuy)
        {
            mBuyBtn5.transform.Find("need/num").GetComponent<FUILabel>().text =
                Lang.get("MissYarn_Hint_08", mModel.GetBuyDiceNeedRmbBy(5).ToString());
        }
    }

    void SetGrey(bool grey, FUIButton btn)
    {
        // The sprite colour serves as the current visual state: the state call is skipped when the
        // sprite is already black for grey or white for normal.
        UISprite sprite = btn.GetComponent<UISprite>();
        
        if (grey)
        {
            if (sprite.color != Color.black)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            
            if (sprite.color != Color.white)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            }
            
        }
       
    }
    
    void OnClickClose(GameObject go)
    {
        Close();    
    }
    
    void OnBuyDiceBy(int num)
    {
        // The checks run in this order, and each shows its own tip and returns before any request;
        // with buyCount 8, a max of 10 and num 5, 13 exceeds 10 and the purchase is refused.
        if (mModel.buyCount + num > mModel.buyMaxCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("KikiPrank_buy_time_limit"), Vector3.zero);
            return;
        }
        if (mModel.IsMaxItemCount())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_57"), Vector3.zero);
            return;    
        }
        // The price is captured here and used by the success callback, so the RMB deducted is the
        // price that was checked.
        int rmb =mModel.GetBuyDiceNeedRmbBy(num);
        if (rmb>UserInfoModel.inst.RMB)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"), Vector3.zero);
            return;
        }
        GameNetBase.getNet<MissYarnNet>().BuyDice(mModel.baseActData.id, num, delegate
        {
            // Server success is mirrored locally: RMB is deducted, an award tip is raised, the
            // cost item is added and the root view's count is refreshed.
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, rmb);
            int get = mModel.GetBuyDiceGetDiceBy(num);
            GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item,new object[] { "3692", get });
            mModel.TryAddCostItem(get);
            ((MissYarnView)RootView).InitCostCount();
            // buyCount must rise before GetNewBuyDice and the refreshes so that the price, the
            // remaining count and the button states reflect the new total.
            mModel.buyCount+=num;
            mBuyData = mModel.GetNewBuyDice();
            SetBtnController();
            SetPriceMessage();
            SetDiceNumber();
            SetBuyNumber();
            SetBuyMessage();
        });
    }

    /// <summary>
    /// Lays out every child of parentTran in a row centred on the parent's origin, in child order;
    /// when mandatoryCenterDisplay is set, the parent's own x is first reset to 0.
    /// </summary>
    private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int index = 0;
        float allWidth = 0;
        UIWidget[] arr = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            // Each child is expected to carry a UIWidget, whose width feeds the total and the
            // offsets.
            arr[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }

        if (mandatoryCenterDisplay)
        {
            Vector3 pos = parentTran.localPosition;
            if (pos.x != 0)
            {
                pos.x = 0;
                parentTran.localPosition = pos;
            }
        }

        while (index < arr.Length)
        {
            allWidth += arr[index].width;
            index += 1;
        }

        for (int i = 0; i < arr.Length; i++)
        {
            Vector3 pos = arr[i].transform.localPosition;
            float beforeWdith = GetBeforeWidth(arr, i);
            // x equals minus half the total width plus the result of GetBeforeWidth; for widths 40
            // and 60 the total is 100, so the first child goes to -50+20=-30 and the second to
            // -50+40+30=20.
            pos.x = -allWidth / 2 + GetBeforeWidth(arr, i);
            arr[i].transform.localPosition = pos;

        }
    }

    /// <summary>
    /// Returns the sum of the widths before index plus half the width at index; widths are
    /// integers, so a width of 45 adds 22, not 22.5.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float width = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                width += arr[i].width / 2;
                break;
            }

            if (i < index)
            {
                width += arr[i].width;
            }
            else
            {
                break;
            }
        }

        return width;
    }
}
