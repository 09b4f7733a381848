/*
 * Shows a role's awakening skill in its available state. After Awake caches the widgets,
 * InitAwakenInfo resolves the skill from the awakening config, shows its description and an
 * awakened, unclickable skill item, and wires the buttons; the awaken button only dispatches a
 * tip.
 */
using System;
using UnityEngine;
public class RoleAwakenView : BaseViewWidgets
{
	private Transform MyTrans;
	private FUILabel TitleDesc;
	private FUILabel Content;
	private FUIButton CloseBtn;
    private FUIButton AwakenBtn;
	private Transform SkillRoot;
	private Transform SkillItem;

    protected override void Awake()
	{
        base.Awake();
		MyTrans = this.transform;
		TitleDesc = find<FUILabel>(MyTrans, "Content/desTop");
		Content = find<FUILabel>(MyTrans, "Content/scroll/content");
		CloseBtn = find<FUIButton>(MyTrans, "Content/btn_close");
		AwakenBtn = find<FUIButton>(MyTrans, "Content/btn_get");
		SkillRoot = find<Transform>(MyTrans, "Content/skillRoot");
		SkillItem = ViewInfo.DicGet("Item");
	}

	protected override void Start()
	{
        base.Start();
		TitleDesc.setText(Lang.get("Awakening_Effect_AwakeningAward"));
	}

	/// <summary>
	/// Type "1" uses the config's SkillId and type "2" its AwakenEffectSkill. Unlike the sealed
	/// view, nothing is greyed here and S_Aawken is true.
	/// </summary>
	public void InitAwakenInfo(string sid)
	{
		RoleAwakeningSkillConfig config = GameConfig.get<RoleAwakeningSkillConfig>(sid);
        string skillId = "";
        if(config.Type == "1")
        {
            //技能觉醒
            skillId = config.SkillId;
        }
        else if(config.Type == "2")
        {
            //技能效果觉醒
            skillId = config.AwakenEffectSkill;
        }
		SkillConfig skillConfig = GameConfig.get<SkillConfig>(skillId);
		Content.setText(skillConfig.desc);
		AwakenBtn.OnClickCallback = (GameObject arg0) =>
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("Awakening_Effect_AwakenBtn"));
		};
		CommonItem item = GetWidgets<CommonItem>(SkillItem,SkillRoot);
		item.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo()
		{
			C_IsClick = false,
			S_SkillCfg = skillConfig,
			S_Aawken = true,
		}, (go) =>
		{
		});
        // Assigned rather than added, so repeated calls leave a single close handler.
        CloseBtn.OnClickCallback = (GameObject arg0) => { OnClose(); };
	}
}
