/*
 * Movie view that closes itself after a set duration or on Skip, running a one-shot completion
 * callback first. It can also listen for an account-offline message that forces the player back to
 * the login screen.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;

public class MoviesView : BaseView
{ 
    private string m_moviesPath = "";
    private string m_moviesName = "";
    public CallBack m_callBack = null; 

    float m_durationTime = 0f;

	private UITexture mPlane;
	private AudioSource mAudioSource;

    private FUIButton m_skipButton;
	protected override void Awake()
	{
		base.Awake();
	}

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// Stores the name and its Movies/ path, then schedules the close _duration later.
    /// </summary>
    public void OnPlay(string _name, float _duration, bool _showSkip = true)
    {
        m_moviesName = _name;
        m_moviesPath = "Movies/" + _name;

        // The callback is nulled once run, so whichever of timer or Skip fires first runs it; the
        // timer closes the view in any case.
        SetTimeout.add(_duration, new CallBack(delegate()
        {
            if (m_callBack != null)
            {
                m_callBack();
                m_callBack = null;
            }
            Close();
        }));
    }

    /// <summary>
    /// Runs the pending callback at most once, like the timer path, then closes.
    /// </summary>
    void Skip(GameObject _go)
    {
        if (m_callBack != null)
        {
            m_callBack();
        }
        m_callBack = null;

        Close();
    }
    /// <summary>
    /// Registers onOffline for account messages, and OnDestroy removes the same handler.
    /// </summary>
    public void OnListenLogin()
    {
        GlobalNet.addEvent("account", onOffline);
    }
    void onOffline(ErlKVMessage _msg, Connect _connect)
    {
        if (_msg != null)
        {
            ErlType type = _msg.getValue("msg");
            string msg = type.getValueString();
            if (msg.Equals("offline"))
            {
                // Game time stays paused while the box is shown, and only the confirm callback
                // sets timeScale back to 1.
                Time.timeScale = 0;
                MessageBoxInfo messageInfo = new MessageBoxInfo();
                messageInfo.btns = Lang.get("sure");
                messageInfo.content = Lang.get("tips_otherLogin");
                messageInfo.title = Lang.get("tips_warring");
                messageInfo.maxDepth = true;
                messageInfo.zPos = -500;
                messageInfo.tag = "MessageBox";
                messageInfo.callbackRt = delegate(int data, object[] d)
                {
                    // Confirm clears view history, any battle scene, global event listeners and
                    // module state before the login screen is shown, then resumes time.
                    BaseView.History.Clear();
                    if (BattleSceneManager.inst.Scene != null)
                    {
                        BattleSceneManager.inst.ExitScene();
                    }
                    GlobalEvent.remove();
                    Facade.resetModule();
                    GlobalEvent.dispatchAsync(eEventName.LoginShow);
                    Time.timeScale = 1;
                    return false;
                };
                GlobalEvent.dispatch(eEventName.MessageBoxShow, messageInfo);
            }
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
		GlobalNet.removeEvent("account", onOffline);
    }


    public override void Close()
    {
        base.Close();
    }
}
