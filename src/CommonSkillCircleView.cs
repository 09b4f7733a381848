/*
 * Shows a skill as a round icon with an optional level, use count, type tag and cooldown mask, and
 * supports both a tap action and a long-press tooltip. Load must run first, because it stores the
 * CommonSkillInfo in sSkillInfo, which OnClickCall and Update read later. When tips are on,
 * OnClickCall replaces Load's immediate press tooltips on the icon and the cooldown mask with a
 * timer. Press starts mClickTime, Update counts it up, and after one second the tooltip opens and
 * mIsPress blocks the click callback.
 */
using UnityEngine;

/// <summary>
/// 通用圆形图片的技能
/// </summary>
[PrefabAssetPath("system/common/item_common_skill_circle.prefab", BundleName = "ui_system")]
public class CommonSkillCircleView : ItemWidgets
{
    //*************UI控件************
    private FUITexture sIcon;
    private FUIButton sIconBtn;
    private BoxCollider sBoxCollider;
    private UIDragScrollView sDragScrollView;
    private FUILabel sLv;
    private UISprite sJue;
    private FUILabel sUseCount;
    private UISprite sCd;
    /// <summary>
    /// Button on the cooldown mask; it gets the same handlers as the icon, so a press on the mask
    /// behaves like a press on the icon.
    /// </summary>
    private FUIButton sCdBtn;

    private CommonSkillInfo sSkillInfo;
    /// <summary>
    /// Seconds since the current press began, or -1 when no press is being timed.
    /// </summary>
    private float mClickTime = -1f;
    /// <summary>
    /// Set once a press has lasted long enough to show the tooltip; the click handlers then skip
    /// the caller's callback.
    /// </summary>
    private bool mIsPress = false;
    protected override void Awake()
    {
        base.Awake();

		sIcon = find<FUITexture>(transform, "icon");
		sIconBtn = find<FUIButton>(transform, "icon");
		sBoxCollider = find<BoxCollider>(transform, "icon");
		sDragScrollView = find<UIDragScrollView>(transform, "icon");
        sLv = find<FUILabel>(transform, "lv");
		sJue = find<UISprite>(transform, "Jue");
		sUseCount = find<FUILabel>(transform, "UseCount");
		sCd = find<UISprite>(transform, "CD");
		sCdBtn = sCd.GetComponent<FUIButton>();
    }

    /// <summary>
    /// 获得cd遮罩
    /// </summary>
    /// <returns></returns>
    public UISprite GetCdMask() {
        return sCd;
    }

    /// <summary>
    /// 获得图标按钮对象
    /// </summary>
    /// <returns></returns>
    public FUIButton GetIconBtn() {
        return sIconBtn;
    }

    /// <summary>
    /// 刷新技能使用次数
    /// </summary>
    /// <param name="count">Count.</param>
    public void RefreshUseCount(int count) {
        // Negative counts display as 0, e.g. RefreshUseCount(-2) shows "0".
        if (count < 0)
            count = 0;
        sUseCount.setText(count.ToString());
    }

