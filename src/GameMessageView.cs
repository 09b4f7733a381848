/*
 * Tabbed player-settings window whose four toggles decide what occupies the area under mRoot. The
 * set and role tabs open separate views by dispatching events, while the scene and music tabs
 * create widgets from ViewInfo prefabs under mRoot. Every switch first calls CloseAllView, so one
 * panel is open at a time. Start selects the role tab, and closing by button or CloseCallBack
 * tears down child panels before the window closes.
 */
using UnityEngine;

public class GameMessageView : BaseView
{
    private Transform mRoot;

    private UIToggle mSetTge;
    private UIToggle mRoleTge;
    private UIToggle mSceneTge;
    private UIToggle mBgMusic;

    private FUIButton mCloseBtn;

    private GameSceneWidget mSceneWidgets;
    private GameBgMusicWidget mBgMusicWidget;

    protected override void Awake()
    {
        base.Awake();

        Transform content = transform.Find("Content");
        mRoot = content.Find("Root");
        mCloseBtn = find<FUIButton>(content, "CloseBtn");
        mSetTge = find<UIToggle>(content, "ToggleGroup/set");
        mRoleTge = find<UIToggle>(content, "ToggleGroup/role");
        mSceneTge = find<UIToggle>(content, "ToggleGroup/scene");
        mBgMusic = find<UIToggle>(content, "ToggleGroup/bgMusic");
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnClickClose;
        EventDelegate.Add(mSetTge.onChange, OnValueChangeSet);
        EventDelegate.Add(mRoleTge.onChange, OnValueChangeRole);
        EventDelegate.Add(mSceneTge.onChange, OnValueChangeScene);
        EventDelegate.Add(mBgMusic.onChange, OnValueChangeBgMusic);
        // The default close path shares the button's handler, so child panels are closed as well.
        CloseCallBack = OnClickClose;
        InitView();
    }

    private void InitView()
    {
        // Setting the value fires onChange, which opens the role view through OnValueChangeRole.
        mRoleTge.value = true;
    }

    private void CloseAllView()
    {
        UserInfoView infoView = BaseView.getView<UserInfoView>();
        if (infoView != null) infoView.Close();

        GameSetView setView = BaseView.getView<GameSetView>();
        if (setView != null) setView.Close();

        // Fields are set to null so the scene and music tabs can open their widgets again.
        if (mSceneWidgets != null) { mSceneWidgets.Close(); mSceneWidgets = null; }

        if (mBgMusicWidget != null) { mBgMusicWidget.Close(); mBgMusicWidget = null; }
    }

    private void OpenGameSceneWidget()
    {
        mSceneWidgets = GetWidgets<GameSceneWidget>(ViewInfo.TransfDic["scene"], mRoot);
    }

    private void OnValueChangeSet()
    {
        // onChange fires when a toggle turns off too; only the turn-on opens a view.
        if (!mSetTge.value) return;
        CloseAllView();
        GlobalEvent.dispatch(eEventName.GameSetShow);
    }

    private void OnValueChangeRole()
    {
        if (!mRoleTge.value) return;
        CloseAllView();
        GlobalEvent.dispatch(eEventName.UserInfoShow);
    }

    private void OnValueChangeScene()
    {
        // This is guarded by whether the widget exists, not by the toggle value, so the change
        // while the widget is already open does nothing; switching to another tab removes the
        // widget through that tab's CloseAllView call.
        if (mSceneWidgets == null)
        {
            CloseAllView();
            OpenGameSceneWidget();
        }
    }

    private void OnValueChangeBgMusic()
    {
        if (mBgMusicWidget == null)
        {
            CloseAllView();
            mBgMusicWidget = GetWidgets<GameBgMusicWidget>(ViewInfo.TransfDic["music"], mRoot);
        }
    }

    private void OnClickClose(GameObject go)
    {
        CloseAllView();
        Close();
    }
}
