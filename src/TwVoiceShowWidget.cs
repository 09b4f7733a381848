/*
 * Lets the player record a short voice clip by holding a button, play it back, and send the
 * recorded clip to the server. Holding the record button mutes game audio and starts SDK
 * recording; releasing it, or the per-second countdown running past the configured limit, stops
 * recording and restores the volume. RecordVoiceBegin and RecordVoiceEnd events drive the
 * countdown display. RecordAudioSucces stores the clip path and length in ThreeWorldModel and
 * sends them with ThreeWorldNet. Playback is blocked while isRecorAudo is set, and that flag is
 * cleared one clip length after ChatStartPlayAudio fires.
 */
using UnityEngine;

public class TwVoiceShowWidget : BaseViewWidgets
{
    private Transform mContent;
    private GameObject mVoiceTips;
    private FUIButton mClose;
    private FUIButton mRecordBtn;
    private FUIButton mRecorAuditionBtn;
    private UISprite mRecorAuditionSpr;
    private FUILabel mVoiceLab;
    private FUILabel mHint;
    private int mVoiceTime; //录音剩余时间
    private bool isRecording;//是否正在录音
    private bool isRecorAudo;//是否正在播放录音

    private ThreeWorldModel mModel;
    private readonly int TW_RECORD_TIME;

    public TwVoiceShowWidget()
    {
        isRecording = false;
        isRecorAudo = false;
        // Maximum recording length in seconds, read from the voiceMax config entry;
        // UpdateVoiceTime compares its count against it.
        TW_RECORD_TIME = GameConfig.get<ThreeWorldConfig>("voiceMax").val.ToInt();
        mModel = ThreeWorldModel.inst;
    }
    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mVoiceTips = mContent.Find("VoiceTips").gameObject;
        mVoiceLab = find<FUILabel>(mVoiceTips, "Countdown");
        mClose = find<FUIButton>(mContent, "closeBtn");
        mRecordBtn = find<FUIButton>(mContent, "recordBtn");
        mRecorAuditionBtn = find<FUIButton>(mContent, "recorAuditionBtn");
        mRecorAuditionSpr = find<UISprite>(mContent, "recorAuditionBtn");
        mHint = find<FUILabel>(mContent, "hint");

