/*
 * Shows a hero's progress toward the next star, what it owns toward it and where the star-up stone
 * can be obtained, and carries out the star-up. UpdateData reads the star config for the hero's
 * current star and counts the hero's stones and, when allowed, universal fragments from the bag.
 * It then fills two progress bars, the owned-item cards and the acquisition route list. The
 * configs and counts it leaves in fields are what OnSx lists as the cost and what RisesStarHandle
 * consumes, so UpdateData must run before either. RisesStarHandle runs when the star-up request
 * replies, applies the result locally and opens the success screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdamWarPathView : BaseViewWidgets {
	private Transform mTrans;
	private FUIProgress mExpAll;				                //总共需要的经验
	private FUIProgress mExpStone;                              //只有宝石需要的经验
	private UIGrid mCurrentGird;				                //英雄已经拥有物品
	private UIGrid mStoneGetWayGrid;			                //宝石获得途径描述    
	private FUILabel mNullTips;				                    //无数据提示
	private UILabel mExpLabel;				                    //经验值

	/// <summary>
	/// Backdrop object; clicking it closes the view, wired in Start.
	/// </summary>
	private GameObject mMask;
	/// <summary>
	/// Row template cloned once per acquisition route into mStoneGetWayGrid; each clone is
	/// activated explicitly after cloning.
	/// </summary>
	private Transform mGetWayTemp;
	/// <summary>
	/// Item card template taken from the view's registered transforms and used for each owned-item
	/// card.
	/// </summary>
	private Transform mItemTemp;
	//升星需要的属性信息
	private RoleData mRoleData = null;						    //英雄信息data
	private RoleStarConfig mRoleStarConfig;			    		//当前英雄升级到 事件data
	private RoleUniversalDebrisConfig mRoleUniversalDebrisConfig; 		//当前英雄万能碎片配置信息
	private RoleConfig mRoleConfig;					    		//英雄配置信息
	private ItemData mRoleStoneItemData;			    		//当前英雄宝石
	private ItemData mRoleUniversalDebrisItemData;		    	//当前英雄万能碎片
	private int mExpStoneNum;				                	//宝石有的数量
	private int mExpUniversalDebrisNum; 				    	//万能碎片有的数量
	private int mExpMaxNum; 				                	//原本需要的数量
	/// <summary>
	/// Stones plus fragments, clamped down to mExpMaxNum once enough is owned; RisesStarHandle
	/// subtracts the star cost from it.
	/// </summary>
	private int mExpCurrentNum;			                		//当前有的碎片数量
	/// <summary>
	/// Set only when the cost is covered and the hero is still below the star cap.
	/// </summary>
	private bool mIsCanUpStar;                              	//是否可以升级
			
	/// <summary>
	/// Resolves every widget once from fixed child paths under Content, so a renamed node in the
	/// prefab makes the lookup here fail; also sets the three localized section titles.
	/// </summary>
	protected override void Awake(){
		base.Awake();
		mTrans = transform;

		var conTrans = "Content/";
		mExpAll = Utils.FindObj<FUIProgress>(mTrans, conTrans + "UpStarExp/Exp");
		// The count label is a child of the total bar.
		mExpLabel = Utils.FindObj<UILabel>(mExpAll.transform, "Label");
		
		mExpStone = Utils.FindObj<FUIProgress>(mTrans, conTrans + "UpStarExp/Exp1");
		mNullTips = Utils.FindObj<FUILabel>(mTrans, conTrans + "RoleStoneGetWay/null");
		mCurrentGird = Utils.FindObj<UIGrid>(mTrans, conTrans + "CurrentHas/Scroll View/Grid");
		mStoneGetWayGrid = Utils.FindObj<UIGrid>(mTrans, conTrans + "RoleStoneGetWay/Scroll View/ Grid");
		mMask = Utils.FindObj<Transform>(mTrans,"Mask").gameObject;
		mGetWayTemp = Utils.FindObj<Transform>(mTrans,conTrans + "RoleStoneGetWay/GetWay");
		mItemTemp = this.ViewInfo.TransfDic["item"];
		mTrans.Find("Content/UpStarExp/Name").GetComponent<FUILabel>().text = Lang.get("AdamWar_Tips_2");
		mTrans.Find("Content/CurrentHas/Name").GetComponent<FUILabel>().text = Lang.get("AdamWar_Tips_3");
		mTrans.Find("Content/RoleStoneGetWay/Name").GetComponent<FUILabel>().text = Lang.get("AdamWar_Tips_4");
	}


	protected override void Start(){
		base.Start();
		UIEventListener.Get(mMask).onClick = onClickMask;
	}
		
	/// <summary>
	/// Rebuilds the whole view for the same hero; UpdateData subscribes this only when the stone
	/// has origin type 11 and the sociaty name is set.
	/// </summary>
	void onSociatySystemBeQuit(object[] args){
		UpdateData(mRoleData);
	}

	void onClickMask(GameObject go){
		Close();
	}
		
	/// <summary>
	/// Can be called again to refresh, as the sociaty quit handler does; both grids are cleared
	/// before they are refilled.
	/// </summary>
	public void UpdateData(RoleData roleData){
		mRoleData = roleData;
		// The key is the hero sid followed by the star as text, e.g. sid 1001 at star 3 reads key
		// "10013".
		mRoleStarConfig = Config.get<RoleStarConfig>(mRoleData.Sid + "" + mRoleData.Star);    
		mRoleUniversalDebrisConfig = Config.get<RoleUniversalDebrisConfig>(mRoleData.Sid); 
		mRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
		mRoleStoneItemData = BagModel.inst.GetItemBySid(mRoleStarConfig.tId);   								//宝石
		mExpMaxNum = mRoleStarConfig.count;  																	//需要经验
		// Reset first so a fragment item from an earlier call is not kept when fragments are not
		// allowed.
		mRoleUniversalDebrisItemData = null;
		// The fragment item id is chosen by the hero's AddQualifications index into itemID.
		if (mRoleUniversalDebrisConfig.isCanUse) {
			mRoleUniversalDebrisItemData = BagModel.inst.GetItemBySid(mRoleUniversalDebrisConfig.itemID [roleData.AddQualifications]);  					//万能碎片        	
		}
		mExpStoneNum = mExpUniversalDebrisNum = 0;
		// Both bars share the required count as maximum: the stone bar shows only stones, the
		// total bar stones plus fragments.
		mExpStone.SetMaxValue(mExpMaxNum);
		mExpAll.SetMaxValue(mExpMaxNum);
		mIsCanUpStar = false;
		if (mExpMaxNum == 0) {
			mExpAll.SetValue(0);
			mExpStone.SetValue(0);
		} else {
			if (mRoleStoneItemData != null) {
				mExpStoneNum = mRoleStoneItemData.count;
			}
			if (mRoleUniversalDebrisItemData != null) {
				mExpUniversalDebrisNum = mRoleUniversalDebrisItemData.count;
			}
			mExpCurrentNum = (mExpStoneNum + mExpUniversalDebrisNum);																			//所有经验
		}
		// Clamped so the label never reads above the requirement, e.g. need 50 with 30 stones and
		// 40 fragments gives 70, shown as 50/50 with the stone bar at 30.
		if (mExpCurrentNum >= mExpMaxNum) {
			mExpCurrentNum = mExpMaxNum;
			if (mRoleData.Star < HeroRoleModel.inst.MAXSTARCOUNT) {
				mIsCanUpStar = true;
				mExpStone.SetValue(mExpStoneNum);
				mExpAll.SetValue(mExpCurrentNum);
			} else {
				mExpStone.SetValue(mExpMaxNum);
				mExpAll.SetValue(mExpMaxNum);
			}
			mExpLabel.text = mExpCurrentNum + "/" + mExpMaxNum;
		} else {
			// Short case, e.g. 10 stones and 20 fragments against 50: stone bar 10, total bar 30,
			// label 30/50.
			mExpStone.SetValue(mExpStoneNum);
			mExpAll.SetValue(mExpCurrentNum);
			mExpLabel.text = mExpCurrentNum + "/" + mExpMaxNum;
			//没够
		}
			
		// Stone card first, then fragment card, each added only if the bag holds that item.
		Utils.clearChild(mCurrentGird.transform);
		if (mRoleStoneItemData != null) {
			CommonItem commonItem = GetWidgets<CommonItem>(mItemTemp, mCurrentGird.transform); 
			commonItem.InitCommonItem(CommonItemType.ITEM,new CommonItemInfo(mRoleStoneItemData.baseData ,mRoleStoneItemData.count,"",false) {C_Size = 0.8f, C_IsClick = true,I_showName=true},(GameObject go)=>{
				// The tooltip shows while the card is pressed and hides on release.
				go.GetComponentInChildren<FUIButton>().onPressCallBack = (arg0,b) =>{
					if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item,arg0, mRoleStoneItemData.sid);
					else ToolTipsManager.Instance.HideItemTips();
				};
			});
		}
		if (mRoleUniversalDebrisItemData != null) {
			CommonItem commonItem = GetWidgets<CommonItem>(mItemTemp, mCurrentGird.transform); 
			commonItem.InitCommonItem(CommonItemType.ITEM,new CommonItemInfo(mRoleUniversalDebrisItemData.baseData,mRoleUniversalDebrisItemData.count,"",false) {C_Size = 0.8f, C_IsClick = true,I_showName=true},(GameObject go)=>{
				go.GetComponentInChildren<FUIButton>().onPressCallBack = (arg0,b) =>{
					if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item,arg0, mRoleUniversalDebrisItemData.sid);
					else ToolTipsManager.Instance.HideItemTips();
				};
			});
		}
		mCurrentGird.repositionNow = true;


		Utils.clearChild (mStoneGetWayGrid.transform);
		ItemConfig iConfig = GameConfig.get<ItemConfig>(mRoleStarConfig.tId);
		// The break limits this to one subscription per call, made only when origin type 11 is
		// present and the sociaty name is non-empty, so leaving the sociaty rebuilds the routes.
		for (int i=0;i<iConfig.originType.Length;i++)
		{
			if (iConfig.originType[i]==11  && !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
			{
				AddEventListenerTarget(GlobalEvent.inst, eEventName.SociatySystemBeQuit, new GameEventHandler(onSociatySystemBeQuit));
				break;
			}
		}
		List<GetWayInfo> getways = iConfig.GetOrginInfo ();

		// With no routes the empty tip shows and the method returns here, so the route grid is not
		// repositioned and the guide step is not triggered.
		if (getways==null  || getways.Count<1) {
			mNullTips.gameObject.SetActive (true);
			Log.l("此物品在配置中无获取途径");
			return;
		} else {
			mNullTips.gameObject.SetActive (false);
		}
		for (int i=0; i<getways.Count; i++) {
			GameObject item = NGUITools.AddChild (mStoneGetWayGrid.gameObject, mGetWayTemp.gameObject);
			item.gameObject.SetActive (true);
			// The row's index is stored in its name and read back from the button's parent on
			// click, so each row resolves its own route instead of the shared loop variable.
			item.name = i.ToString ();
			item.GetComponentInChildren<FUIButton>().OnClickCallback = (GameObject Go) => {
				// When the hero role module view exists, a history handler is set before the
				// route's callback runs.
				if (Facade.getModuleView<HeroRoleController,HeroRoleView>()!= null) 
					RootView.SetHistoryHandler<RoleInfoAdamWarHistoryHandler>();
				
				getways[Utils.StrToInt (Go.transform.parent.name)].getWayClickCallBack (true);
			};
			InitItem (item, getways [i]);
		}
		mStoneGetWayGrid.repositionNow = true;
		// Notifies the guide half a second later, after the rows exist.
		DelayRun (0.5f, GuideDoSomething);
		
	}
	void GuideDoSomething()
	{
		GuideModel.inst.OnModulesLoadComplete (GuideEnum.HeroUpStarView);
	}
	/// <summary>
	/// Fills one route row: icon, title, description, a lock overlay when the route is closed, and
	/// a badge only for JY. JY and PT routes also get the remaining attempts from LevelFightNum
	/// appended to the description.
	/// </summary>
	void InitItem(GameObject item,GetWayInfo getway)
	{
		string icon = getway.getWayIcon;
		string title = getway.getWayTitle;
		string desc = getway.getWayWord;
		item.transform.Find ("Icon").GetComponent<FUITexture> ().load (icon);
		(item.transform.Find ("Title").GetComponent<FUILabel> ()).text = title;
		if (getway.ChapterStyle.Equals ("JY") || getway.ChapterStyle.Equals ("PT"))
			(item.transform.Find ("Desc").GetComponent<FUILabel> ()).text = desc + LevelFightNum (getway);
		else
			(item.transform.Find ("Desc").GetComponent<FUILabel> ()).text = desc;
		item.transform.Find ("Lock").gameObject.SetActive (!getway.isOpen);
		if (getway.ChapterStyle.Equals ("JY")) {
			item.transform.Find ("Style").gameObject.SetActive(true);
			(item.transform.Find ("Style/Label").GetComponent<FUILabel> ()).text = Lang.get("JY_LEVEL");
		} else
			item.transform.Find ("Style").gameObject.SetActive(false);
	}

	/// <summary>
	/// Checks run in order, star cap first and then gold; when both pass, either count case opens
	/// the same confirmation.
	/// </summary>
	void OnSxBtnClick(GameObject arg0){
		if (mRoleData.Star >= HeroRoleModel.inst.MAXSTARCOUNT) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("isMaxStar"),Vector3.zero);
		} else if (UserInfoModel.inst.Gold < mRoleStarConfig.goldCount) {
			GameUtils.ShowCoinGetPath(true);
		} else {
			if (mExpCurrentNum < mExpMaxNum) {
				OnSx ();
			} else {
				OnSx ();
			}
		}
	}

	/// <summary>
	/// Builds the confirmation box listing what the star-up will consume, using the counts cached
	/// by UpdateData. Choice 0 only closes the box; any other choice sends the star-up request with
	/// RisesStarHandle as its reply handler and plays the sound.
	/// </summary>
	void OnSx(){
		MessageBoxInfo mMessageInfo = new MessageBoxInfo();
		mMessageInfo.title = Lang.get("HeroIsUpStar");
		mMessageInfo.content = Lang.get("HeroUpStarNeedGold");
		mMessageInfo.PositionForTittle = new float[]{-145f,131f,0};
		mMessageInfo.PositionForContent = new float[]{-145f,90f,0};
		mMessageInfo.btns = Lang.get("cancelOrSure");
		mMessageInfo.DefaultDepth = 3000;
		var list = new List<AwardData>();
		// With enough stones only the required stones and the gold are listed. Otherwise all
		// stones are spent and fragments cover the rest, e.g. need 50 with 30 stones lists 30
		// stones and 20 fragments.
		if (mExpStoneNum >= mExpMaxNum) {
			list.Add( new AwardData(AwardType.stone ){ m_stoneInfo = new StoneInfo{sid = mRoleStoneItemData.sid,itemId = mRoleStoneItemData.sid,count = mExpMaxNum,baseData = mRoleStoneItemData.baseData}} );
			list.Add( new AwardData( AwardType.role_money ){ m_gold = mRoleStarConfig.goldCount} );
		} else {
			if (mExpStoneNum > 0) {
				list.Add( new AwardData(AwardType.stone ){ m_stoneInfo = new StoneInfo{sid = mRoleStoneItemData.sid,itemId = mRoleStoneItemData.sid,count = mRoleStoneItemData.count,baseData = mRoleStoneItemData.baseData}} );
			}
			if (mExpUniversalDebrisNum > 0) {
				list.Add( new AwardData(AwardType.stone ){ m_stoneInfo = new StoneInfo{sid = mRoleUniversalDebrisItemData.sid,itemId = mRoleUniversalDebrisItemData.sid,count = mExpMaxNum - mExpStoneNum ,baseData = mRoleUniversalDebrisItemData.baseData}} );
			}
			list.Add( new AwardData( AwardType.role_money ){ m_gold = mRoleStarConfig.goldCount} );
		}
		mMessageInfo.NeedItems = list;
		mMessageInfo.callback = (types,args1)=>{
			if (types == 0) {
				GlobalEvent.dispatch (eEventName.MessageBoxIconClose) ;
			} else {
				//调升星接口
				GameNetBase.getNet<RoleInfoNet>().UserInfoRisesStar( RisesStarHandle, mRoleData.baseData.Sid ) ;
				//升星音效
				Audio.PlaySound ("EffectUI/common_battle_victory", Def.AudioSoundType.UI.GetHashCode ());
			}
		};
		GlobalEvent.dispatch (eEventName.MessageBoxIconShow, mMessageInfo) ;
	}

	/// <summary>
	/// Charges the gold, records the four main stats before and after, raises Star by one, removes
	/// the spent items, adds new skills and opens the success screen. It reads mRoleStarConfig,
	/// mExpStoneNum and mExpMaxNum as UpdateData left them, so they must still describe the star
	/// being left.
	/// </summary>
	public void RisesStarHandle(){
		UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money,mRoleStarConfig.goldCount);
		bool result = true;
		List<string> propName = new List<string>();
		List<string> cPropNum = new List<string> ();
		List<string> nPropNum = new List<string> ();
		List<string> addHowMuch = new List<string> ();

		// Same key as in UpdateData, read before Star changes, so this is the config of the star
		// being left.
		RoleStarConfig mCurRoleStarConfig = Config.get<RoleStarConfig>( mRoleData.baseData.Sid + "" + mRoleData.Star ) ;
		if ( result ) {
			mExpCurrentNum -= mRoleStarConfig.count;
			// mRoleStarConfig is not reloaded yet, so this keeps the old requirement, which the
			// item removal below relies on.
			mExpMaxNum = mRoleStarConfig.count;
			// Only MaxHp, Attack, PArmor and MArmor are collected, from the stat row chosen by
			// AddQualifications.
			for ( int i = 0; i < mCurRoleStarConfig.upProp[mRoleData.AddQualifications].Length; i++ ) {
				if ( mCurRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MaxHp") ||
					mCurRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("Attack") ||
					mCurRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("PArmor") ||
					mCurRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MArmor") ) {
					propName.Add( Lang.get(mCurRoleStarConfig.upProp[mRoleData.AddQualifications][i][0]) + Lang.get("HeroUpStar1") );
					//显示当前升级品质属性
					string cPropValue = GameUtils.getArrPropValue( mCurRoleStarConfig.upProp[mRoleData.AddQualifications], mCurRoleStarConfig.upProp[mRoleData.AddQualifications][i][0] );
					cPropNum.Add( cPropValue );
				}
			}

			//升星属性增加
			mRoleData.Star += 1;
			// Reloaded after Star was raised, so from here on mRoleStarConfig describes the new
			// star.
			mRoleStarConfig = Config.get<RoleStarConfig> (mRoleData.Sid + "" + mRoleData.Star );    
			mRoleUniversalDebrisConfig = Config.get<RoleUniversalDebrisConfig> ( mRoleData.Sid );    

			for ( int i = 0; i < mRoleStarConfig.upProp [mRoleData.AddQualifications ].Length; i++ ) {
				if ( mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("MaxHp") ||
					mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("Attack") ||
					mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals("PArmor") ||
					mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0].Equals( "MArmor") ) {
					//显示下一级品质属性
					string nPropValue = GameUtils.getArrPropValue( mRoleStarConfig.upProp[mRoleData.AddQualifications], mRoleStarConfig.upProp[mRoleData.AddQualifications][i][0] );
					nPropNum.Add( nPropValue );
					// Next and current values pair by position, so both star configs must list
					// these stats in the same order; e.g. MaxHp going from 1200 to 1350 records
					// "150".
					addHowMuch.Add((Utils.StrToInt(nPropNum[nPropNum.Count - 1]) - Utils.StrToInt( cPropNum[nPropNum.Count - 1]) ).ToString());
				}
			}

			//消耗物品
			if ( mExpStoneNum >= mExpMaxNum ) {
				// Same split as the cost listed in OnSx, removing by the old star's stone id and
				// count.
				BagModel.inst.RemoveItem (mCurRoleStarConfig.tId,mCurRoleStarConfig.count);
			} else {
				if ( mExpStoneNum > 0 ) {
					BagModel.inst.RemoveItem (mRoleStoneItemData .sid,mRoleStoneItemData.count);
				}
				if ( mExpUniversalDebrisNum > 0 ) {
					BagModel.inst.RemoveItem (mRoleUniversalDebrisItemData .sid,mExpMaxNum - mExpStoneNum);
				}
			}

			GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);

			//新技能获得
			string[] passLlist = mRoleStarConfig.skills;
			List<SkillData> skillData = new List<SkillData>();
			List<SkillData> newSkillData = new List<SkillData>();
			for ( int i = 0; i < mRoleData.skillDatas.Length; i++ ) {
				skillData.Add(mRoleData.skillDatas[i]);
			}
			for ( int i = 0; i < passLlist.Length; i++ ) {
				bool owned = false;
				for ( int j = 0; j < mRoleData.skillDatas.Length; j++ ) {
					if ( passLlist[i].Equals( mRoleData.skillDatas[j].baseData.id ) ) {
						owned = true;
						break;
					}
				}
				if ( !owned ) {
					skillData.Add( new SkillData( passLlist[i], 1 ) );
					newSkillData.Add(new SkillData(passLlist[i], 1));
				}
			}
			mRoleData.skillDatas = skillData.ToArray() ;
			HeroRoleModel.inst.UpdatePropByStar(mRoleData);
			GlobalEvent.dispatch( eEventName.HeroRoleInfoRefresh, true, Def.ePropType.Star );
			//聚魂成功界面
			Facade.regModuleAndShowOne<RisesStarController>(new RisesStarInfo(){ 
				title = Lang.get("risesStarSuc"),headIconId = mRoleData.baseData.icon ,
				cStarLevel =  mRoleData.Star-1,nStarLevel = mRoleData.Star, attrRisesCount = propName.Count, attrName = propName, 
				cAttrNum = cPropNum, nAttrNum = nPropNum, addHowMuch = addHowMuch, m_newSkills =newSkillData.ToArray() });
			// Reaching the star cap closes this view; otherwise it stays open.
			if ( mRoleData.Star >= HeroRoleModel.inst.MAXSTARCOUNT ) {
				Close ();
			}
		}
		// Runs whether or not the view was closed.
		UpdateInfo();
	}

	/// <summary>
	/// Empty for a closed route or an unknown level; otherwise remaining over maximum attempts,
	/// e.g. MaxTimes 5 and Times 2 gives "(3/5)".
	/// </summary>
	string LevelFightNum (GetWayInfo getway)
	{
		string info = "";
		if (!getway.isOpen)
			return info;
		var levelData = LevelModel.inst.GetLevelDataByLevelId (getway.ID);
		if (levelData != null) info = string.Format("({0}/{1})", levelData.MaxTimes - levelData.Times, levelData.MaxTimes);
		return info;
	}

	/// <summary>
	/// Does nothing unless the hero view exists and is currently showing a RoleInfoDetail widget.
	/// </summary>
	void UpdateInfo()
	{
		var view = BaseView.getView<HeroRoleView>();
		if (view == null) return;
		var _btnInfo = view.GetShowedWidgets("RoleInfoDetail") as RoleInfoDetail;
		if(_btnInfo != null){
			_btnInfo.UpdateData();
		}
	}
}
