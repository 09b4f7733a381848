using UnityEngine;
using System;
using Lorbebex;
/// <summary>
/// Chat panel for the cross-server war. It has one scroll view, toggle and unread marker per
/// GFChatType. Tab i maps to ServerWarModel.ChatType i, and only the School and Battleground tabs
/// can send.
/// </summary>
public class ServerWarChatWidget : ServerWarVoiceBase  {
	
	private FUIButton mSendBtn;
	private FUIButton mEmojBtn;
	private FUIButton mCloseBtn;
	private FUIButton mVoiceSwitchBtn;

	private FUILabel mInputHint;//输入框提示文字
	private FUILabel mTimeHint;//时间倒计时

	private UIInput mMessageIpt;//消息输入框

	private FUIScrollView[] mFScrollView;
	private Transform[] mPrefabs;

	private UIToggle[] mToggleArr;
	private GameObject[] mRedPoint;

	private Transform mTrans;
	private Transform mUserHeadPre;

	private ChatFaceView mChatFaceView;
	
	protected override void Awake() {
		base.Awake ();
		mTrans = transform;
		mUserHeadPre = ViewInfo.TransfDic["userHead"];

		Transform t;
		Transform root = mTrans.GetChild(0);
		int length = Enum.GetNames(typeof(GFChatType)).Length;

		t = root.Find("panelGroup");
		mFScrollView = new FUIScrollView[length];
		// Arrays are sized by the GFChatType count but filled by child count. If panelGroup has
		// fewer children, the extra slots stay null, and the event loop in Awake would then throw
		// on them.
		for (int i = 0; i < t.childCount; i++) {
			mFScrollView[i] = t.GetChild(i).GetComponent<FUIScrollView>();
		}

		t = root.Find("toggleGroup");
		mToggleArr = new UIToggle[length];
		mRedPoint = new GameObject[length];
		for (int i = 0; i < t.childCount; i++) {
			mToggleArr[i] = t.GetChild(i).GetComponent<UIToggle>();
			// The unread marker is taken by position as the third child of each toggle, so
			// reordering the toggle's children breaks this.
			mRedPoint[i] = mToggleArr[i].transform.GetChild(2).gameObject;
		}

		t = root.Find("prefabGroup");
		mPrefabs = new Transform[t.childCount];
		for (int i = 0; i < t.childCount; i++) {
			mPrefabs[i] = t.GetChild(i);
		}

		mSendBtn = Utils.FindObj<FUIButton>(root,"sendBtn");
		mEmojBtn = Utils.FindObj<FUIButton>(root,"faceBtn");
		mCloseBtn = Utils.FindObj<FUIButton>(root,"closeBtn");
		mInputHint = Utils.FindObj<FUILabel>(root,"chatIpt/hintValue");
		mTimeHint = Utils.FindObj<FUILabel>(root,"timeHint");
		
		mMessageIpt = root.Find("chatIpt").GetComponent<UIInput>();
		
		//初始化聊天
		GlobalEvent.add(eEventName.ChatFaceOnClick, AddEmojStrKeyToTalk);

		//FUISrollView初始化
		for (int i = 0; i < mFScrollView.Length; i++) {
			mFScrollView[i].AddEvent(eFUIScrollViewEvent.Init,InitItem);
			mFScrollView[i].AddEvent(eFUIScrollViewEvent.UpdateItem,UpdateItem);
		}
	}
	
	protected override void Start() {
		base.Start ();
		//初始化按钮事件
		mSendBtn.OnClickCallback = SendChatClickEvent;
		mEmojBtn.OnClickCallback = OpenEmojeChooseEvent;
		mCloseBtn.OnClickCallback = ExitThisUiEvent;
		mInputHint.text = Lang.get("inputText");

		EventDelegate.Add(mMessageIpt.onChange, () => {
			int count = mMessageIpt.value.Length;
			mInputHint.gameObject.SetActive (count <= 0);
			// Masked words are stripped on every change. Reassigning the value can raise onChange
			// again, which is harmless once the text is already clean.
			mMessageIpt.value = GameUtils.ReplaceMaskWord(mMessageIpt.value,"");
		});

		//选项卡初始化
		for (int i = 0; i < mToggleArr.Length; i++) {
			// The index is copied into a local so that each lambda keeps its own tab index rather
			// than the shared loop variable.
			int temp = i;
			UIToggle tge = mToggleArr[i];
			EventDelegate.Add(tge.onChange, 
				()=>{
				ToggleOnValueChangeEvent(tge, temp);
			});
		}

		//初始化监听
		AddEventListenerTarget (GlobalEvent.inst, eEventName.ServerWarNewChatMessage, onNewChatMessage);
		// Passing -1 asks the model to sort every channel before the first tab is shown.
		mModel.SortChat(-1);
		
		InitView();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy ();
		// The shared model's chat type is reset to the battle report on destroy, so the next panel
		// opens on the first tab.
		GuildDefinitelyModel.inst.chatType = GFChatType.BattlefieldReport;
		GlobalEvent.remove(eEventName.ChatFaceOnClick,AddEmojStrKeyToTalk);
		GlobalEvent.remove(eEventName.ServerWarNewChatMessage,onNewChatMessage);
	}
	
