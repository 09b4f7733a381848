/*
 * Shows one page of temple areas at a time, with left and right buttons to page through them and a
 * total fight value at the bottom. Awake hides the panel and marks it as finishing manually. Start
 * shows the panel again and reads the start page. It then loads the background, and only after
 * that builds the page with OnRefresh and calls Finish. OnRefresh reads the page data from
 * FeteGodModel by page number and places one TempleItem for each temple that has a statue to show.
 * It then sets both page buttons and re-centres the fight label row. Temple, pendant, buy and
 * attribute widgets are created on first use under UI_AnimContent and reused after that.
 */
using System;
using System.Linq;
using UnityEngine;


public class FeteGodView : BaseView
{
    /// <summary>
    /// Page index starting at 1. The page buttons move it by one and stop below 1 or above the
    /// count of FeteGodDataList.
    /// </summary>
    public int mCurrentPageNum = 1;

    private Transform mTrans;
    private FUIButton mCloseBtn;//关闭按钮
    private GameObject mUserTitle;//玩家标题
    private FUIButton mRBtn;//右按钮
    private FUIButton mLBtn;//左按钮
    private FUILabel mFightNum;//总战力
    private Transform mTempleContent;//总面板
    private Transform mTempleItemTemp;//庙宇模板

    private Transform mFeteTempleWidgetsViewTemp;//上神庙宇模板
    private Transform mFeteStatuePendantWidgetsViewTemp;//上神挂坠模板

    private Transform mBuyStatueWidgetPrefab;//购买上神界面模板
    private Transform mmStatueAttributePrefab;//上神属性模板

    /// <summary>
    /// Data for mCurrentPageNum, replaced on every OnRefresh. OnRClick reads its BaseData.id to
    /// find the next area's config.
    /// </summary>
    private FeteGodData mData;//当前界面数据

    /// <summary>
    /// These four sub-widgets stay null until their Show or Init method first creates them, and are
    /// reused after that.
    /// </summary>
    private FeteTempleWidgetsView mFeteTempleWidgetsView;
    private FeteStatuePendantWidgetsView mFeteStatuePendantWidgetsView;
    private BuyStatueWidget mBuyStatueWidget;
    private StatueAttributeWidget mStatueAttributeWidget;

    private FUITexture m_Bg; //背景
    /// <summary>
    /// Filled in Awake from the InspectorDictionaryEx entries keyed "0" to "5", and handed out by
    /// GetTexMaterial.
    /// </summary>
    public Material mMaterial0;
    public Material mMaterial1;
    public Material mMaterial2;
    public Material mMaterial3;
    public Material mMaterial4;
    public Material mMaterial5;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        m_Bg = transform.Find("Content/Back/Bg").GetComponent<FUITexture>();

        string content = "Content/";
        mCloseBtn = Utils.FindObj<FUIButton>(mTrans, content + "Back/Close");
        mUserTitle = mTrans.Find(content + "UserTitle").gameObject;
        mRBtn = Utils.FindObj<FUIButton>(mTrans, content + "PageBtns/R");
        mLBtn = Utils.FindObj<FUIButton>(mTrans, content + "PageBtns/L");
        mTempleContent = Utils.FindObj<Transform>(mTrans, content + "TempleContent");
        mFightNum = Utils.FindObj<FUILabel>(mTrans, content + "FontBg/FightNum");
        mTempleItemTemp = this.ViewInfo.TransfDic["TempleItem"];
        mFeteTempleWidgetsViewTemp = this.ViewInfo.TransfDic["TempleWidgets"];
        mFeteStatuePendantWidgetsViewTemp = ViewInfo.TransfDic["StatuePendantWidgets"];
        mBuyStatueWidgetPrefab = this.ViewInfo.TransfDic["BuyStatueWidget"];
        mmStatueAttributePrefab = this.ViewInfo.TransfDic["StatueAttributeWidget"];
        GameObject userTitle = NGUITools.AddChild(mUserTitle, ViewInfo.TransfDic["UserTitle"].gameObject);
        userTitle.AddComponent<CommonUserTittle>();
        // The view opens on page 1, so the left button starts hidden; OnRefresh sets it again for
        // each page.
        mLBtn.gameObject.SetActive(false);

        InspectorDictionaryEx iptrEx = transform.GetComponent<InspectorDictionaryEx>();
        mMaterial0 = (Material)iptrEx.DicGet("0").Obj;
        mMaterial1 = (Material)iptrEx.DicGet("1").Obj;
        mMaterial2 = (Material)iptrEx.DicGet("2").Obj;
        mMaterial3 = (Material)iptrEx.DicGet("3").Obj;
        mMaterial4 = (Material)iptrEx.DicGet("4").Obj;
        mMaterial5 = (Material)iptrEx.DicGet("5").Obj;

