/*
 * Chat widget base that switches between text and voice input and records voice while the record
 * button is held. Pressing mutes the audio listener, starts an SDK recording and broadcasts
 * RecordVoiceBegin; releasing restores the volume, stops it and broadcasts RecordVoiceEnd. Those
 * events come back through GlobalEvent to show and hide a countdown tip that SetTimeout ticks. The
 * voice/text flag lives on the shared ChatModel, so ChatModeSet must run after every flip.
 * Subclasses set mChatType and can override the mode setup and the send-response hook.
 */
using UnityEngine;

public class ServerWarVoiceBase : BaseViewWidgets {
	// 功能按钮
	protected FUIButton ged; // 语音切换

	protected GameObject mRecordBtn;
	protected FUILabel desLab;

	// 是否正在录音
	private bool isRecording = false;
	// 录音时间伐
	private int mVoiceTime;
	private GameObject mVoiceTips;
	private FUILabel mVoiceLab;
	
	protected ServerWarModel.ChatType mChatType;

	protected ServerWarModel mModel;

	protected override void Awake () {
	base.Awake ();
		ged = find<FUIButton> (transform,"Content/voiceSwitch");
		 mRecordBtn = find<Transform>(transform,"Content/recordBtn").gameObject;
		desLab = find<FUILabel> (transform,"Content/DefLab");
		
		mVoiceTips = transform.Find("Content/VoiceTips").gameObject;
		mVoiceLab = find<FUILabel>(mVoiceTips,"Countdown");
		
		mModel = ServerWarModel.inst;
		
		// Reset on every Awake, so the first ChatModeSet call in Start draws text mode.
		ChatModel.inst.isVoiceModel = false;
	}


	protected override void Start(){
		base.Start ();
		// 语音按钮点击回调
		ged.OnClickCallback = OnVoiceSwitchClick;
		
		// 录音按钮按下回调
		UIEventListener.Get (mRecordBtn).onPress = OnRecordPress;
		
		// 子类可覆写模式设置
		ChatModeSet();
		
		// The Begin and End handlers also catch the events this widget dispatches itself in
		// OnRecordPress. RecordAudioSucces uses the same end handler as RecordVoiceEnd.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.VoiceMsgSendResponse, _onSendResponse, false); // 发送成功
		AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin, false);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd, false);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordVoiceEnd, false);
	}

	// 界面模式设置 > 输入模式 : OR 语音模式
	protected virtual void ChatModeSet() {
		UISprite sp = ged.GetComponent<UISprite>();
		if(ChatModel.inst.isVoiceModel) {
			mRecordBtn.SetActive(true);
			ged.transform.Find("keyboard").gameObject.SetActive(true);
			ged.transform.Find("mic").gameObject.SetActive(false);
			
			// Report only shows a hint. Battleground and School show the record tip only when
			// their cooldown is zero or less; otherwise desLab keeps its previous text.
			if(mChatType == ServerWarModel.ChatType.Report) {
				desLab.text = Lang.get("GuildFight_Apply_Hint28");
			}else if(mChatType == ServerWarModel.ChatType.Battleground) {
				if(mModel.GetBattlegroundCd() <= 0) desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
			}else if(mChatType == ServerWarModel.ChatType.School) {
				if(mModel.GetSchoolCd() <= 0) desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
			}
		}else {
			mRecordBtn.SetActive(false);
			ged.transform.Find("keyboard").gameObject.SetActive(false);
			ged.transform.Find("mic").gameObject.SetActive(true);
			desLab.text = string.Empty;
		}
	}
	
	// 录音按钮被按下 & 弹起时都会执行这个方法
	protected virtual void OnRecordPress(GameObject o, bool isPress)
	{
		if(isPress) {
			if(mChatType == ServerWarModel.ChatType.Report) return;
			// && binds tighter than ||, so each cooldown is checked only for its own chat type.
			// For example, a Battleground cooldown of 5 ignores the press, while 0 lets recording
			// start.
			if(mChatType == ServerWarModel.ChatType.Battleground && mModel.GetBattlegroundCd() > 0 || mChatType == ServerWarModel.ChatType.School && mModel.GetSchoolCd() > 0) return ;
			
			// The volume is saved before muting so the release branch can put it back.
			ChatModel.inst.beforeAudioVolume = AudioListener.volume;
			AudioListener.volume = 0;
			isRecording = true;
			SDKHandler.inst.startRecordVedio(ChatModel.CHAT_AUDIO_SERVER+"/sgame_center/center_chat/center_chat_port_android",ChatModel.CHAT_AUDIO_SERVER+"/sgame_center/center_chat/center_chat_port_ios", ChatModel.RECORD_QUALITY, ChatModel.RECORD_TIME);
			GlobalEvent.dispatch (eEventName.RecordVoiceBegin);
			Log.l ("开始录了");
			if(desLab) desLab.text = Lang.get("chat_recordTips2");
		}else {
			// A release after a refused press must not restore a volume that was never saved or
			// stop a recording that never started.
			if(!isRecording)
				return;
			
			AudioListener.volume = ChatModel.inst.beforeAudioVolume;
			isRecording = false;
			SDKHandler.inst.stopRecordVedio();
			GlobalEvent.dispatch (eEventName.RecordVoiceEnd);
			Log.l ("不球录了");
			if(desLab) desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
		}
	}
	private void OnRecordVoiceBegin (params object[] args) {
		mVoiceTips.SetActive(true);
		// With RECORD_TIME at 60, the first tick shows 59 and tick 60 shows 0. Tick 61 removes the
		// timer.
		mVoiceTime = 0;
		mVoiceLab.setText(string.Empty);
		SetTimeout.add(1, UpdateVoiceTime, false, true);
	}
	
	private void UpdateVoiceTime () {
		// Unity's overloaded comparison is false once the widget is destroyed, so the timer
		// unregisters itself instead of touching dead labels.
		if (this != null) {
			mVoiceTime++;
			if(mVoiceTime > ChatModel.RECORD_TIME) {
				SetTimeout.remove(UpdateVoiceTime, false);
				return;
			}else {
				mVoiceLab.setText((ChatModel.RECORD_TIME - mVoiceTime).ToString());
			}
		} else {
			SetTimeout.remove(UpdateVoiceTime, false);
		}
	}
	
	private void OnRecordVoiceEnd (params object[] args) {
		SetTimeout.remove(UpdateVoiceTime, false);
		mVoiceTips.SetActive(false);
	}
	
	// 语音模式 之间的切换
	protected virtual void OnVoiceSwitchClick(GameObject o) {
		// Any open face view is closed before the shared flag flips and the layout is redrawn.
		GlobalEvent.dispatch (eEventName.ChatFaceViewClose);
		ChatModel.inst.isVoiceModel = !ChatModel.inst.isVoiceModel;
		ChatModeSet();
	}
	
	// 语音模式下进行文本操作时给予提示
	protected virtual void ShowVoiceStateTips() {
		// Does nothing in text mode.
		if(ChatModel.inst.isVoiceModel)
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("chat_voiceInputTips2"));
	}
	
	// 子类实现
	public virtual void OnSendResponse () {

	}
	
	// 发送回来的处理
	private void _onSendResponse (params object[] args) {
		// Forwards the event to the parameterless virtual hook, so subclasses don't need to match
		// the params signature.
		OnSendResponse();
	}
}