    /// <summary>
    /// 设置技能大小
    /// </summary>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    public void SetIconSize(float width, float height) {
        sIcon.transform.localScale = new Vector3(width, height, 0);
    }
    /// <summary>
    /// 装载技能信息
    /// </summary>
    /// <param name="sInfo">Skill info.</param>
    public override void Load(CommonInfo sInfo)
    {
        sSkillInfo = (CommonSkillInfo)sInfo;
        //设置图标
        if (sSkillInfo.S_Aawken)
        {
            // Awakened skills use AwakeningSkillIcon and fall back to the normal icon when it is
            // empty.
            string icon = string.IsNullOrEmpty(sSkillInfo.S_SkillCfg.AwakeningSkillIcon)?
                sSkillInfo.S_SkillCfg.icon : sSkillInfo.S_SkillCfg.AwakeningSkillIcon;
            sIcon.load(icon, sSkillInfo.C_CompleteCall, true);
        }
        else
            sIcon.load(sSkillInfo.S_SkillCfg.icon, sSkillInfo.C_CompleteCall, true);
        //技能次数初始化
        sUseCount.gameObject.SetActive(sSkillInfo.S_UseCount >= 0);
        // A negative S_UseCount hides the count label; zero or more shows it.
        if (sSkillInfo.S_UseCount >= 0)
            sUseCount.setText(sSkillInfo.S_UseCount.ToString());
        //cd初始化
        sCd.gameObject.SetActive(sSkillInfo.S_EnableCD);
        // An enabled cooldown mask starts empty and has its collider switched off.
        if (sSkillInfo.S_EnableCD)
        {
            sCd.GetComponent<BoxCollider>().enabled = false;
            sCd.fillAmount = 0;
        }
        //技能类型标签
        switch (sSkillInfo.S_SkillCfg.useType)
        {
            // Use types not listed here leave the sprite name from a previous Load unchanged.
            case eSkillUseType.KillSkill:
                sJue.spriteName = "new_skill_bi";
                break;
            case eSkillUseType.SuperSkill:
			sJue.spriteName = "new_skill_jue";
			break;
			case eSkillUseType.CooperationSkill:
					sJue.spriteName = "";
			break;
			case eSkillUseType.AtkSkill:
					sJue.spriteName = "";
			break;
			case eSkillUseType.AutoSkill:
					sJue.spriteName = "";
			break;
        }
        sJue.gameObject.SetActive(sSkillInfo.S_ShowLabel);
        //是否灰色
        if (sSkillInfo.C_IsGray)
        {
            // Gray is applied only when the icon is not already gray; the other branch just
            // restores the colour to white.
            if (!sIcon.GetGray())
            {
                sIcon.SetGray(true);
            }
        }
        else
        {
            sIcon.color = Color.white;
        }
            
        //是否能拖动
        if (sSkillInfo.C_Scroll && sDragScrollView)
        {
            sDragScrollView.enabled = true;
            sBoxCollider.enabled = true;
            sBoxCollider.size = sIcon.localSize;
        }
        //是否能点击
        if (sSkillInfo.C_IsClick && sIconBtn)
        {
            if (!sSkillInfo.C_Scroll) {
                sBoxCollider.enabled = true;
                sBoxCollider.size = sIcon.localSize;
            }
            sIconBtn.enabled = true;
        }
        //技能等级
        sLv.gameObject.SetActive(sSkillInfo.S_Lv > 0);
        // Zero or less hides the level label; e.g. S_Lv 3 shows "Lv.3".
        if (sSkillInfo.S_Lv > 0)
            sLv.text = "Lv." + sSkillInfo.S_Lv;
        //是否放缩
        if (sSkillInfo.C_Size > 0)
            transform.localScale = new Vector3(sSkillInfo.C_Size, sSkillInfo.C_Size, sSkillInfo.C_Size);
        //设置位置
        if (sSkillInfo.C_Pos != Vector3.zero)
            transform.localPosition = sSkillInfo.C_Pos;

        //是否显示特效
        if (sSkillInfo.C_ShowEffect)
            CommonItem.LoadEffect(sSkillInfo, Loader, true, transform, sIcon, 4);
        else
            CommonItem.RemoveEffect(transform);
        //显示tips
        if (sSkillInfo.C_ShowTips && sIconBtn.enabled)
        {
            // These handlers show the tooltip as soon as the press begins; a later OnClickCall
            // replaces both when tips are enabled.
            sIconBtn.onPressCallBack = (go, b) =>
            {
                if (b)
                {
                    ToolTipsManager.Instance.ShowSkillTips(go, sSkillInfo.S_SkillCfg, 2,sUseCount.text);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
            //cd时间
            sCdBtn.onPressCallBack = (go, b) =>
            {
                if (b)
                {
                    ToolTipsManager.Instance.ShowSkillTips(go, sSkillInfo.S_SkillCfg, 2, sUseCount.text);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
    }

    //技能添加点击事件
    public void OnClickCall(CallBack<GameObject> call)
    {
        // Does nothing unless Load left the icon button enabled.
        if (sIconBtn.enabled)
        {
            // With tips on, clicks and long presses share the button, so the callback fires only
            // if the press did not reach the long-press threshold.
            if (sSkillInfo.C_ShowTips)
            {
                //tips时候点击事件
                sIconBtn.OnClickCallback = (g) =>
                {
                    // mIsPress is cleared on every press, so only a press that Update marked as
                    // long is suppressed.
                    if (!mIsPress)
                        call(g);
                    else
                        Log.warning("长按事件触发");

                };
                sIconBtn.onPressCallBack = (go, b) =>
                {
                    if (b)
                    {
                        // Pressing restarts the timer at 0 and clears the long-press flag; release
                        // hides the tip and stops the timer.
                        mIsPress = false;
                        mClickTime = 0;
                    }
                    else
                    {
                        // -1 stops Update from counting, so a release before one second never
                        // shows the tooltip.
                        mClickTime = -1;
                        ToolTipsManager.Instance.HideItemTips();
                    }
                };

                sCdBtn.OnClickCallback = (g) =>
                {
                    if (!mIsPress)
                        call(g);
                    else
                        Log.warning("长按事件触发");

                };
                sCdBtn.onPressCallBack = (go, b) =>
                {
                    if (b)
                    {
                        mIsPress = false;
                        mClickTime = 0;
                    }
                    else
                    {
                        mClickTime = -1;
                        ToolTipsManager.Instance.HideItemTips();
                    }
                };
            }
            else
                sIconBtn.OnClickCallback = call;
        }
    }
    protected override void Update()
    {
        base.Update();
        // The timer counts only while a press is being timed. E.g. at 0.3 s per frame it reads
        // 0.3, 0.6, 0.9, 1.2, and the tooltip opens on the fourth frame.
        if (mClickTime >= 0)
        {
            mClickTime += UnityEngine.Time.deltaTime;
        }
        if (mClickTime >= 1)
        {
            // Resetting to -1 makes the tooltip open once per press; mIsPress then suppresses the
            // click callback.
            mClickTime = -1;
            mIsPress = true;
            ToolTipsManager.Instance.ShowSkillTips(sIconBtn.gameObject, sSkillInfo.S_SkillCfg, 2, sUseCount.text);
        }
    }
    public override void SetTransparency(float a)
    {

    }
}