	#region 赋值初始化
	//InitView
	private void InitView () {
		ToggleOnValueChangeEvent (mToggleArr[0], 0);
	}
	
	private void PanelController (int index) {
		for (int i = 0; i < mFScrollView.Length; i++) {
			mFScrollView[i].gameObject.SetActive (i == index);
		}
	}
	#endregion
	#region 聊天
	private void AddEmojStrKeyToTalk (params object[] args) {
		string emojStrKey = args[0] as string;

		mMessageIpt.value += emojStrKey;
	}
	#endregion

	#region 接收新聊天消息
	private void onNewChatMessage(params object[] args) {
		// This marks the current channel as read before the unread markers are recomputed below.
		mModel.LookNewChatMessage(mChatType);

		if(args != null && args.Length > 0 && args[0] is ServerWarChatData) {
			ServerWarChatData data = args[0] as ServerWarChatData;
			// Type 0, the report channel, is never re-sorted when a message arrives.
			if( data.chatType != 0) mModel.SortChat((int)data.chatType);

			if(mChatType == data.chatType) {
				ChangeScrollView();
			}

			RedPointController (mChatType);
		} 
	}

	private void RedPointController (ServerWarModel.ChatType type) {
		// The loop runs from Report to School, so mRedPoint must hold at least School + 1 entries.
		for (ServerWarModel.ChatType i = ServerWarModel.ChatType.Report; i <= ServerWarModel.ChatType.School; i++) {
			if(type == i) {
				mRedPoint[(int)i].SetActive(false);
			}else {
				mRedPoint[(int)i].SetActive(mModel.NewMessageBy(i));
			}
		}
	}
	#endregion

	#region 选项卡选中
	private void ToggleOnValueChangeEvent (UIToggle tge, int index) {
		// NGUI raises onChange both for the toggle being turned off and the one being turned on.
		// Only the newly selected tab does any work.
		if (!tge.value)	return;

		mChatType = (ServerWarModel.ChatType) index;
		mModel.chatType = mChatType;

		mMessageIpt.value = string.Empty;

		ChatModeSet();
		PanelController (index);
		ChangeScrollView();
		CdTimeController();
		// With an empty argument array this only marks the channel read and skips the per-message
		// branch.
		onNewChatMessage(new object[0]);

		RedPointController (mChatType);
	}
	#endregion

	#region 聊天时间
	/// <summary>
	/// 检测CD时间
	/// </summary>
	private void CdTimeController () {
		float cdTime;
		switch (mChatType) {
		case ServerWarModel.ChatType.Report:
			DestroyITween ();
			SetWidgetState (false);
			break;
		case ServerWarModel.ChatType.Battleground:
			cdTime = mModel.GetBattlegroundCd ();
			// A countdown is resumed only for 0 < cd <= 10, which matches the 10-second cooldown
			// set after a send. Any other value re-enables input.
			if(cdTime > 0 && cdTime <= 10) {
				SetWidgetState (false);
				CheckChatCdTime (cdTime);
			}else {
				DestroyITween ();
				SetWidgetState (true);
			}
			break;
		case ServerWarModel.ChatType.School:
			cdTime = mModel.GetSchoolCd ();
			if(cdTime > 0 && cdTime <= 10) {
				SetWidgetState (false);
				CheckChatCdTime (cdTime);
			}else {
				DestroyITween ();
				SetWidgetState (true);
			}
			break;
		}
	}

	private void DestroyITween () {
		iTween itween = mTrans.GetComponent<iTween>();
		if(itween != null)
			UnityEngine.Object.Destroy (itween);
	}
	
	private void SetWidgetState (bool okSend) {
		mTimeHint.text = string.Empty;
		mInputHint.text = string.Empty;
		// The hint is shown only when sending is allowed.
		mInputHint.text = okSend ? Lang.get("inputText") : string.Empty;
		mMessageIpt.enabled = okSend;
		mMessageIpt.GetComponent<BoxCollider>().enabled = okSend;

		SetGrey (!okSend, mEmojBtn);
		SetGrey (!okSend, mSendBtn);
	}
	
