/*
 * Plays a stage-up reveal for a role. Awake finds each widget by path and hides most of them, and
 * Start fills them from RisesStageModel. InitData then starts a chain of timed steps: role
 * slide-in, frames and arrow, lower panel, property rows, then the new-skill block. Only the last
 * step sets isOver, so clicks on the background close the window only after the chain ends.
 * HeroRoleView's buttons are hidden in Start and shown again in OnDestroy.
 */
using UnityEngine;
using static Def;

public class RisesStageView : BaseView
{
    public FUITexture m_starIcon;
    public FUITexture m_endIcon;
    public UISprite m_starFrame;
    public UISprite m_endFrame;
    private GameObject mArrow;
    private GameObject mFightObj;
    private GameObject mLifeObj;
    public FUILabel fight_currentLabel;
    public FUILabel fight_nextLabel;
    public FUILabel life_currentLabel;
    public FUILabel life_nextLabel;
    public GameObject m_newSkill;
    public GameObject m_NewSkill;
    public FUILabel m_skillTitleLabel;
    public FUITexture m_skillIcon;
    public FUILabel m_skillDescription;
    private GameObject mDownContentBg;
    public FUITexture m_role;
    public Transform m_roleStandPos;
    public GameObject m_effect;
    public GameObject m_Mask;
    private FUIButton m_close;
    private float m_screenWidth = Screen.width;
    private float m_screenHeight = Screen.height;

