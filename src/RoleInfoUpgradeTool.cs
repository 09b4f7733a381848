/*
 * Drives one experience-item slot in a role's upgrade panel. InitTool fills the icon, count, EXP
 * value and quality frame, then SetItemNumber wires the slot's button to spend items or, at zero
 * count, to open the buy flow. A click spends one item locally at once and queues the request
 * through HeroRoleModel.AddPropToList, with NetErrorChnageMessage as the callback that rebuilds
 * the slot from BagModel. Holding the button for more than half a second, checked in Update, opens
 * the HeroGradeQuickUpLevel widget instead. Network listeners are added on the first click and
 * dropped on mouse release.
 */
using UnityEngine;
using static Def;

public class RoleInfoUpgradeTool : BaseViewWidgets
{
	private HeroGradeQuickUpLevel vQuickUp;
	public FUITexture tool;
	public FUILabel num;
	private FUILabel m_Des;
	/// <summary>
	/// Time.time at the last press start or long-press trigger; Update measures the 0.5 s hold from
	/// it.
	/// </summary>
	private float currentTime;
	/// <summary>
	/// Local item count, lowered by each click before any server reply; a value of zero or less
	/// switches SetItemNumber to buy mode.
	/// </summary>
	public int mExpItemCount;
	private string toolId;
	private RoleData roleData;
	/// <summary>
	/// Role level snapshot taken before an item is applied, so OnSelfClick can detect a level
	/// change afterwards.
	/// </summary>
	public int mTempRoleLv;
	private UIGrid mGridParent;
    private UISprite m_bg;
    private UISprite m_bgStage;
    private FUIButton mSelfBtn;
    private FUITexture mSelfBtnTex;

	private bool isPressed = false;

	//按钮
	private FUIButton Buy;
	//物品配置
	private ItemConfig mItemCfg;
	private RoleBuyExpConfig mBuyExpCfg;
	/// <summary>
	/// Sids kept so NetErrorChnageMessage can fetch fresh role and item data from BagModel.
	/// </summary>
	private string mRoleSid = null;
	private string mItemSid = null;

	protected override void Awake()
	{
		base.Awake ();
		tool = GetComponent<FUITexture>();
		num = transform.Find("Label").GetComponent<FUILabel>();
		m_Des = transform.Find ("Des").GetComponent<FUILabel> ();
        m_bg = transform.Find("bg").GetComponent<UISprite>();
        m_bgStage = transform.Find("bg/stage").GetComponent<UISprite>();
        Buy = transform.Find ("buy").GetComponent<FUIButton> ();
        mSelfBtn = GetComponent<FUIButton>();
		Buy.enabled = false;
		currentTime = Time.time;
	}
	
	protected override void Start()
	{
		Buy.OnClickCallback = OnBuy;

	}

	public void OnSetRoleData(RoleData _roleData)
	{
		roleData = _roleData;
	}

	
	/// <summary>
	/// May run again on the same slot from NetErrorChnageMessage, so every field is overwritten.
	/// mBuyExpCfg must be set before SetItemNumber, because SetItemNumber reads limitLv.
	/// </summary>
	public void InitTool(ItemData toolInfo,RoleData roleData,UIGrid gridParent)
	{

		mRoleSid = roleData.Sid;
		mItemSid = toolInfo.sid;
		mItemCfg = toolInfo.baseData;
		mGridParent = gridParent;


		Debug.Log("id::" + toolInfo.sid + "count:" + toolInfo.count);
		mTempRoleLv = roleData.Lv;
		toolId = toolInfo.sid;
		mExpItemCount = toolInfo.count;
		this.roleData = roleData;

		toolId = toolInfo.sid;
		mExpItemCount = toolInfo.count;
		tool.load(toolInfo.baseData.icon,()=>{
			tool.MakePixelPerfect();
		},true);
		num.text = toolInfo.count.ToString();
		// The first cell of propValue is shown as the EXP gain, and OnSelfClick parses the same
		// cell to add Exp.
		m_Des.setText ("EXP:+"+toolInfo.baseData.propValue[0][0]);
        ItemSpriteInfo info = GameUtils.GetItemStage(toolInfo.baseData.quality);
        m_bg.spriteName = info.stage;
        m_bgStage.spriteName = info.bg;
		mBuyExpCfg = HeroRoleModel.inst.GetBuyExpCfg (mItemCfg.id);
		SetItemNumber ();
	}
	private void OnBuy(GameObject go)
	{
		// Buying opens only once the player's level reaches limitLv; otherwise a tip shows the
		// required level and the item name.
		if (mBuyExpCfg.limitLv > UserInfoModel.inst.Lv)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_311", mBuyExpCfg.limitLv.ToString(), mItemCfg.name),Vector3.zero);
		else 
		BaseView.getView<HeroRoleView> ().BuyExpItemPanleShow (mItemCfg);
	}