        // The view then waits for the Finish call that Start makes once the background has loaded,
        // and the panel stays invisible until Start restores its alpha.
        this.SetManuallyFinish();
        UIPanel panelCmp = gameObject.GetComponent<UIPanel>();
        panelCmp.AlphaVisible = false;

        this.CloseCallBack = OnCloseClick;
    }

    /// <summary>
    /// 上神的材质球
    /// </summary>
    public Material GetTexMaterial(int qua)
    {
        // Qualities 0 to 5 map to their own material; any other value, such as -1 or 6, falls back
        // to mMaterial0.
        switch (qua)
        {
            case 0:
                return mMaterial0;
            case 1:
                return mMaterial1;
            case 2:
                return mMaterial2;
            case 3:
                return mMaterial3;
            case 4:
                return mMaterial4;
            case 5:
                return mMaterial5;
        }
        return mMaterial0;
    }

    protected override void Start()
    {
        base.Start();

        // Alpha comes back only after the combiner's pending work completes, or at once when there
        // is no combiner.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panelCmp = gameObject.GetComponent<UIPanel>();
                panelCmp.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panelCmp = gameObject.GetComponent<UIPanel>();
            panelCmp.AlphaVisible = true;
        }

        // Only an int first argument picks the start page, and the value is not range-checked
        // here.
        if (ShowArgs.Length > 0 && ShowArgs[0] is int)
        {
            mCurrentPageNum = StringKit.toInt(ShowArgs[0].ToString());
        }
        // The page is built only after the background texture has loaded, and Finish is queued
        // through DelayRun after that layout.
        m_Bg.load("BgTexture/tex_1", () =>
        {
            OnRefresh(false);

            this.DelayRun(() => {
                Finish();
            });
        }, true);
        mCloseBtn.OnClickCallback = OnCloseClick;
        mRBtn.OnClickCallback = OnRClick;
        mLBtn.OnClickCallback = OnLClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
        GuideDoSomething();
    }

    /// <summary>
    /// 引导做什么
    /// </summary>
    private void GuideDoSomething()
    {
    }

    /// <summary>
    /// With isRefresh false the temple items are rebuilt from scratch; with true the existing
    /// children are reused and only updated, so a true call must follow a full build of the same
    /// page.
    /// </summary>
    public void OnRefresh(bool isRefresh = false)
    {
        AsyncCombiner cbr = new AsyncCombiner();
        cbr.AddCompletionCall(() =>
        {

        });

        // Page data is looked up by the page number as a string, so page 2 uses key "2".
        mData = FeteGodModel.inst.GetFeteGodData(mCurrentPageNum.ToString());

        // NotShowTemple passes this config, keyed "1", to IsRelease for every statue.
        RoleNeedConfig cfg = GameConfig.get<RoleNeedConfig>("1");//人物激活需求配置

        // nextisAction is false only for the first shown temple after a hidden one. With temples
        // [shown, hidden, shown], the first item gets true and the third gets false.
        bool nextisAction = true;
        //只有排版刷新才清空面板
        if (!isRefresh)
        {
            Utils.clearChild(mTempleContent);
            for (int i = 0; i < mData.BaseTempleDataList.Count; i++)
            {
                FeteTempleData data = mData.BaseTempleDataList[i];
                //判断是否显示层
                if (NotShowTemple(cfg, data))
                {
                    nextisAction = false;
                    continue;
                }
                TempleItem item = GetWidgets<TempleItem>(mTempleItemTemp, mTempleContent);
                // The position comes from posArr at the temple's index in the full list, so a
                // hidden temple leaves its slot empty instead of shifting later temples.
                item.transform.localPosition = mData.BaseData.posArr[i];
                item.OnRefresh(data, cbr.CreateAsyncHandle(), isRefresh, nextisAction);
                nextisAction = true;
            }
        }else
        {
            int childIndex = 0;
            for (int i = 0; i < mData.BaseTempleDataList.Count; i++)
            {
                FeteTempleData data = mData.BaseTempleDataList[i];
                //判断是否显示层
                if (NotShowTemple(cfg, data))
                {
                    nextisAction = false;
                    continue;
                }
                // Fetches by the count of shown temples so far, so this needs the children laid out
                // by the last full refresh, one per shown temple.
                TempleItem item = mTempleContent.GetChild(childIndex++).GetComponent<TempleItem>();
                item.OnRefresh(data, cbr.CreateAsyncHandle(), isRefresh, nextisAction);
                nextisAction = true;
            }
        }

        // The right button shows only when a next page exists and that page has at least one
        // temple NotShowTemple would display. The level limit is checked later, in OnRClick.
        mLBtn.gameObject.SetActive(mCurrentPageNum > 1);
        mRBtn.gameObject.SetActive(mCurrentPageNum < FeteGodModel.inst.FeteGodDataList.Count && !NotShowArea(cfg, FeteGodModel.inst.GetFeteGodData((mCurrentPageNum + 1).ToString())));
        // The model's total fight value is turned into a long by Utils.CeilAndFloorToLong. The
        // label row is then re-centred, because the text width may have changed.
        long value = Utils.CeilAndFloorToLong(FeteGodModel.inst.GetAllFightNum());
        mFightNum.text = value.ToString();
        ByAlignCenter(mFightNum.transform.parent);

        // While the model flags the attribute panel, every refresh reopens the attribute widget
        // with the stored statue data.
        if (FeteGodModel.inst.showAttributePanel)
        {
            OnStatueAttributeWidget(FeteGodModel.inst.showStatueData);
        }
    }
    /// <summary>
    /// 点击关闭触发
    /// </summary>
    /// <param name="obj"></param>
    private void OnCloseClick(GameObject obj)
    {
        // If only the trial entry is left it is dropped, and an empty history gets the main UI
        // pushed, so closing lands on the main UI.
        if (History.Count == 1 && History.Contains(eEventName.TrialShow)) History.Pop();
        if (!(History.Count > 0)) History.Push(eEventName.MainUIShow, HistoryHandler);
        // The fete event is sent before the close and the fight refresh after it. TryFinish is
        // called last on the same sync object passed to CloseAndDispatchFullView.
        GlobalEvent.dispatch(eEventName.AchieveFeteGod);
        SyncUiEvent sync = new SyncUiEvent();
        CloseAndDispatchFullView(sync);
        GlobalEvent.dispatch(eEventName.MainUIFightReresh);
        sync.TryFinish();
    }
    /// <summary>
    /// 右按钮点击触发
    /// </summary>
    /// <param name="obj"></param>
    private void OnRClick(GameObject obj)
    {
        // The next area id is the current area id plus one, so area "3" checks config "4". A
        // player below its limitLv gets a tip and stays on this page.
        string areaId = (ClassStaticEx.ToInt(mData.BaseData.id) + 1).ToString();
        FeteAreaConfig cfg = GameConfig.get<FeteAreaConfig>(areaId);

        if (cfg.limitLv > UserInfoModel.inst.Lv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_UnLockTip", cfg.limitLv.ToString()),Vector3.zero);
            return;
        }

        int pageNum = mCurrentPageNum + 1;
        if (pageNum > FeteGodModel.inst.FeteGodDataList.Count) return;
        mCurrentPageNum = pageNum;
        OnRefresh(false);
    }
    /// <summary>
    /// 左按钮点击触发
    /// </summary>
    /// <param name="obj"></param>
    private void OnLClick(GameObject obj)
    {
        // Paging left has no level check and stops at page 1.
        int pageNum = mCurrentPageNum - 1;
        if (pageNum < 1) return;
        mCurrentPageNum = pageNum;
        OnRefresh(false);
    }

    /// <summary>
    /// 进场界面
    /// </summary>
    /// <param name="data"></param>
    public void OnTempleWidgetsShow(FeteTempleData data)
    {
        // Created on first show and reused after that. The false flag marks an opening, while
        // OnTempleWidgetsRefresh passes true for an update.
        if (null == mFeteTempleWidgetsView)
        {
            mFeteTempleWidgetsView = GetWidgets<FeteTempleWidgetsView>(mFeteTempleWidgetsViewTemp, ViewInfo.UI_AnimContent.transform);
        }
        mFeteTempleWidgetsView.OnRefresh(data, false);
    }
    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="data"></param>
    public void OnTempleWidgetsRefresh(FeteTempleData data)
    {
        // Updates only a temple view that is already open; before the first show it does nothing.
        if (null != mFeteTempleWidgetsView)
        {
            mFeteTempleWidgetsView.OnRefresh(data, true);
        }
    }

    /// <summary>
    /// 进场界面
    /// </summary>
    public void OnStatuePendantWidgetsShow(FeteStatueData feteStatueData, string pendantId)
    {
        if (null == mFeteStatuePendantWidgetsView)
        {
            mFeteStatuePendantWidgetsView = GetWidgets<FeteStatuePendantWidgetsView>(mFeteStatuePendantWidgetsViewTemp, ViewInfo.UI_AnimContent.transform);
        }
        mFeteStatuePendantWidgetsView.OnRefresh(feteStatueData, pendantId, false);
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void OnStatuePendantWidgetsRefresh(FeteStatueData feteStatueData, string pendantId)
    {
        // Like the temple refresh, this does nothing until the pendant view has been shown once.
        if (null != mFeteStatuePendantWidgetsView)
        {
            mFeteStatuePendantWidgetsView.OnRefresh(feteStatueData, pendantId, true);
        }
    }

    /// <summary>
    /// 购买上神界面
    /// </summary>
    public void OnBuyStatueWidget(FeteStatueData data,int level = 1)
    {
        if (mBuyStatueWidget == null)
        {
            mBuyStatueWidget = this.GetWidgets<BuyStatueWidget>(mBuyStatueWidgetPrefab, this.ViewInfo.UI_AnimContent.transform);
        }
        // InitView runs only if GetWidgets returned a widget.
        if (mBuyStatueWidget != null)
        {
            mBuyStatueWidget.InitView(data, level);
        }
    }

    /// <summary>
    /// 上神属性
    /// </summary>
    public void OnStatueAttributeWidget(FeteStatueData data)
    {
        if (mStatueAttributeWidget == null)
        {
            mStatueAttributeWidget = this.GetWidgets<StatueAttributeWidget>(mmStatueAttributePrefab, this.ViewInfo.UI_AnimContent.transform);
        }
        if (mStatueAttributeWidget != null)
        {
            mStatueAttributeWidget.InitView(data);
        }
    }

    /// <summary>
    /// Both properties return null until the matching widget has been opened once.
    /// </summary>
    public StatueAttributeWidget StatueAttributeWidget { get { return mStatueAttributeWidget; } }
    public BuyStatueWidget BuyStatueWidget { get { return mBuyStatueWidget; } }

    /// <summary>
    /// 排版
    /// </summary>
    /// <param name="parentTran"></param>
    private void ByAlignCenter(Transform parentTran,bool mandatoryCenterDisplay = false)
    {
        // Lays the children side by side, centred on the parent. Each child's x is minus half the
        // total width plus its distance from the row's left edge to its centre. With widths 40 and
        // 60 the total is 100, so the children get x = -30 and x = 20. Every child needs a
        // UIWidget.
        int num = 0;
        float nowWidth = 0;
        UIWidget[] arr = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            arr[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }
        // Only with this flag set is the parent itself moved back to x = 0; OnRefresh uses the
        // default, false.
        if (mandatoryCenterDisplay)
        {
            Vector3 nowPos = parentTran.localPosition;
            if (nowPos.x != 0)
            {
                nowPos.x = 0;
                parentTran.localPosition = nowPos;
            }
        }

        while (num < arr.Length)
        {
            nowWidth += arr[num].width;
            num++;
        }

        for (int i = 0; i < arr.Length; i++)
        {
            Vector3 temPos = arr[i].transform.localPosition;
            float beforeWidth = GetBeforeWidth(arr, i);
            temPos.x = -nowWidth / 2 + GetBeforeWidth(arr, i);
            arr[i].transform.localPosition = temPos;
        }
    }

    /// <summary>
    /// 获取当前元素前一个宽度
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private float GetBeforeWidth(UIWidget[] arr,int index)
    {
        // Adds the full widths of the entries before index and half the width of the entry at
        // index, which gives the distance from the row's left edge to that entry's centre. For
        // widths 40 and 60 with index 1, that is 40 + 30 = 70.
        float nowWidth = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                nowWidth += arr[i].width / 2;
                break;
            }else if (i < index)
            {
                nowWidth += arr[i].width;
            }else
            {
                break;
            }
        }
        return nowWidth;
    }

    /// <summary>
    /// 不显示Temple
    /// </summary>
    /// <returns></returns>
    private bool NotShowTemple(RoleNeedConfig cfg, FeteTempleData data)
    {
        // A temple is hidden when none of its statues pass FeteGodModel.IsRelease; with three
        // statues and one passing, it stays visible. A temple with no statue ids also counts as
        // hidden, since both counts are 0.
        int releaseNum = 0;
        for (int i = 0; i < data.BaseData.statueIds.Length; i++)
        {
            if (!FeteGodModel.inst.IsRelease(cfg,data.BaseData.statueIds[i]))
            {
                releaseNum++;
            }
        }
        if (releaseNum == data.BaseData.statueIds.Length) return true;
        return false;
    }
    /// <summary>
    /// 不显示区域
    /// </summary>
    /// <returns></returns>
    private bool NotShowArea(RoleNeedConfig cfg, FeteGodData data)
    {
        // An area is hidden when every one of its temples is hidden, and also when it has no
        // temples at all.
        int apperNum = 0;
        for (int i = 0; i < data.BaseTempleDataList.Count; i++)
        {
            if (NotShowTemple(cfg, data.BaseTempleDataList[i]))
            {
                apperNum++;
            }
        }
        if (apperNum == data.BaseTempleDataList.Count) return true;
        return false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
