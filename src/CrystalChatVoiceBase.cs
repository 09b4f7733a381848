/*
 * Provides a hold-to-record voice input for crystal battle chat, switching between text and voice
 * modes through a flag on the shared ChatModel. Pressing the record button mutes game audio,
 * starts recording through SDKHandler and dispatches RecordVoiceBegin. Releasing it restores the
 * volume and dispatches RecordVoiceEnd. Those global events drive a per-second countdown label. A
 * RecordAudioSucces event carrying the upload path and duration sends the clip through
 * CrystalBattleNet. Subclasses set m_ChatType and can override ChatModeSet, OnRecordPress and
 * OnSendResponse.
 */
using System;

using UnityEngine;

public class CrystalChatVoiceBase : BaseViewWidgets
{
    protected FUIButton mVoiceSwitchBtn;

    protected GameObject mRecordBtn;
    protected FUILabel desLab;

    /// <summary>
    /// Set only when a press actually started a recording, so the release branch can ignore
    /// releases whose press was rejected by a cooldown.
    /// </summary>
    bool isRecording;
    /// <summary>
    /// Seconds counted since RecordVoiceBegin; reset there and advanced by UpdateVoiceTime.
    /// </summary>
    protected int mVoiceTime;
    GameObject mVoiceTips;
    FUILabel mVoiceLab;

    protected CrystalChatType m_ChatType = CrystalChatType.BattleGround;

    protected CrystalBattleModel m_Model = null; 
    protected override void Awake()
    {
        base.Awake();

        mVoiceSwitchBtn = this.find<FUIButton>("Content/voiceSwitch");
        mRecordBtn = this.find<Transform>("Content/recordBtn").gameObject;
        desLab = this.find<FUILabel>("Content/DefLab");
        mVoiceTips = transform.Find("Content/VoiceTips").gameObject;
        mVoiceLab = mVoiceTips.find<FUILabel>("Countdown");

        m_Model = CrystalBattleModel.Inst;

        // Resets the shared voice flag so each newly created widget opens in text mode; Start then
        // calls ChatModeSet to draw that state.
        ChatModel.inst.isVoiceModel = false;
    }

