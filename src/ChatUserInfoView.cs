/*
 * Shows a popup with a chat user's profile and actions for that user: private chat, add friend and
 * blacklist. Awake finds the child widgets by path, listens for the global blacklist-success event
 * and builds two sets of button positions. OnShow takes the ChatBaseData passed as the first show
 * argument and wires the button callbacks. It then calls InitChatUserInfo, which fills the labels
 * and lays out the buttons from the black, friend and apply flags. The click handlers send network
 * requests or global events, and the blacklist-success handler switches the popup to its
 * blacklisted state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatUserInfoView : BaseView {

	public FUITexture icon;                     // 头像的图片;  
	public Transform Obj_Lv;                   // 头像边框的lv 
	
	public FUILabel Label_vipLv;                // vip等级 
	
	public FUILabel Label_Name;                 // 玩家名字 
	public FUILabel Label_Team;                 // 军团名字 
	public FUILabel Label_ArenaRank;            // 竞技场排名 
	public FUILabel Label_Power;                // 玩家战力 
	
	public FUIButton Btn_PrivateChat;           // 私聊 
	public FUIButton Btn_AddFriend;             // 添加好友 
	public FUILabel Label_AddFriend;            // 添加好友 
	public FUIButton Btn_Black;                 // 黑名单 
	public FUILabel Lable_Black;                // 黑名单 
	
	public ChatBaseData baseData;               // 玩家信息 
	
	public FUIButton Btn_Close;                 // 关闭 
	
	public Transform Obj_Mask;                  // 空白处关闭 
	
	private GameObject mVIPLabel;

	private FUILabel mVipNum;

	private GameObject mBLabel;

	private CircleBar mCircleBar;
	protected override void Awake ()
	{
		base.Awake ();
		icon = Utils.FindObj<FUITexture>(transform,"Content/Icon");
		Obj_Lv = Utils.FindObj<Transform>(transform, "Content/Icon/Lv");
		
		Label_vipLv = Utils.FindObj<FUILabel>(transform, "Content/Vip/Label");
		Label_Name = Utils.FindObj<FUILabel>(transform, "Content/Name");
		Label_Team = Utils.FindObj<FUILabel>(transform, "Content/Team");
		Label_ArenaRank = Utils.FindObj<FUILabel>(transform,"Content/Rank");
		Label_Power = Utils.FindObj<FUILabel>(transform, "Content/Power");
		
		Btn_PrivateChat = Utils.FindObj<FUIButton>(transform, "Content/PrivateChat");
		Btn_AddFriend = Utils.FindObj<FUIButton>(transform, "Content/AddFriend");
		Label_AddFriend = Utils.FindObj<FUILabel>(transform, "Content/AddFriend/Label");
		Btn_Black = Utils.FindObj<FUIButton>(transform,"Content/Black");
		Lable_Black = Utils.FindObj<FUILabel>(transform,"Content/Black/Label");
		
		Btn_Close = Utils.FindObj<FUIButton>(transform, "Content/Bg/Close");
		
		Obj_Mask = Utils.FindObj<Transform>(transform, "Mask");

		mBLabel = transform.Find("Content/BLabel").gameObject;
		mVIPLabel= Utils.FindObj<Transform>(transform,"Content/VIPLabel").gameObject;
		mVipNum = Utils.FindObj<FUILabel>(mVIPLabel.transform,"Label");

		AddEventListenerTarget (GlobalEvent.inst, eEventName.ChatAddToBlackListSuc, ChatAddToBlackSuc);

		// Gets the level ring widget from the "CircleBar" entry of ViewInfo.TransfDic, with the
		// icon's Lv transform.
		mCircleBar = GetWidgets<CircleBar> (ViewInfo.TransfDic["CircleBar"], Obj_Lv.transform);

		// Three-button layout on a 170 step: x = -170, 0, 170, all at y = -90.
		for(int i = 0; i < 3; i++)
		{
			Vector3 vec3 = new Vector3(170 * i - 170,-90,0);
			mVec3.Add(vec3);
		}
		// Two-button layout: x = -120 and 120, at y = -90.
		for(int i = 0; i < 2; i++)
		{
			Vector3 vec2 = new Vector3(-120 + i * 240,-90,0);
			mVec2.Add(vec2);
		}
	}

	private List<Vector3> mVec3 = new List<Vector3>();
	private List<Vector3> mVec2 = new List<Vector3>();

	protected override void OnShow ()
	{
		base.OnShow ();
		// The first show argument must be a ChatBaseData, or the cast throws.
		baseData = (ChatBaseData)ShowArgs [0];
		Btn_PrivateChat.OnClickCallback = OnClickPrivateChat;
		Btn_AddFriend.OnClickCallback = OnClickAddFriend;
		Btn_Black.OnClickCallback = OnClickBlack;
		Btn_Close.OnClickCallback = OnClose;
		// Clicking the blank area around the content closes the popup, the same as the close
		// button.
		UIEventListener.Get (Obj_Mask.gameObject).onClick = OnClose;

		InitChatUserInfo ();
	}

	private void OnClose (GameObject arg0)
	{
		Close();
	}

	private void OnClickBlack (GameObject arg0)
	{
		GlobalEvent.dispatch(eEventName.MessageBoxShow,
		                     new MessageBoxInfo
		                     {
			title = Lang.get("chatBlack1"),
			btns = Lang.get("cancelOrSureSpace"),
			callback = (types, args1) =>
			{
				// Button index 0 is cancel; any other index confirms and sends the blacklist
				// request for this user's Uid.
				if (types == 0)
				{
					GlobalEvent.dispatch (eEventName.MessageBoxClose);
					// cancel
				}
				else
				{
					// The callback passed to the request adds the user to ChatModel's local
					// blackList.
					ChatModel.inst.ReqChatAddToBlack(delegate{
						ChatModel.inst.blackList.Add(baseData.user);
					},baseData.user.Uid);
				}
			}
		}
		                     );

	}
	
	private void OnClickAddFriend (GameObject arg0)
	{
		GameNetBase.getNet<BuddySystemNet>().OnBuddyApply(baseData.user.Uid, args =>
		                                                  {
			// A null reply is ignored. Otherwise element 1 of the first entry is read as a string
			// and checked by IsApplyOk. The tip and the applied state are only shown when that
			// check passes.
			if (args == null) return;
			ErlArray playerData = args.Value[0] as ErlArray;
			bool bo = BuddySystemModel.s_instance.IsApplyOk(
				playerData.Value[1].getValueString(), true);
			if (!bo)
				return;

			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get ("chat_applyFriend"), Vector3.zero);
			AddFriendIsAppliing();
		});
	}

	private void OnClickPrivateChat (GameObject arg0)
	{
		SyncUiEvent sync = new SyncUiEvent (baseData);
		// Registers the close as a completion call, so the popup closes when the sync event
		// finishes rather than right away.
		sync.Combiner.AddCompletionCall(delegate {Close();});
		GlobalEvent.dispatch (eEventName.ChatPrivateToPeron, sync);
		// TryFinish comes after the dispatch, so any handlers run by that dispatch act before the
		// completion is attempted.
		sync.TryFinish ();
	}
	/// <summary>
	/// Blacklisted users get no action buttons, only the blacklist label. Friends get the two-slot
	/// layout without add friend. Pending applications get the three-slot layout, with add friend
	/// shown as an inert "applied" button. If both friend and apply are set, the apply branch runs
	/// last and its layout wins. Buttons that no branch touches keep their current position and
	/// active state.
	/// </summary>
	void InitChatUserInfo(){
		GameUtils.SetSkinIconTex(baseData.user.Style, UserInfoModel.inst.Uid.Equals(baseData.user.Uid), icon);
		mCircleBar.SetData (true, baseData.user.Lv, 0, 1);
		Label_vipLv.text = baseData.user.vip.ToString ();
		Label_Name.text = baseData.user.Nickname;
		if(string.IsNullOrEmpty(baseData.user.unionName))
			Label_Team.text = Lang.get("noTeam");
		else
			Label_Team.text = Lang.get ("chat_team") + baseData.user.unionName;
		Label_ArenaRank.text = Lang.get ("chat_arenaRnak") + baseData.user.arenaRank.ToString ();
		Label_Power.text = Lang.get ("chat_power",baseData.user.Fighting);
		if (baseData.isBlack) {
			Btn_AddFriend.gameObject.SetActive(false);
			Btn_PrivateChat.gameObject.SetActive(false);
			Btn_Black.gameObject.SetActive(false);
			mBLabel.SetActive(true);
		} else {
			mBLabel.SetActive(false);
			if (baseData.isFriend){
				Btn_PrivateChat.transform.localPosition = mVec2[0];
				Btn_Black.transform.localPosition = mVec2[1];
				Btn_AddFriend.gameObject.SetActive(false);
			}
			if (baseData.isApply){
				Btn_AddFriend.OnClickCallback = (GameObject obj) => {};
				Label_AddFriend.text = Lang.get("chat_apply");
				Btn_PrivateChat.transform.localPosition = mVec3[0];
				Btn_AddFriend.transform.localPosition = mVec3[1];
				Btn_Black.transform.localPosition = mVec3[2];
				Btn_AddFriend.gameObject.SetActive(true);
			}
		}

		mVipNum.text = baseData.user.vip.ToString ();
		// The VIP badge is only visible when vip > 0.
		mVIPLabel.SetActive(baseData.user.vip > 0);
	}

	void AddFriendIsAppliing()
	{
		// The empty callback stops further clicks from sending another friend request.
		Btn_AddFriend.OnClickCallback = (GameObject obj) => {};
		Label_AddFriend .text = Lang.get("chat_apply");
	}

	/// <summary>
	/// Handles ChatAddToBlackListSuc, registered in Awake. It hides the same buttons as the isBlack
	/// branch of InitChatUserInfo and then shows a tip.
	/// </summary>
	void ChatAddToBlackSuc(params object[] args)
	{
		Btn_AddFriend.gameObject.SetActive(false);
		Btn_PrivateChat.gameObject.SetActive(false);
		Btn_Black.gameObject.SetActive(false);
		mBLabel.SetActive(true);
		GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_AddBlackSuc"), Vector3.zero);
	}
}
