/*
 * Lets the player record a short voice clip, upload it through the SDK and play it back. Pressing
 * the record button saves and mutes the game volume, starts SDK recording and dispatches
 * RecordVoiceBegin. This view listens for that event to show the countdown tip and register
 * UpdateVoiceTime. Releasing the button, or the countdown running out, restores the saved volume,
 * stops the SDK and dispatches RecordVoiceEnd, which hides the tip and removes the timer. When
 * RecordAudioSucces arrives, the clip URL and duration are stored on GalaxyRTPVPModel and sent to
 * the server, and the audition button plays that stored URL.
 */
using UnityEngine;
using System;

public class GalaxyRTPVPManifestoView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPManifestoView";
    
    private Transform mContent;
    
    // 语音提示
    private GameObject mVoiceTips;
    
    // 关闭按钮
    private FUIButton mClose;
    
    // 录音
    private FUIButton mRecordBtn;
    
    // 录音试听
    private FUIButton mRecorAuditionBtn;
    
    private FUILabel mVoiceLab;
    
    private FUILabel mHint;
    
    
    // 录音剩余时间
    private int GALAXYRTPVP_RECORD_TIME;  // 录音剩余时间
    
    // 录音开始时间
    private int mVoiceTime;           // 录音开始时间

    /// <summary>
    /// True between the press that starts recording and the release or timeout that stops it; both
    /// stop paths check it, so recording is stopped only once.
    /// </summary>
    private bool isRecording;
    private bool isRecorAudo;
    
    public override void Init()
    {
        base.Init();

        mContent = transform.Find("Content");

        mVoiceTips = mContent.Find("VoiceTips").gameObject;
        mVoiceLab = find<FUILabel>(mVoiceTips, "Countdown");

        mClose = find<FUIButton>(mContent, "closeBtn");
        mRecordBtn = find<FUIButton>(mContent, "recordBtn");
        mRecorAuditionBtn = find<FUIButton>(mContent, "recorAuditionBtn");
        mHint = find<FUILabel>(mContent, "hint");
        
        mVoiceTips.SetActive(false);
        isRecorAudo = false;
        mHint.setText(Lang.get("galaxyRTPVP_notTape"));
        GALAXYRTPVP_RECORD_TIME = GameConfig.get<CommonKVConfig> ("3").value.ToInt();
    }
    
    protected override void Start()
    {
        base.Start();
        
        mClose.OnClickCallback = g => Close();
        mRecorAuditionBtn.OnClickCallback = g =>
                                            {
                                                // Playback is offered only after a clip URL has been
                                                // stored by OnRecordAudioSucces.
                                                if(!string.IsNullOrEmpty(GalaxyRTPVPModel.Inst.mVoiceUrl))
                                                {
                                                    // Saves the current volume so the delayed callback
                                                    // below can restore it after playback.
                                                    ChatModel.inst.beforeAudioVolume = AudioListener.volume;
                                                    SDKHandler.inst.playVedio(GalaxyRTPVPModel.Inst.mVoiceUrl);
                                                    // While the button is disabled, Update sets
                                                    // AudioListener.volume to 0 every frame, keeping
                                                    // other game sound silent during playback.
                                                    mRecorAuditionBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                                                    // The delay is the stored clip duration plus one; a
                                                    // stored duration of 5 re-enables the button and
                                                    // restores volume after 6.
                                                    DelayRun(GalaxyRTPVPModel.Inst.mVoiceTime + 1, () =>
                                                    {
                                                        AudioListener.volume = ChatModel.inst.beforeAudioVolume;
                                                        mRecorAuditionBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                                                    });
                                                }
                                            };
        // onPressCallBack receives both press and release, so OnRecordPress branches on isPress.
        mRecordBtn.onPressCallBack = OnRecordPress;
        
        // RecordVoiceBegin and RecordVoiceEnd are dispatched by this view itself, so its tip and
        // timer change only through these global handlers.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.VoiceMsgSendResponse, OnSendResponse);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordAudioSucces);
    }

    protected override void Update()
    {
        base.Update();
        if(mRecorAuditionBtn.state == UIButtonColor.State.Disabled)
        {
            CloseBackMusic();
        }
    }

    private void CloseBackMusic()
    {
        AudioListener.volume = 0;
    }

    
    protected virtual void OnRecordPress(GameObject o , bool isPress)
    {
        if(isPress)
        {
            // The volume is saved before muting so release or timeout can restore it; muting keeps
            // game sound out of the recording.
            ChatModel.inst.beforeAudioVolume = AudioListener.volume;
            AudioListener.volume = 0;
            isRecording = true;
            
            // Android and iOS upload endpoints are both built from ChatModel.CHAT_AUDIO_SERVER;
            // quality and maximum length come from ChatModel.
            SDKHandler.inst.startRecordVedio(
                ChatModel.CHAT_AUDIO_SERVER + "/jalmedex_center/center_chat/center_chat_port_android1",
                ChatModel.CHAT_AUDIO_SERVER + "/jalmedex_center/center_chat/center_chat_port_ios1",
                ChatModel.RECORD_QUALITY,
                ChatModel.RECORD_TIME);
            GlobalEvent.dispatch(eEventName.RecordVoiceBegin);
            Log.l("开始录了");
            if(mHint) mHint.setText(Lang.get("galaxyRTPVP_notTape"));

        }
        else
        {
            // A release with no recording active, for example after the countdown has already
            // stopped it, is ignored.
            if (isRecording == false)
                return;
            AudioListener.volume = ChatModel.inst.beforeAudioVolume;
            isRecording = false;
            SDKHandler.inst.stopRecordVedio();
            GlobalEvent.dispatch(eEventName.RecordVoiceEnd);
            Log.l("不球录了");
            if(mHint) mHint.setText(Lang.get("galaxyRTPVP_inRecording"));
        }

    }
 

    private void OnRecordVoiceBegin(params object[] args)
    {
        Log.l(args);
        mVoiceTips.SetActive(true);
        isRecorAudo = true;
        mVoiceTime = 0;
        mVoiceLab.setText(string.Empty);

        // UpdateVoiceTime is registered at an interval of 1 and is removed on RecordVoiceEnd, on
        // timeout, or when it runs after the view is destroyed.
        SetTimeout.add(1, UpdateVoiceTime, false, true);
    }


    private void UpdateVoiceTime()
    {
        // Unity's overloaded comparison makes this false once the component is destroyed, so a
        // late tick only unregisters itself.
        if(this != null)
        {
            mVoiceTime++;

            // With a limit of 10, ticks 1 to 10 show 9 down to 0, and tick 11 removes the timer
            // and stops recording.
            if (mVoiceTime > GALAXYRTPVP_RECORD_TIME)
            {
                SetTimeout.remove (UpdateVoiceTime);

                // Repeats the release branch of OnRecordPress; if the player already released,
                // only the timer removal above takes effect.
                if (isRecording == false)
                    return;
                AudioListener.volume = ChatModel.inst.beforeAudioVolume;
                isRecording = false;
                SDKHandler.inst.stopRecordVedio();
                GlobalEvent.dispatch(eEventName.RecordVoiceEnd);
                Log.l("不球录了");
                if(mHint) mHint.setText(Lang.get("galaxyRTPVP_inRecording"));
            }
            else
            {
                mVoiceLab.setText((GALAXYRTPVP_RECORD_TIME - mVoiceTime).ToString());
            }
        }
        else
        {
            SetTimeout.remove (UpdateVoiceTime);
        }
    }


    private void OnRecordVoiceEnd(params object[] args)
    {
        // Removing the timer here covers every way recording ends, since both stop paths dispatch
        // this event.
        SetTimeout.remove (UpdateVoiceTime);

        mVoiceTips.SetActive(false);
        isRecorAudo = true;
    }
    


    private void OnRecordAudioSucces(params object[] args)
    {
        Log.l("OnRecordAudioSucces", args);

        // args[0] is the uploaded clip URL and args[1] its duration, parsed through its string
        // form; the match view later reads the URL from the model.
        GalaxyRTPVPModel.Inst.mVoiceUrl = args[0].ToString();
        GalaxyRTPVPModel.Inst.mVoiceTime = args[1].ToString().ToInt();

        // 发送语言否成完成
        GameNetBase.getNet<GalaxyRTPVPNet>().SetVoice(GalaxyRTPVPModel.Inst.mVoiceUrl, GalaxyRTPVPModel.Inst.mVoiceTime,
                                                      (ErlKVMessage msg) =>
                                                      {
                                                          // The small tip is shown only when the server
                                                          // replies with command "r_ok".
                                                          if(msg.Cmd.Equals("r_ok"))
                                                          {
                                                              GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_notTape"));
                                                          }
                                                      });
    }
    
    
    
    
    /// <summary>
    /// Only logs the response; no UI state changes here.
    /// </summary>
    private void OnSendResponse(params object[] args)
    {
        Log.l(args);
        Log.l("向后台发送语音消息完成");
    }
}
