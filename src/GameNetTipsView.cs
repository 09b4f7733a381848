/*
 * Overlay view for network state: a delayed loading mask with an animated hero, a one-button
 * message box and a view-load indicator. OnShow creates the GameNetHandler, which calls back into
 * SetLoadingShow, MessageBox, PauseBattle and ReleaseAndShowLogin, and OnDestroy disposes it.
 * Delayed actions go through DelayRun under one SetTimeout flag, so opening a message box or
 * hiding the mask cancels whatever is pending. ReleaseAndShowLogin either restarts the game or
 * tears down global state and returns to the login screen.
 */
using UnityEngine;
using System;

public class GameNetTipsView : BaseView
{
    GameObject m_heroAthena;
    GameObject m_heroSeiya;
    FUITexture m_heroTexture;
    public FUILabel UI_Tips;
    FUILabel mLoadingTex;
    /// <summary>
    /// Seconds; the mask waits this plus 3, so 13 seconds, before offering a reconnect.
    /// </summary>
    const float RECEIVE_TIME_OUT = 10;
    private RenderTexture rt;

    FUIButton UI_Msg_Sure;
    FUILabel UI_Msg_Text;
    GameObject UI_Msg;

    /// <summary>
    /// Records whether this view paused the battle, so it only undoes a pause it made itself.
    /// </summary>
    bool mIsPauseBattle = false;
    Transform viewLoadPoint = null;    //View界面加载状态指示器
    const string MESSAGE_BOX_TITLE = "NetTips";
    public GameNetHandler NetHandler;
    const string SETTIMEOUT_FLAG = "GameNetTipsSetTimeoutFlag";
    protected override void Awake()
    {
        base.Awake();
        CloseAllViewButMe = true;
        UI_Tips = this.transform.Find("Content/Label").GetComponent<FUILabel>();
        mLoadingTex = this.transform.Find("Content/LoadingTex").GetComponent<FUILabel>();
        ViewInfo.UI_AnimContent = this.transform.Find("Content").gameObject;
        m_heroTexture = this.transform.Find("Content/Loading").GetComponent<FUITexture>();
        m_heroAthena = this.transform.Find("Content/RoleRoot/Q_Athena").gameObject;
        m_heroSeiya = this.transform.Find("Content/RoleRoot/Q_Seiya").gameObject;
        UI_Msg = this.find("MessageBox");
        UI_Msg_Sure = this.find<FUIButton>(UI_Msg, "Btn");
        UI_Msg_Text = this.find<FUILabel>(UI_Msg, "Text");
        M_mask = transform.Find("Mask").gameObject;
        viewLoadPoint = transform.Find("viewLoadContent");
    }

	/// <summary>
	/// A zero or negative delay runs the callback at once. Otherwise it is scheduled under
	/// SETTIMEOUT_FLAG, and only while the view is active in the hierarchy; an inactive view drops
	/// it.
	/// </summary>
	public override void DelayRun(float delay, CallBack func)
	{
        if (delay <= 0) 
			func();
        else
		{
			if (this.gameObject.activeInHierarchy)
				SetTimeout.add(SETTIMEOUT_FLAG, delay, func, true, true);
		}
	}

