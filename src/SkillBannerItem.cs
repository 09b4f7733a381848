/*
 * Plays a skill banner for one battle role. Awake caches the animator, the textures and the
 * optional particle system. Init picks styling by the role's BirthCamp and loads the skill texture
 * and the role portrait, using the skin art when the skin ID is a known skin. It then plays
 * "normal". Update steps the animator and particles by fixed amounts each frame. OnShow briefly
 * pauses the battle and schedules Close; OnDestroy dispatches SkillBannerViewClose.
 */
using UnityEngine;

public class SkillBannerItem : BaseViewWidgets
{
    public Animator UI_Anim;
    public ParticleSystem UI_ParticleSys;

    public FUITexture m_juexing;
    public FUITexture m_zi;
    public FUITexture m_hengtiao;
    public Transform m_dian;
    public GameObject m_roleImage;

    private Transform m_Transform;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        UI_Anim = m_Transform.Find("Animator").GetComponent<Animator>();
        // The particle system is optional and is set only when ViewInfo has a "Particle" entry.
        if (ViewInfo.TransfDic.ContainsKey("Particle")) UI_ParticleSys = ViewInfo.DicGet("Particle").GetComponent<ParticleSystem>();
        m_juexing = m_Transform.Find("Animator/Down/juexing_0").GetComponent<FUITexture>();
        m_juexing.Set_LoadedAutoPixel = true;
        m_zi = m_Transform.Find("Animator/Down/zi").GetComponent<FUITexture>();
        m_zi.Set_LoadedAutoPixel = true;
        m_hengtiao = m_Transform.Find("Animator/Down/hengtiao").GetComponent<FUITexture>();
        m_dian = m_Transform.Find("Animator/Down/dian");
        m_roleImage = m_Transform.Find("Animator/roleImage").gameObject;
    }

    protected override void Update()
    {
        base.Update();
        // Advances the effects by fixed steps each frame (0.01 for particles, 0.02 for the
        // animator) instead of by Time.deltaTime.
        if (UI_ParticleSys != null) UI_ParticleSys.Simulate(0.01f, true, false);
        if (UI_Anim != null) UI_Anim.Update(0.02f);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Pauses only outside network PVP and only when nothing else holds a pause, then resumes
        // after 0.5 seconds.
        if (!BattleSceneManager.inst.LevelDB.IsNetPVPScene && BattleSceneManager.inst.PauseCount == 0)
        {
            BattleSceneManager.inst.Pause(true, true);
            SetTimeout.add(0.5f, () => { BattleSceneManager.inst.Pause(false, true); }, true, true);
        }
        // The banner closes itself 1.5 seconds after showing.
        SetTimeout.add(1.5f, Close, true, true);
    }

    protected override void OnDestroy()
    {
        GlobalEvent.dispatch(eEventName.SkillBannerViewClose);
        GameUtils.GC();
        StopAllCoroutines();
        base.OnDestroy();
    }

    public void Init(BattleRoleView _battleRoleView)
    {
        // A missing view or battle role closes the banner at once.
        if (null == _battleRoleView || _battleRoleView.BattleRole == null)
        {
            Close();
            return;
        }
        int _isPvpRole = _battleRoleView.BattleRole.BirthCamp;
        // Camp 0 mirrors the role image horizontally through a negative x scale.
        if (0 == _isPvpRole)
        {
            m_roleImage.transform.localScale = new Vector3(-1f, 1f, 1f);
            m_hengtiao.load("SkillBanner/heng_0");
        }
        else { m_hengtiao.load("SkillBanner/heng_1"); }

        string _roleSid = _battleRoleView.BattleRole.Data.Sid;
        string _skillSid = "";
        // Without current skill data the skill ID is the role sid plus "02"; for example, "1001"
        // gives "100102".
        if (_battleRoleView.BattleRole.Skill.CurrentData == null)
        {
            _skillSid = _roleSid + "02";
        }
        else _skillSid = _battleRoleView.BattleRole.Skill.CurrentData.DB.id;

        // Clears the old texture before loading so the previous skill art does not show while
        // loading.
        m_zi.mainTexture = null;
        m_zi.gameObject.SetActive(true);
        m_zi.load("SkillBanner/" + _skillSid);
        Transform _roleImageContainer = m_roleImage.transform.Find(_roleSid);
        FUITexture _texture = m_roleImage.transform.Find("imageRoot/image").GetComponent<FUITexture>();

        var skinSid = _battleRoleView.BattleRole.Data.Skin;
        if (RoleSkinModel.inst.isSkinSid(skinSid))
        {
            _texture.load(RoleSkinModel.inst.GetRoleShowWithSid(skinSid), () =>
            {
                _texture.MakePixelPerfect();
                RoleSkinModel.inst.SetRoleShowOffset(_texture, skinSid);
                // The scale is set inside the callback, after MakePixelPerfect and the offset, so
                // it overrides the size those steps set.
                _texture.transform.localScale = new Vector3(1.1963f, 1.1963f, 1.1963f);
            });
        }
        else
        {
            _texture.load(_battleRoleView.RoleDB.iconShow, () =>
            {
                _texture.MakePixelPerfect();
                _battleRoleView.RoleDB.OnMakeTransformPerfect(_texture, true);
                _texture.transform.localScale = new Vector3(1.1963f, 1.1963f, 1.1963f);
            });
        }
        UI_Anim.Play("normal");
    }
}
