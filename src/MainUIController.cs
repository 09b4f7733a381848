/*
 * Drives the main screen: it loads or reactivates the main view, replays queued events when the
 * screen is shown, and forwards chat and full-screen view events to the view. Other code can queue
 * work before the screen opens through static fields: s_ShowEventAndArgs or onShowedDispatchEvent
 * decide what onPreShow dispatches, and s_CallBack runs once, either when the first dispatched
 * SyncUiEvent completes or when loadView runs. Closing can wait on a SyncUiEvent's combiner. A
 * battle scene load destroys the view, so the next show builds it again.
 */
using System;
using UnityEngine;
using BattleSystem;

//主界面控制器
public class MainUIController:BaseController {

    /// <summary>
    /// Runs at most once per assignment: whichever of the SyncUiEvent completion calls or loadView
    /// reaches it first invokes it and then sets it to null.
    /// </summary>
    public static CallBack s_CallBack;
    /// <summary>
    /// Each inner array holds an eEventName at index 0 followed by that event's arguments, and
    /// onPreShow dispatches the entries in array order.
    /// </summary>
    public static object[][] s_ShowEventAndArgs = null;
    #region  onShowedDispatchEvent
    private static eEventName _onShowedDispatchEvent = eEventName.NULL;
    private static object[] _onShowedDispatchEventArgs = null;
    public static object[] onShowedDispatchEventArgs
    {
        get { return _onShowedDispatchEventArgs; }
        set { _onShowedDispatchEventArgs = value; }
    }
    public static eEventName onShowedDispatchEvent
    {
        get { return _onShowedDispatchEvent; }
        set
        {
            // Setting the event also clears the args, so a caller must assign
            // onShowedDispatchEventArgs after this property, not before it. The completion call in
            // onPreShow resets the event to NULL, which drops the args as well.
            _onShowedDispatchEvent = value;
            _onShowedDispatchEventArgs = null;
            if (value == eEventName.NULL) {
                Log.l(new object[] { "1" });
            }
        }
    }
    /// <summary>
    /// When true, onPreShow dispatches the queued events without loading the main view. Only the
    /// onShowedDispatchEvent branch resets it to false.
    /// </summary>
    public static bool onDispatchEventNoShowMainUI = false;
    #endregion

    public MainUIController()
        : base(typeof(MainUIView), eEventName.MainUIShow, eEventName.MainUIClose) {

        SetModel<MainUIModel>();

        GlobalEvent.add(eEventName.ChatPrivateRec, GetChatPrivateMsg, false);
        GlobalEvent.add(eEventName.ChatWorldRec, GetChatWorldMsg, false);
        GlobalEvent.add(eEventName.ChatTeamRec, GetChatTeamMsg, false);

        GlobalEvent.add(eEventName.ViewShow, HideEffect, false);
        GlobalEvent.add(eEventName.ViewClose, ShowEffect, false);

        // With this handler the main view is destroyed on every battle scene load.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.LoadScene, onEnterScene, false, false);
    }

    void onEnterScene(params object[] args) {
        // Dropping the reference makes the next loadView fall back to base.onPreShow and build a
        // new view, instead of reactivating a destroyed one.
        if (view != null) {
            GameObject.Destroy(view.gameObject);
            view = null;
        }
    }

    void HideEffect(params object[] args) {
        // args[0] is the view that just opened. Only full-screen views hide the main view's
        // effects, and ShowEffect restores them when such a view closes.
        BaseView view = args[0] as BaseView;
        if (view.ViewInfo.ViewType == eViewType.FullView) {
            MainUIView mainView = GetView<MainUIView>();
            if (null != mainView) {
                mainView.HideEffect();
            }
        }
    }

    void ShowEffect(params object[] args) {
        BaseView view = args[0] as BaseView;
        if (view.ViewInfo.ViewType == eViewType.FullView) {
            MainUIView mainView = GetView<MainUIView>();
            if (null != mainView) {
                mainView.ShowEffect();
            }
        }
    }

