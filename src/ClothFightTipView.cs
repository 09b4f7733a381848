/*
 * Shows a tip panel for one stole unlock condition. UpdateData fills the stage number, level name,
 * description and an optional boss image from a StoleOpenConditionConfig. The action button asks
 * the given ClothView to open role selection for that condition's LevelId. UpdateData must run
 * before the button is clicked, since the handler reads the stored config and view.
 */
using UnityEngine;
using Lorbebex;

public class ClothFightTipView : BaseViewWidgets
{
    FUIButton mCloseBtn;
    UILabel mInfo;
    FUIButton mBtn;

    FUILabel m_jieduan;
    FUILabel m_levelName;
    FUITexture m_bossIcon;
    FUILabel m_levelDesc;

    ClothModel mModel;
    ClothView mClothView;

    StoleOpenConditionConfig mStoleOpenConditionConfig;
    int mIndex;

    protected override void Awake()
    {
        base.Awake();
        var version = "Content/";
        mCloseBtn = Utils.FindObj<FUIButton>(transform, version + "CloseBtn");
        mInfo = Utils.FindObj<UILabel>(transform, version + "Inner/Info");
        mBtn = Utils.FindObj<FUIButton>(transform, version + "Inner/Btn");

        m_jieduan = transform.Find("Content/Tittle/jieduan").GetComponent<FUILabel>();
        m_levelName = transform.Find("Content/Tittle/content").GetComponent<FUILabel>();
        m_bossIcon = transform.Find("Content/BossIcon").GetComponent<FUITexture>();
        m_levelDesc = transform.Find("Content/levelDes/des").GetComponent<FUILabel>();

        mModel = ClothModel.Inst;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = delegate (GameObject go)
        {
            Close();
        };
        mBtn.OnClickCallback = OnBtnClick;
    }

    /// <summary>
    /// Every time the panel is shown, it notifies GuideModel that this module has loaded.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        GuideDoSomething();
    }

    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ClothFightTipView, -1);//增加一个引导事件
    }

    public void UpdateData(StoleOpenConditionConfig stoleOpenConditionConfig, int index, ClothView clothView)
    {
        this.mStoleOpenConditionConfig = stoleOpenConditionConfig;
        this.mIndex = index;
        this.mClothView = clothView;

        // An empty BossIcon skips loading and leaves the previous texture in place.
        if (stoleOpenConditionConfig.BossIcon != "")
        {
            m_bossIcon.load(stoleOpenConditionConfig.BossIcon, () =>
            {
                // After loading, the texture is sized to its pixels, then fixed at height 586 with
                // its width following the aspect ratio.
                m_bossIcon.MakePixelPerfect();
                m_bossIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                m_bossIcon.height = 586;
            });
        }
        m_levelDesc.text = stoleOpenConditionConfig.LevelDesc;
        // The label shows the stage number, one more than the zero-based index.
        m_jieduan.text = (this.mIndex + 1) + Lang.get("ScriptLang_226");
        m_levelName.text = stoleOpenConditionConfig.LevelName;
        mInfo.text = mStoleOpenConditionConfig.Des;
    }

    void OnBtnClick(GameObject obj)
    {
        // Role selection is keyed by the condition's LevelId.
        mClothView.ShowChooseRoleWigets(mStoleOpenConditionConfig.LevelId);
    }
}
