/*
 * Shows a role's awakening skill in its sealed state, along with the unlock conditions returned
 * for that role. Awake caches the child widgets and the item template, and Start sets the title.
 * InitAwakenInfo must then be called with the role id: it resolves the skill from the awakening
 * config, greys out the description and the skill item, wires the buttons, and builds the
 * condition list. That list is a header label followed by one label per entry from HeroRoleModel.
 * Each label is coloured by comparing the player's or role's current value with the required one,
 * and the grid is repositioned once after all labels are added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RoleAwakenSealedView : BaseViewWidgets
{
    private Transform MyTrans;
    private FUILabel TitleDesc;
    private FUILabel Content;
    private FUIButton CloseBtn;
    private FUIButton AwakenBtn;
    private Transform SkillRoot;
    private Transform SkillItem;
    private Transform conditionLabel;
    private UIScrollView scroll;
    private UIGrid grid;
    /// <summary>
    /// Role id saved by InitAwakenInfo and read by both condition methods, so neither may run
    /// before it is set.
    /// </summary>
    private string roleId;
    protected override void Awake()
    {
        base.Awake();
        MyTrans = this.transform;
        TitleDesc = find<FUILabel>(MyTrans, "Content/desTop");
        Content = find<FUILabel>(MyTrans, "Content/content");
        CloseBtn = find<FUIButton>(MyTrans, "Content/btn_close");
        AwakenBtn = find<FUIButton>(MyTrans, "Content/btn_get");
        SkillRoot = find<Transform>(MyTrans, "Content/skillRoot");
        conditionLabel = find<Transform>(MyTrans, "Content/sealedContent");
        scroll = find<UIScrollView>(MyTrans, "Content/scroll");
        grid = find<UIGrid>(MyTrans, "Content/scroll/grid");
        // The item template comes from the view's registry rather than the child hierarchy;
        // InitAwakenInfo passes it with SkillRoot to GetWidgets to get the CommonItem shown there.
        SkillItem = ViewInfo.DicGet("Item");
    }

    protected override void Start()
    {
        base.Start();
        TitleDesc.setText(Lang.get("Awakening_Effect_AwakeningAward"));
    }

    /// <summary>
    /// sid serves both as the key of the role's awakening config and as the role id used for
    /// condition lookups.
    /// </summary>
    public void InitAwakenInfo(string sid)
    {
        roleId = sid;
        RoleAwakeningSkillConfig config = GameConfig.get<RoleAwakeningSkillConfig>(sid);
        string skillId = "";
        // Type "1" shows the awakened skill itself, while type "2" shows the skill carrying the
        // awakening effect.
        if (config.Type == "1")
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
        // The grey text marks the effect as not yet available, matching C_IsGray on the skill item
        // below.
        Content.color = Color.gray;
        // Callbacks are assigned rather than added, so calling InitAwakenInfo again replaces them;
        // in this sealed state the awaken button only shows a tip about the requirement.
        AwakenBtn.OnClickCallback = (arg0) =>
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_SealedNeedStr"));
        };
        CommonItem item = GetWidgets<CommonItem>(SkillItem, SkillRoot);
        // The item is unclickable, not awakened and greyed, and the empty callback does nothing.
        item.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo()
        {
            C_IsClick = false,
            S_SkillCfg = skillConfig,
            S_Aawken = false,
            C_IsGray = true,
        }, (go) =>
        {
        });
        CloseBtn.OnClickCallback = (arg0) => { OnClose(); };
        // Runs last because it reads roleId, which is set at the top of this method.
        SetconditionShow();
    }
    private void SetconditionShow()
    {
        // Each entry is a string pair: [0] is the condition type code that ShowConditionDetailInfo
        // switches on, and [1] is the required value as text.
        List<string[]> list = HeroRoleModel.inst.GetNoReachConditions(roleId);
        int count=list.Count;
        // The header is added before the loop so it becomes the grid's first child, built from the
        // same label template as the conditions.
        GameObject lab = NGUITools.AddChild(grid.gameObject, conditionLabel.gameObject);
        // SetActive(true) makes each clone visible whatever the template's own active state.
        lab.SetActive(true);
        FUILabel labccc=lab.GetComponent<FUILabel>();
        labccc.setText(Lang.get("Awakening_Effect_Sealed"));
        for (int i = 0; i < count; i++)
        {
            string type = list[i][0];
            // StringKit.toInt turns the required value text into the threshold that the switch
            // compares with >=.
            int value = StringKit.toInt(list[i][1]);
            ShowConditionDetailInfo(type, value);
        }
        // Asks the UIGrid to lay out all the labels just added, once, rather than after each one.
        grid.repositionNow = true;
    }

    /// <summary>
    /// Adds one label for a single condition and colours it by whether the current value has
    /// reached value. Every check uses &gt;=, so reaching exactly the threshold counts as met. For
    /// the entry {"2","30"}, a role at level 35 gets green Awakening_Effect_roleLevel text filled
    /// with "30" plus the Awakening_Effect_Got suffix. A role at level 20 gets the same text in
    /// red, without the suffix. A type outside "1" to "12" still adds the label but never sets its
    /// text.
    /// </summary>
    private void ShowConditionDetailInfo(string type,int value)
    {
        // Role data for roleId, read by every case except "1", which uses the player's level
        // instead.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleId);
        GameObject lab = NGUITools.AddChild(grid.gameObject, conditionLabel.gameObject);
        lab.SetActive(true);
        FUILabel labccc = lab.GetComponent<FUILabel>();
        bool isAchieve = false;
        // Met conditions are wrapped in the NGUI colour tag [2B7B24] (green) and unmet ones in
        // [F2382B] (red); [-] ends the colour.
        switch (type)
        {
            case "1":
                //人物等级
                isAchieve = UserInfoModel.inst.Lv >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_userLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_userLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "2":
                //角色等级
                isAchieve = roleData.Lv >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_roleLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "3":
                //角色品阶
                isAchieve = roleData.Stage >= value;
                if (isAchieve)
                {
                    // Stage is the only case that fills its placeholder with a description from
                    // GameUtils instead of the raw number.
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleStageLevel", new string[] { GameUtils.GetStageDescAddValueForAwaken(value) }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_roleStageLevel", new string[] { GameUtils.GetStageDescAddValueForAwaken(value) }) + "[-]");
                }
                break;
            case "4":
                //角色星级
                isAchieve = roleData.Star >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleStarLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_roleStarLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "5":
                //衣服部件强化总等级
                isAchieve = ClothModel.Inst.GetClothPieceAllStrengthLevel(roleData.Sid) >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_clothPiecesStrengthLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_clothPiecesStrengthLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "6":
                //衣服部件进阶总等级
                isAchieve = ClothModel.Inst.GetClothPieceAllStageLevel(roleData.Sid) >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_clothPiecesStageLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_clothPiecesStageLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "7":
                //衣服部件升星总等级
                isAchieve = ClothModel.Inst.GetClothPieceAllStarLevel(roleData.Sid) >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_clothPiecesStarLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_clothPiecesStarLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "8":
                //感受部件强化总等级
                isAchieve = MicrocosmModel.inst.GetAllFeelStrengthLevel(roleData.Sid) >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_feelRegionStrengthLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_feelRegionStrengthLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "9":
                //感受部件进阶总等级
                isAchieve = MicrocosmModel.inst.GetAllFeelStageLevel(roleData.Sid) >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_feelRegionStageLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_feelRegionStageLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "10":
                //感受部件升星总等级
                isAchieve = MicrocosmModel.inst.GetAllFeelStarLevel(roleData.Sid) >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_feelRegionStarLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_feelRegionStarLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "11":
                //进阶所处套装星级
                isAchieve = ClothModel.Inst.GetRoleStoleData(roleData.Sid).CurrentStar >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_ClothStar", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_ClothStar", new string[] { value.ToString() }) + "[-]");
                }
                break;
            case "12":
                //角色好感度等级
                isAchieve = roleData.LikingData.BaseLikingExpConfig.stageLv >= value;
                if (isAchieve)
                {
                    labccc.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleLinkingLevel", new string[] { value.ToString() }) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
                    labccc.setText("[F2382B]" + Lang.get("Awakening_Effect_roleLinkingLevel", new string[] { value.ToString() }) + "[-]");
                }
                break;
        }
    }
}
