/*
 * Holds a hero card's shared fields: constellation, name, level, stars, position and corner
 * sprites, call markers and red dot. It also decides what a click on the card does. The two card
 * views each own an instance and forward Awake, Start, Dispose and UpdateData to it, and Awake
 * must run before UpdateData because the widgets are found there. UpdateData stores the call state
 * and tab context, then refreshes every widget from the role data and config. mCanCall drives both
 * display and click. State 0 shows the CanCall marker and offers a gold-cost unlock. State 1 shows
 * the NoCall marker and opens the composite view for the role's stone item. State 2 shows level
 * and stars and opens the role screen on the selected tab.
 */
using UnityEngine;
using System.Collections.Generic;
public class HerobgCard {
	private FUILabel mConstellation;
	private FUILabel mName;
	private FUILabel mLv;

	private UIWidget mStars;
	private GameObject mStarItem;

	private UIGrid mStarGrid;

	private UISprite mZw;
	private UISprite mCorner;

	private GameObject redPoint;

	private GameObject mCall;

	private FUIButton mCardBtn;

	private RoleData mRoleData;
	private RoleConfig mRoleConfig;

	/// <summary>
	/// Call state 0, 1 or 2. Any other value shows neither call marker and does nothing on click.
	/// </summary>
	private int mCanCall;
	private int mBtnState;
	private int mIndex;

	private List<RoleConfig> mRoleList;
	private HeroRoleModel.HeroRoleIndex mHerosIndex;

	/// <summary>
	/// All paths are relative to the given transform, and the click button sits on that transform
	/// itself. The red dot starts hidden until ShowredPoint decides.
	/// </summary>
	public void Awake(Transform transform){
		mConstellation =  Utils.FindObj<FUILabel>(transform,"Panel/Infor/Constellation");
		mName = Utils.FindObj<FUILabel>(transform,"Panel/Infor/Name");
		mLv = Utils.FindObj<FUILabel>(transform,"Panel/Infor/Lv");

		mStars =  Utils.FindObj<UIWidget>(transform,"Panel/Infor/Stars");
		mStarGrid = Utils.FindObj<UIGrid>(transform,"Panel/Infor/Stars/Grid");
		mStarItem =  transform.Find("Panel/Infor/Stars/Star").gameObject;
				
		mZw  = Utils.FindObj<UISprite>(transform,"Panel/zw");

		mCorner  = Utils.FindObj<UISprite>(transform,"Panel/Corner");

		redPoint =  transform.Find("redPoint").gameObject;
		redPoint.SetActive(false);
		mCardBtn = transform.GetComponent<FUIButton>();
		mCall = transform.Find("Panel/Call").gameObject;
    }
	/// <summary>
	/// Click handling is bound here rather than in Awake, so a card does not react to clicks before
	/// Start.
	/// </summary>
	public void Start(){
		mCardBtn.OnClickCallback = new CallBack<GameObject>(OnCardBtnClick);
	}
	public void Dispose(){
	}

