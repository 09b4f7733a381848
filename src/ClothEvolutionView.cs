/*
 * Drives the panel that raises one stole piece to its next quality. InitStoleEvolutionView stores
 * the piece and its owning ClothView, then calls InitEvolution. InitEvolution fills the cost grid,
 * the gold and level requirements, a before/after preview of the piece and its property gains, and
 * installs the evolve-button handler. That handler checks stoleData.IsMakeUp, then gold, then
 * ClothModel.CheckCanEvolution before EvolutionFinalHandle sends the request; on success it
 * deducts the costs locally and raises the follow-up events. The flip buttons step through piece
 * ids whose last digit cycles 1 to 6, and either re-run InitEvolution here or hand off to another
 * ClothView panel and close. mStolePiece and mClothView are shared by all these paths, so
 * InitStoleEvolutionView must run before any button is used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Lorbebex;
using BattleSystem;

public class ClothEvolutionView : BaseViewWidgets {
	FUIButton autoevolutionBtn;
	FUIButton evolutionBtn;
	FUILabel evolutionNeedLevel;
	FUILabel evolutionNeedGoldCount;
	Transform evolutionRoot;

	ClothPieceItemView mPiece1;
	ClothPieceItemView mPiece2;
	Transform mPiece1Root;
	Transform mPiece2Root;

	FUILabel stolePieceName;
	FUIButton mUpStarBtn;//手动升星
	GameObject mIsMaxStar;//满星了
	FUILabel mDuiYin;
	GameObject mInfo;
	FUILabel mProp1_L;
	FUILabel mProp1_R;
	FUILabel mProp2_L;
	FUILabel mProp2_R;

	Transform mPieceItem;

	GameObject mItem;
	UIGrid mGrid;

	Transform evolutionNotRoot;

	ClothModel mModel;
	ClothView mClothView;
	StolePiece mStolePiece;
	GameObject mEvolutionOK;// 进阶成功之后的动效

	FUIButton m_lastBtn;//向左切换
	FUIButton m_nextBtn;//向右切换
    /// <summary>
    /// Stored by InitStoleEvolutionView and passed on when flipping hands off to the strength view.
    /// </summary>
    bool mIsShowUpStarEffect = false;
	/// <summary>
	/// Strengthen level cap read in InitEvolution, before any evolution happens;
	/// EvolutionFinalHandle reports it as the old cap next to a cap read afterwards.
	/// </summary>
	int mMaxLv;

	GameObject mEvolutionHint;

	protected override void Awake () {
		base.Awake ();
         
		// Find Gos
		evolutionRoot = Utils.FindObj<Transform> (transform, "EvolutionRoot/CanEvolution");
		evolutionNeedGoldCount = Utils.FindObj<FUILabel> (evolutionRoot, "NeedMoney");
		evolutionBtn = Utils.FindObj<FUIButton> (evolutionRoot, "EvolutionBtn");
		evolutionNeedLevel = Utils.FindObj<FUILabel> (evolutionRoot, "Level");
        autoevolutionBtn = Utils.FindObj<FUIButton>(evolutionRoot, "AutoEvolutionBtn");


		mInfo = evolutionRoot.Find ("Info").gameObject;
		mPiece1Root = Utils.FindObj<Transform> (evolutionRoot, "Top/Piece1");
		mPiece2Root= Utils.FindObj<Transform> (evolutionRoot, "Top/Piece2");
		mProp1_L = Utils.FindObj<FUILabel> (evolutionRoot, "Info/Prop1/Prop1_L");
		mProp1_R = Utils.FindObj<FUILabel> (evolutionRoot, "Info/Prop1/Prop1_R");
		mProp2_L = Utils.FindObj<FUILabel> (evolutionRoot, "Info/Prop2/Prop2_L");
		mProp2_R = Utils.FindObj<FUILabel> (evolutionRoot, "Info/Prop2/Prop2_R");


		mItem = evolutionRoot.Find("ItemInfo/ItemIcon").gameObject;
		mGrid = Utils.FindObj<UIGrid>(evolutionRoot, "ItemInfo/Scroll View/Grid");
		stolePieceName = Utils.FindObj<FUILabel> (evolutionRoot, "name");
		mUpStarBtn = Utils.FindObj<FUIButton> (evolutionRoot, "UpStarBtn");
		mIsMaxStar = Utils.FindObj<Transform> (evolutionRoot, "IsMaxStar").gameObject;
		mDuiYin = Utils.FindObj<FUILabel> (evolutionRoot, "DuiYin");
		evolutionNotRoot = Utils.FindObj<Transform> (transform, "EvolutionRoot/CanNotEvolution");
		mEvolutionOK = transform.Find ("EvolutionOK").gameObject;
		mEvolutionOK.SetActive (false);
        mIsMaxStar.SetActive(false);

        mEvolutionHint = transform.Find("EvolutionHint").gameObject;

		m_lastBtn = Utils.FindObj<FUIButton> (transform, "FlipBtn/lastBtn");
		m_nextBtn = Utils.FindObj<FUIButton> (transform, "FlipBtn/nextBtn");
		mModel = ClothModel.Inst;

		// Runs after both evolve buttons are found, since it shows, hides and repositions them.
		ShowAutoEvolutionBtn ();
	}

	protected override void Start () {
		base.Start ();
		m_nextBtn.OnClickCallback=OnNextBtnClick;
		m_lastBtn.OnClickCallback=OnLastBtnClick;
        // Assigned only when nothing has set a handler yet, so a handler installed earlier is
        // kept.
        if (autoevolutionBtn.OnClickCallback == null)
            autoevolutionBtn.OnClickCallback = OnClickOneKey;

        InitUpStartBtn();

		// Clicking the hint's Mask child dismisses the hint early.
		UIEventListener.Get(mEvolutionHint.transform.Find("Mask").gameObject).onClick = CloseEvolutionHint;

    }

    /// <summary>
    /// The one-key button appears only when PlayerPrefs holds a non-empty string under
    /// ClothModel.oneKeySavePath. In that case the two buttons sit side by side at x 115 and x
    /// -182; otherwise only the evolve button shows, moved to x -26.
    /// </summary>
    private void ShowAutoEvolutionBtn()
    {
        string last = PlayerPrefs.GetString(ClothModel.Inst.oneKeySavePath);
        if (!string.IsNullOrEmpty(last))
        {
            this.autoevolutionBtn.gameObject.SetActive(true);
            this.autoevolutionBtn.transform.localPosition = new Vector3(115f, -232f, 0);
            this.evolutionBtn.transform.localPosition = new Vector3(-182f, -232f, 0);
        }
        else
        {
            this.autoevolutionBtn.gameObject.SetActive(false);
            this.evolutionBtn.transform.localPosition = new Vector3(-26f, -232f, 0);
        }
    }

	/// <summary>
	/// Entry point, needed before any button is used, because the handlers read the mStolePiece and
	/// mClothView set here. With isShowHintEffect the hint overlay stays up until a SetTimeout
	/// delay of 1 fires or the mask is clicked, and the guide check waits for that delay.
	/// </summary>
	public void InitStoleEvolutionView (StolePiece stolePiece, ClothView clothView,bool isShowUpStarEffect = false,bool isShowHintEffect = false ) {
		mClothView = clothView;
		mStolePiece = stolePiece;
		mIsShowUpStarEffect = isShowUpStarEffect;
		InitEvolution (mModel.MStoleData (), stolePiece);
		// Gives the hero model -1 and a {1, piece} context array, the same array shape
		// ClickEvolutionNeedIconHandle passes for equip info.
		HeroRoleModel.inst.SetMRoleCoinInfo (-1, new object[] { 1, mStolePiece });

        if (isShowHintEffect)
        {
            mEvolutionHint.SetActive(true);
            SetTimeout.add(1, delegate ()
            {
                CloseEvolutionHint();
                GuideDoSomething(stolePiece);
            }, true, true);
        }
        else
        {
            GuideDoSomething(stolePiece);
        }
		
	}

	/// <summary>
	/// Guide hook limited to the piece whose StoleId equals "10000". When that piece can already
	/// evolve, the hint is hidden and ClothViewPieceCanEvolution is dispatched. Any other stole, or
	/// one that cannot evolve, does nothing.
	/// </summary>
	void GuideDoSomething (StolePiece stolePiece)
	{
		if (stolePiece.StoleId.Equals ("10000"))
		{
			var canEvo = ClothModel.Inst.CheckCanEvolution(stolePiece);
			if (canEvo)
			{
				mEvolutionHint.SetActive(false);
				GlobalEvent.dispatch(eEventName.ClothViewPieceCanEvolution);
			}
		}
	}

	/// <summary>
	/// Green when the piece's level meets needLevel, red otherwise; nothing is written when no config
	/// exists for this piece and quality.
	/// </summary>
	void SetEvolutionRequireLevel (StolePiece stolePiece) 
	{
		int level = stolePiece.currentLevel;
		// The config key is built from the piece id and its current quality, the same key that
		// InitEvolution and SetButtonState use.
		var config = GameConfig.get<StoleEvolutionConfig>(stolePiece.stolePieceId + stolePiece.quality);
		if (config != null)
		{
			if (config.needLevel <= level)
			{
				evolutionNeedLevel.text = Lang.get("StoleEvoNeedLv",
					"[0ba007]" + config.needLevel + "[-]", 
					level.ToString());
            }
            else
            {
                evolutionNeedLevel.text = Lang.get("StoleEvoNeedLv",
                   "[BF1200]" + config.needLevel + "[-]", level.ToString());
			}
		}
	}

	/// <summary>
	/// Opens the composite/equipment view for one required material. The hero model gets the item
	/// sid, the required count, the owning role's RoleConfig and the {1, piece} context before the
	/// show event is dispatched.
	/// </summary>
	void ClickEvolutionNeedIconHandle(RoleData roleData, string itemSid, int needNum)
    {
        ItemConfig confEquip = Config.getConfig("ItemConfig")[itemSid] as ItemConfig;
        List<string> propValue = new List<string>();
        for (int i = 0; i < confEquip.propValue.Length; i++)
        {
            propValue.Add(Lang.get(confEquip.propValue[i][0]) + " + " + confEquip.propValue[i][1]);
        }

        RoleConfig roleConfig = Config.getConfig("RoleConfig")[roleData.Sid] as RoleConfig;
        HeroRoleModel.inst.SetMRoleEquipInfo(itemSid, needNum, roleConfig, false, -1, new object[] { 1, this.mStolePiece }, true);
        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
    }

	/// <summary>
	/// Rebuilds the whole panel for one piece. It runs again on every flip and after
	/// auto-evolution, so it clears the cost grid and reassigns evolutionBtn.OnClickCallback each
	/// time; that handler closes over this call's stoleData, stolePiece and config.
	/// </summary>
	void InitEvolution (StoleData stoleData, StolePiece stolePiece)
    {
		mMaxLv = mModel.GetStolePieceStrengthenMaxLvByRoleId (stoleData.baseData.roleId, mStolePiece.stolePieceId);
        // The glow under the up-star button follows whether the piece can gain a star right now.
        Utils.FindObj<Transform>(mUpStarBtn.transform,"effect").gameObject.SetActive(ClothModel.Inst.CheckStolePieceIsCanUpStar(stolePiece));
        mIsMaxStar.SetActive (stolePiece.IsMaxStar);

		var evolutionBaseInfo = Config.get<StoleEvolutionConfig>(stolePiece.stolePieceId + stolePiece.quality);
		// With no config for this piece and quality, only the CanNotEvolution panel is shown and
		// nothing else is filled in.
		if (evolutionBaseInfo == null)
		{
			evolutionRoot.gameObject.SetActive (false);
			evolutionNotRoot.gameObject.SetActive (true);
			return;
		}
		string colorLevel = "";
		// Role level comes from the bag's role data for the piece's own roleId. The limit is shown
		// red when the level is below limitRoleLv and green otherwise.
		int lv =BagModel.inst.GetRoleDataBySid(stolePiece.roleId).Lv;
		if (evolutionBaseInfo.limitRoleLv > lv)
		{
			colorLevel = "[eb4b4b]" + evolutionBaseInfo.limitRoleLv + "[-]";
		}
		else
		{
			colorLevel = "[0ba007]" + evolutionBaseInfo.limitRoleLv + "[-]";
		}
		mDuiYin.text = Lang.get ("StoleDuiYinLv",colorLevel,lv.ToString());
		evolutionRoot.gameObject.SetActive (true);
		evolutionNotRoot.gameObject.SetActive (false);

		//Top
		stolePieceName.text = mStolePiece.StolePieceInfo.name;
		// When a StoleConfig exists for the current role id, its name is put before the piece
		// name, joined by a middle dot.
		StoleConfig roleConfig = Config.getConfig ("StoleConfig")[ClothModel.Inst.mRoleID] as StoleConfig;
		if (roleConfig != null)
		{
			stolePieceName.text = roleConfig.name + "·" + mStolePiece.StolePieceInfo.name;
		}
		SetEvolutionRequireLevel (stolePiece);

		//Cost Items
		Utils.clearChild(mGrid.transform);

		// Each needTools entry is a pair {item sid, required count}; one grid cell is cloned per
		// entry from the hidden mItem template.
		int maxCount = evolutionBaseInfo.needTools.Length;
		for (int i = 0; i < maxCount; i ++)
		{
			GameObject tmpItem = GameObject.Instantiate(mItem);
			tmpItem.SetActive(true);

			tmpItem.transform.parent = mGrid.transform;
			tmpItem.transform.localPosition = Vector3.zero;
			tmpItem.transform.localScale = Vector3.one;
			// The clone is named after the required count so the icon click handler can read it
			// back by walking three parents up from the clicked object and parsing that name. For
			// example, an entry {sid, 5} gives a clone named "5", and a click requests 5 of that
			// item.
			tmpItem.name = evolutionBaseInfo.needTools[i][1].ToString ();
			GameObject go = tmpItem.transform.Find ("Icon").gameObject;
			FUILabel countLabel = Utils.FindObj<FUILabel>(tmpItem.transform, "ItemCount");
			
			CommonItem mCommonItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], go.transform);
			
			ItemConfig itemBaseInfo = Config.getConfig("ItemConfig")[evolutionBaseInfo.needTools[i][0].ToString ()] as ItemConfig;
            if (itemBaseInfo != null)
            {
                // Icons are built with a count of 0 and made clickable; the click handler is
                // attached once the item widget has been created.
                mCommonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = itemBaseInfo, I_Num = 0, C_IsClick = true, C_Scroll = true }, delegate(GameObject temp)
                {
                    temp.GetComponentInChildren<FUIButton>().OnClickCallback = delegate (GameObject arg0)
                    {
                        if (itemBaseInfo == null)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_223"), Vector3.zero);
                            return;
                        }
                        this.ClickEvolutionNeedIconHandle(BagModel.inst.GetRoleDataBySid(stoleData.baseData.roleId), itemBaseInfo.id, temp.transform.parent.parent.parent.name.ToInt());

                    };
                });
            }

			// A missing item counts as 0 owned. Example: 3 owned of 5 needed renders a red "3"
			// then a white "/5"; owning 5 or more turns the count green.
			int itemCount = 0;
			ItemData id = BagModel.inst.GetItemBySid (evolutionBaseInfo.needTools[i][0].ToString ());
			if (id != null)
				itemCount = id.count;
			if (itemCount >= evolutionBaseInfo.needTools[i][1])
			{
				countLabel.text = "[0ba007]";
			}
			else
			{
				countLabel.text = "[eb4b4b]";
			}
			countLabel.text += itemCount + "[-][ffffff]/" + evolutionBaseInfo.needTools[i][1]+"[-]";
		}
		// Asks the grid to lay out the new cells on its next update.
		mGrid.repositionNow = true;

        
        // SetButtonState reads mStolePiece rather than the stolePiece argument; every caller in
        // this class passes that same piece.
        SetButtonState();

		bool isStolePieceQualityFullVal = true;
        
		// A piece whose level is at or past the number of strengthen config keys counts as maxed,
		// and the button is disabled with that reason. Otherwise it is enabled only when every
		// material is owned in full. This runs after SetButtonState, so SetBtn is the last state
		// applied to evolutionBtn here.
		if (stolePiece.currentLevel >= ClothModel.Inst.StolePieceStrengthenConfigKeyDatas.Count)
		{
			isStolePieceQualityFullVal = false;
			FunOpenManager.GetInstance ().SetBtn (evolutionBtn.gameObject, eFunOpenButtonState.Disable, Lang.get("StolePieceReachMaxLv"));

		}
		else
		{
            for(int i = 0; i < evolutionBaseInfo.needTools.Length; i++)
            {
				ItemData id2 = BagModel.inst.GetItemBySid(evolutionBaseInfo.needTools[i][0].ToString());
				if (id2 == null || id2.count < evolutionBaseInfo.needTools[i][1])
                {
					isStolePieceQualityFullVal = false;
					break;
				}
			}

			if (isStolePieceQualityFullVal == true)
			{
				FunOpenManager.GetInstance ().SetBtn (evolutionBtn.gameObject, eFunOpenButtonState.Normal, "");
			}
			else
			{
				FunOpenManager.GetInstance ().SetBtn (evolutionBtn.gameObject, eFunOpenButtonState.Disable, Lang.get("StoleAdvancedItemsNot"));
			}
		}

        //Evolution Need Gold
        if (evolutionBaseInfo.needCoin > UserInfoModel.inst.Gold)
		{
			// Red when gold is below needCoin; having exactly enough gold shows the normal colour.
			evolutionNeedGoldCount.text = "[FF0033]" + evolutionBaseInfo.needCoin.ToString () + "[-]";
		} 
		else
		{
			evolutionNeedGoldCount.text = "[5f330d]" + evolutionBaseInfo.needCoin.ToString () + "[-]" ;
		}
		
		// Evolution Button OnCLick
		evolutionBtn.OnClickCallback =delegate (GameObject go) {
			// Checks run in order: IsMakeUp on the stole, then gold, then
			// ClothModel.CheckCanEvolution. Each failure shows a tip or the coin source popup and
			// stops there.
			if (!stoleData.IsMakeUp) {
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_224"), Vector3.zero);
				return;
			}

			if (evolutionBaseInfo.needCoin > UserInfoModel.inst.Gold)
			{
				GameUtils.ShowCoinGetPath(true);
				// Re-colours the coin label once the coin source popup closes; the handler runs for
				// that one close only and is removed with this view if it closes first.
				AddEventListenerTarget(GlobalEvent.inst, eEventName.GoldPointingClose, delegate (object[] msg) {
					if (evolutionBaseInfo.needCoin > UserInfoModel.inst.Gold)
					{
						evolutionNeedGoldCount.text = "[FF0033]" + evolutionBaseInfo.needCoin.ToString () + "[-]";
					}
					else 
					{
						evolutionNeedGoldCount.text = "[5f330d]" + evolutionBaseInfo.needCoin.ToString ()+ "[-]";
					}
				}, true);
				return;
			}
			if (ClothModel.Inst.CheckCanEvolution (stolePiece)) {
				EvolutionFinalHandle (stoleData, stolePiece, evolutionBaseInfo.needTools, evolutionBaseInfo.needCoin);
			} else {
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_225"), Vector3.zero);
			}
		};

		Utils.FindObj<Transform>(evolutionRoot.parent, "CanNotEvolution").gameObject.SetActive(false);

		int oldStage = mModel.OnGetStage (stolePiece.quality);
		int newStage = mModel.OnGetStage (stolePiece.quality + 1);
		int plusPoint = mModel.GetStolePieceStagePlusByQuality (stolePiece.quality, true);

		// The two preview widgets are created once from ClothView's ClothPieceItem template and
		// reused on later calls.
		if (mPieceItem == null)
		{
			mPieceItem = mClothView.ViewInfo.DicGet ("ClothPieceItem");
		}
		if (mPiece1 == null)
			mPiece1 = GetWidgets<ClothPieceItemView> (mPieceItem, mPiece1Root);
		if (mPiece2 == null)
			mPiece2 = GetWidgets<ClothPieceItemView> (mPieceItem, mPiece2Root);

		string roleId = ClothModel.Inst.mRoleID;
		int currentLevel = stolePiece.currentLevel;
		mPiece1.SetData (stolePiece, roleId, currentLevel,false);
		// Preview copy of the piece one quality higher, keeping its exp and star; both previews
		// show the current level.
		var stolePiece2 = new StolePiece(roleId,
			stolePiece.stolePieceId,
			stolePiece.currentExp,
			stolePiece.quality + 1,
			stolePiece.star);
		mPiece2.SetData (stolePiece2, roleId, currentLevel,false);
        // Property gains at the current quality and at quality + 1 drive the two label rows.
        var oldProps = stolePiece.GetAddProperty();
        var newProps = stolePiece.GetAddProperty(-1, stolePiece.quality + 1, -1);
        var propCnt = oldProps.Count;
        // With no properties, the labels keep whatever they showed before.
        if (propCnt == 0)
        {
        }
        else if (propCnt == 1)
        {
            // With a single property, row 1 gets it and row 2 is blanked, but only when its value
            // is positive.
            foreach (KeyValuePair<string, double> item in oldProps)
            {
                if (item.Value > 0)
                {
                    mProp1_L.text = Lang.get(item.Key) + "+" + (int)item.Value;
                    if (newProps[item.Key] > item.Value)
                    {
                        // Values are truncated to int. Example: 120 now and 150 at the next
                        // quality shows "120" then a green "+30"; with no gain the value is shown
                        // alone.
                        mProp1_R.text = "[5f330d]" + (int)item.Value + "[-]  [0ba007]+"+(int)(newProps[item.Key]- item.Value)+"[-]";
                    } else
                    {
                        mProp1_R.text = "[5f330d]" + (int)item.Value + "[-]";
                    }
                    mProp2_L.text = null;
                    mProp2_R.text = null;
                }
            }
        }
        else 
        {
            // Only the first two entries in enumeration order are shown. i advances for every
            // entry, including those with value 0, so a zero-valued entry still takes its row slot
            // and leaves that row's text unchanged.
            int i = 0;
            foreach (KeyValuePair<string, double> item in oldProps)
            {
                if (item.Value > 0)
                {
                    if (i == 0)
                    {
                        mProp1_L.text = Lang.get(item.Key) + "+" + (int)item.Value;
                        if (newProps[item.Key] > item.Value)
                        {
                            mProp1_R.text = "[5f330d]" + (int)item.Value + "[-]  [0ba007]+" + (int)(newProps[item.Key] - item.Value) + "[-]";
                        }
                        else
                        {
                            mProp1_R.text = "[5f330d]" + (int)item.Value + "[-]";
                        }
                    }
                    else if(i == 1)
                    {
                        mProp2_L.text = Lang.get(item.Key) + "+" + (int)item.Value;
                        if (newProps[item.Key] > item.Value)
                        {
                            mProp2_R.text = "[5f330d]" + (int)item.Value + "[-]  [0ba007]+" + (int)(newProps[item.Key] - item.Value) + "[-]";
                        }
                        else
                        {
                            mProp2_R.text = "[5f330d]" + (int)item.Value + "[-]";
                        }
                    }
                }
                i++;
            }
        }
	}

    /// <summary>
    /// Sets both evolve buttons through FunOpenManager from shared rules. With no config both
    /// buttons are left untouched. A maxed piece or missing materials give both buttons a click
    /// that only shows a tip. With all materials owned, the boolean passed is true when the hero's
    /// role level is below limitRoleLv and false otherwise, and the one-key button keeps
    /// OnClickOneKey.
    /// </summary>
    void SetButtonState()
    {
        bool isStolePieceQualityFullVal = true;
        FunOpenManager fm = FunOpenManager.GetInstance();
        var config = Config.get<StoleEvolutionConfig>(mStolePiece.stolePieceId + mStolePiece.quality);
        if (config == null)
            return;

        if (mStolePiece.currentLevel >= ClothModel.Inst.StolePieceStrengthenConfigKeyDatas.Count)
        {
            isStolePieceQualityFullVal = false;
            CallBack<GameObject> onclick = delegate (GameObject go)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StolePieceReachMaxLv"), Vector3.zero);
            };

            fm.SetButtonState(evolutionBtn, true, true, onclick);
            fm.SetButtonState(autoevolutionBtn, true, true, onclick);
        }
        else
        {
            for (int i = 0; i < config.needTools.Length; i++)
            {
                var item = BagModel.inst.GetItemBySid(config.needTools[i][0].ToString());
                if (item == null || item.count < config.needTools[i][1])
                {
                    isStolePieceQualityFullVal = false;
                    break;
                }
            }

            if (isStolePieceQualityFullVal)
            {
                // This uses HeroRoleModel's current role level, while the DuiYin label in
                // InitEvolution uses the bag's role data for the piece's roleId.
                if (HeroRoleModel.inst.mRoleData.Lv < config.limitRoleLv)
                {
                    fm.SetButtonState(evolutionBtn, true, true, null);
                    fm.SetButtonState(autoevolutionBtn, true, true, OnClickOneKey);
                }
                else
                {
                    fm.SetButtonState(evolutionBtn, false, true, null);
                    fm.SetButtonState(autoevolutionBtn, false, true, OnClickOneKey);
                }

            }
            else
            {
                CallBack<GameObject> onclick = delegate (GameObject go)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StoleAdvancedItemsNot"), Vector3.zero);
                };
                fm.SetButtonState(evolutionBtn, true, true, onclick);
                fm.SetButtonState(autoevolutionBtn, true, true, onclick);
            }
        }
    }

	/// <summary>
	/// Sends the evolution request; all other work runs in the success callback. That callback
	/// updates local state to match the result: gold and each material are deducted, quality goes
	/// up by one and the level is recalculated.
	/// </summary>
	void EvolutionFinalHandle (StoleData stoleData, StolePiece stolePiece, int[][] needTools, int needGold) {

		mModel.ReqStolePartEvolution(stoleData.StoleId, stolePiece.stolePieceId, delegate ()
	    {
			// 消耗铜币
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, needGold);
            // 消耗进阶材料
			for (int i = 0; i < needTools.Length; i++)
			{
				string sid = needTools[i][0].ToString();
				int count = needTools[i][1];
				BagModel.inst.RemoveItem(sid, count);
            }

				// Quality is raised before the events go out, so listeners receiving stolePiece
				// see the evolved piece.
				stolePiece.SetQuality(stolePiece.quality + 1);
				stolePiece.ReCalTheLv();

            // Reopens the strength view for mStolePiece when the success panel calls back. if
            // (this) is false once this Unity object has been destroyed, and then nothing happens.
            CallBack curCall =new CallBack(delegate () {
                    // 刷新进阶界面
                    if (this) {
                        if (mClothView) mClothView.ShowClothStrengthView(mStolePiece);
                    }
                });

			// Read after the quality change; together with mMaxLv from InitEvolution, it gives the
			// success view the cap before and after.
			int upperLimitByRoleId = ClothModel.Inst.GetStolePieceStrengthenMaxLvByRoleId(stoleData.baseData.roleId, mStolePiece.stolePieceId);

            // 派发事件
            GlobalEvent.dispatch(eEventName.ClothViewPieceChange, new object[] { stolePiece });
			GlobalEvent.dispatch(eEventName.ClothUpSucessViewShow, new object[]{1, stolePiece, curCall, mMaxLv, upperLimitByRoleId});

            GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
            mClothView.RefreshData();
        });
	}

	/// <summary>
	/// Steps to the previous piece id, wrapping the last digit from 1 to 6 while the other digits
	/// stay: 1011 becomes 1016 and 1013 becomes 1012. An empty current id does nothing.
	/// </summary>
	private void OnLastBtnClick(GameObject go)
	{
		if (ClothModel.Inst.m_curStolePieceId == "")
			return;

		ClothModel.Inst.CurrentCallBackIndex --;
		int id = Utils.StrToInt(ClothModel.Inst.m_curStolePieceId);
		int side = id % 10;
		if (side == 1)
			id += 5;
		else
			id--;
		string pieceId = id.ToString ();
		// The model's current id and CurrentCallBackIndex have already changed here, and they stay
		// changed if the lookup below finds no config and returns.
		ClothModel.Inst.m_curStolePieceId = pieceId;
		mStolePiece = mModel.MStoleData ().GetStolePiece (pieceId);
		if (mStolePiece != null)
		{
			// An owned piece that should show evolution is redrawn in place; otherwise the
			// strength view takes over and this panel closes. A piece that is not owned opens the
			// activation view for its config instead.
			bool isShow = ClothModel.Inst.CheckStolePieceIsShowEvlotion (mStolePiece);
			if (isShow)
			{
				InitEvolution (mModel.MStoleData (), mStolePiece);
			}
			else
			{
				mClothView.ShowClothStrengthView (mStolePiece, mIsShowUpStarEffect);
				Close ();
			}
		}
		else
		{
			var stolePieceConfig = Config.getConfig ("StolePieceConfig")[pieceId] as StolePieceConfig;
			if (stolePieceConfig == null)
				return;
			mClothView.ShowClothActiveView (stolePieceConfig);
			Close ();
		}
	}

	/// <summary>
	/// Mirror of OnLastBtnClick: the last digit wraps from 6 back to 1, so 1016 becomes 1011 and
	/// 1012 becomes 1013.
	/// </summary>
	private void OnNextBtnClick(GameObject go)
	{
		if (ClothModel.Inst.m_curStolePieceId == "")
			return;
		
		ClothModel.Inst.CurrentCallBackIndex ++;
		int id = Utils.StrToInt(ClothModel.Inst.m_curStolePieceId);
		int side = id % 10;

		if (side == 6)
			id -= 5;
		else
			id++;

		string pieceId = id.ToString ();
		ClothModel.Inst.m_curStolePieceId = pieceId;
		mStolePiece = mModel.MStoleData ().GetStolePiece (pieceId);

		if (mStolePiece != null)
		{
			bool isShow = ClothModel.Inst.CheckStolePieceIsShowEvlotion (mStolePiece);
			if (isShow)
			{
				InitEvolution (mModel.MStoleData (), mStolePiece);
			}
			else
			{
				mClothView.ShowClothStrengthView (mStolePiece, mIsShowUpStarEffect);
				Close ();
			}
		}
		else
		{
			var stolePieceConfig = Config.getConfig ("StolePieceConfig")[pieceId] as StolePieceConfig;
			if (stolePieceConfig == null)
				return;
			mClothView.ShowClothActiveView (stolePieceConfig);
			Close ();
		}
	}

	/// <summary>
	/// Hands the current piece to the up-star view and closes this panel.
	/// </summary>
	private void OnUpStarBtnClick(GameObject obj)
	{
		mClothView.ShowClothPiececUpStarView (mStolePiece);
			Close ();
	}

    /// <summary>
    /// Uses the same CheckCanEvolution gate as the evolve button, then opens ClothAutoEvolutionView
    /// under the parent view's Content/clothEvolutionRoot and finishes this view. The callback it
    /// receives redraws this panel if the panel still exists and should still show evolution;
    /// otherwise it switches ClothView to the strength view.
    /// </summary>
    private void OnClickOneKey(GameObject go)
    {
        if (!ClothModel.Inst.CheckCanEvolution(mStolePiece))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_225"), Vector3.zero);
            return;
        }

        ClothAutoEvolutionView clothView = GetWidgets<ClothAutoEvolutionView>(ViewInfo.TransfDic["ClothAutoEvolutionView"], ParentView.transform.Find("Content/clothEvolutionRoot"));
        clothView.SetData(mStolePiece, mClothView, mModel.MStoleData(), delegate () {
            // 刷新进阶界面
            if (this) {
                if (ClothModel.Inst.CheckStolePieceIsShowEvlotion (mStolePiece))
                {
                    InitEvolution (mModel.MStoleData (), mStolePiece);
                }
                else mClothView.ShowClothStrengthView(mStolePiece, false, true);
            }
        });
        this.Finish();
    }

	/// <summary>
	/// Keeps the manual up-star button hidden.
	/// </summary>
	void InitUpStartBtn()
	{
		mUpStarBtn.gameObject.SetActive (false);
	}

	/// <summary>
	/// Handler for the hint's Mask click; the hide itself is shared with the timed close in
	/// InitStoleEvolutionView.
	/// </summary>
	void CloseEvolutionHint(GameObject go)
	{
		SetTimeout.remove(CloseEvolutionHint);
		CloseEvolutionHint();
	}

    /// <summary>
    /// The Unity null check lets the delayed close run harmlessly once the hint object has been
    /// destroyed.
    /// </summary>
    void CloseEvolutionHint()
    {
        if (mEvolutionHint != null)
            mEvolutionHint.SetActive(false);
    }
}