        //禁用语音提示框
        mVoiceTips.SetActive(false);
        mRecorAuditionSpr.color = new Color(0, 0, 0);
        mHint.setText(Lang.get("threeWorld_voiceHint"));
    }
    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = (go) => { Close(); };
        mRecorAuditionBtn.OnClickCallback = ListenerVoiceEvent;
        mRecordBtn.onPressCallBack = OnRecordPress;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.VoiceMsgSendResponse, _onSendResponse);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordAudioSucces);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }
    /// <summary>
    /// 打开聊天界面后，按录音按钮（长按方式）
    /// 录音时长到期后，或松开按钮，录音结束，向后台发送语音消息
    /// </summary>
    protected virtual void OnRecordPress(GameObject o, bool isPress)
    {
        if (isPress)
        {
            // The current volume is saved before muting so that release or timeout can restore it.
            ChatModel.inst.beforeAudioVolume = AudioListener.volume;
            AudioListener.volume = 0;

            isRecording = true;
            SDKHandler.inst.startRecordVedio(ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_android1", ChatModel.CHAT_AUDIO_SERVER + "/sgame_center/center_chat/center_chat_port_ios1", ChatModel.RECORD_QUALITY, ChatModel.RECORD_TIME);

            GlobalEvent.dispatch(eEventName.RecordVoiceBegin);

            Log.l("开始录了");

            if (mHint) mHint.setText(Lang.get("threeWorld_voiceHint"));

        }
        else
        { //松开后，确定是否要发送
            // A release without a matching press, or after the timeout has already stopped
            // recording, is ignored so the volume is not restored twice.
            if (!isRecording)
                return;

            AudioListener.volume = ChatModel.inst.beforeAudioVolume;

            isRecording = false;
            SDKHandler.inst.stopRecordVedio();
            GlobalEvent.dispatch(eEventName.RecordVoiceEnd);

            Log.l("不球录了");

            if (mHint) mHint.setText(Lang.get("threeWorld_voiceListener"));
        }
    }

    private void OnRecordVoiceBegin(params object[] args)
    {
        Log.l(args);
        mVoiceTips.SetActive(true);
        mRecorAuditionSpr.color = new Color(255, 255, 255);
        isRecording = true;
        mVoiceTime = 0;
        mVoiceLab.setText(string.Empty);
        // Each tick adds one to mVoiceTime. With TW_RECORD_TIME 10, ticks 1 to 10 show 9 down to
        // 0, and tick 11 stops recording the same way a release does.
        SetTimeout.add(1f, UpdateVoiceTime, false, true);
    }
    void UpdateVoiceTime()
    {
        // Unity's overloaded null check is true for a destroyed widget, which then only removes
        // its own timer.
        if (this != null)
        {
            ++mVoiceTime;
            if (mVoiceTime > TW_RECORD_TIME)
            { //超时会，执行取消操作

                SetTimeout.remove(UpdateVoiceTime, false);

                // If the user has already released the button, the timer is stopped but nothing
                // else is undone.
                if (!isRecording)
                    return;

                AudioListener.volume = ChatModel.inst.beforeAudioVolume;
                isRecording = false;
                SDKHandler.inst.stopRecordVedio();
                GlobalEvent.dispatch(eEventName.RecordVoiceEnd);

                Log.l("不球录了");

                if (mHint) mHint.setText(Lang.get("threeWorld_voiceListener"));
            }
            else
            {
                mVoiceLab.setText((TW_RECORD_TIME - mVoiceTime).ToString());
            }
        }
        else
        {
            SetTimeout.remove(UpdateVoiceTime, false);
        }
    }

    private void OnRecordVoiceEnd(params object[] args)
    {
        // This is also reached from the timeout and release paths through the dispatched event, so
        // the timer is removed however recording ends.
        SetTimeout.remove(UpdateVoiceTime, false);
        mVoiceTips.SetActive(false);
        mRecorAuditionSpr.color = new Color(255, 255, 255);
        isRecording = false;
    }

    /// <summary>
    /// 录音完成，获取本地音频路径与音频播放时长
    /// </summary>
    private void OnRecordAudioSucces(params object[] args)
    {
        // args[0] must be the local clip path as a string and args[1] its length as an int; other
        // types make the casts throw.
        mModel.voiceUrl = (string)args[0];
        mModel.voiceTime = (int)args[1];
        SaveVoiceTime();
    }

    /// <summary>
    /// 消息发送完成回调
    /// </summary>
    private void _onSendResponse(params object[] args)
    {
        Log.l(args);
        Log.l("向后台发送语音消息完成");
    }
    //监听点击某个播放按钮
    private void ListenerVoiceEvent(GameObject go)
    {
        if (isRecorAudo)
        {
            Log.l("录音播放中");
            return;
        }
        // A voiceUrl of "none" is treated the same as an empty one, and nothing is played.
        if (!string.IsNullOrEmpty(mModel.voiceUrl) && !(mModel.voiceUrl.Equals("none")))
        {
            isRecorAudo = true;
            SDKHandler.inst.playVedio(mModel.voiceUrl);
            // Removing the handler before adding it keeps a single StartPlayAudio handler across
            // repeated plays.
            if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio))
                GlobalEvent.remove(eEventName.ChatStartPlayAudio, new GameEventHandler(StartPlayAudio));
            GlobalEvent.add(eEventName.ChatStartPlayAudio, new GameEventHandler(StartPlayAudio), true);
        }
    }
    //开始播放录音
    private void StartPlayAudio(params object[] args)
    {
        isRecorAudo = true;
        float delay = mModel.voiceTime;
        // Any pending StopAudio is replaced, so the flag clears one clip length after the latest
        // start.
        if (SetTimeout.contains(StopAudio))
            SetTimeout.remove(StopAudio, false);
        SetTimeout.add(delay, StopAudio, true, true);
    }
    private void StopAudio()
    {
        isRecorAudo = false;
    }
    /// <summary>
    /// 向后台发送语音消息
    /// </summary>
    private void SaveVoiceTime()
    {
        GameNetBase.getNet<ThreeWorldNet>().SaveVoice(mModel.voiceUrl, mModel.voiceTime);
    }
}