    protected override void onClose(params object[] args) {
        SyncUiEvent syncUiEvent = SyncUiEvent.Get(args);

        if (syncUiEvent!=null) {
            AsyncCombiner combiner = syncUiEvent.Combiner;
            // When a SyncUiEvent is passed, the close and the module removal are deferred to the
            // combiner's completion call.
            combiner.AddCompletionCall(delegate
            {
                // An int value of 1 in args[0] closes through closeAndDispatchFullView; any other
                // value, or empty args, uses the plain close.
                if (args.Length != 0 && Utils.ObjToInt(args[0]) == 1) BaseView.closeAndDispatchFullView(viewName);
                else BaseView.close(viewName);

                if (CloseViewRemoveModule) {
                    Facade.removeModule(GetType());
                }
            });
        }
        else {
            
            if (args.Length != 0 && Utils.ObjToInt(args[0]) == 1) BaseView.closeAndDispatchFullView(viewName);
            else BaseView.close(viewName);
            if(CloseViewRemoveModule) Facade.removeModule(GetType());
        }
        // The rolling tips are hidden right away in both branches, even when the close itself is
        // deferred.
        RollingTipsView v = Facade.getModuleView<RollingTipsControler, RollingTipsView>();
        if (v != null) v.IsShowTips(false);

    }
    protected override void onPreShow(params object[] args) {
        if (s_ShowEventAndArgs != null) {
            for (int i = 0, max = s_ShowEventAndArgs.Length; i < max; i++) {
                // Element 0 of each entry is the event name, and the copy shifts the remaining
                // elements down by one.
                object[] args2 = new object[s_ShowEventAndArgs[i].Length];
                for (int j = 0; j < s_ShowEventAndArgs[i].Length-1; j++) {
                    args2[j] = s_ShowEventAndArgs[i][j+1];
                }
                // Only the first entry is wrapped in a SyncUiEvent whose completion fires
                // s_CallBack; later entries receive the plain argument array.
                if (i == 0) {
                    SyncUiEvent showEvent = new SyncUiEvent(args2);
                    showEvent.Combiner.AddCompletionCall(delegate {
                        if (s_CallBack != null) {
                            s_CallBack();
                            s_CallBack = null;
                        }
                    });
                    GlobalEvent.dispatch((eEventName)s_ShowEventAndArgs[i][0], new object[] { showEvent });
                    // TryFinish is called after the dispatch, once every listener has received the
                    // event.
                    showEvent.TryFinish();
                } else {
                    GlobalEvent.dispatch((eEventName)s_ShowEventAndArgs[i][0], args2);
                }
            }
            // The queue is cleared after a 0.02 s timeout rather than at once, so it stays
            // non-null during that interval.
            SetTimeout.add(0.02f, () => {
                s_ShowEventAndArgs = null;
            });
            // Returning here also skips showing the rolling tips below.
            if (!onDispatchEventNoShowMainUI) {
                loadView();
            }
            else return;
        }

        else if (onShowedDispatchEvent != eEventName.NULL) {
            // Example: a caller sets onShowedDispatchEvent, then its args, then shows the main UI.
            // The listener receives this SyncUiEvent, and on completion s_CallBack runs and the
            // event resets to NULL.
            SyncUiEvent showedEvent = new SyncUiEvent(onShowedDispatchEventArgs);
            showedEvent.Combiner.AddCompletionCall(delegate {
                if (s_CallBack != null) {
                    s_CallBack();
                    s_CallBack = null;
                }
                onShowedDispatchEvent = eEventName.NULL;
            });
            GlobalEvent.dispatch(onShowedDispatchEvent, new object[] { showedEvent });
            showedEvent.TryFinish();
            if (!onDispatchEventNoShowMainUI)
                loadView();
            onDispatchEventNoShowMainUI = false;
        }
        else {
            // When nothing is queued, the show args pass straight to loadView.
            loadView(args);
        }

        RollingTipsView v = Facade.getModuleView<RollingTipsControler, RollingTipsView>();
        if (v != null) v.IsShowTips(true);
    }