	private void OnCardBtnClick(GameObject obj){

		switch(mCanCall){
			//解锁
			case 0:
				RoleSummonConfig roleSummonConfig = Config.get<RoleSummonConfig>(mRoleConfig.Sid);

                // Gold is compared with the summon cost. With enough gold, confirming sends the
                // composite request; otherwise, confirming opens the ways to get coins. In both
                // boxes, button 0 only closes the box.
                if (UserInfoModel.inst.Gold >= roleSummonConfig.goldCoinCount)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                            new MessageBoxInfo()
                            {
                        //消耗
                                content = Lang.get("StoleCondition6"),
                                btns = Lang.get("cancelOrSure"),
                                conditionNum = "X" + roleSummonConfig.goldCoinCount,
                                tip = Lang.get("StoleCondition1"),
                                conditionIconType = Def.GoodsResType.money,
                                PositionForCondition = new float[] { 89f, 33f, 0 },
                                callback = (int types, object[] args1) =>
                                {
                                    if (types == 0)
                                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    else
                                    {
                                        // The bag and gold are updated locally in the success
                                        // callback. Then the new RoleData replaces mRoleData, the
                                        // tab index is stored on the model, HeroCallEvent is sent,
                                        // and the hero background view, if open, shows the new
                                        // role.
                                        GameNetBase.getNet <RoleInfoNet>().RoleEquipComposite(1, mRoleConfig.Sid, null, (object uid) =>
                                        {
                                            var roleData = new RoleData(mRoleConfig, true, true);
                                            RoleSummonConfig role = Config.get<RoleSummonConfig>(roleData.baseData.Sid);
                                            BagModel.inst.RemoveItem(role.stoneId, role.needChips);
                                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, role.goldCoinCount);
                                            BagModel.inst.AddRoleByRoleData(roleData, false);
                                            mRoleData = roleData;
                                            mRoleData.OnUpdateProp(Def.ePropType.All);
                                        		
                                            HeroRoleModel.inst.MHeroRoleIndex = mHerosIndex;
                                            GlobalEvent.dispatch(eEventName.HeroCallEvent);

                                            Log.l("addd roleData:",mRoleData.baseData.Sid,mRoleData.baseData.name);


                                            HeroBgView view = Facade.getModuleView<HeroBgController, HeroBgView>();
                                            if(view!=null)view.SetHeroShow(mRoleConfig.Sid);
                                        });
                                    }
                                }
                            });
                }
                else {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                        new MessageBoxInfo()
                        {
                        //消耗
                            content = Lang.get("StoleCondition6"),
                            btns = Lang.get("cancelOrSure"),
                            conditionNum = "X" + roleSummonConfig.goldCoinCount,
                            tip = Lang.get("StoleCondition1"),
                            conditionIconType = Def.GoodsResType.money,

                            callback = (int types, object[] args1) =>
                            {
                                if (types == 0)
                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                else
                                {
                                    GameUtils.ShowCoinGetPath(true);
                                }
                            }
                        });
                }
				break;
			//选中去当前英雄Layout
			case 2:
				// The tab at index 2 needs role data and the Cloth feature level. On success the
				// role screen is sent and finished at once. HeroBgClose follows both the success
				// and the no-data tip, but not the level-gate return.
				if(mHerosIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2){
					if(mRoleData!=null){
						FunOpenData cloth = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Cloth);
						// Level gate example: an opening level of 20 and a player level of 19
						// shows the feature's open description and stops the click.
						if (UserInfoModel.inst.Lv < cloth.FunOpenConfig.userLv)
						{
							GlobalEvent.dispatch(eEventName.SmallTipsShow, cloth.FunOpenConfig.opendescribe, Vector3.zero);
							return;
						}
						var _syncs = new SyncUiEvent(mRoleConfig.Sid,HeroRoleModel.inst.IsShowRoleInfoBottom,mHerosIndex,mIndex,mRoleList);
						GlobalEvent.dispatch(eEventName.HeroRoleShow,_syncs);
						_syncs.TryFinish();
					}else{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_304"), Vector3.zero);
					}
					GlobalEvent.dispatch(eEventName.HeroBgClose);
				}else{
					// Tabs 3, 1, 4 and 5 each check their own feature's opening level, and any
					// other tab goes on without a check. This path reads mRoleData.Sid, so it
					// expects role data to be set.
					switch(mHerosIndex)
					{
						case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3:
							FunOpenData shizhang = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.MicrocosmoPage);
							if (UserInfoModel.inst.Lv < shizhang.FunOpenConfig.userLv)
							{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, shizhang.FunOpenConfig.opendescribe, Vector3.zero);
								return;
							}
							break;
						case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1:
							FunOpenData skill = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SkillPage);
							if (UserInfoModel.inst.Lv < skill.FunOpenConfig.userLv)
							{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, skill.FunOpenConfig.opendescribe, Vector3.zero);
								return;
							}
							break;
						case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4:
							FunOpenData jb = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.JBPve);
							if (UserInfoModel.inst.Lv < jb.FunOpenConfig.userLv)
							{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, jb.FunOpenConfig.opendescribe, Vector3.zero);
								return;
							}
							break;
						case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5:
							FunOpenData liking = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Liking);
							if (UserInfoModel.inst.Lv < liking.FunOpenConfig.userLv)
							{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, liking.FunOpenConfig.opendescribe, Vector3.zero);
								return;
							}
							break;
					}
					var syncs = new SyncUiEvent(mRoleData.Sid,HeroRoleModel.inst.IsShowRoleInfoBottom,mHerosIndex,mIndex,mRoleList);
                    // HeroBgClose is tied to the completion call, so it runs only when the
                    // SyncUiEvent finishes.
                    syncs.Combiner.AddCompletionCall(() =>
                        {
                            GlobalEvent.dispatch(eEventName.HeroBgClose);
                        }
                    );
					GlobalEvent.dispatch(eEventName.HeroRoleShow,syncs);
                    syncs.TryFinish();
				}
			break;
			//合成
			case 1:
				// Looks up the role's stone item, stores it on the model with the role config,
				// then opens the composite and equipment view.
				RoleSummonConfig roleSummon = Config.get<RoleSummonConfig>(mRoleConfig.Sid);
				ItemConfig itemConfig = Config.get<ItemConfig>(roleSummon.stoneId);
				// A missing stone config is logged and the click goes no further.
				if(itemConfig == null) { Log.l("the soul stone "+roleSummon.stoneId+" not exist."); return; }
				HeroRoleModel.inst.SetMRoleEquipInfo(itemConfig.id,1,mRoleConfig,false);
				GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
			break;
		}
	}
	/// <summary>
	/// Stores the click and display context first, because UpdateRoleInfo and the click handler
	/// read these fields. isSmall defaults to false, and the compact card passes true.
	/// </summary>
	public void UpdateData(RoleData roleData,RoleConfig roleConfig,int isCanCall,int btnState,int index,List<RoleConfig> roleList,HeroRoleModel.HeroRoleIndex herosIndex, bool isSmall = false){
		mCanCall = isCanCall;
		mBtnState = btnState;
		mIndex = index;
		mRoleList = roleList;
		mHerosIndex = herosIndex;

		mIsSmall = isSmall;
		UpdateRoleInfo(roleData,roleConfig);
	}
	/// <summary>
	/// The role data and config are assigned before the setters run because each of them reads
	/// these fields. roleData may be null, and then the name, level and stars fall back to the
	/// config.
	/// </summary>
	private void UpdateRoleInfo(RoleData roleData,RoleConfig roleConfig){
		this.mRoleData = roleData;
		this.mRoleConfig = roleConfig;
 
        mConstellation.text = mRoleConfig.xzName;
		mZw.spriteName =  GameUtils.GetRolePosSpriteName(mRoleConfig);
		mCorner.spriteName = mRoleConfig.Corner;
		SetStartsShow();
		SetName();
		SetLv();
		SetCallShow();
        ShowredPoint(mCanCall,roleData);
	}
	
	private void SetName()
    {
		if(mRoleData!=null){
            mName.text = mRoleData.GetName(false,true);
			
		}else{
			mName.text = mRoleConfig.name;
		}
        // The name style follows the role's stage, and stage 1 is used when there is no role data.
        GameUtils.SetFUILabelPropByStage1(mRoleData==null?1:mRoleData.Stage,mName);
	}
	private void SetLv()
    {
		// The level label is visible only for state 2; without role data it reads "Lv:1".
		mLv.gameObject.SetActive(mCanCall == 2);
		if(mRoleData!=null){
			mLv.text = "Lv:"+mRoleData.Lv;
		}else{
			mLv.text = "Lv:1";
		}
	}
	private void SetStartsShow()
    {
		// The old stars are removed first so repeated updates do not pile up. A role with Star 4
		// then gets four star clones, and the config's originalStar is used when there is no role
		// data.
		Utils.clearChild(mStarGrid.transform);
		if(mCanCall == 2)
        {//如果已获得
			var num = mRoleConfig.originalStar;
			if(mRoleData!=null)
				num = mRoleData.Star;
			
			for (int i = 0; i < num; i++)
			{
				var star = GameObject.Instantiate(mStarItem);
				star.SetActive(true);
				star.transform.parent = mStarGrid.transform;
				star.transform.localRotation = Quaternion.identity;
				star.transform.localScale = Vector3.one;
			}
			// Asks the grid to lay out the new stars again.
			mStarGrid.repositionNow = true;
		}
	}
	
	private void SetCallShow()
	{
		var canCallObj = Utils.FindObj<UISprite>(mCall.transform,"CanCall");
		var noCallObj = Utils.FindObj<UISprite>(mCall.transform,"NoCall");
		
		// Both markers are hidden first, so a card reused for a new state never shows both.
		canCallObj.gameObject.SetActive(false);
		noCallObj.gameObject.SetActive(false);

		switch(mCanCall)
		{
			case 0:
				canCallObj.gameObject.SetActive(true);
				break;
			case 1:
				noCallObj.gameObject.SetActive(true);
				break;
			case 2:
			break;
		}
	}
	
	
	/// <summary>
	/// The red dot can appear only for state 2, and only when the model reports it for this role
	/// data; it is hidden otherwise.
	/// </summary>
	private void ShowredPoint(int hasCall,RoleData roledata)
	{
		var show = false;
		if(hasCall == 2)
		{
			show = HeroRoleModel.inst.CheckIsShowRedByRoleData(roledata);
		}
		redPoint.SetActive(show);
	}

	private bool mIsSmall = false;
}
