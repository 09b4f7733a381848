/*
 * Main duplicate-activity screen, showing rows for activities that pass CheckIsShow, a role
 * picture, a schedule button, and a difficulty sub-view opened by clicking a row. Start hooks up
 * the buttons, builds the list and listens for the data-refresh event to rebuild it. It finishes
 * opening once the background texture has loaded. Update ticks about once a second to refresh the
 * countdowns on every row and on the open difficulty view.
 */
using System;
using UnityEngine;

public class ActDuplicateView : BaseView
{
    MyList<ActDuplicateItem> mItemList = new MyList<ActDuplicateItem>();

    private Transform mTram;
    public FUIButton btnClose;
    public FUITexture picRole;
    public FUIButton btnSchedule;
    public FUILabel labTitle;
    private Transform coinRoot;
    public UIScrollView sv;
    private Transform preItem;
    /// <summary>
    /// Row n sits at y = starY - n * space, so rows 0, 1 and 2 go to 200, 51 and -98.
    /// </summary>
    private float starY = 200f;
    private float space = 149f;

    public FUITexture mBg;

    private ActDuplicateDifficulty difficultyView;

    protected override void Awake()
    {
        base.Awake();
        mTram = transform;
        btnClose = find<FUIButton>(mTram, "Content/btnClose");
        picRole = find<FUITexture>(mTram, "Content/left/role");
        find<FUITexture>(mTram, "Content/left/bg").load("HandBookView/blue");
        picRole.Set_LoadedAutoPixel = true;
        mBg = find<FUITexture>(mTram, "Mask");
        btnSchedule = find<FUIButton>(mTram, "Content/right/btnSchedule");
        labTitle = find<FUILabel>(mTram, "Content/right/title");
        sv = find<UIScrollView>(mTram, "Content/right/sv");
        preItem = find<Transform>(mTram, "Content/right/item");
        coinRoot = find<Transform>(mTram, "Content/coinRoot");
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTittle"], coinRoot);
        // Opening is completed manually: Start calls Finish through a new combiner after the
        // background texture loads. The panel also stays invisible until Start shows it.
        SetManuallyFinish();
        UIPanel p = gameObject.GetComponent<UIPanel>();
        p.AlphaVisible = false;
    }

    protected override void Start()
    {
        base.Start();
        if (AsyncCombiner != null)
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel p = gameObject.GetComponent<UIPanel>();
                p.AlphaVisible = true;
            });
        else
        {
            UIPanel p = gameObject.GetComponent<UIPanel>();
            p.AlphaVisible = true;
        }
        btnClose.OnClickCallback = OnClickClose;
        btnSchedule.OnClickCallback = OnClickSchedule;
        InitList();
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(Finish);
        // The handle is created before the texture load starts, so the combiner waits for it when
        // RefreshAsyncHandles runs.
        AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActDuplicateDataRefeshEnd, OnNewDataRefresh);
        mBg.load("BgTexture/actDuplicateBg", handle.Finish);
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Seconds left until the next countdown refresh; it is reset to 1 after each refresh.
    /// </summary>
    float mTimer = 1;
    protected override void Update()
    {
        base.Update();
        mTimer -= Time.deltaTime;
        if (mTimer <= 0)
        {
            mTimer = 1;
            RefreshTime();
        }
    }

    /// <summary>
    /// 刷新活动倒计时
    /// </summary>
    private void RefreshTime()
    {
        DateTime now = STime.getNowDateTime(0);

        for (int index = 0; index < mItemList.size; index++)
        {
            mItemList[index].RefreshTime(now);
        }

        if (difficultyView != null)
            difficultyView.SetTimeLab(now);
    }



    /// <summary>
    /// Rows are appended to mItemList without clearing it, so a rebuild must first remove the
    /// children and the item list, as OnNewDataRefresh does. The model list is sorted in place,
    /// then copied.
    /// </summary>
    void InitList()
    {
        string path = string.Empty;
        ActDuplicateModel.inst.SortDataList();
        MyList<ActDuplicateData> list = new MyList<ActDuplicateData>();
        for (int index = 0; index < ActDuplicateModel.inst.dataList.size; index++)
            list.Add(ActDuplicateModel.inst.dataList[index]);
        DateTime now = STime.getNowDateTime(0);
        int showIndex = 0;
        int len = list.size;
        for (int i = 0; i < len; i++)
        {
            ActDuplicateData data = list[i];
            if (!ActDuplicateModel.inst.CheckIsShow(now, data))
                continue;
            AddItem(showIndex++, data);
            // The role picture comes from the first shown activity in sorted order; if none is
            // shown, a default path is used.
            if (path.IsNullOrEmpty())
            {
                path = data.ShowRolePath;
            }
        }
        if (path.IsNullOrEmpty())
            path = "RoleIcon/t1001_Show";
        picRole.load(path);
        // Refreshes at once so the countdowns are filled before the first timer tick.
        RefreshTime();
    }

    void AddItem(int index, object data)
    {
        GameObject newObj = NGUITools.AddChild(sv.gameObject, preItem.gameObject);
        newObj.SetActive(true);
        newObj.transform.localPosition = new Vector3(0, starY - index * space, 0);
        ActDuplicateItem item = newObj.transform.GetScript<ActDuplicateItem>();
        if (data is ActDuplicateData)
            item.InitItem(data as ActDuplicateData);
        // Every row is tracked for countdown refresh and click handling, but only an
        // ActDuplicateData value initialises it.
        mItemList.Add(item);
        newObj.GetComponent<FUIButton>().OnClickCallback = OnClickItem;
    }

    private void OnNewDataRefresh(params object[] args)
    {
        Utils.clearChildImmediate(sv.transform);
        mItemList.Clear();
        InitList();
    }

    private void OnClickItem(GameObject o)
    {
        ActDuplicateItem item = o.GetComponent<ActDuplicateItem>();
        DateTime now = STime.getNowDateTime(0);
        // A row outside its mBeginTime..mEndTime window shows a tip instead of opening; exactly at
        // either bound the view still opens.
        if (now < item.mBeginTime)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("act_FB_actNotOpen"));
            return;
        }
        if (now > item.mEndTime)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("act_FB_actTimeEnd"));
            return;
        }
        ShowDifffView(item.data);
    }

    public void ShowDifffView(ActDuplicateData data, int diff = -1)
    {
        // currActId is set before the widget loads, so the model names the activity being
        // challenged. A diff above zero also opens role selection for that difficulty, and the
        // default -1 skips it. The loaded view is kept so RefreshTime can update its timer.
        ActDuplicateModel.inst.currActId = data.sid;
        
        GetWidgets<ActDuplicateDifficulty>("ActDuplicateView/ActDuplicateDifficulty", view =>
        {
            view.InitWindow(data);
            picRole.load(data.ShowRolePath);
            if (diff > 0)
                view.OpenChooseRoleView(diff);
            difficultyView = view;
        }, mTram, false);
    }

    private void OnClickClose(GameObject o)
    {
        SyncUiEvent suc = new SyncUiEvent();
        CloseAndDispatchFullView(suc);
        suc.TryFinish();
    }

    void OnClickSchedule(GameObject o)
    {
        GetWidgets<ActDuplicateSchedule>("ActDuplicateView/ActDuplicateSchedule", null, mTram, false);
    }
}