    void loadView(params object[] args) {
        // s_CallBack runs before the view is shown, so a callback that is still pending fires
        // here.
        if (s_CallBack != null) {
            s_CallBack();
            s_CallBack = null;
        }
        if (view != null) {
            view.gameObject.SetActive(true);
            // Reactivating skips base.onPreShow, so the view is put back into BaseView's
            // registries by hand, with checks against duplicate entries.
            if (!BaseView.showViewDic.ContainsKey("MainUIView"))
            {
                BaseView.showViewDic.Add("MainUIView", view);
                if (!BaseView.showViewList.Contains(view))
                    BaseView.showViewList.Add(view);
            }
            GetView<MainUIView>().ReShow();
        }
        else{
            base.onPreShow(args);
        }
    }

    bool IsAnotherDay() {
        // Compares the stored login weekday with the offset weekday. On a change it stores the new
        // value, so each change is reported only once.
        bool isAnotherDay = STime.LoginDayOfWeek != STime.OnGetOffsetDayOfWeek(-18000L);
        if (isAnotherDay) {
            STime.LoginDayOfWeek = STime.OnGetOffsetDayOfWeek(-18000L);
        }
        return isAnotherDay;
    }
    protected override void  onShow(params object[] args)
    {
        base.onShow(args);
        if (UserInfoModel.inst.isFirstLogin) {
            // The flag is cleared first, so the day timers and InitData are set up only on the
            // first show.
            UserInfoModel.inst.isFirstLogin = false;
            SetTimeout.add(GameUtils.GetNextDaySeconds(5), () => GlobalEvent.dispatch(eEventName.TimeToFiveClock));
            SetTimeout.add(GameUtils.GetNextDaySeconds(0), () => {
                GlobalEvent.dispatch(eEventName.UpdatePandoraBox);
                GlobalEvent.dispatch(eEventName.UpdateSoulBoxLottery);
                GlobalEvent.dispatch(eEventName.TimeToTwelveClock);
            });
            GlobalEvent.dispatch(eEventName.InitData);
            // One second after the first show, a changed day triggers a user-info refresh two
            // seconds later, followed by TimeToFiveClock.
            SetTimeout.add(1, () => {
                if (IsAnotherDay()) {
                    SetTimeout.add(2, () => {
                        getNet<UserInfoNet>().GetUserInfo(() => {
                            GlobalEvent.dispatch(eEventName.TimeToFiveClock);
                        });
                    });
                }
            }, false, true);
            
        }
        else {
            BaseView.getView<MainUIView>().ChangeVipGiftBag();
        }
    }

    /// <summary>
    /// 收到私聊消息
    /// </summary>
    private void GetChatPrivateMsg(params object[] args)
    {
        // A chat message reaches the main view only when that view exists and the chat view is not
        // open, and the ChatModel flag is set in that same case.
        if (view != null)
        {
            if (Facade.getModuleView<ChatController, ChatView>() == null)
            {
                ChatModel.inst.ReceiverPrivateMsg = true;
                GetView<MainUIView>().GetChatPrivateMsg(args);
            }
        }
    }

    /// <summary>
    /// 收到世界聊天消息
    /// </summary>
    private void GetChatWorldMsg(params object[] args)
    {
        // Uses the same gating as the private handler, with the world-chat flag.
        if (view != null)
        {
            if (Facade.getModuleView<ChatController, ChatView>() == null)
            {
                ChatModel.inst.ReceiverMsg = true;
                GetView<MainUIView>().GetChatWorldMsg(args);
            }
        }
    }

    /// <summary>
    /// 收到队伍聊天消息
    /// </summary>
    private void GetChatTeamMsg(params object[] args)
    {
        if (view != null)
        {
            if (Facade.getModuleView<ChatController, ChatView>() == null)
            {
                ChatModel.inst.ReceiverTeamMsg = true;
                GetView<MainUIView>().GetChatTeamMsg(args);
            }
        }
    }

    #region 音乐
    public static void PlayMainBgMusic() {
        // The config is keyed by the selected music id as a string. With no config the default
        // main track plays, and a track that is already playing is not restarted.
        GameBgMusicConfig config = GameConfig.get<GameBgMusicConfig>(GameSetModel.inst.mCurMainBgMusic.ToString());
        if (config == null) {
            Audio.PlayMusic("music_mainUI");
        }
        else {
            if (Audio.currentMusicName == config.path) {
                return;
            }
            Audio.PlayMusic(config.path);
        }
    }
    #endregion
}
