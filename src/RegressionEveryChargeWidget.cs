/*
 * Shows a returning-player daily recharge activity: the total recharged, a progress slider, one
 * gift bag per day, a panel for the selected day and a final reward. Init finds the UI parts and
 * schedules a refresh at each local midnight. InitActivityData must supply the activity data
 * before OnShow, which casts it to RegressionEveryData and builds the bags, surround effects and
 * day panel. Recharge-update and activity-refresh events later reload the data and redraw the
 * panel for the stored day. Update checks once a second whether the activity has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RegressionEveryChargeWidget : BaseViewWidgets 
{
    private FUILabel sNowRmb;
    private FUILabel sOpenTime;
    private FUILabel sGetMaxHint;
    private FUILabel sRoloTalk;
    private FUITexture sShowRoleIcon;
    private FUIButton sGoRmb;
    private UISlider sGiveSlider;
    private GameObject sBagPrefab;
    /// <summary>
    /// Item template taken from the root view's transform dictionary under "Item".
    /// </summary>
    public Transform sItemPrefab;
    private Transform sTransform;
    private Transform sUltimateReward;
    public RegressionData regression;
    /// <summary>
    /// Cast from regression.Obj by InitData; every display method reads from it, so InitData must
    /// run before them.
    /// </summary>
    private RegressionEveryData mEveryDayRechargeData;
    private RegressionDayRechargeItem mDayRechargeItem;
    private RegressionUltimateReward mUltimateReward;
    /// <summary>
    /// Gift bag objects in day order: the bag for day d is at index d - 1.
    /// </summary>
    private List<GameObject> sGiftBags;
    /// <summary>
    /// Effect clones, one per slider child other than LastGive, in the parent's child order;
    /// ControllerEffectShow turns on one of them by position.
    /// </summary>
    private List<GameObject> sEffects;
    /// <summary>
    /// Day currently shown in the day panel; it starts at 0 and is set by RechargeMessageBy.
    /// </summary>
    private int mDay = 0;
    public override void Init()
    {
        base.Init();
        sTransform = transform;
        sNowRmb = Utils.FindObj<FUILabel>(sTransform, "Now/rmb");
        sOpenTime = Utils.FindObj<FUILabel>(sTransform, "TimeLab");
        sGoRmb = Utils.FindObj<FUIButton>(sTransform, "GetRmbBtn");
        sGiveSlider = Utils.FindObj<UISlider>(sTransform, "Slider");
        sRoloTalk = Utils.FindObj<FUILabel>(sTransform, "Desc/Label");
        sGetMaxHint = Utils.FindObj<FUILabel>(sTransform, "GetMaxHint");
        sShowRoleIcon = Utils.FindObj<FUITexture>(sTransform, "Container/HeroBG");
        sBagPrefab = sTransform.Find("BagPrefab").gameObject;
        sUltimateReward = sGiveSlider.transform.Find("bg1/LastGive");
        sItemPrefab = RootView.ViewInfo.TransfDic["Item"];
        // Starts the self-repeating midnight timer.
        ZeroClockRefresh();
    }

    protected override void Start()
    {
        base.Start();
		// Also subscribes to the two activity events; each handler rebuilds from fresh data.
		sGoRmb.OnClickCallback = OpenRmbViewEvent;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionRechargeUpdate, UpdateNowPanel);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionActRefresh, FiveClockRefresh);
    }
    /// <summary>
    /// Seconds gathered since the last end-time check in Update.
    /// </summary>
    private float timer = 0;
    void FiveClockRefresh(object[] args)
    {
        // Reloads this activity's entry from the model by its TypeKey, so the data is replaced,
        // not merely reread.
        regression = RegressionModel.inst.RegressionDatas[regression.TypeKey];
        // Unity's overloaded null test, which is true once the component is destroyed, so the UI
        // is not touched after teardown.
        if (this != null)
        {
            InitData();
            GetNowRechargeNum();
            GetRechargeSlider();
            CheckGiftBagState();
            RechargeMessageBy(mDay);
        }

    }

    void ZeroClockRefresh()
    {
        DateTime t = STime.getNowDateTime();
        DateTime day = new DateTime(t.Year, t.Month, t.Day).AddDays(1);
        // Delay until the next local midnight, e.g. at 22:30:00 it is 5400 seconds.
        float sec = (float)(day - t).TotalSeconds;
        DelayRun(sec, delegate ()
        {
            if (this != null)
            {
                GetNowRechargeNum();
                // Each callback schedules the next one, which keeps a refresh every midnight while
                // the widget lives.
                ZeroClockRefresh();
            }
        });

    }

    public void InitActivityData(RegressionData dat)
    {
        // Only stores the data; InitData does the cast later.
        regression = dat;

    }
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

        int initIndex = 0;
        bool hasGetAll = false;
        // Searches days 1 to Count - 1 for the first one whose reward CheckGetRewardBy reports, so
        // the view opens on it.
        for (int i = 1; i < mEveryDayRechargeData.dayDataList.Count; i++)
        {
            if (mEveryDayRechargeData.CheckGetRewardBy(i))
            {
                initIndex = i;
                hasGetAll = true;
                break;
            }
        }

        if (initIndex < 1)
            initIndex = mEveryDayRechargeData.GetFinishMaxDay();

        if (!hasGetAll && initIndex < mEveryDayRechargeData.dayDataList.Count - 1)
            initIndex++;

        // Effects are indexed from 0, so day 4 lights effect 3; an index of 0 stays 0.
        InitSurroundEffect(initIndex > 0 ? initIndex - 1 : initIndex);

        CheckGiftBagState();

        // At least day 1 is shown, because RechargeMessageBy reads dayDataList[day - 1].
        RechargeMessageBy(initIndex > 0 ? initIndex : 1);

        MaxRewardShow();
    }

    private void InitData()
    {
        mEveryDayRechargeData = (RegressionEveryData)regression.Obj;

    }
    protected override void Update()
    {
        base.Update();
        timer += Time.deltaTime;
        // The end check runs about once a second, not every frame, and the event is dispatched on
        // every check after the end.
        if (timer >= 1)
        {
            timer = 0f;
            if (STime.getNowUnixTime() >= regression.StartTime+regression.DurationTime)
            {
                GlobalEvent.dispatch(eEventName.RegressionTimeOverRefresh);
            }
        }
    }

    private void OpenTimeShow()
    {
        DateTime start = Utils.UnixTimeToDateTime(regression.StartTime);
        // The end date is the start plus DurationTime seconds; both dates go to the localized text
        // as year, month, day.
        DateTime end = start.AddSeconds(regression.DurationTime);
        sOpenTime.text = Lang.get("everydayrecharge_time", start.Year, start.Month, start.Day, end.Year, end.Month, end.Day);
    }

    private void GetMaxRewardHint()
    {
        // A non-positive GetMaxRewardDay falls back to Count - 1 days in the hint.
        if (mEveryDayRechargeData.GetMaxRewardDay <= 0)
            sGetMaxHint.text = Lang.get("everydayrecharge_reward", mEveryDayRechargeData.dayDataList.Count - 1);
        else
            sGetMaxHint.text = Lang.get("everydayrecharge_reward", mEveryDayRechargeData.GetMaxRewardDay);

    }

    //获取总共充值
    private void GetNowRechargeNum()
    {
        // The number comes straight from GetNowBuyNum as text.
        sNowRmb.text = mEveryDayRechargeData.GetNowBuyNum().ToString();
    }

     //获得头像图片
    private void NpcRoleIocnShow()
    {
        sRoloTalk.text = regression.Desc;
        sShowRoleIcon.load(regression.RolePath, delegate () {
            // The load callback can fire after the widget is gone, so the texture is checked
            // before it is resized and positioned.
            if (sShowRoleIcon)
            {
                sShowRoleIcon.MakePixelPerfect();
                RoleConfig r = GameConfig.get<RoleConfig>(regression.HeroSid);
                r.OnMakeTransformPerfect(sShowRoleIcon);
            }

        },true);
    }

    //每天礼包展示控制
    private void RechargeMessageBy(int day)
    {
        mDay = day;
        // The day panel component is added once, on first use, and reused after that.
        if (mDayRechargeItem == null)
        {
            mDayRechargeItem = sTransform.Find("BackGround/NowGive").gameObject.AddComponent<RegressionDayRechargeItem>();
            mDayRechargeItem.mParent = this;
        }
        // Precondition: day runs from 1 to dayDataList.Count, because it indexes the list at day -
        // 1.
        int index = day - 1;
        int money = mEveryDayRechargeData.GetRmbBy(day);
        int buyDay = mEveryDayRechargeData.GetBuyDay();
        // Refreshes the entry's isReward flag from CheckReward before the panel reads it.
        mEveryDayRechargeData.dayDataList[index].isReward = mEveryDayRechargeData.CheckReward(mEveryDayRechargeData.dayDataList[index].day);
        mDayRechargeItem.InitItem(buyDay,money,regression.TypeKey,mEveryDayRechargeData.dayDataList[index]);
    }

    public bool CanGetReward(int day)
    {
        return mEveryDayRechargeData.CheckGetRewardBy(day);
    }
    //滑动条
    private void GetRechargeSlider()
    {
        // A finished maximum of Count - 1 fills the slider; other values are divided by Count,
        // e.g. 3 of Count 8 gives 0.375.
        float value = mEveryDayRechargeData.GetFinishMaxDay();
        if (value == mEveryDayRechargeData.dayDataList.Count - 1)
            value = 1;
        else
            value = value / (mEveryDayRechargeData.dayDataList.Count);
        sGiveSlider.value = value;
    }

    private void GiftBagShowInit()
    {
        // Bags from an earlier show are destroyed first so that they don't pile up.
        ClearOldGiftBag();
        GameObject temBag;
        float width = 70;
        float temWidth = sUltimateReward.parent.GetComponent<UIWidget>().width;
        // One bag per day, days 1 to Count - 1; the final reward sits at the end of the bar.
        int times = mEveryDayRechargeData.dayDataList.Count - 1;
        float averageNum =(float)1/(times+1);
        Vector3 temVec =new Vector3(0,10,0);
        for (int i = 0; i < times; i++)
        {
            temBag = GetGiftBag(i + 1);
            // The first bag is at x 0; later ones are at 35 + i * width / Count, e.g. width 560
            // and Count 8 give 105 for i = 1 and 175 for i = 2.
            temVec.x = i == 0 ? i * averageNum * temWidth : width/2+i * averageNum * temWidth;
            temBag.transform.localPosition = temVec;
        }
        temVec = sUltimateReward.transform.localPosition;
        // The final reward is moved to the right edge of the bar's widget.
        temVec.x = temWidth;
        sUltimateReward.transform.localPosition = temVec;
    }

    private GameObject GetGiftBag(int day)
    {
        // Local copy of the day that the click handler captures for this bag.
        int now = day;
        GameObject go = NGUITools.AddChild(sUltimateReward.parent.gameObject, sBagPrefab);
        go.GetComponent<FUIButton>().OnClickCallback = (GameObject g) => {
            // Clicking the day already shown does nothing; otherwise it moves the effect to this
            // bag and shows its day.
            if (mDay != now)
            {
                ControllerEffectShow(now - 1);
                RechargeMessageBy(now);
            }
        };
        go.SetActive(true);
        go.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("ScriptLang_125", day.ToString());
        // The red dot starts hidden; CheckGiftBagState sets it.
        go.transform.Find("red").gameObject.SetActive(false);
        sGiftBags.Add(go);
        return go;
    }

    private void ClearOldGiftBag()
    {
        if (sGiftBags == null)
        {
            sGiftBags = new List<GameObject>();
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

    public void CheckGiftBagState(int day = 0)
    {
        bool hasGet = false;
        Transform temTransform; ;
        // A positive day refreshes just that bag; a day beyond the bag count returns without
        // changes, and 0 refreshes all bags.
        if (day > 0)
        {
            if (day > sGiftBags.Count)
                return;
            hasGet = mEveryDayRechargeData.CheckGetRewardBy(day);
            temTransform = sGiftBags[day - 1].transform;
            // The red dot follows CheckGetRewardBy and the sprite follows CheckReward.
            temTransform.Find("red").gameObject.SetActive(hasGet);
            hasGet = mEveryDayRechargeData.CheckReward(day);
            SetBoxSprite(temTransform, hasGet);
        }
        else
        {
            for (int i = 0; i < sGiftBags.Count; i++)
            {
                temTransform = sGiftBags[i].transform;
                hasGet = mEveryDayRechargeData.CheckGetRewardBy(i + 1);
                temTransform.Find("red").gameObject.SetActive(hasGet);
                hasGet = mEveryDayRechargeData.CheckReward(i + 1);
                SetBoxSprite(temTransform, hasGet);
            }
        }

    }

    private void SetBoxSprite(Transform t, bool hasget)
    {
        UISprite sp = t.GetComponent<UISprite>();
        FUIButton button = sp.GetComponent<FUIButton>();
        if (sp == null) return;
        if (hasget)
        {
            sp.spriteName = "bag_red_get";
            button.normalSprite = "bag_red_get";
        }
        else
        {
            sp.spriteName = "bag_red";
            button.normalSprite = "bag_red";
        }
        // Resizes the widget to the new sprite's size.
        sp.MakePixelPerfect();
    }

    private void UpdateNowPanel(params object[] msg)
    {
        if (this != null)
        {
            // The view is rebuilt only when the first argument is RegressionData; the model
            // refresh below is requested in either case.
            if (msg != null && msg.Length > 0 && msg[0] is RegressionData)
            {
                InitActivityData(msg[0] as RegressionData);
                InitData();
                GetNowRechargeNum();
                GetRechargeSlider();
                CheckGiftBagState();
                RechargeMessageBy(mDay);
            }
            DelayRun(0.2f, () => RegressionModel.inst.RefreshRegressionDataGet(true));
        }
    }

    private void MaxRewardShow()
    {
        if (mUltimateReward == null)
        {
            // The final reward component is added and initialised once; later calls only pass it
            // fresh data and the click handler.
            mUltimateReward = sUltimateReward.gameObject.AddComponent<RegressionUltimateReward>();
            mUltimateReward.Init();
        }
        mUltimateReward.InitMessage(mEveryDayRechargeData, this, GetMaxRewardEvent);
    }

    //通过天数更改领取情况列表
    public void ChangeBuySid(int day, bool changeBuyRmmDay = false)
    {
        // Only the day is used; the flag is not read.
        mEveryDayRechargeData.AddRewardSidList(day);
    }

    void ShowGetReward(List<AwardData> l)
    {
        RegressionView view = BaseView.getView<RegressionView>();
        // Finds or creates the award popup under the RegressionView root.
        CommonGetAwardView t = view.GetWidgets<CommonGetAwardView>(view.ViewInfo.TransfDic["GetAwardView"], view.transform);
        t.ShowAwards(l);
    }

    private void OpenRmbViewEvent(GameObject go)
    {
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }
    //领取最大奖励
    private void GetMaxRewardEvent(GameObject go)
    {
        // The value 100 is used for this check, for the request and for ChangeBuySid; the first
        // two branches only show a tip.
        if (mEveryDayRechargeData.CheckReward(100))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("everydayrecharge_hint"), Vector3.zero);
            return;
        }
        else if (!mEveryDayRechargeData.CheckGetMaxReward())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Regression_conditionNotenough"));
            return;
        }
        else
        {
            GameNetBase.getNet<RegressionNet>().RegressionActGetNoNumber(regression.TypeKey, 100.ToString(), null, (ErlArray array) => {
                // The reply can arrive after the widget is destroyed: local state and the popup
                // are updated only if it still exists, while the model refresh runs either way.
                if (this)
                {
                    ChangeBuySid(100);
                }
                RegressionModel.inst.RefreshRegressionDataGet(true);
                if (this)
                {
                    ShowGetReward(GetAwardList(array));
                }
            });
        }

    }

    public List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> l = new List<AwardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {

            // Each element of the reply is cast to ErlArray and turned into one AwardData.
            l.Add(new AwardData(arr.Value[i] as ErlArray));
        }
        return l;
    }

    private void InitSurroundEffect(int initIndex = 0)
    {
        if (sEffects == null)
            sEffects = new List<GameObject>();
        else
            sEffects.Clear();
        Loader.getUIEffect("SurroundEffect1/SurroundEffect_yuan", transform, delegate (DynamicGameObject go) {
            // The effect loads asynchronously, so nothing is done if the widget has been
            // destroyed.
            if (this == null) return;
            UIPanelRendererClip clip = go.GetComponentInChildren<UIPanelRendererClip>();
            if (clip) Destroy(clip);
            // The render queue is tied to the parent widget with an offset of -1.
            ShaderQueue s = go.gameObject.AddComponent<ShaderQueue>();
            s.Target = go.transform.parent.GetComponent<UIWidget>();
            s.Offset = -1;
            s.IsAll = true;
            go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            go.gameObject.SetActive(false);
            Transform p = sUltimateReward.parent;
            // One clone of the effect is made for each child of the slider background except
            // LastGive, and the clone's queue target is set to that child.
            for (int i = 0; i < p.childCount; i++)
            {
                if (p.GetChild(i).name.Equals("LastGive")) continue;
                GameObject temgo = Utils.addChild(go.gameObject, p.GetChild(i));
                sEffects.Add(temgo);
                temgo.transform.GetComponent<ShaderQueue>().Target = p.GetChild(i).GetComponent<UIWidget>();
            }
            // The starting effect is shown only once the clones exist.
            ControllerEffectShow(initIndex);

        });
    }
    private void ControllerEffectShow(int index)
    {
        for (int i = 0; i < sEffects.Count; i++)
        {
            // Shows exactly the effect at index and hides the rest; an index out of range hides
            // them all.
            sEffects[i].SetActive(i == index);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.EveryDayRechargeUpdate, UpdateNowPanel);
    }
}