    protected override void Start()
    {
        base.Start();


        mVoiceSwitchBtn.OnClickCallback = OnVoiceSwitchClick;
        UIEventListener.Get(mRecordBtn).onPress = OnRecordPress;

        ChatModeSet();

        AddEventListenerTarget(GlobalEvent.inst, eEventName.VoiceMsgSendResponse, _onSendResponse);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordVoiceSuccess);
    }

	protected virtual void ChatModeSet()
    {
        UISprite sprite = mVoiceSwitchBtn.GetComponent<UISprite>();

        // Voice mode shows the record button and the keyboard icon; text mode hides the record
        // button, shows the mic icon and clears the hint.
        if (ChatModel.inst.isVoiceModel)
        {
            mRecordBtn.SetActive(true);

            mVoiceSwitchBtn.transform.Find("keyboard").gameObject.SetActive(true);
            mVoiceSwitchBtn.transform.Find("mic").gameObject.SetActive(false);

            switch (m_ChatType)
            {
                case CrystalChatType.BattleGround:
                    // While the channel's cooldown is running the hint is left as it was rather
                    // than replaced; the Command case has no cooldown check.
                    if(m_Model.BattleGroundChatCD <= 0)
                        desLab.text = Lang.get("chat_recordTips1",ChatModel.RECORD_TIME.ToString());
                    break;
                case CrystalChatType.Army:
                    if (m_Model.ArmyChatCD <= 0)
                        desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
                    break;
                case CrystalChatType.Command:
                     desLab.text = Lang.get("GuildFightCrystal_Battle_Chat_Voice__Command_Tips_Apply_Hint28");
                     break;
            }
           
        }
        else
        {
            mRecordBtn.SetActive(false);
            mVoiceSwitchBtn.transform.Find("keyboard").gameObject.SetActive(false);
            mVoiceSwitchBtn.transform.Find("mic").gameObject.SetActive(true);
            desLab.text = string.Empty;
        }
    }

	protected virtual void OnRecordPress(GameObject o, bool isPress)
    {
        if (isPress)
        {

            
            // A press during the current channel's cooldown returns before isRecording is set, so
            // the matching release also does nothing. Command chat has no cooldown gate here.
            if (m_ChatType == CrystalChatType.BattleGround && m_Model.BattleGroundChatCD > 0 )
                return;

            if (m_ChatType == CrystalChatType.Army && m_Model.ArmyChatCD > 0)
                return;

            // The listener volume is stored on ChatModel before muting so the release branch can
            // put it back.
            ChatModel.inst.beforeAudioVolume = AudioListener.volume;
            AudioListener.volume = 0;

            isRecording = true;
            SDKHandler.inst.startRecordVedio(ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_android", ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_ios", ChatModel.RECORD_QUALITY, ChatModel.RECORD_TIME);

            GlobalEvent.dispatch(eEventName.RecordVoiceBegin);

            Log.l("开始录了");

            if (desLab)
                desLab.text = Lang.get("chat_recordTips2");
        }
        else
        {
            //防止松手时，还没开始就调取消
            if (!isRecording)
                return;

            AudioListener.volume = ChatModel.inst.beforeAudioVolume;

            isRecording = false;           
            SDKHandler.inst.stopRecordVedio();

            GlobalEvent.dispatch(eEventName.RecordVoiceEnd);
            Log.l("不球录了");

            if (desLab)
                desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
        }
    }

    void OnRecordVoiceBegin(params object[] args)
    {
        mVoiceTips.SetActive(true);
        mVoiceTime = 0;
        mVoiceLab.setText(string.Empty);

        // UpdateVoiceTime keeps running until it removes itself, or until the end or success
        // handler removes it.
        SetTimeout.add(1, UpdateVoiceTime, false, true);
    }

    /// <summary>
    /// Advances the countdown by one per call. With RECORD_TIME 60, the first call shows 59, the
    /// sixtieth shows 0 and the sixty-first removes the timer without touching the label.
    /// </summary>
    void UpdateVoiceTime()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // timer that outlives the widget unregisters itself instead of writing to destroyed
        // labels.
        if (this != null)
        {
            mVoiceTime++;

            if (mVoiceTime > ChatModel.RECORD_TIME)
                SetTimeout.remove(UpdateVoiceTime);
            else
                mVoiceLab.setText((ChatModel.RECORD_TIME - mVoiceTime).ToString());
        }
        else
            SetTimeout.remove(UpdateVoiceTime);    
    }

    void OnRecordVoiceEnd(params object[] args)
    {
        SetTimeout.remove(UpdateVoiceTime);
        mVoiceTips.SetActive(false);
    }

    void OnRecordVoiceSuccess(params object[] args)
    {
        // Expects args[0] as the uploaded audio path and args[1] as a boxed int duration; shorter
        // argument lists are ignored, and a second value that is not an int throws on the cast.
        if (args.Length < 2)
            return;
        String serverPath = args[0].ToString();
        int audioTime = (int)args[1];


        // Reads the channel from the model's current chat type, not from this widget's m_ChatType.
        // Command chat sends nothing here but still hides the tips below.
        if (CrystalBattleModel.Inst.m_CurrentChatType != CrystalChatType.Command)
        {
            Log.l("===================>> 水晶战场 聊天录音成功");
            GameNetBase.getNet<CrystalBattleNet>().SendChat((int)CrystalBattleModel.Inst.m_CurrentChatType, serverPath, audioTime, () =>
            {
                // Completion is broadcast globally, so every listening widget reaches its
                // OnSendResponse through _onSendResponse.
                GlobalEvent.dispatch(eEventName.VoiceMsgSendResponse);               
            });
        }


        SetTimeout.remove(UpdateVoiceTime);
        mVoiceTips.SetActive(false);
    }
    protected virtual void OnVoiceSwitchClick(GameObject o)
    {
        // The face panel is closed before the mode flips; ChatModeSet then redraws from the
        // toggled shared flag.
        GlobalEvent.dispatch(eEventName.ChatFaceViewClose);  

        ChatModel.inst.isVoiceModel = !ChatModel.inst.isVoiceModel;
        ChatModeSet();
    }

    protected virtual void ShowVoiceStateTips()
    {
        if(ChatModel.inst.isVoiceModel)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_voiceInputTips2"));
    }

	private void _onSendResponse(params object[] args)
	{
		OnSendResponse();
	}

    /// <summary>
    /// Empty hook that runs after a voice message send completes; subclasses override it.
    /// </summary>
    public virtual void OnSendResponse()
    {
        
    }

}
