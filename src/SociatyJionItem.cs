/*
 * Draws one guild row in the join list and runs its apply or cancel button. SetData binds the row
 * to its data and to the parent scroll view for dragging; RefreshData rebinds a recycled row.
 * InitData fills the labels from config lookups and picks the button action from the data's State:
 * 0 offers an application, any other value offers cancellation. After a reply the row updates its
 * data and JoinSociatyModel's dictionaries, redraws itself, and asks JoinSociatyView to refresh
 * through RefreshJionSociatyView.
 */
using UnityEngine;

/// <summary>
/// Description：军团加入item
/// </summary>
public class SociatyJionItem : MonoBehaviour
{
    private Transform               mTransform;

	private FUITexture              m_icon;
	private FUILabel 				m_lv;
	private FUILabel 				m_name;
	private FUILabel 				m_membersCount;
	private FUILabel 				m_needLevel;
	private FUILabel 				m_advertisement;
	private FUIButton 				m_joinOrCancel;
	private FUILabel				m_joinOrCancelLabel;

    private UIDragScrollView        m_scrollView;                  //滚动条

    private SociatyItemData         m_sociatyItemData;

    private Color                   m_needLevelColor;
    private Color                   m_needLevelTitleColor;
	
	void Awake()
	{
		mTransform = transform;

		m_icon					= mTransform.Find("icon").GetComponent<FUITexture>();
		m_lv					= mTransform.Find("icon/lv").GetComponent<FUILabel>();
		m_name					= mTransform.Find("name").GetComponent<FUILabel>();
		m_membersCount			= mTransform.Find("membersCount").GetComponent<FUILabel>();
		m_needLevel				= mTransform.Find("needLevel/count").GetComponent<FUILabel>();
		m_advertisement			= mTransform.Find("advertisement").GetComponent<FUILabel>();
		m_joinOrCancel			= mTransform.Find("joinOrCancel").GetComponent<FUIButton>();
		m_joinOrCancelLabel		= mTransform.Find("joinOrCancel/label").GetComponent<FUILabel>();
        
        m_scrollView            = GetComponent<UIDragScrollView>();

        // The original label colours are kept so a recycled row can return to them after showing a
        // met level.
        m_needLevelColor        = m_needLevel.color;
        m_needLevelTitleColor   = mTransform.Find("needLevel").GetComponent<FUILabel>().color;
	}

	void Start()
	{
	}
	
    public void SetData(SociatyItemData data, UIScrollView scrollview)
    {
        m_sociatyItemData = data;      
        // Drag events on the row scroll the list it belongs to.
        m_scrollView.scrollView = scrollview;
        InitData();
    }
	
