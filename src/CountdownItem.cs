/*
 * Drives one entry of a time-limited store list. InitCountdownItem stores the entry data, caches
 * widgets once, starts the remaining-time countdown and fills the name, icon, price, remaining
 * purchases, sold-out marker and currency icon. The price colour is refreshed again whenever the
 * CountdownStoreMoneyColor event fires. Each time the price text is set, the currency row is
 * re-centred by laying its children side by side. Clicking opens the store's purchase widget
 * unless the purchase limit is reached, and the countdown asks the store view to refresh when it
 * reaches zero.
 */
using static Def;
using System.Linq;
using UnityEngine;

public class CountdownItem : MonoBehaviour
{
    FUILabel mName;
    FUILabel mPrice;
    FUILabel mConvert;
    FUILabel mTime;

    UISprite mMoney;

    FUIButton mClickBtn;

    Transform mTransform;
    Transform mItemRoot;
    Transform mMoneyRoot;

    Transform mBuyed;

    /// <summary>
    /// Guards InitWidgets so the lookups run once, even if InitCountdownItem is called again for
    /// the same object.
    /// </summary>
    bool mInit = false;

    CountdownItemData mData;

    /// <summary>
    /// mClickBtn is only assigned by InitWidgets, so InitCountdownItem must run before Start. The
    /// event handler also reads mData, so the item must be initialised before the event fires.
    /// </summary>
    private void Start()
    {
        mClickBtn.OnClickCallback = OnClickEvent;
        GlobalEvent.add(eEventName.CountdownStoreMoneyColor, NeedMoneyShow);
    }

    /// <summary>
    /// Removes the handler so a destroyed item is no longer called by the global event.
    /// </summary>
    private void OnDestroy()
    {
        GlobalEvent.remove(eEventName.CountdownStoreMoneyColor, NeedMoneyShow);
    }

    public void InitCountdownItem(CountdownItemData data)
    {
        mData = data;

        InitWidgets();

        // InitWidgets must run before these steps. NeedMoneyShow needs mData.baseConfig for both
        // the currency type and the price list.
        RestTime();
        ItemNameShow();
        ItemIconShow();
        NeedMoneyShow();

        HaveBuyNumShow();

        CheckItemState();

        MoneySpriteShow();
    }

    /// <summary>
    /// 初始化实例
    /// </summary>
    private void InitWidgets()
    {
        if (mInit)
            return;
        mInit = true;
        mTransform = transform;

        mBuyed = mTransform.Find("buyed");
        mItemRoot = mTransform.Find("itemRoot");
        mMoneyRoot = mTransform.Find("needRoot");

        mName = Utils.FindObj<FUILabel>(mTransform, "nameLab");
        mTime = Utils.FindObj<FUILabel>(mTransform, "timeLab");
        mConvert = Utils.FindObj<FUILabel>(mTransform, "convertLab");
        mPrice = Utils.FindObj<FUILabel>(mMoneyRoot, "num");

        mMoney = Utils.FindObj<UISprite>(mMoneyRoot, "icon");

        mClickBtn = GetComponent<FUIButton>();
    }

