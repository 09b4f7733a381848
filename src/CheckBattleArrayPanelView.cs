/*
 * Shows a popup for one production point: the team defending it, the resource it produces, and the
 * cooldown before the team can be changed. It runs in one of two modes. In normal mode, OnRefresh
 * reads the model's currently selected point and Update counts the cooldown down each frame to
 * gate the change button. In revenge mode, SetData supplies the point and hero list, hides the
 * change and production controls, and shows a loot button instead. Both modes clone one HeroItem3
 * per hero from the prefab found in Awake, call SetInfo for the resource details, and copy the
 * heroes into the model's current opponent lists for the role-select panel opened by event.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckBattleArrayPanelView: BaseViewWidgets
{
	public FUIButton m_Return;    //返回键
	public FUIButton m_moveBackButton;
	public FUIButton m_changeButton;
	private FUIButton m_lootButton;
	public UISprite m_productionBeforeIcon;
	public UISprite m_productionAfterIcon;
	public GameObject m_productionUp;
	private GameObject m_productionDown;
	public FUILabel m_changeButtonLabel;		//按钮文字
	public FUILabel m_productionBeforeSpeed;
	public FUILabel m_productionAfterSpeed;
	public FUILabel m_cdTime;
	private FUILabel m_challengeTime;
	public GameObject m_productionAfter;
	public GameObject m_heroUIGrid;
	public GameObject m_heroItem3Prefab;
	private GameObject m_productionObj;

	private FUITexture m_resourceIcon;
	private FUILabel m_resourceName;
	private FUILabel m_resourceCount;
	private FUILabel m_resourceDesc;
	private UISprite m_resourceBg;
	private FUILabel m_resourceQuality;
	private UILabel m_tips;
	private UILabel mSpeedParam;

	private List<RoleData> m_list;
	/// <summary>
	/// 0 shows only the current production speed and the normal change-button path; 1 also shows
	/// the after-speed with an up or down arrow. OnEnsureMoveBack puts it back to 0.
	/// </summary>
	public int m_state = 0;
	private int m_lastFight;		//记录当前
	private int m_currentFight;
	/// <summary>
	/// Baseline captured in state 0 from the point info; state 1 compares the new speed against it.
	/// </summary>
	private float m_lastProductionSpeed;
	private float m_currentProductionSpeed;
	/// <summary>
	/// Seconds left before the team may be changed. OnRefresh reloads it from the point info and
	/// Update counts it down.
	/// </summary>
	private float m_cdRemainTime = -1f;
	/// <summary>
	/// Entry of the model's point list chosen by m_currentPointIndex; Update writes the running
	/// countdown into its m_cdChangeTeamTime.
	/// </summary>
	private SharasojyuModel.ProductionPointInfo m_info;

	//--2015/07/02 由于是从新的面板显示来的
	private RevengePanelView.RevengePanelInfo m_revengeInfo;
	private GameObject m_revengeObj;
	/// <summary>
	/// Chooses the mode and is read by Start, Update and SetInfo, so SetData must have set it
	/// before those run for revenge to take effect.
	/// </summary>
	private bool m_isRevenge = false;

	private FUILabel _Exp;
	private FUILabel _ExpQuality;
	private FUILabel _VipAdd; 
	private FUILabel _VIPAddValue;
	private FUIButton UpVIPLvBtn;

	private FUILabel m_resourceDesc1;
	private FUILabel m_resourceDesc2;
	private FUILabel m_resourceDesc3;

	GameObject m_mask;

	Transform m_Transform;
	/// <summary>
	/// Resolves every widget by its path under this transform; a path that no longer matches the
	/// hierarchy makes Find return null and the chained GetComponent throw.
	/// </summary>
	void Awake()
	{
		base.Awake();

		m_Transform = transform;
		m_Return = m_Transform.Find("checkPanel/Return").GetComponent<FUIButton>();
		m_mask = m_Transform.Find("Mask").gameObject;
		m_moveBackButton = m_Transform.Find("checkPanel/moveBackButton").GetComponent<FUIButton>();
		m_changeButton = m_Transform.Find("checkPanel/changeButton").GetComponent<FUIButton>();
		m_resourceIcon = m_Transform.Find("checkPanel/Content/icon").GetComponent<FUITexture>();
		m_resourceName = m_Transform.Find("checkPanel/Content/name").GetComponent<FUILabel>();
		m_resourceCount = m_Transform.Find("checkPanel/Content/count").GetComponent<FUILabel>();
		m_resourceDesc = m_Transform.Find("checkPanel/Content/descBg/desc").GetComponent<FUILabel>();
		
		m_resourceDesc1 = m_Transform.Find("checkPanel/Content/descBg/desc1").GetComponent<FUILabel>();
		m_resourceDesc2 = m_Transform.Find("checkPanel/Content/descBg/desc2").GetComponent<FUILabel>();
		m_resourceDesc3 = m_Transform.Find("checkPanel/Content/descBg/desc3").GetComponent<FUILabel>();
		_Exp = m_Transform.Find("checkPanel/Content/exp").GetComponent<FUILabel>();
		_ExpQuality = m_Transform.Find("checkPanel/Content/expQuality").GetComponent<FUILabel>();
		_VipAdd = Utils.FindObj<FUILabel>(m_Transform,"checkPanel/Content/vip");
		_VIPAddValue = Utils.FindObj<FUILabel>(m_Transform, "checkPanel/Content/vipAdd");
		UpVIPLvBtn = Utils.FindObj<FUIButton>(m_Transform,"checkPanel/Content/upVip");

		m_productionUp = m_Transform.Find("checkPanel/production/after/productionArrowUp").gameObject;
		m_productionDown = m_Transform.Find("checkPanel/production/after/productionArrowDown").gameObject;

		m_revengeObj = m_Transform.Find("checkPanel/revenge").gameObject;
		m_lootButton = m_revengeObj.transform.Find("lootButton").GetComponent<FUIButton>();
		m_challengeTime = m_revengeObj.transform.Find("chanllengeTime/time").GetComponent<FUILabel>();

		m_changeButtonLabel = m_Transform.Find("checkPanel/changeButton/changeButtonLabel").GetComponent<FUILabel>();
		m_productionObj = m_Transform.Find("checkPanel/production").gameObject;
		m_productionBeforeSpeed = m_Transform.Find("checkPanel/production/before/productionBeforeSpeed").GetComponent<FUILabel>();
		m_productionAfterSpeed = m_Transform.Find("checkPanel/production/after/productionAfterSpeed").GetComponent<FUILabel>();
		m_cdTime = m_Transform.Find("checkPanel/cdTime").GetComponent<FUILabel>();
		m_resourceBg = m_Transform.Find("checkPanel/Content/bg").GetComponent<UISprite>();
		m_resourceQuality = m_Transform.Find("checkPanel/Content/quality").GetComponent<FUILabel>();
		m_productionAfter = m_Transform.Find("checkPanel/production/after").gameObject;
		m_heroUIGrid = m_Transform.Find("checkPanel/heroUIGrid").gameObject;
		m_tips = m_Transform.Find("checkPanel/tips").GetComponent<UILabel>();
		mSpeedParam = m_Transform.Find("checkPanel/Content/Speed").GetComponent<UILabel>();

		// The item template is taken from the module view and hidden so the template itself never
		// shows; each clone is activated after AddChild.
		m_heroItem3Prefab = Facade.getModuleView<SharasojyuController, SharasojyuView> ().m_heroItem3Prefab;
		m_heroItem3Prefab.SetActive(false);

	}

	void Start()
	{
		// Paired with the removal in OnDestroy so the loot-count text stops updating once the
		// panel is gone.
		GlobalEvent.add(eEventName.Sharasojyu_AddLootCount,OnAddLootCount);
		// Close handlers are bound only outside revenge mode, so when SetData ran before Start,
		// the Return button keeps the OnClose binding from RevengeInit.
		if(!m_isRevenge)
		{
			UIEventListener.Get(m_mask).onClick = (GameObject _go)=>
			{
				GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelClose);
			};
			m_Return.OnClickCallback = (GameObject _go)=>
			{
				GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelClose);
			};
		}
		m_moveBackButton.OnClickCallback = (GameObject _go)=>
		{
			// m_list is filled by OnRefresh; an empty team has nothing to move back, so no warning
			// is raised.
			if(m_list.Count == 0)
				return;
			GlobalEvent.dispatch(eEventName.Sharasojyu_MoveBackWorningShow);
		};
		// The remaining-challenge row is hidden for the reward-loot fight type, which also skips
		// the attempt limit in OnLootClick.
		if(SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRewardLootFight)
			m_challengeTime.transform.parent.gameObject.SetActive(false);
		m_tips.text = Lang.get("Sharasojyu_Tip4");
	}

	protected override void OnEnable ()
	{
		base.OnEnable();
	}

	protected override void OnDestroy()
	{
		if(this != null)
			GlobalEvent.remove(eEventName.Sharasojyu_AddLootCount,OnAddLootCount);
		base.OnDestroy();
	}

	/// <summary>
	/// Counts the change-team cooldown down each frame and switches the change button between its
	/// usable and greyed look. Revenge mode has no cooldown and returns at once.
	/// </summary>
	void Update()
	{
		if(m_isRevenge)
			return;
		m_cdRemainTime -= Time.deltaTime;
		// The model's point info receives the countdown every frame, so reopening the panel via
		// OnRefresh resumes from it.
		m_info.m_cdChangeTeamTime = m_cdRemainTime;
		m_cdTime.setText(Utils.SecondFormatTohhmmss(m_cdRemainTime).ToString());
		// Clamping lets the exact zero test below fire: with 0.01 s left and a 0.016 s frame the
		// value becomes -0.006, is clamped to 0, and the button is enabled that frame.
		m_cdRemainTime = m_cdRemainTime < 0f ? 0f:m_cdRemainTime;
		if( 0f == m_cdRemainTime)
		{
			m_changeButton.enabled = true;
			m_changeButton.SetState(UIButtonColor.State.Normal,true);
			m_changeButton.defaultColor = Color.white;
			m_changeButton.GetComponent<BoxCollider>().enabled = true;
			m_changeButtonLabel.effectStyle = UILabel.Effect.Outline8;
			m_cdTime.gameObject.SetActive(false);
		}
		else
		{
			// SetState is called only on the transition, not again every frame while the cooldown
			// runs.
			if(m_changeButton.state != UIButtonColor.State.Disabled)
				m_changeButton.SetState(UIButtonColor.State.Disabled,true);
			m_changeButton.defaultColor = Color.black;
			m_changeButtonLabel.effectStyle = UILabel.Effect.None;
			m_cdTime.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Plays the close tween, then destroys the hero items and deactivates the panel, so the next
	/// open rebuilds the grid from scratch.
	/// </summary>
	public void OnSetInActive()
	{
		CallBack cb = ()=>{
			Utils.clearChild(m_heroUIGrid.transform);
			gameObject.SetActive(false);
		};

		tweenClose(cb);
	}


	//--2015/06/18 当调动队伍，确认回退的时候
	public void OnEnsureMoveBack()
	{
		m_cdTime.gameObject.SetActive(false);
		m_changeButton.enabled = true;
		m_changeButton.defaultColor = Color.white;
		m_changeButtonLabel.effectStyle = UILabel.Effect.Outline8;
		m_changeButton.GetComponent<BoxCollider>().enabled = true;
		m_changeButton.onPressCallBack = null;
		m_state = 0;
		GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelClose);
	}

	/// <summary>
	/// Entry point for revenge mode. roleLv is kept for SetRevengeHeroInfo to derive NPC level and
	/// stage; it relies on the widgets Awake has already resolved.
	/// </summary>
	public void SetData(RevengePanelView.RevengePanelInfo _info,bool _isRevenge,int roleLv)
	{
		m_revengeInfo = _info;
		m_isRevenge = _isRevenge;
		mUserLv = roleLv;
		RevengeInit();
	}

	private int mUserLv = 0;
	//-2015/07/02 根据面板数据显示
	private void RevengeInit()
	{
		SharasojyuModel.ProductionPointInfo _point = m_revengeInfo.m_ProductionPointInfo;
		List<SharasojyuModel.HeroItemInfo> _infoList = m_revengeInfo.m_HeroItemInfoList;

		// The model keeps the same list that the items below are built from.
		SharasojyuModel.s_instance.CurrentRevengeRoleList = _infoList;
		for (int i = 0; i < _infoList.Count; i++) 
		{
			// Zero fields are filled from NPC lookups before the item is built, so the item shows
			// the derived values.
			SetRevengeHeroInfo(_infoList[i]);
			GameObject _objItem3 = NGUITools.AddChild(m_heroUIGrid,m_heroItem3Prefab);
			_objItem3.transform.localScale = Vector3.one;
			_objItem3.SetActive(true);
			HeroItem3 _item3 = _objItem3.AddComponent<HeroItem3>();
			_objItem3.name = _infoList[i].m_SID;
			// Items are display only; turning the collider off keeps them from taking clicks.
			_objItem3.GetComponent<BoxCollider>().enabled = false;
			_item3.OnRefresh(_infoList[i]);
		}
		m_heroUIGrid.GetComponent<UIGrid>().enabled = true;	

		SetInfo(_point.m_sid);
		m_Return.OnClickCallback = (GameObject _go)=>
		{
			OnClose();
		};
		// Revenge mode has no team management, so change, move-back and production views are
		// hidden and the loot section is shown.
		m_changeButton.gameObject.SetActive(false);
		m_moveBackButton.gameObject.SetActive(false);
		m_productionObj.SetActive(false);
		m_revengeObj.SetActive(true);
		m_challengeTime.text = Lang.get("act_FB_remainCount") + SharasojyuModel.s_instance.m_remainLootCount + "/" + SharasojyuModel.s_instance.m_allLootCount;		
		
		m_lootButton.OnClickCallback = OnLootClick;
	}

	/// <summary>
	/// A value of 0 counts as unset. Level and stage are derived from the player level passed to
	/// SetData; star is derived from the hero SID.
	/// </summary>
	private void SetRevengeHeroInfo(SharasojyuModel.HeroItemInfo heroInfo)
	{
		if (heroInfo.m_level == 0)
			heroInfo.m_level = SharasojyuModel.s_instance.GetNPCLv(mUserLv);
		if (heroInfo.m_star == 0) 
			heroInfo.m_star = SharasojyuModel.s_instance.GetNPCStar( heroInfo.m_SID );
		if (heroInfo.m_stage == 0)
			heroInfo.m_stage = SharasojyuModel.s_instance.GetNPCStage(mUserLv);
	}

	//--2015/07/02 掠夺按钮点击
	private void OnLootClick(GameObject go)
	{
		Log.l("抢劫");
		//--2015/07/02 复制剽窃者的id队列
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroSIDList.Clear();
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroLvList.Clear();
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStarsList.Clear();
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStageList = new List<int>();
		for (int i = 0; i < m_revengeInfo.m_HeroItemInfoList.Count; i++) 
		{
			SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroSIDList.Add(m_revengeInfo.m_HeroItemInfoList[i].m_SID);
			SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroLvList.Add(m_revengeInfo.m_HeroItemInfoList[i].m_level);
			SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStarsList.Add(m_revengeInfo.m_HeroItemInfoList[i].m_star);
			SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStageList.Add(m_revengeInfo.m_HeroItemInfoList[i].m_stage);
		}

		//--2015/07/02 如果是可掠夺的或者是被扫荡的
		if(0>=SharasojyuModel.s_instance.m_remainLootCount &&
			 SharasojyuModel.s_instance.m_fightType != Def.eFightType.SharasojyuRewardLootFight)
		{
			GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelShow,0);
		}
		else
		{
		//--2015/07/02 记录被抢夺点的生产点编号
			SharasojyuModel.s_instance.m_ChooseLootProductionPoint = m_revengeInfo.m_ProductionPointInfo.m_sid;
			// Role type 2 is set here; the change-team path in OnRefresh sets 1 before opening the
			// same panel.
			SharasojyuModel.s_instance.selectedRoleType = 2;
			GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow,SelectRolePanelView.StartButtonType.fight);
		}
	}

	/// <summary>
	/// Redraws "remaining/all" attempts from the model whenever the loot-count event fires.
	/// </summary>
	private void OnAddLootCount(params object[] args)
	{
		m_challengeTime.text = Lang.get("act_FB_remainCount") + SharasojyuModel.s_instance.m_remainLootCount + "/" + SharasojyuModel.s_instance.m_allLootCount;		
	}

	/// <summary>
	/// Fills normal mode for the model's current point: rebuilds the hero items, republishes the
	/// team to the opponent lists, and sets the change button by m_state and the cooldown.
	/// </summary>
	public void OnRefresh()
	{
		m_info = SharasojyuModel.s_instance.m_ProductionPointInfoList[SharasojyuModel.s_instance.m_currentPointIndex];
		string _type = "";
		if(m_info.m_type == "money")
		{
			_type = "gold";
		}
		else if(m_info.m_type == "rmb")
		{
			_type = "rmb";
		}
		else if(m_info.m_type == "prop")
		{
			_type = "object";
		}
		else
		{
			_type = "object";
		}

		// Restarts the Update countdown from the time stored on the point.
		m_cdRemainTime = m_info.m_cdChangeTeamTime;
		m_list = SharasojyuModel.s_instance.m_choosenHeroesList[SharasojyuModel.s_instance.m_currentPointIndex];
		int _childCount = m_heroUIGrid.transform.childCount;
		// Unity's Destroy is deferred to the end of the frame, so childCount and the GetChild
		// indices stay valid through this loop. Item events are removed before each object goes.
		for(int i = 0;i < _childCount;++i)
		{
			HeroItem3 _item = m_heroUIGrid.transform.GetChild(i).GetComponent<HeroItem3>();
			if(_item != null)
			{
				_item.RemoveEvent();
			}
			Destroy(m_heroUIGrid.transform.GetChild(i).gameObject);
		}

		List<string> _idList = new List<string>();
		List<int> _lvList = new List<int>();
		List<int> _starList = new List<int>();
		List<int> _stageList = new List<int>();
		RoleSkinModel rsm = RoleSkinModel.inst;
		// Builds one display item per chosen hero and collects the id, level, star and stage into
		// four lists kept in the same order.
		for(int i = 0;i < m_list.Count;++i)
		{
			UnityEngine.GameObject _objItem3 = NGUITools.AddChild(m_heroUIGrid,m_heroItem3Prefab);
			_objItem3.transform.localScale = Vector3.one;
			_objItem3.SetActive(true);
			HeroItem3 _item3 = _objItem3.AddComponent<HeroItem3>();
			_objItem3.name = m_list[i].Sid;
			_objItem3.gameObject.GetComponent<BoxCollider>().enabled = false;

			var heroInfo = new SharasojyuModel.HeroItemInfo();
			heroInfo.m_icon = m_list[i].Sid;
			heroInfo.m_level = m_list[i].Lv;
			heroInfo.m_star = m_list[i].Star;
			heroInfo.m_stage = m_list[i].Stage;
			heroInfo.isNpc = false;
			// Skin data is applied through ref; the id added below is whatever DataAnalysisBy
			// leaves in m_SID, since it is not set above.
			rsm.DataAnalysisBy(rsm.GetMySkinByRoleSid(m_list[i].baseData.Sid), ref heroInfo);

			_idList.Add(heroInfo.m_SID);
			_lvList.Add(heroInfo.m_level);
			_starList.Add(heroInfo.m_star);
			_stageList.Add(heroInfo.m_stage);
			_item3.OnRefresh(heroInfo);
		}
		m_heroUIGrid.GetComponent<UIGrid>().enabled = true;
		// Fresh lists replace the model's opponent lists on every refresh rather than being
		// cleared and refilled.
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroSIDList = _idList;
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroLvList = _lvList;
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStarsList = _starList;
		SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStageList = _stageList;


		SharasojyuConfig _config = GameConfig.get<SharasojyuConfig>(SharasojyuModel.s_instance.m_currentPointSID);  
		// config info
		SetInfo(_config.ID);

		mSpeedParam.text = _config.parameter;

		//if change button pressed
		if(m_state == 0)
		{
			m_productionAfter.SetActive(false);
			m_cdTime.gameObject.SetActive(true);
			m_lastFight = m_info.m_fight;
			m_lastProductionSpeed = m_info.m_productionSpeed;
			// One decimal plus a per-hour suffix, so 12.345 shows as "12.3/h".
			m_productionBeforeSpeed.setText(m_lastProductionSpeed.ToString("0.0") + "/h");

			if(m_cdRemainTime > 0f)
			{
				m_cdTime.gameObject.SetActive(true);
				m_changeButton.defaultColor = Color.black;
				m_changeButtonLabel.effectStyle = UILabel.Effect.None;
				m_changeButton.SetState(UIButtonColor.State.Disabled,true);
				m_changeButton.OnClickCallback = delegate(UnityEngine.GameObject _go) {                 
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("Sharasojyu_CodeTime"),Vector3.zero);
				};
			}
			else
			{
				m_changeButton.OnClickCallback = delegate(UnityEngine.GameObject _go) {         
					SharasojyuModel.s_instance.selectedRoleType = 1;
					GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow,SelectRolePanelView.StartButtonType.ok,m_lastProductionSpeed,_config.getExpByLv(UserInfoModel.inst.Lv));
					};
				m_cdTime.gameObject.SetActive(false);
			}
			
		}
		//recover button pressed
		else if(1 == m_state)
		{
			m_productionAfter.SetActive(true);
			m_cdTime.gameObject.SetActive(true);
			m_changeButton.SetState(UIButtonColor.State.Disabled,true);
			m_changeButton.defaultColor = Color.black;
			m_changeButtonLabel.effectStyle = UILabel.Effect.None;
			if(m_cdRemainTime > 0f)
			{
				m_changeButton.OnClickCallback  = delegate(UnityEngine.GameObject _go) {         
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("Sharasojyu_CodeTime"),Vector3.zero);};
			}
			else
			{
				m_changeButton.OnClickCallback  = delegate(UnityEngine.GameObject _go) {         
					SharasojyuModel.s_instance.selectedRoleType = 1;
					GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow,SelectRolePanelView.StartButtonType.ok,m_info.m_productionSpeed,_config.getExpByLv(UserInfoModel.inst.Lv));
					m_cdTime.gameObject.SetActive(false);
				};
			}
			m_currentFight = m_info.m_fight;
			m_currentProductionSpeed = m_info.m_productionSpeed;
			m_productionAfterSpeed.setText(m_currentProductionSpeed.ToString("0.0") + "/h");
			if(m_currentProductionSpeed > m_lastProductionSpeed)
			{
				m_productionUp.SetActive(true);
				m_productionDown.SetActive(false);
				m_productionAfterSpeed.color = new Color(96f/255f,215/255f,54f/255f);
			}
			else if(m_currentProductionSpeed < m_lastProductionSpeed)
			{
				m_productionUp.SetActive(false);
				m_productionDown.SetActive(true);
				m_productionAfterSpeed.color = new Color(208/255f,46f/255f,46f/255f);
			}
			else
			{
				m_productionUp.SetActive(false);
				m_productionDown.SetActive(false);
				m_productionAfterSpeed.color = new Color(95f/255f,51f/255f,0f/255f);
			}
			
		}
	}

	/// <summary>
	/// Fills the resource block from the config with this id, mapping "-1" to "1". If that config
	/// or the item config is missing it returns early, and the labels keep what they last showed.
	/// </summary>
	private void SetInfo(string sid)
	{
		if(sid == "-1")
			sid = "1";
		SharasojyuConfig _config = GameConfig.get<SharasojyuConfig>(sid);
		if(null == _config)
			return;
		m_resourceIcon.load(_config.icon);

		// The "nebula" resource has its own layout with hourly output, VIP bonus and an upgrade
		// button. Any other itemId is described from its ItemConfig.
		if(_config.itemId == "nebula"){
			m_resourceName.text = Lang.get("Sharasojyu_production");

			_Exp.text = Lang.get("Sharasojyu_production1");

			// The config rate is multiplied by 3600, so a rate of 0.5 displays as 1800.
			float _speed = _config.getExpByLv(UserInfoModel.inst.Lv) * 60 * 60;

			VipConfig _vipConfig = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());

			_VipAdd.text = Lang.get("Sharasojyu_VIPAdd",UserInfoModel.inst.vip.ToString());
			// Square-bracket hex tags are NGUI color markup and "[-]" ends the color; the value is
			// truncated to int.
			_ExpQuality.text = "[" + "5F330D" + "]" + (int)_speed + Lang.get("Sharasojyu_productionType1") + "[-]"; 
			// The bonus is the hourly amount times the VIP config's percentage, truncated: 1800 ×
			// 0.1 shows 180.
			_VIPAddValue.text = "[" + "A2642E" + "]" + (int)(_speed * _vipConfig.SharaProductAddPer) + Lang.get("Sharasojyu_productionType1") + "[-]"; 


			if(!m_isRevenge){
				_VipAdd.gameObject.SetActive(true);
				_VIPAddValue.gameObject.SetActive(true);
				UpVIPLvBtn.gameObject.SetActive(true);
				m_cdTime.gameObject.SetActive(true);
				m_resourceCount.text = Lang.get("ScriptLang_431") + UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.starSoul).ToString()+"[-]";
			}
			else{
				_VipAdd.gameObject.SetActive(false);
				_VIPAddValue.gameObject.SetActive(false);
				UpVIPLvBtn.gameObject.SetActive(false);
				m_cdTime.gameObject.SetActive(false);
				m_resourceCount.text = Lang.get("ScriptLang_432") + m_revengeInfo.m_canLootCount+"[-]";
			}

			// At max VIP only a tip is shown. Otherwise the recharge view opens and this panel
			// asks to close.
			UpVIPLvBtn.OnClickCallback = (GameObject arg0) => {
				if(UserInfoModel.inst.vip >= UserInfoModel.inst.maxVipLevel){
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("vipMaxLv"));
				}else{
					//充值提示界面
					GlobalEvent.dispatch(eEventName.ReChargeShow,1);
					//关闭面板
					GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelClose);
				}
				
			};

			m_resourceQuality.text = Lang.get("ScriptLang_433") + GameUtils.GetQualityDescAddValue(1)+"[-]";

			m_resourceDesc.text = Lang.get("Sharasojyu_Tip");
			m_resourceDesc1.text = Lang.get("Sharasojyu_Tip1");
			m_resourceDesc2.text = Lang.get("Sharasojyu_Tip2");
			// Tip3 receives the player level minus the config's LvLimit as text.
			m_resourceDesc3.text = Lang.get("Sharasojyu_Tip3",(UserInfoModel.inst.Lv - _config.LvLimit).ToString());
			m_resourceBg.spriteName = "frame_white";
		}else{
			ItemConfig _itemConfig = GameConfig.get<ItemConfig>(_config.itemId);
			if(null == _itemConfig)
				return;
			m_resourceName.text = Lang.get("Sharasojyu_productionNeb",("[A2642E]" + _itemConfig.name + "[-]"));
			int _nebulaCount = 0;
			// An item absent from the bag counts as 0.
			if (BagModel.inst.GetItemBySid (_itemConfig.id) == null)
				_nebulaCount = 0;
			else
				_nebulaCount = BagModel.inst.GetItemBySid (_itemConfig.id).count;
			if(!m_isRevenge)
				m_resourceCount.text = Lang.get("ScriptLang_431") + _nebulaCount+"[-]";
			else 
				m_resourceCount.text = Lang.get("ScriptLang_432") + m_revengeInfo.m_canLootCount+"[-]";
			m_resourceCount.gameObject.SetActive(m_isRevenge);

			m_resourceDesc.text = _itemConfig.desc;
			m_resourceQuality.text =  Lang.get("ScriptLang_433") + GameUtils.GetQualityDescAddValue(_itemConfig.quality)+"[-]";
			m_resourceBg.spriteName = ItemBgSprite(_itemConfig.quality);
		}
		// After either branch: the speed line is shown, the quality label is hidden, and the count
		// stays visible only in revenge mode.
		mSpeedParam.gameObject.SetActive(true);
		m_resourceCount.gameObject.SetActive(m_isRevenge);
		m_resourceQuality.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps quality 1–5 to a frame sprite, for example 4 to purple; any other value falls back to
	/// white.
	/// </summary>
	private string ItemBgSprite(int quality)
	{
		switch (quality) {
		case 1:
			return "frame_white";
		case 2 :
			return "frame_green";
		case 3 :
			return "frame_blue";
		case 4 :
			return "frame_purple";
		case 5 :
			return "frame_yellow";
		default :
			return "frame_white";

		}
	}
    /// <summary>
    /// 断线重连消息
    /// </summary>
    /// <param name="args"></param>
    private void onReconnect(params object[] args)
    {
        gameObject.SetActive(false);
    }
}
