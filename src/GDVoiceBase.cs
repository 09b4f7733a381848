/*
 * Switches a chat input panel between text and voice mode and runs push-to-talk recording. The
 * mode flag lives on ChatModel.inst, so every widget reads the same value, and Awake resets it to
 * text mode. A press that passes the chat-type and cooldown checks mutes audio, starts the SDK
 * recorder and dispatches RecordVoiceBegin, whose handler here shows a countdown. Release
 * dispatches RecordVoiceEnd, which stops the countdown and hides the tips.
 */
using UnityEngine;

public class GDVoiceBase : BaseViewWidgets
{
    protected FUIButton evn;
    protected GameObject mRecordBtn;
    protected FUILabel desLab;
    /// <summary>
    /// Set only when a press actually started recording, so a release after a rejected press does
    /// nothing.
    /// </summary>
    private bool isRecording = false; //录音按钮是否为按下状态
    private int mVoiceTime = 0;
    private GameObject mVoiceTips;
    private FUILabel mVoiceLab;

    protected GFChatType mChatType;

    protected GuildDefinitelyModel mGFModel;
    protected override void Awake()
    {
        base.Awake();
        evn = this.find<FUIButton>(transform, "Content/voiceSwitch");
        mRecordBtn = this.find<Transform>(transform, "Content/recordBtn").gameObject;
        desLab = this.find<FUILabel>(transform, "Content/DefLab");

        mVoiceTips = transform.Find("Content/VoiceTips").gameObject;
        mVoiceLab = this.find<FUILabel>(mVoiceTips, "Countdown");

        mGFModel = GuildDefinitelyModel.inst;

        ChatModel.inst.isVoiceModel = false;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        evn.OnClickCallback = OnVoiceSwitchClick;

        UIEventListener.Get(mRecordBtn).onPress = OnRecordPress;

        ChatModeSet();

        AddEventListenerTarget(GlobalEvent.inst, eEventName.VoiceMsgSendResponse, _onSendResponse);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd);

        // The recording-success event reuses the end handler, so the countdown also stops when the
        // SDK reports a finished recording.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordVoiceEnd);
    }

    protected virtual void ChatModeSet()
    {
        UISprite u = evn.GetComponent<UISprite>();
        if (ChatModel.inst.isVoiceModel)
        {
            mRecordBtn.SetActive(true);
            evn.transform.Find("keyboard").gameObject.SetActive(true);
            evn.transform.Find("mic").gameObject.SetActive(false);
            // In voice mode the hint depends on chat type; for Battleground and Guild it is
            // written only when the matching cooldown has run out, otherwise the label keeps its
            // previous text.
            switch(mChatType)
            {
                case GFChatType.BattlefieldReport:
                    desLab.text = Lang.get("GuildFight_Apply_Hint29");
                    break;
                case GFChatType.Battleground:
                    if (mGFModel.BattlegroundCdTime <= 0f)
                        desLab.text = Lang.get("chat_recordTips1",ChatModel.RECORD_TIME.ToString());
                    break;
                case GFChatType.Guild:
                    if(mGFModel.GuildCdTime <= 0f)
                        desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
                    break;
            }
        }
        else
        {
            mRecordBtn.SetActive(false);
            evn.transform.Find("keyboard").gameObject.SetActive(false);
            evn.transform.Find("mic").gameObject.SetActive(true);
            desLab.text = string.Empty;
        }
    }

    protected virtual void OnRecordPress(GameObject o, bool isPress)
    {
        if (isPress)
        {
            // Battlefield reports never record, and Battleground or Guild chat refuse while their
            // cooldown is above zero; returning here leaves isRecording false, so the matching
            // release is ignored too.
            if (mChatType == GFChatType.BattlefieldReport) return;
            if (mChatType == GFChatType.Battleground && mGFModel.BattlegroundCdTime > 0f) return;
            if (mChatType == GFChatType.Guild && mGFModel.GuildCdTime > 0f) return;
            // The current listener volume is stored on ChatModel before muting so the release
            // branch can put it back.
            ChatModel.inst.beforeAudioVolume = AudioListener.volume;
            AudioListener.volume = 0;
            isRecording = true;
            SDKHandler.inst.startRecordVedio(ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_android",
                                             ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_ios",
                                            ChatModel.RECORD_QUALITY,
                                            ChatModel.RECORD_TIME);
            GlobalEvent.dispatch(eEventName.RecordVoiceBegin);

            Log.l("开始录了");

            if (desLab)
                desLab.text = Lang.get("chat_recordTips2");
        }
        else
        {
            if (!isRecording) return;
            
            AudioListener.volume = ChatModel.inst.beforeAudioVolume;

            isRecording = false;
            SDKHandler.inst.stopRecordVedio();
            GlobalEvent.dispatch(eEventName.RecordVoiceEnd);
            Log.l("不球录了");
            if (desLab)
                desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
        }
    }

    //语音按钮按下，开始录音状态
    void OnRecordVoiceBegin(params object[] args)
    {
        mVoiceTips.SetActive(true);
        mVoiceTime = 0;

        mVoiceLab.setText(string.Empty);

        // Schedules UpdateVoiceTime after one second; it cancels its own timeout once the count
        // passes RECORD_TIME or the widget is gone.
        SetTimeout.add(1f, UpdateVoiceTime, false, true);
    }

    void UpdateVoiceTime()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // timer that outlives the widget removes itself instead of touching destroyed labels.
        if (this != null)
        {
            // Example with RECORD_TIME 60: the first tick shows 59, the sixtieth shows 0, and the
            // sixty-first removes the timeout without changing the label.
            mVoiceTime++;
            if (mVoiceTime > ChatModel.RECORD_TIME)
            {
                SetTimeout.remove(UpdateVoiceTime);
                return;
            }
            mVoiceLab.setText((ChatModel.RECORD_TIME - mVoiceTime).ToString());
        }
        else
        {
            SetTimeout.remove(UpdateVoiceTime);
        }
    }

    //Button按下结束，语音结束状态
    void OnRecordVoiceEnd(params object[] args)
    {
        SetTimeout.remove(UpdateVoiceTime);

        mVoiceTips.SetActive(false);
    }

    protected virtual void OnVoiceSwitchClick(GameObject o)
    {
        GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
        // Flipping the shared flag affects every widget reading ChatModel.inst.isVoiceModel, but
        // only this one is redrawn by the next call.
        ChatModel.inst.isVoiceModel = !ChatModel.inst.isVoiceModel;

        ChatModeSet();
    }

    //语音模式输入时跳出提示信息
    protected virtual void ShowVoiceStateTips()
    {
        if (ChatModel.inst.isVoiceModel)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_voiceInputTips2"));
    }

    public virtual void OnSendResponse() { }

    /// <summary>
    /// Adapts the global event's params signature to the parameterless virtual hook that subclasses
    /// override.
    /// </summary>
    private void _onSendResponse(params object[] args)
    {
        OnSendResponse();
    }
}