    private Transform m_Transform;
    private FUILabel m_OpenNewSkillLab;
    private FUITexture mTittleTexture;
    private UILabel mContinueTips;
    /// <summary>
    /// Stays false until NewSkillAnim's last step; OnCloseClick ignores clicks until then.
    /// </summary>
    private bool isOver;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_starIcon = m_Transform.Find("Content/UpContent/star/starIcon").GetComponent<FUITexture>();
        m_endIcon = m_Transform.Find("Content/UpContent/end/endIcon").GetComponent<FUITexture>();
        mArrow = m_Transform.Find("Content/UpContent/arrow").gameObject;
        m_starFrame = m_Transform.Find("Content/UpContent/star").GetComponent<UISprite>();
        m_endFrame = m_Transform.Find("Content/UpContent/end").GetComponent<UISprite>();
        // The frames and arrow start hidden; HeroIconAnim reveals them in turn.
        m_endFrame.gameObject.SetActive(false);
        m_starFrame.gameObject.SetActive(false);
        mArrow.gameObject.SetActive(false);
        mFightObj = m_Transform.Find("Content/DownContent/property/attribute").gameObject;
        mLifeObj = m_Transform.Find("Content/DownContent/property/addLife").gameObject;
        fight_currentLabel = m_Transform.Find("Content/DownContent/property/attribute/currentLabel/Label").GetComponent<FUILabel>();
        fight_nextLabel = m_Transform.Find("Content/DownContent/property/attribute/nextLabel").GetComponent<FUILabel>();
        life_currentLabel = m_Transform.Find("Content/DownContent/property/addLife/currentLabel/Label").GetComponent<FUILabel>();
        life_nextLabel = m_Transform.Find("Content/DownContent/property/addLife/nextLabel").GetComponent<FUILabel>();
        mFightObj.SetActive(false);
        mLifeObj.SetActive(false);
        m_newSkill = m_Transform.Find("Content/DownContent/newSkill").gameObject;
        // newSkill (lower case) holds the title, icon and description, while NewSkill holds the
        // "open new skill" label; the two are revealed separately.
        m_NewSkill = m_Transform.Find("Content/DownContent/NewSkill").gameObject;
        m_NewSkill.SetActive(false);
        mDownContentBg = m_Transform.Find("Content/DownContent/bg").gameObject;
        mDownContentBg.gameObject.SetActive(false);
        m_skillTitleLabel = m_Transform.Find("Content/DownContent/newSkill/title/skillTitleLabel").GetComponent<FUILabel>();
        m_skillIcon = m_Transform.Find("Content/DownContent/newSkill/skillIconBack/skillIcon").GetComponent<FUITexture>();
        m_skillDescription = m_Transform.Find("Content/DownContent/newSkill/skillDescription").GetComponent<FUILabel>();
        // Hidden one by one so that NewSkillAnim can show the icon before the text.
        m_skillTitleLabel.gameObject.SetActive(false);
        m_skillIcon.gameObject.SetActive(false);
        m_skillDescription.gameObject.SetActive(false);
        m_Mask = m_Transform.Find("Mask").gameObject;
        m_role = m_Transform.Find("Content/RoleRoot/Role").GetComponent<FUITexture>();
        m_roleStandPos = m_Transform.Find("Content/RoleStandPos").transform;
        m_effect = m_Transform.Find("Content/Effect").gameObject;
        m_effect.gameObject.SetActive(false);
        m_OpenNewSkillLab = m_Transform.Find("Content/DownContent/NewSkill/Label").GetComponent<FUILabel>();
        m_close = m_Transform.Find("Content/WindowBackground").GetComponent<FUIButton>();
        mContinueTips = m_Transform.Find("Content/TIps").GetComponent<UILabel>();
        mContinueTips.gameObject.SetActive(false);
        isOver = false;
    }

    protected override void Start()
    {
        base.Start();
        m_close.OnClickCallback = OnCloseClick;
        InitData(RisesStageModel.s_instance.m_RoleData);
        mContinueTips.text = Lang.get("tips_clickSreenContinue");
        // Hides HeroRoleView's buttons while this window is open; OnDestroy shows them again.
        getView<HeroRoleView>().OnShowOrHideBtn(false);
    }

    private void InitData(RoleData _roleData)
    {
        Debug.Log(_roleData.baseData.icon);
        m_starIcon.load(_roleData.baseData.icon);
        m_endIcon.load(_roleData.baseData.icon);
        m_OpenNewSkillLab.text = Lang.get("OpenNewSkill");
        RoleConfig roleInfo = GameConfig.get<RoleConfig>(_roleData.baseData.Sid);
        m_close.GetComponent<FUITexture>().load("BgTexture/tex_0");

        // After the role image loads, it is sized pixel-perfect and then adjusted by its role
        // config.
        m_role.load(roleInfo.iconShow, () =>
        {
            m_role.MakePixelPerfect();
            roleInfo.OnMakeTransformPerfect(m_role, true);
        });

        // Only the first new skill is displayed; an empty array leaves the skill widgets unfilled.
        if (RisesStageModel.s_instance.m_newSkills.Length != 0)
        {

            m_skillTitleLabel.setText(RisesStageModel.s_instance.m_newSkills[0].baseData.name);
            m_skillIcon.load("SkillIcon/" + RisesStageModel.s_instance.m_newSkills[0].baseData.id, null);
            m_skillDescription.setText(RisesStageModel.s_instance.m_newSkills[0].baseData.desc);
        }
        // The left frame shows the previous stage and the right the new one, for example Stage 3
        // shows stage 2 then stage 3.
        int _cStar = _roleData.Stage - 1;
        int _nStar = _roleData.Stage;
        m_starFrame.spriteName = GameUtils.GetRoleStage2SpriteName(_cStar);
        GameUtils.SetPieceStageShow(m_Transform.Find("Content/UpContent/star/StagePlus"), GameUtils.GetStagePlusByQuality(_cStar, false), GameUtils.GetStagePlusByQuality(_cStar));
        GameUtils.SetPieceStageShow(m_Transform.Find("Content/UpContent/end/StagePlus"), GameUtils.GetStagePlusByQuality(_nStar, false), GameUtils.GetStagePlusByQuality(_nStar));
        m_endFrame.spriteName = GameUtils.GetRoleStage2SpriteName(_nStar);
        GameUtils.GetRoleStageSpriteName(_cStar);
        // Old values come from the model and new ones from the updated RoleData.
        fight_currentLabel.setText(RisesStageModel.s_instance.m_lastStageFighting.ToString());
        fight_nextLabel.setText(_roleData.Fighting.ToString());
        life_currentLabel.setText(RisesStageModel.s_instance.m_lastStageMaxHp.ToString());
        life_nextLabel.setText(_roleData.BaseMaxHp.ToString());
        m_effect.gameObject.SetActive(true);
        GuideDoSomething();
        // Starts the timed chain after all widgets are filled.
        RoleAnim();
    }

    private void OnCloseClick(GameObject go)
    {
        if (isOver)
            Close();
    }

    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.HeroStageView);
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        getView<HeroRoleView>().OnShowOrHideBtn(true);
    }


    private void RoleAnim()
    {
        // The role starts 540 units to the left and slides to x 0 over 0.5; HeroIconAnim is
        // delayed by the same 0.5, so it begins as the slide ends.
        m_role.transform.localPosition = new Vector3(-540, 0, 0);
        iTween.MoveTo(m_role.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
        DelayRun(0.5f, HeroIconAnim);

    }
    private void HeroIconAnim()
    {


        // Both delays count from this call, so the arrow appears at 0.2 and the end frame at 0.4.
        m_starFrame.gameObject.SetActive(true);
        DelayRun(0.2f, () =>
        {
            mArrow.SetActive(true);
        });
        DelayRun(0.4f, () =>
        {
            m_endFrame.gameObject.SetActive(true);
            DownContentAnim();
        });
    }

    private void DownContentAnim()
    {

        // Y scale starts at 0 and grows to 1 over 0.3; PropertyAnim waits the same 0.3.
        mDownContentBg.transform.localScale = new Vector3(1, 0, 1);
        mDownContentBg.gameObject.SetActive(true);
        iTween.ScaleTo(mDownContentBg, iTween.Hash("y", 1, "time", 0.3f, "easetype", iTween.EaseType.linear));
        DelayRun(0.3f, () =>
        {

            PropertyAnim();
        });
    }
    private void PropertyAnim()
    {
        // The life row appears first, the fight row 0.3 later, and the skill block after another
        // 0.3.
        mLifeObj.SetActive(true);
        DelayRun(0.3f, () =>
        {
            mFightObj.SetActive(true);
            DelayRun(0.3f, () =>
            {
                NewSkillAnim();
            });
        });
    }
    private void NewSkillAnim()
    {
        // With a skill, the chain finishes 0.6 after this point (about 2.4 after RoleAnim starts).
        // Without one, it finishes after 0.2 (2.0 in total).
        if (RisesStageModel.s_instance.m_newSkills.Length != 0)
        {
            m_NewSkill.gameObject.SetActive(true);
            DelayRun(0.2f, () =>
            {
                m_skillIcon.gameObject.SetActive(true);
            });
            DelayRun(0.4f, () =>
            {
                m_skillTitleLabel.gameObject.SetActive(true);
                m_skillDescription.gameObject.SetActive(true);
                DelayRun(0.2f, () =>
                {
                    isOver = true;
                    mContinueTips.gameObject.SetActive(true);
                });
            });
        }
        else
        {
            DelayRun(0.2f, () =>
            {
                isOver = true;
                mContinueTips.gameObject.SetActive(true);
            });
        }
    }
}
