/*
 * Shows the star upgrade panel for one hero. It shows how many star stones and universal fragments
 * the player holds against the amount the current star needs, the gold cost, and where stones can
 * be obtained. UpdateData loads the star and fragment configs for the role and fills every widget.
 * OnSxBtnClick checks the star cap and gold, then OnSx opens a confirmation listing the stones,
 * fragments and gold to spend, and confirming sends the network request. RisesStarHandle applies
 * the result locally: it deducts gold and items, raises the star, adds skills unlocked by the new
 * star and opens the result view. Counts cached by UpdateData are reused by OnSx and
 * RisesStarHandle, so UpdateData must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroUpStarView : BaseViewWidgets
{
    private Transform mTrans;

    /// <summary>
    /// Total bar: stones plus fragments, capped at the requirement.
    /// </summary>
    private FUIProgress mExpAll;
    /// <summary>
    /// Second bar showing stones alone over the same maximum; the gap between the two bars is the
    /// fragments' share.
    /// </summary>
    private FUIProgress mExpStone;
    private FUIButton mBtn;
    private UIGrid mCurrentGird;
    private UIGrid mStoneGetWayGrid;
    private FUILabel mNullTips;
    private GameObject mGoldContent;
    private FUILabel mGoldNum;
    private UILabel mExpLabel;
    private GameObject mMask;

    private Transform mGetWayTemp;
    private Transform mItemTemp;

    private RoleData mRoleData;
    private RoleStarConfig mRoleStarConfig;
    private RoleUniversalDebrisConfig mRoleUniversalDebrisConfig;
    private RoleConfig mRoleConfig;

    /// <summary>
    /// Bag entry for the hero's own star stone, or null when the player has none.
    /// </summary>
    private ItemData mRoleStoneItemData;
    /// <summary>
    /// Bag entry for the universal fragment of the role's qualification tier. It stays null when
    /// the config disallows fragments or the bag lacks them.
    /// </summary>
    private ItemData mRoleUniversalDebrisItemData;

    /// <summary>
    /// Counts shared by the display, the confirmation dialog and the local deduction after success.
    /// mExpMaxNum is the stone count the current star requires.
    /// </summary>
    private int mExpStoneNum;
    private int mExpUniversalDebrisNum;
    private int mExpMaxNum;
    private int mExpCurrentNum;

    private bool mIsCanUpStar;

	protected override void Awake()
	{
        base.Awake();
        mTrans = transform;
        string wid = "Content/";
        mExpAll = Utils.FindObj<FUIProgress>(mTrans, wid + "UpStarExp/Exp");
        mExpLabel = Utils.FindObj<UILabel>(mExpAll.transform, "Label");
        mExpStone = Utils.FindObj<FUIProgress>(mTrans, wid + "UpStarExp/Exp1");
        
        mBtn = Utils.FindObj<FUIButton>(mTrans, wid + "Btn");
        mNullTips = Utils.FindObj<FUILabel>(mTrans, wid + "RoleStoneGetWay/null");
        mCurrentGird = Utils.FindObj<UIGrid>(mTrans, wid + "CurrentHas/Scroll View/Grid");
        mStoneGetWayGrid = Utils.FindObj<UIGrid>(mTrans, wid + "RoleStoneGetWay/Scroll View/ Grid");
        mGoldContent = Utils.FindObj< Transform >( mTrans, wid + "GoldContent" ).gameObject;
		mGoldNum = Utils.FindObj< FUILabel >( mGoldContent.transform, "GoldNum" );
        mMask = Utils.FindObj< Transform >( mTrans, "Mask" ).gameObject;

        mGetWayTemp = Utils.FindObj<Transform>(mTrans, wid + "RoleStoneGetWay/GetWay");
        mItemTemp = ViewInfo.TransfDic["item"];
    
	}
	
	protected override void Start()
	{
        base.Start();
		mBtn.OnClickCallback = OnSxBtnClick;
		UIEventListener.Get(mMask).onClick = onClickMask;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.AddGlod, onMoneyUpdate);
	}

    /// <summary>
    /// Subscribed in UpdateData only when a guild source applies. It rebuilds the panel after the
    /// player leaves the guild.
    /// </summary>
    private void onSociatySystemBeQuit(object[] args)
    {
        UpdateData(mRoleData);
    }

    private void onClickMask(GameObject go)
    {
		Close();
    }

    /// <summary>
    /// Recolours the gold cost when gold changes. It reads mRoleStarConfig, so UpdateData must have
    /// run first.
    /// </summary>
    private void onMoneyUpdate( object[] args )
    {
    	if ( UserInfoModel.inst.Gold >= mRoleStarConfig.goldCount )
    	{
    		mGoldNum.text = "[5f330d]X" + mRoleStarConfig.goldCount + "[-]";
    	}
    	else
    	{
    		mGoldNum.text = "[5f330d]X[-][9E1A13]" + mRoleStarConfig.goldCount + "[-]";
    	}
    }
    
    public void UpdateData(RoleData roleData)
    {
        mRoleData = roleData;

        // The star config is keyed by the role's Sid combined with its current Star, so it
        // describes the cost of leaving the current star.
        mRoleStarConfig = Config.get<RoleStarConfig>(mRoleData.Sid + mRoleData.Star);
        mRoleUniversalDebrisConfig = Config.get<RoleUniversalDebrisConfig>(mRoleData.Sid);
        mRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;

        mRoleStoneItemData = BagModel.inst.GetItemBySid(mRoleStarConfig.tId);

        mExpMaxNum = mRoleStarConfig.count;

        mRoleUniversalDebrisItemData = null;
        // Fragments count only if their config allows them for this hero. The item id is chosen
        // from itemID by AddQualifications.
        if (mRoleUniversalDebrisConfig.isCanUse)
        {
            mRoleUniversalDebrisItemData = BagModel.inst.GetItemBySid(mRoleUniversalDebrisConfig.itemID[roleData.AddQualifications]);
        }

        mExpStoneNum = mExpUniversalDebrisNum = 0;
        mExpStone.SetMaxValue(mExpMaxNum);
        mExpAll.SetMaxValue(mExpMaxNum);

        mIsCanUpStar = false;
        // A requirement of zero shows empty bars and skips counting the bag.
        if (mExpMaxNum == 0)
        {
            mExpAll.SetValue(0);
            mExpStone.SetValue(0);
        }
        else
        {
            if (mRoleStoneItemData != null)
            {
                mExpStoneNum = mRoleStoneItemData.count;
            }
            if (mRoleUniversalDebrisItemData != null)
            {
                mExpUniversalDebrisNum = mRoleUniversalDebrisItemData.count;
            }
            mExpCurrentNum = mExpStoneNum + mExpUniversalDebrisNum;
        }

        // With enough material the total is clamped to the requirement. For a requirement of 50
        // with 30 stones and 40 fragments, the total of 70 becomes 50 and the stone bar shows 30.
        if (mExpCurrentNum >= mExpMaxNum)
        {
        	FunOpenManager.GetInstance().SetBtn(mBtn.gameObject, eFunOpenButtonState.Normal);
            mExpCurrentNum = mExpMaxNum;

            if (mRoleData.Star < HeroRoleModel.inst.MAXSTARCOUNT)
            {
                mIsCanUpStar = true;
                mExpStone.SetValue(mExpStoneNum);
                mExpAll.SetValue(mExpCurrentNum);
            }
            else
            {
                mExpStone.SetValue(mExpMaxNum);
                mExpAll.SetValue(mExpMaxNum);
            }
            
            mExpLabel.text = mExpCurrentNum +  "/" + mExpMaxNum;

        }
        else
        {
        	// Too few stones disables the button with the not-enough tip, and the bars show the
        	// raw partial counts.
        	FunOpenManager.GetInstance().SetBtn(mBtn.gameObject, eFunOpenButtonState.Disable, Lang.get("HeroStoneNotEnough"));

            mExpStone.SetValue(mExpStoneNum);
            mExpAll.SetValue(mExpCurrentNum);
            mExpLabel.text = mExpCurrentNum + "/" + mExpMaxNum;
        }

        // Uses NGUI colour markup: the cost turns red when the player's gold is below it.
        if (UserInfoModel.inst.Gold >= mRoleStarConfig.goldCount)
        {
            mGoldNum.text = "[5f330d]X" + mRoleStarConfig.goldCount + "[-]";
        }
        else
        {
            mGoldNum.text = "[5f330d]X[-][9E1A13]" + mRoleStarConfig.goldCount + "[-]";
        }

        // Rebuilds the owned-material row with one card for stones and one for fragments. Each
        // card shows a tooltip while pressed and hides it on release.
        Utils.clearChild(mCurrentGird.transform);
        if (mRoleStoneItemData != null)
        {
            CommonItem item = GetWidgets<CommonItem>(mItemTemp, mCurrentGird.transform);
            item.InitCommonItem( CommonItemType.ITEM, new CommonItemInfo( mRoleStoneItemData.baseData, mRoleStoneItemData.count, "", false ) { C_Size = 0.80f, C_IsClick = true, I_showName = true }, ( go ) => 
            {
            	go.GetComponentInChildren<FUIButton>().onPressCallBack = delegate( GameObject arg0, bool b ){
            		if ( b ) ToolTipsManager.Instance.ShowGoodsResTipsByType( Def.GoodsResType.item, arg0, mRoleStoneItemData.sid );
            		else ToolTipsManager.Instance.HideItemTips();
            	};	
            } );
        }

        if (mRoleUniversalDebrisItemData != null)
        {
            CommonItem item = GetWidgets<CommonItem>(mItemTemp, mCurrentGird.transform);
            item.InitCommonItem( CommonItemType.ITEM, new CommonItemInfo( mRoleUniversalDebrisItemData.baseData, mRoleUniversalDebrisItemData.count, "", false ) { C_Size = 0.80f, C_IsClick = true, I_showName = true }, ( go ) => 
            {
            	go.GetComponentInChildren<FUIButton>().onPressCallBack = delegate( GameObject arg0, bool b ){
            		if ( b ) ToolTipsManager.Instance.ShowGoodsResTipsByType( Def.GoodsResType.item, arg0, mRoleUniversalDebrisItemData.sid );
            		else ToolTipsManager.Instance.HideItemTips();
            	};
            } );
        }
        mCurrentGird.repositionNow = true;

        Utils.clearChild(mStoneGetWayGrid.transform);

        ItemConfig roleStoneConfig = GameConfig.get<ItemConfig>(mRoleStarConfig.tId);

        // If the stone can come from the guild and the player currently has a guild name, the
        // panel listens for leaving the guild. The loop stops at the first match.
        for (int i = 0; i < roleStoneConfig.originType.Length; i++)
        {
            if (roleStoneConfig.originType[i] == (int)GetWayType.Sociaty &&
                !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
            {
                AddEventListenerTarget(GlobalEvent.inst, eEventName.SociatySystemBeQuit, onSociatySystemBeQuit, true);
                break;
            }
        }

        List<GetWayInfo> getways = roleStoneConfig.GetOrginInfo();
        // With no configured sources, the empty tip is shown instead of a list.
        if (getways == null || getways.Count <= 0)
        {
            mNullTips.gameObject.SetActive(true);
            Log.l("此物品在配置中无获取途径");
        }
        else
        {
            mNullTips.gameObject.SetActive(false);
            for (int i = 0; i < getways.Count; i++)
            {
                GameObject item = NGUITools.AddChild(mStoneGetWayGrid.gameObject, mGetWayTemp.gameObject);
                item.gameObject.SetActive(true);
                // Each entry is named by its index, and the click handler parses the button's
                // parent name back into that index. This means the button must sit directly under
                // the entry root.
                item.name = i.ToString();
                item.GetComponentInChildren<FUIButton>().OnClickCallback = delegate(GameObject Go)
                {
                    if (Facade.getModuleView<HeroRoleController, HeroRoleView>() != null)
                    {
                        RootView.SetHistoryHandler<RoleInfoUpStarHistoryHandler>();
                    }
                    getways[Utils.StrToInt(Go.transform.parent.name)].getWayClickCallBack(true);
                };
                InitItem(item, getways[i]);
            }
            mStoneGetWayGrid.repositionNow = true;
            // The guide is notified half a second after the source entries have been created.
            DelayRun(0.5f, GuideDoSomething);
        }
    }
    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.HeroUpStarView);
    }

    private void InitItem(GameObject item, GetWayInfo getway)
    {
        string icon = getway.getWayIcon;
        string title = getway.getWayTitle;
        string desc = getway.getWayWord;

        item.transform.Find("Icon").GetComponent<FUITexture>().load(icon);
        item.transform.Find("Title").GetComponent<FUILabel>().text = title;
        // JY and PT sources append remaining attempts from LevelFightNum; only JY also shows the
        // style badge.
        if(getway.ChapterStyle.Equals("JY") || getway.ChapterStyle.Equals("PT"))
            item.transform.Find("Desc").GetComponent<FUILabel>().text = desc + LevelFightNum(getway);
        else
            item.transform.Find("Desc").GetComponent<FUILabel>().text = desc;

        // The lock overlay appears on sources that are not open yet.
        item.transform.Find("Lock").gameObject.SetActive(!getway.isOpen);


        if (getway.ChapterStyle.Equals("JY"))
        {
            item.transform.Find("Style").gameObject.SetActive(true);
            item.transform.Find("Style/Label").GetComponent<FUILabel>().text = Lang.get("JY_LEVEL");
        }
        else
        {
            item.transform.Find("Style").gameObject.SetActive(false);
        }
    }

    private void OnSxBtnClick(GameObject arg0)
    {
        // Checks run in order: star cap, then gold (opening the coin source path when short), and
        // only then the confirmation. Both remaining branches open the same dialog.
        if (mRoleData.Star >= HeroRoleModel.inst.MAXSTARCOUNT)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("isMaxStar"), Vector3.zero);
        }
        else
        {
            if (UserInfoModel.inst.Gold < mRoleStarConfig.goldCount)
            {
                GameUtils.ShowCoinGetPath(true);
            }
            else
            {
                if (mExpCurrentNum < mExpMaxNum)
                {
                    OnSx();
                }
                else
                {
                    OnSx();
                }
            }
        }
    }

    private void OnSx()
    {
        // Dialog choice 0 cancels and closes it. Any other choice sends the upgrade request with
        // RisesStarHandle as the response callback.
        MessageBoxInfo info = new MessageBoxInfo
        {
            title   = Lang.get("HeroIsUpStar"),
            content = Lang.get("HeroUpStarNeedGold"),
            PositionForTittle = new float[] { 0, 131, 0 },
            PositionForContent = new float[] { -145, 90, 0 },
            btns = Lang.get("cancelOrSure"),
            DefaultDepth = 3000,
            callback = delegate(int types, object[] args1)
            {
                if (0 == types)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxIconClose);
                }
                else
                {
                    GameNetBase.getNet<RoleInfoNet>().UserInfoRisesStar(RisesStarHandle, mRoleData.baseData.Sid);
					Audio.PlaySound( "EffectUI/common_battle_victory", Def.AudioSoundType.UI.GetHashCode() );
                }
            }
        };

        List<AwardData> items = new List<AwardData>();
        // The cost list mirrors the deduction in RisesStarHandle. Stones alone are listed if they
        // cover the requirement; otherwise all stones are listed plus fragments for the rest. For
        // a requirement of 50 with 30 stones and 40 fragments, the dialog lists 30 stones, 20
        // fragments and the gold.
        if (mExpStoneNum >= mExpMaxNum)
        {
            items.Add(new AwardData(AwardType.stone) { m_stoneInfo = new StoneInfo { sid = mRoleStoneItemData.sid, itemId = mRoleStoneItemData.sid, count = mExpMaxNum, baseData = mRoleStoneItemData.baseData } });
            items.Add(new AwardData(AwardType.role_money) { m_gold = mRoleStarConfig.goldCount });
        }
        else
        {
            if (mExpStoneNum > 0)
            {
                items.Add(new AwardData(AwardType.stone) { m_stoneInfo = new StoneInfo { sid = mRoleStoneItemData.sid, itemId = mRoleStoneItemData.sid, count = mRoleStoneItemData.count, baseData = mRoleStoneItemData.baseData } });
            }
            if (mExpUniversalDebrisNum > 0)
            {
                items.Add(new AwardData(AwardType.stone) { m_stoneInfo = new StoneInfo { sid = mRoleUniversalDebrisItemData.sid, itemId = mRoleUniversalDebrisItemData.sid, count = mExpMaxNum - mExpStoneNum, baseData = mRoleUniversalDebrisItemData.baseData } });
            }
            items.Add(new AwardData(AwardType.role_money) { m_gold = mRoleStarConfig.goldCount });
        }

        info.NeedItems = items;
        GlobalEvent.dispatch(eEventName.MessageBoxIconShow, info);
    }

    public void RisesStarHandle()
    {
        // Gold is deducted using the config that still describes the old star.
        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mRoleStarConfig.goldCount);

        bool issuc = true;
        if (issuc)
        {
            List<string> attrName = new List<string>();
            List<string> cAttrNum = new List<string>();
            List<string> nAttrNum = new List<string>();
            List<string> addHowMuch = new List<string>();

            // currConfig keeps the pre-upgrade config. mRoleStarConfig is replaced once the star
            // rises, yet the item removal below still needs the old tId and count.
            RoleStarConfig currConfig = Config.get<RoleStarConfig>(mRoleData.baseData.Sid + mRoleData.Star);

            mExpCurrentNum -= mRoleStarConfig.count;
            mExpMaxNum = mRoleStarConfig.count;
            // Only MaxHp, Attack, PArmor and MArmor are collected, from the qualification tier's
            // property row; these are the old values.
            for (int i = 0; i < currConfig.upProp[mRoleData.AddQualifications].Length; i++)
            {
                if (currConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MaxHp") ||
                    currConfig.upProp[mRoleData.AddQualifications][i][0].Equals("Attack") ||
                    currConfig.upProp[mRoleData.AddQualifications][i][0].Equals("PArmor") ||
                    currConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MArmor"))
                {
                    attrName.Add(Lang.get(currConfig.upProp[mRoleData.AddQualifications][i][0]) + Lang.get("HeroUpStar1"));
                    string tempShow = GameUtils.getArrPropValue(currConfig.upProp[mRoleData.AddQualifications], currConfig.upProp[mRoleData.AddQualifications][i][0]);
                    cAttrNum.Add(tempShow);
                }
            }

            // The star rises here and the config is reloaded for the new star. Its matching
            // properties become the new values.
            mRoleData.Star += 1;
            mRoleStarConfig = Config.get<RoleStarConfig>(mRoleData.Sid + mRoleData.Star);
            mRoleUniversalDebrisConfig = Config.get<RoleUniversalDebrisConfig>(mRoleData.Sid);
            for (int i = 0; i < mRoleStarConfig.upProp[mRoleData.AddQualifications].Length; i++)
            {
                if (mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MaxHp") ||
                    mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("Attack") ||
                    mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("PArmor") ||
                    mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MArmor"))
                {
                    string tempShow = GameUtils.getArrPropValue(mRoleStarConfig.upProp[mRoleData.AddQualifications], mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0]);
                    nAttrNum.Add(tempShow);
                    // Old and new values are paired by position in the filtered lists, and a new
                    // entry without an old counterpart counts from 0. For example, Attack 100
                    // before and 120 after gives an increase of 20.
                    int index = nAttrNum.Count - 1;
                    int cValue = index < cAttrNum.Count ? Utils.StrToInt(cAttrNum[index]) : 0;
                    addHowMuch.Add((Utils.StrToInt(nAttrNum[index]) - cValue).ToString());
                }
            }


            // Removes the same items OnSx listed, using the counts cached by the last UpdateData.
            if (mExpStoneNum >= mExpMaxNum)
            {
                BagModel.inst.RemoveItem(currConfig.tId, currConfig.count);
            }
            else
            {
                if (mExpStoneNum > 0)
                {
                    BagModel.inst.RemoveItem(mRoleStoneItemData.sid, mRoleStoneItemData.count);
                }
                if (mExpUniversalDebrisNum > 0)
                {
                    BagModel.inst.RemoveItem(mRoleUniversalDebrisItemData.sid, mExpMaxNum - mExpStoneNum);
                }
            }

            GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);



            // Skills listed by the new star config that the role does not own yet are appended at
            // level 1. temp1 keeps just those for the result view.
            string[] skills = mRoleStarConfig.skills;
            List<SkillData> temp = new List<SkillData>();
            List<SkillData> temp1 = new List<SkillData>();
            for (int i = 0; i < mRoleData.skillDatas.Length; i++)
            {
                temp.Add(mRoleData.skillDatas[i]);
            }
            for (int i = 0; i < skills.Length; i++)
            {
                bool owned = false;
                for (int j = 0; j < mRoleData.skillDatas.Length; j++)
                {
                    if (skills[i].Equals(mRoleData.skillDatas[j].baseData.id))
                    {
                        owned = true;
                        break;
                    }
                }
                if (!owned)
                {
                    temp.Add(new SkillData(skills[i], 1));
                    temp1.Add(new SkillData(skills[i], 1));
                }
            }

            // The skill array is replaced before HeroRoleModel recalculates properties and the
            // refresh events go out.
            mRoleData.skillDatas = temp.ToArray();

            HeroRoleModel.inst.UpdatePropByStar(mRoleData);

            GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.Star);
            GlobalEvent.dispatch(eEventName.AchieveRoleUpStar);

            Facade.regModuleAndShowOne<RisesStarController>(new RisesStarInfo()
                {
                    title = Lang.get("risesStarSuc"),
                    headIconId = mRoleData.baseData.icon,
                    cStarLevel = mRoleData.Star - 1,
                    nStarLevel = mRoleData.Star,
                    attrRisesCount = attrName.Count,
                    attrName = attrName,
                    cAttrNum = cAttrNum,
                    nAttrNum = nAttrNum,
                    addHowMuch = addHowMuch,
                    m_newSkills = temp1.ToArray(),
                });
            // Reaching the star cap closes this panel after the result view has been opened.
            if (mRoleData.Star >= HeroRoleModel.inst.MAXSTARCOUNT)
            {
                Close();
            }
        }
        // Refreshes the RoleInfoDetail widget of the hero view, but only if that view and widget
        // are currently shown.
        UpdateInfo();
    }
    
    private string LevelFightNum(GetWayInfo getway)
    {
        String num = "";
        // Locked sources show no count. Otherwise the suffix is (remaining/max): MaxTimes 3 with
        // Times 1 gives (2/3). Without level data the suffix stays empty.
        if (!getway.isOpen) return num;
        LevelData data = LevelModel.inst.GetLevelDataByLevelId(getway.ID);
        if(data!= null)
        {
            num = string.Format("({0}/{1})", data.MaxTimes - data.Times, data.MaxTimes);
        }
        return num;
    }

    private void UpdateInfo()
    {
        var view = BaseView.getView<HeroRoleView>();
        if (view == null) return;
        var detail = view.GetShowedWidgets("RoleInfoDetail", false) as RoleInfoDetail;
        if (detail != null)
        {
            detail.UpdateData();
        }
    }
}
