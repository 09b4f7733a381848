/*
 * Shows a floating title over one scene object: a health bar that appears when its battle role is
 * hit, and a speech bubble that stays up for a set time. Init must run after Awake, because Awake
 * looks up the child widgets that Init and Update use. Each frame Update moves the title over the
 * object's head point through a chosen camera. Once the head point is gone, Update asks
 * RoleTitleController to remove the title. Both Say overloads schedule SayHide through SetTimeout,
 * which clears the bubble and runs any stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
 

/// <summary>
///
/// 
/// 头上的小提示.本身没有背景
/// </summary>
public class RoleTitleItem : BaseView
{
    #region ui
	public FUIProgress UI_RoleHp;
	public FUIProgress UI_BuildingHp;
    public FUILabel UI_Say ; 
    public UISprite m_SayBg;
    #endregion

    public IRoleTitleSceneObj SceneObj { get; private set; }
    public BattleSystem.BattleRole BattleRole { get; private set; }
    public Camera PosCamera { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        UI_RoleHp = find<FUIProgress>("Content/HpRole");
        UI_BuildingHp = find<FUIProgress>("Content/HpBuiding");
        UI_Say = find<FUILabel>("Content/Say");
        m_SayBg = find<UISprite>("Content/SayBg");

        // 不显示HP
        UI_RoleHp.UI_Background.alpha = 0;
        UI_RoleHp.gameObject.SetActive(false);

        UI_Say.gameObject.SetActive(false); 
        m_SayBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Time.time of the latest hit; Update fades the health bar in or out by how long ago this was.
    /// </summary>
    private float mHpShowTime; 
    /// <summary>
    /// Hits are ignored while the title is hidden. Every hit schedules its own hide 0.8 s later, so
    /// the bar is deactivated 0.8 s after each hit even while Update is still fading it.
    /// </summary>
    void onRoleBeHit(params object[] args)
    {
        if (!this.gameObject.activeSelf)
            return;
        mHpShowTime = Time.time;
        UI_RoleHp.gameObject.SetActive(true); 
        DelayRun(0.8f, delegate()
        { UI_RoleHp.gameObject.SetActive(false); });
    }
    void onRoleDispose(params object[] args)
    { 
    }
    /// <summary>
    /// Set by Init; when false, Update never moves the title.
    /// </summary>
    bool mIsUpdatePos = true;
    protected override void Update()
    {
        base.Update();
        if (SceneObj == null)
            return;
 
        if (SceneObj.PointOffsetHead == null)
        { // 切换场景时，有可能已经移除了，但是依然保留一帧(切换完成后)
            RoleTitleController ctrl = Facade.getModule<RoleTitleController>();
            if (ctrl != null)
                ctrl.Remove(SceneObj);
            return;
        }

        // With no battle scene and no fixed camera there is nothing to project through, so the
        // frame is skipped.
        if (BattleSceneManager.inst.Scene == null && this.PosCamera == null)
        {
            return;
        }
 
        if (BattleRole != null && BattleRole.Data.DB.RoleUnitType != BattleSystem.BattleRoleDef.eRoleUnitType.BUILDING)
        { // 英雄 hp 存在，但是在闪烁一会后消失
            // The fade-in adds 6 per second until alpha reaches 0.9, so from 0 it takes about 0.15
            // s. More than 8 s after the last hit, alpha falls at 4 per second and the bar is
            // deactivated at 0.
            if (Time.time - mHpShowTime < 8 && UI_RoleHp.UI_Background.alpha < 0.9f)
                UI_RoleHp.UI_Background.alpha += Time.deltaTime * 6;
            if (Time.time - mHpShowTime > 8 && UI_RoleHp.UI_Background.alpha > 0)
            {
                UI_RoleHp.UI_Background.alpha -= Time.deltaTime * 4;
                if (UI_RoleHp.UI_Background.alpha <= 0)
                    UI_RoleHp.gameObject.SetActive(false);
            }
            // The current HP is shown against the maximum that Init set.
            UI_RoleHp.SetValue(BattleRole.Data[BattleSystem.BattleRoleDef.eRoleProp.S_CUR_HP]);
        }

        // 提示跟随, 每10帧中跳过一帧.静态物体不调整
        if (!(mIsUpdatePos && BattleRole != null && (SceneObj != null && null != SceneObj.Transf && SceneObj.PointOffsetHead != null))
            || ((Time.frameCount % 10) == 0))
            return;

        // Only reached with following on, a battle role, a transform and a head point. Frames
        // whose count is a multiple of 10 return early, so one frame in ten keeps the old
        // position.
        Camera cam = this.PosCamera;
        if (cam == null)
        { // 全息技能 , 使用Effect的摄像机
            if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SuperSkillScene != null)
            {
                GameObject camSuperObj = GameObject.FindWithTag("EffectCamera");
                if (camSuperObj != null) cam = camSuperObj.GetComponent<Camera>();
            }
            if (cam == null)
                cam = BattleSceneManager.inst.MainCamera != null ? BattleSceneManager.inst.MainCamera.GetComponent<Camera>() : Camera.main;
        }
		 
        // The head offset holds x and y only. For an object at (2, 0, 5) with offset (0, 1.5), the
        // point projected is (2, 1.5, 5).
        Vector3 uiPos = SceneObj.Transf.position + new Vector3((float)SceneObj.PointOffsetHead[0], (float)SceneObj.PointOffsetHead[1]);
        uiPos = GameUtils.toUICameraPos(cam, uiPos);
        this.transform.position = uiPos;
        // After world placement, local y is multiplied by the object's y scale, so a scale of 2
        // doubles the title's height above the UI origin.
        uiPos = this.transform.localPosition;
        uiPos.y *= SceneObj.Transf.localScale.y;
        this.transform.localPosition = uiPos;
    }

    #region public function

    /// <summary>
    /// Stores the targets and sets the HP maximum. With a battle role, it subscribes to that role's
    /// hit and kill-count events through AddEventListenerTarget.
    /// </summary>
    public void Init(IRoleTitleSceneObj roleView, BattleSystem.BattleRole battleRole = null,
        Camera camera = null, bool isUpdatePos = true)
    {
        this.BattleRole = battleRole;
        SceneObj = roleView;
        PosCamera = camera;
        mIsUpdatePos = isUpdatePos;
        if (battleRole != null)
        {
            UI_RoleHp.SetMaxValue(battleRole.Data[BattleSystem.BattleRoleDef.eRoleProp.S_MAX_HP]);             
            AddEventListenerTarget(BattleRole, BattleSystem.BattleDef.eEvent.MainRoleBeHit2, onRoleBeHit);
            AddEventListenerTarget(BattleRole, BattleSystem.BattleDef.eEvent.KillCountCharnge, onRoleDispose);
        }
    }
 

    void SayBgAdjust(FUILabel _uiLabel)
    {
        int wordCount = _uiLabel.text.Length;
        float spriteWidth = 0;
        spriteWidth = wordCount / 10;
        spriteWidth = Mathf.Clamp(spriteWidth, 2, 100);
    }

    /// <summary>
    /// 在摄像机下显示文字
    /// </summary>
    /// <param name="str"></param>
    /// <param name="_camera">需要显示的摄像机</param>
    /// <param name="_yOffset">y偏移量</param>
    /// <param name="_duration">持续时间</param>
    public void Say(string str, Camera _camera = null, float _yOffset=100, float _duration=3)
    {
        // Without a camera, the title keeps its current position. Placement uses SceneObj, so Init
        // must have run first.
        Camera cam = _camera;
        if (null != cam)
        {
            Vector3 uiPos = GameUtils.toUICameraPos(cam, SceneObj.Transf.position);
            // The offset is scaled by 0.002777778, so the default 100 lifts the bubble by about
            // 0.278 world units.
            uiPos.y += _yOffset * 0.002777778f;
            this.transform.position = new Vector3(uiPos.x, uiPos.y, uiPos.z);

 
            // For a camera that renders to a texture, local x moves by half the width difference.
            // For example, a 1280-wide texture on a 1024-wide screen shifts it 128 to the left.
            if (_camera.targetTexture != null)
            {
                uiPos = this.transform.localPosition;
                float screenWidth = Screen.width;
                uiPos.x -= (_camera.targetTexture.width - screenWidth) * 0.5f;
                this.transform.localPosition = uiPos;
            }
        }
 
        UI_Say.text = str;
        UI_Say.transform.parent.parent.gameObject.SetActive(true);  //添加动画显示面板
        UI_Say.gameObject.SetActive(true);
        m_SayBg.gameObject.SetActive(true);
        SayBgAdjust(UI_Say);
        // Removing the pending SayHide first means repeated calls restart the timer rather than
        // hiding early.
        SetTimeout.remove(SayHide);
        SetTimeout.add(_duration, SayHide, true, true);
    }

    /// <summary>
    /// Types the text out through TypewriterEffect, starting from an empty label. It stores call to
    /// be run once by SayHide; a later call replaces a stored callback that has not run yet.
    /// </summary>
    public void Say(string str, float time,CallBack call = null)
    {
        UI_Say.text = string.Empty;
        TypewriterEffect a = UI_Say.GetComponent<TypewriterEffect>();
        // Korean and Thai text types at 100 characters per second.
        if (Main.inst.LangType == Lang.EType.Korean || Main.inst.LangType == Lang.EType.THAI)
        {
            a.charsPerSecond = 100;
        }
        a.ResetToBeginning();
        SayHideCall = call;
        UI_Say.text = str;
        UI_Say.transform.parent.parent.gameObject.SetActive(true);  //添加动画显示面板
        UI_Say.gameObject.SetActive(true);
        m_SayBg.gameObject.SetActive(true);
        SayBgAdjust(UI_Say);
        SetTimeout.remove(SayHide);
        SetTimeout.add(time, SayHide, true, false);
    }

    CallBack SayHideCall;
    /// <summary>
    /// Hides only the label and its background; the grandparent panel activated by Say stays
    /// active. The callback is cleared after it runs, so it fires at most once.
    /// </summary>
    public void SayHide()
    {
        if (UI_Say != null)
        {
            UI_Say.text = string.Empty;
            UI_Say.gameObject.SetActive(false);
            m_SayBg.gameObject.SetActive(false);
        }

        if (SayHideCall != null)
        {
            SayHideCall();
            SayHideCall = null;
        }
    }

    /// <summary>
    /// Hiding the whole title also makes onRoleBeHit ignore hits until it is shown again.
    /// </summary>
    public void ShowHide(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }
    #endregion
 
   
}
