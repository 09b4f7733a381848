/*
 * Drives the lottery preview popup, which has role, item and help tabs. SetData picks a preview
 * config by lottery type, fills the role and item lists from config ids, and opens whichever tab
 * has data. Each scroll view then builds its rows through the Init and UpdateItem callbacks
 * registered in Awake. Clicking a role row opens a detail panel with artwork, description lines
 * and a skill grid. The help tab fills a table once from the type's help text split on '|'.
 */
using UnityEngine;
using System.Collections.Generic;

public class LotteryRolePreview : BaseViewWidgets {
	//主节点
	private Transform mTransform;
	//标签按钮
	private FUIButton mTabRoleBtn;
	private FUIButton mTabPropBtn;
	//面板
	private GameObject mRolePanel;
	private GameObject mPropPanel;
	private FUIScrollView mRoleScroll;
	private FUIScrollView mPropScroll;
	//关闭按钮
	private FUIButton mCloseBtn;

	//获取物预制体
	private GameObject mRoleItem;
	private GameObject mPropItem;

	//武将碎片预制体
	private GameObject mCommonItem;
	//当前选中按钮
	private GameObject mLastSelectObj;
	//许愿池介绍面板
	private GameObject helpPanel;
	//许愿池介绍表格
	private UITable HelpContentTabel;
	//表格item预制体
	private Transform itemTran;
	//许愿池按钮
	private FUIButton helpTableBtn;

	//列表数据
	private List<ItemConfig> mItemList = new List<ItemConfig>();
	private List<RoleConfig> mRoleList = new List<RoleConfig>();
	/// <summary>
	/// 显示技能列表
	/// 武将信息界面中的技能列表Grid
	/// </summary>
	public GameObject m_skillUIGrid;

	/// <summary>
	/// 显示预览武将信息面板
	/// </summary>
	public GameObject m_showHeroInfoPanel;

	/// <summary>
	/// 显示预览武将关闭按钮
	/// </summary>
	public FUIButton m_showHeroInfoClose;

	/// <summary>
	/// 显示武将背景图片
	/// </summary>
	public FUITexture m_showHeroInfoHeroBackTexture;

	/// <summary>
	/// 显示武将半身像图片
	/// </summary>
	public FUITexture m_showHeroInfoMicroTexture;

	/// <summary>
	/// 显示武将名字
	/// </summary>
	public FUILabel m_showHeroInfoHeroName;

	/// <summary>
	/// 显示武将立绘Texture
	/// </summary>
	public FUITexture m_showHeroInfoHeroTexture;

	/// <summary>
	/// 显示武将台词滚轴
	/// </summary>
	public UITextList m_showHeroInfoTextList;

	private FUILabel mAptitudeLab;
	private FUILabel mZizhi;
	private FUILabel mZizhiCount;

	/// <summary>
	/// 显示武将头像背景图片flah
	/// </summary>
	private FUITexture m_showHeroIconBg;
	/// <summary>
	/// 显示武将背景图片flah
	/// </summary>
	private FUITexture m_showHeroBg;

	//预览类型
	private LotteryType mLotteryType = 0;

