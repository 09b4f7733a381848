/*
 * Base for chat panels that switch between text and voice input. Awake finds the voice toggle and
 * the record button, and Start wires them, applies the current mode through ChatModeSet and
 * listens for VoiceMsgSendResponse. The mode flag lives in ChatModel.inst.isVoiceModel and is
 * shared by every panel. The cooldown timer is chosen by channelType, CodeTime for world and
 * CodeTimeTeam for team, so subclasses must set channelType before Start. desLab is optional; when
 * a subclass assigns it, it carries the mode prompt and the recording tips.
 */
using UnityEngine;

public class VoiceBaseWidget : BaseViewWidgets
{
    protected FUIButton mVoiceSwitchBtn;
    protected GameObject mRecordBtn;
    protected FUILabel desLab;
    /// <summary>
    /// True only between a press that started recording and its release, so a release without a
    /// started recording does nothing.
    /// </summary>
    private bool isRecording;
    protected ChatModel.ChatChannel channelType;

    protected override void Awake()
    {
        base.Awake();
        mVoiceSwitchBtn = find<FUIButton>(transform, "Center/voiceSwitch");
        mRecordBtn = find<Transform>(transform, "Center/recordBtn").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mVoiceSwitchBtn.OnClickCallback = OnVoiceSwitchClick;
        UIEventListener.Get(mRecordBtn).onPress = OnRecordPress;
        ChatModeSet();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.VoiceMsgSendResponse, _onSendResponse);
    }

    protected virtual void ChatModeSet()
    {
        // Voice mode shows the record button and the keyboard icon, and text mode shows the mic
        // icon. The prompt is rewritten only when the channel's cooldown is not running, so a
        // countdown already shown in desLab is left in place.
        UISprite _btnImage = mVoiceSwitchBtn.GetComponent<UISprite>();
        if (ChatModel.inst.isVoiceModel)
        { // 当前语音录入状态
            mRecordBtn.SetActive(true);
            mVoiceSwitchBtn.transform.Find("keyboard").gameObject.SetActive(true);
            mVoiceSwitchBtn.transform.Find("mic").gameObject.SetActive(false);
            if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_WORLD && ChatModel.inst.CodeTime <= 0 && desLab)
                desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
            else if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_TEAM && ChatModel.inst.CodeTimeTeam <= 0 && desLab)
                desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
        }
        else {
            mRecordBtn.SetActive(false);
            mVoiceSwitchBtn.transform.Find("keyboard").gameObject.SetActive(false);
            mVoiceSwitchBtn.transform.Find("mic").gameObject.SetActive(true);
            if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_WORLD && ChatModel.inst.CodeTime <= 0 && desLab)
                desLab.text = Lang.get("inputText");
            else if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_TEAM && ChatModel.inst.CodeTimeTeam <= 0 && desLab)
                desLab.text = Lang.get("inputText");
        } //当前文字输入状态
    }

    protected virtual void OnRecordPress(GameObject o, bool isPress){
        if (isPress)
        {
            // Presses during the channel's cooldown start nothing, and isRecording stays false, so
            // the matching release is ignored as well.
            if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_WORLD && ChatModel.inst.CodeTime > 0) return;
            if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_TEAM && ChatModel.inst.CodeTimeTeam > 0) return;
            // Game audio is muted while recording; the previous volume is kept in the model and
            // restored on release.
            ChatModel.inst.beforeAudioVolume = AudioListener.volume;
            AudioListener.volume = 0;
            isRecording = true;
            // Starts the SDK recording with one upload endpoint for each platform, plus the
            // quality and maximum length from ChatModel.
            SDKHandler.inst.startRecordVedio(ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_android",
                                                ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_ios",
                                                ChatModel.RECORD_QUALITY,
                                                ChatModel.RECORD_TIME);
            GlobalEvent.dispatch(eEventName.RecordVoiceBegin);
            Log.l("开始录了");
            if (desLab) desLab.text = Lang.get("chat_recordTips2");
        }
        else
        {
            if (!isRecording)
                return;
            AudioListener.volume = ChatModel.inst.beforeAudioVolume;
            isRecording = false;
            SDKHandler.inst.stopRecordVedio();
            GlobalEvent.dispatch(eEventName.RecordVoiceEnd);
            Log.l("不球录了");
            if (desLab) desLab.text = Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString());
        }
    }
    protected virtual void OnVoiceSwitchClick(GameObject o){
        // Closes the emoticon panel, flips the shared mode flag and re-applies the layout for the
        // new mode.
        GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
        ChatModel.inst.isVoiceModel = !ChatModel.inst.isVoiceModel;
        ChatModeSet();
    }

    protected virtual void ShowVoiceStateTips()
    {
        // Only voice mode shows the tip; text-only buttons call this when pressed in the wrong
        // mode.
        if (ChatModel.inst.isVoiceModel)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_voiceInputTips2"));
    }

    public virtual void OnSendResponse()
    {
        // Restarts the cooldown for this panel's channel from the model's configured length; any
        // other channel leaves both timers unchanged.
        if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_WORLD)
            ChatModel.inst.CodeTime = ChatModel.inst.CodeWorldTime;
        if (channelType == ChatModel.ChatChannel.CHAT_CHANNEL_TEAM)
            ChatModel.inst.CodeTimeTeam = ChatModel.inst.CodeTeamTime;
    }

    /// <summary>
    /// Adapts the global event signature; the arguments are ignored.
    /// </summary>
    void _onSendResponse(params object[] args)
    {
        OnSendResponse();
    }
}
