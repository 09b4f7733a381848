/*
 * Shows a skill as a square icon with an optional level, use count, type tag and cooldown mask,
 * configured from a CommonSkillInfo in Load. Awake only caches the child widgets. Load picks the
 * icon, sets the labels and mask, and enables drag and click as requested. It then applies gray,
 * scale, position and effect and, when tips are on and the button is enabled, shows the skill
 * tooltip while the icon is held. The info lives only in Load's local variable and the tooltip
 * closure, so RefreshUseCount acts on the cached widgets alone.
 */
using UnityEngine;

/// <summary>
/// 技能通用对象
/// </summary>
[PrefabAssetPath("system/common/item_common_skill.prefab", BundleName = "ui_system")]
public class CommonSkillView : ItemWidgets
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
        // Negative counts are shown as 0, e.g. -1 shows "0".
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
        CommonSkillInfo skillInfo = (CommonSkillInfo)sInfo;
        //设置图标
        if (skillInfo.S_Aawken)
        {
            // Awakened skills prefer AwakeningSkillIcon and fall back to icon when it is empty or
            // null.
            string icon = string.IsNullOrEmpty(skillInfo.S_SkillCfg.AwakeningSkillIcon) ?
                skillInfo.S_SkillCfg.icon : skillInfo.S_SkillCfg.AwakeningSkillIcon;
            sIcon.load(icon, skillInfo.C_CompleteCall, true);
        }
        else
            sIcon.load(skillInfo.S_SkillCfg.icon, skillInfo.C_CompleteCall, true);
        //技能次数初始化
        sUseCount.gameObject.SetActive(skillInfo.S_UseCount >= 0);
        // The label was hidden just above for negative counts, so text is set only when it is
        // visible.
        if (skillInfo.S_UseCount >= 0)
            sUseCount.setText(skillInfo.S_UseCount.ToString());
        //cd初始化
        sCd.gameObject.SetActive(skillInfo.S_EnableCD);
        if (skillInfo.S_EnableCD)
        {
            // The mask starts empty (fillAmount 0) with its collider off, so it neither draws over
            // the icon nor catches input.
            sCd.GetComponent<BoxCollider>().enabled = false;
            sCd.fillAmount = 0;
        }
        //技能类型标签
        switch (skillInfo.S_SkillCfg.useType)
        {
        // Use types not listed here keep the previous sprite name.
        case eSkillUseType.KillSkill:
            sJue.spriteName = "new_skill_bi";
            break;
        case eSkillUseType.SuperSkill:
            sJue.spriteName = "new_skill_jue";
            break;
        case eSkillUseType.CooperationSkill:
            sJue.spriteName = " ";
            break;
        case eSkillUseType.AtkSkill:
            sJue.spriteName = " ";
            break;
        case eSkillUseType.AutoSkill:
            sJue.spriteName = " ";
            break;
        }
        sJue.gameObject.SetActive(skillInfo.S_ShowLabel);
        //是否灰色
        if (skillInfo.C_IsGray)
        {
            // Graying is skipped when the icon is already gray; the non-gray branch only restores
            // the colour.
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
        if (skillInfo.C_Scroll && sDragScrollView)
        {
            // Dragging needs the collider, sized to the icon, so the scroll view can receive
            // drags.
            sDragScrollView.enabled = true;
            sBoxCollider.enabled = true;
            sBoxCollider.size = sIcon.localSize;
        }
        //是否能点击
        if (skillInfo.C_IsClick && sIconBtn)
        {
            // The click branch enables the collider only if the drag branch has not already done
            // so.
            if (!skillInfo.C_Scroll) {
                sBoxCollider.enabled = true;
                sBoxCollider.size = sIcon.localSize;
            }
            sIconBtn.enabled = true;
        }
        //技能等级
        sLv.gameObject.SetActive(skillInfo.S_Lv > 0);
        // E.g. S_Lv 2 shows "Lv.2"; zero or less hides the label.
        if (skillInfo.S_Lv > 0)
            sLv.text = "Lv." + skillInfo.S_Lv;
        //是否放缩
        if (skillInfo.C_Size > 0)
            transform.localScale = new Vector3(skillInfo.C_Size, skillInfo.C_Size, skillInfo.C_Size);
        //设置位置
        if (skillInfo.C_Pos != Vector3.zero)
            transform.localPosition = skillInfo.C_Pos;

        //是否显示特效
        if (skillInfo.C_ShowEffect)
            CommonItem.LoadEffect(skillInfo, Loader, true, transform, sIcon, 4);
        else
            CommonItem.RemoveEffect(transform);

		//显示tips
		if (skillInfo.C_ShowTips && sIconBtn.enabled)
		{
		    sIconBtn.onPressCallBack = (go, b) =>
		    {
		        if (b)
		        {
                    // Press opens the tooltip for the skill config and release closes it.
                    ToolTipsManager.Instance.ShowSkillTips(go, skillInfo.S_SkillCfg, 0,null);
		        }
		        else
		        {
		            ToolTipsManager.Instance.HideItemTips();
		        }
		    };
		}
    }

    public override void SetTransparency(float a)
    {

    }
}
