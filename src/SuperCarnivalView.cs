/*
 * The main carnival window. Awake finds the widgets and starts the async loads of the background,
 * role and title textures. Start wires the buttons and builds one day entry per dayList item, then
 * clicks the first entry. Day selection goes through ToggleChangeDayMessage, which fills the
 * package panel and the task-type list. The first task-type entry's click then calls ReLoadTask,
 * which sorts and shows that type's tasks. The lists reuse existing child widgets, and each
 * texture or task item load takes a handle from mCombiner, whose completion calls Finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SuperCarnivalView : BaseView
{
    #region 物件变量

    private Transform mTrans;
    private Transform mDayPre;
    private Transform mTaskPre;
    private Transform mMainTaskPre;


    private GameObject mPackageGet;
    private GameObject mPackageDesc;

    private FUIButton mExitBtn;
    private FUIButton mPackageBtn;
    private FUIButton fiallybtn;

    private FUILabel mSayLab;
    private FUILabel mTimeLab;
    private FUILabel mPackageLab;
    private FUILabel mZeLab;
    private FUILabel mZeNumLab;
    private FUILabel mZeDescLab1;
    private FUILabel mZeDescLab2;

    private FUITexture mShowRoleTex;

    private UIGrid mGrid;
    private UIGrid mTaskGrid;
    private UIScrollView mTaskScrollView;
    private UIGrid mMainTaskGrid;
    private UIScrollView mMainTaskScrollView;

    #endregion

    private SCDayData mData; //每日数据
    private SCMainTaskData mMainData; //任务类型数据

    //local
    private SuperCarnivalModel mModel;

    /// <summary>
    /// Groups the async loads started by this view. Finish is registered as its completion call.
    /// </summary>
    private AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();
        // GetWidgets must run before InitFixMessage, because it creates mCombiner and assigns
        // mModel, and InitFixMessage uses both.
        GetWidgets();

        InitFixMessage();
    }


    protected override void Start()
    {
        base.Start();

        mExitBtn.OnClickCallback = ExitThisUiEvent;
        mPackageBtn.OnClickCallback = PackageOnClickEvent;

        // Opens the final exchange view inside this window. Once it has loaded, it is set up for
        // the carnival and Finish is called.
        fiallybtn.OnClickCallback = obj =>
        {
            GetWidgets<ExchangeSevenFinallyView>("ActivityView/ExchangeSevenFinallyView", view =>
            {
                view.InitSuperActity();
                Finish();
            }, transform, false);
        };

        InitView();
    }


    private void GetWidgets()
    {
        mTrans = transform;
        var content = mTrans.Find("Content");

        mDayPre = content.Find("PrefabRoot/DayPrefab");
        mTaskPre = content.Find("PrefabRoot/TaskPrefab");
        mMainTaskPre = content.Find("PrefabRoot/MainTaskPrefab");

        mPackageGet = content.Find("nowdayBtn/HasBuy").gameObject;

        mSayLab = this.find<FUILabel>(content, "Say/Label");
        mTimeLab = this.find<FUILabel>(content, "timeLab");
        mPackageLab = this.find<FUILabel>(content, "nowdayBtn/Label");

        mExitBtn = this.find<FUIButton>(content, "exitBtn");
        mPackageBtn = this.find<FUIButton>(content, "nowdayBtn");

        mShowRoleTex = this.find<FUITexture>(content, "heroShowTex");

        mGrid = this.find<UIGrid>(content, "DayRoot/ScrollRect/offset");


        mTaskScrollView = this.find<UIScrollView>(content, "TaskRoot/ScrollRect");
        mTaskGrid = this.find<UIGrid>(mTaskScrollView.transform, "offset");

        mMainTaskScrollView = this.find<UIScrollView>(content, "MainTaskRoot/ScrollRect");
        mMainTaskGrid = this.find<UIGrid>(mMainTaskScrollView.transform, "offset");


        mPackageDesc = content.Find("PackageDesc").gameObject;
        mZeDescLab1 = this.find<FUILabel>(content, "PackageDesc/Desc1");
        mZeDescLab2 = this.find<FUILabel>(content, "PackageDesc/Desc2");
        mZeLab = this.find<FUILabel>(content, "PackageDesc/Discount");
        mZeNumLab = this.find<FUILabel>(content, "PackageDesc/Rmb");

        fiallybtn = this.find<FUIButton>(content, "fiallybtn");

        mModel = SuperCarnivalModel.inst;


        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);

        CheckFinallyBtnActive();
    }

    private void InitFixMessage()
    {
        mTimeLab.text = Lang.get("everydayrecharge_time", mModel.startDateTime.Year, mModel.startDateTime.Month,
            mModel.startDateTime.Day, mModel.endDateTime.Year, mModel.endDateTime.Month, mModel.endDateTime.Day);


        // The art and tips come from the config row keyed by the model's titleType.
        var config = GameConfig.get<SuperCarnivalConfig>(mModel.titleType.ToString());

        //bg
        var ht1 = mCombiner.CreateAsyncHandle();
        var bg = this.find<FUITexture>(mTrans, "Content/bg");
        bg.load(config.bgPath, () => { ht1.Finish(); }, true);

        var ht2 = mCombiner.CreateAsyncHandle();
        mShowRoleTex.load(config.rolePath, () =>
        {
            // Unity's bool check on this is false once the view has been destroyed, so a late load
            // callback does not touch destroyed widgets.
            if (this)
            {
                mShowRoleTex.MakePixelPerfect();
                ht2.Finish();
            }
        }, true);

        var title = this.find<FUITexture>(mTrans, "Content/Title/Texture");
        string titlePath = config.titlePath;
        var ht3 = mCombiner.CreateAsyncHandle();
        title.load(titlePath, () =>
        {
            if (this)
            {
                title.MakePixelPerfect();
                ht3.Finish();
            }
        }, true);

        //tips
        this.find<FUILabel>(mTrans, "Content/Say/Label").text = config.tips;
    }

    private void InitView()
    {
        CheckAllTaskState();
        InitDayToggles();
    }

    private void CheckAllTaskState()
    {
        mModel.CheckAllTaskState();
    }

    /// <summary>
    /// Creates one day entry per dayList element in list order. Clicking the first entry selects
    /// day one. With an empty dayList, no day is selected and mData stays null.
    /// </summary>
    private void InitDayToggles()
    {
        SuperCarnivalDayItem temToggle;
        SuperCarnivalDayItem firstToggle = null;

        int count = mModel.dayList.Count;

        for (int i = 0; i < count; i++)
        {
            temToggle = GetWidgets<SuperCarnivalDayItem>(mDayPre, mGrid.transform);
            temToggle.InitDay(mModel.dayList[i]);

            if (i == 0)
                firstToggle = temToggle;
        }

        mGrid.Reposition();

        if (firstToggle != null)
            firstToggle.OnClickEvent();
    }


    //礼包
    private void SetNowdayPackage()
    {
        // A day without a package hides both the package panel and the button. PackageOnClickEvent
        // relies on this, because it reads mData.package without a null check. The package
        // description must hold at least two lines.
        if (mData.package != null)
        {
            mZeLab.text = mData.packageData.discount.ToString();
            mZeNumLab.text = mData.packageData.rmb.ToString();
            mPackageLab.text = mData.packageData.name;
            mZeDescLab1.text = mData.packageData.desc[0];
            mZeDescLab2.text = mData.packageData.desc[1];

            // The bought marker reflects isGetPackage from the day data.
            mPackageGet.SetActive(mData.isGetPackage);

            mPackageDesc.SetActive(true);
            mPackageBtn.gameObject.SetActive(true);
        }
        else
        {
            mPackageDesc.SetActive(false);
            mPackageBtn.gameObject.SetActive(false);
        }
    }

    #region 任务种类刷新

    //刷新任务种类
    private void UpdateMainTaskMessage()
    {
        var taskTran = mMainTaskGrid.transform;

        int childCount = taskTran.childCount;
        int count = mData.mainTaskList.Count;

        // No children yet: one entry is created per task type, and the first one is clicked so
        // that its tasks load.
        if (childCount <= 0)
        {
            SuperCarnivalMainTask temItem;
            for (int i = 0; i < count; i++)
            {
                temItem = GetWidgets<SuperCarnivalMainTask>(mMainTaskPre, taskTran);
                temItem.UpdateMainTask(mData.mainTaskList[i]);

                if (i == 0)
                {
                    //显示一个已点击效果
                    temItem.OnClickEvent();
                }
            }
        }
        else if (count < childCount)
        {
            // Fewer task types than existing children: the first count children are updated, and
            // the rest are hidden rather than destroyed. For example, with 5 children and 3 types,
            // children 3 and 4 are hidden.
            SuperCarnivalMainTask temItem;
            for (int i = 0; i < childCount; i++)
            {
                if (i < count)
                {
                    temItem = taskTran.GetChild(i).GetComponent<SuperCarnivalMainTask>();

                    temItem.UpdateMainTask(mData.mainTaskList[i]);
                    temItem.gameObject.SetActive(true);

                    if (i == 0)
                    {
                        //显示一个已点击效果
                        temItem.OnClickEvent();
                    }
                }
                else
                {
                    taskTran.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // At least as many task types as children: every child is reused and shown, and new
            // ones are created for the rest. For example, with 2 children and 4 types, 2 entries
            // are added.
            SuperCarnivalMainTask temItem;
            for (int i = 0; i < count; i++)
            {
                if (i < childCount)
                {
                    temItem = taskTran.GetChild(i).GetComponent<SuperCarnivalMainTask>();
                    temItem.gameObject.SetActive(true);
                }
                else
                {
                    temItem = GetWidgets<SuperCarnivalMainTask>(mMainTaskPre, taskTran);
                }

                temItem.UpdateMainTask(mData.mainTaskList[i]);

                if (i == 0)
                {
                    //显示一个已点击效果
                    temItem.OnClickEvent();
                }
            }
        }

        mMainTaskGrid.Reposition();
        mMainTaskScrollView.ResetPosition();
    }

    #endregion

    #region 任务单个刷新

    //切换菜单显示
    public void ToggleChangeDayMessage(SCDayData data)
    {
        mData = data;
        SetNowdayPackage();
        UpdateMainTaskMessage();
    }


    //重新加载任务
    public void ReLoadTask(SCMainTaskData data)
    {
        // The same SCMainTaskData reference is ignored, so clicking the current type again does
        // not rebuild the list. Call UpdateTaskGrid directly to force a refresh.
        if (data == mMainData)
            return;

        mMainData = data;
        UpdateTaskGrid();
    }


    //刷新任务
    public void UpdateTaskGrid()
    {
        // Tasks are ordered by Stor() and then by id. The list is replaced by a new sorted list on
        // the shared SCMainTaskData, so the model sees the new order as well.
        mMainData.taskList = mMainData.taskList
            .OrderBy(child => child.Stor())
            .ThenBy(child => child.id)
            .ToList();

        UpdateTaskMessage();
    }

    private void UpdateTaskMessage()
    {
        var taskTran = mTaskGrid.transform;

        int childCount = taskTran.childCount;
        int count = mMainData.taskList.Count;
        if (childCount <= 0)
        {
            SuperCarnivalItem temItem;
            for (int i = 0; i < count; i++)
            {
                temItem = GetWidgets<SuperCarnivalItem>(mTaskPre, taskTran);
                // Every item update takes a new handle from mCombiner, so its completion waits on
                // these loads too.
                temItem.UpdateTask(mMainData.taskList[i], mCombiner.CreateAsyncHandle());
            }
        }
        else if (count < childCount)
        {
            SuperCarnivalItem temItem;
            for (int i = 0; i < childCount; i++)
            {
                if (i < count)
                {
                    temItem = taskTran.GetChild(i).GetComponent<SuperCarnivalItem>();
                    temItem.gameObject.SetActive(true);
                    temItem.UpdateTask(mMainData.taskList[i], mCombiner.CreateAsyncHandle());
                }
                else
                {
                    // Surplus children are only hidden, so they can be reused on the next refresh.
                    taskTran.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            SuperCarnivalItem temItem;
            for (int i = 0; i < count; i++)
            {
                if (i < childCount)
                {
                    temItem = taskTran.GetChild(i).GetComponent<SuperCarnivalItem>();
                    temItem.gameObject.SetActive(true);
                }
                else
                {
                    temItem = GetWidgets<SuperCarnivalItem>(mTaskPre, taskTran);
                }

                temItem.UpdateTask(mMainData.taskList[i], mCombiner.CreateAsyncHandle());
            }
        }


        mTaskGrid.Reposition();
        mTaskScrollView.ResetPosition();
    }

    #endregion


    //领取奖励
    public void UpdateGetAdwards(List<AwardData> list)
    {
        var widget = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], mTrans);
        widget.ShowAwards(list);
    }


    //决决结束按钮是否显示
    private void CheckFinallyBtnActive()
    {
        // The final exchange button is shown only while openAward in config row "2" is above zero.
        var config = GameConfig.get<ExchangeSevenFinallyMaxConfig>("2");
        fiallybtn.gameObject.SetActive(config.openAward > 0);
    }

    private void PackageOnClickEvent(GameObject go)
    {
        // A claimed package, state 2, only shows a tip. Otherwise the box view opens with
        // SetNowdayPackage as its callback, so the package panel can be redrawn from there.
        if (mData.package.state == 2)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperCarnival_Hint_01"), Vector3.zero);
        else
        {
            print("打开礼包领取");
            var view = GetWidgets<SuperCarnivaBoxView>(ViewInfo.TransfDic["OpenBoxView"], mTrans);
            view.InitView(mData, SetNowdayPackage);
        }
    }

    private void ExitThisUiEvent(GameObject go)
    {
        CloseAndDispatchFullView();
    }
}
