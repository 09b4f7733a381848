/*
 * A dialog for opening a stack of treasure boxes: the player picks a count from 1 up to the stack
 * size capped at 50, using the min, max, plus and minus buttons or the slider. The use button
 * sends the request; the reply removes the items locally, shows the awards, and then either
 * refreshes the dialog with what is left or closes it. The button handlers set the slider value
 * themselves and clear isChange, so OnSliderChange swallows the change event that this raises
 * instead of recomputing the count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BagTreasureUseView : BaseViewWidgets
{
	private Transform mTransform;

	private GameObject mItemRoot;

	private FUILabel  mItemName;

	private FUILabel  mItemCount;

    private FUILabel  mUserTips;

    private FUIButton mMinBtn;

    private FUIButton mMaxBtn;

	private FUIButton mAddBtn;

	private FUIButton mReduceBtn;

	private FUILabel  mUseCount;

	private UISlider  mSlider;

	private FUIButton mUseBtn;

    private FUILabel mUseLabel;

    private GameObject mGetAwardView;

    private Transform mCommonHeroShowAnim;

    private GameObject mMask;
    //
    private ItemData mItemData;

    private int mSelectCount = 0;

    /// <summary>
    /// False means the next slider change came from code setting mSlider.value and should be
    /// ignored once.
    /// </summary>
    private bool isChange = true;

    private int mMaxCount = 0;

    private CommonItem mItem;

	protected override void Awake ()
    {
		base.Awake ();

		mTransform = this.transform;

		mItemRoot = mTransform.Find("Bg/itemInfoRoot/Item").gameObject;

		mItemName = mTransform.Find("Bg/itemInfoRoot/Name").GetComponent<FUILabel>();

		mItemCount= mTransform.Find("Bg/itemInfoRoot/Have").GetComponent<FUILabel>();

        mUserTips = mTransform.Find("Bg/itemInfoRoot/SellCountBg/tittle").GetComponent<FUILabel>();

        mMinBtn = mTransform.Find("Bg/itemInfoRoot/SellCountBg/BtnMin").GetComponent<FUIButton>();

        mMaxBtn = mTransform.Find("Bg/itemInfoRoot/SellCountBg/BtnMax").GetComponent<FUIButton>();

		mAddBtn = mTransform.Find("Bg/itemInfoRoot/SellCountBg/BtnAdd").GetComponent<FUIButton>();

		mReduceBtn = mTransform.Find("Bg/itemInfoRoot/SellCountBg/BtnSub").GetComponent<FUIButton>();

		mUseCount = mTransform.Find("Bg/itemInfoRoot/SellCountBg/SellCount").GetComponent<FUILabel>();

		mSlider = mTransform.Find("Bg/itemInfoRoot/SellCountBg/Slider").GetComponent<UISlider>();

        mUseBtn = mTransform.Find("Bg/BtnSell").GetComponent<FUIButton>();

        mUseLabel = mTransform.Find ("Bg/BtnSell/Label").GetComponent<FUILabel> ();

        mMask = mTransform.Find ("Mask").gameObject;
    }

  	protected override void Start ()
  	{
        base.Start();

        mUseLabel.text = Lang.get("BagItem_UseBtn");

		mMinBtn.OnClickCallback = OnMinBtnClick;

		mMaxBtn.OnClickCallback = OnMaxBtnClick;

		mAddBtn.OnClickCallback = OnAddBtnClick;

		mReduceBtn.OnClickCallback = OnReduceBtnClick;

		mUseBtn.OnClickCallback = OnUseBtnClick;

        EventDelegate.Add(mSlider.onChange, OnSliderChange);

        mGetAwardView = RootView.ViewInfo.TransfDic["CommonGetAwardView"].gameObject;

        mCommonHeroShowAnim = RootView.ViewInfo.TransfDic["CommonHeroShowAnim"];

        UIEventListener.Get(mMask).onClick = (GameObject go) => { Close(); };
    }

	public void SetData(ItemData data)
	{
        mItemData = data;

        // For example, a stack of 73 allows 50 and a stack of 12 allows 12.
        mMaxCount = GetMaxUseValue(data);

		// Each SetData starts with the maximum count selected.
		OnMaxBtnClick (null);

        mItemName.text = data.baseData.name;

        mItemCount.text = Lang.get("bag_usemax_hint", data.count, mMaxCount);

        // The previous icon is destroyed first, so a refresh after using boxes does not stack
        // icons.
        if (mItem != null)
            Destroy(mItem.gameObject);

        CommonItem item = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["Item"], mItemRoot.transform);

        mItem = item;

        item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(data.baseData));

        // Waits two frames, then forces the slider to redraw with the value set by OnMaxBtnClick.
        StartCoroutine(WiatTime());
	}

	private IEnumerator WiatTime()
	{
		yield return null;

		yield return null;

        mSlider.ForceUpdate ();
	}

    #region ButtonClick

    /// <summary>  点击最小按钮事件  </summary>
    private void OnMinBtnClick(GameObject go)
    {
        mSelectCount = 1;

        isChange = false;

        // With a maximum of 20, one selected puts the slider at 0.05.
        mSlider.value = (mSelectCount*1f)/mMaxCount;

        mUseCount.text = mSelectCount.ToString();
    }

    /// <summary>  点击最大按钮事件  </summary>
    private void OnMaxBtnClick(GameObject go)
    {
        mSelectCount = mMaxCount;

        // isChange stays true only when the slider is already at 1, so suppression is set only
        // when the value will actually move.
        isChange = mSlider.value == 1f;

        mSlider.value = 1f;

        mUseCount.text = mSelectCount.ToString();
    }

    /// <summary>  点击增加按钮事件  </summary>
    private void OnAddBtnClick(GameObject go)
    {
        if (mSelectCount < mMaxCount)
        {
            mSelectCount += 1;

            isChange = false;

            mSlider.value = (mSelectCount*1f)/mMaxCount;

            mUseCount.text = mSelectCount.ToString();
        }
    }

    /// <summary>  点击减少按钮事件  </summary>
    private void OnReduceBtnClick(GameObject go)
    {
        // The count never drops below 1 through this button.
        if (mSelectCount > 1)
        {
            mSelectCount -= 1;

            isChange = false;

            mSlider.value = (mSelectCount*1f) / mMaxCount;

            mUseCount.text = mSelectCount.ToString();
        }
    }

    /// <summary> 滑动条滑动时的事件  </summary>
    private void OnSliderChange()
    {
        if (!isChange)
        {
            isChange = true;
            return;
        }

        float allvalue = mSlider.value;
        // The count is the slider fraction times the maximum, truncated; for example, 0.37 with a
        // maximum of 50 gives 18, and anything below 1/max gives 0, which is raised to 1 and snaps
        // the slider to 1/max.
        int temp = (int)(allvalue * mMaxCount);
        if (temp == 0)
        {
            temp = 1;
            mSlider.value = 1f / mMaxCount;
        }
        mSelectCount = temp;
        mUseCount.text = mSelectCount.ToString();
    }

    /// <summary>  点击使用按钮事件  </summary>
    private void OnUseBtnClick(GameObject go)
    {
        // useCount is captured here so the reply removes the count that was requested, even if the
        // selection changes before the reply arrives.
        int useCount = mSelectCount;
        CallBack<ErlArray> callback = new CallBack<ErlArray>((ErlArray msg)=> {
            // The level check runs only in the reply; below limitLv nothing is removed and only a
            // tip is shown.
            if (UserInfoModel.inst.Lv >= mItemData.baseData.limitLv)
            {
                BagModel.inst.RemoveItem(mItemData.sid, useCount);

                ErlArray list = msg;

                Dictionary<string, bool> dic = new Dictionary<string, bool>();

                List<AwardData> _list = new List<AwardData>();

                for (int i = 0; i < list.Value.Length; i++)
                {
                    ErlArray arr = (ErlArray)list.Value[i];

                    _list.Add(new AwardData(arr));

                    // _list grows by one item per pass, so _list[i] is the award just built from
                    // arr.
                    if (_list[i].mAwardType == AwardType.hero)
                    {
                        if (!dic.ContainsKey(_list[i].m_heroModelInfo.sid))
                            dic.Add(_list[i].m_heroModelInfo.sid,false);
                    }
                }

                CommonGetAwardView view = GetWidgets<CommonGetAwardView>(mGetAwardView.transform, RootView.transform);

                view.ShowAwards(_list);

                // The stack is read back from the bag: any remainder reopens the dialog, otherwise
                // it closes.
                mItemData = BagModel.inst.GetItemBySid(mItemData.sid);

                if (mItemData != null && mItemData.count > 0)
                    SetData(mItemData);
                else
                    Close();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantUseProp"), Vector3.zero);
            }
        });
        GameNetBase.getNet<BagNet>().OnUseTreasureBox(mItemData.sid, mSelectCount, callback);
    }

    /// <summary>
    /// 根据所选宝物获得最大使用次数
    /// </summary>
    /// <param name="dat"></param>
    /// <returns></returns>
    private int GetMaxUseValue(ItemData dat)
    {
        if (dat.count > 50)
            return 50;
        else
            return dat.count;
    }
    #endregion
}