    /// <summary>
    /// 设置剩余时间的倒计时
    /// </summary>
    private void RestTime()
    {
        float time = mData.countdownTime;
        if(time>0)
        {
            // Any running tween on this object is destroyed first, so a re-initialised item does
            // not run two countdowns writing to the same label.
            var itween = gameObject.GetComponent<iTween>();
            if (itween != null)
                GameObject.Destroy(itween);
            // iTween counts the value down from the remaining seconds to zero over that many
            // seconds. It calls TweenRestTime by name with each interpolated value, so that string
            // must match the method name.
            iTween.ValueTo(gameObject,
                  iTween.Hash("from", time, "to", 0, "onupdate", "TweenRestTime", "onupdateTarget", gameObject, "time", time)
                 );
            mTime.gameObject.SetActive(true);
        }
        else
        {
            mTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Truncates to whole seconds and writes the result back into mData, so the data holds the
    /// latest remaining time. For example, 3725.7 gives 3725, which is 1 hour, 62 % 60 = 2 minutes
    /// and 5 seconds, shown as 01:02:05.
    /// </summary>
    private void TweenRestTime(float time)
    {
        //时间改变，每次离真实的时间差1左右（normal 过去的）
        int restTime = (int)time;
        mData.countdownTime = restTime;
        int hour = restTime / 3600;
        int minute = restTime / 60 % 60;
        int second = restTime % 60;

        var tmpStr = Lang.get("activity_rest_hint", string.Format("[b2611b]{0:D2}:{1:D2}:{2:D2}[-] ", hour, minute, second));
        var str = string.Format("[5f330d]{0}[-]", tmpStr);

        mTime.text = str;

        // On the final update at zero, the whole store is asked to refresh, not just this entry.
        if (time <= 0)
        {
            var v= BaseView.getView<CountdownStoreView>();
            v.RefreshStore();
        }
    }

    private void ItemNameShow()
    {
        //item 的名称 紫+————————————————————物品数量最多8个汉字————————————————————
        mName.text = mData.itemConfig.name;
    }
    /// <summary>
    /// 货币种类
    /// </summary>
    private void MoneySpriteShow()
    {
        
        // Each listed currency gets its sprite. Some also get a fixed square size after
        // MakePixelPerfect, and some get their scale reset to one. An unlisted type only logs and
        // keeps the previous sprite.
        Def.GoodsResType type = (Def.GoodsResType)mData.baseConfig.moneyType;
        
        switch (type)
        {
            case Def.GoodsResType.GalaxyCoin:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(type);
                break;
            case Def.GoodsResType.HonourWarCoin:
            case Def.GoodsResType.Relic:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(type);
                mMoney.MakePixelPerfect();
                mMoney.height = 37;
                mMoney.width = 37;
                break;
            case Def.GoodsResType.TeamServerWar:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(type);
                mMoney.MakePixelPerfect();
                mMoney.height = 37;
                mMoney.width = 37;
                break; 
            case Def.GoodsResType.GalaxyRTPVP:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(type);
                mMoney.transform.localScale = Vector3.one;
                mMoney.height = 35;
                mMoney.width = 35;
                break;
            case Def.GoodsResType.ThreeWorld:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(type);
                mMoney.transform.localScale = Vector3.one;
                mMoney.height = 35;
                mMoney.width = 35;
                break;
            case Def.GoodsResType.Summit:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(type);
                mMoney.transform.localScale = Vector3.one;
                mMoney.height = 35;
                mMoney.width = 35;
                break;

            default:
                Log.l("==============================>>no find :" + type);
                break;
        }
      

    }
    /// <summary>
    /// 获取价格
    /// </summary>
    /// <returns></returns>
    public int GetNeedMoney()
    {
        // The price depends on how many times the entry has been bought: prices[buyNum] while
        // within the list, and the last price after that. For example, prices 10, 20, 50 give 20
        // at buyNum 1 and 50 at buyNum 5. The price list must not be empty.
        var priceKeys = mData.baseConfig.prices.Length;
        if (mData.buyNum < priceKeys)
        {
            return mData.baseConfig.prices[mData.buyNum].ToInt();
        }
        else
        {
            return mData.baseConfig.prices[priceKeys - 1].ToInt();
        }
    }
    /// <summary>
    /// 根据玩家的货币数量判断价格是否足够
    /// </summary>
    public void NeedMoneyShow(params object[] msg)
    {
        // Shaped as a params handler so it can be registered with GlobalEvent. The price shows in
        // one colour when the player's balance is below it and in another otherwise.
        Def.GoodsResType type = (Def.GoodsResType)mData.baseConfig.moneyType;

        long playerMoney = UserInfoModel.inst.GetMoneyByType(type);

        int cost = GetNeedMoney();

        if (playerMoney < cost)
            mPrice.text = string.Format("[d91d1d]{0}[-]", cost);
        else
            mPrice.text = string.Format("[f7efd8]{0}[-]", cost);

        // The price text width may change, so the row is re-centred after it.
        ByAlignCenter(mMoneyRoot);

    
      
    }
    /// <summary>
    /// Lays the children out in one row centred on zero: each child's x becomes minus half the
    /// total width plus its offset from GetBeforeWidth. For example, widths 40 and 60 give a total
    /// of 100 and x values -50+20 = -30 and -50+40+30 = 20. Every child needs a UIWidget component.
    /// When forced, only a non-zero x of the parent is reset.
    /// </summary>
    private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int i = 0;

       float totalLength = 0;

        UIWidget[] uiWidget = new UIWidget[parentTran.childCount];

        for (int index = 0; index < parentTran.childCount; index++)
        {
            uiWidget[index] = parentTran.GetChild(index).GetComponent<UIWidget>();
        }

        /// 强制居中显示 如果父节点的坐标不是(0,0,0) 一定强制为(0,0,0)  确保居中
        if (mandatoryCenterDisplay)
        {
            var parentPos = parentTran.localPosition;
            if (parentPos.x != 0)
            {
                parentPos.x = 0;
                parentTran.localPosition = parentPos;
            }
        }

        while (i < uiWidget.Length)
        {
            totalLength += uiWidget[i].width;
            i++;
        }

        for (int index = 0; index < uiWidget.Length; index++)
        {

            Vector3 tmp = uiWidget[index].transform.localPosition;

            float x = GetBeforeWidth(uiWidget, index);

            tmp.x = -totalLength / 2 + GetBeforeWidth(uiWidget, index);
            uiWidget[index].transform.localPosition = tmp;
        }
    }

    /// <summary>
    /// Returns the summed widths of all earlier entries plus half the width of the entry at index.
    /// The integer width halves with truncation, so an odd width of 45 adds 22.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float tmp = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                tmp += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                tmp += arr[i].width;
                continue;
            }
            break;
        }
        return tmp;
    }

    /// <summary>
    /// 剩余购买次数
    /// </summary>
    public void HaveBuyNumShow()
    {
        // Remaining purchases are the limit minus the bought count. For example, a limit of 5 with
        // 2 bought passes 3 and 5 to the text.
        mConvert.text = Lang.get("tips_countdown_convert", (mData.baseConfig.buyNum - mData.buyNum).ToString(), mData.baseConfig.buyNum.ToString());
    }

    public void CheckItemState()
    {
        // The sold-out marker appears only when the bought count equals the limit exactly.
        mBuyed.gameObject.SetActive(mData.buyNum == mData.baseConfig.buyNum);
    }

    private void ItemIconShow()
    {

        //item 的icon 物品————————————————————————物品数量最多8个汉字————————————————————
        Utils.clearChild(mItemRoot);

        CommonItem item = BaseView.getView<CountdownStoreView>().GetCommontItem(mItemRoot);

        // The item is shown with the stack size from the store config and a fixed number colour.
        item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(mData.itemConfig, mData.baseConfig.num, "", false) { I_NumColor = "[f7efd8]" });

    }

    private void OnClickEvent(GameObject go)
    {
        // At or over the limit, a small tip is shown instead. Otherwise the purchase widget
        // receives this entry's data and this item.
        if (mData.buyNum >= mData.baseConfig.buyNum)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_countdown_maxbuy"), Vector3.zero);
            return;
        }

        var widget = BaseView.getView<CountdownStoreView>().GetWidgets();
        widget.InitView(mData, this);

    }
}
