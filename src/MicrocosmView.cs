/*
 * Drives a hero's microcosm screen. It loads a per-hero nebula prefab, binds each nebula and
 * feel-region child to the model's data by index, and renders their lit, active and locked states,
 * red points and added properties. ShowMicrocosm is the entry point: it rebuilds the hero list and
 * calls LoadHeroNebula, and the view stays almost invisible from Init until mCombiner completes.
 * Clicking an active nebula animates into a StarLifeView, and that view's Close event calls
 * FlushHeroNebula, which lights finished nebulas, activates feel regions and replays effects.
 * Global events refresh stardust, fighting power, feel-region text or the whole nebula, and these
 * handlers share mSid, CurrentHeroNebulaTrans and Icons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

public class MicrocosmView : BaseViewWidgets {

    private FUILabel stardust;
    private FUIButton stardustAdd;
    private Transform nebulasContainer;
    private Transform starLifes;
    private Transform feelRegionContainer;
    private FUIButton mNebulaMask;
    private Transform StarLifeMask;
    /// <summary>
    /// Root of the nebula prefab loaded for the current hero. LoadHeroNebula destroys and replaces
    /// it, and the refresh, info and animation methods read it on the assumption that it has
    /// loaded.
    /// </summary>
    public Transform CurrentHeroNebulaTrans;
    /// <summary>
    /// Sid of the hero being shown. It is set at the start of LoadHeroNebula and read by Update,
    /// LoadHeroInfo, LoadAppProp, GetAddProp and RefreshFeelRegionInfo.
    /// </summary>
    public string mSid;
    /// <summary>
    /// Id of the last feel region that FlushHeroNebula activated.
    /// </summary>
    public string mFid;

	private Transform _nebulaRoot;
	/// <summary>
	/// Holds one entry for each feel region bound in LoadHeroNebula. Update polls these entries for
	/// red points, so the list must be cleared before every reload or the entries pile up.
	/// </summary>
	private List<MainUIView.IconInfo> Icons;

	private Transform redPoint;
	private HeroRoleView mHeroRoleView;
	private UIPlayTween mUIPlayTween;
	
	private Transform nameTran;
	private Transform nebulaTran;
	private Transform stardustTran;
	private UIPanel mPanel;
	private string mRoleId;
	/// <summary>
	/// Completes after the first nebula load and its feel item widgets finish; its completion call
	/// restores panel alpha and calls Finish.
	/// </summary>
	private AsyncCombiner mCombiner;
	
	/// <summary>
	/// FeelItem prefab passed to every FeelRegionView. It stays null until the load in
	/// LoadFeelItemPrefab calls back, and until then that null is what FeelRegionShow passes.
	/// </summary>
	private Transform fFeelItemTrans;

	/// <summary>
	/// Frame counter for the red-point poll in Update. Starting at 30 makes the first Update poll
	/// immediately, because 31 &gt;= 30.
	/// </summary>
	private int time = 30;

    protected override void Awake() {
        base.Awake();
		redPoint = transform.Find("Content/redPoint");
		// Same path as stardustTran; the stardust counter and the GetStardustView popup are both
		// parented here.
		_nebulaRoot = transform.Find("Content/stardust");
    }

	/// <summary>
	/// Shows each of two unlock tips at most once per user id. A tip is remembered in PlayerPrefs
	/// by storing its key as its own value, so a non-empty read means the tip was already shown.
	/// </summary>
	private void Isnebula()
	{

		string key1 = "nebulaOneKey_" + UserInfoModel.inst.Uid;
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(key1)))
		{
			// Conditions for the first tip come from the open-conditions entry "5"; each row holds
			// a vip threshold at index 0 and a level threshold at index 1.
			OpenConditionsConfig open = GameConfig.get<OpenConditionsConfig>("5");
			int vip = 0, level = 0;
			// Each pass overwrites vip and level, so only the last row's values reach the checks
			// below; with no rows both stay 0.
			for (int i = 0; i < open.conditions.Length; i++)
			{
				vip = open.conditions[i][0].ToInt();
				level = open.conditions[i][1].ToInt();
			}
			// Either threshold is enough: a vip at or above the vip value, or else a level at or
			// above the level value, shows the tip and marks it as shown. For example, with
			// thresholds vip 3 and level 40, a vip-1 player at level 45 gets the tip.
			if (UserInfoModel.inst.vip >= vip) 
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("OtherResMicrocosm_tipsall"), Vector3.zero);
				PlayerPrefs.SetString(key1, key1);
			}

			else if (UserInfoModel.inst.Lv >= level)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("OtherResMicrocosm_tipsall"), Vector3.zero);
				PlayerPrefs.SetString(key1, key1);
			}

		}

		// Repeats the same one-time check for the second tip, with its own key and the conditions
		// of entry "3".
		string key = "feelOneKey_" + UserInfoModel.inst.Uid;
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(key)))
		{
			OpenConditionsConfig open = GameConfig.get<OpenConditionsConfig>("3");
			int vip = 0, level = 0;
			for (int i = 0; i < open.conditions.Length; i++)
			{
				vip = open.conditions[i][0].ToInt();
				level = open.conditions[i][1].ToInt();
			}
			if (UserInfoModel.inst.vip >= vip) 
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_all"), Vector3.zero);

				PlayerPrefs.SetString(key, key);
			}

			else if (UserInfoModel.inst.Lv >= level)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_all"), Vector3.zero);
				PlayerPrefs.SetString(key, key);
			}
		}
	}
	
	/// <summary>
	/// Wires up the child references, clones the stardust counter, listens for whole-nebula
	/// refreshes and starts loading the FeelItem prefab. It also hides the view behind near-zero
	/// alpha until mCombiner completes.
	/// </summary>
	public override void Init() {
		base.Init();

		Icons = new List<MainUIView.IconInfo>();
		
		mPanel = gameObject.GetComponent<UIPanel>();
		
		nameTran = transform.Find("Content/name");
		nebulaTran = transform.Find("Content/nebulas");
		stardustTran = transform.Find("Content/stardust");
		
        nebulasContainer = transform.Find("Content/nebulas/Container");
        starLifes = transform.Find("Content/starLifes");
        mNebulaMask = find<FUIButton>(transform, "Content/nebulaPanelMask/mask");
		// Feel region views are opened under this view's parent, not under this view.
		feelRegionContainer = transform.parent;
		
		StarLifeMask = ViewInfo.TransfDic["StarLifeMask"];
		
        // The LabelCount template is cloned under _nebulaRoot, and the stardust label, add button
        // and icon are taken from that clone.
        GameObject labelCountClone = ViewInfo.TransfDic["LabelCount"].gameObject;
        GameObject labelCount = NGUITools.AddChild(_nebulaRoot.gameObject, labelCountClone);
        labelCount.name = "LabelCount";
        stardust = labelCount.transform.Find("Label").GetComponent<FUILabel>();
        stardustAdd = labelCount.transform.Find("AddBtn").GetComponent<FUIButton>();
        UISprite sp = labelCount.transform.Find("icon").GetComponent<UISprite>();
        sp.spriteName = "nebula";
        sp.MakePixelPerfect();
		
        AddEventListenerTarget(GlobalEvent.inst, eEventName.MicrocosmRefresh, MicrocosmRefreshHandler);

		LoadFeelItemPrefab();

		// The view is kept almost transparent, not deactivated, until the mCombiner completion
		// call below sets the panel alpha back to 1.
		if (mPanel) mPanel.alpha = 0.00001f;
		else
		{
			UIWidget uiwidget = gameObject.GetComponent<UIWidget>();
			if (uiwidget) uiwidget.alpha = 0.00001f;
		}
		
		// LoadHeroNebula takes one handle from this combiner per load, so this completion call
		// runs once that first load's inner combiner is done.
		mCombiner = new AsyncCombiner();
		mCombiner.AddCompletionCall(() => {
			if (mPanel) mPanel.alpha = 1f;
			Finish();
		});
	}
	
	/// <summary>
	/// LoadHeroNebula adds a fresh IconInfo for every feel region, so Icons is emptied first to
	/// keep Update from polling stale buttons of the destroyed prefab.
	/// </summary>
	private void MicrocosmRefreshHandler(params object[] args)
	{
		Icons.Clear();
		if (!string.IsNullOrEmpty(mRoleId)) LoadHeroNebula(mRoleId);
	}

    //刚进来的时候显示
    public void ShowMicrocosm(string roleSid, HeroRoleView heroRoleView, object[] historyData = null)
    {
		// Stores the hero id and the owning HeroRoleView; EnableInfo later reaches through
		// mHeroRoleView for the back button and button states.
		mRoleId = roleSid;
        mHeroRoleView = heroRoleView;
		// Starts with the add-prop mask hidden; OnFinished shows it again only when the property
		// panel opens.
		mNebulaMask.gameObject.SetActive(false);

		Icons.Clear();
		
        // Rebuilds the model's hero list and loads this hero's nebula; DoHistory then reopens any
        // feel region recorded in the history data.
        InitHerosAndMicrocosm(roleSid);

		DoHistory(historyData);
    }

	protected override void OnShow()
	{
		base.OnShow();

		// A star-life open can be queued in the model before the view shows; it is consumed here
		// and then cleared so it runs only once.
		if (MicrocosmModel.inst.OpenStarLifeArgs != null)
		{
			OpenStarLifeHandler(MicrocosmModel.inst.OpenStarLifeArgs);
			MicrocosmModel.inst.OpenStarLifeArgs = null;
		}

		// The unlock tips are checked on every show; PlayerPrefs keeps each tip from repeating.
		Isnebula();
	}

    //查看星命
    public void OpenStarLifeHandler(params object[] args)
    {
		// Expects args[0] to be the role id and args[1] its NebulaData; with fewer than two
		// arguments nothing happens.
		if (args.Length < 2)
			return;
		
		string roleId = args[0].ToString();
		NebulaData nebula = (NebulaData)args[1];
		// The hero info and buttons are hidden before the star-life prefab loads, and
		// FlushHeroNebula shows them again when that view closes.
		EnableInfo(false);
		Loader.getOtherRes("Microcosm/StarLifes/" + nebula.StarLifeTemp,
		(g, info) =>
		{
			// Unity's overloaded equality makes this true once the view is destroyed, so a load
			// that finishes late does nothing.
			if (null == this) return;
			if (g)
			{
				StarLifeView starLifeView = RootView.GetWidgets<StarLifeView>(g.transform, starLifes);
				starLifeView.ParentView = this;
				// Unlike OpenHeroStarLife, this path passes false as the third argument to
				// ShowStartLife and skips the zoom animation.
				starLifeView.ShowStartLife(roleId, nebula, false);
				// The Close event calls FlushHeroNebula, which reads args[0] as the hero sid and
				// args[1] as the nebula id.
				starLifeView.AddEvent(eCommonEvent.Close, FlushHeroNebula);
				
			}
			else
			{
				Log.error("角色 " + roleId + " 星命 " + nebula.Id + " 预置模板未配置!");
			}
		});
		
    }

    protected override void OnDestroy()
    {
		base.OnDestroy();
		// Resets the model singleton's hero index and click flag so the next opening of the screen
		// starts fresh.
		MicrocosmModel.inst.HeroIndex = 0;
		MicrocosmModel.inst.IsClick = false;
	}
   protected override void Start() {
	    base.Start();
        // The stardust counter shows the user's StarSoul value; stardustDataRefresh writes it
        // again on MicrocosmDataRefresh.
        stardust.GetComponent<FUILabel>().text = UserInfoModel.inst.StarSoul.ToString();
        stardustAdd.GetComponent<FUIButton>().OnClickCallback = (go) => {
			// The stardust popup is created under _nebulaRoot and moved 80 units down.
			GetStardustView widgets = RootView.GetWidgets<GetStardustView>(ViewInfo.TransfDic["GetStardust"], _nebulaRoot);
			widgets.ResetPos(new Vector3(0, -80));
        };
        mNebulaMask.OnClickCallback = OnNebulaMaskClick;
		
        // These listeners are added in Start, after Init, so they depend on the fields that Init
        // resolved.
        AddEventListenerTarget(GlobalEvent.inst, eRoleDataEvent.RoleFightingUpdate, LoadFighting);
		
		AddEventListenerTarget(GlobalEvent.inst, eEventName.MicrocosmDataRefresh, stardustDataRefresh);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.MicrocosmFeelRefresh, RefreshFeelRegionInfo);
		
    }
	
	
	protected override void Update()
	{
		base.Update();
		
		
		// Polls every 30 frames. The counter is reset after each poll, so a poll happens on frames
		// 1, 31, 61 and so on.
		time++;
		if (time >= 30)
		{
			if (Icons != null && Icons.Count > 0)
        	{
        	    for (int i = 0; i < Icons.Count; i++)
        	    {
					// A red point shows when the model reports a positive tip count for the
					// current hero and that icon's feel region id.
					Icons[i].TipsPoint.gameObject.SetActive(Icons[i].Module.GetIconShowTips(mSid, Icons[i].data) > 0);
					// The red-point refresh event is dispatched once per polled icon, so four feel
					// regions send it four times per poll.
					GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint, 3);
        	    }
        	}
			time = 0;
		}
	}

	/// <summary>
	/// 初始化红点图标
	/// </summary>
	/// <param name="feel"></param>
	private void InitRedPointIcons(FUIButton feel, string fid)
	{
		// Each entry pairs a feel region button with its cloned red point, the microcosm model
		// used for polling, and the region id passed as data.
		Icons.Add(new MainUIView.IconInfo()
		{
			Btn = feel,
			TipsPoint = GetRedPoint(feel.gameObject),
			Module = Facade.getModuleModel<MicrocosmController, MicrocosmModel>(),
			data = fid
		});
	}


	/// <summary>
	/// 得到红点图标
	/// </summary>
	/// <param name="feel"></param>
	/// <returns></returns>
	private UISprite GetRedPoint(GameObject feel)
	{
		// Clones the shared redPoint template into the feel region button and places it 28 units
		// up and right of the button's centre.
		var redIcon = NGUITools.AddChild(feel, redPoint.gameObject);
		redIcon.transform.localPosition = new Vector3(28, 28);
		UISprite sp = redIcon.transform.GetComponent<UISprite>();

		return sp;
	}
	
    void stardustDataRefresh(object[] args) {
		// The label can be gone if the event arrives after destruction, so the update is guarded.
		if (stardust)
			stardust.GetComponent<FUILabel>().text = UserInfoModel.inst.StarSoul.ToString();
    }
	
	private void RefreshFeelRegionInfo(object[] args)
	{
		// Finds regions by id, which works only because LoadHeroNebula renamed each feel child to
		// its region id.
		Transform feelRegions = CurrentHeroNebulaTrans.Find("feelRegions");
		RoleMicrocosmData roleMic = MicrocosmModel.inst.RoleMicDic[mSid];
		for (int i = 0; i < roleMic.FeelRegionDatas.Count; i++)
		{
			FeelRegionData fData = roleMic.FeelRegionDatas[i];
			// Only enabled regions are updated; locked ones keep the text written when they were
			// bound.
			if (fData.Enable)
			{
				Transform feel = feelRegions.Find(fData.baseData.id);
				
				UILabel prop = find<UILabel>(feel, "prop");
				int index = MicrocosmModel.inst.GetCurrentOutburstIndex(fData);
				// The name is coloured with an NGUI colour tag, with the property line below it. A
				// region whose outburstLv is 0 gets zero values from GetAddProp.
				prop.text = "[DAD48E]" + fData.baseData.name + "[-]" + "\n" + GetAddProp(index, fData.baseData, fData.outburstLv == 0);

				// The info widget loads asynchronously and may not exist yet, so it is refreshed
				// only when present.
				if (feel.Find("ItemInfo"))
				{
					FeelInfoItem feelInfoItem = find<FeelInfoItem>(feel, "ItemInfo");
					int evoLv = MicrocosmModel.inst.GetCurrentFeelEvoLv(fData);
					feelInfoItem.Refresh(fData.stage, fData.outburstLv, evoLv);
				}
				
			}
		}
	}

    void LoadFighting(object[] args) {
		// Fighting power is redrawn only once a nebula prefab exists and the event carried
		// arguments.
		if (CurrentHeroNebulaTrans && args.Length > 0)
		{
			LoadHeroInfo();
		}
    }

    private void InitHerosAndMicrocosm(string sid) {
        // 将 bagdata 里面的sid 按照星阵 顺序排列
        List<RoleData> herosSid = BagModel.inst.RoleDataList;

        // Sorts by Sid as strings, so "10" comes before "2". The model's HeroArray is then rebuilt
        // in that order.
        herosSid = herosSid.OrderBy(s => s.baseData.Sid).ToList();

        MicrocosmModel.inst.HeroArray = new List<MicrocosmModel.MicrocosmHero>();
        for (int i = 0; i < herosSid.Count; i++) {
            RoleData hero = herosSid[i];
            MicrocosmModel.MicrocosmHero mh = new MicrocosmModel.MicrocosmHero();
            mh.id = hero.baseData.Sid;
            mh.hero = hero;
            MicrocosmModel.inst.HeroArray.Add(mh);
        }
        LoadHeroNebula(sid);
    }
	
	//开始加载星阵业面的角色数据
    private void LoadHeroNebula(string sid)
	{
		// A fresh combiner is used per load. Its completion finishes one handle taken on
		// mCombiner, so each call to LoadHeroNebula adds one handle there.
		AsyncCombiner combiner = new AsyncCombiner();
		combiner.AddCompletionCall(mCombiner.CreateAsyncHandle().Finish);
		
		// mSid is updated before the load starts, so handlers read the new hero even while its
		// prefab is still loading.
		mSid = sid;
		//显示星阵面板
		RoleData role = BagModel.inst.GetRoleDataBySid(sid);
        // The previous hero's nebula is destroyed before its replacement is requested.
        if (CurrentHeroNebulaTrans) {
            GameObject.Destroy(CurrentHeroNebulaTrans.gameObject);
        }

        if (null == nebulasContainer) return;

        Loader.getOtherRes("Microcosm/Nebulas/" + sid, nebulasContainer,
        g =>
        {

            if (null == this) return;
            // When this hero has no nebula prefab, the name area still switches to its "false"
            // child, with an empty label, and an error is logged.
            if (null == g) {
                transform.Find("Content/name/false").gameObject.SetActive(true);
                transform.Find("Content/name/true").gameObject.SetActive(false);
                transform.Find("Content/name/false/Label").GetComponent<FUILabel>().text = "";
                Log.error("角色: " + sid + " 星云预置模板未配置!");
                return;
            }
			
			// Adds the container's depth to the prefab panel's depth so the prefab draws above the
			// container. For example, 5 plus 20 gives 25.
			g.transform.GetComponent<UIPanel>().depth += nebulasContainer.GetComponent<UIPanel>().depth;

            CurrentHeroNebulaTrans = g.transform;
            RoleMicrocosmData roleMic = MicrocosmModel.inst.RoleMicDic[sid];
            // Name display uses the "false" child labelled with the microcosm name; the "true"
            // child is always turned off here.
            transform.Find("Content/name/false").gameObject.SetActive(true);
            transform.Find("Content/name/true").gameObject.SetActive(false);
            transform.Find("Content/name/false/Label").GetComponent<FUILabel>().text = roleMic.Name;
            
			Transform feelRegions = CurrentHeroNebulaTrans.Find("feelRegions");
			Transform feel;
            // Feel children are matched to FeelRegionDatas by position. Children beyond the data
            // count are hidden in the else branch.
            for (int i = 0; i < feelRegions.childCount; i++) {
                feel = feelRegions.GetChild(i);
                if (i < roleMic.FeelRegionDatas.Count) {
					// One handle per bound region; it is finished when that region's FeelInfoItem
					// widget finishes loading.
					AsyncCombiner.AsyncHandle feelHandel = combiner.CreateAsyncHandle();
					
                    FeelRegionData fData = roleMic.FeelRegionDatas[i];
                    string fid = fData.baseData.id;
                    InitRedPointIcons(feel.GetComponent<FUIButton>(), fid);
                    // Renaming the child to its region id lets RefreshFeelRegionInfo find it
                    // later.
                    feel.name = fid;

                    //Feel面板图片显示
					ChangeFeelShowIcon(fData, feel);

                    //检查角色下的大感悟及小感悟是否激活完整
                    bool isActiveFeel = MicrocosmModel.inst.CheckActiveFeelRegionData(sid);
					
                    // When the model reports that the hero's feel regions qualify for activation,
                    // this region is activated during binding.
                    if (isActiveFeel)
                    {
						MicrocosmModel.inst.ActiveFeelRegion(sid, fid);
                    }
					
                    FUIButton fLabel = feel.GetComponent<FUIButton>();
                    // The click handler reads fData.Enable when the click happens, not when it is
                    // bound. An enabled region opens its view; a locked one names the first unlit
                    // nebula among its conditions.
                    fLabel.OnClickCallback = (go) => {
                        if (fData.Enable) {
                            FeelRegionShow(sid, fData);
							
                        } else {
							string name = string.Empty;
							for (int j = 0; j < fData.baseData.conditions.Length; j++)
							{
								NebulaData consumeNeluba = MicrocosmModel.inst.GetNebulaDataById(fData.baseData.conditions[j], sid);
								if (!consumeNeluba.Illume)
								{
									name = consumeNeluba.Name;
									break;
								}
							}
							
							// The tip text is filled in with the hero's xzName and that nebula's
							// name; the name stays empty when every condition nebula is lit.
							GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MicroUniverse1", role.baseData.xzName, name), Vector3.zero);
                        }
                    };

                    if (fLabel) {
                        // The progress child is hidden in both states.
                        feel.Find("progress").gameObject.SetActive(false);
                        if (fData.Enable) {

                            fLabel.SetBttonDisableState(UIButtonColor.State.Normal);
                            fLabel.GetComponent<FUITexture>().color = new Color(1f, 1f, 1f, 1f);
                            if (feel.Find("prop")) {
                                feel.Find("prop").gameObject.SetActive(true);
                                UISprite sp = find<UISprite>(feel.Find("prop"), "line");
                                sp.spriteName = "xuxian1";
                                // Draws the dotted connector between the prop label and the
                                // region.
                                Utils.showline(feel.Find("prop"), feel, sp);
                            }
							
                            // The info widget is created only once per region; its callback names
                            // it "ItemInfo" so later checks and refreshes can find it.
                            if (!feel.Find("ItemInfo"))
                            {
                                RootView.GetWidgets<FeelInfoItem>("Microcosm/FeelRegion/FeelInfoItem", feelInfo =>
								{
									feelInfo.transform.name = "ItemInfo";
									int evoLv = MicrocosmModel.inst.GetCurrentFeelEvoLv(fData);
									// Enabled regions show their current evolution level at 0.9
									// scale.
									feelInfo.Load(fData.stage, fData.outburstLv, evoLv, 0.9f);
									feelHandel.Finish();
								}, feel);
                            }

                        } else {
                            if (!feel.Find("ItemInfo"))
                            {
                                RootView.GetWidgets<FeelInfoItem>("Microcosm/FeelRegion/FeelInfoItem", feelInfo =>
								{
									feelInfo.transform.name = "ItemInfo";
									// Locked regions load the same widget with evolution level 0.
									feelInfo.Load(fData.stage, fData.outburstLv, 0, 0.9f);
									feelHandel.Finish();
								}, feel);
                            }
                            fLabel.SetBttonDisableState(UIButtonColor.State.Disabled);
                            fLabel.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;

                            if (feel.Find("prop")) {
                                UISprite sp = find<UISprite>(feel.Find("prop"), "line");
                                sp.spriteName = "xuxian1";
                                Utils.showline(feel.Find("prop"), feel, sp);
                                // For a locked region the connector is still laid out, and then
                                // the prop label is hidden.
                                feel.Find("prop").gameObject.SetActive(false);
                            }

                        }
                    }

                    if (feel.Find("prop")) {
                        UILabel prop = feel.Find("prop").GetComponent<UILabel>();
                        // Prop text style is set here for both states; the text is the same format
                        // as in RefreshFeelRegionInfo.
                        prop.fontSize = 22;
                        prop.spacingY = 6;
						prop.effectStyle = UILabel.Effect.Outline;
                        prop.text = "[DAD48E]" + fData.baseData.name + "[-]" + "\n" + GetAddProp(MicrocosmModel.inst.GetCurrentOutburstIndex(fData), fData.baseData, fData.outburstLv == 0);
                    }

                    if (fData.Enable) {
                        // The region's own line is white when the region is enabled and grey when
                        // it is locked.
                        if (feel.Find("line")) feel.Find("line").GetComponent<UISprite>().color = Color.white;
                    } else {
                        if (feel.Find("line")) feel.Find("line").GetComponent<UISprite>().color = Color.grey;
                    }
                    // LoadFeeleRegionEffect has an empty body, so this call has no effect.
                    LoadFeeleRegionEffect(fData, feel);
                } else {
                    feel.gameObject.SetActive(false);
                }
            }

            Transform nebulas = CurrentHeroNebulaTrans.Find("nebulas");
            for (int i = 0; i < nebulas.childCount; i++) {
                Transform b = nebulas.GetChild(i);
                // Nebula children are matched to NebulaDatas by position and renamed to their ids,
                // and extra children are hidden.
                if (i < roleMic.NebulaDatas.Count) {
                    NebulaData nData = roleMic.NebulaDatas[i];
                    b.name = nData.Id;
                    FUIButton fb = b.GetComponent<FUIButton>();
					// The disabled colour is white, so locked nebulas are told apart by their
					// sprite, not by tint.
					fb.disabledColor = Color.white;
                    NebulaData nextData = MicrocosmModel.inst.GetNextNebulaData(sid);
                    // If the model's next nebula is this one and is still inactive, it is
                    // activated during binding.
                    if (nextData.Id.Equals(nData.Id) && !nextData.Active) {
                        MicrocosmModel.inst.ActiovNebula(sid, nData.Id);
                    }
                    // Inactive nebulas are disabled and only show a tip; active ones open their
                    // star life through NebluaClick.
                    if (!nData.Active) {
                        fb.SetBttonDisableState(UIButtonColor.State.Disabled);
                        fb.OnClickCallback = (go) => {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_398"));
                        };
                    } else {
                        fb.OnClickCallback = (go) => {
                            NebluaClick(sid, nData);
                        };
                    }
					
                    // Three sprite states: lit gives mic_active, active but unlit gives actived,
                    // and anything else gives no_active.
                    if (nData.Illume) {
                        b.GetComponent<UISprite>().spriteName = "mic_active";
                        b.GetComponent<FUIButton>().normalSprite = "mic_active";
                    } else if (!nData.Illume && nData.Active) {
                        b.GetComponent<UISprite>().spriteName = "actived";
                        b.GetComponent<FUIButton>().normalSprite = "actived";
                    } else {
                        b.GetComponent<UISprite>().spriteName = "no_active";
                        b.GetComponent<FUIButton>().normalSprite = "no_active";
                    }
                    // Adds the pulse effect only to nebulas that are active but not yet lit.
                    LoadActivedEffect(nData, b);
                    // The last nebula has nothing to connect to, so its line is hidden; the other
                    // lines are white once lit and grey before that.
                    if (i == roleMic.NebulaDatas.Count - 1) {
                        if (b.Find("line")) b.Find("line").gameObject.SetActive(false);
                    } else {
                        if (nData.Illume) {
                            if (b.Find("line")) b.Find("line").GetComponent<UISprite>().color = Color.white;
                        } else {
                            if (b.Find("line")) b.Find("line").GetComponent<UISprite>().color = Color.grey;
                        }
                    }
                } else {
                    b.gameObject.SetActive(false);
                }
            }
			
            // Fills the fighting power, name and added properties once the prefab is bound.
            LoadHeroInfo();
            UIPlayTween playTween = CurrentHeroNebulaTrans.Find("Left/addProp/propOpen").GetComponent<UIPlayTween>();

            this.mUIPlayTween = playTween;
            // When the property panel's open tween finishes, OnFinished updates the mask and
            // arrows.
            EventDelegate.Add(playTween.onFinished, OnFinished);

        });
		
		
		// Runs right after the load request, while the loader callback adds the per-region
		// handles.
		combiner.RefreshAsyncHandles();
    }
	
	private void ChangeFeelShowIcon(FeelRegionData fData, Transform feel)
	{
		// Swaps the region's UISprite for a texture loaded from the region's config index, at 88
		// by 88 and depth 30; the box collider follows the texture size.
		Destroy(feel.GetComponent<UISprite>());
		FUITexture sprite = feel.gameObject.AddComponent<FUITexture>();
		sprite.autoResizeBoxCollider = true;
		sprite.load("FeelRegionIcon/" + fData.baseData.index);
		sprite.depth = 30;
		sprite.width = 88;
		sprite.height = 88;
	}

    void OnFinished() {
        // Waits 0.1 s, then reads whether the property content ended up visible. If it is open,
        // the dismiss mask is shown and the arrows are turned; if it is closed, the arrows are
        // reset.
        SetTimeout.add(0.1f, () => {
            Transform arrows = CurrentHeroNebulaTrans.Find("Left/addProp/propOpen/arrows");
            GameObject content = CurrentHeroNebulaTrans.Find("Left/addProp/content").gameObject;
            if (content.activeSelf) {
                mNebulaMask.gameObject.SetActive(true);
                arrows.localRotation = new Quaternion(-180f, 0, 0, 0);
            } else {
                arrows.localRotation = Quaternion.identity;
            }
        });
    }

    private void OnNebulaMaskClick(GameObject go) {
        // Clicking outside hides the mask and plays the property tween again; OnFinished then
        // updates the arrows for the new state.
        mNebulaMask.gameObject.SetActive(false);
        if (mUIPlayTween != null) {
            mUIPlayTween.Play(true);
        }
    }

    //有关此创建角色属性的接口控制
    private void LoadHeroInfo()
	{
        // Reads everything from the hero with sid mSid and writes into the current prefab's Left
        // panel.
        FUILabel fight = CurrentHeroNebulaTrans.Find("Left/fight/val").GetComponent<FUILabel>();
		RoleData role = BagModel.inst.GetRoleDataBySid(mSid);
        fight.text = role.Fighting.ToString();
        FUILabel roleName = CurrentHeroNebulaTrans.Find("Left/heroName").GetComponent<FUILabel>();
        // The name label resizes freely so long names are not clipped, and GameUtils styles it by
        // the hero's stage.
        roleName.overflowMethod = UILabel.Overflow.ResizeFreely;
		
        roleName.text = role.GetName(true, true);
        GameUtils.SetFUILabelPropByStage1(role.Stage, roleName, true);
        LoadAppProp();
    }

    /// <summary>
    /// Called with args[0] as the hero sid and args[1] as the nebula id, mostly through a
    /// StarLifeView Close event. The click flag is cleared and the info is shown again before the
    /// sid check, so both happen even when the sid is empty.
    /// </summary>
    public void FlushHeroNebula(params object[] args) {
		MicrocosmModel.inst.IsClick = false;
		
		EnableInfo(true);
        string sid = (string)args[0];
        if (string.IsNullOrEmpty(sid)) {
            return;
        }
        LoadAppProp();
        string nId = args[1].ToString();
        RoleMicrocosmData roleMic = MicrocosmModel.inst.RoleMicDic[sid];

        RoleData role = BagModel.inst.GetRoleDataBySid(sid);

        //更新星云数据
        for (int i = 0; i < roleMic.NebulaDatas.Count; i++) {
            NebulaData nData = roleMic.NebulaDatas[i];
            if (!nData.Illume) {
                for (int j = 0; j < nData.StarLifeDatas.Count; j++) {
                    StarLifeData sData = nData.StarLifeDatas[j];
                    if (sData.Illume) {
                        if (j == nData.StarLifeDatas.Count - 1) {
                            MicrocosmModel.inst.IllumeNebula(sid, nData.Id);
                        }
                    }
                }
            }
        }

        Transform nebulas = CurrentHeroNebulaTrans.Find("nebulas");
        for (int i = 0; i < nebulas.childCount; i++) {
            Transform b = nebulas.GetChild(i);
            if (i < roleMic.NebulaDatas.Count) {
                NebulaData nData = roleMic.NebulaDatas[i];
                // The next nebula is looked up anew for each child, so one activated on an earlier
                // pass is seen on later passes.
                NebulaData nextData = MicrocosmModel.inst.GetNextNebulaData(sid);
                if (nextData.Id.Equals(nData.Id) && !nextData.Active) {
                    MicrocosmModel.inst.ActiovNebula(sid, nData.Id);
                }

                // The transform effect plays on the closed nebula and on the next one. The sprite
                // check runs before this pass sets the sprite, so a nebula that was already lit
                // before this refresh gets no effect.
                if (nId.Equals(nData.Id) || nextData.Id.Equals(nData.Id)) {
                    if (!b.GetComponent<UISprite>().spriteName.Equals("mic_active")) {
                        LoadNebulaIllumeAndActiveEffect(b);
                    }

                }

                LoadActivedEffect(nData, b);

                // The dian effect plays at most once per model flag: it is shown on the matching
                // nebula and the flag is cleared, and the effect destroys itself after 2 s.
                if (MicrocosmModel.inst.IsShowDianEffect && MicrocosmModel.inst.ActiveNebulaId.Equals(nData.Id)) {
                    MicrocosmModel.inst.IsShowDianEffect = false;
                    Loader.getUIEffect("Xiaoyuzhou/Dian", dianeffect =>
                    {
                        if (null == this) return;
                        dianeffect.gameObject.name = "dianEffect";
                        DelayRun(2f, () => {
                            DestroyImmediate(dianeffect.gameObject);
                        });

                    }).transform.SetParent(b, false);
                }

                if (nData.Illume) {
                    b.GetComponent<UISprite>().spriteName = "mic_active";
                    b.GetComponent<FUIButton>().normalSprite = "mic_active";
                } else if (!nData.Illume && nData.Active) {
                    b.GetComponent<UISprite>().spriteName = "actived";
                    b.GetComponent<FUIButton>().normalSprite = "actived";
                } else {
                    b.GetComponent<UISprite>().spriteName = "no_active";
                    b.GetComponent<FUIButton>().normalSprite = "no_active";
                }

                FUIButton fb = b.GetComponent<FUIButton>();
                // Buttons are only ever enabled here, so a nebula that became active gets its
                // click callback; locked ones keep what LoadHeroNebula set.
                if (nData.Active) {
                    fb.SetBttonDisableState(UIButtonColor.State.Normal);
                    fb.OnClickCallback = (go) => {
                        NebluaClick(sid, nData);
                    };
                }
				
                if (i == roleMic.NebulaDatas.Count - 1) {
                    if (b.Find("line")) b.Find("line").gameObject.SetActive(false);
                } else {
                    if (nData.Illume) {
                        if (b.Find("line")) b.Find("line").GetComponent<UISprite>().color = Color.white;
                    } else {
                        if (b.Find("line")) b.Find("line").GetComponent<UISprite>().color = Color.grey;
                    }
                }
            }
        }

        Transform feelRegions = CurrentHeroNebulaTrans.Find("feelRegions");
        for (int i = 0; i < feelRegions.childCount; i++) {
            Transform feelRegion = feelRegions.GetChild(i);
            if (i < roleMic.FeelRegionDatas.Count) {
                FeelRegionData fData = roleMic.FeelRegionDatas[i];
                // Only regions that are still locked are checked. Activation plays a sound,
                // dispatches MicrocosmFeelRegionActive with sid and region id, and runs the open
                // effects.
                if (!fData.Enable) {
                    bool isActiveFeel = MicrocosmModel.inst.CheckActiveFeelRegionData(sid);
                    if (isActiveFeel) {
						mFid = fData.baseData.id;
                        MicrocosmModel.inst.ActiveFeelRegion(sid, fData.baseData.id);
						
                        /*******播放音效*********/
                        Audio.PlaySound("EffectUI/common_open_sense_one");
						//播放提示信息
						GlobalEvent.dispatch(eEventName.MicrocosmFeelRegionActive, sid, fData.baseData.id);
						
						// After the transform effect loads, the button is re-enabled and every
						// colour state is set to white, undoing the disabled tint from binding.
						FeelRegionPenEffect(feelRegion, feel => {
							feel.GetComponent<FUIButton>().enabled = true;
							feel.GetComponent<FUIButton>().defaultColor = Color.white;
							feel.GetComponent<FUIButton>().pressed = Color.white;
							feel.GetComponent<FUIButton>().hover = Color.white;
							feel.GetComponent<FUITexture>().color = Color.white;
						});
						
                        if (!feelRegion.Find("ItemInfo"))
                        {
                            RootView.GetWidgets<FeelInfoItem>("Microcosm/FeelRegion/FeelInfoItem", feelInfo =>
							{
								feelInfo.transform.name = "ItemInfo";
								int evoLv = MicrocosmModel.inst.GetCurrentFeelEvoLv(fData);
								feelInfo.Load(fData.stage, fData.outburstLv, evoLv, 0.9f);
							}, feelRegion);
                        }

                        if (feelRegion.Find("line")) feelRegion.Find("line").gameObject.SetActive(true);
                        if (feelRegion.Find("prop")) feelRegion.Find("prop").gameObject.SetActive(true);
                    } else {

                        if (feelRegion.Find("prop")) feelRegion.Find("prop").gameObject.SetActive(false);
                    }
                }
				LoadFeeleRegionEffect(fData, feelRegion);
                // The click handler is bound again so it captures the role fetched in this
                // refresh; it reads fData.Enable when clicked.
                feelRegion.GetComponent<FUIButton>().OnClickCallback = (go) =>
				{
                    if (!fData.Enable) {
						string name = string.Empty;
						for (int j = 0; j < fData.baseData.conditions.Length; j++)
						{
							NebulaData consumeNeluba = MicrocosmModel.inst.GetNebulaDataById(fData.baseData.conditions[j], sid);
							if (!consumeNeluba.Illume)
							{
								name = consumeNeluba.Name;
								break;
							}
						}
						
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MicroUniverse1", role.baseData.xzName, name), Vector3.zero);
                    } else {
                        FeelRegionShow(sid, fData);
                    }
                };
            }
        }
    }

    /// <summary>
    /// Writes two sections into the add-prop label. The first section lists flat values from
    /// GetMicrocosmAddProp(mSid, false); the second lists percentages from the call with true.
    /// </summary>
    private void LoadAppProp() {
        FUILabel appProp = CurrentHeroNebulaTrans.Find("Left/addProp/content/AddProp/prop").GetComponent<FUILabel>();

        Dictionary<string, double> attrDict = MicrocosmModel.inst.GetMicrocosmAddProp(mSid, false);
        StringBuilder addtag = new StringBuilder();

        int i = 0;
        foreach (KeyValuePair<string, double> ss in attrDict) {
            // In the first section, keys hidden by GameUtils.IsShowProp are shown only for
            // BePHurtAttackAdd and PHurtAdd, with their raw value and a percent sign; other hidden
            // keys are skipped.
            if (!GameUtils.IsShowProp(ss.Key)) {
                if (ss.Key.Equals("BePHurtAttackAdd")) {
                    // The counter puts a newline before every entry except the first in each
                    // section.
                    if (i > 0) addtag.Append("\n");
                    addtag.Append(Lang.get("BeHurtAttackAdd")).Append("[38C03E] + ").Append((float)ss.Value + "%").Append("[-]");
                    i++;
                } else if (ss.Key.Equals("PHurtAdd")) {
                    if (i > 0) addtag.Append("\n");
                    addtag.Append(Lang.get("HurtAdd")).Append("[38C03E] + ").Append((float)ss.Value + "%").Append("[-]");
                    i++;
                }
            } else {
                if (i > 0) addtag.Append("\n");
                addtag.Append(Lang.get(ss.Key)).Append("[38C03E] + ").Append((float)ss.Value).Append("[-]");
                i++;
            }
        }

        attrDict = MicrocosmModel.inst.GetMicrocosmAddProp(mSid, true);
        // A newline always separates the sections, even when the first section wrote nothing.
        addtag.Append("\n");
        i = 0;
        foreach (KeyValuePair<string, double> ss in attrDict) {
            if (GameUtils.IsShowProp(ss.Key)) {
                if (i > 0) {
                    addtag.Append("\n");
                }
                // Second-section values are fractions scaled to percent; for example 0.05 is shown
                // as "+ 5%".
                addtag.Append(Lang.get(ss.Key)).Append("[38C03E] + ").Append(ss.Value * 100 + "%").Append("[-]");
                i++;
            }

        }

        appProp.text = addtag.ToString();
    }

	/// <summary>
	/// Clears any "effect" or "dianEffect" child first, so repeated refreshes never stack effects,
	/// then adds the pulse only for an active, unlit nebula.
	/// </summary>
	private void LoadActivedEffect(NebulaData nData, Transform obj) 
	{
        Transform n = obj.Find("effect");
        Transform n1 = obj.Find("dianEffect");
        if (null != n) {
            DestroyImmediate(n.gameObject);
        }
        if (n1 != null) DestroyImmediate(n1.gameObject);
        if (!nData.Illume && nData.Active) {
            GameObject dianeffect = Loader.getUIEffect("MicrocosmGanJuePoint2/MicrocosmGanJuePoint2").gameObject;
            dianeffect.transform.SetParent(obj, false);
            // The name "effect" lets the next call find and remove it, and it makes
            // LoadNebulaIllumeAndActiveEffect skip this nebula.
            dianeffect.name = "effect";
        }
    }
	
	private void LoadFeeleRegionEffect(FeelRegionData fData, Transform feelRegion, bool playActiveEffect = false)
	{
		
	}

    private void LoadNebulaIllumeAndActiveEffect(Transform n) {
        // The presence check happens before the 0.1 s delay; the transform effect is renamed and
        // destroyed 2 s after it loads.
        if (!n.Find("effect")) {
			DelayRun(0.1f, () =>
			{
				Loader.getUIEffect("xiaoyuzhouxingyunbianshen/xiaoyuzhouxingyunbianshen", effect =>
				{
					if (null == this) return;
					if (null == effect) return;
					effect.gameObject.name = "xingyunbianshen";
					DelayRun(2f, () => DestroyImmediate(effect.gameObject));
				}).transform.SetParent(n, false);
			});
        }
    }
	
	private void FeelRegionPenEffect(Transform c, CallBack<Transform> call)
	{
		// Plays the opening effect 70 units above the region and removes it after 2 s.
		Loader.getUIEffect("Saodangwancheng/MicrocosmGanJueOpen", effect =>
		{
			if (null == this || null == effect) return;
			effect.gameObject.name = "open";
			
			effect.transform.localPosition += new Vector3(0, 70, 0);
		
			SetTimeout.add(2f, () => {
				if (effect && this) {
					Destroy(effect.gameObject);
				}
			});
		}).transform.SetParent(c, false);
		
		// The callback runs once the second effect loads, and that effect is removed after 1 s.
		Loader.getUIEffect("xiaoyuzhouxingyunbianshen/xiaoyuzhouxingyunbianshen", loaded =>
		{
			if (null == this) return;
			GameObject effect = loaded.gameObject;
			effect.name = "bianshen";
			
			if (call != null) call(c);
			
			SetTimeout.add(1f, () => {
				if (effect && this) {
					Destroy(effect);
				}
			});
			
		}).transform.SetParent(c, false);
		
	}

	private void LoadFeelItemPrefab()
	{
		// Caches the FeelItem prefab's transform for FeelRegionShow; the load starts from Init.
		Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) => 
		{
			if (null == this) return;
			fFeelItemTrans = go.transform;
		});
	}
	
    /// <summary>
    /// Opens a FeelRegionView under feelRegionContainer. The flag is forwarded as the view's
    /// isOpenUpStarView argument, and the history path sets it for types 1 and 3.
    /// </summary>
    private void FeelRegionShow(string sid ,FeelRegionData fData, bool isOpenUpStarView = false) {
		RootView.GetWidgets<FeelRegionView>("Microcosm/FeelRegion/FeelRegionView", view => {
			view.LoadFeelRegion(sid ,fData, fFeelItemTrans, isOpenUpStarView);
		}, feelRegionContainer, false);
		
    }

    private void NebluaClick(string sid, NebulaData nData) {
		// Ignores clicks while the model's IsClick flag is set; FlushHeroNebula and OnDestroy
		// clear it.
		if (MicrocosmModel.inst.IsClick) return;
        OpenHeroStarLife(sid, nData);
    }

    private void OpenHeroStarLife(string sid, NebulaData nData) {
		// Any earlier mask is removed so only one StarLifeMask clone exists under starLifes.
		if (starLifes.Find("StarLifeMask"))
		{
			DestroyImmediate(starLifes.Find("StarLifeMask").gameObject);
		}
		
		GameObject starLifeMask = NGUITools.AddChild(starLifes.gameObject, StarLifeMask.gameObject);
		starLifeMask.name = "StarLifeMask";
		
        Loader.getOtherRes("Microcosm/StarLifes/" + nData.StarLifeTemp,
        (g, info) =>
        {
            if (null == this) return;
            if (g)
			{
				// The star-life view is created only after the zoom-out animation finishes, and
				// the mask clone is destroyed once that view exists.
				OpenNubulaAnim(() =>
				{
					StarLifeView starLifeView = RootView.GetWidgets<StarLifeView>(g.transform, starLifes);
					starLifeView.ParentView = this;
					starLifeView.ShowStartLife(sid, nData, true);
					starLifeView.AddEvent(eCommonEvent.Close, FlushHeroNebula);
					
					DestroyImmediate(starLifeMask);
				});
            }
            else
            {
                Log.error("角色 " + sid + " 星命 " + nData.Id + " 预置模板未配置!");
            }
        });
		
    }
	
	private void OpenNubulaAnim(CallBack call)
	{
		// Hides the Left panel, then scales the nebula to 3x over 0.4 s while its alpha fades to 0
		// over 0.3 s after a 0.1 s delay.
		CurrentHeroNebulaTrans.Find("Left").gameObject.SetActive(false);
		CurrentHeroNebulaTrans.gameObject.SetActive(false);
		CurrentHeroNebulaTrans.gameObject.SetActive(true);
		
		TweenScale.Begin(CurrentHeroNebulaTrans.gameObject, 0.4f, new Vector3(3f, 3f, 3f));
		TweenAlpha TweenA = TweenAlpha.Begin(CurrentHeroNebulaTrans.gameObject, 0.3f, 0f);
		
		TweenA.delay = 0.1f;
		
		// When the fade ends, the info is hidden and the callback runs. Alpha, scale and the Left
		// panel are then restored, and both tween components are removed so later Begin calls
		// start clean.
		EventDelegate.Add(TweenA.onFinished, () => {
		    EnableInfo(false);
			if (call != null)
				call();
			CurrentHeroNebulaTrans.GetComponent<UIPanel>().alpha = 1f;
			CurrentHeroNebulaTrans.localScale = Vector3.one;
			Destroy(CurrentHeroNebulaTrans.GetComponent<TweenScale>());
			CurrentHeroNebulaTrans.Find("Left").gameObject.SetActive(true);
			Destroy(CurrentHeroNebulaTrans.GetComponent<TweenAlpha>());
			
		});
	}
	
	/// <summary>
	/// Shows or hides the back button, name, nebula list and stardust together, then hands
	/// HeroRoleView a handle from a fresh combiner for its button states.
	/// </summary>
	private void EnableInfo(bool b)
	{
		mHeroRoleView.Back.gameObject.SetActive(b);
        nameTran.gameObject.SetActive(b);
        nebulaTran.gameObject.SetActive(b);
        stardustTran.gameObject.SetActive(b);
		
		mHeroRoleView.SetBtnsState(new AsyncCombiner().CreateAsyncHandle());
	}


	/// <summary>
	/// 历史处理
	/// </summary>
	/// <param name="historyData"></param>
	private void DoHistory(object[] historyData)
	{
		// Uses only history arrays with at least six entries whose sixth entry is itself an array
		// of [type, sid, FeelRegionData].
		if (historyData != null && historyData.Length >= 6 && historyData[5] != null)
		{
			historyData = (object[])historyData[5];
			int _type = historyData[0].ToString().ToInt();
			
			// Types 0 and 2 reopen the feel region normally, types 1 and 3 reopen it with
			// isOpenUpStarView set, and any other type does nothing.
			if (_type == 0 || _type == 2)
			{
				FeelRegionShow(historyData[1].ToString(), (FeelRegionData)historyData[2]);
			}
			else if (_type == 1 || _type == 3)
			{
				FeelRegionShow(historyData[1].ToString(), (FeelRegionData)historyData[2], true);
			}
		}
	}
	
	/// <summary>
	/// Gives each nebula child that has a UIPanel a fixed starting render queue, 1000 by default;
	/// children without a panel are skipped.
	/// </summary>
	public void ChangeRenderQueue(int rq = 1000)
	{
		for (int i = 0; i < nebulasContainer.childCount; i++)
		{
			UIPanel panel = nebulasContainer.GetChild(i).GetComponent<UIPanel>();
			if (panel == null)
			{
				
			}
			else
			{
				panel.renderQueue = UIPanel.RenderQueue.StartAt;
				panel.startingRenderQueue = rq;
			}
		}
	}
	
	
	/// <summary>
	/// Toggles the hero view's back button together with this view's own active state.
	/// </summary>
	public void SetRoot(bool b)
	{
		HeroRoleView heroRole = Facade.getModule<HeroRoleController>().GetView<HeroRoleView>();
		if (heroRole != null)
			heroRole.SetBackActive(b);
		gameObject.SetActive(b);
	}
	
	
	/// <summary>
	/// Builds the flat and percent property lines for one feel region. The consume config is picked
	/// by indexing cfg.consume with the hero's AddQualifications, and the row is picked by the
	/// outburst index current.
	/// </summary>
	private string GetAddProp(int current, FeelRegionConfig cfg, bool init)
	{
		string startProp = string.Empty;
		string percentProp = string.Empty;
		
		RoleData role = BagModel.inst.GetRoleDataBySid(mSid);
		
		FeelRegionConsumeConfig proto = GameConfig.get<FeelRegionConsumeConfig>(cfg.consume[role.AddQualifications]);
		
		// When init is true, which callers pass when outburstLv is 0, the row goes in as the next
		// argument, so only "+0" values are shown.
		if (init)
		{
			if (proto.fixProp != null && proto.fixProp.Length > 0) 	startProp = GetAddProp(null, proto.fixProp[current]);
			if (proto.percentProp != null && proto.percentProp.Length > 0) percentProp = GetAddProp(null, proto.percentProp[current]);
		}
		else
		{
			if (proto.fixProp != null && proto.fixProp.Length > 0) 	startProp = GetAddProp(proto.fixProp[current], null);
			if (proto.percentProp != null && proto.percentProp.Length > 0) percentProp = GetAddProp(proto.percentProp[current], null);
		}
		
		
		if (!string.IsNullOrEmpty(percentProp))
		{
			// The percent line goes under the flat line. If only a percent line exists, the result
			// starts with a newline.
			startProp += "\n" + percentProp;
		}
		
		return startProp;
	}
	
	
	/// <summary>
	/// Formats one row of either current or next; next is used only when current is null or empty.
	/// A row holds [key, value] or [key, value, unit].
	/// </summary>
	private string GetAddProp(string[][] current, string[][] next)
	{
		string addProp = string.Empty;
		
		if (current != null && current.Length > 0)
		{
			for (int i = 0; i < current.Length; i++)
			{
				// The loop stops after the first row, so the newline below is never reached and
				// only row 0 is shown.
				if (i > 0)
				{
					break;
				}
				
				if (i > 0) addProp += "\n";
				if (current[i].Length >= 3)
				{
					string key = current[i][2];
					// A percent row divides its value by 100. For example, ["PHurtAdd","1500","%"]
					// becomes the HurtAdd label followed by "+15%". A key that IsShowProp shows
					// gets no label, and a row of three or more entries whose unit is not "%" adds
					// nothing.
					if (key.Equals("%"))
					{
						string type = string.Empty;
						if (!GameUtils.IsShowProp(current[i][0]))
						{
							if  (current[i][0].Equals("BePHurtAttackAdd") || current[i][0].Equals("BeMHurtAttackAdd"))
							{
								addProp += Lang.get("BeHurtAttackAdd");
							}
							else if (current[i][0].Equals("PHurtAdd") || current[i][0].Equals("MHurtAdd"))
							{
								addProp += Lang.get("HurtAdd");
							}
						}
						addProp += type + "+" + current[i][1].StrToFloat()/100f + "%";
					}
				}
				else
				{
					// A two-entry row is a flat value; for example ["Atk","50"] becomes the
					// localized Atk text followed by "+50".
					addProp += Lang.get(current[i][0]) + "+" + current[i][1];
				}
			}
		}
		else
		{
			if (next != null && next.Length > 0)
			{
				for (int i = 0; i < next.Length; i++)
				{
					if (i > 0)
					{
						break;
					}
					
					if (i > 0) addProp += "\n";
					if (next[i].Length >= 3)
					{
						string key = next[i][2];
						if (key.Equals("%"))
						{
							string type = string.Empty;
							if (!GameUtils.IsShowProp(next[i][0]))
							{
								if  (next[i][0].Equals("BePHurtAttackAdd") || next[i][0].Equals("BeMHurtAttackAdd"))
								{
									addProp += Lang.get("BeHurtAttackAdd");
								}
								else if (next[i][0].Equals("PHurtAdd") || next[i][0].Equals("MHurtAdd"))
								{
									addProp += Lang.get("HurtAdd");
								}
							}
							// The next row uses the same labels, but always with a zero value,
							// "+0%" or "+0".
							addProp += type + "+0%";
						}
					}
					else
					{
						addProp += Lang.get(next[i][0]) + "+0";
					}
				}
			}
		}
		
		
		return addProp;
	}
}
