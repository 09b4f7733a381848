/*
 * Panel for raising a cloth piece's star: it shows the current piece beside a preview at the next
 * star, the required materials with owned and needed counts, the gold cost, and up to two property
 * rows with their gain. InitStoleEvolutionView stores the piece and the parent ClothView, then
 * InitEvolution reads the star config keyed by piece id plus current star and builds each section,
 * or shows the cannot-evolve root when no config exists. The up-star button checks gold and
 * materials, sends the request, and on success deducts resources locally, increments the star and
 * broadcasts change events. Gold changes and down-star events rebuild the display through
 * listeners added in Awake and Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClothPieceUpStarView : BaseViewWidgets {
	private FUIButton evolutionBtn;
	private FUIButton downButton;
	private UILabel evolutionNeedGoldCount;
	private Transform evolutionRoot; 
	private FUILabel mTips;
	private FUILabel downTips;
	
	private GameObject mInfo;

	private UILabel stolePieceName;
	
	
	
	/// <summary>
	/// Set by InitStoleEvolutionView; when true, closing the panel does not reopen the strength
	/// view.
	/// </summary>
	private bool mIsShowUpStarEffect = false;
	
	private Transform mPiece1Root;
	private Transform mPiece2Root;
	private Transform mPieceItem;
	private ClothPieceItemView mPiece1Item;
	private ClothPieceItemView mPiece2Item;
	private ClothPieceDownStarView mDownStarView;
	
	private UIGrid mPropertyGrid;
	private GameObject mPropertyItem;
	private GameObject mPropertyMaxItem;
	private Transform downRoot;
	private GameObject mPieceArrow;

	private GameObject mItem;
	private UIGrid mGrid;

	private Transform evolutionNotRoot;
	private FUIButton closeButton;
	private ClothModel mModel; 
	private ClothView mClothView;

	private StoleData mStoleData;
	private StolePiece mStolePiece;
	/// <summary>
	/// Config for the piece's current star; null until InitEvolution finds one, and OnGoldChange
	/// returns early while it is null.
	/// </summary>
	private StolePieceStarConfig mStolePieceStarConfig;

	#region Panel Methods

	protected override void Awake()
	{
		base.Awake();
		evolutionRoot = Utils.FindObj<Transform>(transform, "EvolutionRoot/CanEvolution");
		mTips = transform.Find("EvolutionRoot/CanEvolution/tips").GetComponent<FUILabel>();
		evolutionNeedGoldCount = Utils.FindObj<UILabel>(evolutionRoot, "NeedMoney");
		evolutionBtn = Utils.FindObj<FUIButton>(evolutionRoot, "EvolutionBtn");
		downButton = Utils.FindObj<FUIButton>(evolutionRoot, "downBtn");
		downButton.transform.Find("Label").GetComponent<UILabel>().text = Lang.get("clothPieceStarDown_btn");
		downTips = Utils.FindObj<FUILabel>(evolutionRoot, "downTips"); 
		downTips.setText(Lang.get("clothPieceStarDown_dwonTips"));
		closeButton = Utils.FindObj<FUIButton>(transform, "CloseBtn");
		mPiece1Root = Utils.FindObj<Transform>(evolutionRoot, "Top/Piece1");
		mPiece2Root = Utils.FindObj<Transform>(evolutionRoot, "Top/Piece2");
		
		mInfo = evolutionRoot.Find("Info").gameObject;
		mPropertyGrid = mInfo.transform.Find("panel/grid").GetComponent<UIGrid>();
		mPropertyItem = mInfo.transform.Find("propertyItem").gameObject;
		mPropertyMaxItem = mInfo.transform.Find("propertyMaxItem").gameObject;
		mItem = evolutionRoot.Find("ItemInfo/ItemIcon").gameObject; 
		mGrid = Utils.FindObj<UIGrid>(evolutionRoot, "ItemInfo/Scroll View/Grid");
		stolePieceName = Utils.FindObj<UILabel>(evolutionRoot, "Top/PieceName");
		mPieceArrow = evolutionRoot.Find("Top/arrow").gameObject;
		
		downRoot = Utils.FindObj<Transform>(transform, "EvolutionRoot/downRoot");
		evolutionNotRoot = Utils.FindObj<Transform>(transform, "EvolutionRoot/CanNotEvolution");
		
		// Added in Awake, before any piece is set; RefreshUI rebuilds with the StolePiece carried
		// as the event's first argument.
		GlobalEvent.add(eEventName.ClothViewDownStar, RefreshUI);
		mModel = ClothModel.Inst; 
	}

	protected override void Start()
	{
		base.Start();
		
		// Closing reopens the strength view for the same piece unless the panel was opened with
		// the up-star effect flag.
		closeButton.OnClickCallback = (go) => {
			Close();
			if (!mIsShowUpStarEffect)
			{
				ShowBeforPanle();
			}
		};
		
		
		GlobalEvent.add(eEventName.AddGlod, OnGoldChange);
		evolutionBtn.OnClickCallback = OnUpPieceStar;
		downButton.OnClickCallback = ShowDownStarView;
		mTips.text = Lang.get("StoleUpStarTips1");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this != null)
		{
			GlobalEvent.remove(eEventName.AddGlod, OnGoldChange);
			GlobalEvent.remove(eEventName.ClothViewDownStar, RefreshUI);
		}
	}
	
	//显示下阶界面
	void ShowDownStarView(GameObject go)
	{
		// The down-star view is created once under downRoot and reused; both branches
		// re-initialise it with the current piece and ClothView.
		if (mDownStarView == null)
		{
			mDownStarView = GetWidgets<ClothPieceDownStarView>(ViewInfo.TransfDic["ClothPieceDownStarView"], downRoot);
			mDownStarView.gameObject.SetActive(true);
			mDownStarView.InitStolePartDownStarView(mStolePiece, mClothView);
		}
		else
		{
			mDownStarView.gameObject.SetActive(true);
			mDownStarView.InitStolePartDownStarView(mStolePiece, mClothView);
		}
	}
	
	#endregion

	#region 界面显示

	/// <summary>
	/// Colors the gold cost with an NGUI color tag depending on whether the player has enough gold,
	/// then re-evaluates the buttons with the current material check.
	/// </summary>
	private void OnGoldChange(params object[] args){
		if (mStolePieceStarConfig == null)
			return;
		if (mStolePieceStarConfig.needGold > UserInfoModel.inst.Gold)
		{
			evolutionNeedGoldCount.text = "[FF0033]" + mStolePieceStarConfig.needGold.ToString() + "[-]";
		}
		else
		{
			evolutionNeedGoldCount.text = "[5f330d]" + mStolePieceStarConfig.needGold.ToString() + "[-]";
		}
		SetBtnShow(HasNeedTools());
	}

	/// <summary>
	/// Each needTools entry is a pair of item sid and required count; returns false on the first
	/// missing or short item, and true for an empty list.
	/// </summary>
	private bool HasNeedTools(){
		for (int i = 0; i < mStolePieceStarConfig.needTools.Length; i++)
		{
			ItemData item = BagModel.inst.GetItemBySid(mStolePieceStarConfig.needTools[i][0].ToString());
			if (item == null || item.count < mStolePieceStarConfig.needTools[i][1])
				return false;
		}
		return true;
	}

	/// <summary>
	/// Three layouts: a piece with stars below max shows the up-star and down-star buttons side by
	/// side; a zero-star piece hides the down-star controls and centres the up-star button and
	/// cost; a max-star piece keeps the down-star controls, greys the up-star button and hides the
	/// cost.
	/// </summary>
	private void SetBtnShow(bool itemFlag){
		if (mStolePiece.star > 0 && !mStolePiece.IsMaxStar)
		{
			evolutionBtn.transform.localPosition = new Vector3(135, -235, 0);
			// Greyed when gold is below the config's cost or any material is short.
			SetBtnStateGray(evolutionBtn, mStolePieceStarConfig.needGold > UserInfoModel.inst.Gold || !itemFlag);
			evolutionNeedGoldCount.gameObject.SetActive(true);
			evolutionNeedGoldCount.transform.localPosition = new Vector3(176, -177, 0);
			
			downTips.gameObject.SetActive(true);
			downTips.transform.localPosition = new Vector3(-190, -177, 0);
			downButton.transform.localPosition = new Vector3(-190, -235, 0);
			downButton.gameObject.SetActive(true);
		}
		else if (mStolePiece.star <= 0)
		{
			downButton.gameObject.SetActive(false);
			downTips.gameObject.SetActive(false);
			evolutionBtn.gameObject.SetActive(true);
			SetBtnStateGray(evolutionBtn, mStolePieceStarConfig.needGold > UserInfoModel.inst.Gold || !itemFlag);
			evolutionNeedGoldCount.gameObject.SetActive(true);
			evolutionNeedGoldCount.transform.localPosition = new Vector3(0, -177, 0);
			evolutionBtn.transform.localPosition = new Vector3(-35, -235, 0);
		}
		else if (mStolePiece.IsMaxStar)
		{
			evolutionBtn.transform.localPosition = new Vector3(135, -235, 0);
			evolutionBtn.gameObject.SetActive(true);
			
			SetBtnStateGray(evolutionBtn, true);
			evolutionNeedGoldCount.gameObject.SetActive(false);
			
			downTips.gameObject.SetActive(true);
			downTips.transform.localPosition = new Vector3(-190, -177, 0);
			downButton.transform.localPosition = new Vector3(-190, -235, 0);
			downButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Greying also disables the button component, so clicks are ignored; the same color is stored
	/// as the button's default color.
	/// </summary>
	private void SetBtnStateGray(FUIButton btn, bool isGray){
		Color color = Color.white;
		if(isGray)
			color = Color.black;
		btn.GetComponent<UISprite>().color = color;
		btn.defaultColor = color;
		btn.enabled = !isGray;
	}

	private void RefreshUI(params object[] args){
		// Expects a StolePiece as the first argument and keeps the current ClothView and effect
		// flag.
		StolePiece left = (StolePiece)args[0];
		InitStoleEvolutionView(left, mClothView, mIsShowUpStarEffect);
	}
	
	public void InitStoleEvolutionView(StolePiece stolePiece, ClothView clothView, bool isShowUpStarEffect = false)
	{
		mClothView = clothView;
		mStolePiece = stolePiece;
		mIsShowUpStarEffect = isShowUpStarEffect;
		InitEvolution(mModel.MStoleData(), stolePiece);
	}
	
	/// <summary>
	/// Sets the role equip info for the material with the needed count and a context array holding
	/// 2 and the current piece, then dispatches the event that shows the composite and equipment
	/// view.
	/// </summary>
	private void ClickEvolutionNeedIconHandle(RoleData roleData, string itemSid, int needNum)
	{
		ItemConfig item = Config.get<ItemConfig>(itemSid);
		List<string> strAdd = new List<string>();
		for (int i = 0; i < item.propValue.Length; i++)
		{
			strAdd.Add(Lang.get(item.propValue[i][0]) + " + " + item.propValue[i][1]);
		}
		RoleConfig cfg = Config.get<RoleConfig>(roleData.Sid);
		HeroRoleModel.inst.SetMRoleEquipInfo(itemSid, needNum, cfg, false, -1, new object[]{2, mStolePiece}, true);
		GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
	}
	
	public void InitEvolution(StoleData stoleData, StolePiece stolePiece){
		mStoleData = stoleData;
		// The key is the piece id with the star number appended as text, so id "p" at star 3 reads
		// config "p3".
		mStolePieceStarConfig = Config.get<StolePieceStarConfig>(stolePiece.stolePieceId + stolePiece.star);//不管最大星与否，都有对应没升级前的部件星级
		if (mStolePieceStarConfig != null)
		{
			HeroRoleModel.inst.SetMRoleCoinInfo(-1, new object[]{2, stolePiece}); 
			evolutionRoot.gameObject.SetActive(true);
			evolutionNotRoot.gameObject.SetActive(false);
			// The name comes from mStolePiece, which InitStoleEvolutionView sets to the same piece
			// passed here.
			stolePieceName.text = mStolePiece.StolePieceInfo.name;
			//需求：部件名称加上圣衣名
			StoleConfig cfg = Config.get<StoleConfig>(ClothModel.Inst.mRoleID);
			if (cfg != null)
			{
				stolePieceName.text = cfg.name + "·" + mStolePiece.StolePieceInfo.name;
			}
			
			// The piece item prefab is fetched once from the parent ClothView's view info, so
			// mClothView must be set before the first call.
			if (mPieceItem == null){
				mPieceItem = mClothView.ViewInfo.DicGet("ClothPieceItem");
			}
			// The left item is created once and later moved back to the origin, undoing the shift
			// applied for a max-star piece.
			if (mPiece1Item == null)
				mPiece1Item = GetWidgets<ClothPieceItemView>(mPieceItem, mPiece1Root);
			else
				mPiece1Item.transform.localPosition = Vector3.zero;

			// A max-star piece has no preview, so the right root's children are cleared; otherwise
			// the preview item is created if it does not exist yet.
			if (stolePiece.IsMaxStar)
				Utils.clearChild(mPiece2Root);
			else if (mPiece2Item == null)
				mPiece2Item = GetWidgets<ClothPieceItemView>(mPieceItem, mPiece2Root);

			string stoleId = ClothModel.Inst.mRoleID;
			int currentLv = stolePiece.currentLevel;
			mPiece1Item.SetData(stolePiece, stoleId, currentLv);
			// Preview copy with star+1 and the same exp and quality, shown on the right at the
			// current level.
			StolePiece target = new StolePiece(stoleId, stolePiece.stolePieceId, stolePiece.currentExp, stolePiece.quality, stolePiece.star+1);
			mPieceArrow.SetActive(true);
			if (stolePiece.IsMaxStar)
			{
				target = stolePiece;
				// With no preview, the single item is shifted right by 145 and the arrow hidden.
				mPiece1Item.transform.localPosition = new Vector3(145, 0, 0);
				mPieceArrow.SetActive(false);
			}
			else
			{
				mPiece2Item.SetData(target, stoleId, currentLv);
			}

			// Material rows are rebuilt from scratch on each call.
			Utils.clearChild(mGrid.transform);

			int k = mStolePieceStarConfig.needTools.Length;
			for (int i = 0; i < k; i++)
			{
				GameObject go = GameObject.Instantiate(mItem); 
				go.SetActive(true);
				go.transform.parent = mGrid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				GameObject icon = go.transform.Find("Icon").gameObject;
				FUILabel itemCount = Utils.FindObj<FUILabel>(go.transform, "ItemCount");
				
				CommonItem comItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], icon.transform);
				
				ItemConfig itemBaseInfo = GameConfig.get<ItemConfig>(mStolePieceStarConfig.needTools[i][0].ToString());
				if (itemBaseInfo != null)
				{
					comItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(){I_ItemCfg = itemBaseInfo, I_Num = 0, C_IsClick = true, C_Scroll = true}, delegate(GameObject temp)
					{
						temp.transform.GetComponentInChildren<FUIButton>().OnClickCallback = 
						delegate(GameObject arg0)
						{
							if (itemBaseInfo == null)
							{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_noMaterialForEvo"), Vector3.zero);
							}
							else
								ClickEvolutionNeedIconHandle(BagModel.inst.GetRoleDataBySid(stoleData.baseData.roleId), 
							                             itemBaseInfo.id, 
							                             temp.transform.parent.parent.parent.name.ToInt());};
					});
					
				}
				
				
				// The owned count stays 0 when the bag has no such item.
				int haveNum = 0;
            
				ItemData item = BagModel.inst.GetItemBySid(mStolePieceStarConfig.needTools[i][0].ToString());
				if (item != null)
					haveNum = item.count;
				// Row text reads like 3/5, with the owned part colored by whether it meets the
				// need.
				if (haveNum >= mStolePieceStarConfig.needTools[i][1])
				{
					itemCount.text = "[0ba007]";
				}
				else
				{
					itemCount.text = "[eb4b4b]";
				}
				itemCount.text += haveNum + "[-][ffffff]" + "/" + mStolePieceStarConfig.needTools[i][1] + "[-]";
				// The row is named after the required count; the click handler reads it back by
				// walking three parents up from the common item and parsing the name, so a need of
				// 5 reaches ClickEvolutionNeedIconHandle as 5.
				go.name = mStolePieceStarConfig.needTools[i][1].ToString();
			}
			
			// Asks the grid to lay out the new rows on its next update.
			mGrid.repositionNow = true;
			
			// FunOpenManager gets the button state and tip text first; SetBtnShow then sets layout
			// and greying on top.
			bool itemFlag = HasNeedTools();
			//判断是部件是否满星
			if(stolePiece.IsMaxStar)//满星
				FunOpenManager.GetInstance().SetBtn(evolutionBtn.gameObject,eFunOpenButtonState.Disable,Lang.get("Cloth_star_max_tips"));
			else{//不是满星进度继续
				if(itemFlag)//材料满足条件
					FunOpenManager.GetInstance().SetBtn(evolutionBtn.gameObject,eFunOpenButtonState.Normal,"");
				else//材料不满足条件
					FunOpenManager.GetInstance().SetBtn(evolutionBtn.gameObject,eFunOpenButtonState.Disable,Lang.get("StoleUpStarItemsNot"));
			}
			SetBtnShow(itemFlag);
			
			if (mStolePieceStarConfig.needGold > UserInfoModel.inst.Gold)
			{
				evolutionNeedGoldCount.text = "[FF0033]" + mStolePieceStarConfig.needGold.ToString() + "[-]";
			}
			else
			{
				evolutionNeedGoldCount.text = "[5f330d]" + mStolePieceStarConfig.needGold.ToString() + "[-]";
			}
			
			// Finds the sibling by name under evolutionRoot's parent and hides it.
			Transform cannotEvolution = Utils.FindObj<Transform>(evolutionRoot.parent, "CanNotEvolution");
			cannotEvolution.gameObject.SetActive(false);
			
			// The current properties are read with all three arguments at -1; the comparison set
			// passes star+1 as the third argument, or the current star at max so no gain appears.
			Dictionary<string, double> propertys = stolePiece.GetAddProperty(-1, -1, -1);
			Dictionary<string, double> propertyAdd = stolePiece.GetAddProperty(-1, -1, stolePiece.IsMaxStar ? stolePiece.star : stolePiece.star +1);

			SetPropertyShow(stolePiece, propertys, propertyAdd);
		}
		else
		{
			evolutionRoot.gameObject.SetActive(false);
			evolutionNotRoot.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows at most two properties in dictionary enumeration order, with values truncated to int.
	/// At max star each row shows one value; otherwise the right label shows the gain only when the
	/// next-star value is larger, so 100 now and 120 next shows 100 and +20.
	/// </summary>
	private void SetPropertyShow(StolePiece data, Dictionary<string, double> propertys, Dictionary<string, double> propertyAdd){

		Utils.clearChild(mPropertyGrid.transform);

		int index = 0;
		if (data.IsMaxStar)
		{
			foreach (KeyValuePair<string, double> kv in propertys)
			{
				GameObject gb = NGUITools.AddChild(mPropertyGrid.gameObject, mPropertyMaxItem);
				gb.SetActive(true);
				gb.transform.Find("prop").GetComponent<FUILabel>().setText(Lang.get(kv.Key) + "+" + (int)kv.Value);
				index++;
				if ( index >= 2)
				{
					break;
				}
			}
		}
		else
		{
			foreach (KeyValuePair<string, double> kv in propertys)
			{
				GameObject gb = NGUITools.AddChild(mPropertyGrid.gameObject, mPropertyItem);
				gb.SetActive(true);
				gb.transform.Find("Prop1_L").GetComponent<FUILabel>().setText(Lang.get( kv.Key) + "+" + (int)kv.Value);
				FUILabel fuiLabel = gb.transform.Find("Prop1_R").GetComponent<FUILabel>();
				if (!propertyAdd.ContainsKey(kv.Key))
					fuiLabel.setText("");
				else
				{
					if (propertyAdd[kv.Key] > kv.Value)
						fuiLabel.setText("[5f330d]" + (int)kv.Value + "[-]" + "  [0ba007]" + "+" + (int)(propertyAdd[kv.Key] - kv.Value) + "[-]");
					else
						fuiLabel.setText("");
				}
				index++;
				if ( index >= 2)
				{
					break;
				}
			}
		}
		
		mPropertyGrid.Reposition();
	}
	
	/// <summary>
	/// Gold and material deductions and the star increment happen only inside the request's success
	/// callback, after which the change events are broadcast.
	/// </summary>
	private void EvolutionFinalHandle(StoleData stoleData, StolePiece stolePiece, int[][] needTools, int needGold)
	{
		
		mModel.ReqStolePartUpStar(stoleData.StoleId, stolePiece.stolePieceId, delegate()
		{
			//消耗金币
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, needGold);
			for (int i = 0; i < needTools.Length; i++)
			{
				string itemSid = needTools[i][0].ToString();
				int reduceCount = needTools[i][1];
				BagModel.inst.RemoveItem(itemSid, reduceCount);
			}
			stolePiece.star++;
			// Handed to the success view: it rebuilds the panel for the next star, or closes it
			// and returns to the strength view once the piece reaches max star.
			CallBack endFunc = delegate()
			{
				if (!stolePiece.IsMaxStar)//不满星
				{
					InitEvolution(stoleData, stolePiece);
				}
				else//满星
				{
					Close();
					ShowBeforPanle();
				}
			};
			// Item views such as ClothPieceItemView listen for this and refresh when their piece
			// id matches.
			GlobalEvent.dispatch(eEventName.ClothViewPieceChange, stolePiece);//派发事件，刷新界面其它地方部件显示
			GlobalEvent.dispatch(eEventName.ClothUpSucessViewShow, 0, stolePiece, endFunc);
			GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
			mClothView.RefreshData();
		});
	}
	
	/// <summary>
	/// Checks in order: max star shows a tip, short gold opens the coin acquisition path, then the
	/// model's full check chooses between sending the request and a generic tip.
	/// </summary>
	private void OnUpPieceStar(GameObject obj)
	{
		if(mStolePiece.IsMaxStar)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Stole_pieceMaxStarTip"));
		}
		else
		{
			//金币不足时直接跳到获取途径
			if (mStolePieceStarConfig.needGold > UserInfoModel.inst.Gold)
			{
				GameUtils.ShowCoinGetPath(true);
			}
			else if (mModel.CheckStolePieceIsCanUpStar(mStolePiece))
			{
				EvolutionFinalHandle(mStoleData, mStolePiece, mStolePieceStarConfig.needTools, mStolePieceStarConfig.needGold);
			}
			else
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_231"), Vector3.zero);
			}
		}
	}
	
	
	
	/// <summary>
	/// Finds the hero role view and its displayed ClothView and opens the strength view for the
	/// current piece; does nothing if either is missing.
	/// </summary>
	private void ShowBeforPanle()
	{

		HeroRoleView hrv = Facade.getModuleView<HeroRoleController, HeroRoleView>();
		if (hrv != null)
		{
			ClothView cv = (ClothView)hrv.GetShowedWidgets(typeof(ClothView).ToString(), false);
			if (cv != null)
				cv.ShowClothStrengthView(mStolePiece);
		}
	}

	#endregion
}