	private void SendChatClickEvent (GameObject go) {
		if(ChatModel.inst.isVoiceModel) {
			ShowVoiceStateTips();
			return;
		}
		CloseEmojChooseWidgets ();

		if (!ChatModel.inst.CanChat) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("chat_canNotChat"), Vector3.zero);
			return;
		}

		if(UserInfoModel.inst.Lv < ChatModel.inst.ChatUserLvLimit) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("lvLimit"), Vector3.zero);
			return;
		}

		if (mMessageIpt.value.Equals(string.Empty) || mMessageIpt.value.Trim() == "") {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("chat_notEmpty"), Vector3.zero);
			return;
		}

		// && binds tighter than ||, so this reads as (School and school CD) or (Battleground and
		// battlefield CD).
		if(mChatType == ServerWarModel.ChatType.School && mModel.GetSchoolCd() > 0 || mChatType == ServerWarModel.ChatType.Battleground && mModel.GetBattlegroundCd() > 0) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("coldTime"), Vector3.zero);
			return;
		}
		
		if (ChatModel.inst.CheckEmoticon (mMessageIpt.value)) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("Army_tips19"), Vector3.zero);
			return;
		}

		// The emoji keys typed into the box are converted with DecodeFace before sending.
		string msg = ChatModel.inst.DecodeFace (mMessageIpt.value);

		// Input stays locked until SendChatSuccess starts the cooldown.
		mMessageIpt.enabled = false;
		mMessageIpt.GetComponent<BoxCollider>().enabled = false;
		mMessageIpt.isSelected = false;

		// The second argument selects the channel: 2 for school, 1 for battlefield. The Report tab
		// sends nothing.
		if(mChatType == ServerWarModel.ChatType.School) GameNetBase.getNet<ServerWarNet>().SendChatToCenter (new CallBack (SendChatSuccess), 2, 1, msg, UserInfoModel.inst.Uid);
		else if(mChatType == ServerWarModel.ChatType.Battleground) GameNetBase.getNet<ServerWarNet>().SendChatToCenter (new CallBack (SendChatSuccess), 1, 1, msg, UserInfoModel.inst.Uid);
	}

	/// <summary>
	/// 检测聊天CD的时间Controller
	/// </summary>
	/// <param name="cdTime">Cd time.</param>
	private void CheckChatCdTime (float cdTime) {
		if (cdTime > 0) {
			mInputHint.text = string.Empty;
			// Any typed draft is discarded while the cooldown runs.
			mMessageIpt.value = string.Empty;
		}
		DestroyITween ();
		// iTween counts down from cdTime to 0 over cdTime seconds, calling ChangeTime each frame.
		// For example, with cdTime 10, at 3.7 seconds left the label shows 3.
		iTween.ValueTo(gameObject, iTween.Hash("from", cdTime, "to", 0, "onupdate", "ChangeTime", "onupdateTarget", gameObject,"time",cdTime));
	}

	private void ChangeTime (float value) {
		// Truncation means the label shows 0 during the last fraction of a second, before value
		// reaches 0.
		int time = (int)value; 
		ChatModel.inst.CodeTimeTeam = value;
		if(value <= 0) {
			if(ChatModel.inst.isVoiceModel) base.ChatModeSet();
			else mInputHint.text = Lang.get("inputText");
			
			mTimeHint.text = "";

			SetGrey (false, mSendBtn);
			SetGrey (false, mEmojBtn);
			mMessageIpt.enabled = true;
			mMessageIpt.GetComponent<BoxCollider>().enabled = true;
		}else {
			mTimeHint.text = Lang.get("chatCode",time.ToString());
			mMessageIpt.enabled = false;
			mMessageIpt.GetComponent<BoxCollider>().enabled = false;
			mMessageIpt.isSelected = false;
		}
	}

	/// <summary>
	/// 置灰按钮
	/// </summary>
	/// <param name="isGrey">If set to <c>true</c> is grey.</param>
	/// <param name="btn">Button.</param>
	private void SetGrey (bool isGrey, FUIButton btn, CallBack<GameObject> callGrey = null) {
		UISprite sp = btn.GetComponent<UISprite> ();
		if (isGrey) {
			// A button whose sprite is already black is left untouched when greying.
			if(sp.color != Color.black) {
				if(callGrey == null) btn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
				else {
					// Passing a callback replaces the button's click handler, and it is not
					// restored when the button is ungreyed.
					btn.OnClickCallback = callGrey;
					btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
				}
			}
		} else {
			btn.SetBttonDisableState (UIButtonColor.State.Normal, false);
		}
	}
	#endregion

	#region 聊天的初始化
	private GameObject ChatMessageInit (ServerWarChatData data, Transform prefab, Transform parent) {
		// New list items are created from a prefab under the scroll view, then shown.
		ServerWarChatItem item = GetWidgets<ServerWarChatItem>(prefab, parent);
		item.InitWidgets (data, mUserHeadPre);
		GameObject go = item.gameObject;
		go.SetActive (true);
		return go;
	}

	private void ChatMessageUpdate (ServerWarChatData data, GameObject go) {
		ServerWarChatItem item = go.GetComponent<ServerWarChatItem>();
		item.UpdateWidgets (data);
	}
	#endregion
	#region 表情选择
	private void OpenEmojeChooseEvent (GameObject go) {
		if(ChatModel.inst.isVoiceModel) {
			ShowVoiceStateTips();
			return;
		}
		// The first press creates the emoji view at a fixed offset. Later presses call Close on
		// it.
		if (mChatFaceView == null) {
			mChatFaceView = GetWidgets<ChatFaceView> (ViewInfo.TransfDic["emoj"], mTrans);
			mChatFaceView.transform.localPosition = new Vector3(-300, 100, 0);
		} else {
			mChatFaceView.Close ();
		}
	}
	
	private void CloseEmojChooseWidgets () {
		if (mChatFaceView != null)
			mChatFaceView.Close();
	}
	#endregion
	private void ExitThisUiEvent (GameObject go) {
		CloseEmojChooseWidgets ();
		for (int i = 0; i < mFScrollView.Length; i++) {
			mFScrollView[i].RemoveEvent(eFUIScrollViewEvent.Init,InitItem);
			mFScrollView[i].RemoveEvent(eFUIScrollViewEvent.UpdateItem,UpdateItem);
		}
		TweenPosition tp = mTrans.GetChild(0).GetComponent<TweenPosition>();
		// Plays the open tween back to its start, then closes after the same duration so the
		// slide-out can finish.
		TweenPosition.Begin (mTrans.GetChild(0).gameObject, tp.duration, tp.from);
		DelayRun(tp.duration, ()=>{
			Close ();
		});
		// This notifies other views that the chat panel is closing.
		GlobalEvent.dispatch (eEventName.GDNewChat);
	}
	
	#region 未实现的私聊
	private void AddChat(ServerWarChatData chatData = null) {
		ServerWarChatData toChatData;
		if(chatData == null) {
			toChatData = mModel.GetNewChatBy(mChatType);
		} else {
			toChatData = chatData;
		}
		int type = (int)mChatType;

		mModel.SortChat(type);
		
		// Reloads the whole list rather than appending the one new message.
		mFScrollView[type].cleanAll();
		mFScrollView[type].reLoad(mModel.GetCount(mChatType));
	}
	#endregion
	
	private void ChangeScrollView() {
		int index = (int)mChatType;
		mFScrollView[index].cleanAll();
		mFScrollView[index].reLoad(mModel.GetCount(mChatType));
	}

	#region ui事件响应
	private void InitItem(params object[] args) {
		if(args == null) return;
		
		int clampIndex = (int)args[0];
		int index = (int)mChatType;
		// Indexes past the model's message count are ignored. Negative indexes are not checked
		// here.
		if(clampIndex >= mModel.GetCount(mChatType)) return;
		
		ServerWarChatData data = mModel.GetStrMessageBy(mChatType, clampIndex);
		// Report messages use the second prefab, and player channels use the first.
		if(mChatType != 0) {
			mFScrollView[index].nodeList[clampIndex] = ChatMessageInit (data, mPrefabs[0], mFScrollView[index].transform);
		} else {
			mFScrollView[index].nodeList[clampIndex] = ChatMessageInit (data,mPrefabs[1], mFScrollView[index].transform);
		}
	}
	
	private void UpdateItem(params object[] args) {
		if(args == null) return;
		
		int index = (int)mChatType;
		int clampIndex = (int)args[0];
		// Updates are ignored for indexes outside the list range.
		if(clampIndex >= mModel.GetCount(mChatType) || clampIndex < 0) return;
		
		GameObject go = (GameObject)args[1];
		
		ServerWarChatData data = mModel.GetStrMessageBy(mChatType, clampIndex);

		ChatMessageUpdate(data, go);
	}
	#endregion

	private void SendChatSuccess () {
		// This locks input before the 10-second cooldown restarts the countdown.
		SetWidgetState (false);
		if(mChatType == ServerWarModel.ChatType.School) {
			mModel.RestSchoolCd();
			CheckChatCdTime(10);
		}else if(mChatType == ServerWarModel.ChatType.Battleground) {
			mModel.RestBattlegroundCd();
			CheckChatCdTime(10);
		}
		desLab.text = string.Empty;
	}

	protected override void ChatModeSet () {
		base.ChatModeSet ();
		bool isVoice = ChatModel.inst.isVoiceModel;
		
		mMessageIpt.gameObject.SetActive(!isVoice);
		// Switching mode discards any typed draft.
		mMessageIpt.value = string.Empty;
	}

	//聊天相关
	public override void OnSendResponse () {
		base.OnSendResponse ();
		// A successful voice send starts the same cooldown as a text send.
		SendChatSuccess ();
	}
}
