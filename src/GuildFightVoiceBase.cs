/*
 * Base widget for guild-fight voice chat. It switches between keyboard and voice input and runs
 * push-to-record on the record button. While recording it mutes the audio listener and starts and
 * stops SDK recording. It announces recording with global events and listens for those same events
 * to show or hide a seconds-left countdown. Awake finds the child widgets and resets the shared
 * voice flag, and Start then wires the handlers and draws the initial mode. Subclasses choose
 * mChatType and override OnSendResponse to react to sent voice messages.
 */
using UnityEngine;

public class GuildFightVoiceBase : BaseViewWidgets
{
	protected FUIButton exe;
	protected GameObject mRecordBtn;
	protected FUILabel desLab;
	/// <summary>
	/// Set only when a press actually started recording, so a release after a blocked press does
	/// nothing.
	/// </summary>
	private bool  isRecording ;
	/// <summary>
	/// Seconds counted since the countdown started; the label shows RECORD_TIME minus this.
	/// </summary>
	private int mVoiceTime;
	private GameObject mVoiceTips;
	private FUILabel mVoiceLab;

	/// <summary>
	/// Chooses which cooldown blocks recording and which hint ChatModeSet shows; this class never
	/// assigns it.
	/// </summary>
	protected GFChatType mChatType;
	protected GuildFightModel mGFModel;

	protected override void  Awake ()
	{
		base.Awake ();
		var tf = transform;
		exe = find<FUIButton>(tf,"Content/voiceSwitch");
		mRecordBtn = find<Transform>(tf,"Content/recordBtn").gameObject;
		desLab = find<FUILabel>(tf,"Content/DefLab");
		mVoiceTips = transform.Find("Content/VoiceTips").gameObject;
		mVoiceLab = find<FUILabel>(mVoiceTips,"Countdown");
		mGFModel = GuildFightModel.inst;
		// Every widget opens in keyboard mode because the shared flag is cleared here, before
		// Start calls ChatModeSet.
		ChatModel.inst.isVoiceModel = false;
	}

	protected override void  Start ()
	{
		base.Start ();
		exe.OnClickCallback =  OnVoiceSwitchClick;
		UIEventListener.Get (mRecordBtn ).onPress = OnRecordPress;
		ChatModeSet();
		// A completed recording and a successful upload both route to OnRecordVoiceEnd, so the
		// countdown closes on whichever arrives.
		AddEventListenerTarget (GlobalEvent.inst,eEventName.VoiceMsgSendResponse,_onSendResponse,false,false);
		AddEventListenerTarget (GlobalEvent.inst,eEventName.RecordVoiceBegin,OnRecordVoiceBegin,false,false);
		AddEventListenerTarget (GlobalEvent.inst,eEventName.RecordVoiceEnd,OnRecordVoiceEnd,false,false);
		AddEventListenerTarget (GlobalEvent.inst,eEventName.RecordAudioSucces,OnRecordVoiceEnd,false,false);
	}
		
	/// <summary>
	/// Voice mode shows the record button and a keyboard icon to switch back, and keyboard mode
	/// hides the button and clears the hint. For Battleground and Guild the recording hint is
	/// written only when that cooldown is zero or less; otherwise desLab keeps its previous text.
	/// </summary>
	protected virtual void  ChatModeSet ()
	{
		UISprite toggle = exe.GetComponent<UISprite>();
		if(ChatModel.inst.isVoiceModel){//语音
			mRecordBtn.SetActive(true);
			exe.transform.Find("keyboard").gameObject.SetActive(true);
			exe.transform.Find("mic").gameObject.SetActive(false);
			switch (mChatType)
			{
				case GFChatType.BattlefieldReport: 
					desLab.text = Lang.get("GuildFight_Apply_Hint28"); 
					break;
				case GFChatType.Battleground: 
					if (mGFModel.BattlegroundCdTime <= 0)
						desLab.text= Lang.get("chat_recordTips1",ChatModel.RECORD_TIME.ToString()); 
					break;
				case GFChatType.Guild:
					if (mGFModel.GuildCdTime <= 0)
						desLab.text= Lang.get("chat_recordTips1",ChatModel.RECORD_TIME.ToString()); 
					break;
			}
		}else{
			mRecordBtn.SetActive(false);
			exe.transform.Find("keyboard").gameObject.SetActive(false);
			exe.transform.Find("mic").gameObject.SetActive(true);
			desLab.text = string.Empty;
		}
	}

