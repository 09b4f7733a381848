/*
 * Shows a countdown store whose contents depend on the store type held by the shared
 * CountdownStoreModel. Awake finds child objects and prefab templates. Start wires the exit button
 * and the level-change event, then builds the title, the currency header and the item list. Only
 * the GalaxyBattle type waits for a server reply before listing items; the other types list
 * straight from the model. A level change prompts the user, closes the cached purchase widget and
 * rebuilds the list, and other scripts call back here for item icons and that single widget.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CountdownStoreView : BaseView
{
    #region Objs

    FUILabel mTitle;
    FUIButton mExit;
    UIScrollView mScrollView;
    UITable mTable;
    Transform mTransform;
    Transform mResTitle;

    GameObject mItemPrefab;
    Transform mCommontItem;
    Transform mResTitlePre;
    Transform mItemShowPre;
    #endregion

    /// <summary>
    /// Guards RefreshStore: refresh blocks further prompts until a listing sets it back to sell.
    /// </summary>
    StateType mStateType;
    CountdownStoreModel mModel;

    /// <summary>
    /// Purchase popup, created once by GetWidgets and reused; closed on refresh.
    /// </summary>
    CountdownStoreWidget mSellWidget;

    /// <summary>
    /// Pool of item rows; rows are hidden rather than destroyed when fewer items are listed.
    /// </summary>
    List<CountdownItem> mCountdownItemList;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        Transform tempTrans;
        tempTrans = mTransform.Find("Content");
        mTitle = Utils.FindObj<FUILabel>(tempTrans, "BackGround/Title/Label");
        mScrollView = Utils.FindObj<UIScrollView>(tempTrans, "ScrollView");
        mTable = Utils.FindObj<UITable>(mScrollView.transform, "Table");
        mExit = Utils.FindObj<FUIButton>(tempTrans, "ExitBtn");
        mResTitle = tempTrans.Find("ResTitle");
        mItemPrefab = tempTrans.Find("ItemPrefab").gameObject;

        // Templates come from the view's transform dictionary and are later instantiated by
        // GetWidgets and GetCommontItem.
        mCommontItem = ViewInfo.TransfDic["item"];
        mResTitlePre = ViewInfo.TransfDic["title"];
        mItemShowPre = ViewInfo.TransfDic["desc"];

        mModel = CountdownStoreModel.instance;
        CloseCallBack = OnClickClose;
    }

    protected override void Start()
    {
        base.Start();
        mExit.OnClickCallback = OnClickClose;
        // Removed in OnDestroy so the event does not call into a destroyed view.
        GlobalEvent.add(eEventName.UserInfoLvChange, RefreshStore);
        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserInfoLvChange, RefreshStore);
    }

    void InitView()
    {
        TitleShow();
        ResTitleShow();
        RefsreshView();
    }

    void GetNetMessage()
    {
        // Each listed type sets the state back to sell and builds the list; a type not listed
        // changes neither, so the state stays as it was.
        var netType = mModel.currentType;
        switch (netType)
        {
            case CdStoreType.GalaxyBattle:
                // State and list are set only once the server reply arrives, so RefreshStore stays
                // blocked until then.
                GameNetBase.getNet<CountdownStoreNet>().GetStoreMessage(netType, () =>
                {
                    mStateType = StateType.sell;
                    SellItemsShow();
                });
                break;
            case CdStoreType.HonourWar:
                mStateType = StateType.sell;
                SellItemsShow();
                break;
            case CdStoreType.TeamServerWar:
                mStateType = StateType.sell;
                SellItemsShow();
                break;
            case CdStoreType.RTPVP:
                mStateType = StateType.sell;
                SellItemsShow();
                break;
            case CdStoreType.ThreeWorld:
                mStateType = StateType.sell;
                SellItemsShow();
                break;
            case CdStoreType.Relic:

                mStateType = StateType.sell;
                SellItemsShow();
                break;
            case CdStoreType.SummitPVPNet:
                mStateType = StateType.sell;
                SellItemsShow();
                break;
        }
    }

    void ResTitleShow()
    {
        // Builds the currency header only once; later calls find a child already present and do
        // nothing.
        if (mResTitle.childCount == 0)
        {
            GameObject g = NGUITools.AddChild(mResTitle.gameObject, mResTitlePre.gameObject);
            CommonUserTittle tempTitle = g.AddComponent<CommonUserTittle>();
            // Each store type shows rmb and money plus its own currency; unlisted types get the
            // header without an OnSetLabelType call.
            switch (mModel.currentType)
            {
                case CdStoreType.GalaxyBattle:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.GalaxyCoin);
                    break;
                case CdStoreType.HonourWar:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.HonourWarCoin);
                    break;
                case CdStoreType.TeamServerWar:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.TeamServerWar);
                    break;
                case CdStoreType.RTPVP:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.GalaxyRTPVP);
                    break;
                case CdStoreType.ThreeWorld:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.ThreeWorld);
                    break;
                case CdStoreType.Relic:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.Relic);
                    break;
                case CdStoreType.SummitPVPNet:
                    tempTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.Summit);
                    break;
            }
        }
    }

    void RefsreshView()
    {
        GetNetMessage();
    }

    void TitleShow()
    {
        var index = (int)mModel.currentType;
        // The store type's numeric value picks the title key, e.g. value 3 gives
        // tips_countdown_title3; a value of zero or below leaves the title untouched.
        if (index > 0) mTitle.text = Lang.get(string.Format("tips_countdown_title{0}", index));
    }

    void SellItemsShow()
    {
        int count = mModel.GetCount();
        // Columns are half the item count rounded up, e.g. 5 items give 3 columns and 0 items give
        // 0.
        mTable.columns = Mathf.CeilToInt(count / 2f);
        if (mCountdownItemList == null) mCountdownItemList = new List<CountdownItem>();

        //Add gameObject And SetActive
        if (mCountdownItemList.Count >= count)
        {
            // Enough rows exist: the first count rows are refilled and shown and the rest hidden,
            // e.g. 6 rows and 4 items hide rows 4 and 5.
            for (int i = 0; i < mCountdownItemList.Count; i++)
            {
                if (i < count)
                {
                    mCountdownItemList[i].InitCountdownItem(mModel.GetCountdownItemWithIndex(i));
                    mCountdownItemList[i].gameObject.SetActive(true);
                }
                else
                    mCountdownItemList[i].gameObject.SetActive(false);
            }
        }
        else//count > mList.count
        {
            CountdownItem tempItem;
            GameObject mItem;
            // Too few rows: existing ones are refilled, then new rows are cloned from ItemPrefab
            // under the table and added to the pool, e.g. 2 rows and 5 items create 3.
            for (int i = 0; i < count; i++)
            {
                if (i < mCountdownItemList.Count)
                {
                    tempItem = mCountdownItemList[i];
                    tempItem.InitCountdownItem(mModel.GetCountdownItemWithIndex(i));
                    tempItem.gameObject.SetActive(true);
                }
                else
                {
                    mItem = NGUITools.AddChild(mTable.gameObject, mItemPrefab);
                    mItem.SetActive(true);
                    tempItem = mItem.AddComponent<CountdownItem>();
                    tempItem.InitCountdownItem(mModel.GetCountdownItemWithIndex(i));

                    mCountdownItemList.Add(tempItem);
                }
            }
        }

        // Lay out after rows change visibility, then scroll back to the start.
        mTable.Reposition();
        mScrollView.ResetPosition();

    }




    public void RefreshStore(params object[] msg2)
    {
        // Ignores level changes while a prompt or a refresh is pending.
        if (mStateType == StateType.refresh) return;
        mStateType = StateType.refresh;
        GlobalEvent.dispatch(eEventName.MessageBoxShow,
            new MessageBoxInfo()
            {
                btns = Lang.get("sure"),
                content = Lang.get("tips_countdown_refresh"),
                callback = (go, msg) =>
                {
                    // The open widget shows data from before the refresh, so it is closed before
                    // the list is rebuilt.
                    if (mSellWidget != null) mSellWidget.Close();
                    RefsreshView();
                }
            });
    }

    public CommonItem GetCommontItem(Transform parent)
    {
        // Instantiates a fresh item icon under the given parent on each call.
        return GetWidgets<CommonItem>(mCommontItem, parent);
    }

    public CountdownStoreWidget GetWidgets()
    {
        // Lazily creates the purchase widget under this view and returns the same one afterwards.
        if (mSellWidget == null) mSellWidget = GetWidgets<CountdownStoreWidget>(mItemShowPre, mTransform);
        return mSellWidget;
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    enum StateType
    {
        sell,
        refresh,
    }
}
