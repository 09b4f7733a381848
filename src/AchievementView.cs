/*
 * Drives the achievement screen, which has three root-category buttons on the left, a scroll list
 * of child types in the middle and a scroll list of single achievements on the right. Start wires
 * the buttons and scroll events, then InitData selects the first category through the same click
 * path a player uses. Each category switch fills mAchieveTypeData and each child-type switch fills
 * mAchieveSmallData; the scroll handlers then index into these lists to build or refill rows.
 * Selection state is shared across these methods through mLastSelectLeft, mLastSelectAchieve,
 * mLastSlectId and mCurATData. Claiming a reward waits for the server callback, then updates the
 * models and red points, re-sorts the list and rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the middle list: the child-type id, its config, and whether its red point shows,
/// taken from IsOneTypeAchieveComp.
/// </summary>
public class AchieveTypeData
{
    public string id;
    public AchievementChildTypeConfig con;
    public bool isRed;
}
/// <summary>
/// One row of the right list. The state field decides the progress text, the button, the hadGet
/// marker and the sort position.
/// </summary>
public class AchieveSmallData
{
    public string id;
    public AchievementConfig con;
    //<成就状态 0=未完成，1=已完成，2=已获取
    public int state;
}

/// <summary>
/// 成就系统
/// </summary>
public class AchievementView : BaseView
{
    /// <summary>
    /// Root for most child lookups, and the parent for the help, award and user-title widgets
    /// created later.
    /// </summary>
    private Transform mContent;

    private Transform mUserTittleRoot;

    //关闭按钮
    private FUIButton mCloseBtn;
    //说明按钮
    private FUIButton mHelpBtn;
    //冒险类按钮
    private FUIButton mAdventureBtn;
    //养成类知识
    private FUIButton mDevelopedBtn;
    //全部知识
    private FUIButton mAchieveBtn;
    //称号按钮
    private FUIButton mTitleBtn;

    //冒险类按钮是否被点击
    private FUILabel mAdventureBtnNormal;
    /// <summary>
    /// The normal and selected labels always get the same text, so the name reads the same
    /// whichever background is visible.
    /// </summary>
    private FUILabel mAdventureBtnSelect;
    //冒险类红点
    private GameObject mAdventurePoint;
    //养成类按钮是否被点击
    private FUILabel mDevelopedBtnNormal;
    private FUILabel mDevelopedBtnSelect;
    //养成类红点
    private GameObject mDevelopedPoint;
    //全部知识是否被点击
    private FUILabel mAchieveBtnNormal;
    private FUILabel mAchieveBtnSelect;
    //全部知识红点
    private GameObject mAchievePoint;
    //成就类型滚动条
    private FUIScrollView mAchieveTypeScroll;
    //小成就滚动条
    private FUIScrollView mAchieveScroll;
    //称号红点
    private GameObject mTitlePoint;

    //小成就按钮预设
    private GameObject mBtnItem;
    //小知识预设
    private GameObject mAchieveItem;
    //上一个选中的成就类型
    private Transform mLastSelectLeft;
    //上一个选中的小成就
    private Transform mLastSelectAchieve;
    //通用预设
    private GameObject mCommonItem;
    //知识系统数据
    private AchievementModel mModel;
    //当前选中的小成就
    private AchieveTypeData mCurATData;

    private List<GameObject> itemObj = new List<GameObject>();
    /// <summary>
    /// Rows of the middle list for the current root category, kept sorted. The scroll handlers
    /// index into it, so it must be filled before that scroll view is reloaded.
    /// </summary>
    private List<AchieveTypeData> mAchieveTypeData = new List<AchieveTypeData>();
    /// <summary>
    /// Rows of the right list for the current child type, kept sorted. The right-hand scroll
    /// handlers index into it in the same way.
    /// </summary>
    private List<AchieveSmallData> mAchieveSmallData = new List<AchieveSmallData>();
    /// <summary>
    /// Id of the highlighted child type, and empty before the first one is built. Repeat clicks are
    /// ignored when they match it, and reused rows restore their highlight from it.
    /// </summary>
    private string mLastSlectId = "";
    /// <summary>
    /// Resolves every widget once by its path in the prefab. A path that does not match makes Find
    /// return null, and the GetComponent call on that null then throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mUserTittleRoot = mContent.Find("userTittle");
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mAdventureBtn = mContent.Find("leftBg/adventureBtn").GetComponent<FUIButton>();
        mDevelopedBtn = mContent.Find("leftBg/developedBtn").GetComponent<FUIButton>();
        mAchieveBtn = mContent.Find("leftBg/achieveBtn").GetComponent<FUIButton>();

        mAdventureBtnNormal = mAdventureBtn.transform.FindChild("normalBg/label").GetComponent<FUILabel>();
        mAdventureBtnSelect = mAdventureBtn.transform.FindChild("selectBg/label").GetComponent<FUILabel>();
        mAdventurePoint = mAdventureBtn.transform.FindChild("redPoint").gameObject;
        mDevelopedBtnNormal = mDevelopedBtn.transform.FindChild("normalBg/label").GetComponent<FUILabel>();
        mDevelopedBtnSelect = mDevelopedBtn.transform.FindChild("selectBg/label").GetComponent<FUILabel>();
        mDevelopedPoint = mDevelopedBtn.transform.FindChild("redPoint").gameObject;
        mAchieveBtnNormal = mAchieveBtn.transform.FindChild("normalBg/label").GetComponent<FUILabel>();
        mAchieveBtnSelect = mAchieveBtn.transform.FindChild("selectBg/label").GetComponent<FUILabel>();
        mAchievePoint = mAchieveBtn.transform.FindChild("redPoint").gameObject;
        mAchieveTypeScroll = mContent.Find("atRoot/achieveTypeRoot").GetComponent<FUIScrollView>();
        mAchieveScroll = mContent.Find("aRoot/achieveRoot").GetComponent<FUIScrollView>();
        mTitleBtn = mContent.Find("titleBtn").GetComponent<FUIButton>();
        mTitlePoint = mTitleBtn.transform.FindChild("point").gameObject;

        mBtnItem = mContent.FindChild("itemRoot/btnItem").gameObject;
        mAchieveItem = mContent.FindChild("itemRoot/achieveItem").gameObject;
        mModel = AchievementModel.inst;

        // CloseCallBack uses the same handler as the close button, so closing by either route
        // dispatches MainUIShow first.
        CloseCallBack = new CallBack<GameObject>(OnCloseClick);



    }

    /// <summary>
    /// Handlers are registered before InitData, because InitData selects the first category and
    /// reloads both scroll views, and their Init and UpdateItem events are what build the rows.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = new CallBack<GameObject>(OnCloseClick);
        mHelpBtn.OnClickCallback = new CallBack<GameObject>(OnHelpClick);
        mAdventureBtn.OnClickCallback = new CallBack<GameObject>(OnAdventureClick);
        mDevelopedBtn.OnClickCallback = new CallBack<GameObject>(OnDevelopedClick);
        mAchieveBtn.OnClickCallback = new CallBack<GameObject>(OnAchieveClick);
        mTitleBtn.OnClickCallback = new CallBack<GameObject>(OnTitleClick);

        mAchieveTypeScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitAchieveType);
        mAchieveTypeScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAchieveType);
        mAchieveScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitAchieve);
        mAchieveScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAchieve);
        mAchieveScroll.AddEvent(eFUIScrollViewEvent.InitComplete, OnInitAchieveComplete);

        // A TitleChange event only refreshes the title red point, through OnTitleClose.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TitleChange, OnTitleClose);

        // Template for the award icons in InitAward. It must be set before InitData, because
        // building an achievement row also builds its awards.
        mCommonItem = ViewInfo.DicGet("CommonItem").gameObject;

        InitData();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void OnCloseClick(GameObject go)
    {
        // The main UI is told to show again before this view closes.
        GlobalEvent.dispatch(eEventName.MainUIShow);
        Close();
    }

    /// <summary>
    /// 说明界面
    /// </summary>
    private void OnHelpClick(GameObject go)
    {
        // The rule widget is parented under mContent and filled from AchievementRuleConfig.
        CommonRuleWidget ruleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mContent);
        ruleWidget.SetData(Config.getConfig<AchievementRuleConfig>());
    }

    /// <summary>
    /// 冒险成就
    /// </summary>
    private void OnAdventureClick(GameObject go)
    {
        // LeftBtnStateChange returns false when the already-selected button is clicked again, so
        // the lists are not rebuilt. "1", "2" and "4" are the same root ids that InitRedPoint
        // reads.
        if (!LeftBtnStateChange(go.transform)) return;
        ShowAchieveType("1");
    }

    /// <summary>
    /// 养成类成就
    /// </summary>
    private void OnDevelopedClick(GameObject go)
    {
        if (!LeftBtnStateChange(go.transform)) return;
        ShowAchieveType("2");
    }

    /// <summary>
    /// 显示所有成就类型
    /// </summary>
    private void OnAchieveClick(GameObject go)
    {
        if (!LeftBtnStateChange(go.transform)) return;
        ShowAchieveType("4");
    }

    /// <summary>
    /// 称号系统
    /// </summary>
    private void OnTitleClick(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.TitleViewShow);
    }

    /// <summary>
    /// 左侧成就类型按钮切换
    /// </summary>
    private bool LeftBtnStateChange(Transform go)
    {
        // Swaps the normalBg and selectBg children. On the first call mLastSelectLeft is null, so
        // only the new button is highlighted, and it returns true.
        if (mLastSelectLeft != null && mLastSelectLeft == go) return false;
        go.Find("normalBg").gameObject.SetActive(false);
        go.Find("selectBg").gameObject.SetActive(true);
        if (mLastSelectLeft != null)
        {
            mLastSelectLeft.Find("normalBg").gameObject.SetActive(true);
            mLastSelectLeft.Find("selectBg").gameObject.SetActive(false);
        }

        mLastSelectLeft = go;
        return true;
    }

    /// <summary>
    /// 切换成就小类型
    /// </summary>
    private bool AchieveBtnStateChange(Transform go, string id)
    {
        // The check compares ids, not transforms, because scroll rows are refilled with other
        // data. One transform can show different child types over time.
        if (!string.IsNullOrEmpty(mLastSlectId) && mLastSlectId.Equals(id)) return false;
        go.Find("select").gameObject.SetActive(true);
        // The old highlight is turned off only when it sits on a different object. If the same
        // reused object is selected again, the highlight just turned on stays on.
        if (mLastSelectAchieve != null && mLastSelectAchieve != go)
        {
            mLastSelectAchieve.Find("select").gameObject.SetActive(false);
        }

        mLastSelectAchieve = go;
        return true;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        // The user-title widget is created under its own root before the categories are set up.
        CommonUserTittle CUT = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("CommonUserTittle"), mUserTittleRoot);
        InitRedPoint();
        SetTitleRed();
        // On this first call mLastSelectLeft is still null, so LeftBtnStateChange accepts the
        // click and category "1" is shown.
        OnAdventureClick(mAdventureBtn.gameObject);
    }

    /// <summary>
    /// 初始化成就类型红点
    /// </summary>
    private void InitRedPoint()
    {
        // Each root button takes its name from AchievementTypeConfig, and its red point shows when
        // IsRootTypeAchieveComp returns true.
        AchievementTypeConfig atc = GameConfig.get<AchievementTypeConfig>("1");
        mAdventureBtnNormal.setText(atc.name);
        mAdventureBtnSelect.setText(atc.name);
        mAdventurePoint.SetActive(mModel.IsRootTypeAchieveComp(atc));

        atc = GameConfig.get<AchievementTypeConfig>("2");
        mDevelopedBtnNormal.setText(atc.name);
        mDevelopedBtnSelect.setText(atc.name);
        mDevelopedPoint.SetActive(mModel.IsRootTypeAchieveComp(atc));

        InitAllAchievementRed();
    }
    /// <summary>
    /// Kept separate because a reward claim refreshes category "4" through this method. Categories
    /// "1" and "2" are refreshed only through SetAchieveRed on the selected button.
    /// </summary>
    private void InitAllAchievementRed()
    {
        AchievementTypeConfig atc = GameConfig.get<AchievementTypeConfig>("4");
        mAchieveBtnNormal.setText(atc.name);
        mAchieveBtnSelect.setText(atc.name);
        mAchievePoint.SetActive(mModel.IsRootTypeAchieveComp(atc));

    }

    /// <summary>
    /// 初始化成就类型滚动列表
    /// </summary>
    private void OnInitAchieveType(params object[] args)
    {
        // args[0] is the row index. An index past the list logs an error and returns without
        // building a row.
        int index = (int)args[0];
        if (index >= mAchieveTypeData.Count)
        {
            Log.error("item错误");
            return;
        }
        AchieveTypeData ATData = mAchieveTypeData[index];
        GameObject obj = InitAchieveTypeItem(ATData, null);
        // The newly created row is stored in the scroll view's nodeList at its index.
        mAchieveTypeScroll.nodeList[index] = obj;
        // Row 0 becomes the selected child type, to match ShowAchieveType, which displays
        // mAchieveTypeData[0]. This step is needed because InitAchieveTypeItem compared against
        // the old mLastSlectId and switched this highlight off.
        if(index == 0) {
            mLastSelectAchieve = obj.transform;
            obj.transform.Find("select").gameObject.SetActive(true);
            mLastSlectId = ATData.id;
        }
    }

    /// <summary>
    /// 更新成就类型滚动列表
    /// </summary>
    private void OnUpdateAchieveType(params object[] args)
    {
        // args[1] carries an existing row object. Passing it makes InitAchieveTypeItem refill that
        // row rather than clone a new one.
        int index = (int)args[0];
        if (index >= mAchieveTypeData.Count)
        {
            Log.error("item错误");
            return;
        }
        AchieveTypeData ATData = mAchieveTypeData[index];
        GameObject obj = (GameObject)args[1];
        InitAchieveTypeItem(ATData, obj);
    }

    /// <summary>
    /// 初始化成就类型预设
    /// </summary>
    private GameObject InitAchieveTypeItem(AchieveTypeData data, GameObject obj)
    {
        // A null row means a fresh clone of mBtnItem under the scroll view. SetActive(true) makes
        // the row visible whether it was cloned or reused.
        if (obj == null) obj = NGUITools.AddChild(mAchieveTypeScroll.gameObject, mBtnItem);

        obj.SetActive(true);

        Transform tran = obj.transform;
        tran.Find("icon").GetComponent<FUITexture>().load(data.con.icon);
        tran.Find("name").GetComponent<FUILabel>().setText(data.con.name);
        // The highlight follows the stored id, not the object, so a reused row shows the right
        // state for its current data.
        if (data.id != mLastSlectId) tran.Find("select").gameObject.SetActive(false);
        else tran.Find("select").gameObject.SetActive(true);
        GameObject points = tran.Find("point").gameObject;
        points.SetActive(data.isRed);

        // The click handler is replaced on every fill, and the closure captures this data. A
        // reused row therefore acts for what it shows now: it updates mLastSlectId and mCurATData
        // and rebuilds the right list.
        tran.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            if (AchieveBtnStateChange(tran, data.id))
            {
                mLastSlectId = data.id;
                mCurATData = data;
                ShowAchieve(data.id);
            }
        };

        return obj;
    }

    /// <summary>
    /// 初始化成就滚动条
    /// </summary>
    private void OnInitAchieve(params object[] args)
    {
        // Works like OnInitAchieveType, but for the achievement list. It builds a new row and
        // records it in nodeList.
        int index = (int)args[0];
        if (index >= mAchieveSmallData.Count)
        {
            Log.error("item错误");
            return;
        }
        AchieveSmallData AData = mAchieveSmallData[index];
        GameObject obj = InitAchieveItem(AData, null);
        mAchieveScroll.nodeList[index] = obj;
    }

    /// <summary>
    /// 更新成就滚动条
    /// </summary>
    private void OnUpdateAchieve(params object[] args)
    {
        // args[1] is the existing row to refill with the data at args[0].
        int index = (int)args[0];
        if (index >= mAchieveSmallData.Count)
        {
            Log.error("item错误");
            return;
        }

        AchieveSmallData AData = mAchieveSmallData[index];
        GameObject obj = (GameObject)args[1];
        InitAchieveItem(AData, obj);

    }

    /// <summary>
    /// The guide model is told the achievement module has loaded once the list reports
    /// InitComplete.
    /// </summary>
    private void OnInitAchieveComplete(params object[] args)
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.AchievementView);
    }

    /// <summary>
    /// 初始化成就预设
    /// </summary>
    private GameObject InitAchieveItem(AchieveSmallData data, GameObject obj)
    {
        // The progress text depends on state. State 2 shows the had-get text. Other states show
        // progress and condition from the model, for example 3 and 10 give "3/10" inside the color
        // markup.
        if (obj == null) obj = NGUITools.AddChild(mAchieveScroll.gameObject, mAchieveItem);

        obj.SetActive(true);

        Transform tran = obj.transform;
        tran.Find("icon").GetComponent<FUITexture>().load(data.con.icon);
        tran.Find("name").GetComponent<FUILabel>().setText(data.con.name);
        tran.Find("progressTip").GetComponent<FUILabel>().setText(Lang.get("Achieve_progressTip"));
        FUILabel pro = tran.Find("progress").GetComponent<FUILabel>();
        if (data.state == 2)
            pro.setText("[29AF0A]" + Lang.get("Achieve_hadGet") + "[-]");
        else
            pro.setText("[5F330D]" + mModel.GetOneAchieveProgress(data.con) + "/" + mModel.GetAchieveCondition(data.con) + "[-]");
        FUILabel btnLabel = tran.Find("getBtn/label").GetComponent<FUILabel>();
        FUIButton getBtn = tran.Find("getBtn").GetComponent<FUIButton>();
        getBtn.gameObject.SetActive(true);
        // State 0 with no goto entries, or with "no" first, gives a disabled button labelled
        // Achieve_tips15. State 0 with a goto target gives an enabled go button. State 1 gives an
        // enabled claim button, and state 2 hides the button.
        if (data.state == 0)
        {
            if (data.con.AchievementGoto.Length == 0 || data.con.AchievementGoto[0] == "no")
            {
                getBtn.gameObject.SetActive(true);
                SetBtnEnable(false, getBtn);
                btnLabel.setText(Lang.get("Achieve_tips15"));
            }
            else
            {
                SetBtnEnable(true, getBtn);
                btnLabel.setText(Lang.get("activityGobtn"));
            }
        }
        else
        {
            if (data.state == 2)
                getBtn.gameObject.SetActive(false);
            else
                getBtn.gameObject.SetActive(true);

            SetBtnEnable(true, getBtn);
            btnLabel.setText(Lang.get("TaskSystemView_tips6"));
        }

        // data.state is read when the click happens. After a claim sets it to 2, further clicks on
        // this row fall through both branches and do nothing.
        getBtn.OnClickCallback = (go) =>
        {
            if (data.state == 0 && data.con.AchievementGoto.Length != 0 && !data.con.AchievementGoto[0].Equals("no"))
            {
                Gono(data);
            }
            else if (data.state == 1)
            {
                // The id is converted to an int for the request. All local updates wait for the
                // server callback.
                GameNetBase.getNet<AchievementNet>().OnGetAward(data.id.ToInt(), delegate ()
                {
                    //拿奖励
                    data.state = 2;
                    // The state was already set to 2, so the later re-sort moves this row behind
                    // the pending ones. The award popup opens under mContent, with or without an
                    // award list.
                    CommonGetAwardView awardView = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAwardView"), mContent);
                    if (data.con.award != null)
                    {
                        awardView.ShowAwards(data.con.award, null);
                    }
                    else
                        awardView.ShowAwards(null, null);

                    // A title is granted only when it is nonzero and not yet owned. It is added
                    // once to NewGetTitle and to HadGetTitle, then title properties and fighting
                    // power are recalculated.
                    if (data.con.title != 0 && !TitleModel.inst.HadGetTitle.ContainsKey(data.con.title.ToString()))
                    {
                        awardView.ShowTitle(data.con.title.ToString());
                        if (!TitleModel.inst.NewGetTitle.ContainsKey(data.con.title.ToString()))
                            TitleModel.inst.NewGetTitle.Add(data.con.title.ToString(), 1);
                        SetTitleRed();
                        //增加列表
                        TitleModel.inst.HadGetTitle.Add(data.con.title.ToString(), 1);
                        //初始化属性
                        TitleModel.inst.InitProp();

                        TitleModel.inst.UpdateAllFighting();
                    }
                    // The completion is recorded once, the root's count is recomputed, and then
                    // the selected left button, the selected child row and category "4" refresh
                    // their red points.
                    if (!mModel.HadCompleteAchieveDic.ContainsKey(data.id)) mModel.HadCompleteAchieveDic.Add(data.id, data.con);
                    mModel.InitCompleteCount(data.con.rootType);
                    SetAchieveRed();
                    InitAllAchievementRed();

                    // Re-sorting and rebuilding the whole list moves the claimed row behind the
                    // unclaimed ones.
                    mAchieveSmallData.Sort(AchieveSmallSort);
                    mAchieveScroll.cleanAll();
                    mAchieveScroll.reLoad(mAchieveSmallData.Count);

                });

            }
        };

        // The hadGet marker is shown only for state 2.
        tran.Find("hadGet").gameObject.SetActive(data.state == 2);

        UIGrid grid = tran.Find("grid").GetComponent<UIGrid>();
        InitAward(data.con.award, grid);

        InitTitle(tran, data);
        itemObj.Add(obj);
        return obj;
    }

    /// <summary>
    /// 初始化成就奖励
    /// </summary>
    private void InitAward(int[][] awards, UIGrid grid)
    {
        // The grid is cleared first, because rows are reused. Null awards leave it empty.
        Utils.clearChild(grid.transform);
        if (awards == null) return;
        for (int i = 0; i < awards.Length; i++)
        {
            CommonItem ci = GetWidgets<CommonItem>(mCommonItem.transform, grid.transform);

            // Each award widget is cloned from mCommonItem. The grid is repositioned in every load
            // callback, so the layout stays right as items finish loading.
            ItemUtils.LoadAwardItem(ci, awards[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, delegate (GameObject go, CommonInfo info)
            {
                grid.Reposition();
            });
        }
    }


    /// <summary>
    /// 初始化称号
    /// </summary>
    private void InitTitle(Transform tran, AchieveSmallData data)
    {
        // The title badge is hidden when the title is 0 or its TitleConfig is missing. Otherwise
        // its background, sprite, icon and name come from the config, and the sprite name is the
        // color plus "1".
        GameObject titleObj = tran.Find("titleBg").gameObject;
        if (data.con.title == 0)
        {
            titleObj.SetActive(false);
        }
        else
        {
            TitleConfig con = GameConfig.get<TitleConfig>(data.con.title.ToString());
            if (con == null)
            {
                titleObj.SetActive(false);
            }
            else
            {
                titleObj.SetActive(true);
                FUITexture tbg = tran.Find("titleBg").GetComponent<FUITexture>();
                tbg.Set_LoadedAutoPixel = true;
                tbg.load("Achievement/" + con.color);
                tran.Find("titleBg/bg").GetComponent<UISprite>().spriteName = con.color + "1";
                FUITexture icon = tran.Find("titleBg/icon").GetComponent<FUITexture>();
                icon.load(con.icon);
                FUILabel title = tran.Find("titleBg/title").GetComponent<FUILabel>();
                title.setText(con.name);
                GameUtils.SetTitleName(con.color, title);
                // Pressing the badge shows the title tooltip, and releasing it hides the tooltip.
                tbg.GetComponent<FUIButton>().onPressCallBack = (o, b) =>
                {
                    if (b)
                        ToolTipsManager.Instance.ShowTitleTips(tbg.gameObject, con);
                    else
                        ToolTipsManager.Instance.HidTitleTips();
                };
            }
        }
    }

    /// <summary>
    /// 初始化成就类型数据
    /// </summary>
    /// <param name="id">一级成就id</param>
    private void InitAchieveTypeData(string id)
    {
        // A missing root config returns before the list is cleared, so the previous rows remain.
        // Child types whose config is missing are skipped.
        AchievementTypeConfig atc = GameConfig.get<AchievementTypeConfig>(id);
        if (atc == null) return;

        mAchieveTypeData.Clear();

        for (int i = 0; i < atc.childType.Length; i++)
        {
            AchieveTypeData ATData = new AchieveTypeData();

            AchievementChildTypeConfig acd = GameConfig.get<AchievementChildTypeConfig>(atc.childType[i]);
            if (acd == null) continue;
            ATData.id = atc.childType[i];
            ATData.con = acd;
            ATData.isRed = mModel.IsOneTypeAchieveComp(acd);
            mAchieveTypeData.Add(ATData);
        }

        mAchieveTypeData.Sort(AchieveTypeSort);

    }

    /// <summary>
    /// 初始化小成就数据
    /// </summary>
    /// <param name="id">二级成就id</param>
    private void InitSmallAchieveData(string id)
    {
        // Works like InitAchieveTypeData, one level down. A missing child-type config keeps the
        // old list, and achievements without config are skipped.
        AchievementChildTypeConfig acd = GameConfig.get<AchievementChildTypeConfig>(id);
        if (acd == null) return;

        mAchieveSmallData.Clear();

        for (int i = 0; i < acd.childID.Length; i++)
        {
            AchieveSmallData ASData = new AchieveSmallData();
            AchievementConfig atc = GameConfig.get<AchievementConfig>(acd.childID[i] + "");
            if (atc == null) continue;
            ASData.id = atc.id;
            ASData.con = atc;
            ASData.state = mModel.GetOneAchieveState(atc);
            mAchieveSmallData.Add(ASData);
        }

        mAchieveSmallData.Sort(AchieveSmallSort);

    }

    /// <summary>
    /// 成就类型排序
    /// </summary>
    private int AchieveTypeSort(AchieveTypeData d1, AchieveTypeData d2)
    {
        // Red rows come first, then ascending numeric id. For example, ids 3 (red), 1 and 2 sort
        // to 3, 1, 2.
        if (d1.id == d2.id)
            return 0;
        else if (d1.isRed && !d2.isRed)
            return -1;
        else if (d2.isRed && !d1.isRed)
            return 1;
        else if (d1.id.ToInt() < d2.id.ToInt())
            return -1;
        else
            return 1;

    }

    /// <summary>
    /// 小成就排序
    /// </summary>
    private int AchieveSmallSort(AchieveSmallData d1, AchieveSmallData d2)
    {
        // State 1 comes first, then 0, then 2, with ascending numeric id inside each group. For
        // example, (5, 0), (2, 2), (7, 1) and (3, 1) sort to 3, 7, 5, 2.
        if (d1.id == d2.id)
            return 0;
        else if (d1.state == 1 && d2.state != 1)
            return -1;
        else if (d2.state == 1 && d1.state != 1)
            return 1;
        else if (d1.state == 1 && d2.state == 1)
        {
            if (d1.id.ToInt() < d2.id.ToInt())
                return -1;
            else
                return 1;
        }
        else if (d1.state == 0 && d2.state != 0)
            return -1;
        else if (d2.state == 0 && d1.state != 0)
            return 1;
        else if (d1.id.ToInt() < d2.id.ToInt())
            return -1;
        else
            return 1;

    }

    /// <summary>
    /// 显示成就类型
    /// </summary>
    private void ShowAchieveType(string id)
    {
        // Requires the root category to give at least one child type, because its first entry is
        // shown at once. The highlight and mLastSlectId for that entry are set by
        // OnInitAchieveType at index 0.
        mAchieveTypeScroll.cleanAll();
        InitAchieveTypeData(id);
        mAchieveTypeScroll.reLoad(mAchieveTypeData.Count);
        ShowAchieve(mAchieveTypeData[0].id);
        mCurATData = mAchieveTypeData[0];
    }

    /// <summary>
    /// 显示小成就
    /// </summary>
    private void ShowAchieve(string id)
    {
        // Clears the right list, refills mAchieveSmallData for this child type, then reloads with
        // the new count.
        mAchieveScroll.cleanAll();
        InitSmallAchieveData(id);
        mAchieveScroll.reLoad(mAchieveSmallData.Count);

    }

    /// <summary>
    /// 称号红点
    /// </summary>
    private void SetTitleRed()
    {
        bool b = TitleModel.inst.IsRedPoint();
        mTitlePoint.SetActive(b);
    }

    /// <summary>
    /// 设置成就红点
    /// </summary>
    private void SetAchieveRed()
    {
        // Uses mCurATData, which ShowAchieveType or a row click sets. Only the selected left
        // button and the selected child row are updated, and isRed is stored so rebuilt rows show
        // the new value.
        bool b = mModel.IsRootTypeAchieveComp(mCurATData.con.rootId);
        if (mLastSelectLeft != null) mLastSelectLeft.Find("redPoint").gameObject.SetActive(b);
        b = mModel.IsOneTypeAchieveComp(mCurATData.id);
        if (mLastSelectAchieve != null) mLastSelectAchieve.Find("point").gameObject.SetActive(b);
        mCurATData.isRed = b;
    }

    /// <summary>
    /// 设置按钮可用
    /// </summary>
    private void SetBtnEnable(bool isEnable, FUIButton btn)
    {
        Color color = Color.white;
        // The disabled state blacks out the sprite and default color. The enabled branch restores
        // them to white.
        if (!isEnable)
        {
            btn.SetBttonDisableState(UIButtonColor.State.Disabled);
            btn.defaultColor = Color.black;
            btn.GetComponent<UISprite>().color = Color.black;
        }
        else
        {
            btn.defaultColor = color;
            btn.GetComponent<UISprite>().color = color;
            btn.SetBttonDisableState(UIButtonColor.State.Normal);
        }
    }

    /// <summary>
    /// 称号获得红点更新
    /// </summary>
    private void OnTitleClose(params object[] args)
    {
        // Refreshes the title red point on TitleChange.
        SetTitleRed();
    }

    /// <summary>
    /// 跳转系统
    /// </summary>
    public void Gono(AchieveSmallData data)
    {

        // AchievementGoto[0] must be an eEventName name, because Enum.Parse throws an
        // ArgumentException for any other string.
        if (data.con.AchievementGoto.Length == 0)
        {
            Log.l(data.con.name + "未配置跳转路劲");
            return;
        }
        eEventName e = (eEventName)System.Enum.Parse(typeof(eEventName), data.con.AchievementGoto[0]);

        FunOpenData fod = null;
        // Five targets are first checked against the function-unlock data. A locked function shows
        // its tip and stops here.
        if (e == eEventName.ArenaViewShow)
        { fod = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena); }
        else if (e == eEventName.GalaxyBattleShow)
        { fod = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GalaxyBattle); }
        else if (e == eEventName.GuardAthenaIn)
        { fod = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena); }
        else if (e == eEventName.ArenaMoreViewShow)
        { fod = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ArenaMore); }
        else if (e == eEventName.HonourWarShow)
        {
            fod = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);
        }
        if (fod != null && fod.Flag == false)
        {
            //提示系统
            GlobalEvent.dispatch(eEventName.SmallTipsShow, fod.TipStr, Vector3.zero);
            return;
        }
        object obj = null;
        // The style stays PT unless the goto is LevelShow with "JY" second and the JY chapter
        // check passes. A failed check shows its tip and returns.
        LevelStyle style = LevelStyle.PT;
        // With two or more entries, LevelShow closes the achievement view unless the style is JY.
        // With a single entry, the level view is closed unless the target is a level or gold
        // screen, and three targets close the achievement view.
        if (data.con.AchievementGoto.Length > 1)
        {
            if (data.con.AchievementGoto[0].Equals("LevelShow"))
            {
                if (data.con.AchievementGoto[1].Equals("JY"))
                {
                    style = (LevelStyle)System.Enum.Parse(typeof(LevelStyle), data.con.AchievementGoto[1]);
                    string tip = string.Empty;
                    if (!LevelModel.inst.CheckJYChaper(out tip))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, tip);
                        return;
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.AchieveViewClose);
                }
            }
        }
        else if (data.con.AchievementGoto.Length != 0)
        {
            if (!data.con.AchievementGoto[0].Equals("LevelShow") && !data.con.AchievementGoto[0].Equals("LevelDescShow") && !data.con.AchievementGoto[0].Equals("GoldPointingShow"))
                //所有跳转菜单都要关闭知识界面
                GlobalEvent.dispatch(eEventName.LevelClose);
            if (data.con.AchievementGoto[0].Equals("LevelShow") || data.con.AchievementGoto[0].Equals("LevelDescShow") ||
            data.con.AchievementGoto[0].Equals("ArenaMoreViewShow"))
            {
                GlobalEvent.dispatch(eEventName.AchieveViewClose);
            }
        }

        // For level targets, JY takes the level id from the third entry and PT from the second.
        // For example, {"LevelShow", "JY", "101"} gives JY with level "101", and a closed level
        // shows a tip and returns.
        if (e == eEventName.LevelShow || e == eEventName.LevelDescShow)
        {
            LevelShowInfo data1 = new LevelShowInfo();
            data1.style = style;
            if (data1.style.Equals(LevelStyle.JY) && data.con.AchievementGoto.Length > 2)
            {
                data1.levelId = data.con.AchievementGoto[2];
                if (!LevelModel.inst.CheckLevelOpen(data1.levelId))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_currentChapterNotOpen"), Vector3.zero);
                    return;
                }
            }
            else if (data1.style.Equals(LevelStyle.PT) && data.con.AchievementGoto.Length > 1)
            {
                data1.levelId = data.con.AchievementGoto[1];
                if (!LevelModel.inst.CheckLevelOpen(data1.levelId))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_currentChapterNotOpen"), Vector3.zero);
                    return;
                }
            }
            // The target event is dispatched with a SyncUiEvent, and TryFinish is called right
            // after the dispatch.
            SyncUiEvent _obj22 = new SyncUiEvent(data1);
            GlobalEvent.dispatch(e, _obj22);
            _obj22.TryFinish();
        } else
        {
            SyncUiEvent _obj = null;

            if (obj != null)
                _obj = new SyncUiEvent(obj);
            else
                _obj = new SyncUiEvent();

            if (e == eEventName.BossFightViewShow)
            {
                GlobalEvent.dispatch(e, _obj);
                _obj.TryFinish();
            }
            else
            {
                GlobalEvent.dispatch(e, _obj);
                _obj.TryFinish();
            }
        }

        // For every target except SociatySystemShow, WindowTypeHandle is subscribed to ViewShow
        // with the flag true.
        if (e != eEventName.SociatySystemShow)
            GlobalEvent.add(eEventName.ViewShow, WindowTypeHandle, true);
    }

    /// <summary>
    /// When the next view shown is a Window, the achievement view closes, after that view's
    /// AsyncCombiner completes if it has one. Views of other types leave it open.
    /// </summary>
    private void WindowTypeHandle(params object[] args)
    {
        BaseView view = (BaseView)args[0];
        if (view.ViewInfo.ViewType == eViewType.Window)
        {
            if (view.AsyncCombiner != null)
            {
                view.AsyncCombiner.AddCompletionCall(() =>
                {
                    GlobalEvent.dispatch(eEventName.AchieveViewClose);
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.AchieveViewClose);
            }
        }
    }
}