	/// <summary>
	/// On press, recording is refused for BattlefieldReport and while the channel's cooldown is
	/// positive. On release, recording stops only if isRecording shows it really started.
	/// </summary>
	protected virtual void OnRecordPress(GameObject o, bool isPress){
		if (isPress) 
		{
			if (mChatType == GFChatType.BattlefieldReport) return;
			//check
			if (mChatType == GFChatType.Battleground)
				if (mGFModel.BattlegroundCdTime > 0)
					return;
			//cd
			if (mChatType == GFChatType.Guild)
				if (mGFModel.GuildCdTime > 0)
					return;
		
			//这里静音，如果阴间SDK录音好使了，就好了
			ChatModel.inst.beforeAudioVolume = AudioListener.volume;
			AudioListener.volume = 0;
			isRecording = true;
			SDKHandler.inst.startRecordVedio(ChatModel.CHAT_AUDIO_SERVER+"/sgame_center/center_chat/center_chat_port_android",
				ChatModel.CHAT_AUDIO_SERVER+"/sgame_center/center_chat/center_chat_port_ios",ChatModel.RECORD_QUALITY,ChatModel.RECORD_TIME);
			GlobalEvent.dispatch(eEventName.RecordVoiceBegin);
			Log.l("开始录了");

			if(desLab)desLab.text=Lang.get("chat_recordTips2");
		} 
		else 
		{
			// Release after a refused press returns here, so the saved volume is not reapplied and
			// the SDK is not told to stop.
			if (!isRecording) return;
			AudioListener.volume = ChatModel.inst.beforeAudioVolume;
			isRecording = false;
			SDKHandler.inst.stopRecordVedio();
			GlobalEvent.dispatch(eEventName.RecordVoiceEnd);
			Log.l("不球录了");
			if(desLab)desLab.text= Lang.get("chat_recordTips1",ChatModel.RECORD_TIME.ToString());
		}
	}

	/// <summary>
	/// Shows the tip with an empty label, zeroes the counter and registers UpdateVoiceTime with
	/// SetTimeout to drive the countdown.
	/// </summary>
	private void OnRecordVoiceBegin (params object[] args) {
		mVoiceTips.SetActive(true);
		mVoiceTime = 0;
		mVoiceLab.setText(string.Empty);
		SetTimeout.add (1,UpdateVoiceTime, false, true);
	}
	
	/// <summary>
	/// Each tick adds one; with RECORD_TIME 60 the ticks show 59, 58 … 0, and the 61st tick
	/// unregisters itself. The Unity null check unregisters the callback once this widget is
	/// destroyed.
	/// </summary>
	void UpdateVoiceTime(){
		if (this) {
			mVoiceTime ++;
			if(mVoiceTime > ChatModel.RECORD_TIME){
				SetTimeout.remove(UpdateVoiceTime);
			}else{
				mVoiceLab.setText((ChatModel.RECORD_TIME - mVoiceTime).ToString());
			}
		}else
			SetTimeout.remove(UpdateVoiceTime);
	}
	
	private void OnRecordVoiceEnd(params object[] args)
	{
		// Stops the countdown before hiding it so no further ticks write to the hidden label.
		SetTimeout.remove(UpdateVoiceTime);
		mVoiceTips.SetActive(false);
	}

	protected virtual void  OnVoiceSwitchClick (GameObject o )
	{
		// Closes the emoji panel first, then flips the shared mode and redraws.
		GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
		ChatModel.inst.isVoiceModel = !ChatModel.inst.isVoiceModel;
		ChatModeSet();
	}

	protected virtual void  ShowVoiceStateTips()
	{
		if (ChatModel.inst.isVoiceModel)
			GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("chat_voiceInputTips2"));
	}
	//发送回应
	public virtual void OnSendResponse(){}

	//发送响应接口
	private void _onSendResponse (params object[] args ) {
		OnSendResponse();
	}
}
