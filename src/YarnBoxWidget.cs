/*
 * Offers a paid chest in the yarn activity and shows its old and new price, its awards and how
 * many of the purchase limit are bought, while the root view plays animation 2 into a render
 * texture. Buying asks YarnSelectBuyWidget for a quantity and then calls MissYarnNet.BuyBox; the
 * reply shows the awards and deducts the currency locally. Declining sends a zero-count BuyBox and
 * closes when the reply arrives. The exit button records PayChest as the last trigger, and the
 * widget closes by itself once the limit is reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class YarnBoxWidget : BaseViewWidgets
{
    private FUILabel mOldLab;
    private FUILabel mNewLab;
    private FUILabel mHintLab;
    private FUIButton mBuyBtn;
    private FUIButton mExitBtn;
    private FUIButton mNotBuyBtn;
    private FUITexture mRoleTex;
    //渲染贴图
    private RenderTexture mRenderTexture;
    private UITable mTable;
    private MYBoxData mData;
    private MissYarnModel mModel;

    protected override void Awake()
    {
        base.Awake();
        var content = transform.Find("Content");
        mOldLab = find<FUILabel>(content, "old/num");
        mNewLab = find<FUILabel>(content, "new/num");
        mHintLab = find<FUILabel>(content, "buyHint");
        mBuyBtn = find<FUIButton>(content, "buyBtn");
        mExitBtn = find<FUIButton>(content, "exitBtn");
        mNotBuyBtn = find<FUIButton>(content, "notbuyBtn");
        mTable = find<UITable>(content, "ScrollView/Table");
        mRoleTex = find<FUITexture>(content, "RoleTex");

        mModel = MissYarnModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mBuyBtn.OnClickCallback = OnClickBuy;
        mExitBtn.OnClickCallback = OnClickExit;
        mNotBuyBtn.OnClickCallback = OnClickNotBuy;
        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Stop();
    }

    private void InitView()
    {
        // boxAward may be null; then the labels and list keep their prefab content, the animation
        // still plays and the buy button is not greyed.
        mData = mModel.boxAward;
        if (mData != null)
        {
            SetAwardList();
            SetSliderLabel();
            mOldLab.text = mData.oldRmb.ToString();
            mNewLab.text = mData.newRmb.ToString();
        }
        Play();
        mModel.SetGrey(mData != null && mData.newRmb>UserInfoModel.inst.RMB, mBuyBtn);
    }

    void Play()
    {
        mRenderTexture = new RenderTexture(mRoleTex.width, mRoleTex.height, 1);
        mRoleTex.mainTexture = mRenderTexture;
        ((MissYarnView)RootView).SetPlayAni(2, mRenderTexture);
        mRoleTex.gameObject.SetActive(true);
    }

    void Stop()
    {
        if (mRenderTexture)
        {
            mRenderTexture.Release();
            Destroy(mRenderTexture);
            mRenderTexture = null;
        }
        ((MissYarnView)RootView).SetStopPlay();
    }

    private void SetSliderLabel()
    {
        mHintLab.text = Lang.get("VipChange_Hint01",mData.buyCount.ToString(),mData.maxBuyCount.ToString());
    }

    #region 加载奖励列表
    private void SetAwardList()
    {
        Utils.clearChild(mTable.transform);
        for (int i = 0, imax = mData.buyList.Count; i < imax; i++)
        {
            // Each award row is built from the root view's "item" template; fewer than 5 rows are
            // centred in the scroll view, and 5 or more start from the left.
            var item = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["item"],mTable.transform);
            ItemUtils.LoadAwardItem(item, mData.buyList[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true });
        }
        mTable.Reposition();
        var scroll = mTable.GetComponentInParent<UIScrollView>();
        scroll.contentPivot = mData.buyList.Count < 5 ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
        scroll.ResetPosition();
    }
    #endregion

    #region 按钮点击
    /// <summary>
    /// 选择离开宝箱
    /// </summary>
    /// <param name="go"></param>
    private void OnClickExit(GameObject go)
    {
        // NotBuyBox resets the type to None, but this path keeps PayChest as the last trigger
        // type.
        mModel.lastTriggerType = MYEventData.EventType.PayChest;
        Close();
    }

    /// <summary>
    /// 购买宝箱
    /// </summary>
    private void OnClickBuy(GameObject go)
    {
        if (mData != null)
        {
            // The price of a single chest is checked first; the quantity chosen later is checked
            // again against the total.
            if(mData.newRmb > UserInfoModel.inst.RMB)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"), Vector3.zero);
            }
            else
            {
                // The number of purchases left is passed to the selector; a limit of 5 with 2
                // bought gives 3.
                var count = mData.maxBuyCount - mData.buyCount;
                //打开购买数量选择
                var selectBuyWidget = GetWidgets<YarnSelectBuyWidget>(RootView.ViewInfo.TransfDic["select"], RootView.transform);
                var users = new List<AwardData>();
                users.Add(new AwardData(Def.GoodsResType.rmb, mData.newRmb));
                selectBuyWidget.InitView(count, users, mData.buyList,(num)=> 
                {
                    if(num > 0)
                    {
                        // Checks the total cost, so 2 chests at newRmb 100 need at least 200.
                        if (mData.newRmb * num > UserInfoModel.inst.RMB)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"), Vector3.zero);
                        }
                        else
                        {
                            // buyCount rises before the server reply, so the label and the limit
                            // check in the callback already count this purchase.
                            mData.buyCount += num;
                            GameNetBase.getNet<MissYarnNet>().BuyBox(mModel.baseActData.id, num, l =>
                            {
                                ((MissYarnView)RootView).OpenAwardMessageShow(l);
                                // The currency is deducted locally after the reply and the button
                                // is re-greyed against the new balance; reaching maxBuyCount
                                // closes the widget through NotBuyBox.
                                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mData.newRmb * num);
                                mModel.SetGrey(mData.newRmb > UserInfoModel.inst.RMB, mBuyBtn);
                                if (mData.maxBuyCount <= mData.buyCount)
                                {
                                    NotBuyBox();
                                }
                                else
                                {
                                    SetSliderLabel();
                                }
                            });
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// 不再购买返回主界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickNotBuy(GameObject go)
    {
        if (mData != null)
        {
            // A count of 0 tells the server the chest is declined; the widget closes only in the
            // reply callback.
            GameNetBase.getNet<MissYarnNet>().BuyBox(mModel.baseActData.id, 0, l =>
            {
                NotBuyBox();
            });
        }
    }

    /// <summary>
    /// 不买
    /// </summary>
    private void NotBuyBox()
    {
        mModel.lastTriggerType = MYEventData.EventType.None;
        Close();
    }
    #endregion
}
