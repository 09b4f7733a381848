/*
 * Quantity picker for a purchase. The slider and the min, max, +1 and -1 buttons set mSelect
 * within 1..mMax. Each change rewrites the "selected / max" label and multiplies every shown award
 * and cost count by the selection. InitView supplies the limit, lists and callback, and must
 * follow Awake because it uses the label dictionary created there. Buy hands mSelect to the
 * callback and closes the widget.
 */
using UnityEngine;
using System.Collections.Generic;

public class YarnSelectBuyWidget : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mCommntItem;
    private UISlider mSlider;
    private FUIButton mMinBtn;
    private FUIButton mMaxBtn;
    private FUIButton mAddBtn;
    private FUIButton mMinusBtn;
    private FUIButton mBtn;
    private FUILabel mCount;
    private UITable mTable;
    private UITable mResRoot;
    /// <summary>
    /// Stored as float, so mSelect / mMax in SetSliderValue is a fractional division rather than
    /// integer division.
    /// </summary>
    private float mMax;
    private int mSelect;

    private CallBack<int> mCallBack;
    private List<AwardData> mCostList;
    private List<AwardData> mShowList;
    /// <summary>
    /// Maps each shown or cost award to its number label. Entries are added when LoadAwardItem
    /// reports its object. ChangeCommonItemShowNumber writes base count times selection into each
    /// label.
    /// </summary>
    private Dictionary<AwardData, FUILabel> mItemChnageDic;

    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;

        mSlider = find<UISlider>(mTrans, "Slider");

        mBtn = find<FUIButton>(mTrans, "BtnSell");
        mMinBtn = find<FUIButton>(mTrans, "BtnMin");
        mMaxBtn = find<FUIButton>(mTrans, "BtnMax");
        mAddBtn = find<FUIButton>(mTrans, "BtnAdd");
        mMinusBtn = find<FUIButton>(mTrans, "BtnSub");

        mCount = find<FUILabel>(mTrans, "SellCount");

        mTable = find<UITable>(mTrans, "ItemShow/Table");
        mResRoot = find<UITable>(mTrans, "needCost/ScrollView/Table");
        mCommntItem = ViewInfo.TransfDic["item"];
        mItemChnageDic = new Dictionary<AwardData, FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = Buy;
        mMinBtn.OnClickCallback = MinEvent;
        mMaxBtn.OnClickCallback = MaxEvent;
        mAddBtn.OnClickCallback = AddEvent;
        mMinusBtn.OnClickCallback = MinusEvent;
        UIEventListener.Get(mTrans.Find("Mask").gameObject).onClick = (go) => { Close(); };
        EventDelegate.Add(mSlider.onChange, SliderOnValueChange);
    }

    public void InitView(int maxCount, List<AwardData> cost, List<AwardData> show, CallBack<int> buyCall)
    {
        mMax = maxCount;
        mCostList = cost;
        mShowList = show;
        mCallBack = buyCall;
        SetWidgetEnabled();
        // Starts at 1 when anything can be bought, and at 0 when the limit is zero or negative.
        SetSliderValue(mMax <= 0 ? 0 : 1);
        SetLabel();
        InitGetAwards();
        InitNeeCosts();
    }

    private void SetWidgetEnabled()
    {
        // A limit of zero or less greys every button and disables the slider, so no selection can
        // be made.
        bool isGrey = mMax <= 0;
        SetGrey(mBtn, isGrey);
        SetGrey(mMinBtn, isGrey);
        SetGrey(mMaxBtn, isGrey);
        SetGrey(mAddBtn, isGrey);
        SetGrey(mMinusBtn, isGrey);
        mSlider.enabled = !isGrey;
    }

    private void SetGrey(FUIButton btn, bool isGrey)
    {
        var sprite = btn.GetComponent<UISprite>();
        if (isGrey)
        {
            // Compares the sprite tint so the state change is applied only when the sprite is not
            // already black, or not already white in the branch below.
            if (sprite.color != Color.black)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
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

    private void SetLabel()
    {
        mCount.text = Lang.get("AdamWar_Tips_1", mSelect.ToString(), mMax.ToString());
        ChangeCommonItemShowNumber(mSelect);
    }

    private void SetSliderValue(int val)
    {
        mSelect = val;
        // For example, mMax 10 and mSelect 3 give a slider value of 0.3. Clamp01 keeps the result
        // inside 0..1.
        mSlider.value = Mathf.Clamp01(mSelect / mMax);
    }

    private void SliderOnValueChange()
    {
        // Floors the slider position into a count. For example, 0.35 × 10 = 3.5 gives 3. Positions
        // below 1/mMax floor to 0 and are snapped back to 1 below, so the slider never selects
        // zero.
        int val = Mathf.FloorToInt(mSlider.value * mMax);
        if (val > 0)
        {
            // Dragging within the same step yields the same count, so the label is not rewritten.
            if (mSelect == val)
            {
                return;
            }
            mSelect = val;
            SetLabel();
        }
        else
        {
            SetSliderValue(1);
            SetLabel();
        }
    }

    private void InitGetAwards()
    {
        for (int i = 0; i < mShowList.Count; i++)
        {
            InitCommonItem(mShowList[i], mTable.transform);
        }
        mTable.Reposition();
    }

    private void InitNeeCosts()
    {
        for (int i = 0; i < mCostList.Count; i++)
        {
            InitCommonItem(mCostList[i], mResRoot.transform);
        }
        mResRoot.Reposition();
    }

    private void InitCommonItem(AwardData award, Transform parent)
    {
        var _item = GetWidgets<CommonItem>(mCommntItem, parent);
        ItemUtils.LoadAwardItem(_item, award, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Scroll = true,
            C_Size = 0.9f,
            C_ShowTips = true,
            C_ShowNum = true,
        },
        (obj, cs) =>
        {
            // Shows and costs both register here, keyed by their AwardData instance, so every
            // displayed count follows the selection.
            mItemChnageDic.Add(award, find<FUILabel>(obj.transform, "icon/num"));
        });
    }

    private void ChangeCommonItemShowNumber(int val)
    {
        if (mItemChnageDic != null)
        {
            foreach (var item in mItemChnageDic)
            {
                // For example, an award with mCount 5 at selection 3 shows "15".
                item.Value.text = (item.Key.mCount * val).ToString();
            }
        }
    }

    private void Buy(GameObject go)
    {
        if (mCallBack != null)
        {
            mCallBack(mSelect);
        }
        Close();
    }

    private void MinEvent(GameObject go)
    {
        if (mMax > 0)
        {
            SetSliderValue(1);
            SetLabel();
        }
    }

    private void MaxEvent(GameObject go)
    {
        if (mMax > 0)
        {
            SetSliderValue((int)mMax);
            SetLabel();
        }
    }

    private void AddEvent(GameObject go)
    {
        if (mMax > 0 && mSelect < mMax)
        {
            // The pre-increment already updates mSelect. SetSliderValue then moves the slider to
            // match. The guard stops at mMax, for example 9 → 10 and no further.
            int val = ++mSelect;
            SetSliderValue(val);
            SetLabel();
        }
    }

    private void MinusEvent(GameObject go)
    {
        // The guard keeps the minimum at 1, matching the floor that the slider enforces.
        if (mMax > 0 && mSelect > 1)
        {
            int val = --mSelect;
            SetSliderValue(val);
            SetLabel();
        }
    }
}
