/*
 * Shows where an item can be obtained. Awake looks up the child widgets by path, and OnShow makes
 * the mask and button close the view and can play a fade-and-slide entry. One of three public init
 * methods then fills the item header and builds one row per acquisition way from the item config.
 * The RoleData overload does the filling itself, while the RoleConfig overload and InitItemGetWay
 * pass it to InstantiateObj, which repeats the same steps except for how the saint stone
 * requirement is read. Rows are cloned from a template into a grid, and each row's button finds
 * its entry again through the row's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GetWayView : BaseView
{
	public GameObject getWayItemTemplate;

	public UIGrid contentRoot;

	public GameObject mask;

	private FUIButton mBtn;

	public UISprite stoneIcon;

	private Transform itemGo;

	private UILabel mName;

	private UILabel count;

	private UILabel lv;

	private FUILabel NoWayDesc;

	/// <summary>
	/// Assigned only by InitItemGetWay and read only for activation materials; the other entry
	/// points leave it as it was, and null shows as 0.
	/// </summary>
	private ItemData mItemData;

	/// <summary>
	/// Assigned by both InitGetWayView overloads but not by InitItemGetWay, and passed to the hero
	/// history handler when a row is clicked.
	/// </summary>
	private RoleConfig mRoleConfig;

	private ItemConfig mItemConfig;

	protected override void Awake()
	{
		base.Awake();
		// All children are found by fixed paths, so renaming a node in the prefab breaks these
		// lookups; the template and grid fields are replaced here even if they were set in the
		// inspector.
		this.itemGo = base.transform.Find("Content/item");
		this.getWayItemTemplate = base.transform.Find("Content/GetWays/GetWaysContent/GetWay").gameObject;
		this.contentRoot = base.transform.Find("Content/GetWays/GetWaysContent/GetWaysContentRoot/Grid").GetComponent<UIGrid>();
		this.mask = base.transform.Find("Mask").gameObject;
		this.mBtn = Utils.FindObj<FUIButton>(base.transform, "Content/Btn");
		this.mName = Utils.FindObj<UILabel>(base.transform, "Content/name");
		this.count = Utils.FindObj<UILabel>(base.transform, "Content/count");
		this.lv = Utils.FindObj<UILabel>(base.transform, "Content/lv");
		this.NoWayDesc = Utils.FindObj<FUILabel>(base.transform, "Content/GetWays/GetWaysContent/NoWayDesc");
	}

	protected override void OnShow()
	{
		base.OnShow();
		UIEventListener.Get(this.mask).onClick = new UIEventListener.VoidDelegate(this.onClickMask);
		this.mBtn.OnClickCallback = new CallBack<GameObject>(this.onClickMask);
		bool flag = false;
		// ShowArgs[5] is optional: with fewer than six arguments the flag stays false, and when it
		// is present it must be a boxed bool or the cast throws.
		if (this.ShowArgs != null && this.ShowArgs.Length > 5)
		{
			flag = (bool)this.ShowArgs[5];
		}
		if (flag)
		{
			// With the flag the mask is almost fully transparent, and without it the mask is fully
			// opaque; either way a click on it closes the view.
			this.mask.GetComponent<UISprite>().alpha = 0.003f;
		}
		else
		{
			this.mask.GetComponent<UISprite>().alpha = 1f;
		}
		if (flag)
		{
			// A TweenAlpha is added once and replayed on later shows with the flag.
			TweenAlpha tweenAlpha = base.gameObject.GetComponent<TweenAlpha>();
			// A TweenAlpha is added only if the view does not already have one.
			if (tweenAlpha == null)
			{
				tweenAlpha = base.gameObject.AddComponent<TweenAlpha>();
			}
			// The view fades from 0 to 1 over 0.5 s while iTween moves it from the origin to x =
			// 170 in the same time; localPosition is reset first so each show starts from the same
			// point.
			tweenAlpha.from = 0f;
			tweenAlpha.to = 1f;
			tweenAlpha.duration = 0.5f;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			base.transform.localPosition = new Vector3(0f, 0f, 0f);
			iTween.MoveTo(base.gameObject, new Vector3(170f, 0f, 0f), 0.5f);
		}
	}

	private void onClickMask(GameObject go)
	{
		this.Close();
	}

	/// <summary>
	/// Takes the role config from roleData.baseData and reads the saint stone requirement from the
	/// role's star config; it returns after logging if the item or role config is null, or if the
	/// item has no acquisition list.
	/// </summary>
	public void InitGetWayView(RoleData roleData, ItemConfig item)
	{
		this.mRoleConfig = roleData.baseData;
		this.mItemConfig = item;
		if (item == null)
		{
			Log.error(new object[]
			{
				"In GetWayView the itemData is null, please check."
			});
			return;
		}
		if (this.mRoleConfig == null)
		{
			Log.error(new object[]
			{
				"In GetWayView the roleInfo is null, please check."
			});
			return;
		}
		Log.l(new object[]
		{
			"灵魂石id：" + item.id
		});
		List<GetWayInfo> orginInfo = item.GetOrginInfo();
		if (orginInfo == null)
		{
			Log.l(new object[]
			{
				"此物品在配置中无获取途径"
			});
			return;
		}
		CommonItem widgets = base.GetWidgets<CommonItem>(this.ViewInfo.TransfDic["Item"], this.itemGo, null);
		widgets.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo
		{
			I_ItemCfg = item
		});
		this.mName.text = item.name;
		ItemData itemBySid = BagModel.inst.GetItemBySid(item.id);
		this.count.text = string.Concat(new object[]
		{
			Lang.get("ScriptLang_279"),
			0,
			Lang.get("ScriptLang_280")
		});
		if (itemBySid != null)
		{
			this.count.text = string.Concat(new object[]
			{
				Lang.get("ScriptLang_279"),
				itemBySid.count,
				Lang.get("ScriptLang_280")
			});
		}
		if (item.childType == ItemChildType.ActivateMat)
		{
			// mItemData is set only by InitItemGetWay, so through this overload it shows the count
			// left by an earlier call, or 0.
			this.lv.text = Lang.get("ScriptLang_281") + ((this.mItemData == null) ? "0" : this.mItemData.count.ToString()) + Lang.get("ScriptLang_211");
		}
		// Activation materials keep the text set just above; saint stones and other items get
		// their own text below.
		else if (item.childType == ItemChildType.saintStone)
		{
			// The star config is looked up with the key Sid + Star of the role, and its count
			// fills the needed-number text.
			RoleStarConfig roleStarConfig = Config.get<RoleStarConfig>(roleData.baseData.Sid + roleData.Star);
			this.lv.text = Lang.get("getWayNeedNum", new object[]
			{
				roleStarConfig.count.ToString()
			});
		}
		else
		{
			this.lv.text = string.Concat(new object[]
			{
				Lang.get("ScriptLang_282"),
				item.limitLv,
				Lang.get("ScriptLang_283")
			});
		}
		// A saint stone with an empty way list shows the no-way tip and stops; other item types
		// with an empty list go on and end with an empty grid.
		if (item.childType == ItemChildType.saintStone && orginInfo.Count <= 0)
		{
			this.NoWayDesc.gameObject.SetActive(true);
			this.NoWayDesc.setText(Lang.get("GetWayView_tips1"), new string[0]);
			return;
		}
		this.NoWayDesc.gameObject.SetActive(false);
		// Old rows are removed before the new ones are cloned from the template.
		Utils.clearChild(this.contentRoot.transform);
		int i = 0;
		int count = orginInfo.Count;
		while (i < count)
		{
			GameObject gameObject = NGUITools.AddChild(this.contentRoot.gameObject, this.getWayItemTemplate);
			gameObject.gameObject.SetActive(true);
			// The row name is its index, which the click handler parses back: the third row is
			// named "2", so its button reads orginInfo[2]. The button must sit directly under the
			// row for Go.transform.parent.name to give that index.
			gameObject.name = i.ToString();
			gameObject.GetComponentInChildren<FUIButton>().OnClickCallback = delegate(GameObject Go)
			{
				HeroRoleView view = BaseView.getView<HeroRoleView>();
				if (view != null)
				{
					// History is recorded only when the hero view is open at the JINJIE_0 index;
					// in every case the way's own callback runs afterwards with true.
					switch (HeroRoleModel.inst.mHeroRoleIndex)
					{
					case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
						view.SetHistoryHandler<GetWayViewHistoryHandler_HeroUpStar>(new object[]
						{
							orginInfo[Utils.StrToInt(Go.transform.parent.name)].ID,
							this.mRoleConfig,
							this.mItemConfig
						});
						view.HistoryHandler.IsDispatchShowEvent = false;
						break;
					}
				}
				orginInfo[Utils.StrToInt(Go.transform.parent.name)].getWayClickCallBack(true);
			};
			this.InitItem(gameObject, orginInfo[i]);
			i++;
		}
		// Asks the grid to lay out the new rows again.
		this.contentRoot.repositionNow = true;
	}

	/// <summary>
	/// Sets both configs, checks them for null, then leaves the display to InstantiateObj.
	/// </summary>
	public void InitGetWayView(RoleConfig roleInfo, ItemConfig itemInfo)
	{
		this.mRoleConfig = roleInfo;
		this.mItemConfig = itemInfo;
		if (itemInfo == null)
		{
			Log.error(new object[]
			{
				"In GetWayView the itemData is null, please check."
			});
			return;
		}
		if (roleInfo == null)
		{
			Log.error(new object[]
			{
				"In GetWayView the roleInfo is null, please check."
			});
			return;
		}
		Log.l(new object[]
		{
			"灵魂石id：" + itemInfo.id
		});
		this.InstantiateObj(itemInfo);
	}

	/// <summary>
	/// Sets the item data and config but not mRoleConfig, which the saint stone branch of
	/// InstantiateObj reads; isShowBtn then shows or hides the close button.
	/// </summary>
	public void InitItemGetWay(ItemData m_ItemData, ItemConfig m_ItemConfig, int num, bool isShowBtn)
	{
		this.mItemData = m_ItemData;
		this.mItemConfig = m_ItemConfig;
		this.InstantiateObj(m_ItemConfig);
		this.mBtn.gameObject.SetActive(isShowBtn);
	}

	private void InstantiateObj(ItemConfig item)
	{
		List<GetWayInfo> orginInfo = item.GetOrginInfo();
		if (orginInfo == null)
		{
			Log.l(new object[]
			{
				"此物品在配置中无获取途径"
			});
			return;
		}
		CommonItem widgets = base.GetWidgets<CommonItem>(this.ViewInfo.TransfDic["Item"], this.itemGo, null);
		widgets.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo
		{
			I_ItemCfg = item
		});
		this.mName.text = item.name;
		ItemData itemBySid = BagModel.inst.GetItemBySid(item.id);
		this.count.text = string.Concat(new object[]
		{
			Lang.get("ScriptLang_279"),
			0,
			Lang.get("ScriptLang_280")
		});
		if (itemBySid != null)
		{
			this.count.text = string.Concat(new object[]
			{
				Lang.get("ScriptLang_279"),
				itemBySid.count,
				Lang.get("ScriptLang_280")
			});
		}
		if (item.childType == ItemChildType.ActivateMat)
		{
			this.lv.text = Lang.get("ScriptLang_281") + ((this.mItemData == null) ? "0" : this.mItemData.count.ToString()) + Lang.get("ScriptLang_211");
		}
		else if (item.childType == ItemChildType.saintStone)
		{
			// Unlike the RoleData overload, the needed count comes from needChips of the summon
			// config for the role's Sid.
			RoleSummonConfig roleSummonConfig = Config.get<RoleSummonConfig>(this.mRoleConfig.Sid);
			this.lv.text = Lang.get("getWayNeedNum", new object[]
			{
				roleSummonConfig.needChips.ToString()
			});
		}
		else
		{
			this.lv.text = string.Concat(new object[]
			{
				Lang.get("ScriptLang_282"),
				item.limitLv,
				Lang.get("ScriptLang_283")
			});
		}
		if (item.childType == ItemChildType.saintStone && orginInfo.Count <= 0)
		{
			this.NoWayDesc.gameObject.SetActive(true);
			this.NoWayDesc.setText(Lang.get("GetWayView_tips1"), new string[0]);
			return;
		}
		this.NoWayDesc.gameObject.SetActive(false);
		Utils.clearChild(this.contentRoot.transform);
		int i = 0;
		int count = orginInfo.Count;
		while (i < count)
		{
			GameObject gameObject = NGUITools.AddChild(this.contentRoot.gameObject, this.getWayItemTemplate);
			gameObject.gameObject.SetActive(true);
			gameObject.name = i.ToString();
			gameObject.GetComponentInChildren<FUIButton>().OnClickCallback = delegate(GameObject Go)
			{
				HeroRoleView view = BaseView.getView<HeroRoleView>();
				if (view != null)
				{
					switch (HeroRoleModel.inst.mHeroRoleIndex)
					{
					case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
						view.SetHistoryHandler<GetWayViewHistoryHandler_HeroUpStar>(new object[]
						{
							orginInfo[Utils.StrToInt(Go.transform.parent.name)].ID,
							this.mRoleConfig,
							this.mItemConfig
						});
						view.HistoryHandler.IsDispatchShowEvent = false;
						break;
					}
				}
				orginInfo[Utils.StrToInt(Go.transform.parent.name)].getWayClickCallBack(true);
			};
			this.InitItem(gameObject, orginInfo[i]);
			i++;
		}
		this.contentRoot.repositionNow = true;
	}

	/// <summary>
	/// Fills one cloned row from a GetWayInfo: icon, title and description, plus a Lock node that
	/// is shown when the way is not open.
	/// </summary>
	private void InitItem(GameObject item, GetWayInfo getway)
	{
		string getWayIcon = getway.getWayIcon;
		string getWayTitle = getway.getWayTitle;
		string getWayWord = getway.getWayWord;
		item.transform.Find("Icon").GetComponent<FUITexture>().load(getWayIcon, null, true);
		item.transform.Find("Title").GetComponent<FUILabel>().text = getWayTitle;
		item.transform.Find("Desc").GetComponent<FUILabel>().text = getWayWord;
		item.transform.Find("Lock").gameObject.SetActive(!getway.isOpen);
		// The Style badge, labelled with the JY_LEVEL text, is shown only when ChapterStyle is
		// exactly "JY" and is hidden for every other value.
		if (getway.ChapterStyle.Equals("JY"))
		{
			item.transform.Find("Style").gameObject.SetActive(true);
			item.transform.Find("Style/Label").GetComponent<FUILabel>().text = Lang.get("JY_LEVEL");
			return;
		}
		item.transform.Find("Style").gameObject.SetActive(false);
	}
}
