/*
 * Shows the guild-joining screen: a scrolling list of guilds under two tabs, recommended and
 * already applied, plus buttons that open find and create sub-widgets inside the content. The list
 * is fed from JoinSociatyModel's two dictionaries. RefreshItem copies one dictionary's values into
 * mItemDataList and reloads the FUIScrollView, whose Init and UpdateItem events call InitArmyItem
 * and UpdateItem to build or reuse SociatyJionItem rows. JoinSociatyModel.inst.SelectState records
 * the active tab (0 recommended, 1 applied). The rows and the reconnect handler read it to pick
 * which dictionary to reload, and rows call back into OnRefreshData or OnRefreshHasApplyCount
 * after an apply or cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Description：加入军团房间
/// </summary>
public class JoinSociatyView : BaseView
{
    private Transform						mTransform;
	private GameObject 						m_content;
	
	private FUIButton 						m_btnFind;
	private FUIButton 						m_btnCreate;
	
	private FUILabel 						m_hasApply;

	private FUIButton 						m_tabRecommend;			//tab首选
	private FUIButton 						m_tabHasApply;			//tab已申请

	private FUIButton						m_btnClose;
	
	private FUILabel 						m_tittleLabel;			//tittle
	private FUILabel 						m_descLabel;			//内容
	
	private GameObject 						mCreateOverMask;		//创建成功遮罩
    private UIScrollView                    m_scrollView;           //滚动条
    private FUIScrollView                   mFUIScroll;
    private GameObject 						m_tabSelect;			//当前选中的tab
    /// <summary>
    /// Rows of the current tab, indexed by the scroll view's item index; RefreshItem replaces the
    /// whole list.
    /// </summary>
    private List<SociatyItemData>           mItemDataList           = new List<SociatyItemData>();
	private Transform 						m_sociatyJionItem;		//军团item
	
	private Transform 						m_createSociatyObj;		//创建军团界面
	private CreateSociatyView 				m_createSociatyView;
	
	private Transform 						m_findSociatyObj;		//查找军团界面
	private FindSociatyView 				mFindSociatyView;
	
	/// <summary>
	/// Every row object built by InitArmyItem is appended here.
	/// </summary>
	private List<GameObject> 				m_joinItemList;			//军团列表 
	private UIPanel 						m_panel;

    private int                             m_index = 0;

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected override void Awake()
	{
		base.Awake();
		mTransform				    = transform;
		m_content				    = mTransform.Find("Content").gameObject;
		
		m_btnFind				    = mTransform.Find("Content/tittle/findBtn").GetComponent<FUIButton>();
		m_btnCreate				    = mTransform.Find("Content/tittle/createBtn").GetComponent<FUIButton>();
		m_hasApply				    = mTransform.Find("Content/tittle/hasApply/count").GetComponent<FUILabel>();
		
		m_tabRecommend			    = mTransform.Find("Content/btnTab/recommend").GetComponent<FUIButton>();
		m_tabHasApply			    = mTransform.Find("Content/btnTab/hasApply").GetComponent<FUIButton>();
		m_btnClose				    = mTransform.Find("Content/btnClose").GetComponent<FUIButton>();
		
		m_tittleLabel			    = mTransform.Find("Content/tittle/tittlebg/tittle").GetComponent<FUILabel>();
		m_descLabel				    = mTransform.Find("Content/tittle/descLabel").GetComponent<FUILabel>();
		
		m_scrollView			    = mTransform.Find("Content/scrollRoot/sociatyScroll").GetComponent<UIScrollView>();
		
        mFUIScroll                  = m_scrollView.GetComponent<FUIScrollView>();
        m_panel                     = m_scrollView.GetComponent<UIPanel>();
		
		// Row and sub-view templates come from the view's registered dictionary, not from this
		// view's own hierarchy.
		m_sociatyJionItem		    = ViewInfo.DicGet("sociatyJionItem");
		m_createSociatyObj		    = ViewInfo.DicGet("CreateSociatyView");
		m_findSociatyObj		    = ViewInfo.DicGet("FindSociatyView");
		
		mCreateOverMask			    = mTransform.Find("Content/createOverMask").gameObject;
		// The mask starts hidden; SetCreateOverMaskOpen shows it once a row reports that the
		// player joined a guild outright.
		mCreateOverMask.SetActive(false);

        // Routes the base view's close path through the same handler as the close button, so both
        // dispatch the close and main-UI events.
        CloseCallBack			    = OnCloseClick;
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	protected override void Start()
	{
		base.Start();
		//点击寻找
		m_btnFind.OnClickCallback	= OnFindClick;
		//创建军团
		m_btnCreate.OnClickCallback	= OnCreateClick;
		//tab点击
		m_tabRecommend.OnClickCallback= OnRecommendClick;
		m_tabHasApply.OnClickCallback	= OnHasApplyClick;
		//关闭
		m_btnClose.OnClickCallback	= OnCloseClick;

		m_joinItemList				= new List<GameObject>();
		
		//title
		mTransform.Find("Content/tittle/tittlebg/tittle").GetComponent<FUILabel>().text = Lang.get("Sociaty");
		mTransform.Find("Content/tittle/descLabel").GetComponent<FUILabel>().text = Lang.get("JoinSociatyTip");

		m_tittleLabel.text = Lang.get("Sociaty");
		m_descLabel.text = Lang.get("JoinSociatyTip");
		// Listens for any view being shown, so onStartDestory can close this one when the guild
		// system view appears.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewShow, onStartDestory);
		
        // The scroll view asks for rows by index: Init when a row object must be created,
        // UpdateItem when an existing row object is reused for another index.
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitArmyItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        // Seeds the list from the recommended dictionary when it already has entries; every later
        // RefreshItem call replaces it.
        if (JoinSociatyModel.inst.SociatyItemDic.Count > 0) { mItemDataList = new List<SociatyItemData>(JoinSociatyModel.inst.SociatyItemDic.Values); }
	}
	protected override void OnShow()
	{
		base.OnShow();
        //初始化数据
		SetButtonState(m_tabRecommend.gameObject);
		// Each show starts on the recommended tab: the tab is highlighted and SelectState is reset
		// to 0, so rows and the reconnect handler refresh the matching dictionary.
		JoinSociatyModel.inst.SelectState = 0;
		// Pending applications against a cap of 10, the same cap SociatyJionItem's apply button
		// checks; e.g. 3 pending applications shows 3/10.
		m_hasApply.text = JoinSociatyModel.inst.HadApplySociatyDic.Count.ToString()+ "/" + 10;

        GuideDoSomething();
        // Reloads from the recommended guilds so the list matches the tab selected above.
        RefreshItem(JoinSociatyModel.inst.SociatyItemDic);
	}

	private void GuideDoSomething()
	{
		GuideModel.inst.OnModulesLoadComplete(GuideEnum.JoinSociatyCiew);
	}

	/// <summary>
	/// 查找
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnFindClick(GameObject go)
	{
        // Opens the find sub-view parented under Content, so it draws inside this screen.
        mFindSociatyView = GetWidgets<FindSociatyView>(m_findSociatyObj, m_content.transform);
	}

	/// <summary>
	/// 创建军团
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnCreateClick(GameObject go)
	{
        // Opens the create sub-view under Content, the same way as the find view.
        m_createSociatyView = GetWidgets<CreateSociatyView>(m_createSociatyObj, m_content.transform);
	}

	/// <summary>
	/// 切换到推荐
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnRecommendClick(GameObject go)
	{
		// SelectState is written before the same-tab check, so clicking the active tab still sets
		// state 0.
		JoinSociatyModel.inst.SelectState = 0;
		// m_tabSelect is first set by OnShow's SetButtonState; clicking the tab that is already
		// selected does not reload the list.
		if (m_tabSelect.Equals(go))
			return;
		// Moving the panel and its clip offset back to zero returns the scrolled list to its start
		// before the new data loads.
		m_panel.transform.localPosition = Vector3.zero;
		m_panel.clipOffset = Vector2.zero;
		JoinSociatyModel.inst.SelectState = 0;
		SetButtonState(go);
		RefreshItem(JoinSociatyModel.inst.SociatyItemDic);
	}

	/// <summary>
	/// 切换到我的申请
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnHasApplyClick(GameObject go)
	{
		// The first visit to the applied tab fetches all applications. The event receives a
		// callback that marks them fetched and re-enters this method, which then takes the else
		// branch. Later clicks skip the fetch.
		if (!JoinSociatyModel.inst.HadGetAllApplyInfo)
		{
			CallBack _callback = delegate
			{
				JoinSociatyModel.inst.HadGetAllApplyInfo = true;
				OnHasApplyClick(go);
			};
			GlobalEvent.dispatch(eEventName.JoinSociatyGetAllApply,_callback);
		}
		else
		{
			// State 1 is set even when the applied tab is already selected, matching the
			// recommended handler.
			JoinSociatyModel.inst.SelectState = 1;
			if (m_tabSelect.Equals(go))
				return;
			m_panel.transform.localPosition = Vector3.zero;
			m_panel.clipOffset = Vector2.zero;
			SetButtonState(go);
			RefreshItem(JoinSociatyModel.inst.HadApplySociatyDic);
		}
	}
	
	/// <summary>
	/// 关闭
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnCloseClick(GameObject go)
	{
		// Closes this view and shows the main UI again; both the close button and CloseCallBack
		// end up here.
		GlobalEvent.dispatch(eEventName.JoinSociatyViewClose);
		GlobalEvent.dispatch(eEventName.MainUIShow);
	}
        
	/// <summary>
	/// 设置按钮状态 type的choice
	/// </summary>
	private void SetButtonState(GameObject go)
	{
		//当前设置的
		UISprite 				currentSprite 	= go.GetComponent<UISprite>();
		// Highlights the new tab with the red sprite, a 1.1 scale and a light label. The red
		// sprite is also stored as the button's normal sprite so the button keeps it.
		currentSprite.spriteName = "tab_red";
		currentSprite.depth = 4;
		go.GetComponent<FUIButton>().normalSprite = "tab_red";
		FUILabel 				currentLabel  	= go.transform.Find("label").GetComponent<FUILabel>();
		currentSprite.depth = 3;
		go.transform.localScale = new Vector3(1.1f, 1.1f, 1);
		currentLabel.color 						= new Color(255f / 255, 253f / 255, 188f / 255);
		currentLabel.effectColor 					= new Color(0f, 0f, 0f, 0.5f);
		
		//之前的按钮
		if (m_tabSelect != null)
		{
			UISprite 			selectSprite 	= m_tabSelect.GetComponent<UISprite>();
			selectSprite.spriteName = "tab_blue";
			selectSprite.GetComponent<FUIButton>().normalSprite = "tab_blue";
			selectSprite.depth = 1;
			FUILabel 			selectLabel  	= selectSprite.transform.Find("label").GetComponent<FUILabel>();
			selectSprite.depth = 1;
			m_tabSelect.transform.localScale = Vector3.one;
			selectLabel.color 						= new Color(147f / 255, 190f / 255, 199f / 255);
			selectLabel.effectColor 					= new Color(15f / 255, 61f / 255, 71f / 255,1f);
		}
		
        // The stored tab is what both tab handlers compare against to ignore repeat clicks.
        m_tabSelect										= go;
    }

	/// <summary>
	/// 刷新军团item
	/// </summary>
	/// <param name="dicdata"></param>
	private void RefreshItem(Dictionary<string, SociatyItemData> dicdata)
	{
		// A new list is built from the dictionary's values, so later dictionary edits do not shift
		// row indices until the next refresh; an empty dictionary reloads zero rows.
		mItemDataList								= new List<SociatyItemData>(dicdata.Values);
		// Clearing before reLoad drops the previous rows, so rows are built again for the new
		// count.
		mFUIScroll.cleanAll();
		mFUIScroll.reLoad(mItemDataList.Count);
	}

	/// <summary>
	/// 已申请军团又接受了 就要刷新
	/// </summary>
	public void OnRefreshHasApplyCount()
	{
		m_hasApply.text = JoinSociatyModel.inst.HadApplySociatyDic.Count.ToString()+"/"+10;
	}
	
	/// <summary>
	/// 刷新数据
	/// </summary>
	public void OnRefreshData(Dictionary<string, SociatyItemData> dicdata)
	{
		// Updates the applied counter as well as the list, because an apply or cancel changes
		// both.
		m_hasApply.text = JoinSociatyModel.inst.HadApplySociatyDic.Count.ToString()+"/"+10;
		RefreshItem(dicdata);
	}

	/// <summary>
	/// 断线重连
	/// </summary>
	/// <param name="args"></param>
	private void onReconnect(params object[] args)
	{
		// Runs at the end of the fetch chain below. With no guild name and a state other than 1,
		// it reloads the list of the active tab. With a guild name and a state other than 1, it
		// opens the guild system view (event argument 1 for the chief, 2 otherwise) and closes the
		// main UI and this view. State 1 leaves the view as it is.
		CallBack _callback							= delegate 
		{
			//num = 1 军团为空,去申请 重新加入
			if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && SociatySystemModel.s_instance.m_sociatyState != 1)
			{
				if (JoinSociatyModel.inst.SelectState == 1)
				{
					OnRefreshData(JoinSociatyModel.inst.HadApplySociatyDic);
				}
				else if (JoinSociatyModel.inst.SelectState == 0)
				{
					OnRefreshData(JoinSociatyModel.inst.SociatyItemDic);
				}
			}
			// 有军团退出到军团总系统
			else if (!string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && SociatySystemModel.s_instance.m_sociatyState != 1)
			{
				if (SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo))
				{
					// The same SyncUiEvent goes to all three dispatches before TryFinish is
					// called.
					SyncUiEvent _uiMsg					= new SyncUiEvent(1);
					GlobalEvent.dispatch(eEventName.SociatySystemShow, _uiMsg);
					GlobalEvent.dispatch(eEventName.MainUIClose, _uiMsg);
					GlobalEvent.dispatch(eEventName.JoinSociatyViewClose, _uiMsg);
					_uiMsg.TryFinish();
				}
				else
				{
					SyncUiEvent _uiMsg					= new SyncUiEvent(2);
					GlobalEvent.dispatch(eEventName.SociatySystemShow, _uiMsg);
					GlobalEvent.dispatch(eEventName.MainUIClose, _uiMsg);
					GlobalEvent.dispatch(eEventName.JoinSociatyViewClose, _uiMsg);
					_uiMsg.TryFinish();
				}
			}
		};
		// The requests run one after another, each in the previous one's callback: resource info,
		// role info, guild info, all applications, then the guild list. By the time _callback
		// runs, every model it reads has been refetched.
		GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(delegate
		{
			// 如果SociatySystemModel 是空的话去获取 军团信息
			GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid,delegate(ErlArray erlarr)
			{
				GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(delegate
				{
					GameNetBase.getNet<JoinSociatyNet>().GetAllApplyInfo(delegate
					{
						GameNetBase.getNet<JoinSociatyNet>().GetSociatyInfo(_callback);
					});
				});
			});
		});
	}
	
	/// <summary>
	/// 设置遮罩的可见性
	/// </summary>
	/// <param name="isopen"></param>
	public void SetCreateOverMaskOpen(bool isopen)
	{
		mCreateOverMask.SetActive(isopen);
	}
	
	/// <summary>
	/// 军团系统界面打开时关闭本界面
	/// </summary>
	/// <param name="args"></param>
	private void onStartDestory(params object[] args)
	{
		// Only the first argument is read, as the view that was shown.
		if (args != null && args.Length > 0)
		{
			BaseView						_baseView	= args[0] as BaseView;
			// Unity adds a (Clone) suffix to the names of instantiated objects, so this matches
			// the guild system view. Closing is delayed 0.2 seconds instead of happening inside
			// the show event.
			if (_baseView.name == "SociatySystemView(Clone)")
			{
				DelayRun(0.2f,delegate
				{
					GlobalEvent.dispatch(eEventName.JoinSociatyViewClose);
				});
			}
		}
	}
    private void InitArmyItem(params object[] args)
    {
        // The index arrives as the first argument; an index past the end of the list logs an error
        // and builds no row.
        int _index = (int)args[0];
        if (_index >= mItemDataList.Count)
        {
            Log.error("item错误");
            return;
        }
        SociatyItemData data = mItemDataList[_index];

        // Clones the row template under the scroll view and activates the copy.
        GameObject goMailItems  = NGUITools.AddChild(mFUIScroll.gameObject, m_sociatyJionItem.gameObject);
        goMailItems.SetActive(true);
        SociatyJionItem item = goMailItems.AddComponent<SociatyJionItem>();
        item.SetData(data, m_scrollView);
        m_joinItemList.Add(goMailItems);
        // The new row is registered in the scroll view's nodeList at its index.
        mFUIScroll.nodeList[_index] = goMailItems;
    }

    /// <summary>
    /// 刷新列表数据
    /// </summary>
    /// <param name="args"></param>
    private void UpdateItem(params object[] args)
    {
        int _index = (int)args[0];
        if (_index >= mItemDataList.Count)
        {
            Log.error("item错误");
            return;
        }
        SociatyItemData data = mItemDataList[_index];
        // The second argument is the existing row object; its SociatyJionItem is refilled with the
        // data at the new index instead of building a new row.
        GameObject go = (GameObject)args[1];
        SociatyJionItem item = go.GetComponent<SociatyJionItem>();
        item.RefreshData(data);
    }
}