	public void SetCount(int count)
	{
		mExpItemCount = count;
		num.text = mExpItemCount.ToString();
	}

	/// <summary>
	/// True while the reconnect, disconnect and timeout listeners are registered, so repeated
	/// clicks add them only once.
	/// </summary>
	private bool mSetNet = false;
	//按钮点击
	private void OnSelfClick(GameObject go)
	{

		if (!mSetNet) {
			GlobalEvent.add (eYKNetEvent.Reconnect, Reconnect);
			GlobalEvent.add (eYKNetEvent.Disconnect, Disconnect);
			GlobalNet.addEvent ("r_timeOut", DisconnectE);
			mSetNet = true;
		}

        mTempRoleLv = roleData.Lv;
		// The guards run in order: no items, role at max level, Exp already full. Each one shows
		// feedback and sends SendGradeUp(null) without spending an item.
		if (mExpItemCount == 0)
		{
            //经验丹不足
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("toolNotEnought"), Vector3.zero);
			HeroRoleModel.inst.SendGradeUp(null);
		}
		else if(roleData.Lv >=roleData.MaxLv)
		{
            //不能超过角色等级
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("cantOverUserLv"), Vector3.zero);
			HeroRoleModel.inst.SendGradeUp(null);
		}
		else if(roleData.Exp >= roleData.GetMaxExp())
		{
			GlobalEvent.dispatch(eEventName.RoleInfoMaxExp);
			HeroRoleModel.inst.SendGradeUp(null);
		}
		else
		{			

			// The item is queued, then the count, bag and Exp change locally without waiting for a
			// reply.
			HeroRoleModel.inst.AddPropToList(roleData.Sid, toolId, 1,NetErrorChnageMessage);
			mExpItemCount--;
			BagModel.inst.RemoveItem(toolId,1);
			SetItemNumber();
			// Example: if propValue[0][0] is "100", Exp rises by 100; the mTempRoleLv check below
			// then catches any level change that followed.
			int addExp = Utils.StrToInt(GameConfig.get<ItemConfig>(toolId.ToString()).propValue[0][0]);
            roleData.Exp += addExp;
            GlobalEvent.dispatch(eEventName.RoleInfoUpgradeRefresh, roleData);
			GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.end);

			if (mTempRoleLv != roleData.Lv)
			{
				GlobalEvent.dispatch(eEventName.RoleInfoUpgradeTips);
				//显示战力改变
				GlobalEvent.dispatch(eEventName.FightTipsShow,roleData.ChangeFighting,new Vector3(-310,0));
			}			
		}

	}

	public void NetErrorChnageMessage()
	{
		// Unity's bool conversion is false once the component is destroyed, so a late callback
		// leaves destroyed UI alone.
		if (this) {
			isPressed = false;
			RoleData roleData = BagModel.inst.GetRoleDataBySid(mRoleSid);	
			ItemData itemCount = BagModel.inst.GetItemBySid(mItemSid);	
			InitTool(itemCount,roleData,mGridParent);
		}
	}

	//计时
	private void OnLongPressClick(GameObject go, bool b)
	{
		// Only a fresh press starts the timer; a release or a repeated press clears isPressed and
		// cancels the pending long press.
		if (b && !isPressed) 
		{
			currentTime = Time.time;
			isPressed = true;
			Log.l ("p");
		}
		else
		{
			Log.l ("up");
			isPressed = false;
		}
		
	}
	
	protected override void Update()
	{
		base.Update ();
		// A mouse release anywhere drops the disconnect and timeout listeners; the reconnect
		// listener stays until Reconnect, OnDisable or OnDestroy removes it.
		if (Input.GetMouseButtonUp(0)) 
		{
			if (mSetNet) {
				GlobalEvent.inst.RemoveEvent (eYKNetEvent.Disconnect, Disconnect);
				GlobalNet.removeEvent ("r_timeOut", DisconnectE);
				mSetNet = false;
			}
		}
		// Example: a press at 10.0 s and a frame at 10.6 s give 0.6 > 0.5, so the widget opens;
		// clearing isPressed stops it reopening every frame.
		if (isPressed && (Time.time - currentTime) > 0.50f)
		{
			isPressed = false;
			currentTime = Time.time;
			if (CheckCanUpLevel())
			{
				Transform parentView = null;
				HeroRoleView view = Facade.getModuleView<HeroRoleController,HeroRoleView>();
				if(view != null)
					parentView = view.transform;
				// Parented under the hero role view when one exists, otherwise under no parent.
				GetWidgets<HeroGradeQuickUpLevel>("HeroRoleWidgets/HeroGradeQuickUpLevel",(cs) =>{
					vQuickUp = cs;					
					vQuickUp.InitUpgradeDat(mExpItemCount,mItemCfg,roleData);
				},parentView);
			}
		}

	}

	private void OnDrag(Vector2 pos)
	{
		if (pos.y > pos.x || pos.y < pos.x )
		{
			Log.l ("drag");
		}
	}



	/// <summary>
	/// Changes colours and button state only when they differ from the target state; grey means a
	/// black tint and a disabled button.
	/// </summary>
	public void SetGrey(bool isGrey)
	{
        if (isGrey)
        {
            if (tool.color != Color.black)
            {
				m_bg.color = Color.black;
                m_bgStage.color = Color.black;
				mSelfBtn.SetBttonDisableState(UIButtonColor.State.Disabled);
            }
        }
        else
        {
            if (m_bg.color != Color.white)
            {
				m_bg.color = Color.white;
                m_bgStage.color = Color.white;
				mSelfBtn.SetBttonDisableState(UIButtonColor.State.Normal);
            }
        }
    }
	
	public void SetItemNumber()
	{
        // A count of zero or less turns the slot into a buy button and removes the press handler,
        // so a long press can't start.
        bool isGray = (mExpItemCount <= 0);
		if (!isGray) {
            num.text = mExpItemCount.ToString();
			mSelfBtn.OnClickCallback = OnSelfClick;
			mSelfBtn.onPressCallBack = OnLongPressClick;
		}
		else{
			isPressed = false;
			mSelfBtn.OnClickCallback = OnBuy;
			mSelfBtn.onPressCallBack = null;
		}
        SetGrey(isGray);
		num.gameObject.SetActive (!isGray);
		// Buy is visible only in buy mode and only when the player's level meets limitLv.
		Buy.gameObject.SetActive (isGray && (mBuyExpCfg.limitLv <= UserInfoModel.inst.Lv));
	}

	private void DisconnectE(ErlKVMessage msg, Connect conn)
	{
		Disconnect (null);
	}

	private void Disconnect(params object[] msg)
	{
		isPressed = false;
	}

    /// <summary>
    /// Reloads the bag, then rebuilds the slot, and unregisters itself so it runs once per
    /// registration.
    /// </summary>
    public void Reconnect(params object[] msg)
    {
		Disconnect (null);
		GameNetBase.getNet<BagNet>().BagNetInit(()=>{NetErrorChnageMessage();});
        GlobalEvent.inst.RemoveEvent(eYKNetEvent.Reconnect, Reconnect);
    }

	protected override void OnDisable()
	{
		base.OnDisable();
		if (GlobalEvent.inst.HasEvent (eYKNetEvent.Reconnect))
			GlobalEvent.inst.RemoveEvent (eYKNetEvent.Reconnect, Reconnect);
    }

	protected override void OnDestroy()
	{
		if (GlobalEvent.inst.HasEvent (eYKNetEvent.Reconnect))
			GlobalEvent.inst.RemoveEvent (eYKNetEvent.Reconnect, Reconnect);
	}

	/// <summary>
	/// Repeats OnSelfClick's guards in the same order but returns the result instead of spending an
	/// item; the long press uses it.
	/// </summary>
	private bool CheckCanUpLevel()
	{
		if (mExpItemCount == 0)
		{
            //经验丹不足
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("toolNotEnought"), Vector3.zero);
			HeroRoleModel.inst.SendGradeUp(null);
			return false;
		}
		else if(roleData.Lv >=roleData.MaxLv)
		{
            //不能超过角色等级
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("cantOverUserLv"), Vector3.zero);
			HeroRoleModel.inst.SendGradeUp(null);
			return false;
		}
		else if(roleData.Exp >= roleData.GetMaxExp())
		{
			GlobalEvent.dispatch(eEventName.RoleInfoMaxExp);
			HeroRoleModel.inst.SendGradeUp(null);
			return false;
		}
		return true;
	}
}
