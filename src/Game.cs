/*
 * Runs a daily recharge activity panel. EveryDayRechargeView lays out one gift bag per day along a
 * progress slider and highlights the selected bag with an effect. It then passes that day's data
 * to a single DayRechargeItem, which shows the day's fixed and selectable rewards and a claim
 * button. Control enters through OnShow or the EveryDayRechargeUpdate global event and reaches
 * RechargeMessageBy, which creates the item on first use and calls InitItem. The item calls back
 * into the view through mParent, which must be set before InitItem runs. A successful claim marks
 * the day as rewarded, updates that bag and refreshes activity data.
 */
using System.Collections.Generic;
using UnityEngine;

public class DayRechargeItem : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Picks which reward roots are visible and which hard-coded layout RewardShowAndLayout
    /// applies. CheckRewardShowType sets it from the two reward lists.
    /// </summary>
    enum ReType
    {
        fix = 0, // 固定奖励
        seltct = 1, // 可选奖励
        fix_select = 2,
    }

    FUILabel mDayTitle;

    FUIButton mGetBtn;
    FUILabel mGetBtnLab;
    UISprite mGetBtnSpr;

    Transform mRmbRoot;
    FUILabel mRmbLeft;
    FUILabel mNeedRmb;
    FUILabel mRmbRight;

    GameObject mBuyed;
    Transform mTransform;

    Transform mFixRoot;
    UIGrid mFixGrid;
    UIScrollView mFixScrollView;
    FUILabel mFixTitle;

    Transform mSelectRoot;
    FUILabel mSelectTitle;
    UIGrid mSelectGrid;

    /// <summary>
    /// Holds the buy day that the view passes as InitItem's first argument, not this item's own
    /// day. It is compared with mData.day to decide whether the day is reached yet.
    /// </summary>
    private int mDay;
    /// <summary>
    /// Holds the recharge amount the view passes in from GetRmbBy for the shown day. It is compared
    /// with mData.rmb, the day's requirement.
    /// </summary>
    private int mRmb;

    private ReType mReType;
    /// <summary>
    /// Data of the day currently shown. OnClickEvent does nothing until InitItem has set it.
    /// </summary>
    EDReChargeData mData;
    int mActivityID;
    /// <summary>
    /// Must be assigned before InitItem, because InitReward and RewardDonce both dereference it.
    /// </summary>
    public EveryDayRechargeView mParent;

    /// <summary>
    /// Children are found by fixed path names, so renaming a node in the prefab breaks these
    /// lookups. The Buyed marker is looked up under the button rather than under the item root.
    /// </summary>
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
        mRmbLeft = Utils.FindObj<FUILabel>(mRmbRoot,"HintLab");
        mRmbRight = Utils.FindObj<FUILabel>(mRmbRoot,"HintLab2");
        mNeedRmb = Utils.FindObj<FUILabel>(mRmbRoot, "RmbLab");

        mFixScrollView = Utils.FindObj<UIScrollView>(mFixRoot, "ScrollView");
        mFixGrid = Utils.FindObj<UIGrid>(mFixRoot, "ScrollView/Offset");
        mFixTitle = Utils.FindObj<FUILabel>(mFixRoot, "hint");

        mSelectTitle = Utils.FindObj<FUILabel>(mSelectRoot, "hint");
        mSelectGrid = Utils.FindObj<UIGrid>(mSelectRoot, "ScrollView/Offset");
    }

    void Start()
    {
        // The button has no click handler until Start runs, which happens after Awake.
        mGetBtn.OnClickCallback = OnClickEvent;
    }

    /// <summary>
    /// The steps run in this order: labels, amount hint, provisional grey state, reward type,
    /// layout, and finally claim state. RewardDonce runs last and sets the grey state again, so its
    /// result is what the player finally sees.
    /// </summary>
    public void InitItem(int day, int rmb, int activityId, EDReChargeData dat)
    {
        mDay = day;
        mRmb = rmb;
        mData = dat;
        mActivityID = activityId;
        mGetBtnLab.setText(Lang.get("collectGetbtn"));
        mDayTitle.setText(Lang.get("everydayrecharge_title", dat.day.ToString()));
        mFixTitle.setText(Lang.get("select_act_hint2"));
        mSelectTitle.setText(Lang.get("select_act_hint4", mData.giveNum.ToString()));

        GetCurrDayHint(mRmb);

        // Greys the button when the recharge is below the day's requirement or the day lies after
        // the buy day. RewardDonce below replaces this state.
        if (mRmb < dat.rmb || dat.day > day)
            SetGrey(true);
        else
            SetGrey(false);

        // Must run before RewardShowAndLayout, which switches on mReType.
        CheckRewardShowType();
        RewardShowAndLayout();
        RewardDonce(dat.isReward);
    }

    /// <summary>
    /// Chooses one of three hint layouts. The first is a shortfall line, for example requirement
    /// 300 and recharged 120 gives "180". The second is a next-day line when nothing has been
    /// recharged. Otherwise all three labels are hidden.
    /// </summary>
    void GetCurrDayHint(int rmb)
    {
        if (rmb > 0 && mData.rmb > rmb)
        {
            mRmbLeft.text = Lang.get("everydayrecharge_need");
            mRmbRight.text = string.Format(" {0}", Main.inst.Edition == eEdition.TaiWan ? Lang.get("everydaymoneyTaiWan") : Lang.get("everydaymoney"));
            mNeedRmb.text = (mData.rmb - mRmb).ToString();
            mRmbLeft.gameObject.SetActive(true);
            mRmbRight.gameObject.SetActive(true);
            mNeedRmb.gameObject.SetActive(true);
            // Only the shortfall layout re-centres the three labels side by side, because their
            // widths change with the text.
            ByAlignCenter(mRmbRoot);
        }
        else if (mData.day >= mDay && rmb == 0)
        {
            if (Main.inst.Edition == eEdition.TaiWan)
            {
                mRmbLeft.text = Lang.get("everydayrecharge_nextday_1", mData.day.ToString(), mData.rmb.ToString());
            }
            else
            {
                mRmbLeft.text = Lang.get("everydayrecharge_nextday", mData.day.ToString(), mData.rmb.ToString());
            }

            // Pins the single left label near the centre, since ByAlignCenter is not run in this
            // layout.
            var trans = mRmbLeft.transform.localPosition;
            trans.x = -3f;
            mRmbLeft.transform.localPosition = trans;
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
    /// Changes the button only when the sprite colour differs from the target colour, so repeated
    /// calls do nothing. The label outline switches between dark grey and dark red.
    /// </summary>
    void SetGrey(bool isGrey)
    {
        if (isGrey)
        {
            if (mGetBtnSpr.color != mGetBtn.disabledColor)
            {
                mGetBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                mGetBtn.transform.Find("Label").GetComponent<FUILabel>().effectColor=new Color(0.17f,0.17f,0.17f);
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
    /// Rebuilds a reward grid from scratch. It clears the old children and creates one CommonItem
    /// per award, scaled by scaSize. An empty list leaves the grid empty.
    /// </summary>
    void InitReward(List<AwardData> giveList, UIGrid parent,float scaSize)
    {
        Utils.clearChild(parent.transform);

        for (int i = 0; i < giveList.Count; i++)
        {
            var item = mParent.GetWidgets<CommonItem>(mParent.sItemPrefab, parent.transform);
            item.transform.localScale = Vector2.one * scaSize;

            ItemUtils.LoadAwardItem(item, giveList[i], new GeneralCommonInfo
            {
                C_Size = .9f,
                C_IsClick = true,
                C_ShowTips=true,
                C_Scroll=true,
            }, (go, i2) =>
            {
                // Item loading can finish after the loop. Each completion therefore sets the NGUI
                // grid flag so the grid lays out again on its next update.
                parent.repositionNow = true;
            });
        }
        // Lays out the items that already exist right away. Late loads are handled by the flag
        // above.
        parent.Reposition();
    }

    /// <summary>
    /// A claimed day always gets a grey button with the "got" label. An unclaimed day asks the view
    /// whether it can be claimed now. The Buyed marker is hidden in both cases.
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
            var canGet = mParent.CanGetReward(mData.day);
            SetGrey(!canGet);
            mGetBtnLab.setText(Lang.get("collectGetbtn"));
        }
        mBuyed.SetActive(false);
    }

    /// <summary>
    /// Opens the shared award popup on ActivityView from its "GetAwardView" template and shows the
    /// given awards.
    /// </summary>
    void ShowGetReward(List<AwardData> l)
    {
        var a = BaseView.getView<ActivityView>();
        var view = a.GetWidgets<CommonGetAwardView>(a.ViewInfo.TransfDic["GetAwardView"], a.transform, null);
        view.ShowAwards(l);
    }

    /// <summary>
    /// If the day is not reached or the recharge is too low, mData.jump is handed to JumpFun.
    /// Otherwise the reward is claimed, either through a selection view or directly over the
    /// network.
    /// </summary>
    void OnClickEvent(GameObject go)
    {
        if (mData == null)
            return;

        if (mData.day > mDay || mData.rmb > mRmb)
        {
            ActivityModel.inst.JumpFun(mData.jump);
        }
        else
        {
            Log.l("===========================>>领取充值奖励");
            // One shared success path. It marks the data as rewarded, lets the view record the day
            // and refresh that bag's dot and sprite, then greys the button as claimed and
            // refreshes activity data.
            CallBack callBack = () =>
            {
                mData.isReward = true;
                mParent.ChangeBuySid(mData.day, true);
                mParent.CheckGiftBagState(mData.day);
                Log.l("===========================>>成功");
                RewardDonce(true);

                ActivityModel.inst.RefreshActivityDataGet(true);
            };

            // Days with choosable rewards go through the selection view, which receives callBack.
            // The method returns here even when RootView is not an ActivityView, so no request is
            // sent from this branch.
            if (mData.giveNum > 0)
            {
                if (mParent.RootView != null && mParent.RootView is ActivityView)
                {
                    (mParent.RootView as ActivityView).OpenSelectRewardView(mParent.mActivityData.id, mData.day, mData.giveNum, mData.giveRewardList,mData.selectRewardList, callBack);
                }
                return;
            }

            // Days with only fixed rewards are claimed with a null selection. The reply is turned
            // into awards for the popup after callBack has run.
            GameNetBase.getNet<ActivityNet>().GetSelectReward(mActivityID, mData.day, null, (array) =>
            {
                callBack();
                ShowGetReward(mParent.GetAwardList(array));
            });
        }
    }

    /// <summary>
    /// Places every child side by side, centred on the parent, treating each child's x as its
    /// centre. For example, widths 100, 40 and 60 give a total of 200 and x positions of -50, 20
    /// and 70. Every child needs a UIWidget, and inactive children still count toward the width.
    /// </summary>
    private void ByAlignCenter(Transform parentTran , bool mandatoryCenterDisplay = false)
    {
        int index = 0;
        float endPosX = 0;
        var showWidgets = new UIWidget[parentTran.childCount];

        for (int i = 0; i < parentTran.childCount; i++)
        {
                showWidgets[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }

        if (mandatoryCenterDisplay)
        {
            // Only when requested, the parent itself is moved to x = 0. The one call in this code
            // keeps the default of false.
            Vector3 parentViewLocalPos = parentTran.localPosition;
            if (parentViewLocalPos.x != 0)
            {
                parentViewLocalPos.x = 0;
                parentTran.localPosition = parentViewLocalPos;
            }
        }

        while (index < showWidgets.Length)
        {
                endPosX = endPosX + showWidgets[index].width;
            index++;
        }

        for (int index1 = 0; index1 < showWidgets.Length; index1++)
        {
                Vector3 pos = showWidgets[index1].transform.localPosition;

                pos.x = (-endPosX)/2f + GetBeforeWidth(showWidgets, index1);
                showWidgets[index1].transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Returns the summed widths of the widgets before index plus half the width of the widget at
    /// index. UIWidget.width is an int, so an odd width is halved with truncation: 45 becomes 22.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr,int index)
    {
        float width = 0;

        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                width += arr[i].width / 2;
                break;
            }
            else if(i < index)
                width += arr[i].width;
            else
                break;
        }

        return width;
    }

    /// <summary>
    /// Both lists filled gives fix_select, only selectable gives seltct, and only fixed gives fix.
    /// When both are empty, mReType keeps its previous value, which is fix on first use.
    /// </summary>
    void CheckRewardShowType()
    {
        if (mData.giveRewardList.Count > 0 && mData.selectRewardList.Count>0)
            mReType = ReType.fix_select;
        else if (mData.selectRewardList.Count > 0)
            mReType = ReType.seltct;
        else if (mData.giveRewardList.Count > 0)
            mReType = ReType.fix;
    }

    void RewardShowAndLayout()
    {
        // The fixed root is hidden only for seltct, and the select root only for fix. Both are
        // shown for fix_select.
        mFixRoot.gameObject.SetActive(mReType != ReType.seltct);
        mSelectRoot.gameObject.SetActive(mReType != ReType.fix);

        switch (mReType)
        {
            case ReType.fix:
                mRmbRoot.localPosition = new Vector3(0,-35, 0);
                mFixRoot.localPosition = new Vector3(-10.2f,-57.2f,0);
                mFixTitle.transform.localPosition = new Vector3(-213f, 159.6f, 0);
                mGetBtn.transform.localPosition=new Vector3(0,-120f);

                InitReward(mData.giveRewardList, mFixGrid,.85f);
                break;
            case ReType.seltct:
                mRmbRoot.localPosition = new Vector3(0,-35, 0);
                mSelectRoot.localPosition = new Vector3(-8.24f,54.39f,0);
                mSelectTitle.transform.localPosition = new Vector3(-213f, 48.7f, 0);
                mGetBtn.transform.localPosition=new Vector3(0,-120f);

                InitReward(mData.selectRewardList, mSelectGrid,.85f);
                break;
            // With both sections shown, the roots go back to zero, the titles and button move
            // lower, and items shrink to 0.75 from 0.85 so both grids fit.
            case ReType.fix_select:
                mRmbRoot.localPosition = new Vector3(0, -62.6f, 0);
                mFixRoot.localPosition = Vector3.zero;
                mSelectRoot.localPosition = Vector3.zero;
                mFixTitle.transform.localPosition = new Vector3(-213f, 133f, 0);
                mSelectTitle.transform.localPosition = new Vector3(-213f, 20, 0);
                mGetBtn.transform.localPosition = new Vector3(0, -148f);
                InitReward(mData.giveRewardList, mFixGrid,.75f);
                InitReward(mData.selectRewardList, mSelectGrid,.75f);
                break;
        }
    }
}


/// <summary>
/// Panel of the activity. It owns the gift bag row, the selection effects, the single day item and
/// the ultimate reward, and it answers the day item's callbacks.
/// </summary>
public class EveryDayRechargeView : BaseViewWidgets
{
    FUILabel sNowRmb; // 当前充值钻石
    FUILabel sOpenTime; // 活动时间
    FUILabel sGetMaxHint; // 领取再充多少钻石才可以领取大礼
    FUILabel sRoloTalk; // 黑曼巴说话
    FUITexture sShowRoleIcon; // npc头像
    FUIButton sGoRmb; // 充值按钮
    UISlider sGiveSlider; // 充值进度条
    /// <summary>
    /// Template cloned once per day by GetGiftBag.
    /// </summary>
    GameObject sBagPrefab;
    /// <summary>
    /// Public because DayRechargeItem.InitReward builds reward items from it.
    /// </summary>
    public Transform sItemPrefab;

    Transform sTransform;
    /// <summary>
    /// Sits under the slider. Its parent also hosts the gift bags and the effects, and
    /// GiftBagShowInit places it at the parent's full width.
    /// </summary>
    Transform sUltimateReward;
    
    public ActivityData mActivityData;
    SEveryDayRecharge mEveryDayRechargeData;
    GmRoleMessage mGmRoleMessage;
    DayRechargeItem mDayRechargeItem;
    UltimateReward mUltimateReward;
    /// <summary>
    /// Entry i holds the bag for day i + 1. It is created lazily by ClearOldGiftBag.
    /// </summary>
    List<GameObject> sGiftBags;
    /// <summary>
    /// One entry per child of the bag row other than LastGive, in child order. ControllerEffectShow
    /// indexes into it.
    /// </summary>
    List<GameObject> sEffects;

    /// <summary>
    /// Day currently shown in the day item. Bag clicks and UpdateNowPanel read it.
    /// </summary>
    private int mDay;

    /// <summary>
    /// RootView.ViewInfo is read here, so RootView must already be available when Init runs.
    /// </summary>
    public override void Init()
    {
        base.Init();
        sTransform = transform;

        sNowRmb = Utils.FindObj<FUILabel>(sTransform,"Now/rmb");
        sOpenTime = Utils.FindObj<FUILabel>(sTransform,"TimeLab");
        sGoRmb = Utils.FindObj<FUIButton>(sTransform,"GetRmbBtn");
        sGiveSlider = Utils.FindObj<UISlider>(sTransform,"Slider");
        sRoloTalk = Utils.FindObj<FUILabel>(sTransform,"Desc/Label");
        sGetMaxHint = Utils.FindObj<FUILabel>(sTransform, "GetMaxHint");
        sShowRoleIcon = Utils.FindObj<FUITexture>(sTransform, "Container/HeroBG");
        sBagPrefab = sTransform.Find("BagPrefab").gameObject;
        sUltimateReward = sGiveSlider.transform.Find("bg1/LastGive");
        sItemPrefab = RootView.ViewInfo.TransfDic["Item"];

        mGmRoleMessage = base.transform.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();
    }

    protected override void Start()
    {
        base.Start();
        sGoRmb.OnClickCallback = OpenRmbViewEvent;
        // Matched by the removal in OnDestroy.
        GlobalEvent.add(eEventName.EveryDayRechargeUpdate, UpdateNowPanel, false);
    }

    /// <summary>
    /// Must be called before OnShow, because InitData casts this data's obj to SEveryDayRecharge.
    /// </summary>
    public void InitActivityData(ActivityData dat)
    {
        mActivityData = dat;
    }

    /// <summary>
    /// InitData must come first. GiftBagShowInit must run before CheckGiftBagState and the effects,
    /// because both work on the bags it creates.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        InitData();
        OpenTimeShow();
        GetMaxRewardHint();
        GetNowRechargeNum();
        NpcRoleIocnShow();
        GetRechargeSlider();
        GiftBagShowInit();

        // Picks the day to show first: the first claimable day from 1 upward, else the highest
        // finished day. When nothing is claimable, it moves one day past that unless that would
        // exceed Count - 1. For example, with Count 8, no claimable day and finished day 3, it
        // shows day 4 and highlights effect 3.
        int initIndex = 0;
        bool isH = false;
        for (int i = 1; i < mEveryDayRechargeData.dayDataList.Count; i++)
        {
            if (mEveryDayRechargeData.CheckGetRewardBy(i))
            {
                initIndex = i;
                isH = true;
                break;
            }
        }

        if (initIndex < 1)
            initIndex = mEveryDayRechargeData.GetFinishMaxDay();

        if(!isH && initIndex < mEveryDayRechargeData.dayDataList.Count-1)
            initIndex ++;

        InitSurroundEffect(initIndex>0? initIndex-1 : initIndex);
        CheckGiftBagState();
        // Forces at least day 1, because RechargeMessageBy reads dayDataList[day - 1].
        RechargeMessageBy(initIndex>0? initIndex : 1);
        MaxRewardShow();
        mGmRoleMessage.GmRoleMessageShow(mActivityData);
        BaseView.getView<ActivityView>().Finish();
    }

    void InitData()
    {
        mEveryDayRechargeData = (SEveryDayRecharge)mActivityData.obj;
    }

    /// <summary>
    /// The end date is the start plus operationTime seconds. Both are shown as year, month and day.
    /// </summary>
    void OpenTimeShow()
    {
        var start = Utils.UnixTimeToDateTime(mActivityData.startTime);
        var end = start .AddSeconds (mActivityData.operationTime);
        sOpenTime.text=Lang.get("everydayrecharge_time",start.Year.ToString(),start.Month.ToString(),start.Day.ToString(),
            end.Year.ToString(),end.Month.ToString(),end.Day.ToString());
    }

    /// <summary>
    /// Falls back to the number of days, Count - 1, when no max-reward day is set.
    /// </summary>
    void GetMaxRewardHint()
    {
        if (mEveryDayRechargeData.GetMaxRewardDay > 0)
            sGetMaxHint.text = Lang.get("everydayrecharge_reward",mEveryDayRechargeData.GetMaxRewardDay.ToString());
        else
            sGetMaxHint.text = Lang.get("everydayrecharge_reward", (mEveryDayRechargeData.dayDataList.Count-1).ToString());

    }

    void GetNowRechargeNum()
    {
        sNowRmb.text = mEveryDayRechargeData.GetNowBuyNum().ToString();
    }

    void NpcRoleIocnShow()
    {
        sRoloTalk.text = mActivityData.desc;
        // The load completes later. The Unity object check skips the fix-up when the view has been
        // destroyed by then.
        sShowRoleIcon.load(mActivityData.GetRoleIcon(),()=>
        {
            if(this)
                mActivityData.MakeHroIconPerfect(sShowRoleIcon);
        }, true);
    }

    /// <summary>
    /// day is 1-based. The item receives the buy day and GetRmbBy(day) rather than the day itself,
    /// and the entry's isReward is refreshed from CheckReward just before.
    /// </summary>
    void RechargeMessageBy(int day)
    {
        mDay = day;
        if (mDayRechargeItem == null)
        {
            mDayRechargeItem = sTransform.Find("BackGround/NowGive").gameObject.AddComponent<DayRechargeItem>();
            mDayRechargeItem.mParent = this;
        }
        int dayToInit = day - 1;
        int rmbNum = mEveryDayRechargeData.GetRmbBy(day);
        int buyDay = mEveryDayRechargeData.GetBuyDay();
        mEveryDayRechargeData.dayDataList[dayToInit].isReward = mEveryDayRechargeData.CheckReward(mEveryDayRechargeData.dayDataList[dayToInit].day);
        mDayRechargeItem.InitItem(buyDay, rmbNum, mActivityData.id, mEveryDayRechargeData.dayDataList[dayToInit]);
    }

    public bool CanGetReward(int day)
    {
        return mEveryDayRechargeData.CheckGetRewardBy(day);
    }

    /// <summary>
    /// The highest finished day divided by Count, or full when it equals Count - 1. For example,
    /// with Count 8, day 3 gives 0.375 and day 7 gives 1.
    /// </summary>
    void GetRechargeSlider()
    {
        float value = mEveryDayRechargeData.GetFinishMaxDay();

        if (value == mEveryDayRechargeData.dayDataList.Count-1)
            value = 1;
        else
            value /= mEveryDayRechargeData.dayDataList.Count;

        sGiveSlider.value = value;
    }

    /// <summary>
    /// Spaces giftNum bags at 1/(giftNum+1) steps of the row width, adding half a bag width after
    /// the first. For example, with 7 bags and width 640, the positions are x = 0, 115, 195 and so
    /// on.
    /// </summary>
    void GiftBagShowInit()
    {
        ClearOldGiftBag();
        GameObject bag;
        float bagW = 70f;
        float posMaxW = sUltimateReward.parent.GetComponent<UIWidget>().width;
        int giftNum = mEveryDayRechargeData.dayDataList.Count-1;
        float posBetWeen = 1.0f / (giftNum + 1);
        Vector3 pos = new Vector3(0, 10, 0);

        for (int i = 0; i < giftNum; i++)
        {
            bag = GetGiftBag(i +1);
            pos.x = i==0?(i*posBetWeen)*posMaxW:(bagW / 2) + (i * posBetWeen) * posMaxW;
            bag.transform.localPosition = pos;
        }

        pos = sUltimateReward.transform.localPosition;
        pos.x = posMaxW;
        sUltimateReward.transform.localPosition = pos;
    }

    /// <summary>
    /// selectDay is captured per bag. A click reinitialises the item only when it targets a
    /// different day, highlighting effect selectDay - 1.
    /// </summary>
    GameObject GetGiftBag(int day)
    {
        int selectDay = day;
        GameObject bag = NGUITools.AddChild(sUltimateReward.parent.gameObject, sBagPrefab);
        bag.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            if (mDay != selectDay)
            {
                ControllerEffectShow(selectDay-1);
                RechargeMessageBy(selectDay);
            }
        };

		bag.SetActive(true);
        bag.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("ScriptLang_125",day.ToString());
        // The red dot starts hidden, and CheckGiftBagState sets it later.
        bag.transform.Find("red").gameObject.SetActive(false);
        sGiftBags.Add(bag);
        return bag;
    }

    /// <summary>
    /// The first call only creates the list. Later calls destroy every bag from the previous show
    /// before clearing it.
    /// </summary>
    void ClearOldGiftBag()
    {
        if (sGiftBags == null)
        {
            sGiftBags = new List<GameObject>();
            return;
        }
        else
        {
            for (int i = 0; i < sGiftBags.Count; i++)
            {
                Destroy(sGiftBags[i]);
            }
            sGiftBags.Clear();
        }
    }

    /// <summary>
    /// A positive day refreshes that single bag, and 0 refreshes all of them. The red dot follows
    /// CheckGetRewardBy and the sprite follows CheckReward.
    /// </summary>
    public void CheckGiftBagState(int day = 0)
    {
        bool hasReward = false;
        Transform t;
        if (day > 0)
        {// 一个一个礼包刷新
            if (day <= sGiftBags.Count)
                hasReward = mEveryDayRechargeData.CheckGetRewardBy(day);

            t = sGiftBags[day - 1].transform;
            t.Find("red").gameObject.SetActive(hasReward);
            hasReward = mEveryDayRechargeData.CheckReward(day);
            SetBoxSprite(t, hasReward);
        }
        else
        {// 一次性刷新所有
            for (int i = 0; i < sGiftBags.Count; i++)
            {
                t = sGiftBags[i].transform;
                hasReward = mEveryDayRechargeData.CheckGetRewardBy(i + 1);
                t.Find("red").gameObject.SetActive(hasReward);
                hasReward = mEveryDayRechargeData.CheckReward(i + 1);
                SetBoxSprite(t, hasReward);
            }
        }
    }

    /// <summary>
    /// Does nothing when the bag has no UISprite. MakePixelPerfect resizes the bag to the newly
    /// chosen sprite.
    /// </summary>
    void SetBoxSprite(Transform t,bool hasget)
    {
        UISprite s = t.GetComponent<UISprite>();

        if (s == null)
            return;

        if (hasget)
            s.spriteName = "bag_red_get";
        else
            s.spriteName = "bag_red";
        s.MakePixelPerfect();
    }

    /// <summary>
    /// Reloads and redraws only when the first argument is an ActivityData, keeping the current
    /// day. The delayed refresh is scheduled in every case.
    /// </summary>
    void UpdateNowPanel(params object[] msg)
    {
        if (msg != null && msg.Length > 0 && msg[0] is ActivityData)
        {
            InitActivityData(msg[0] as ActivityData);
            InitData();
            GetNowRechargeNum();
            GetRechargeSlider();
            CheckGiftBagState();
            RechargeMessageBy(mDay);
        }

        DelayRun(0.2f, () => ActivityModel.inst.RefreshActivityDataGet(true));
    }

    /// <summary>
    /// The component is added and initialised once. Later shows only pass new data and the click
    /// handler.
    /// </summary>
    void MaxRewardShow()
    {
        if (mUltimateReward == null)
        {
            mUltimateReward = sUltimateReward.gameObject.AddComponent<UltimateReward>();
            mUltimateReward.Init();
        }
        mUltimateReward.InitMessage(mEveryDayRechargeData,this,GetMaxRewardEvent);
    }

    /// <summary>
    /// Sets BUYDAY to the current day and adds the day to the rewarded list.
    /// </summary>
    public void ChangeBuySid(int day,bool changeBuyRmmDay=false)
    {
        mEveryDayRechargeData.BUYDAY = mEveryDayRechargeData.GetNowDay();
        mEveryDayRechargeData.AddRewardSidList(day);
    }

    void ShowGetReward(List<AwardData> l)
    {
        var a = BaseView.getView<ActivityView>();
        var view = a.GetWidgets<CommonGetAwardView>(a.ViewInfo.TransfDic["GetAwardView"], a.transform, null);
        view.ShowAwards(l);
    }

    void OpenRmbViewEvent(GameObject go)
    {
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    /// <summary>
    /// The ultimate reward is addressed with the day argument 100. A tip is shown if it is already
    /// claimed, otherwise a request is sent. The Unity object checks skip view updates when the
    /// view was destroyed before the reply, but the activity refresh still runs.
    /// </summary>
    void GetMaxRewardEvent(GameObject go)
    {
        if (mEveryDayRechargeData.CheckReward(100))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("everydayrecharge_hint"), Vector3.zero);
        }
        else
        {
            GameNetBase.getNet<ActivityNet>().GetSelectReward(mActivityData.id, 100, null, (array) =>
            {
                if (this)
                {
                    ChangeBuySid(100);
                    Log.l("===========================>>成功");
                }
                ActivityModel.inst.RefreshActivityDataGet(true);
                if (this)
                {
                    ShowGetReward(GetAwardList(array));
                }
            });
        }
    }

    /// <summary>
    /// Each element of the reply is read as one ErlArray describing a single award.
    /// </summary>
    public List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> l2 = new List<AwardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            l2.Add(new AwardData(arr.Value[i] as ErlArray));
        }
        return l2;
    }

    #region 最大礼包选中效果(特效)
    /// <summary>
    /// Loads one effect asynchronously and returns at once. The callback exits if the view is gone
    /// by then. It uses the loaded object as a hidden template and creates one copy for each
    /// bag-row child except LastGive, each ShaderQueue targeting that child's widget.
    /// </summary>
    void InitSurroundEffect(int initIndex=0)
    {
        if (sEffects == null)
            sEffects = new List<GameObject>();
        else
            sEffects.Clear();

        Loader.getUIEffect("SurroundEffect_fang/SurroundEffect_yuan", transform, (go) =>
        {
            if (this == null)
                return;

            if (go.transform.GetChild(0).GetComponent<UIPanelRendererClip>()!=null)
            {
                Destroy(go.transform.GetChild(0).GetComponent<UIPanelRendererClip>());
            }

            var dss = go.gameObject.AddComponent<ShaderQueue>();
            dss.Target = go.transform.parent.GetComponent<UIWidget>();
            dss.Offset = -1;
            dss.IsAll = true;
            go.transform.localScale = new Vector3(.8f, .8f, .8f);
            go.gameObject.SetActive(false);

            var parT = sUltimateReward.parent;
            GameObject newTran;
            for (int i = 0; i < parT.childCount; i++)
            {
                if (parT.GetChild(i).name.Equals("LastGive"))
                    continue;

                newTran = Utils.addChild(go.gameObject, parT.GetChild(i));
                sEffects.Add(newTran);
                newTran.transform.GetComponent<ShaderQueue>().Target = parT.GetChild(i).GetComponent<UIWidget>();
            }
            ControllerEffectShow(initIndex);
        });
    }

    /// <summary>
    /// Activates only the effect at index. An index out of range hides them all.
    /// </summary>
    void ControllerEffectShow(int index)
    {
        for (int i = 0; i < sEffects.Count; i++)
        {
            sEffects[i].SetActive(i==index);
        }
    }
    #endregion

    protected override void OnDestroy()
	{
		base.OnDestroy();
        GlobalEvent.remove(eEventName.EveryDayRechargeUpdate, UpdateNowPanel);
    }
}