	/// <summary>
	/// 数据初始化
	/// </summary>
	private void InitData()
	{
		// If a config lookup returns null, the row keeps its previous icon or level text.
		BadgeConfig 					badgeCon 				= GameConfig.get<BadgeConfig>(m_sociatyItemData.BadgeID);
		if(badgeCon != null)
			m_icon.load(badgeCon.icon);
		m_name.text									= m_sociatyItemData.Name;
		SociatyGradeConfig				gradecon				= GameConfig.get<SociatyGradeConfig>(m_sociatyItemData.NeedLevel.ToString());
		if (gradecon != null)
		{
			m_needLevel.text = gradecon.lv.ToString();
		}
		// Only recolours when the level is met. Rows are recycled, so otherwise the original
		// colours are restored.
		if (gradecon != null && UserInfoModel.inst.Lv >= gradecon.lv)
		{
			m_needLevel.color								= m_advertisement.color;
			mTransform.Find("needLevel").GetComponent<FUILabel>().color		= m_needLevel.color;
		}
		else if (gradecon != null)
		{
			m_needLevel.color								= m_needLevelColor;
			mTransform.Find("needLevel").GetComponent<FUILabel>().color		= m_needLevelTitleColor;
		}
		m_advertisement.text						= m_sociatyItemData.Advertisement;

        // Guild level is derived from experience through SociatyExpConfig. The same level string
        // keys SociatyConfig, whose content becomes the denominator; e.g. 12 members with content
        // 20 shows the prefix, then 12/20).
        string			lv								= GameUtils.expToLv(GameConfig.getConfig("SociatyExpConfig"), m_sociatyItemData.Exp).ToString();
		m_lv.text									= "Lv." + lv;
		SociatyConfig 	sociatyconfig					= GameConfig.get<SociatyConfig>(lv);
		if (sociatyconfig != null)
			m_membersCount.text							= Lang.get("ScriptLang_332") + m_sociatyItemData.Count + "/" + sociatyconfig.content + ")";
		//状态发生变化
		if (m_sociatyItemData.State == 0)
		{
			m_joinOrCancelLabel.text				= Lang.get("Army_ApplyJoinText");
			m_joinOrCancel.OnClickCallback = delegate(GameObject go) 
			{
				// Refuses a new application when 10 are already pending, the same cap shown by
				// JoinSociatyView's counter, and then when the player's level is below the
				// required level.
				if (JoinSociatyModel.inst.HadApplySociatyDic.Count >= 10)
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_39"));
					return;
				}
				if (gradecon != null && UserInfoModel.inst.Lv < gradecon.lv)
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_333"));
					return;
				}
				CallBack<object> _callback					= delegate(object obj) 
				{
					// An ErlArray reply means the application was recorded. The row switches to
					// state 1 and redraws with the cancel action, the recommended entry is marked
					// too, and the guild is added to the applied dictionary only if it is not
					// already there.
					if (obj is ErlArray)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("Army_applyOk"));
						string sociatyID = m_sociatyItemData.ID;
						m_sociatyItemData.State					= 1;
						InitData();
						if (JoinSociatyModel.inst.SociatyItemDic.ContainsKey(sociatyID))
						{
							JoinSociatyModel.inst.SociatyItemDic[sociatyID].State		= 1;
						}
						if (!JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(sociatyID))
						{
							JoinSociatyModel.inst.HadApplySociatyDic.Add(sociatyID,m_sociatyItemData);
						}
						RefreshJionSociatyView();
					}
					else if (obj is string)
					{
						string str							= (string)obj;
						
						//加入成功
						if (str.Equals("add_ok"))
						{
							// An add_ok reply means the player joined outright. The guild name is
							// set at once and the join view's mask is shown. Role info and then
							// guild info are fetched in turn, and only then does the main UI close
							// and the guild system view open.
							SociatySystemModel.s_instance.m_sociatyName	= m_sociatyItemData.Name;
							JoinSociatyView _joinSociatyView=Facade.getModuleView<JoinSociatyController,JoinSociatyView>();
							if(_joinSociatyView!=null)
								_joinSociatyView.SetCreateOverMaskOpen(true);
							CallBack				_callBack				= delegate 
							{
								GlobalEvent.dispatch(eEventName.MainUIClose);
								GlobalEvent.dispatch(eEventName.SociatySystemShow,new SyncUiEvent(2));
							};
							
							GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid,delegate(ErlArray erlarr)
							{
								GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(_callBack);
							});
						}
					}
				};
				GameNetBase.getNet<JoinSociatyNet>().ApplyJoinSociaty(m_sociatyItemData.ID,_callback);
			};
		}
		else
		{
			m_joinOrCancelLabel.text				= Lang.get("ScriptLang_334");
			m_joinOrCancel.OnClickCallback = delegate(GameObject go) 
			{
				// Once cancellation is confirmed, the row returns to state 0, its recommended
				// entry is reset, its applied entry is removed, and the view refreshes.
				CallBack			_callback				= delegate 
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_335"));
					string			sociatyID				= m_sociatyItemData.ID;
					m_sociatyItemData.State					= 0;
					InitData();
					if (JoinSociatyModel.inst.SociatyItemDic.ContainsKey(sociatyID))
					{
						JoinSociatyModel.inst.SociatyItemDic[sociatyID].State		= 0;
					}
					if (JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(sociatyID))
					{
						JoinSociatyModel.inst.HadApplySociatyDic.Remove(sociatyID);
					}
					RefreshJionSociatyView();
				};
                // Cancellation goes out as a global event carrying the guild ID and the callback,
                // not as a direct net call.
                GlobalEvent.dispatch(eEventName.CancelApplySociaty, m_sociatyItemData.ID, _callback);
			};
		}
	}
	
	/// <summary>
	/// 更新数据
	/// </summary>
	/// <param name="data"></param>
	public void RefreshData(SociatyItemData data)
	{
		m_sociatyItemData								= data;
		InitData();
	}
	
	/// <summary>
	/// 刷新军团加入界面
	/// </summary>
	private void RefreshJionSociatyView()
	{
		// On the applied tab the whole list reloads, so a cancelled guild drops out. On the
		// recommended tab the row has already redrawn itself, so only the counter updates, unless
		// IsInFindView is set, in which case the recommended list reloads.
		if (JoinSociatyModel.inst.SelectState == 1)
		{
			JoinSociatyView			_joinSociatyView		= Facade.getModuleView<JoinSociatyController,JoinSociatyView>();
			if (_joinSociatyView != null)
				_joinSociatyView.OnRefreshData(JoinSociatyModel.inst.HadApplySociatyDic);
		}
		else if(JoinSociatyModel.inst.SelectState == 0)
		{
			JoinSociatyView			_joinSociatyView		= Facade.getModuleView<JoinSociatyController,JoinSociatyView>();
			if (_joinSociatyView != null)
			{
				//申请成功之后 只有左上角的已申请军团+1 
				if (!JoinSociatyModel.inst.IsInFindView)
					_joinSociatyView.OnRefreshHasApplyCount();
				else
					_joinSociatyView.OnRefreshData(JoinSociatyModel.inst.SociatyItemDic);
			}
		}
	}
}
