/*
 * Drives the cloth screen for one partner role. Each ShowClothView pass stores the role id in the
 * shared ClothModel singleton, loads or refreshes the cloth detail prefab, and fills the title and
 * left panel from the model's role, stole config and stole data. It then puts either the making
 * page or the star-up page under the Progress node, depending on the role's level and whether the
 * stole is made. Piece pages (active, strength, evolution, piece star-up) are children of this
 * view; they are reused by finding their "(Clone)" objects and can be reopened from history data
 * or from a pending helper jump. The panel is hidden in Awake, and only the completion call of the
 * AsyncCombiner created there makes it visible again and calls Finish; each show pass hands that
 * combiner one handle per loading step.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using static Def;
using System.Collections.Generic;

public class ClothView : BaseViewWidgets {
    /// <summary>
    /// These page fields remember which piece page was opened last; ShowClothView checks which one
    /// is non-null to decide which page to refresh after the data changes.
    /// </summary>
    private ClothActiveView mClothActiveView = null;
    private ClothStrengthView mStoleStrengthView = null;
    private ClothEvolutionView mClothEvolutionView = null;
    private ClothStrengthAnUpView mClothStrengthAnUpView = null;
    /// <summary>
    /// A plain object created in Awake rather than a found widget; it fills the loaded cloth prefab
    /// through UpdateData and plays its effect through ShowTX.
    /// </summary>
    private ClothInfoView mClothInfoView;
    private ClothUpStarView mClothUpStarView;
    private ClothZhiZuoView mClothZhiZuoView;
    /// <summary>
    /// The shared ClothModel singleton, assigned in Awake; the current role, config and stole data
    /// are all read through it.
    /// </summary>
    private ClothModel mModel;
    private GameObject mClothInfo;
    private GameObject mProgress;
    private UISprite mClothSkill;
    private FUIButton mClothSkillBtn;
    private UISprite mClothGongM;
    private FUIButton mClothGongMBtn;
    private GameObject mStarContent;
    private GameObject mFight;
    private FUILabel mFightNum;
    private GameObject mTitle;
    private GameObject mMakeOk;
    private FUILabel mName;
    private UILabel mIsMaxStar;
    private UILabel mProp;
    private FUILabel mClothName;
    public GameObject mRedPoint;
    public UISprite mMakeYOrN;
    public FUILabel mStoleHasMake;
    public FUILabel mPieceLv;
    public GameObject mShengji;
    public Transform mStagePlusTemp;

    private ClothSkillView mClothSkillView;
    private ClothGongMingView mClothGongMingView;

    /// <summary>
    /// Root of the loaded cloth prefab; while it is set, refresh passes update it in place instead
    /// of loading it again.
    /// </summary>
    private Transform mClothInfoTrans;

    /// <summary>
    /// Created once in Awake and reused by every ShowClothView pass; its completion call reveals
    /// the panel and finishes the view.
    /// </summary>
    private AsyncCombiner mCombiner;

    /// <summary>
    /// Set only while the piece star-up page is the current piece page; the strength and evolution
    /// pages clear it, which steers ShowClothView's refresh branch.
    /// </summary>
    private ClothPieceUpStarView mClothPieceUpStarView;

    protected override void Awake() {
        base.Awake();
        mClothInfoView = new ClothInfoView();
        mClothInfo = transform.Find("ClothInfo").gameObject;
        mProgress = transform.Find("Progress").gameObject;
        string path = "Content/";
        mClothSkill = Utils.FindObj<UISprite>(transform, path + "LeftContent/ClothSkill");
        mClothGongM = Utils.FindObj<UISprite>(transform, path + "LeftContent/ClothGongM");
        mClothSkillBtn = Utils.FindObj<FUIButton>(mClothSkill.transform, "Icon");
        mClothGongMBtn = Utils.FindObj<FUIButton>(mClothGongM.transform, "Icon");
        mStarContent = transform.Find(path + "StarContent").gameObject;
        mFight = transform.Find(path + "LeftContent/Fight").gameObject;
        mFightNum = find<FUILabel>(mFight, "Num");
        mTitle = transform.Find(path + "Title").gameObject;
        mIsMaxStar = Utils.FindObj<UILabel>(mTitle.transform, "IsMaxStar");
        mProp = Utils.FindObj<UILabel>(mTitle.transform, "Prop");
        mMakeOk = transform.Find(path + "MakeOk").gameObject;
        mShengji=transform.Find(path + "shengji").gameObject;
        mName = Utils.FindObj<FUILabel>(transform, path + "LeftContent/Name");
        mClothName = Utils.FindObj<FUILabel>(transform, path + "LeftContent/ClothName");
        mRedPoint = transform.Find(path + "RedPoint").gameObject;
        mMakeYOrN = Utils.FindObj<UISprite>(transform, path + "MakeYOrN");
        mStoleHasMake = Utils.FindObj<FUILabel>(transform, path + "HasMake");
        mPieceLv = Utils.FindObj<FUILabel>(transform, path + "PieceLv");
        // The StagePlus template comes from the shared transform table, not from this view's
        // children.
        mStagePlusTemp = ViewInfo.TransfDic["StagePlus"];
        mModel = ClothModel.Inst;
        // The max-star and property labels start hidden; ShowClothUpStar turns them on when a made
        // stole is shown.
        mIsMaxStar.gameObject.SetActive(false);
        mProp.gameObject.SetActive(false);
        // The panel is hidden until the combiner completes, so half-filled content is not seen
        // while the prefab and pages load.
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;
        //同时加载玩家属性信息和属性列表数据
        mCombiner = new AsyncCombiner();
        // On completion the panel becomes visible, a coroutine keeps it visible over the next
        // frames, and Finish reports the view as ready.
        mCombiner.AddCompletionCall(delegate () {
            panel.AlphaVisible = true;
            StartCoroutine(updatePanelAlpha(panel));//为了解决界面UIAna动画和布局调整冲突的问题
            Finish();
        });
    }

    //添加点击事件
    protected override void Start() {
        // Click handlers and localized texts are set here, after Awake has found the nodes; the
        // fight-update listener added below is removed again in OnDestroy.
        base.Start();
        mClothSkillBtn.OnClickCallback = (go) => { OnClothSkillClick(go); };
        mClothGongMBtn.OnClickCallback = (go) => { OnClothGongMClick(go); };
        mStoleHasMake.text = Lang.get("StoleHasMake");
        mTitle.transform.Find("Locke").GetComponent<UILabel>().text=Lang.get("tips_notProduct");
        GlobalEvent.add(eRoleDataEvent.RoleFightingUpdate, onHeroFightValueChange);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the same handler that Start added, so a destroyed view no longer receives fight
        // updates.
        GlobalEvent.remove(eRoleDataEvent.RoleFightingUpdate, onHeroFightValueChange);
    }

    /// <summary>
    /// Re-sets the panel's visibility on each of the ten frames after completion, because the
    /// existing comment notes that the UI animation and the layout adjustment conflict.
    /// </summary>
    private IEnumerator updatePanelAlpha(UIPanel panel) {
        //为了解决UIAna动画和布局调整冲突的问题
        for (int i = 0; i < 10; i++) {
            // yield return 0 waits one frame before each re-set.
            yield return 0;
            panel.AlphaVisible = true;
        }
    }

    // 每次界面展示时派发事件，使GuideMask知道当前界面上有哪些窗口需要mask化。界面关闭时不需要派发事件，因为界面关闭时mask自动关闭了
    protected override void OnShow() {
        // Every show runs the guide masking step and the one-time entry tip; hiding the view
        // dispatches nothing.
        base.OnShow();
        GuideDoSomething();
        IsStartAlert();
    }

    /// <summary>
    /// 第一次进入时的提醒
    /// </summary>
    private void IsStartAlert()
    {
        // The marker is stored in PlayerPrefs under the model's key; once it has a value, the tip
        // is never checked again.
        string path = ClothModel.Inst.oneKeySavePath;
        string noRemiderData = PlayerPrefs.GetString(path);
        if (string.IsNullOrEmpty(noRemiderData))
        {
            // Loads opening condition row "4"; each condition entry holds a VIP value at index 0
            // and a level value at index 1.
            OpenConditionsConfig config = GameConfig.get<OpenConditionsConfig>("4");
            int Vip = 0;
            int LV = 0;
            // Each pass overwrites both values, so only the last entry's pair is used, and with no
            // entries both stay 0. Example: a last entry of ["3","40"] with VIP 1 and level 45
            // fails the VIP test but passes the level test.
            for (int i = 0; i < config.conditions.Length; i++)
            {
                Vip = config.conditions[i][0].ToInt();
                LV = config.conditions[i][1].ToInt();
            }
            // Meeting either threshold is enough. The marker is written only when a tip is shown,
            // so a player below both thresholds is checked again on the next show.
            if (UserInfoModel.inst.vip >= Vip)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("OtherResMicrocosm_clothall"), Vector3.zero);
                PlayerPrefs.SetString(path, "clothview");
            }
            else if (UserInfoModel.inst.Lv >= LV)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("OtherResMicrocosm_clothall"), Vector3.zero);
                PlayerPrefs.SetString(path, "clothview");
            }
        }
    }

    /// <summary>
    /// 检测新手相关的东西
    /// </summary>
    private void GuideDoSomething()
    {
        /**************************** 下面一行表示，如果当前引导的阶段达到查看圣衣升级页面，则mask全体圣衣升级界面的内容 *****************/
        if (GuideModel.inst.CheckClothMask())//引导显示限制，不用mask整个圣衣界面
            GlobalEvent.dispatch(eEventName.GuideForEnableMask, true);
        // Tells the guide system this module has loaded; this runs on every show, whether or not
        // the mask was requested above.
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ClothView);
    }

    /// <summary>
    /// Raises the piece-can-strengthen guide event only when the model reports the fixed piece id
    /// "100001" as upgradable for this role.
    /// </summary>
    private void GuideCheckPieceCanStrength(RoleData role) {
        if (ClothModel.Inst.CheckCanStrength(role.Sid, "100001")) {
            GlobalEvent.dispatch(eEventName.ClothViewPieceCanStrength);
        }
    }

    // 刷新模块
    // roleID：伙伴sid
    // isRefresh：是否是刷新（值为false：新打开模块，值为true：模块内的界面刷新）
    // historyData:之前的历史记录
    public void ShowClothView(string roleID, bool isRefresh = false, object[] historyData = null) {
        //界面已经销毁，不再进入该流程
        if (!this) {
            // When the component is already destroyed, the shared combiner is still refreshed
            // before the flow stops, so the handles already handed out are not left behind.
            mCombiner.RefreshAsyncHandles();
            return;
        }

        // This must come first, because every model accessor below resolves the role, config and
        // stole data from this id.
        mModel.mRoleID = roleID;
        // Each loading step gets its own handle from the shared combiner; RefreshAsyncHandles at
        // the end runs only after all handles of this pass exist.
        LoadAndShowClothInfo(isRefresh, mCombiner.CreateAsyncHandle());
        SetContentShow();
        //如果已开启圣衣,则显示制作或升星
        if (mModel.MRoleData().Lv >= mModel.MStoleConfig().needLevel) {
            if (mModel.MStoleData() != null) {
                if (mModel.MStoleData().IsMakeUp) {
                    // The star row is shown only for made stoles; SetContentShow hid it just
                    // before.
                    mStarContent.SetActive(true);
                    ShowClothUpStar(mCombiner.CreateAsyncHandle());
                    
                }
                else {
                    ShowClothZhiZuo(mCombiner.CreateAsyncHandle());
                    
                }
            }
            else {
                ShowClothZhiZuo(mCombiner.CreateAsyncHandle());
            }
        }
        else {
            // For a locked role, any pages left from an earlier role are closed and the Progress
            // node's children are cleared.
            if (mClothZhiZuoView != null) {
                mClothZhiZuoView.Close();
            }
            if (mClothUpStarView != null) {
                mClothUpStarView.Close();
            }
            Utils.clearChild(mProgress.transform);
        }

        //显示圣衣领悟和重置页面
        if (historyData != null && historyData.Length == 6 && historyData[5] != null) {
            historyData = (object[])historyData[5];
            if (historyData[0].ToString().ToInt() == 0) {
                ShowClothActiveView((StolePieceConfig)historyData[1]);
            }
            else if (historyData[0].ToString().ToInt() == 1) {
                ShowClothEvolutionView((StolePiece)historyData[1]);
            }
            else if (historyData[0].ToString().ToInt() == 2) {
                ShowClothPiececUpStarView((StolePiece)historyData[1]);
            }
            else if (historyData[0].ToString().ToInt() == 3) {
                //合成界面直接去总览
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
            }
            else if (historyData[0].ToString().ToInt() == 4) {
                ShowClothStrengthView((StolePiece)historyData[1]);
            }
        }
        else
        {
            // The guide piece check runs only when no page is being restored from history.
            GuideCheckPieceCanStrength(mModel.MRoleData());
        }
        //根据引导 自动显示配件界面
        if (!string.IsNullOrEmpty(HelperModel.inst.mStolePieceId) && (GuideModel.inst.CheckGuideFinish("27002") || GuideModel.inst.CheckGuideFinish("27102"))) {
            string tempStolePieceId = HelperModel.inst.mStolePieceId;
            HelperModel.inst.mStolePieceId = "";
            // The current piece id is updated so the refresh step below and the opened page both
            // work on this piece.
            ClothModel.Inst.m_curStolePieceId = tempStolePieceId;
            StolePiece stolePiecInfo = mModel.MStoleData().GetStolePiece(tempStolePieceId);
            RoleData role = BagModel.inst.GetRoleDataBySid(roleID);
            // The part-list row is chosen by the role's AddQualifications, and falls back to row 0
            // when the role is not in the bag.
            int num = 0;
            if (role != null)
                num = role.AddQualifications;
            int pieceCount = mModel.MStoleConfig().partIds[num].Length;
            int indexInCurrentList = 0;
            // This stores the 1-based position of the piece, and 0 when it is not found. Example:
            // row [p1,p2,p3] with id p2 gives 2.
            for (int i = 0; i < pieceCount; i++)
            {
                if (mModel.MStoleConfig().partIds[num][i] == tempStolePieceId)
                {
                    indexInCurrentList = i + 1;
                    break;
                }
            }
            ClothModel.Inst.CurrentCallBackIndex = indexInCurrentList;
            // Helper types other than strengthen and advanced set the index but open no page.
            if (HelperModel.inst.mStoleType == HelperType.StolePartsStrengthen)
                ShowClothStrengthView(stolePiecInfo);
            else if (HelperModel.inst.mStoleType == HelperType.StolePartsAdvanced)
                ShowClothEvolutionView(stolePiecInfo);
        }
        // Refreshes whichever piece page is open after a data change. The piece star-up page is
        // checked first, then strength or evolution, then the active page.
        StolePiece pieceInfo = mModel.MStoleData() != null ? mModel.MStoleData().GetStolePiece(ClothModel.Inst.m_curStolePieceId) : null;
        if (pieceInfo != null) {
            if (null != mClothPieceUpStarView) {
                // A piece that has reached max star leaves the star-up page as it is.
                if (!pieceInfo.IsMaxStar)
                mClothPieceUpStarView.InitEvolution(mModel.MStoleData(),pieceInfo);
            }
            else if (null != mStoleStrengthView || null != mClothEvolutionView) {
                // The model decides whether the piece now belongs on the evolution page, so an
                // open strength page can switch to evolution after an upgrade, and back.
                if (ClothModel.Inst.CheckStolePieceIsShowEvlotion(pieceInfo)) {
                    ShowClothEvolutionView(pieceInfo);
                }
                else {
                    ShowClothStrengthView(pieceInfo);
                }
            }
            else if (null != mClothActiveView) {
                StolePieceConfig config = GameConfig.get<StolePieceConfig>(ClothModel.Inst.m_curStolePieceId);
                // Once the piece is active, the active page closes and a success tip is built from
                // the config name; otherwise the page is re-initialized.
                if (pieceInfo.IsActive) {
                    mClothActiveView.Close();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, config.name + Lang.get("tips_productSuccess"), Vector3.zero);
                }
                else {
                    mClothActiveView.InitStoleActiveView(config, this);
                }
            }
        }
        else {
            // Without stole data only the active page is refreshed, using the config of the
            // current piece id.
            if (null != mClothActiveView) {
                StolePieceConfig config = GameConfig.get<StolePieceConfig>(ClothModel.Inst.m_curStolePieceId);
                mClothActiveView.InitStoleActiveView(config, this);
            }
        }
        // Runs after every handle of this pass has been created.
        mCombiner.RefreshAsyncHandles();
    }

    //刷新数据
    public void RefreshData() {
        // Sets the hero-role refresh flag, then re-runs the show with isRefresh, which keeps an
        // already loaded cloth prefab.
        HeroRoleModel.inst.mIsRefresh = true;
        ShowClothView(mModel.mRoleID, true);
        
    }


    //加载圣衣并刷新信息
    private void LoadAndShowClothInfo(bool isRefresh, AsyncCombiner.AsyncHandle handle) {
        // The handle is still finished when the component is destroyed, so the outer combiner is
        // not left holding an open handle.
        if (this == null) {
            handle.Finish();
            return;
        }
        // The inner combiner's completion finishes the outer handle, so this step counts as done
        // only after its own load or update step finishes.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(new CallBack(handle.Finish));
        //模块校核可用
        if (isRefresh == false || null == mClothInfoTrans) {
            // Both the immediate and the deferred clear are called on the same node before the new
            // prefab is loaded under it.
            Utils.clearChildImmediate(mClothInfo.transform);
            Utils.clearChild(mClothInfo.transform);
            StoleConfig config = mModel.MStoleConfig();
            // The resource name defaults to MStoleID and is replaced by the config's first stoleId
            // entry when a config exists; the load path is "Cloth/" plus that name.
            string resName = mModel.MStoleID;
            if (config != null) {
                resName = config.stoleId[0];
            }
            Loader.getOtherRes("Cloth/" + resName, mClothInfo.transform, (go) => {
                // The load callback can arrive after the view is destroyed; it then returns
                // without touching the view.
                if (null == this)
                    return;
                LoadAndShowClothInfoComp(go, combiner.CreateAsyncHandle());
            });
        }
        else {
            //刷新圣衣具体信息
            mClothInfoView.UpdateData(mClothInfoTrans, this, combiner.CreateAsyncHandle());
        }
        // Runs after the single inner handle has been created in either branch.
        combiner.RefreshAsyncHandles();
    }

    //加载圣衣回调
    private void LoadAndShowClothInfoComp(GameObject obj, AsyncCombiner.AsyncHandle handle) {
        //加载完圣衣信息后，允许加战力动画和伙伴表演
        HeroRoleView roleView = Facade.getModuleView<HeroRoleController, HeroRoleView>();
        // The hero role view is marked as loaded before the null check, so its fight animation and
        // partner display are allowed even when the prefab failed to load.
        if (null != roleView) {
			roleView.m_loadComplete = true;
        }

        // With no prefab, an error naming the stole id is logged and the handle finished;
        // mClothInfoTrans is not set here.
        if (obj == null)
        {
            Log.error("圣衣ID：" + mModel.MStoleID+"未配置");
            handle.Finish();
            return;
        }
        Debug.Log("圣衣ID：" + mModel.MStoleID);
        // Cached so that later refresh passes update this instance instead of reloading it.
        mClothInfoTrans = obj.transform;
        //圣衣具体信息显示
        mClothInfoView.UpdateData(obj.transform, this, handle);
    }

    //刷新基础信息
    private void SetContentShow() {
        // Resets the max-star label, property label and star row on every pass; ShowClothView's
        // later steps turn them back on when the stole state calls for it.
        if (this == null)
            return;
        Utils.FindObj<UILabel>(mTitle.transform, "Name").text = mModel.MStoleConfig().name;
        Utils.FindObj<UILabel>(mTitle.transform, "Info").text = Lang.get("StolTip1", mModel.MStoleConfig().needLevel.ToString());
        mIsMaxStar.gameObject.SetActive(false);
        mProp.gameObject.SetActive(false);
        mStarContent.SetActive(false);
        //玩家相关信息
        RoleData roleData = mModel.MRoleData();
        mName.text = roleData.GetName(true);

        GameUtils.SetFUILabelPropByStage1(roleData.Stage, mName, true);
        // The fight label shows 0 when the model has no role data.
        mFightNum.text = (mModel.MRoleData() != null ? mModel.MRoleData().Fighting : 0).ToString();

        //如果未开启圣衣id,则显示初始信息
        if (mModel.MRoleData().Lv < mModel.MStoleConfig().needLevel) {
            mClothSkill.gameObject.SetActive(false);
            mClothGongM.gameObject.SetActive(false);
            mStarContent.gameObject.SetActive(false);
            mClothName.gameObject.SetActive(false);
            transform.Find("Content/LeftContent/Line2").gameObject.SetActive(false);
            mTitle.transform.Find("Locke").gameObject.SetActive(false);
            mTitle.transform.Find("Info").gameObject.SetActive(true);
        }
        else {
            // CheckFunOpen is given each node and returns whether that function is open; the Line2
            // separator is shown when at least one of them is open.
            bool clothSkill= FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothSkill, mClothSkill.gameObject);
            bool clothGm2= FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothResonance, mClothGongM.gameObject);
            if (!clothSkill && !clothGm2)
            {
                transform.Find("Content/LeftContent/Line2").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Content/LeftContent/Line2").gameObject.SetActive(true);
            }
            // Line2 is then checked once more against the resonance function alone, after the
            // decision above.
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothResonance, transform.Find("Content/LeftContent/Line2").gameObject);
            mFight.gameObject.SetActive(true);
            mTitle.transform.Find("Info").gameObject.SetActive(false);
            mClothName.gameObject.SetActive(true);
            UILabel clothSkillNum = Utils.FindObj<UILabel>(mClothSkill.transform, "Num");
            UILabel clothGongMNum = Utils.FindObj<UILabel>(mClothGongM.transform, "Num");

            // Icon names are built from the stole type, e.g. type 2 gives "cloth_gm_2". The same
            // name goes on the sprite and on the button's normal sprite.
            Utils.FindObj<UISprite>(mClothGongM.transform, "Icon").spriteName = "cloth_gm_" + mModel.MStoleConfig().type;
            Utils.FindObj<FUIButton>(mClothGongM.transform, "Icon").normalSprite = "cloth_gm_" + mModel.MStoleConfig().type;
            Utils.FindObj<UISprite>(mClothName.transform, "Icon").spriteName = "cloth_gm_" + mModel.MStoleConfig().type;
            mClothName.text = mModel.MStoleConfig().GmName;
            // The denominator cou comes from the role's current response effect, and stays 0 when
            // there is none.
            StoleResponseConfig couConfig = mModel.GetRoleCurrentResponseEffect(mModel.mRoleID);
            int cou = 0;
            if (couConfig != null) {
                cou = couConfig.count;
            }
            if (mModel.MStoleData() == null) {
                clothSkillNum.text = "0/" + cou;
                clothGongMNum.text = "0/5";
                mTitle.transform.Find("Locke").gameObject.SetActive(true);
            }
            else {
                // With stole data, the skill counter shows the current star out of 5, and the
                // resonance counter shows how many same-type stoles the called roles have out of
                // cou, e.g. 3 of 6 gives "3/6". The lock label stays visible until the stole is
                // made.
                clothSkillNum.text = mModel.MStoleData().CurrentStar + "/5";
                List<StoleConfig> originalList = mModel.GetStoleResponseInHasCallRoleListByStoleType(mModel.MStoleConfig().type);
                int record = originalList.Count;
                clothGongMNum.text = record + "/" + cou;
                if (mModel.MStoleData().IsMakeUp)
                {
                    mTitle.transform.Find("Locke").gameObject.SetActive(false);
                }
                else
                {
                    mTitle.transform.Find("Locke").gameObject.SetActive(true);
                }
                
            }
            // After the labels, the star row is drawn, then the model recomputes the cloth
            // properties and the role's stole property.
            SetContentStarShow();
            mModel.UpdateClothAllProp(roleData.Sid);
            mModel.MRoleData().OnUpdateProp(Def.ePropType.Stole);
        }
    }

    //刷新星数
    private void SetContentStarShow() {
        // The star nodes are named "1" to "5", and node i is lit when the star count is at least
        // i. Example: 3 stars light nodes 1 to 3 and grey out 4 and 5.
        UIGrid grid = Utils.FindObj<UIGrid>(mStarContent.transform, "Grid");
        //读取数据
        int starNum = 0;
        if (mModel.MStoleData() != null) {
            starNum = mModel.MStoleData().CurrentStar;
        }
        for (int i = 1; i < 6; i++) {
            UISprite sprite = grid.transform.Find("" + i).gameObject.GetComponent<UISprite>();
            if (starNum >= i) {
                sprite.spriteName = "star_new";
            }
            else {
                sprite.spriteName = "star_new_grey";
            }
        }
        // repositionNow asks the grid to lay out its children again after the sprites change.
        grid.repositionNow = true;
    }

    //升星特效
    public void ShowStarTx() {
        // Activates the star node named after the current star and its TX effect, then hides TX
        // after 3 seconds if both the view and the effect still exist.
        if (mModel.MStoleData() != null) {
            GameObject goStar = Utils.FindObj<UIGrid>(mStarContent.transform, "Grid").transform.Find("" + (mModel.MStoleData().CurrentStar)).gameObject;
            goStar.SetActive(true);
            GameObject goTx = goStar.transform.Find("TX").gameObject;
            goTx.SetActive(true);
            SetTimeout.add(3f, () => {
                if (null != this && goTx) goTx.SetActive(false);
            });
        }
    }

    public void RefreshStar() {
        // Hides the whole star row at zero stars; otherwise only the node for the current star is
        // activated and the others are left as they are.
        if (mModel.MStoleData() != null) {
            if (mModel.MStoleData().CurrentStar <= 0) {
                mStarContent.gameObject.SetActive(false);
            }
            else {
                GameObject goStar = Utils.FindObj<UIGrid>(mStarContent.transform, "Grid").transform.Find("" + (mModel.MStoleData().CurrentStar)).gameObject;
                goStar.SetActive(true);
            }
        }
    }

    //显示圣衣制作
    private void ShowClothZhiZuo(AsyncCombiner.AsyncHandle handle) {
        // The making and star-up pages share the Progress node, so opening one closes the other.
        // The making page is created once and updated on every call, and the handle finishes right
        // after UpdateData returns.
        if (mClothUpStarView != null) {
            mClothUpStarView.Close();
        }
        if (mClothZhiZuoView == null) {
            ClothZhiZuoView clothZhiZuoView = GetWidgets<ClothZhiZuoView>(ViewInfo.TransfDic["ClothZhiZuoView"], mProgress.transform);
            mClothZhiZuoView = clothZhiZuoView;
            mClothZhiZuoView.UpdateData(this);
            handle.Finish();
        }
        else {
            mClothZhiZuoView.UpdateData(this);
            handle.Finish();
        }       
    }
    //显示圣衣升星界面
    private void ShowClothUpStar(AsyncCombiner.AsyncHandle handle) {
        if (mClothZhiZuoView != null) {
            mClothZhiZuoView.Close();
        }
        RoleData roleData = mModel.MRoleData();
        // Skill config key: the stoleId entry for the role's AddQualifications (entry 0 when there
        // is no role) plus the current star, e.g. "S" at star 3 gives "S3".
        string clothStr = mModel.MStoleData().baseData.stoleId[0];
        if (roleData != null)
            clothStr = mModel.MStoleData().baseData.stoleId[roleData.AddQualifications];
        string tempClothId = clothStr + mModel.MStoleData().CurrentStar;
        // At max star the star-up page closes and the max label and total property are shown
        // instead.
        if (mModel.MStoleData().IsMaxStar) {
            if (null != mClothUpStarView) {
                mClothUpStarView.Close();
            }
            mIsMaxStar.gameObject.SetActive(true);
            mProp.gameObject.SetActive(true);
            if (Config.contains("StoleSkillConfig", tempClothId)) {
                StoleSkillConfig config = GameConfig.get<StoleSkillConfig>(tempClothId);
                if (null != config) {
                    if (!string.IsNullOrEmpty(config.skillDes)) {
                        // The property text is the second '+'-separated part of skillDes, e.g.
                        // "Atk+10%" gives "10%". When no skill config exists, the label keeps its
                        // previous text.
                        mProp.text = Lang.get("StoleAllProp", config.skillDes.Split('+')[1]);
                    }
                    else
                        mProp.text = "";
                }
            }
            handle.Finish();
        }
        else {
            mProp.gameObject.SetActive(true);

            // Below max star, a star count of 0 or a missing or empty skill description falls back
            // to the star-up hint text.
            if (mModel.MStoleData().CurrentStar > 0) {
                if (Config.contains("StoleSkillConfig", tempClothId)) {
                    StoleSkillConfig config = GameConfig.get<StoleSkillConfig>(tempClothId);
                    if (null != config) {
                        if (!string.IsNullOrEmpty(config.skillDes)) {
                            mProp.text = Lang.get("StoleAllProp", config.skillDes.Split('+')[1]);
                        }
                        else
                            mProp.text = Lang.get("StoleHasUpStarCanGetProp");
                    } else
                        mProp.text = Lang.get("StoleHasUpStarCanGetProp");

                }
                else
                    mProp.text = Lang.get("StoleHasUpStarCanGetProp");
            }
            else
                mProp.text = Lang.get("StoleHasUpStarCanGetProp");
            // Next-star key: MStoleID plus the next star, e.g. star 2 gives MStoleID followed by
            // "3". The star-up page opens only when that config exists, and the handle is finished
            // in every branch.
            string configKeyStr = mModel.MStoleID + (mModel.MStoleData().CurrentStar + 1);
            if (GameConfig.contains<StoleUpStarConfig>(configKeyStr)) {
                if (null == mClothUpStarView) {
                    ClothUpStarView starView = GetWidgets<ClothUpStarView>(ViewInfo.TransfDic["ClothUpStarView"], mProgress.transform);
                    mClothUpStarView = starView;
                    mClothUpStarView.UpdateData(this);
                    handle.Finish();
                }
                else {
                    mClothUpStarView.UpdateData(this);
                    handle.Finish();
                }
            }
            else {
                handle.Finish();
            }
        }


    }


    //技能点击
    private void OnClothSkillClick(GameObject go) {
        // The skill panel is created on the first click only; while the field is set, further
        // clicks create nothing.
        if (mClothSkillView == null) {
            ClothSkillView clothSkillView = GetWidgets<ClothSkillView>(ViewInfo.TransfDic["ClothSkillView"], gameObject.transform);
            mClothSkillView = clothSkillView;
        }
    }
    //共鸣点击
    private void OnClothGongMClick(GameObject go) {
        // The resonance panel is created on the first click only, and the ClothGongMingView
        // property exposes it.
        if (mClothGongMingView == null) {
            ClothGongMingView clothGongMingView = GetWidgets<ClothGongMingView>(ViewInfo.TransfDic["ClothGongMingView"], gameObject.transform);
            mClothGongMingView = clothGongMingView;
        }
    }

    //显示圣衣领悟界面
    public void ShowClothActiveView(StolePieceConfig stolePieceConfig) {
        // The active page and the strength and evolution pages do not coexist: leftover clones are
        // destroyed by name, and an existing active clone is bound to the field before deciding
        // whether to create one.
        Transform goStrength = transform.Find("ClothStrengthView(Clone)");
        if (null != goStrength) {
            UnityEngine.Object.Destroy(goStrength.gameObject);
        }
        Transform goEvolution = transform.Find("ClothEvolutionView(Clone)");
        if (null != goEvolution) {
            UnityEngine.Object.Destroy(goEvolution.gameObject);
        }
        Transform goClothActiveView = transform.Find("ClothActiveView(Clone)");
        if (null != goClothActiveView) {
            mClothActiveView = goClothActiveView.GetComponent<ClothActiveView>();
        }
        if (mClothActiveView == null) {
            ClothActiveView activeView = GetWidgets<ClothActiveView>(ViewInfo.TransfDic["ClothActiveView"], gameObject.transform);
            mClothActiveView = activeView;
            mClothActiveView.InitStoleActiveView(stolePieceConfig, this);
        }
        else {
            mClothActiveView.InitStoleActiveView(stolePieceConfig, this);
        }
    }

    //显示圣衣升星成功界面
    public void ShowClothUpStarView(int oldFightValeu) {
        // Creates a new success popup on each call and passes it the fight value from before the
        // star-up.
        ClothUpStarSucView secView = GetWidgets<ClothUpStarSucView>(ViewInfo.TransfDic["ClothUpStarSucView"], gameObject.transform);
        secView.InitStoleUpStarView(oldFightValeu);
    }

    //显示配件详情升星界面
    public void ShowClothPiececUpStarView(StolePiece pieceInfo, bool isShowUpStarEffect = false) {
        // Strength, evolution and piece star-up live in one ClothStrengthAnUpView container, found
        // by its clone name or created. Its star-up part is recorded so that ShowClothView
        // refreshes that page.
        Transform goKajan = transform.Find("ClothStrengthAnUpView(Clone)");
        if (null != goKajan) {
            mClothStrengthAnUpView = goKajan.GetComponent<ClothStrengthAnUpView>();
        }
        if (mClothStrengthAnUpView == null) {
            ClothStrengthAnUpView strengthAnUpView = GetWidgets<ClothStrengthAnUpView>(ViewInfo.TransfDic["ClothStrengthAnUpView"], gameObject.transform);
            mClothStrengthAnUpView = strengthAnUpView;
            mClothStrengthAnUpView.SetStarUpShow(pieceInfo, this, isShowUpStarEffect);
        }
        else
            mClothStrengthAnUpView.SetStarUpShow(pieceInfo, this, isShowUpStarEffect);
        mClothPieceUpStarView = mClothStrengthAnUpView.mUpStarView;
    }

    //显示圣衣配件强化界面
    public void ShowClothStrengthView(StolePiece pieceInfo, bool isShowUpStarEffect = false, bool isShowHintEffect = false) {
        // A star-up effect request goes to the piece star-up page instead. Otherwise the active
        // page is destroyed, the container shows strength, and mClothPieceUpStarView is cleared so
        // the next refresh takes the strength or evolution branch.
        if (isShowUpStarEffect) {
            ShowClothPiececUpStarView(pieceInfo, isShowUpStarEffect);
        }
        else {
            Transform goClothActiveView = transform.Find("ClothActiveView(Clone)");
            if (null != goClothActiveView) {
                UnityEngine.Object.Destroy(goClothActiveView.gameObject);
            }
            Transform goKajan = transform.Find("ClothStrengthAnUpView(Clone)");
            if (null != goKajan) {
                mClothStrengthAnUpView = goKajan.GetComponent<ClothStrengthAnUpView>();
            }
            if (mClothStrengthAnUpView == null) {
                ClothStrengthAnUpView strengthAnUpView = GetWidgets<ClothStrengthAnUpView>(ViewInfo.TransfDic["ClothStrengthAnUpView"], gameObject.transform);
                mClothStrengthAnUpView = strengthAnUpView;
                mClothStrengthAnUpView.SetStrengthShow(pieceInfo, this, isShowUpStarEffect, isShowHintEffect);
            }
            else
                mClothStrengthAnUpView.SetStrengthShow(pieceInfo, this, isShowUpStarEffect, isShowHintEffect);
            mClothPieceUpStarView = null;
            mStoleStrengthView = mClothStrengthAnUpView.mStrengthView;
        }
    }

    //显示圣衣配件进阶界面
    public void ShowClothEvolutionView(StolePiece pieceInfo, bool isShowUpStarEffect = false,  bool isShowHintEffect = false) {
        // Same flow as the strength page, but the container shows evolution and its evolution part
        // is recorded.
        if (isShowUpStarEffect) {
            ShowClothPiececUpStarView(pieceInfo, isShowUpStarEffect);
        }
        else {
            Transform goClothActiveView = transform.Find("ClothActiveView(Clone)");
            if (null != goClothActiveView) {
                UnityEngine.Object.Destroy(goClothActiveView.gameObject);
            }
            Transform goKajan = transform.Find("ClothStrengthAnUpView(Clone)");
            if (null != goKajan) {
                mClothStrengthAnUpView = goKajan.GetComponent<ClothStrengthAnUpView>();
            }
            if (mClothStrengthAnUpView == null) {
                ClothStrengthAnUpView strengthAnUpView = GetWidgets<ClothStrengthAnUpView>(ViewInfo.TransfDic["ClothStrengthAnUpView"], gameObject.transform);
                mClothStrengthAnUpView = strengthAnUpView;
                mClothStrengthAnUpView.SetEvolutionShow(pieceInfo, this, isShowUpStarEffect, isShowHintEffect);
            }
            else
                mClothStrengthAnUpView.SetEvolutionShow(pieceInfo, this, isShowUpStarEffect, isShowHintEffect);
            mClothPieceUpStarView = null;
            mClothEvolutionView = mClothStrengthAnUpView.mEvolutionView;
        }
    }

    /// <summary>
    /// Creates a new fight tip popup on each call and passes it the condition config, index and
    /// this view.
    /// </summary>
    public void ShowClothFightTipView(StoleOpenConditionConfig stoleOpenConditionConfig, int index) {
        ClothFightTipView fightTipView = GetWidgets<ClothFightTipView>(ViewInfo.TransfDic["ClothFightTipView"], gameObject.transform);
        fightTipView.UpdateData(stoleOpenConditionConfig, index, this);
    }

    /// <summary>
    /// Opens the attribute popup; the returned widget is not kept.
    /// </summary>
    public void ShowClothShuXingView() {
        GetWidgets<ClothShuXingView>(ViewInfo.TransfDic["ClothShuXingView"], gameObject.transform);
    }

    /// <summary>
    /// Effect playback is delegated to the cloth info object, which receives the callback.
    /// </summary>
    public void ShowTX(CallBack callBack) {
        mClothInfoView.ShowTX(callBack);
    }

    /// <summary>
    /// Opens the team picker with source CLOTHFIGHT, the current role id in a one-element array and
    /// the value 5; the callback wires the bottom buttons once the widget is built.
    /// </summary>
    public void ShowChooseRoleWigets(string levelId) {
        ChooseRoleWigets chooseRole = RootView.GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleWigets"], gameObject.transform);
        chooseRole.InitNecessaryData(Def.SrcType.CLOTHFIGHT, new string[] { ClothModel.Inst.mRoleID }, 5, (trans) =>
        {
            //底部关闭按钮的方法
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) =>
            {
                // The back button only closes the picker.
                chooseRole.CloseWiget();
            };
            //底部战斗按钮的方法
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (go) =>
            {
                // With nothing chosen, a tip is shown. A complete selection sends the challenge at
                // once, and an incomplete one asks for confirmation first.
                if (chooseRole.GetChooseRole().Count > 0)
                {
                    if (chooseRole.CheckChooseOver())
                    {

                        // The chosen sids are joined with commas and the trailing comma is cut by
                        // Substring, e.g. "a,b," gives "a,b".
                        StringBuilder stringBuilder = new StringBuilder();
                        foreach (var item in chooseRole.GetChooseRole())
                        {
                            stringBuilder.Append(item.Value.baseData.Sid).Append(",");
                        }
                        // HeroBgClose is dispatched before the challenge request is sent.
                        GlobalEvent.dispatch(eEventName.HeroBgClose);
                        string roleIdsStr = stringBuilder.ToString().Substring(0, stringBuilder.Length - 1);
                        mModel.ReqStoleLevelDekaron(mModel.MStoleID, levelId, roleIdsStr);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                        {
                            btns = Lang.get("cancelOrSureSpace"),//按钮
                            content = Lang.get("buddySystem_noArrayLeft"),//显示内容
                            title = "",
                            callback = (type, args) =>
                            {
                                // Only the second button (type 1) sends the request; any other
                                // result does nothing.
                                if (type == 1)//点击第二个按钮（与按钮的位置有关系）
                                {
                                    StringBuilder stringBuilder = new StringBuilder();
                                    foreach (var item in chooseRole.GetChooseRole())
                                    {
                                        stringBuilder.Append(item.Value.baseData.Sid).Append(",");
                                    }
                                    GlobalEvent.dispatch(eEventName.HeroBgClose);
                                    string roleIdsStr = stringBuilder.ToString().Substring(0, stringBuilder.Length - 1);
                                    mModel.ReqStoleLevelDekaron(mModel.MStoleID, levelId, roleIdsStr);
                                }
                            }
                        });
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
                }
            };
        });
    }

    /// <summary>
    /// Exposes the resonance panel opened by OnClothGongMClick; it is null until the first click.
    /// </summary>
    public ClothGongMingView ClothGongMingView {
        get {
            return mClothGongMingView;
        }
    }

    /// <summary>
    /// Expects three arguments, with the new fight value at 0 and the RoleData at 1, and ignores
    /// any other shape. The label changes only when that role's sid matches the role currently
    /// shown.
    /// </summary>
    private void onHeroFightValueChange(params object[] args)
    {
        if (args == null || args.Length != 3) return;
        if (!(args[1] is RoleData)) return;
        RoleData roleData = args[1] as RoleData;
        //判断更新的战力是不是属于当前伙伴的
        if (roleData.Sid.Equals(mModel.mRoleID))
        {
            mFightNum.text = args[0].ToString();
        }
    }
}
