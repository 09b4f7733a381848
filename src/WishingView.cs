/*
 * Runs a wishing activity. While it is open, the player spends integral points to pick a reward
 * from a grid of wishes, and each wish fills the next slot in a bottom grid. Once rewards are
 * claimable or the activity has ended, a talk window switches the layout to a claim box or an end
 * notice. Awake looks up the widgets and subscribes to ActivityMainRefresh. Load must supply an
 * ActivityData whose obj is WishingData before Update runs SetTiems. The shared wishingData is
 * changed by the wish and claim replies and read again by ShowAwardInfo. Clicks are told apart
 * from long presses through isPress and pressTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WishingView : BaseViewWidgets
{
    /// <summary>
    /// Type id used by GetAward to fetch the updated wishing activity data after a claim.
    /// </summary>
    private const string ACT_TYPE_ID = "active_wishing";

    private Transform mTran;
    private FUITexture bg;
    private FUITexture title;

    private FUILabel intergralLab;
    private FUILabel countDownLab;
    private FUILabel getCountDownLab;
    private GameObject getCountDownObj;

    private UIScrollView wishinSv;
    private UIGrid wishinGrid;
    private UIGrid awardGrid;

    private GameObject talkWindow;
    private GameObject centerBox;
    private GameObject bottomBox;

    private FUILabel roleTips;
    private GameObject roleDes;
    private FUITexture rolePic;

    private FUILabel winshingDesLab;
    private GameObject itemPre;

    private WishingData wishingData;
    private DateTime endTime;
    private DateTime getTime;
    private DateTime mEndButGetShow;
    private DateTime mEndAndGetClose;

    /// <summary>
    /// Set by the NGUI press event; while it is true, Update adds frame time to pressTime.
    /// </summary>
    bool isPress = false;
    private float pressTime = 0;

    private WishingNet net;

    private bool mIsEnd = false;
    private bool mIsGetEnd = false;
    private ActivityData activity;
    protected override void Awake()
    {
        base.Awake();
        mTran = transform;

        bg = Utils.FindObj<FUITexture>(mTran, "Content/bg");
        bg.load("BgTexture/tex_1", null, true);   

        rolePic = Utils.FindObj<FUITexture>(mTran, "Content/roleRoot/role");
        rolePic.load("Common/athena", null, true);      
        
        title = Utils.FindObj<FUITexture>(mTran, "Content/title/title");

        intergralLab = Utils.FindObj<FUILabel>(mTran, "Content/title/integral/lab");
        countDownLab = Utils.FindObj<FUILabel>(mTran, "Content/title/time/lab");

        wishinSv = Utils.FindObj<UIScrollView>(mTran, "Content/center/sv");
        // Scrolling of the wish list is disabled, so the grid stays fixed in place.
        wishinSv.enabled = false;
        wishinGrid = Utils.FindObj<UIGrid>(mTran, "Content/center/sv/grid");
        awardGrid = Utils.FindObj<UIGrid>(mTran, "Content/bottom/sv/grid");
        getCountDownLab = Utils.FindObj<FUILabel>(mTran, "Content/bottom/des/lab");
        getCountDownObj = Utils.FindObj<Transform>(mTran, "Content/bottom/des").gameObject;

        talkWindow = Utils.FindObj<Transform>(mTran, "Content/talkWindow").gameObject;
        centerBox = Utils.FindObj<Transform>(mTran, "Content/center").gameObject;
        winshingDesLab = Utils.FindObj<FUILabel>(mTran, "Content/center/des");
        bottomBox = Utils.FindObj<Transform>(mTran, "Content/bottom").gameObject;

        roleTips = Utils.FindObj<FUILabel>(mTran, "Content/roleRoot/des/lab");
        roleDes = Utils.FindObj<Transform>(mTran, "Content/roleRoot/des").gameObject;
        // Item template cloned for both the wish grid and the award slots.
        itemPre = ViewInfo.TransfDic["itemPre"].gameObject;

        title.load("Activity/title/wishingBox",null, true);  
        title.transform.Find("bg").GetComponent<FUITexture>().load("Activity/guang",null, true);  

        net = GameNetBase.getNet<WishingNet>();


        // The handler is removed again in OnDestroy, so the event does not keep calling into a
        // destroyed view.
        GlobalEvent.add(eEventName.ActivityMainRefresh, OnActRefresh);
    }

    public void Load(ActivityData act)
    {
        activity = act;
        wishingData = act.obj as WishingData;

        // Times arrive as long values and become DateTime; the wishing phase ends at startTime +
        // operationTime.
        endTime = STime.ConvertLongDateTime(activity.startTime + activity.operationTime);
        mEndButGetShow = STime.ConvertLongDateTime(activity.startTime + activity.getTime);
        mEndAndGetClose = mEndButGetShow.AddSeconds(activity.getResultTime);

        DateTime now = STime.getNowDateTime();
        // getTime is 05:00 on the day after now and drives the countdown in SetTiems. At 23:30 it
        // is 5 h 30 min away.
        getTime = new DateTime(now.Year,now.Month,now.Day,5,0,0).AddDays(1);
        if (now > getTime) getTime = getTime.AddDays(1);

        if (now > endTime && !mIsEnd) mIsEnd = true;
        
        roleTips.setText(activity.desc);

        SetTiems();
        intergralLab.setText(Lang.get("Activity_WishingMyIntegral") + wishingData.todayIntegral);

        winshingDesLab.setText(Lang.get("Activity_WishingDes12",wishingData.consume.ToString()));

        // May already open the claim box when rewards are waiting; otherwise it rebuilds the wish
        // grid.
        ShowAwardInfo();

        if (now > endTime)
        {
            // After the end time, the talk window shows either the claim box or the end notice,
            // depending on whether rewards can still be claimed.
            ShowTalk(wishingData.isCanGet? 1 : 2);
        }
    }

    IEnumerator ShowBaseInfo(AsyncCombiner combiner)
    {
        Utils.clearChild(wishinGrid.transform);
        // Waits a frame after clearing before adding new wish items, and another frame before
        // Reposition, so the grid lays out the new children.
        yield return 1;
        if (this)
        {
            for (int i = 0; i < wishingData.canWishing.Count; i++)
            {
                var data = wishingData.canWishing[i];
                var obj = NGUITools.AddChild(wishinGrid.gameObject, itemPre);
                // Items are named 1, 2, 3 and so on. DoWishing reads this number back from the
                // button's grandparent name as the wish id.
                obj.name = (i + 1).ToString();
                // Passing true hooks the click and press handlers, so only wish-grid items can
                // start a wish.
                InitstanceObj(obj, data, 0.9f, true,  combiner.CreateAsyncHandle());
            }
        }
        yield return 1;
        if (this) wishinGrid.Reposition();
    }

    void ShowAwardInfo()
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(new CallBack(() =>
        {
            BaseView.getView<ActivityView>().Finish();
        }));
        // Also runs one frame late from GetAward, so the check skips the rebuild if the view was
        // destroyed in between.
        if (this)
        {
            // The bottom slots show the claimable rewards while isCanGet is set, and today's
            // wishes otherwise.
            List<AwardData> data = wishingData.isCanGet ? wishingData.canGetAward : wishingData.todayWishing;

            if (wishingData.isCanGet)
            {
                ShowTalk(1);
            }
            else
            {
                StartCoroutine(ShowBaseInfo(combiner));
            }

            var slots = awardGrid.GetChildList();
            for (int i = 0; i < slots.Count; i++)
            {
                Utils.clearChild(slots[i].Find("root"));
            }

            for (int i = 0; i < data.Count; i++)
            {
                var item = data[i];
                // awardGrid needs children named 0 up to data.Count - 1, each with a root child; a
                // missing slot makes Find return null and the next call throws.
                var root = awardGrid.transform.Find(i.ToString()).Find("root");
                Utils.clearChild(root);
                var obj = NGUITools.AddChild(root.gameObject, itemPre);
                obj.name = i.ToString();
                InitstanceObj(obj, item, 0.9f, false, combiner.CreateAsyncHandle());
            }
        }
        combiner.RefreshAsyncHandles();
    }

    private void InitstanceObj(GameObject temp, AwardData award, float size, bool isClick = true, AsyncCombiner.AsyncHandle handle = null)
    {
        var item = temp.AddComponent<CommonItem>();
        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo()
        {
            C_IsClick = true, 
            C_Size = size, 
            C_Scroll = true,
            C_ShowTips = true,
        },(go, info) =>
        {
            FUIButton btn = go.GetComponentInChildren<FUIButton>();           
            if (isClick)
            {
                btn.OnClickCallback = DoWishing;
                UIEventListener.Get(btn.gameObject).onPress = OnItemPress;                
            }
            // The handle is optional; the item added after a successful wish loads without one.
            if (handle != null) handle.Finish();
        });     
    }

    void OnItemPress(GameObject o, bool b)
    {
        isPress = b;
    }

    void DoWishing(GameObject obj)
    {
        // A click that ends a press of 0.2 seconds or more counts as a long press, for example one
        // held to see a tip, and makes no wish. pressTime is reset on both paths so the next press
        // starts from zero.
        if (pressTime >= 0.2f)
        {
            pressTime = 0;
            return;
        }
        pressTime = 0;
        // Stops at the daily wish cap before any point check or request.
        if (wishingData.todayWishing.Count >= wishingData.maxWishingCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("Activity_WishingDes7"), Vector3.zero });
            return;
        }
        // With too few points a message box is shown. Its button with type 1 jumps to the daily
        // task feature when that feature is open, and otherwise shows its unlock level.
        if (wishingData.todayIntegral < wishingData.consume)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new object[] 
            { 
                new MessageBoxInfo()
                {  
                    btns = Lang.get("Activity_WishingDes8"), 
                    content = Lang.get("Activity_WishingDes9"),
                    title = "",
                    callback = (int type , object[] arg) =>
                    {
                        if (type == 1)
                        {
                            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask))
                            {
                                if (ActivityModel.inst.JumpFun(wishingData.jumpCmd))
                                {                                   
                                    // After a successful jump the UI stays locked until the
                                    // delayed callback unlocks it; OnDestroy unlocks as well in
                                    // case the view is gone first.
                                    BaseView.LockUI(true, "", 0);
                                    DelayRun(3, new CallBack(()=> 
                                    {
                                        BaseView.LockUI(false, "", 0);
                                    }));                                    
                                }
                            }
                            else
                            {
                                // The enum's GetHashCode, which for an int-backed enum is its
                                // numeric value, is turned into the FunOpenConfig key.
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
                                {
                                    Lang.get("Activity_DailyTaskOpenLv" ,GameConfig.get<FunOpenConfig>(eFunOpenType.EveryDayTask.GetHashCode().ToString()).userLv.ToString())
                                });
                            }
                                 
                            
                        }
                    }
                }
            });            
        }
        else
        {           
            var id = Utils.StrToInt(obj.transform.parent.parent.name);
            net.DoWishing(ActivityModel.ACT_WISHING_ID, id, (AwardData data) =>
            {
                if (data != null)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] {Lang.get("Activity_Success"), Vector3.zero });
                    if (this)
                    {
                        // The slot is picked from the wish count before the new item is recorded.
                        // With two wishes already made, the item goes into slot "2", the third of
                        // the 0-based slots ShowAwardInfo fills.
                        var root = awardGrid.transform.Find(wishingData.todayWishing.Count.ToString()).Find("root");
                        var itemObj = NGUITools.AddChild(root.gameObject, itemPre);
                        InitstanceObj(itemObj, data, 0.9f, false);
                        // The new item flies from the clicked wish's world position into its slot
                        // over one second.
                        iTween.MoveFrom(itemObj, iTween.Hash("position", obj.transform.position, "islocal", false,  "time", 1));
                        wishingData.AddWishingItem(data);
                        intergralLab.setText(Lang.get("Activity_WishingMyIntegral") + wishingData.todayIntegral);
                    }                    
                    // Runs even when the view was destroyed before the reply arrived, so the model
                    // refresh always follows a successful wish.
                    ActivityModel.inst.RefreshActivityDataGet(true);
                }
            });
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Releases any lock left by the daily task jump, so closing the view does not leave the UI
        // frozen.
        BaseView.LockUI(false, "", 0);
        GlobalEvent.remove(eEventName.ActivityMainRefresh, OnActRefresh);
    }


    void OnActRefresh(params object[] args)
    {
        Log.l("=================>>刷新当前活动");
        ActivityData act = null;
        // Reloads the view from the model's current wishing entry; nothing changes when the entry
        // is missing.
        if (ActivityModel.inst.activityHash.TryGetValue(ActivityModel.ACT_WISHING_ID ,out act))
        {
            Load(act);
        }
    }

    public void SetTiems()
    {
        DateTime now = STime.getNowDateTime();
        if (now > endTime)
        {
            countDownLab.setText(string.Empty);
            getCountDownLab.setText(string.Empty);
        }
        else
        {
            // Before the end time the label shows the end as date and minutes; after it, both
            // countdown labels are cleared first.
            countDownLab.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(endTime, "yyyy-MM-dd HH:mm"));
        }
        var gT = getTime - now;
        if (wishingData.isCanGet) getCountDownLab.setText(string.Empty);
        else getCountDownLab.setText(Lang.get("Activity_WishingDes13", gT.Hours.ToString("00"),gT.Minutes.ToString("00"),gT.Seconds.ToString("00")));
    }

    private float timer;
    /// <summary>
    /// The countdown labels are redrawn about once a second. The timer restarts from zero rather
    /// than carrying the extra fraction over.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        timer += Time.deltaTime;
        if (timer >= 1)
        {
            timer = 0;
            SetTiems();
        }
        if (isPress) pressTime += Time.deltaTime;
    }

    private void GetAward(GameObject obj)
    {
        // On success the slots are cleared and the popup shows the rewards. The model copy is then
        // marked as claimed (canGetAward emptied, isCanGet false), and ShowAwardInfo runs one
        // frame later to show today's wishes again.
        net.GetAward(ActivityModel.ACT_WISHING_ID,(List<AwardData> data)=>
        {
            if(data != null)
            {
                if (this)
                {
                    var awards = awardGrid.GetChildList();
                    for (int i = 0; i < awards.Count; i++)
                    {
                        Utils.clearChild(awards[i].Find("root"));
                    }
                    CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                    getAwardView.ShowAwards(data);
                }
                var act = ActivityModel.inst.OnGetActivityDataByType(ACT_TYPE_ID);
                if (act != null)
                {
                    wishingData = act.obj as WishingData;
                    wishingData.canGetAward.Clear();
                    wishingData.isCanGet = false;
                }
                StartCoroutine(DelayNextFrameRun(new CallBack(()=> ShowAwardInfo())));
                ActivityModel.inst.RefreshActivityDataGet(true);
            }
            // ShowTalk runs only when the claim succeeds, which returns the screen to the normal
            // layout. It may still switch to the end notice.
            if (this && data != null) ShowTalk(0);
        });
    }

    public void ShowTalk(int type)
    {
        var win = talkWindow.transform.Find("getBox");
        var eWin = talkWindow.transform.Find("endBox");

        // Whatever type is asked for, once nothing is claimable and the end time has passed, the
        // end notice is forced.
        if (!wishingData.isCanGet && STime.getNowDateTime() > endTime) type = 2;

        switch (type)
        {
            case 0:
                talkWindow.SetActive(false);
                centerBox.SetActive(true);
                bottomBox.SetActive(true);
                roleDes.SetActive(true);

                // getCountDownObj sits under bottomBox, so in the end notice hiding bottomBox
                // hides the countdown too.
                getCountDownObj.SetActive(true);
                break;
            case 1:
                talkWindow.SetActive(true);
                win.gameObject.SetActive(true);
                eWin.gameObject.SetActive(false);
                
                Utils.FindObj<FUILabel>(win, "lab").text = Lang.get("Activity_WishingDes1");
                Utils.FindObj<FUILabel>(win, "congrats").text = Lang.get("Activity_WishingCongrats");
                // Assigning the callback replaces any earlier one, so showing the claim box
                // repeatedly does not stack GetAward calls.
                Utils.FindObj<FUIButton>(win, "btnGet").OnClickCallback = GetAward;
                centerBox.SetActive(false);
                bottomBox.SetActive(true);
                roleDes.SetActive(false);

                getCountDownObj.SetActive(false);

                break;
            case 2:
                talkWindow.SetActive(true);
                
                Utils.FindObj<FUILabel>(eWin, "lab").text = Lang.get("Activity_WishingDes2");
                win.gameObject.SetActive(false);
                eWin.gameObject.SetActive(true);
                centerBox.SetActive(false);
                bottomBox.SetActive(false);
                roleDes.SetActive(false);
                break;
        }
    }

}
