/*
 * Drives a role awakening popup: for the role id given to InitAwakeInfo it shows the skill that
 * awakening grants, the prerequisite conditions with met ones in green and unmet ones in red, and
 * the cost rows with owned against required amounts. Awake resolves the child widgets by path, and
 * the other methods use those fields. Start wires the two buttons and subscribes RefreshPanel to
 * gold and RMB change events, and OnDestroy removes both again. The awake button is tinted white
 * or black from HeroRoleModel.CheckRoleCanAwakening whenever data is loaded or one of those
 * currencies changes. Pressing it checks again and sends the request, and on the server callback
 * UseResource deducts the costs that InitAwakeInfo stored in mCostAwardDatas before events fire
 * and a success view opens.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色觉醒界面
/// </summary>
public class RoleAwakeningView:BaseViewWidgets
{
    #region -Props-NGUIView

    /// <summary>
    /// Cached transform, used as the root for the path lookups in Awake and as the parent of the
    /// success view opened after awakening.
    /// </summary>
    Transform mTrans;
    FUIButton CloseBtn;
    FUIButton AwakeBtn;

    /// <summary>
    /// Parent of the skill CommonItem that ShowSkillItemInfo builds.
    /// </summary>
    Transform newRoot;
    FUILabel TopDesc;
    FUILabel SkillDesc;
    FUILabel conditionTopDesc;
    /// <summary>
    /// Hidden template row; ShowConditionDetailInfo clones one copy per condition into
    /// conditionGrid and activates it.
    /// </summary>
    FUILabel conditionLabel;
    UIGrid conditionGrid;
    UIGrid costGrid;

    /// <summary>
    /// Hidden template with Icon and Num children; ShowCostItem clones it once per cost, into
    /// costGrid or, for role_money, under costGoldRoot/root.
    /// </summary>
    Transform costItem;
    /// <summary>
    /// Prefab for CommonItem widgets, used for the skill icon and for each cost icon.
    /// </summary>
    Transform commonItemPrefab;
    /// <summary>
    /// Separate row for the role_money cost, kept outside costGrid; it is hidden in Awake and shown
    /// again by ShowCostItem only when such a cost exists.
    /// </summary>
    private Transform costGoldRoot;
    /// <summary>
    /// Costs parsed from config by InitAwakeInfo, drawn by ShowCostItem and deducted by UseResource
    /// after a successful awakening, so it must hold the costs of the role the request was sent
    /// for.
    /// </summary>
    private List<AwardData> mCostAwardDatas = new List<AwardData>();
    
    #endregion


    /// <summary>
    /// Widget lookups run here, before Start, so Start can attach the button callbacks and set
    /// label text.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        CloseBtn = Utils.FindObj<FUIButton>(mTrans, "Content/closeBtn");
        AwakeBtn = Utils.FindObj<FUIButton>(mTrans, "Content/btn_awake");

        newRoot = Utils.FindObj<Transform>(mTrans, "Content/new");
        TopDesc = Utils.FindObj<FUILabel>(mTrans, "Content/TopDesc");
        SkillDesc = Utils.FindObj<FUILabel>(mTrans, "Content/SkillDesc");
        conditionTopDesc = Utils.FindObj<FUILabel>(mTrans, "Content/Prerequisite/topDesc");
        conditionLabel = Utils.FindObj<FUILabel>(mTrans, "Content/Prerequisite/conditionLabel");
        conditionGrid = Utils.FindObj<UIGrid>(mTrans, "Content/Prerequisite/Scroll/grid");
        costGrid = Utils.FindObj<UIGrid>(mTrans, "Content/Prerequisite/ScrollCost/grid");
        costItem = Utils.FindObj<Transform>(mTrans, "Content/Prerequisite/ItemTemp");

        // Taken by key from ViewInfo rather than found under this transform.
        commonItemPrefab = ViewInfo.DicGet("Item");
        costGoldRoot = Utils.FindObj<Transform>(mTrans, "Content/Prerequisite/costGold");
        costGoldRoot.gameObject.SetActive(false);

    }


    /// <summary>
    /// The two subscriptions made here are paired with removals in OnDestroy.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        CloseBtn.OnClickCallback = OnCloseClick;
        AwakeBtn.OnClickCallback = OnAwakeClick;
        TopDesc.setText(Lang.get("Awakening_Effect_AwakeningAward"));
        // RefreshPanel only recolours the awake button; the cost rows keep the counts drawn by the
        // last InitAwakeInfo call.
        GlobalEvent.add(eEventName.UserGoldCoinChange, RefreshPanel);
		GlobalEvent.add(eEventName.UserRmbChange,RefreshPanel);
    }

    /// <summary>
    /// Recomputes only the button tint for roleId and ignores the event arguments. It passes false
    /// to CheckRoleCanAwakening, while OnAwakeClick passes true.
    /// </summary>
    private void RefreshPanel(params object[] _objs)
    {
        if (!HeroRoleModel.inst.CheckRoleCanAwakening(roleId, false))
        {
            // All four colour states are set so that hovering or pressing does not bring back
            // another tint. A black button stays clickable; OnAwakeClick makes its own check.
            AwakeBtn.GetComponent<UISprite>().color = Color.black;
            AwakeBtn.defaultColor = Color.black;
            AwakeBtn.hover = Color.black;
            AwakeBtn.pressed = Color.black;
        }
        else
        {
            AwakeBtn.GetComponent<UISprite>().color = Color.white;
            AwakeBtn.defaultColor = Color.white;
            AwakeBtn.hover = Color.white;
            AwakeBtn.pressed = Color.white;
        }
    }

    /// <summary>
    /// Set by InitAwakeInfo and used by the other methods for model lookups; OnAwakeClick converts
    /// it with StringKit.toInt for the request.
    /// </summary>
    private string roleId;
    /// <summary>
    /// 根据ID查找配置 加载界面信息
    /// </summary>
    public void InitAwakeInfo(string sid)
    {
        // Cleared first so that calling InitAwakeInfo again does not append a second set of costs.
        mCostAwardDatas.Clear();
        // Assigned before the drawing calls, because showCondition and ShowConditionDetailInfo
        // look up the role by this id.
        roleId = sid;
        RoleAwakeningSkillConfig awakeConfig = GameConfig.get<RoleAwakeningSkillConfig>(sid);
        string skillId = "";
        // Type "1" shows the config's SkillId and Type "2" its AwakenEffectSkill.
        if (awakeConfig.Type == "1")
        {
            skillId = awakeConfig.SkillId;
        }else if(awakeConfig.Type == "2")
        {
            skillId = awakeConfig.AwakenEffectSkill;
        }
        SkillConfig config = GameConfig.get<SkillConfig>(skillId);

        // Each AwakeCost entry becomes one AwardData in config order, which is the order the cost
        // rows are drawn and the deductions run.
        for (int i = 0; i < awakeConfig.AwakeCost.Length; i++)
        {
            AwardData cost = Utils.FormatCfgAward(awakeConfig.AwakeCost[i]);
            mCostAwardDatas.Add(cost);
        }
        ShowCostItem(mCostAwardDatas);
        showCondition(awakeConfig.Prerequisite);
        ShowSkillItemInfo(config, awakeConfig.Type == "1");
        // Same tint rule as RefreshPanel, applied once the new role's data is on screen.
        if (!HeroRoleModel.inst.CheckRoleCanAwakening(roleId, false))
        {
            AwakeBtn.GetComponent<UISprite>().color = Color.black;
            AwakeBtn.defaultColor = Color.black;
            AwakeBtn.hover = Color.black;
            AwakeBtn.pressed = Color.black;
        }
        else
        {
            AwakeBtn.GetComponent<UISprite>().color = Color.white;
            AwakeBtn.defaultColor = Color.white;
            AwakeBtn.hover = Color.white;
            AwakeBtn.pressed = Color.white;
        }
    }


    /// <summary>
    /// 加载公共Item
    /// </summary>
    public void ShowSkillItemInfo(SkillConfig config, bool addNew = false)
    {
        // newRoot is cleared first, so repeated calls keep a single CommonItem under it.
        Utils.clearChild(newRoot);
        CommonItem p = GetWidgets<CommonItem>(commonItemPrefab, newRoot);
        // The skill icon is shown at 0.8 scale, not clickable, with S_Aawken set and an empty
        // click callback.
        p.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo()
        {
            C_IsClick = false,
            S_SkillCfg = config,
            S_Aawken = true,
            C_Size = 0.8f
        }, (go)=> { });

        SkillDesc.setText(config.desc);
    }

    /// <summary>
    /// 展示觉醒前置条件
    /// </summary>
    void showCondition(string[][] conditions)
    {
        // Rows from a previous call are removed before new ones are cloned in.
        Utils.clearChild(conditionGrid.transform);
        // Met conditions are appended and unmet ones inserted at index 0, so unmet rows come
        // first, in reverse config order. Example: A met, B unmet, C unmet gives [A], then [B, A],
        // then [C, B, A].
        List<string[]> left = new List<string[]>();
        var role = BagModel.inst.GetRoleDataBySid(roleId);
        for (int i = 0; i < conditions.Length; i++)
        {
            // Each entry is a pair of type code and threshold, and the threshold is parsed with
            // StringKit.toInt.
            string cType = conditions[i][0];
            int cValue = StringKit.toInt(conditions[i][1]);
			if (HeroRoleModel.inst.CheckCondition(cType, cValue, role))
            {
                left.Add(conditions[i]);
            }
            else
            {
                left.Insert(0, conditions[i]);
            }
        }

        // ShowConditionDetailInfo evaluates each condition again on its own to choose the row
        // colour, instead of reusing the result from the loop above.
        for (int i = 0; i < left.Count; i++)
        {
            string cType = left[i][0];
            int cValue = StringKit.toInt(left[i][1]);
			ShowConditionDetailInfo( cType, cValue);
		}
    }

	/// <summary>
	/// Clones one label row into conditionGrid and fills it for a single type code: a met row gets
	/// the green tag [2B7B24] and the Awakening_Effect_Got text appended, an unmet row the red tag
	/// [F2382B], each closed by the NGUI [-] tag.
	/// </summary>
	void ShowConditionDetailInfo(string type,int value )
    {
       // Codes 2 to 12 read this role; code 1 uses the account level from UserInfoModel instead.
       var role= BagModel.inst.GetRoleDataBySid(roleId);
        GameObject cLabelObject = NGUITools.AddChild(conditionGrid.gameObject, conditionLabel.gameObject);
        // The template is inactive, so the clone must be activated to show.
        cLabelObject.SetActive(true);
        var curLabel = cLabelObject.GetComponent<FUILabel>();

        // isFullFil only picks which of the two texts is set.
        bool isFullFil = false;
        // A code outside "1" to "12" matches no case, so the cloned row stays visible with the
        // template's own text.
        switch (type)
        {
            case "1":
                // Example: code "1" with value 30 and account level 25 fails 25 >= 30, so the row
                // is red and has no Got text.
                isFullFil = UserInfoModel.inst.Lv >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_userLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_userLevel", value.ToString()) + "[-]");
                }
                break;
            case "2":
                isFullFil = role.Lv >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_roleLevel", value.ToString()) + "[-]");
                }
                break;
            case "3":
                // The stage threshold is shown through GameUtils.GetStageDescAddValueForAwaken
                // instead of as a plain number.
                isFullFil = role.Stage >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleStageLevel", GameUtils.GetStageDescAddValueForAwaken(value)) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_roleStageLevel", GameUtils.GetStageDescAddValueForAwaken(value)) + "[-]");
                }
                break;
            case "4":
                isFullFil = role.Star >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleStarLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_roleStarLevel", value.ToString()) + "[-]");
                }
                break;
            case "5":
                // Codes 5 to 7 compare totals from ClothModel for this role's Sid, and codes 8 to
                // 10 totals from MicrocosmModel.
                isFullFil = ClothModel.Inst.GetClothPieceAllStrengthLevel(role.Sid) >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_clothPiecesStrengthLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_clothPiecesStrengthLevel", value.ToString()) + "[-]");
                }
                break;
            case "6":
                isFullFil = ClothModel.Inst.GetClothPieceAllStageLevel(role.Sid) >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_clothPiecesStageLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_clothPiecesStageLevel", value.ToString()) + "[-]");
                }
                break;
            case "7":
                isFullFil = ClothModel.Inst.GetClothPieceAllStarLevel(role.Sid) >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_clothPiecesStarLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_clothPiecesStarLevel", value.ToString()) + "[-]");
                }
                break;
            case "8":
                isFullFil = MicrocosmModel.inst.GetAllFeelStrengthLevel(role.Sid) >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_feelRegionStrengthLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_feelRegionStrengthLevel", value.ToString()) + "[-]");
                }
                break;
            case "9":
                isFullFil = MicrocosmModel.inst.GetAllFeelStageLevel(role.Sid) >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_feelRegionStageLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_feelRegionStageLevel", value.ToString()) + "[-]");
                }
                break;
            case "10":
                isFullFil = MicrocosmModel.inst.GetAllFeelStarLevel(role.Sid) >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_feelRegionStarLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_feelRegionStarLevel", value.ToString()) + "[-]");
                }
                break;
            case "11":
                // Compares the CurrentStar of the role's stole data from ClothModel.
                isFullFil = ClothModel.Inst.GetRoleStoleData(role.Sid).CurrentStar >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_ClothStar", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_ClothStar", value.ToString()) + "[-]");
                }
                break;
            case "12":
                // Compares the stage level of the role's liking config.
                isFullFil = role.LikingData.BaseLikingExpConfig.stageLv >= value;
                if (isFullFil)
                {
					curLabel.setText("[2B7B24]" + Lang.get("Awakening_Effect_roleLinkingLevel", value.ToString()) + Lang.get("Awakening_Effect_Got") + "[-]");
                }
                else
                {
					curLabel.setText("[F2382B]" + Lang.get("Awakening_Effect_roleLinkingLevel", value.ToString()) + "[-]");
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the cost rows: role_money goes to costGoldRoot showing only the required amount,
    /// and each other cost goes into costGrid showing owned against required.
    /// </summary>
    void ShowCostItem(List<AwardData> awardsList)
    {
        // With a null list only costGrid is cleared; the gold row keeps its earlier state.
        Utils.clearChild(costGrid.transform);
        if (awardsList != null)
        {
            // The gold row is emptied and hidden before the loop, so it reappears only if this
            // list contains a role_money cost.
            Utils.clearChild(costGoldRoot.Find("root"));
            costGoldRoot.gameObject.SetActive(false);
            for (int i = 0; i < awardsList.Count; i++)
            {
                var awardData = awardsList[i];
                if (awardData.mAwardType == AwardType.role_money)
                {
                    costGoldRoot.gameObject.SetActive(true);

                    // Rows under costGoldRoot/root are cleared before the loop, along with
                    // costGrid.
                    var costGo = NGUITools.AddChild(costGoldRoot.Find("root").gameObject, costItem.gameObject);
                    costGo.SetActive(true);
                    Transform goldIcon = costGo.transform.Find("Icon");
                    var numLabel = Utils.FindObj<UILabel>(costGo.transform, "Num");
                    // The icon is built as a money resource at 0.6 scale with its own number
                    // hidden; the amount goes into the Num label.
                    CommonItem commonItem = GetWidgets<CommonItem>(commonItemPrefab, goldIcon);
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, 0, false, 1)
                    {
                        C_Size = 0.6f,
                        C_ShowNum = false
                    });
                    // Num is moved to x = 50 beside the icon and shows only the required gold; a
                    // cost of 5000 shows "5000" in [A96A33], without the owned amount.
                    numLabel.transform.localPosition = new Vector3(50f, 0f, 0f);
                    numLabel.text = "[A96A33]" + awardData.m_gold.ToString() + "[-]";
                }
                else
                {
                    // The icon widget is created before the switch and initialised by the matching
                    // case.
                    GameObject cLabelObject = NGUITools.AddChild(costGrid.gameObject, costItem.gameObject);
                    cLabelObject.SetActive(true);
                    Transform curIcon = cLabelObject.transform.Find("Icon");
                    UILabel curNum = Utils.FindObj<UILabel>(cLabelObject.transform, "Num");
                    Def.GoodsResType curType = Def.GoodsResType.None;
                    CommonItem commonItem = null;
                    commonItem = GetWidgets<CommonItem>(commonItemPrefab, curIcon);
                    string numStr = "";
                    switch (awardData.mAwardType)
                    {
                        case AwardType.role_money:
                            {
                                curType = Def.GoodsResType.money;
                                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(curType, 0, true, 1)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                numStr = UserInfoModel.inst.Gold >= awardData.m_gold ? "[37C528]" + UserInfoModel.inst.Gold + "[-]/" + awardData.m_gold : "[F2382B]" + UserInfoModel.inst.Gold + "[-]/" + awardData.m_gold;
                                break;
                            }
                        case AwardType.rmb:
                            {
                                curType = Def.GoodsResType.rmb;
                                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(curType, 0, true, 1)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                // Count text is owned then required, green [37C528] when owned >=
                                // required and red otherwise. Example: 80 RMB against a cost of
                                // 100 gives "[F2382B]80[-]/100".
                                numStr = UserInfoModel.inst.RMB >= awardData.m_money ? "[37C528]" + UserInfoModel.inst.RMB + "[-]/" + awardData.m_money : "[F2382B]" + UserInfoModel.inst.RMB + "[-]/" + awardData.m_money;
                                break;
                            }
                        case AwardType.guard_money:
                            {
                                curType = Def.GoodsResType.coinAthena;
                                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(curType, 0, true, 1)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                // Same format, comparing the CoinAthena balance with
                                // m_guard_money; the two cases below use CoinArena and
                                // CoinSociaty.
                                numStr = UserInfoModel.inst.CoinAthena >= awardData.m_guard_money ? "[37C528]" + UserInfoModel.inst.CoinAthena + "[-]/" + awardData.m_guard_money : "[F2382B]" + UserInfoModel.inst.CoinAthena + "[-]/" + awardData.m_guard_money;
                                break;
                            }
                        case AwardType.arena_money:
                            {
                                curType = Def.GoodsResType.coinArena;
                                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(curType, 0, true, 1)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                numStr = UserInfoModel.inst.CoinArena >= awardData.m_arena_money ? "[37C528]" + UserInfoModel.inst.CoinArena + "[-]/" + awardData.m_arena_money : "[F2382B]" + UserInfoModel.inst.CoinArena + "[-]/" + awardData.m_arena_money;
                                break;
                            }
                        case AwardType.army_money:
                            {
                                curType = Def.GoodsResType.coinSociaty;
                                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(curType, 0, true, 1)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                numStr = UserInfoModel.inst.CoinSociaty >= awardData.m_armyMoney ? "[37C528]" + UserInfoModel.inst.CoinSociaty + "[-]/" + awardData.m_armyMoney : "[F2382B]" + UserInfoModel.inst.CoinSociaty + "[-]/" + awardData.m_armyMoney;
                                break;
                            }
                        case AwardType.prop:
                            {
                                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.mItemData.baseData)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                // The bag lookup can return null when the item is not owned; the
                                // count is then shown as 0 in red, for example "[F2382B]0[-]/5".
                                ItemData tmpItemData2 = BagModel.inst.GetItemBySid(awardData.mItemData.sid);
                                numStr = tmpItemData2 != null && tmpItemData2.count >= awardData.mItemData.count ? "[37C528]" + tmpItemData2.count + "[-]/" + awardData.mItemData.count : "[F2382B]" + (tmpItemData2 == null ? "0" : tmpItemData2.count.ToString()) + "[-]/" + awardData.mItemData.count;

                                // Stores the item sid and required count on HeroRoleModel, the
                                // count being parsed back from the text after the last '/'.
                                // Example: "[37C528]12[-]/5" yields 5. With several prop costs,
                                // the last one drawn stays stored.
                                HeroRoleModel.inst.ComposeNeedItem_str = awardData.mItemData.sid;
                                HeroRoleModel.inst.ComposeNeedItem_num = numStr.Substring(numStr.LastIndexOf('/') + 1).ToInt();
                                break;
                            }
                        case AwardType.stone:
                            {
                                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.m_stoneInfo.baseData)
                                {
                                    C_Scroll = true,
                                    C_Size = 1.0f,
                                    C_IsClick = true,
                                    C_ShowNum = false
                                });
                                // Stone costs are counted from the bag like props, but nothing is
                                // stored on HeroRoleModel.
                                ItemData tmpItemData2 = BagModel.inst.GetItemBySid(awardData.m_stoneInfo.sid);
                                numStr = tmpItemData2 != null && tmpItemData2.count >= awardData.m_stoneInfo.count ? "[37C528]" + tmpItemData2.count + "[-]/" + awardData.m_stoneInfo.count : "[F2382B]" + (tmpItemData2 == null ? "0" : tmpItemData2.count.ToString()) + "[-]/" + awardData.m_stoneInfo.count;
                                break;
                            }
                    }
                    // An award type with no case here gets an empty count label and an icon that
                    // was never initialised.
                    curNum.text = numStr;
                }
            }
            // Only costGrid is repositioned; the gold row sits outside it.
            costGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Deducts each cost in mCostAwardDatas from the local models by type; OnAwakeClick calls it
    /// only from the server success callback. The amounts are the parsed config values, not the
    /// counts shown.
    /// </summary>
    void UseResource()
    {
        //消耗
        List<AwardData> dataList = mCostAwardDatas;
        for (int i = 0; i < dataList.Count; i++)
        {
            var awardData = dataList[i];
            switch (awardData.mAwardType)
            {
                // Currency types map to a Def.GoodsResType and go through UseMoneyByType, while
                // prop and stone costs go through BagModel.RemoveItems.
                case AwardType.role_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, awardData.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, awardData.m_money);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItems(awardData.mItemData.sid, awardData.mItemData.count);
                    break;
                case AwardType.stone:
                    BagModel.inst.RemoveItems(awardData.m_stoneInfo.itemId, awardData.m_stoneInfo.count);
                    break;
                case AwardType.army_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinSociaty, awardData.m_armyMoney);
                    break;
                case AwardType.arena_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinArena, awardData.m_arena_money);
                    break;
                case AwardType.arena_some_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.CoinArenaMore, awardData.m_arenaMore_money);
                    break;
                case AwardType.nebula:
                    // The nebula amount comes from mRoleInfo.starSoul.
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.starSoul, awardData.mRoleInfo.starSoul);
                    break;
                case AwardType.guard_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinAthena, awardData.m_guard_money);
                    break;
                case AwardType.honor_medal:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.GalaxyCoin, awardData.honor_medal);
                    break;
                // These types deduct nothing here, and neither does any type with no case.
                case AwardType.hero:
                    break;
                case AwardType.integral:
                    break;
                case AwardType.guard_star:
                    break;
                case AwardType.add_pve:
                    break;
                case AwardType.guard_role_money:
                    break;
				case AwardType.active_securities:
					break;
                case AwardType.single_cross_money:
                    break;
            }
        }
    }

    private void OnCloseClick(GameObject go)
    {
        OnClose();
    }

    /// <summary>
    /// Removes the two handlers Start added, so events fired after this view is destroyed no longer
    /// reach RefreshPanel.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserGoldCoinChange, RefreshPanel);
        GlobalEvent.remove(eEventName.UserRmbChange, RefreshPanel);        
    }

    private void OnAwakeClick(GameObject go)
    {
        // Passes true to CheckRoleCanAwakening, unlike the tinting calls; if it fails, nothing is
        // sent.
        if (HeroRoleModel.inst.CheckRoleCanAwakening(roleId, true))
        {
            // Nothing is deducted until this callback runs.
            GameNetBase.getNet<RoleAwakeNet>().OnRoleAwaken(StringKit.toInt(roleId), () =>
            {
                // Deductions and the awakened flag are applied before the events are dispatched,
                // so their handlers run after these changes.
                UseResource();
                var role = BagModel.inst.GetRoleDataBySid(roleId);
                // If the role is not found in the bag the flag is skipped, but the events still
                // fire.
                if(role != null)
                {
                    role.RoleAwakenOrNot = true;
                }
                GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, false);
				GlobalEvent.dispatch(eEventName.AchieveRoleAwaken);
                // The success view gets a callback that closes this view when the success view
                // invokes it.
                CallBack<RoleAwakenSuccessView> cb = (cs) =>
                {
                    cs.Initinfo(roleId, () =>
                    {
                        OnClose();
                    });
                };
                // The success view is loaded from this path and parented to this view's transform.
                this.GetWidgets<RoleAwakenSuccessView>("HeroRoleWidgets/RoleAwakenSuccess", cb, transform, false);
            });
        }
    }
}
