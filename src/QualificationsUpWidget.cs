/*
 * Panel for the current hero's qualification rank-up. It shows the current and next qualification,
 * four stat rows, the materials needed and challenge progress. Start wires the buttons, fills the
 * panel and releases the UI lock. The fight button opens the reward/rank-up widget when all
 * materials are owned, and the challenge list otherwise. SetShowFightView opens the challenge list
 * only when materials are short. Each opening locks the UI and releases the lock in that widget's
 * load callback.
 */
using UnityEngine;

public class QualificationsUpWidget : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private FUILabel mQuality;
    private FUILabel mQualityNow;
    private FUILabel mQualityNext;
    private GameObject mPropItem;
    private UIGrid mPropGrid;
    private FUILabel mTips;
    private FUIButton mHelpBtn;
    private FUILabel mConditionTittle;
    private UIGrid mNeedPropGrid;
    private FUILabel mProgress;
    private FUIButton mFightBtn;
    private FUILabel mFightLabel;
    private FUIButton mCloseBtn;
    private GameObject mCommonItem;
    private RoleData mRoleData;
    private string mRoleSid;

    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mQuality = mContent.Find("qualifications").GetComponent<FUILabel>();
        mQualityNow = mContent.Find("qualifications/now").GetComponent<FUILabel>();
        mQualityNext = mContent.Find("qualifications/next").GetComponent<FUILabel>();
        mPropItem = mContent.Find("propItem").gameObject;
        mPropGrid = mContent.Find("grid").GetComponent<UIGrid>();
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mConditionTittle = mContent.Find("conditions/tittle").GetComponent<FUILabel>();
        mNeedPropGrid = mContent.Find("conditions/grid").GetComponent<UIGrid>();
        mProgress = mContent.Find("conditions/progress").GetComponent<FUILabel>();
        mFightBtn = mContent.Find("conditions/fightBtn").GetComponent<FUIButton>();
        mFightLabel = mContent.Find("conditions/fightBtn/label").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

        // The role data is read once in Awake; later reads in this panel use this object.
        RoleData data = HeroRoleModel.inst.mRoleData;
        mRoleSid = data.Sid;
        mRoleData = data;

        
    }

    protected override void Start()
    {
        base.Start();
        mHelpBtn.OnClickCallback = OnHelpClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mFightBtn.OnClickCallback = OnFightClick;

        mCommonItem = RootView.ViewInfo.DicGet("Item").gameObject;

        InitStaticLabel();
        InitData();
        BaseView.LockUI(this + " -> Start", false); // the hero screen's lock, held until this panel is laid out
    }

    //静态文本
    void InitStaticLabel()
    {
        mTittle.setText(Lang.get("QualificationsUp_tittle"));
        mTips.setText(Lang.get("QualificationsUp_tips1"));
        mConditionTittle.setText(Lang.get("QualificationsUp_condition"));
        mQuality.setText(Lang.get("TimeLimit_heroQualited"));
    }

    void InitData()
    {

        // Current is AddQualifications plus base Aptitude and next is one more, e.g. 3 + 10 shows
        // 13 and 14.
        mQualityNow.setText((mRoleData.AddQualifications + mRoleData.baseData.Aptitude.ToInt()).ToString());
        mQualityNext.setText((mRoleData.AddQualifications+mRoleData.baseData.Aptitude.ToInt()+1).ToString());
        RoleConfig role = mRoleData.baseData;
        RoleStarConfig mRoleStarConfig = GameConfig.get<RoleStarConfig>(mRoleData.Sid + mRoleData.Star);

        // Each call adds one stat row; the lang key is the label and the prop name picks the value
        // from upProp.
        InitProp(mRoleStarConfig, "ScriptLang_315", "MaxHp");
        InitProp(mRoleStarConfig, "ScriptLang_316", "Attack");
        InitProp(mRoleStarConfig, "ScriptLang_317", "PArmor");
        InitProp(mRoleStarConfig, "ScriptLang_318", "MArmor");

        mPropGrid.Reposition();

        QualificationsUpConfig config = GameConfig.get<QualificationsUpConfig>(mRoleData.Sid);
        if (config == null)
            return;

        // One consume item per material entry for the current rank; each item's load callback
        // repositions the grid again.
        for (int i = 0; i < config.needProp[mRoleData.AddQualifications].Length; i++)
        {
            CommonItem item = this.GetWidgets<CommonItem>(mCommonItem.transform, mNeedPropGrid.transform);
            ItemUtils.LoadConsumeItem(item, config.needProp[mRoleData.AddQualifications][i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowNum = true
            }, (go, info) =>
            {
                mNeedPropGrid.Reposition();
            });

        }

        QualificationsUpHeroConfig cconfig = GameConfig.get<QualificationsUpHeroConfig>(mRoleData.Sid);
        // Progress is passed stages over stage count for this rank, e.g. 2 of 3.
        mProgress.setText(Lang.get("QualificationsUp_progress", mRoleData.AddQualificationsProgress.Count,cconfig.levelId[mRoleData.AddQualifications].Length));

        // The same material check that OnFightClick uses sets the label, so the text matches what
        // the button will open.
        bool ismin = CheckPropEnough(config.needProp[mRoleData.AddQualifications]);
        if (ismin)
            mFightLabel.setText(Lang.get("QualificationsUp_up"));
        else
            mFightLabel.setText(Lang.get("QualificationsUp_fight"));
            
       
    }

    void InitProp(RoleStarConfig mRoleStarConfig,string lang,string propType)
    {
        GameObject go = NGUITools.AddChild(mPropGrid.gameObject, mPropItem);
        go.SetActive(true);

        string value = GameUtils.getArrPropValue(mRoleStarConfig.upProp[mRoleData.AddQualifications], propType);
        go.transform.Find("prop/now").GetComponent<FUILabel>().setText(value);
        // The next value comes from the following rank's row, AddQualifications + 1.
        value = GameUtils.getArrPropValue(mRoleStarConfig.upProp[mRoleData.AddQualifications+1], propType);
        go.transform.Find("prop/next").GetComponent<FUILabel>().setText(value);

        go.GetComponent<FUILabel>().setText(Lang.get(lang,""));
    }

    /// <summary>
    /// Null gives false and an empty array gives true; it returns false at the first entry the
    /// player does not have enough of.
    /// </summary>
    bool CheckPropEnough(int[][] props)
    {
        if (props == null)
            return false;

        for(int i=0;i<props.Length;i++)
        {
            AwardData adata = ItemUtils.Convert(props[i]);
            bool result=adata.CheckEnough();
            if (!result)
                return false;
        }

        return true;
    }

    //帮助按钮
    void OnHelpClick(GameObject go)
    {
        // The rule popup is created under mContent and filled from the rule config.
        CommonRuleWidget rule = this.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), mContent);
        rule.SetData(Config.getConfig<QualificationsUpRuleConfig>());
    }

    /// <summary>
    /// 关闭
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        Close();
    }

    //点击挑战或者升级按钮
    void OnFightClick(GameObject go)
    {
        QualificationsUpConfig config = GameConfig.get<QualificationsUpConfig>(mRoleData.Sid);
        if (config == null)
            return;

        bool ismin = CheckPropEnough(config.needProp[mRoleData.AddQualifications]);

        if (ismin)
            ShowUpView();
        else
            ShowFightView();
        
    }

    //展示挑战界面
    void ShowFightView()
    {
        // The UI is locked until the popup is up.
        BaseView.LockUI(this + " -> ShowFightView", true);

        // The lock and unlock use the same key string, so the unlock in the load callback releases
        // this lock.
        this.GetWidgets<QualificationsUpChallengesWidget>("HeroQualificationsUpView/QualificationsUpChallengesWidget", delegate { BaseView.LockUI(this + " -> ShowFightView", false); },mContent,false);
    }

    public void SetShowFightView()
    {
        QualificationsUpConfig config = GameConfig.get<QualificationsUpConfig>(mRoleData.Sid);
        if (config == null)
            return;

        bool ismin = CheckPropEnough(config.needProp[mRoleData.AddQualifications]);

        if (!ismin)
            ShowFightView();
    }

    void ShowUpView()
    {
        // The resource info is fetched first; the UI is locked only once the reply arrives, and
        // unlocked when the rule widget has loaded.
        GameNetBase.getNet<QualificationsUpNet>().GetResourceInfo(mRoleData.Sid.ToInt(), delegate
        {
            BaseView.LockUI(this + " -> ShowUpView", true);
            this.GetWidgets<QualificationsUpRuleWidget>("HeroQualificationsUpView/QualificationsUpRuleWidget", delegate { BaseView.LockUI(this + " -> ShowUpView", false); }, mContent, false);
        });
    }
}