    protected override void OnShow()
    {
        base.OnShow();
		NetHandler = new GameNetHandler();
        SetLoadingShow(false);
        mLoadingTex.text = Lang.get("onLoading") + "...";

        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewLoad, onViewLoad);
        viewLoadPoint.gameObject.SetActive(false);                  //隐藏View界面加载进度指示器
    }
    private void onViewLoad(params object[] arg)                  //加载进度指示器
    {
        bool isShow = (bool)arg[0];
        viewLoadPoint.gameObject.SetActive(isShow);
        // Each event cancels the previous auto-hide, and a show schedules a new hide after 5
        // seconds, so the indicator cannot stay on if the hide event never arrives.
        SetTimeout.remove(ViewLoadPintUnShow);
        if (isShow)
            SetTimeout.add(5f, ViewLoadPintUnShow);
    }
    private void ViewLoadPintUnShow()
    {
        viewLoadPoint.gameObject.SetActive(false);
    }
    protected override void OnDestroy()
    {
        if (NetHandler != null) NetHandler.Dispose();
        NetHandler = null;
        base.OnDestroy();
        // The delayed callbacks under this flag reference NetHandler, so they are cleared when the
        // view goes.
        SetTimeout.Clear(SETTIMEOUT_FLAG);
    }
    protected override void Update()
    {
        base.Update();
        // With the time scale at 0, as during a paused battle, the animators would not advance, so
        // the visible hero is stepped by 0.03 seconds each frame.
        if (Time.timeScale == 0.0f)
        {
            if (m_heroAthena.activeInHierarchy)
            {
                Animator animator = m_heroAthena.GetComponentInChildren<Animator>();
                animator.Update(0.03f);
            }
            else if (m_heroSeiya.activeInHierarchy)
            {
                Animator animator = m_heroSeiya.GetComponentInChildren<Animator>();
                animator.Update(0.03f);
            }
        }
    }
    public void SetLoadingShow(bool isshow)
    {
        if (isshow)
        {
            // The mask blocks input at once, while the visible content waits 0.5 seconds so a
            // quick reply never flashes it.
            M_mask.SetActive(true);
            DelayRun(0.5f, () =>
            {
                GameNetTipsController.IsGameNetTips = isshow;
                if (this && null != this.ViewInfo.UI_AnimContent)
                {
                    bool flag = true;
                    LoginView sl = Facade.getModuleView<LoginController, LoginView>();
                    if (null != sl)
                    {
                        // While the login view shows its hero or its own loading content, the
                        // animated content stays hidden and no reconnect timeout is armed; only
                        // the mask remains.
                        if ((null != sl.mHeroShow && sl.mHeroShow.gameObject.activeSelf)
                            || (null != sl.m_loadingContent && sl.m_loadingContent.gameObject.activeSelf))
                        {
                            flag = false;
                        }
                    }
                    this.ViewInfo.UI_AnimContent.SetActive(flag);
                    ShowHero();
                    if (flag)
                    {
                        // Cleared first so only one 13-second timeout is pending at a time.
                        SetTimeout.Clear(SETTIMEOUT_FLAG);
                        DelayRun(RECEIVE_TIME_OUT + 3, () =>
                        {
                            // Same rule as onConnectFail: at 4 or more retries, or on the login
                            // screen, it goes to login, but here with a full restart.
                            if (NetHandler.ReconnectCount >= 4 || isShow<LoginView>())
                            {
                                MessageBox(Lang.get("ScriptLang_262"), Lang.get("NetworkAnomaly"), () =>
                                {
                                    ReleaseAndShowLogin(true);
                                });
                            }
                            else
                            {
                                MessageBox(Lang.get("tips_reConect"), Lang.get("NetworkAnomaly"), () =>
                                {
                                    NetHandler.ReconnectCount ++;
                                    NetHandler.closeAndReconnect();
                                });
                            }
                        });
                    }
                }
            });
        }
        else
        {
            // Hiding cancels both a pending delayed show and the armed timeout.
            GameNetTipsController.IsGameNetTips = isshow;
            SetTimeout.Clear(SETTIMEOUT_FLAG);
            M_mask.SetActive(false);
            ViewInfo.UI_AnimContent.SetActive(false);
        }
    }
    void ShowHero()
    {
        // The upper bound of the int overload is exclusive, so the value is 0 or 1 and each hero
        // has an even chance.
        int one = UnityEngine.Random.Range(0, 2);
        if (one == 0)
        {
            m_heroAthena.SetActive(true);
            m_heroSeiya.SetActive(false);
        }
        else
        {
            m_heroAthena.SetActive(false);
            m_heroSeiya.SetActive(true);
        }
    }
    public void PauseBattle(bool v)
    {
        // An unpause is refused while the PauseView is open, so the player's own pause is kept.
        if (!v && isShow<PauseView>()) return;
        if (v && BattleSceneManager.inst.Scene != null)
        {
            // When this view has already paused the battle, it unpauses and then pauses again
            // rather than skipping the call.
            if (mIsPauseBattle)
            {
                BattleSceneManager.inst.Pause(false, false);
            }
            BattleSceneManager.inst.Pause(true, false);
            mIsPauseBattle = true;
        }
        else if (mIsPauseBattle)
        {
            mIsPauseBattle = false;
            BattleSceneManager.inst.Pause(false, false);
        }
    }
    public void MessageBox(string btn, string text, CallBack callback)
    {
        // Stops coroutines and clears pending timeouts so a delayed prompt cannot replace this
        // one; each call replaces the button's callback.
        BaseView.LockUI(this, false);
        StopAllCoroutines();
        SetTimeout.Clear(SETTIMEOUT_FLAG);
        UI_Msg.SetActive(true);
        UI_Msg_Text.text = text;
        UI_Msg_Sure.OnClickCallback = (GameObject go) =>
        {
            UI_Msg.SetActive(false);
            callback();
        };
        // The box hides itself before running the callback, so the callback may open a new one.
        UI_Msg_Sure.UI_Label.text = btn; ;
    }
    public void ReleaseAndShowLogin(bool isRestart)
    {
        try
        {
            if (BattleSceneManager.inst.Scene != null)
            {
                BattleSceneManager.inst.ExitScene(false);
            }
            if (NetHandler != null) NetHandler.Dispose();
            // A restart hands everything to MainGame.Restart; otherwise global events, timeouts,
            // modules and story state are reset in place, and LoginShow is dispatched last.
            if (isRestart)
            {
                MainGame.Restart();
            }
            else
            {
                NetHandler = null;
                GlobalNet.Clear();
                BaseView.History.Clear();
                SetTimeout.Clear();
                GameNetBase.Dispose();
                GlobalEvent.remove();
                BattleSceneManager.inst.RemoveEvent();
                FunOpenManager.GetInstance().Reset();
                Facade.resetModule();
                Time.timeScale = 1f;
                MainGame.inst.ResetModule ();
                ClothModel.Inst.OnClearStoleData();
                GameStoryManager.s_instance = new GameStoryManager();
                GameStoryManager.s_instance.OnInitGameStoryManager();
                GMFunOpenManager.Inst.Reset();
                GlobalEvent.dispatch(eEventName.LoginShow);
            }
        }
        catch (Exception ex) 
		{
			// Any exception during teardown is shown as a small tip and logged instead of
			// propagating.
			GlobalEvent.dispatch(eEventName.SmallTipsShow, "releaseAndShowLogin  \n" + ex.Message, Vector3.zero);
			Log.error(ex);
		}
		
    }

    public static void ReceiveTipsHandler(ErlKVMessage _msg)
    {
        string msg = "";
        // Only a msg field of type ErlString is passed on as a tip; any other value is ignored.
        if (_msg.getValue("msg") is ErlString)
        {
            msg = ((_msg.getValue("msg") as ErlString)).getValueString();
            GameUtils.receiveTipsHandler(msg);
        }
    }
}
