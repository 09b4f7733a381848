/*
 * Drives one day's row in the everyday-recharge widget. Awake caches the child nodes by path and
 * Start wires the claim button, so mParent must be assigned before InitItem runs, because InitItem
 * builds reward icons through mParent. InitItem takes the row's day, the recharged amount and the
 * row data, and it fills the hint text, the grey state and the reward layout. The layout is chosen
 * from which reward lists are non-empty. Claiming either opens the parent view's selection dialog,
 * when the row has rewards to choose from, or requests the reward directly. Both paths end in the
 * same callback, which marks the row as claimed and refreshes the parent and the model.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class RegressionDayRechargeItem : MonoBehaviour
{
    /// <summary>
    /// Reward layout: fix shows only the fixed rewards, seltct shows only the selectable rewards,
    /// and fix_select shows both stacked.
    /// </summary>
    private enum ReType
    {
        fix,
        seltct,
        fix_select
    }
    #region 预制体
    private FUILabel mDayTitle;
    private FUIButton mGetBtn;
    private FUILabel mGetBtnLab;
    private UISprite mGetBtnSpr;
    private Transform mRmbRoot;
    private FUILabel mRmbLeft;
    private FUILabel mNeedRmb;
    private FUILabel mRmbRight;

    private GameObject mBuyed;

    private Transform mTransform;

    private Transform mFixRoot;
    private UIGrid mFixGrid;
    private UIScrollView mFixScrollView;
    private FUILabel mFixTitle;

    private Transform mSelectRoot;

    private FUILabel mSelectTitle;

    private UIGrid mSelectGrid;
    #endregion
    #region 数据
    /// <summary>
    /// Copied from InitItem's arguments. mRmb is used by the "need more" hint.
    /// </summary>
    private int mDay;
    private int mRmb;

    private ReType mReType;

    /// <summary>
    /// Activity key that is sent with a direct claim request.
    /// </summary>
    private string mActType;
    private RegressionEDReChargeItemData mData;
    #endregion
    /// <summary>
    /// Owning widget, assigned from outside. It supplies the item prefab, the claim rules and the
    /// award parsing.
    /// </summary>
    public RegressionEveryChargeWidget mParent;

    #region play cycle
    void Awake()
    {
        mTransform = transform;

        mFixRoot = mTransform.Find("FixRoot");
        mSelectRoot = mTransform.Find("SelectRoot");

        mGetBtn = Utils.FindObj<FUIButton>(mTransform, "GiveBtn");
        mGetBtnSpr = mGetBtn.GetComponent<UISprite>();
        mGetBtnLab = Utils.FindObj<FUILabel>(mTransform, "GiveBtn/Label");
        mBuyed = mGetBtn.transform.Find("Buyed").gameObject;
        mDayTitle = Utils.FindObj<FUILabel>(mTransform, "DayTilteLab");

        mRmbRoot = mTransform.Find("NeedRmb");
        mRmbLeft = Utils.FindObj<FUILabel>(mRmbRoot, "HintLab");
        mRmbRight = Utils.FindObj<FUILabel>(mRmbRoot, "HintLab2");
        mNeedRmb = Utils.FindObj<FUILabel>(mRmbRoot, "RmbLab");

        mFixScrollView = Utils.FindObj<UIScrollView>(mFixRoot, "ScrollView");
        mFixGrid = Utils.FindObj<UIGrid>(mFixRoot, "ScrollView/Offset");
        mFixTitle = Utils.FindObj<FUILabel>(mFixRoot, "hint");

        mSelectTitle = Utils.FindObj<FUILabel>(mSelectRoot, "hint");
        mSelectGrid = Utils.FindObj<UIGrid>(mSelectRoot, "ScrollView/Offset");
    }

   void Start()
   {
       mGetBtn.OnClickCallback = OnClickEvent;
   }
    #endregion

    #region date flesh
    /// <summary>
    /// The row is greyed when the recharged amount is below the row's requirement or the row's day
    /// lies after day. RewardDonce runs last and sets the final button state from the claimed flag
    /// and mParent.CanGetReward.
    /// </summary>
    public void InitItem(int day, int rmb, string actType, RegressionEDReChargeItemData dat)
    {
        mDay = day;
        mRmb = rmb;
        mData = dat;
        mActType = actType;
        mGetBtnLab.setText(Lang.get("collectGetbtn"));
        mDayTitle.setText(Lang.get("everydayrecharge_title",dat.day.ToString()));

        mFixTitle.setText(Lang.get("select_act_hint2"));
        mSelectTitle.setText(Lang.get("select_act_hint4", mData.giveNum.ToString()));
        GetCurrDayHint(rmb);
        if (rmb < dat.rmb || dat.day > day)
        {
            SetGrey(true);
        }
        else
        {
            SetGrey(false);
        }
        CheckRewardShowType();
        RewardShowAndLayout();
        RewardDonce(dat.isReward);
    }

    /// <summary>
    /// Picks one of three hints. Case 1 covers a partial recharge. For example, a requirement of 68
    /// with 30 recharged shows "need 38", and the label group is then centred. Case 2 covers
    /// nothing recharged on a current or future row: it shows the next-day text alone at a fixed x
    /// of -3. In every other case the hint labels are hidden.
    /// </summary>
    private void GetCurrDayHint(int rmb)
    {
        if (rmb > 0 && mData.rmb > rmb)
        {
            mRmbLeft.text = Lang.get("everydayrecharge_need");
            mRmbRight.text = string.Format(" {0}",Lang.get("everydaymoney"));
            mNeedRmb.text = (mData.rmb - mRmb).ToString();
            mRmbLeft.gameObject.SetActive(true);
            mRmbRight.gameObject.SetActive(true);
            mNeedRmb.gameObject.SetActive(true);
            ByAlignCenter(mRmbRoot);
        }
        else if (mData.day >= mDay && rmb == 0)
        {
            mRmbLeft.text = Lang.get("everydayrecharge_nextday", mData.day.ToString(), mData.rmb.ToString());
            Vector3 tV = mRmbLeft.transform.localPosition;
            tV.x = -3;
            mRmbLeft.transform.localPosition = tV;
            mRmbLeft.gameObject.SetActive(true);
            mRmbRight.gameObject.SetActive(false);
            mNeedRmb.gameObject.SetActive(false);
        }
        else
        {
            mRmbLeft.gameObject.SetActive(false);
            mRmbRight.gameObject.SetActive(false);
            mNeedRmb.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 设置置灰
    /// </summary>
    void SetGrey(bool isGrey)
    {    
        // The sprite colour tells whether the button is already in the requested state, so the
        // state change and the label outline colour are applied only when the state actually
        // changes.
        if (isGrey)
        {
            if (mGetBtnSpr.color != mGetBtn.disabledColor)
            {
                mGetBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                mGetBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
            }
        }
        else
        {
            if (mGetBtnSpr.color != Color.white)
            {
                mGetBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                mGetBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor = new Color(0.36f, 0.04f, 0.05f);
            }
        }
    }

    /// <summary>
    /// Clears the grid, then spawns one CommonItem from the parent's prefab for each award, at the
    /// given scale. Each item's load callback sets repositionNow so that the grid lays out again
    /// after that item finishes loading, in addition to the immediate Reposition at the end.
    /// </summary>
    void InitReward(List<AwardData> giveList, UIGrid parent, float scaSize)
    {
        parent.transform.clearChild();
        for (int i = 0; i < giveList.Count; i++)
        {
            AwardData data = giveList[i];

            CommonItem item = mParent.GetWidgets<CommonItem>(mParent.sItemPrefab, parent.transform);
            item.transform.localScale = Vector2.one * scaSize;
            ItemUtils.LoadAwardItem(item, data, new GeneralCommonInfo()
            {
                C_Size = 0.9f,
                C_IsClick = true,
                C_ShowTips = true,
                C_Scroll = true,
            }, (go, info) =>
            {
                parent.repositionNow = true;
            });
        }
        parent.Reposition();
    }

    /// <summary>
    /// isDonce means the reward is already claimed. In that case the button stays grey with the
    /// claimed text. Otherwise the grey state follows mParent.CanGetReward for this row's day. The
    /// Buyed marker is hidden in both cases.
    /// </summary>
    void RewardDonce(bool isDonce)
    {
        if (isDonce)
        {
            SetGrey(true);
            mGetBtnLab.setText(Lang.get("Army_getted"));
        }
        else
        {
            bool bo = mParent.CanGetReward(mData.day);
            SetGrey(!bo);
            mGetBtnLab.setText(Lang.get("collectGetbtn"));
        }
        mBuyed.SetActive(false);
    }

    private void ShowGetReward(List<AwardData> l)
    {
        // Uses the GetAwardView template registered on the open RegressionView and shows it under
        // that view.
        RegressionView view = BaseView.getView<RegressionView>();
        CommonGetAwardView getAward = view.GetWidgets<CommonGetAwardView>(view.ViewInfo.TransfDic["GetAwardView"], view.transform);
        getAward.ShowAwards(l);
    }
    #endregion
    #region click event

    private void OnClickEvent(GameObject go)
    {
        // Clicks that arrive before InitItem has supplied data do nothing.
        if( mData == null ) return;
        Log.l("===========================>>领取充值奖励");
        // Shared success path. It marks the row claimed, tells the parent that this day is bought,
        // rechecks the gift bag, greys the button and refreshes the model's claimable state.
        CallBack getEvent = () =>
        {
            mData.isReward = true;
            mParent.ChangeBuySid(mData.day, true);
            mParent.CheckGiftBagState(mData.day);
            Log.l("===========================>>成功");
            RewardDonce(true);
            RegressionModel.inst.RefreshRegressionDataGet(true);
        };
        // When rewards must be picked, the selection dialog receives both lists and the pick count
        // and calls getEvent itself. Nothing happens if the parent's root view is not a
        // RegressionView.
        if (mData.giveNum > 0)
        {
            if (mParent.RootView != null && mParent.RootView is RegressionView)
            {
                (mParent.RootView as RegressionView).OpenSelectRewardView
                    (mParent.regression.TypeKey, mData.day, mData.giveNum, mData.giveRewardList, mData.selectRewardList, getEvent);
            }
        }
        else
            GameNetBase.getNet<RegressionNet>().RegressionActGetNoNumber(mActType,mData.day.ToString(),null, (ErlArray array) =>
            {
                // A direct claim marks the row done before showing the awards that the parent
                // parsed from the reply.
                getEvent();
                ShowGetReward(mParent.GetAwardList(array));
            });
    }
    #endregion
    /// <summary>
    /// 根据子对象自适应居中
    /// </summary>
    /// <param name="parentTran"> 父对象 </param>
    /// <param name="mandatoryCenterDisplay"> 强制父对象显示下方居中对其 </param>
    private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        // Centres the children horizontally, placing each child at -total/2 plus the widths before
        // it plus half its own width. For example, widths 40, 20 and 60 (total 120) land at -40,
        // -10 and 30. Every child needs a UIWidget.
        int widgetsLength = 0;
        float widgetsWidth = 0f;
        UIWidget[] widgets = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            widgets[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }
        // When set, the parent's own x is reset to 0 before the children are placed.
        if (mandatoryCenterDisplay)
        {
            Vector3 vector3 = parentTran.localPosition;
            if (vector3.x != 0)
            {
                vector3.x = 0;
                parentTran.localPosition = vector3;
            }
        }
        while (widgetsLength < widgets.Length)
        {
            widgetsWidth += widgets[widgetsLength].width;
            widgetsLength += 1;
        }
        for (int i = 0; i < widgets.Length; i++)
        {
            Vector3 vector3 = widgets[i].transform.localPosition;
            vector3.x = -widgetsWidth / 2f + GetBeforeWidth(widgets, i);
            widgets[i].transform.localPosition = vector3;
        }
    }
    /// <summary>
    /// Sums the full widths of the entries before index and adds half of the width at index. This
    /// gives the distance from the left edge to that widget's centre.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float leng = 0f;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                leng += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                leng += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return leng;
    }

    /// <summary>
    /// Both lists non-empty gives fix_select, and otherwise whichever single list has entries
    /// decides. If both lists are empty, mReType keeps its previous value, which is fix on a fresh
    /// component.
    /// </summary>
    private void CheckRewardShowType()
    {
        if (mData.giveRewardList.Count > 0 && mData.selectRewardList.Count > 0) mReType = ReType.fix_select;
        else if (mData.selectRewardList.Count > 0) mReType = ReType.seltct;
        else if (mData.giveRewardList.Count > 0) mReType = ReType.fix;
    }
    /// <summary>
    /// The fix root is shown unless only selectable rewards exist, and the select root is shown
    /// unless only fixed rewards exist. Each layout places the hint, the roots, the titles and the
    /// button at fixed offsets. With both lists present, the icons shrink to 0.75 and the button
    /// moves lower to make room for two grids.
    /// </summary>
    private void RewardShowAndLayout()
    {
        mFixRoot.gameObject.SetActive(mReType != ReType.seltct);
        mSelectRoot.gameObject.SetActive(mReType != ReType.fix);
        switch (mReType)
        {
            case ReType.fix:
                {
                    mRmbRoot.localPosition = new Vector3(0, -35f, 0);
                    mFixRoot.localPosition = new Vector3(-10.2f, -57.2f, 0);
                    mFixTitle.transform.localPosition = new Vector3(-213, 159.6f,0);
                    mGetBtn.transform.localPosition = new Vector3(0, -120, 0);
                    InitReward(mData.giveRewardList, mFixGrid, 0.85f);
                }
                break;
            case ReType.seltct:
                mRmbRoot.localPosition = new Vector3(0, -35f, 0);
                mSelectRoot.localPosition = new Vector3(-8.24f, 54.39f, 0);
                mSelectTitle.transform.localPosition = new Vector3(-213, 48.7f, 0);
                mGetBtn.transform.localPosition = new Vector3(0, -120, 0);
                InitReward(mData.selectRewardList, mSelectGrid, 0.85f);
                break;
            case ReType.fix_select:
                mRmbRoot.localPosition = new Vector3(0, -62.6f, 0);
                mFixRoot.localPosition = Vector3.zero;
                mSelectRoot.localPosition = Vector3.zero;
                mFixTitle.transform.localPosition = new Vector3(-213, 133f, 0);
                mSelectTitle.transform.localPosition = new Vector3(-213, 20, 0);
                mGetBtn.transform.localPosition = new Vector3(0, -148, 0);
                InitReward(mData.giveRewardList, mFixGrid, 0.75f);
                InitReward(mData.selectRewardList, mSelectGrid, 0.75f);
                break;
        }
    }
}