	protected override void Awake()
	{
		base.Awake ();
		mTransform = transform;
		mTabPropBtn = mTransform.Find("Content/tabBtn/propBtn").GetComponent<FUIButton>();
		mTabRoleBtn = mTransform.Find("Content/tabBtn/roleBtn").GetComponent<FUIButton>();
		mRolePanel = mTransform.Find ("Content/rolePanel").gameObject;
		mPropPanel = mTransform.Find ("Content/propPanel").gameObject;
		mRoleScroll = mTransform.Find ("Content/rolePanel/scroll").GetComponent<FUIScrollView> ();
		mPropScroll = mTransform.Find ("Content/propPanel/scroll").GetComponent<FUIScrollView> ();
		mCloseBtn = mTransform.Find ("Content/closeBtn").GetComponent<FUIButton> ();
		mRoleItem = mTransform.Find ("Content/roleItem").gameObject;
		mPropItem = mTransform.Find ("Content/propItem").gameObject;
		m_showHeroInfoPanel = mTransform.Find("Content/showHeroInfoPanel").gameObject;
		// The detail panel starts hidden and is opened only by clicking a role row.
		m_showHeroInfoPanel.SetActive(false);
		m_skillUIGrid = mTransform.Find("Content/showHeroInfoPanel/skillUIGrid").gameObject;
		m_showHeroInfoClose = mTransform.Find ("Content/showHeroInfoPanel/showHeroInfoClose").GetComponent<FUIButton>();
		m_showHeroInfoHeroBackTexture = mTransform.Find ("Content/showHeroInfoPanel/showHeroInfoHeroBackTexture").GetComponent<FUITexture>();
		m_showHeroBg = mTransform.Find ("Content/showHeroInfoPanel/backGrond").GetComponent<FUITexture>();
		m_showHeroIconBg = mTransform.Find ("Content/showHeroInfoPanel/showHeroInfoHeroBackTexture/Bg").GetComponent<FUITexture>();
		m_showHeroInfoMicroTexture = mTransform.Find ("Content/showHeroInfoPanel/showHeroInfoHeroBackTexture/Texture").GetComponent<FUITexture>();
		m_showHeroInfoHeroTexture = mTransform.Find ("Content/showHeroInfoPanel/showHeroInfoHeroTextureRoot/showHeroInfoHeroTexture").GetComponent<FUITexture>();
		m_showHeroInfoHeroName = mTransform.Find ("Content/showHeroInfoPanel/Info/Name").GetComponent<FUILabel>();
		m_showHeroInfoTextList = mTransform.Find("Content/showHeroInfoPanel/Info/infoArea").GetComponent<UITextList>();
		mAptitudeLab = mTransform.Find ("Content/showHeroInfoPanel/Info/Hint/AptitudeLab").GetComponent<FUILabel> ();
		mZizhi = mTransform.Find("Content/showHeroInfoPanel/Info/zizhi").GetComponent<FUILabel>();
		mZizhiCount = mTransform.Find("Content/showHeroInfoPanel/Info/zizhi/count").GetComponent<FUILabel>();
		helpPanel = mTransform.Find ("Content/helpPanel").gameObject;
		HelpContentTabel = find<UITable> (mTransform, "Content/helpPanel/scroll/Table");
		itemTran = mTransform.Find ("Content/helpItem");
		helpTableBtn = find<FUIButton>(mTransform, "Content/tabBtn/helpBtn");

		// The scroll views raise Init to create a row at an index and UpdateItem to refill an
		// existing row. Both handlers read the index from args[0].
		mRoleScroll.AddEvent (eFUIScrollViewEvent.Init, InitRoleItem);
		mRoleScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, UpdateRoleItem);
		mPropScroll.AddEvent (eFUIScrollViewEvent.Init, InitPropItem);
		mPropScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, UpdatePropItem);
	}

	protected override void Start()
	{
		base.Start ();
		mTabRoleBtn.OnClickCallback = OnRoleTabClick;
		mTabPropBtn.OnClickCallback = OnPropTabClick;
		helpTableBtn.OnClickCallback = OnHelpTabClick;
		mCloseBtn.OnClickCallback = OnCloseClick;
		m_showHeroInfoClose.OnClickCallback = OnShowHeroCloseClick;
	}

	/// <summary>
	/// Maps coin, rmb and special to preview config ids "1", "2" and "3". Any other type, or a
	/// missing entry, returns before either list is filled or a tab is chosen.
	/// </summary>
	public void SetData(LotteryType _type, GameObject commonitem)
	{
		mLotteryType = _type;
		mCommonItem = commonitem;
		LotteryPreShowConfig item = null;
		if (mLotteryType == LotteryType.coin)
			item = GameConfig.get<LotteryPreShowConfig>("1");
		else if (mLotteryType == LotteryType.rmb)
			item = GameConfig.get<LotteryPreShowConfig>("2");
		else if (mLotteryType == LotteryType.special)
			item = GameConfig.get<LotteryPreShowConfig>("3");
		//暂时加入最基本的容错处理.发现没有设置heroId和itemId数据表现会不正常
		if (item == null)
			return ;
		// Both lists are appended to, not cleared, so they keep whatever entries earlier calls
		// added.
		InitHeroItemData(item);
		InitPropItemData(item);

		if (item.heroId == null || item.heroId.Length == 0)
		{
			mTabRoleBtn.gameObject.SetActive(false);
			if (item.itemId == null || item.itemId.Length == 0)
			{
				mTabPropBtn.gameObject.SetActive(false);
			}
			else
			{
				// Seeding the last selection with the other tab keeps RefreshBtn from returning
				// early and makes it paint that tab as unselected while the prop tab is
				// highlighted. With no heroes and no items, both tabs are hidden and no panel
				// opens.
				mLastSelectObj = mTabRoleBtn.gameObject;
				OnPropTabClick(mTabPropBtn.gameObject);
			}
		}
		else
		{
			// The same seeding applies to the role tab. It wins whenever any hero id is
			// configured, even if none of them resolve to a RoleConfig.
			mLastSelectObj = mTabPropBtn.gameObject;
			OnRoleTabClick(mTabRoleBtn.gameObject);
		}
	}

	//-----------------------------------------------------------------------------武将------------------------------------------
	private void InitHeroItemData(LotteryPreShowConfig con)
	{
		// Ids with no RoleConfig are skipped, so mRoleList can be shorter than heroId while
		// keeping its order.
		if (con.heroId == null)
			return ;
		RoleConfig rc ;
		for (int i = 0;i < con.heroId.Length;i ++)
		{
			rc = GameConfig.get<RoleConfig>(con.heroId[i]);
			if (rc != null)
				mRoleList.Add(rc);
		}
	}
	//武将滚动列表加载
	private void InitRoleItem(params object[] args)
	{
		if (args == null)
			return ;
		// An index past the list end creates nothing. The new row is stored in nodeList so the
		// scroll view can hand it back to UpdateRoleItem later.
		int index = (int)args [0];
		if (index >= mRoleList.Count)
			return ;
		GameObject item = NGUITools.AddChild (mRoleScroll.gameObject, mRoleItem);
		item.SetActive (true);
		RefreshRoleItem (item.transform, mRoleList [index]);
		mRoleScroll.nodeList [index] = item.gameObject;
	}
	private void UpdateRoleItem(params object[] args)
	{
		if (args == null)
			return ;
		int index = (int)args [0];
		if (index >= mRoleList.Count)
			return ;
		// args[1] carries the existing row, which is refilled with the config at the new index.
		GameObject item = (GameObject)args[1];
		RefreshRoleItem (item.transform, mRoleList [index]);
	}
	private void RefreshRoleItem(Transform role,RoleConfig rolecon)
	{
		role.Find("rolePanel/role").GetComponent<FUITexture> ().load ("BagRoleCard/Big/" + rolecon.Sid);
		role.Find("rolePanel/pos").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(rolecon);
		role.Find ("rolePanel/type").GetComponent<UISprite> ().spriteName = GameUtils.GetHeroAttackTypeSpriteName (rolecon);
		role.Find ("rolePanel/name").GetComponent<FUILabel> ().text = rolecon.name;
		UIGrid grid = role.Find ("rolePanel/starGrid").GetComponent<UIGrid> ();
		// Stars are shown by index. With originalStar 3 and five star children, children 0 to 2
		// are active and 3 and 4 are hidden. Reposition then packs the visible ones.
		for (int i = 0, cnt = grid.transform.childCount; i < cnt; i++)
		{
			if (rolecon.originalStar > i)
				grid.transform.GetChild (i).gameObject.SetActive (true);
			else
				grid.transform.GetChild (i).gameObject.SetActive (false);
		}
		grid.Reposition ();
		// The click handler is reassigned on every refresh, so a reused row opens the details of
		// the role it currently shows.
		role.GetComponent<FUIButton> ().OnClickCallback = delegate(GameObject go) {
			InitHeroInfo(rolecon);
		};
	}
	//-----------------------------------------------------------------------------武将------------------------------------------

	//-----------------------------------------------------------------------------物品------------------------------------------
	private void InitPropItemData(LotteryPreShowConfig con)
	{
		// Ids with no ItemConfig are dropped before sorting.
		if (con.itemId == null)
			return ;
		ItemConfig ic;
		for (int i = 0;i < con.itemId.Length;i ++)
		{
			ic = GameConfig.get<ItemConfig>(con.itemId[i]);
			if (ic != null)
				mItemList.Add(ic);
		}
		mItemList.Sort (ItemSortByQuality);
	}
	//根据品质对物品进行排序
	private int ItemSortByQuality(ItemConfig x, ItemConfig y)
	{
		// Higher quality sorts first. For equal quality, an item whose price array has more than
		// one entry goes ahead of one with an empty array. When both have more than one entry, the
		// larger price[1] goes first; for example, prices [a, 50] and [b, 20] put the 50 item
		// first. Remaining ties fall back to ascending numeric id.
		if (x.quality > y.quality)
			return -1;
		else if (x.quality < y.quality)
			return 1;
		else
		{
			if (x.quality == y.quality)
			{
				if (x.price != null && y.price != null && x.price.Length > 1 && y.price.Length == 0)
					return -1;
				if (x.price != null && y.price != null && x.price.Length == 0 && y.price.Length > 1)
					return 1;
				if (x.price != null && y.price != null && x.price.Length > 1 && y.price.Length > 1)
				{
					if (x.price [1] > y.price [1])
						return -1;
					if (x.price [1] < y.price [1])
						return 1;
				}
			}
			if (ClassStaticEx.ToInt (x.id) < ClassStaticEx.ToInt (y.id))
				return -1;
			else if (ClassStaticEx.ToInt (x.id) > ClassStaticEx.ToInt (y.id))
				return 1;
			else
				return 0;
		}
	}
	//物品滚动列表加载
	private void InitPropItem(params object[] args)
	{
		if (args == null)
			return ;
		int index = (int)args [0];
		if (index >= mItemList.Count)
			return ;
		GameObject item = NGUITools.AddChild (mPropScroll.gameObject, mPropItem);
		item.SetActive (true);
		RegreshPropItem (item.transform, mItemList [index]);
		mPropScroll.nodeList[index] = item;
	}
	private void UpdatePropItem(params object[] args)
	{
		if (args == null)
			return ;
		int index = (int)args [0];
		if (index >= mItemList.Count)
			return ;
		GameObject item = (GameObject)args[1];
		RegreshPropItem (item.transform, mItemList [index]);
	}
	private void RegreshPropItem(Transform item,ItemConfig itemcon)
	{
		item.Find ("name").GetComponent<FUILabel> ().text = itemcon.name;
		Transform itemRoot = item.Find ("itemRoot");
		// Rows are reused by UpdateItem, so the old item under itemRoot is cleared first. A fresh
		// one is then cloned from mCommonItem and set up as clickable inside a scroll view.
		Utils.clearChild (itemRoot);
		GameObject go = NGUITools.AddChild (itemRoot.gameObject, mCommonItem);
		CommonItem ci = go.AddComponent<CommonItem> ();
		ci.InitCommonItem (CommonItemType.ITEM, new CommonItemInfo (itemcon) { C_IsClick = true, C_Scroll = true });
	}
	//-----------------------------------------------------------------------------物品------------------------------------------
	/// <summary>
	/// 关闭按钮挂载
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnCloseClick(GameObject go)
	{
		Close ();
	}

	/// <summary>
	/// 显示武将-按钮挂载
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnShowHeroCloseClick(GameObject go)
	{
		m_showHeroInfoPanel.gameObject.SetActive(false);
	}

	private void OnRoleTabClick(GameObject go)
	{
		mRolePanel.SetActive (true);
		mPropPanel.SetActive (false);
		helpPanel.SetActive (false);
		RefreshBtn (go);
		// The list is built only on the first visit. Later visits just show the panel, because the
		// scroll already has children.
		if (mRoleScroll.transform.childCount == 0)
			mRoleScroll.reLoad (mRoleList.Count);
	}

	private void OnPropTabClick(GameObject go)
	{
		mPropPanel.SetActive (true);
		mRolePanel.SetActive (false);
		helpPanel.SetActive (false);
		RefreshBtn (go);
		if (mPropScroll.transform.childCount == 0)
			mPropScroll.reLoad (mItemList.Count);
	}
	private void OnHelpTabClick(GameObject go)
	{
		mPropPanel.SetActive (false);
		mRolePanel.SetActive (false);
		helpPanel.SetActive (true);
		RefreshBtn (go);
		// After the first time, this rebuilds nothing, because the help SetData only fills an
		// empty table.
		ShowHelpPanel ();
	}
	//切换标签刷新
	private void RefreshBtn(GameObject go)
	{
		// Clicking the tab that is already selected changes nothing. Otherwise the clicked tab
		// gets its select child, the red sprite and depth 6, and the previous tab returns to blue
		// at depth 3.
		if (mLastSelectObj != null && mLastSelectObj == go)
			return;
		go.transform.Find ("normal").gameObject.SetActive (false);
		go.transform.Find ("select").gameObject.SetActive (true);
		UISprite spr = go.GetComponent<UISprite> ();
		spr.spriteName = "tab_red";
		spr.depth = 6;
		go.GetComponent<FUIButton> ().normalSprite = "tab_red";
		if (mLastSelectObj != null)
		{
			mLastSelectObj.transform.Find ("normal").gameObject.SetActive (true);
			mLastSelectObj.transform.Find ("select").gameObject.SetActive (false);
			spr = mLastSelectObj.GetComponent<UISprite> ();
			spr.spriteName = "tab_blue";
			spr.depth = 3;
			mLastSelectObj.GetComponent<FUIButton> ().normalSprite = "tab_blue";
		}
		mLastSelectObj = go;
	}

	/// <summary>
	/// 初始化显示武将
	/// </summary>
	/// <param name="_config">Config.</param>
	private void InitHeroInfo(RoleConfig _config)
	{
		m_showHeroInfoPanel.gameObject.SetActive(true);

		// The background textures are reloaded only when nothing is loaded yet or the loaded
		// texture's name differs from the configured one, so reopening the same role keeps them.
		if (m_showHeroIconBg.mainTexture == null || _config.decorationIcon != m_showHeroIconBg.mainTexture.name)
			m_showHeroIconBg.load(_config.decorationIcon);
		if (m_showHeroBg.mainTexture == null || _config.bgIcon != m_showHeroBg.mainTexture.name)
			m_showHeroBg.load(_config.bgIcon);
			
		m_showHeroInfoMicroTexture.load("MicrocosmIcon/" + _config.Sid, delegate {
		});
		m_showHeroInfoHeroName.text = _config.xzName + "." + _config.name;
		mAptitudeLab.text = _config.Aptitude;
		//显示清空
		m_showHeroInfoTextList.Clear();
		//分段显示 若有”\n“  则换行
		string[] tempStr = new string[] { "\\n" };
		// The separator is a backslash followed by n, written literally in the description text,
		// not a newline character. Empty pieces are dropped, and each remaining piece becomes one
		// line of the text list.
		string[] strArray = _config.desc.Split(tempStr, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < strArray.Length; i++)
		{
			m_showHeroInfoTextList.Add(strArray[i]);
		}
		mZizhi.text = Lang.get("ScriptLang_363");
		mZizhiCount.text = _config.Aptitude.ToString();

		//武将技能显示
		UIGrid mSkillInfoPanel;
		mSkillInfoPanel = Utils.FindObj<UIGrid>(m_skillUIGrid.transform, "Grid");
		Utils.clearChild(mSkillInfoPanel.transform);
		// Skill ids come from skills[0] starting at index 1, so entry 0 is never shown. For
		// example, an array of four ids yields three skill icons.
		for (int i = 1; i < _config.skills[0].Length; i++)
		{
			CommonItem mSkillItem = this.GetWidgets<CommonItem>(mCommonItem.transform, mSkillInfoPanel.transform);
			// The loop index is kept in Data so the init callback can tell which skill this icon
			// holds.
			mSkillItem.Data = i;
			RoleData mRoleData = BagModel.inst.GetRoleDataBySid(_config.Sid);
			// The awaken flag is set only when the player owns this role and the hero model allows
			// awakening for it.
			mSkillItem.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo()
			{S_SkillCfg = GameConfig.get<SkillConfig>(_config.skills[0][i]), C_IsClick = true, C_Size = 0.7f, S_ShowLabel = false, C_Scroll = true, S_Aawken = mRoleData != null && HeroRoleModel.inst.RoleCanShowAwakenOrNot(mRoleData.Sid)}, delegate(GameObject go, CommonInfo info)
			{
				FUIButton _fUIButton = mSkillItem.transform.GetComponentInChildren<FUIButton>();
				if (null != _fUIButton)
				{
					var _index = (int)mSkillItem.Data;
					// Naming the button after the skill id lets the press handler find the
					// SkillConfig from the pressed object alone.
					_fUIButton.name = _config.skills [0] [_index];
					//魔宠技能浮动技能列表
					_fUIButton.onPressCallBack = delegate (GameObject _go,bool _flag)
					{
						// Pressing shows the skill tooltip and releasing hides it. An id with no
						// config only logs an error.
						var _skillCfg = (Config.getConfig ("SkillConfig") [_go.name] as SkillConfig);
						if (_skillCfg == null)
						{
							Log.error ("error: 没有这个技能");
						}
						else if (_flag)
						{
							ToolTipsManager.Instance.ShowSkillTips (_go, _skillCfg, 1);
						}
						else
						{
							ToolTipsManager.Instance.HideSkillTips ();
						}
					};
				}
			});
		}
		mSkillInfoPanel.Reposition ();
		m_skillUIGrid.GetComponent<UIScrollView> ().ResetPosition ();
		// The full-size artwork is sized in the load callback, once the texture exists: first
		// pixel-perfect, then adjusted by the role config.
		CallBack _iconCallback = delegate {
			m_showHeroInfoHeroTexture.MakePixelPerfect();
			_config.OnMakeTransformPerfect(m_showHeroInfoHeroTexture, true);
		};
		m_showHeroInfoHeroTexture.load(_config.iconShow, _iconCallback);
	}	

	//-----------------------------------------------------------------------------------许愿池介绍---------------------------
	public void ShowHelpPanel()
	{
		// Each lottery type reads its help text from the matching LotteryModel config. Any other
		// value only logs an error.
		switch(mLotteryType)
		{
			case LotteryType.coin:
			SetData(LotteryModel.goldLotteryConfig.help);
			break;

			case LotteryType.rmb:
			SetData(LotteryModel.rmbLotteryConfig.help);
			break ;

			case LotteryType.special:
			SetData(LotteryModel.vipLotteryConfig.help);
			break;

			default:
			Log.error("error");
			break ;
		}
	}
	//添加信息
	public void SetData(string help)
	{
		GameObject go = HelpContentTabel.gameObject;
		// The table is filled only while it has no children, so the first help text shown stays in
		// place. Each '|'-separated segment becomes one cloned row; for example, "a|b|c" gives
		// three rows.
		if (go.transform.childCount == 0)
		{
			string[] helps = help.Split ('|');
			foreach (string str in helps)
			{
				GameObject child = NGUITools.AddChild (go, itemTran.gameObject);
				child.SetActive (true);
				child.transform.Find ("rule").GetComponent<FUILabel> ().setText (str);
			}
			HelpContentTabel.Reposition ();
		}
	}
	//-----------------------------------------------------------------------------------许愿池介绍---------------------------

}
