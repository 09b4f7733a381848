/*
 * Plays the reveal shown after a role awakens. The role's portrait slides in, then the awakened
 * skill's panel, icon and text appear in timed steps, and only after the last step can a tap on
 * the background close the view. Awake hides every part of the reveal and resets isOver, and
 * Initinfo loads the portrait and skill data and starts the timeline. Closing runs OnClose and
 * then the callback given to Initinfo.
 */
using System;
using UnityEngine;

public class RoleAwakenSuccessView : BaseViewWidgets
{
    private Transform mTrans;

    private GameObject m_newSkill;
    private GameObject m_NewSkill;
    private FUILabel m_skillTitleLabel;
    private FUITexture m_skillIcon;
    private FUILabel m_skillDescription;
    private GameObject m_Mask;
    public FUITexture m_role;
    public Transform m_roleStandPos;
    public GameObject m_effect;
    private FUILabel m_OpenNewSkillLab;
    private UILabel mContinueTips;
    private FUIButton m_close;
    /// <summary>
    /// Set only at the end of NewSkillAnim's timeline; OnCloseClick ignores taps until then, so the
    /// reveal cannot be cut short.
    /// </summary>
    private bool isOver;
    public CallBack closeCallBack;
    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;
        m_Mask = mTrans.Find("Mask").gameObject;
        m_newSkill = mTrans.Find("Content/DownContent/newSkill").gameObject;
        m_NewSkill = mTrans.Find("Content/DownContent/NewSkill").gameObject;
        m_NewSkill.SetActive(false);
        m_skillTitleLabel = mTrans.Find("Content/DownContent/newSkill/title/skillTitleLabel").GetComponent<FUILabel>();
        m_skillIcon = mTrans.Find("Content/DownContent/newSkill/skillIconBack/skillIcon").GetComponent<FUITexture>();
        m_skillDescription = mTrans.Find("Content/DownContent/newSkill/skillDescription").GetComponent<FUILabel>();
        m_skillTitleLabel.gameObject.SetActive(false);
        m_skillIcon.gameObject.SetActive(false);
        m_skillDescription.gameObject.SetActive(false);

        m_role = mTrans.Find("Content/RoleRoot/Role").GetComponent<FUITexture>();
        m_roleStandPos = mTrans.Find("Content/RoleStandPos").transform;
        m_effect = mTrans.Find("Content/Effect").gameObject;
        m_effect.gameObject.SetActive(false);
        m_OpenNewSkillLab = mTrans.Find("Content/DownContent/NewSkill/Label").GetComponent<FUILabel>();

        m_close = mTrans.Find("Content/WindowBackground").GetComponent<FUIButton>();
        m_close.GetComponent<FUITexture>().load("BgTexture/tex_0", null, true);
        mContinueTips = mTrans.Find("Content/TIps").GetComponent<UILabel>();
        mContinueTips.gameObject.SetActive(false);
        isOver = false;
    }

    protected override void Start()
    {
        base.Start();
        m_close.OnClickCallback = OnCloseClick;
        mContinueTips.text = Lang.get("tips_clickSreenContinue");
        m_close.GetComponent<FUITexture>().load("BgTexture/tex_0", null, true);
    }

    /// <summary>
    /// sid keys both the role data in BagModel and the awakening config; the skill lookup follows
    /// the same type rule as the other awakening views.
    /// </summary>
    public void Initinfo(string sid, CallBack call)
    {
        closeCallBack = call;
        RoleData data = BagModel.inst.GetRoleDataBySid(sid);


        m_OpenNewSkillLab.text = Lang.get("Awakening_Effect_AwakeningDesc");

        RoleConfig roleInfo = GameConfig.get<RoleConfig>(data.baseData.Sid);
        // MakePixelPerfect and the role config's transform adjustment run in the load callback,
        // once the texture is there to size from.
        m_role.load(roleInfo.iconShow, () =>
        {
            m_role.MakePixelPerfect();
            roleInfo.OnMakeTransformPerfect(m_role, true);
        }, true);
        RoleAnim();
        //技能   
        RoleAwakeningSkillConfig config = GameConfig.get<RoleAwakeningSkillConfig>(sid);
        string skillId = "";
        if (config.Type == "1")
        {
            //技能觉醒
            skillId = config.SkillId;
        }
        else if (config.Type == "2")
        {
            //技能效果觉醒
            skillId = config.AwakenEffectSkill;
        }
        SkillConfig info = GameConfig.get<SkillConfig>(skillId);
        // Uses the dedicated awakening icon when it is set, and falls back to the skill's normal
        // icon when it is null or empty.
        m_skillIcon.load(info.AwakeningSkillIcon.IsNullOrEmpty() ? info.icon : info.AwakeningSkillIcon);
        m_skillDescription.setText(info.desc);
        m_skillTitleLabel.setText(info.name);
    }

    private void OnCloseClick(GameObject go)
    {
        if (isOver)
        {
            OnClose();
            // The callback runs after OnClose, so the caller continues only once this view has
            // been closed.
            closeCallBack.Invoke();
        }
    }

    private void RoleAnim()
    {
        // The portrait starts 540 units left of its rest position and slides linearly to x 0 over
        // 0.5. The delayed call uses the same 0.5, so the skill panel appears as the slide ends.
        m_role.transform.localPosition = new Vector3(-540, 0, 0);
        iTween.MoveTo(m_role.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
        DelayRun(0.5f, NewSkillAnim);
    }

    /// <summary>
    /// Delays add onto the 0.5 from RoleAnim: the panel appears at 0.5, the icon at 0.7, the title
    /// and description at 0.9, and close is enabled with the tip at 1.1. The last delay is nested
    /// inside the 0.4 one, so it counts from there.
    /// </summary>
    private void NewSkillAnim()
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
}
