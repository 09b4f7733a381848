/*
 * Shows one item for a hero's equipment slot, in a panel chosen by equipFromType in the shared
 * HeroRoleModel.inst.MRoleEquipInfo. The Compse mode shows a composite panel with ingredients and
 * a gold cost, Equip shows the item's properties, and From lists ways to obtain it. Awake caches
 * child widgets by path, and Start wires the buttons and calls UpdateData. UpdateData copies the
 * shared equip info into fields, fills the title and builds the panel. The composite and equip
 * buttons call RoleInfoNet and, on success, update bag and role data, raise global events and show
 * delayed tip text. Start asks an active hero role view to show its right mask, and Close
 * dispatches the event that hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositeAndEquipmentView : BaseView
{
    GameObject mTitle;
    CommonItem mTitleIcon;
    FUILabel mTitleName;
    FUILabel mTitleHave;
    FUILabel mTitleNeed;
    GameObject mMask;
    GameObject mEquips;
    /// <summary>
    /// Unlike the other widget fields, mEquipsInfo, mEquipsInfoItem and mEquipsInfoGrid are looked
    /// up in UpdateData, under the Compse or the Equipment panel depending on the mode.
    /// </summary>
    GameObject mEquipsInfo;
    FUILabel mEquipsInfoItem;
    UIGrid mEquipsInfoGrid;
    GameObject mEquipsCompse;
    FUILabel mEquipCompseName;
	GameObject mEquipCompseItem;
    UIGrid mEquipCompseGrid;
    FUILabel mEquipCompseGoldNum;
    FUIButton mEquipCompseBtnComp;
    GameObject mEquipsEquipment;
    FUILabel mEquipsEquipmentInfo;
    FUILabel mEquipsEquipmentBj;
    FUIButton mEquipsEquipmentBtnEquip;
    GameObject mEquipFrom;
    GameObject mEquipFromGetWay;
    UIGrid mEquipFromGrid;
    FUIButton mEquipFromBtnBack;
    Transform mTranItem;

    /// <summary>
    /// Copies of the shared equip info, refreshed by every UpdateData call; the button handlers and
    /// OnShow use these copies rather than rereading the model.
    /// </summary>
    string mItemSid;
    int mItemNeedNum;
    ItemConfig mItemConfig;
    /// <summary>
    /// Null when the bag holds none of the item; the title then shows a have count of 0, and the
    /// equip button does nothing unless the slot is already filled.
    /// </summary>
    ItemData mItemData;
    string mRoleSid;
    RoleConfig mRoleConfig;
    RoleData mRoleData;
    /// <summary>
    /// Equipment slot index on mRoleData; the equip button acts only when it is 0 or more.
    /// </summary>
    int mIndex = 0; 
    /// <summary>
    /// Set true at the start of ShowCompse and false once any ingredient row has fewer than needed;
    /// both the composite button and the guide check require it.
    /// </summary>
    bool mCompseFlag = true;

    private FUILabel Null;//没有获取途径的提示
    /// <summary>
    /// Looks up fixed child widgets once by their hierarchy paths, so renaming any of these
    /// children in the prefab makes the lookup fail with a null reference. The title icon's
    /// existing children are cleared before a CommonItem widget is obtained from the shared Item
    /// template under it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        string mContent = "Content/";
        mTitle = transform.Find(mContent + "Title").gameObject;
        Transform titleIcon = mTitle.transform.Find("Icon");
        mTitleName = mTitle.transform.Find("Name").GetComponent<FUILabel>();
        mTitleHave = mTitle.transform.Find("Have").GetComponent<FUILabel>();
        mTitleNeed = mTitle.transform.Find("Need").GetComponent<FUILabel>();
        mMask = transform.Find("Mask").gameObject;
        mEquips = transform.Find(mContent + "Equips").gameObject;
        Null = transform.Find(mContent + "NULL").GetComponent<FUILabel>();
        // Stays hidden until ShowEquipFrom finds that the item has no obtaining ways.
        Null.gameObject.SetActive(false);
        mEquipsCompse = mEquips.transform.Find("Compse").gameObject;
        mEquipCompseName = mEquipsCompse.transform.Find("Name").GetComponent<FUILabel>();
        mEquipCompseItem = mEquipsCompse.transform.Find("Item").gameObject;
        mEquipCompseGrid = mEquipsCompse.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        mEquipCompseGoldNum = mEquipsCompse.transform.Find("GoldNum").GetComponent<FUILabel>();
        mEquipCompseBtnComp = mEquipsCompse.transform.Find("BtnComp").GetComponent<FUIButton>();
        mEquipsEquipment = mEquips.transform.Find("Equipment").gameObject;
        mEquipsEquipmentInfo = mEquipsEquipment.transform.Find("Info").GetComponent<FUILabel>();
        mEquipsEquipmentBj = mEquipsEquipment.transform.Find("Bj").GetComponent<FUILabel>();
        mEquipsEquipmentBtnEquip = mEquipsEquipment.transform.Find("BtnEquip").GetComponent<FUIButton>();
        mEquipFrom = transform.Find(mContent + "EquipFrom").gameObject;
        mEquipFromGetWay = mEquipFrom.transform.Find("GetWay").gameObject;
        mEquipFromGrid = mEquipFrom.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        mEquipFromBtnBack = mEquipFrom.transform.Find("BtnBack").GetComponent<FUIButton>();
        // Shared template transform for CommonItem widgets, used for the title icon here and for
        // each ingredient icon in ShowCompse.
        mTranItem = ViewInfo.TransfDic["Item"];
        Utils.clearChild(titleIcon);
        mTitleIcon = GetWidgets<CommonItem>(mTranItem, titleIcon);

        // Assigns OnCloseClick as the base view's close callback, the same handler the mask click
        // uses.
        CloseCallBack = OnCloseClick;
    }

    /// <summary>
    /// Button callbacks are assigned here, after Awake has found every widget. If the hero role
    /// view exists and is active, it is asked to show its right mask before the data is filled. The
    /// panel's alpha is forced to 1 after UpdateData has built the content.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mEquipCompseBtnComp.OnClickCallback = OnEquipCompseBtnCompClick;
        mEquipsEquipmentBtnEquip.OnClickCallback = OnEquipsEquipmentBtnEquipClick;
        mEquipFromBtnBack.OnClickCallback = OnEquipFromBtnBack;
        UIEventListener.Get(mMask).onClick = OnCloseClick;

        var heroRoleView = Facade.getModuleView<HeroRoleController, HeroRoleView>();
        if (heroRoleView != null && heroRoleView.gameObject.activeSelf == true)
        {
            heroRoleView.OnHeroRoleRightMaskShowOrClose(true);
        }

        UpdateData();

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (null != panel)
        {
            panel.alpha = 1f;
        }

    }

    void OnCloseClick(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Tells the guide system this view has loaded, then signals whether an action is available. In
    /// composite mode that needs gold covering the cost and every ingredient present; in obtain
    /// mode it needs at least one open way. It reads mCompseConsumeData, so it must run after
    /// ShowCompse has filled it; UpdateData calls it last for that reason.
    /// </summary>
    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.CompositeAndEquipmentView);
        switch (HeroRoleModel.inst.MRoleEquipInfo.equipFromType)
        {
            case EquipFromType.Compse:
                if (UserInfoModel.inst.Gold >= mCompseConsumeData.ConsumeGold && mCompseFlag)
                {
                    GlobalEvent.dispatch(eEventName.RoleEquipCanComposite);
                }
                break;
            case EquipFromType.From:
                List<GetWayInfo> getways = new List<GetWayInfo>();
                getways = mItemConfig.GetOrginInfo();
                if (getways != null && getways.Count > 0)
                {
                    // Stops at the first open way, so the event fires at most once however many
                    // ways are open.
                    for (int k = 0; k < getways.Count; k++)
                    {
                        if (getways[k].isOpen == true)
                        {
                            GlobalEvent.dispatch(eEventName.RoleEquipCanGet);
                            break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Checks run in order. Too little gold opens the coin source path. Missing ingredients show a
    /// tip. Otherwise IsCanUseAllCompse chooses between a single composite and the one-key request,
    /// whose response is parsed into AwardData.
    /// </summary>
    void OnEquipCompseBtnCompClick(GameObject obj)
    {
        if (UserInfoModel.inst.Gold >= mCompseConsumeData.ConsumeGold)
        {
            if (mCompseFlag == true)
            {
                if (mCompseConsumeData.IsCanUseAllCompse == false)
                {
                    // The success callback mirrors the server result locally. Consumed materials
                    // are deducted through UseCompse and one of the item is added to the bag. The
                    // same item, need count, role and slot are stored back in the shared equip
                    // info before the refresh event fires.
                    GameNetBase.getNet<RoleInfoNet>().RoleEquipComposite(1, mItemSid, () =>
                    {
                        mCompseConsumeData.UseCompse();
                        BagModel.inst.AddItem(mItemSid, 1);
                        string msg = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + Lang.get("ScriptLang_162");

                        // Only the success tip is delayed, by 0.3 seconds through SetTimeout; the
                        // role change and refresh events fire at once.
                        SetTimeout.add(.3f, () =>
                        {
                            GlobalEvent.dispatch(eEventName.TextTipsShow, msg, new Vector3(-370, 0), new Vector2(1, 1), new Vector3(9, 8, 9));
                        });
                        GlobalEvent.dispatch(eRoleDataEvent.RoleEquipChange, mRoleData, mIndex);
                        HeroRoleModel.inst.SetMRoleEquipInfo(mItemSid, mItemNeedNum, mRoleConfig, false, mIndex);
                        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewRefresh);
                    });
                }
                else
                {
                    //一键合成
                    GameNetBase.getNet<RoleInfoNet>().RoleEquipOneComposite(mItemSid, null, (msg) =>
                    {
                        // The response is read as an ErlArray whose elements are each ErlArrays
                        // turned into AwardData. UseCompse receives this list, whereas the single
                        // composite path calls it with no arguments.
                        ErlArray erl = msg as ErlArray;

                        List<AwardData> CompoundId = new List<AwardData>(); 

                        for (int i = 0; i < erl.Value.Length; i++)
                        {
                            ErlArray item = erl.Value[i] as ErlArray;
                            CompoundId.Add(new AwardData(item));
                        }


                        mCompseConsumeData.UseCompse(CompoundId);
                        BagModel.inst.AddItem(mItemSid, 1);
                        string msg1 = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + Lang.get("ScriptLang_162");

                        SetTimeout.add(.3f, () =>
                        {
                            GlobalEvent.dispatch(eEventName.TextTipsShow, msg1, new Vector3(-370, 0), new Vector2(1, 1), new Vector3(9, 8, 9));
                        });
                        GlobalEvent.dispatch(eRoleDataEvent.RoleEquipChange, mRoleData, mIndex);
                        HeroRoleModel.inst.SetMRoleEquipInfo(mItemSid, mItemNeedNum, mRoleConfig, false, mIndex);
                        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewRefresh);
                    });
                }
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroCompse1"), Vector3.zero);
            }
        }
        else
        {
            GameUtils.ShowCoinGetPath();
        }
    }

    /// <summary>
    /// Does nothing when mIndex is negative. If the slot already holds an equip id, it only closes.
    /// Otherwise the item must be in the bag and the role level must reach limitLv; for example,
    /// limitLv 30 against level 25 shows the level tip and stops.
    /// </summary>
    void OnEquipsEquipmentBtnEquipClick(GameObject obj)
    {
        if (mIndex >= 0)
        {
            if (!string.IsNullOrEmpty(mRoleData.equips[mIndex]))
            {
                Close();
                return;
            }
            if (mItemData != null)
            {
                //未达到穿戴条件，弹出tips提示
                if (mItemConfig.limitLv > mRoleData.Lv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("equipedNeedLvTips", mItemConfig.limitLv.ToString()), Vector3.zero);
                    return;
                }
                // After the server confirms, the view closes first, then the slot is set locally.
                // Property tips are built, and the property update, fight tip, delayed text tip,
                // property effect and equip sound follow in that order.
                GameNetBase.getNet<RoleInfoNet>().RoleEquiping(mItemData.sid, mRoleData.baseData.Sid, mIndex, () =>
                {
                    Close();
                    mRoleData.SetEquip(mItemData.sid, mIndex);
                    var itemConf = GameConfig.@get<ItemConfig>(mItemData.sid);
                    List<string> tips = new List<string>();
                    for (int i = 0; i < itemConf.propValue.Length + 2; i++)
                    {
                        var s = "";
                        //跳过力量强化属性与魔力强化属性
                        if (i > itemConf.propValue.Length - 1)
                            continue;
                        // Strength enhancement properties are left out of the tip list. Every
                        // other property becomes one colored line; for example, a value of 120
                        // yields the property's language name followed by +120.
                        if (itemConf.propValue[i][0].Equals("PAttackStrength") || itemConf.propValue[i][0].Equals("MAttackStrength"))
                            continue;

                        s = Lang.get(itemConf.propValue[i][0]) + "+" + itemConf.propValue[i][1];
                        s = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + "]" + s + "[-]";
                        tips.Add(s);
                    }

                    // Property totals are updated before the refresh and fight tip events go out,
                    // so mRoleData.ChangeFighting is read after this update.
                    HeroRoleModel.inst.UpdateEquipsProp(mRoleData);
                    GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.Equipment);
                    GlobalEvent.dispatch(eEventName.FightTipsShow, mRoleData.ChangeFighting, new Vector3(-310, 0));
                    SetTimeout.add(.3f, () =>
                    {
                        GlobalEvent.dispatch(eEventName.TextTipsShow, tips, new Vector3(-370, 0), new Vector2(1, 1), new Vector3(9, 8, 9));
                    });

                    GlobalEvent.dispatch(eEventName.HeroShowRolePropEffect);

                    Audio.PlaySound("EffectUI/common_equipment", Def.AudioSoundType.UI.GetHashCode());
                });
            }
        }
    }

    void OnEquipFromBtnBack(GameObject obj)
    {
        Close();
    }

    /// <summary>
    /// Created lazily by ShowCompositeWidget and reused afterwards; this method lets other code
    /// close it without knowing whether it was ever created.
    /// </summary>
    CompositeWidget mCompositeWidget;
    public void OnCompositeWidgetClose()
    {
        if (null != mCompositeWidget)
            mCompositeWidget.Close();
    }

    /// <summary>
    /// Copies role and item details from the shared equip info, looks up the role and item in the
    /// bag, then calls ResetMRoleEquipInfo with item, role config and slot. The mode switch reads
    /// equipFromType after that reset. The Compse and Equip cases look up the property list widgets
    /// before calling their Show method, which fills them. GuideDoSomething runs last because it
    /// reads state that ShowCompse sets.
    /// </summary>
    public void UpdateData()
    {
        mRoleSid = HeroRoleModel.inst.MRoleEquipInfo.roleConfig.Sid;
        mRoleConfig = HeroRoleModel.inst.MRoleEquipInfo.roleConfig;
        mRoleData = BagModel.inst.GetRoleDataBySid(mRoleSid);
        mItemSid = HeroRoleModel.inst.MRoleEquipInfo.itemId;
        mItemNeedNum = HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum;
        mItemConfig = HeroRoleModel.inst.MRoleEquipInfo.itemDB;
        mItemData = BagModel.inst.GetItemBySid(mItemSid);
        mIndex = HeroRoleModel.inst.MRoleEquipInfo.index;
        HeroRoleModel.inst.ResetMRoleEquipInfo(mItemSid, mRoleConfig, mIndex);
        ShowTitle();
        switch (HeroRoleModel.inst.MRoleEquipInfo.equipFromType)
        {
            case EquipFromType.Compse:
                mEquipsInfo = mEquips.transform.Find("Compse/InfoPanel").gameObject;
                mEquipsInfoItem = mEquipsInfo.transform.Find("Item").GetComponent<FUILabel>();
                mEquipsInfoGrid = mEquipsInfo.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
                ShowCompse();
                break;
            case EquipFromType.CompseGs:
                break;
            case EquipFromType.CompseGsFrom:
                break;
            case EquipFromType.Equip:
                mEquipsInfo = mEquips.transform.Find("Equipment/InfoPanel").gameObject;
                mEquipsInfoItem = mEquipsInfo.transform.Find("Item").GetComponent<FUILabel>();
                mEquipsInfoGrid = mEquipsInfo.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
                ShowEquipment();
                break;
            case EquipFromType.From:
                ShowEquipFrom();
                break;
        }
        GuideDoSomething();
    }

    /// <summary>
    /// Fills the title with the item icon, name and owned count; the have and need labels are
    /// visible only when showHaveCountAndNeedCount is set. The need line depends on the item: equip
    /// items show the level requirement and saint stones show owned over required. Strengthen
    /// materials hide it, and other items show the required number from the shared info.
    /// </summary>
    void ShowTitle()
    {
        mTitleIcon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(mItemConfig, 0, "", false));
        mTitleHave.gameObject.SetActive(HeroRoleModel.inst.MRoleEquipInfo.showHaveCountAndNeedCount);
        mTitleNeed.gameObject.SetActive(HeroRoleModel.inst.MRoleEquipInfo.showHaveCountAndNeedCount);
        mTitleName.text = mItemConfig.name;
        mTitleHave.text = Lang.get("haveCount", mItemData != null ? mItemData.count.ToString() : "0");
        if (HeroRoleModel.inst.MRoleEquipInfo.isEquip)
        {
            // The level goes into the second argument when the role is below it and into the third
            // when it is met. For example, limitLv 30 at level 25 passes an empty string then 30,
            // so the language string can format the two cases differently.
            if (HeroRoleModel.inst.MRoleEquipInfo.itemDB.limitLv > mRoleData.Lv)
            {
                mTitleNeed.text = Lang.get("getWayNeedLv", "", HeroRoleModel.inst.MRoleEquipInfo.itemDB.limitLv.ToString());
            }
            else
            {
                mTitleNeed.text = Lang.get("getWayNeedLv", HeroRoleModel.inst.MRoleEquipInfo.itemDB.limitLv.ToString(), "");
            }
        }
        else
        {
            if (mItemConfig.childType == ItemChildType.saintStone)
            {
                // The owning role comes from the bag item when one exists, otherwise from the item
                // config.
                string roleSid = mItemData != null ? mItemData.baseData.roleId : Config.@get<ItemConfig>(mItemSid).roleId;
                var rd = BagModel.inst.GetRoleDataBySid(roleSid);
                int count = mItemData != null ? mItemData.count : 0;
                string needCountStr = null;
                if (rd != null)
                {
                    // For an owned role, the requirement comes from the star config keyed by the
                    // role's Sid combined with its current Star.
                    var star = Config.@get<RoleStarConfig>(rd.Sid + rd.Star);
                    if (star != null)
                    {
                        // One color code when the owned count covers the requirement and another
                        // when short; 12 owned of 20 reads 12/20 in the shortfall color. A missing
                        // star config leaves just 0.
                        string color = count >= star.count ? "[267913]" : "[9E1A13]";
                        needCountStr = color + count + "[-][5F3335]/" + star.count + "[-]";
                    }else{
                        needCountStr = "0";
                    }
                }
                else
                {
                    // For a role not yet owned, the requirement is the summon config's needChips;
                    // 5 owned against 10 gives 5/10 in the shortfall color.
                    var summon = Config.@get<RoleSummonConfig>(roleSid);
                    string color = count >= summon.needChips ? "[267913]" : "[9E1A13]";
                    needCountStr = color + count + "[-][5F3335]/" + summon.needChips + "[-]";
                }
                mTitleNeed.text = "[5f330d]" + Lang.get("getWayNeedNum", needCountStr) + "[-]";
            }
            else if (mItemConfig.childType == ItemChildType.StrengthenMat)
            { 
                // Strengthen materials hide the need label even when ShowTitle has just made it
                // visible.
                mTitleNeed.gameObject.SetActive(false);
            }
            else
            {
                mTitleNeed.text = "[5f330d]" + Lang.get("getWayNeedNum", HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum.ToString()) + "[-]";
            }
        }
    }

    /// <summary>
    /// Switches the title to the money resource: a non-clickable icon, the resource name, current
    /// money and an empty need line.
    /// </summary>
    void SetCoinTittle()
    {
        mTitleIcon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, 0, true, 1) { C_IsClick = false });
        mTitleName.text = Lang.get("goodsResTypeName3");
        mTitleHave.text = Lang.get("haveCount", UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money).ToString());
        mTitleNeed.text = "";
    }

    /// <summary>
    /// Rebuilds the property list in whichever InfoPanel UpdateData selected. Old rows are cleared,
    /// and each property that GameUtils.IsShowProp accepts gets a clone of the template label with
    /// its language name and +value. Repositioning the grid and resetting the scroll view lays the
    /// new rows out from the first one.
    /// </summary>
    void ShowCompseAndEquipmentInfo()
    {
        Utils.clearChild(mEquipsInfoGrid.transform);
        string info = "";
        for (int i = 0; i < mItemConfig.propValue.Length; i++)
        {
            if (GameUtils.IsShowProp(mItemConfig.propValue[i][0]))
            {
                info = "[63320E]" + Lang.get(mItemConfig.propValue[i][0])+ "[-][227D1D]+ " + mItemConfig.propValue[i][1] + "[-]";
                GameObject item = Utils.addChild(mEquipsInfoItem.gameObject, mEquipsInfoGrid.transform);
                item.SetActive(true);
                item.GetComponent<FUILabel>().text = info;
            }
        }
        mEquipsInfoGrid.Reposition();
        mEquipsInfoGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Shows only the composite panel and takes the ingredient list and gold cost from
    /// CheckCompositeItem. It then rebuilds one row per ingredient, each with a clickable icon and
    /// an owned/needed count.
    /// </summary>
    void ShowCompse()
    {
        mEquipFrom.SetActive(false);
        mEquips.SetActive(true);
        mEquipsCompse.SetActive(true);
        mEquipsEquipment.SetActive(false);

        mEquipCompseBtnComp.transform.Find("Label").GetComponent<FUILabel>().text = HeroRoleModel.inst.MRoleEquipInfo.btnLabel;

        ShowCompseAndEquipmentInfo();

        mCompseConsumeData = HeroRoleModel.inst.CheckCompositeItem(mRoleSid, mItemSid);

        Utils.clearChild(mEquipCompseGrid.transform);
        // Reset before the loop so that a shortfall from an earlier build does not block a
        // composite that is now possible.
        mCompseFlag = true;
        for (int i = 0, len = mCompseConsumeData.ConsumeItemList.Count; i < len; i++)
        {
            CompseData compseData = mCompseConsumeData.ConsumeItemList[i];
            int hasNum = compseData.hasNum;
            int needNum = compseData.needNum;
            ItemConfig itemConfig = Config.getConfig("ItemConfig")[compseData.itemSid] as ItemConfig;
            GameObject compse = NGUITools.AddChild(mEquipCompseGrid.gameObject, mEquipCompseItem.gameObject);
            compse.SetActive(true);
            // The row is named after the item id and the icon after needNum; the icon's click
            // handler reads both values back from these names.
            compse.name = itemConfig.id;

            CommonItem welfareItems = GetWidgets<CommonItem>(mTranItem, compse.transform.Find("Icon"));
            welfareItems.transform.name = needNum.ToString();
            welfareItems.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo
                                        {
                                            I_ItemCfg = itemConfig,
                                            C_IsClick = true,
                                            C_Scroll = true,
                                        }, (go) =>
                                            {
                                                // The click walks four parents up from the button to
                                                // reach the row for the item id, and two up to reach
                                                // the icon for the needed count, so these depths
                                                // must match the CommonItem hierarchy. The pair is
                                                // recorded in the shared CompseItemSidDic under key
                                                // 1 before the composite widget opens for it.
                                                go.GetComponentInChildren<FUIButton>().OnClickCallback = (obj) =>
                                                {
                                                    string itemSid = obj.transform.parent.parent.parent.parent.name;
                                                        int idNum = obj.transform.parent.parent.name.ToInt();
                                                    HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Add(1, new CompseData("") { itemSid = itemSid, needNum = idNum }); 
                                                    ShowCompositeWidget(itemSid, idNum);
                                                };
                                            });
            // A row short of material blocks the whole composite, shows its count in the shortfall
            // color and hides the Guang object; 2 owned of 5 reads 2/5.
            if (hasNum < needNum)
            {
                mCompseFlag = false;
                compse.transform.Find("Num").GetComponent<FUILabel>().text = "[9E1A13]" + hasNum + "[-][63320E]/" + needNum + "[-]";
                compse.transform.Find("Guang").gameObject.SetActive(false);
            }
            else
            {
                compse.transform.Find("Guang").gameObject.SetActive(true);
                compse.transform.Find("Num").GetComponent<FUILabel>().text = "[63320E]" + hasNum + "/" + needNum + "[-]";
            }
        }
        mEquipCompseGrid.Reposition();
        mEquipCompseGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        mEquipCompseGoldNum.text = mCompseConsumeData.ConsumeGold.ToString();
    }
	
	/// <summary>
	/// Creates the composite widget under Content on first use; later calls only pass it the new
	/// item and count.
	/// </summary>
	void ShowCompositeWidget(string itemSid, int needNum)
	{
		if(null == mCompositeWidget)
		{
			mCompositeWidget = GetWidgets<CompositeWidget>( ViewInfo.TransfDic["CompositeWidget"], transform.Find("Content") );
		}
		mCompositeWidget.UpdateData( itemSid, needNum );
	}

    /// <summary>
    /// Shows only the equip panel with the item's property list and description; the Bj label is
    /// cleared.
    /// </summary>
    void ShowEquipment()
    {
        mEquipFrom.SetActive(false);
        mEquips.SetActive(true);
        mEquipsCompse.SetActive(false);
        mEquipsEquipment.SetActive(true);

        mEquipsEquipmentBtnEquip.transform.Find("Label").GetComponent<FUILabel>().text = HeroRoleModel.inst.MRoleEquipInfo.btnLabel;

        ShowCompseAndEquipmentInfo();
        mEquipsEquipmentInfo.text = mItemConfig.desc;
        mEquipsEquipmentBj.text = "";
    }

    /// <summary>
    /// Lists each obtaining way from the item config as a cloned GetWay row. When there are none,
    /// it shows the Null hint, logs, and returns with the grid left empty.
    /// </summary>
    void ShowEquipFrom()
    {
        mEquips.SetActive(false);
        mEquipFrom.SetActive(true);
        find<FUILabel>(mEquipFromBtnBack.transform, "Label").text = HeroRoleModel.inst.MRoleEquipInfo.btnLabel;
        List<GetWayInfo> getways = new List<GetWayInfo>();
        getways = mItemConfig.GetOrginInfo();
        Utils.clearChild(mEquipFromGrid.transform);
        if (getways == null || getways.Count <= 0)
        {
            Null.gameObject.SetActive(true);
            Log.l("此物品在配置中无获取途径");
            return;
        }
        else
        {
            Null.gameObject.SetActive(false);
        }
        for (int i = 0; i < getways.Count; i++)
        {
            GameObject equipFromGetWay = NGUITools.AddChild(mEquipFromGrid.gameObject, mEquipFromGetWay);
            equipFromGetWay.gameObject.SetActive(true);
            // The row name holds its index so that the shared click handler can find its
            // GetWayInfo through Go.name.
            equipFromGetWay.name = i.ToString();
            equipFromGetWay.GetComponent<FUIButton>().OnClickCallback = (Go) =>
            {
                // For an open way, a history handler is set on the hero role view according to its
                // current tab. If the hero role view is absent, the handler goes on the bag item
                // view when that exists. getWayClickCallBack(true) runs afterwards on every click,
                // whether the way is open or not.
                if (getways[Go.name.StrToInt()].isOpen)
                {
                    if (Facade.getModuleView<HeroRoleController, HeroRoleView>() != null)
                    {
                        var clothView = Facade.getModuleView<HeroRoleController, HeroRoleView>().ClothView;
                        // Handlers are set here only when there is no cloth view or that view has
                        // no ClothGongMingView.
                        if (null == clothView || null == clothView.ClothGongMingView)
                        {
                            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
                            {
                                // Under HEROROLE_INDEX_JINJIE_0 the sweep data asks for one of the
                                // item, while HEROROLE_INDEX_SHENGYI_2 below asks for
                                // mItemNeedNum. Both store the data in
                                // HeroRoleModel.inst.EquipSweepData before setting the handler.
                                GetEquipSweepData equipSweepData = new GetEquipSweepData();
                                equipSweepData.itemId = mItemConfig.id;
                                equipSweepData.count = 1;
                                HeroRoleModel.inst.EquipSweepData = equipSweepData;
                                BaseView.getView<HeroRoleView>().SetHistoryHandler<CompositeAndEquipmentViewHistoryHandler_HeroRole>(getways[Go.name.StrToInt()].ID, mItemSid, 1);
                                BaseView.getView<HeroRoleView>().HistoryHandler.IsDispatchShowEvent = false;
                            }
                            else if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
                            {
                                GetEquipSweepData equipSweepData = new GetEquipSweepData();
                                equipSweepData.itemId = mItemConfig.id;
                                equipSweepData.count = mItemNeedNum;
                                HeroRoleModel.inst.EquipSweepData = equipSweepData;
                                // Passes the first two entries of MRoleEquipInfo.args with the
                                // way's ID, so args must hold at least two entries in this tab;
                                // the XIAOYUZHOU_3 case reads three.
                                BaseView.getView<HeroRoleView>().SetHistoryHandler<CompositeAndEquipmentViewHistoryHandler_HeroCloth>(new object[] { HeroRoleModel.inst.MRoleEquipInfo.args[0], HeroRoleModel.inst.MRoleEquipInfo.args[1], getways[Go.name.StrToInt()].ID });

                                BaseView.getView<HeroRoleView>().HistoryHandler.IsDispatchShowEvent = false;
                            }
                            else if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4)
                            {
                                BaseView.getView<HeroRoleView>().SetHistoryHandler<CompositeAndEquipmentViewHistoryHandler_HeroRoleJiBan>(getways[Go.name.StrToInt()].ID, mItemSid, 1);
                                BaseView.getView<HeroRoleView>().HistoryHandler.IsDispatchShowEvent = false;
                            }
                            else if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
                            {
                                BaseView.getView<HeroRoleView>().SetHistoryHandler<GetStardustViewHistoryHandler_MicFeelRegionEvolution>(new object[] { HeroRoleModel.inst.MRoleEquipInfo.args[0], HeroRoleModel.inst.MRoleEquipInfo.args[1], HeroRoleModel.inst.MRoleEquipInfo.args[2] });
                                BaseView.getView<HeroRoleView>().HistoryHandler.IsDispatchShowEvent = false;
                            }
                        }
                    }
                    else if (BaseView.getView<BagItemView>() != null)
                    {
                        BagItemView bagItemView = BaseView.getView<BagItemView>();
                        bagItemView.SetHistoryHandler<BagItemInfoViewHistoryHandler_FunToBagItemInfo>(bagItemView.bagItemInfoView.ItemData.sid);
                    }
                }
                getways[Go.name.StrToInt()].getWayClickCallBack(true);
            };
            string getWayIcon = getways[i].getWayIcon;
            string getWayTitle = getways[i].getWayTitle;
            string getWayWord = getways[i].getWayWord;
            equipFromGetWay.transform.Find("Icon").GetComponent<FUITexture>().load(getWayIcon);
            equipFromGetWay.transform.Find("Title").GetComponent<FUILabel>().text = getWayTitle;
            equipFromGetWay.transform.Find("Lock").gameObject.SetActive(!getways[i].isOpen);
            // Ways whose ChapterStyle is JY append the remaining and maximum attempts from
            // LevelFightNum to the description and show the Style sprite; other rows hide that
            // sprite.
            if (getways[i].ChapterStyle.Equals("JY"))
            {
                getWayWord = getWayWord + LevelFightNum(getways[i]);
                equipFromGetWay.transform.Find("Style").gameObject.SetActive(true);
                equipFromGetWay.transform.Find("Style").GetComponent<UISprite>().spriteName = "bg_jy_fuben";
            }
            else
            {
                equipFromGetWay.transform.Find("Style").gameObject.SetActive(false);
            }
            equipFromGetWay.transform.Find("Desc").GetComponent<FUILabel>().text = getWayWord;
          
        }
        mEquipFromGrid.Reposition();
        mEquipFromGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// After the base close, dispatches the event that hides the hero role view's right mask, the
    /// counterpart of the show request made in Start.
    /// </summary>
    public override void Close()
    {
        base.Close();
		GlobalEvent.dispatch(eEventName.HeroRoleRightMaskShowOrClose, false);
    }

    /// <summary>
    /// When ShowArgs[0] is true, the click mask is hidden and the content slides to x -358 while
    /// the view fades in over half a second. With more arguments, ShowArgs[1] and ShowArgs[2] are
    /// read as an item id and a needed count. Outside composite mode the shared equip info is then
    /// re-stored from this view's fields.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        bool showmask = false;
        if (ShowArgs != null && ShowArgs.Length > 0)//特殊处理 扫荡过来时mask要隐藏不然mask消失会导致扫荡失败
        {
            showmask = (bool)ShowArgs[0];//传true则隐藏
            if (ShowArgs.Length > 1)
            {
                string itemSid = ShowArgs[1].ToString();
                int needNum = ShowArgs[2].ToString().ToInt();
                if (HeroRoleModel.inst.MRoleEquipInfo.equipFromType.Equals(EquipFromType.Compse))
                {
                    // In composite mode, needing 3 with 1 in the bag reopens the composite widget
                    // for that item; holding 3 or more re-stores the shared equip info instead.
                    var item = BagModel.inst.GetItemBySid(itemSid);
                    if(item == null || item.count < needNum)
                        ShowCompositeWidget(itemSid, needNum);
                    else
                        HeroRoleModel.inst.SetMRoleEquipInfo(mItemSid, mItemNeedNum, mRoleConfig, false, mIndex);
                }
                else
                {
                    HeroRoleModel.inst.SetMRoleEquipInfo(mItemSid, mItemNeedNum, mRoleConfig, false, mIndex);
                }
            }
        }
        mMask.SetActive(!showmask);
        if (showmask)
        {
            iTween.MoveTo(ViewInfo.UI_AnimContent, iTween.Hash("position", new Vector3(-358, 0f, 0f), "time", 0.5f));
            TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
            ta.from = 0;
            ta.to = 1;
            ta.duration = 0.5f;
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Filled by ShowCompse and read by the composite button and GuideDoSomething, so both depend
    /// on the composite panel having been built.
    /// </summary>
    CompseConsumeData mCompseConsumeData;

    /// <summary>
    /// Returns the remaining and maximum attempts for an open way's level; MaxTimes 3 with Times 1
    /// gives (2/3). A locked way or a level with no data gives an empty string.
    /// </summary>
    string LevelFightNum(GetWayInfo getway)
    {
        string text = "";
        if (!getway.isOpen) return text;
        LevelData data = LevelModel.inst.GetLevelDataByLevelId(getway.ID);
        if (data != null) text = string.Format("({0}/{1})", data.MaxTimes - data.Times, data.MaxTimes);
        return text;
    }
}
