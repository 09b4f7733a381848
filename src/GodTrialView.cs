/*
 * Shows the god trial screen and its overlays. On start it loads the FB choice widget. When the
 * screen was opened from a chat click, it forwards the ChatBaseData in ShowArgs[0] to that widget
 * and invokes an optional callback in ShowArgs[1]. A recruit message box lists ChatRecruit
 * messages and toggles between heights 120 and 600 with an iTween value tween that moves the table
 * and arrow along with it. Listeners added in Start are removed in OnDestroy.
 * InviteConfirmBoxWidget reports cancel or confirm as 0 or 1, and TeamAwardView lists the team
 * awards of the FB in TeamCurFBId.
 */
using UnityEngine;
using System;
using Lorbebex;

public class GodTrialView : BaseView
{
    Transform mUserTitle;
    Transform mFBChooseWidgetRoot;
    Transform mFBTeamWidgetRoot;

    Transform mContentItem;

    FUIButton mArrows;
    UISprite mMessageBoxBG;
    UITable mTable;
    FUIButton mMask;

    FUIButton mCloseBtn;

    /// <summary>
    /// Offsets between the box height and the y position of the table or arrows. They are captured
    /// when a tween starts, so both track the growing or shrinking background.
    /// </summary>
    float mTableDiff = 0;
    float mArrowsDiff = 0;

    protected override void Awake()
    {
        base.Awake();

        Transform content = transform.Find("Content");
        mUserTitle = content.Find("UserTitle");
        mContentItem = transform.Find("ContentItem");

        Transform messageBoxRoot = content.Find("MessageBox");
        mArrows = find<FUIButton>(messageBoxRoot, "arrows");
        mMessageBoxBG = find<UISprite>(messageBoxRoot, "BG");
        mTable = find<UITable>(messageBoxRoot, "BG/ScrollView/Table");

        mFBChooseWidgetRoot = content.Find("FBChooseWidgetRoot");
        mFBTeamWidgetRoot = content.Find("FBTeamWidgetRoot");

        mCloseBtn = find<FUIButton>(content, "closeBtn");

        mMask = find<FUIButton>(transform, "Content/MessageBox/Mask");
    }

    protected override void Start()
    {
        base.Start();
        // Replaces the UserTitle placeholder with a CommonUserTittle widget.
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mUserTitle);

        mMask.OnClickCallback = OnClickMask;
        // The mask is visible only while the box is expanded.
        mMask.gameObject.SetActive(false);
        mArrows.OnClickCallback = AdjustMessageBox;

        mCloseBtn.OnClickCallback = (go) =>
        {
            SyncUiEvent syncUiEvent = new SyncUiEvent();
            CloseAndDispatchFullView(syncUiEvent);
            syncUiEvent.TryFinish();
        };

        GetWidgets<FBChooseWidget>("GodTrial/FBChooseWidget", view =>
        {
            // The first argument is the chat message passed through by GodTrialController. Message
            // type 0 opens team info with mode 1 and type 1 with mode 3.
            if (ShowArgs != null && ShowArgs.Length > 0)
            {
                ChatBaseData msg = (ChatBaseData)ShowArgs[0];
                FBChooseWidget widget = (FBChooseWidget)GetShowedWidgets(typeof(FBChooseWidget).Name);
                GodTrialFBConfig config = GameConfig.get<GodTrialFBConfig>(msg.GodTrialFBId.ToString());
                if (msg.type == 0) widget.OpenTeamInfo(config, 1, msg.teamID);
                else if (msg.type == 1) widget.OpenTeamInfo(config, 3, msg.teamID);

                if (ShowArgs.Length > 1)
                {
                    CallBack Call = (CallBack)ShowArgs[1];
                    if (Call != null)
                        Call.Invoke();
                }
            }
        }, mFBChooseWidgetRoot);

        GlobalEvent.add(eEventName.ReceiveGodTrialMessageRefreshInterface, OnReceiveMessage);
        GlobalEvent.add(eEventName.GodTrialQuitTeam, OnReceiveQuitTeam);
        GlobalEvent.add(eEventName.GodTrialFiveRefresh, OnFiveRefresh);

        InitMsgBox();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.ReceiveGodTrialMessageRefreshInterface, OnReceiveMessage);
        GlobalEvent.remove(eEventName.GodTrialQuitTeam, OnReceiveQuitTeam);
        GlobalEvent.remove(eEventName.GodTrialFiveRefresh, OnFiveRefresh);
    }

    void OnReceiveQuitTeam(object[] args)
    {
        int id = (int)args[0];
        FBTeamWidget widget = (FBTeamWidget)GetShowedWidgets(typeof(FBTeamWidget).Name);
        if (widget != null)
        {
            // The FB id is set before the widget rebuilds, because the widget reads the model's
            // current FB.
            GodTrialModel.inst.TeamCurFBId = id;
            widget.ShowRecomendTeamInfo();
        }
    }
    
    void OnFiveRefresh(object[] args)
    {
        // The daily clear emptied ChatRecruit, so the list is rebuilt. Any open team widget is
        // closed because its team data was discarded.
        InitMsgBox();
        FBTeamWidget widget = (FBTeamWidget)GetShowedWidgets(typeof(FBTeamWidget).Name);
        if (widget != null)
        {
            widget.Close();
        }

        RefreshFBChooseWidget();
    }


    void OnReceiveMessage(object[] args)
    {
        InitMsgBox();
    }

    void OnClickMsgItem(GameObject obj)
    {
        // Item names are built by AddMsg as teamID_index. For example, "42_3" gives team "42" and
        // list index 3.
        string[] wordBox = obj.name.Split('_');
        string type = wordBox[0];
        string index = wordBox[1];

        // The team id is compared again because the list may have changed since the items were
        // built.
        if (ChatModel.inst.ChatRecruit.ChatList[index.ToInt()].teamID == type)
        {
            FBChooseWidget widget = (FBChooseWidget)GetShowedWidgets(typeof(FBChooseWidget).Name);
            GodTrialFBConfig config = GameConfig.get<GodTrialFBConfig>(ChatModel.inst.ChatRecruit.ChatList[index.ToInt()].GodTrialFBId.ToString());
            widget.OpenTeamInfo(config, 2, ChatModel.inst.ChatRecruit.ChatList[index.ToInt()].teamID);
        }
        else
        {
            Log.l("team id is not same");
        }
    }

    void InitMsgBox()
    {
        // Old items are removed first, so repeated calls never duplicate messages.
        Utils.clearChild(mTable.transform);
        for (int i = 0; i < ChatModel.inst.ChatRecruit.ChatList.Count; i++)
        {
            AddMsg(ChatModel.inst.ChatRecruit.ChatList[i], i);
        }

        mTable.repositionNow = true;//初始化后重排UITable的位置
    }

    void AddMsg(ChatBaseData msg, int index)
    {
        GameObject item = NGUITools.AddChild(mTable.gameObject, mContentItem.gameObject);
        // The name encodes the team id and list position for OnClickMsgItem to decode.
        item.name = msg.teamID + "_" + index;
        item.gameObject.SetActive(true);
        item.GetComponent<FUIButton>().OnClickCallback = OnClickMsgItem;
        item.GetComponent<FUILabel>().text = msg.chatContent;

        // Sizes the collider to the label so the whole text is clickable.
        item.GetComponent<BoxCollider>().size = item.GetComponent<UIWidget>().localSize;
        item.transform.localPosition = new Vector3(0, 0, 0);
    }

    #region 信息框拖拽
    void OnClickMask(GameObject go)
    {
        // Only an expanded box is collapsed by a mask click.
        if (mMessageBoxBG.height == 600)
            AdjustMessageBox(null);
    }

    void AdjustMessageBox(GameObject arg0)
    {
       // Blocks input for 0.3 seconds, the same length as the tween, so a second toggle cannot
       // start mid-animation.
       LockUI(this, true, "GodTrialView", 0.3f);

        if (mMessageBoxBG.height == 600)
        {
            mMask.gameObject.SetActive(false);
            // Captures offsets against the current height. For example, a table at y 650 with
            // height 600 gives 50, so at height 120 the table sits at 170.
            mTableDiff = mTable.transform.localPosition.y - 600;
            mArrowsDiff = mArrows.transform.localPosition.y - 600;
            // iTween calls tweenOnUpdateCallBack by name on this object. Renaming that method
            // silently stops the animation.
            iTween.ValueTo(mMessageBoxBG.gameObject,
                iTween.Hash("from", mMessageBoxBG.height, "to", 120, "time", 0.3f, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "easetype",
                    iTween.EaseType.easeOutQuad));

            mArrows.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            mMask.gameObject.SetActive(true);
            mTableDiff = mTable.transform.localPosition.y - 120;
            mArrowsDiff = mArrows.transform.localPosition.y - 120;
            iTween.ValueTo(mMessageBoxBG.gameObject,
                iTween.Hash("from", mMessageBoxBG.height, "to", 600, "time", 0.3f, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "easetype",
                    iTween.EaseType.easeOutQuad,"f_oncomplete",new CallBack(OnComplete)));

            // A y scale of -1 flips the arrow vertically to point the other way while expanded.
            mArrows.gameObject.transform.localScale = new Vector3(1, -1, 1);
        }
    }

    void OnComplete()
    {
        // After expanding, the scroll view is reset so the list starts at its top within the
        // larger area.
        UIScrollView scrollView = mTable.transform.parent.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
    }

    void tweenOnUpdateCallBack(int newValue)
    {
        mMessageBoxBG.height = newValue;
        mTable.transform.localPosition = new Vector3(mTable.transform.localPosition.x, mTableDiff + newValue, mTable.transform.localPosition.z);

        mArrows.transform.localPosition = new Vector3(mArrows.transform.localPosition.x, mArrowsDiff + newValue, mArrows.transform.localPosition.z);
    }
    #endregion

    public void RefreshFBChooseWidget()
    {
        FBChooseWidget widget = (FBChooseWidget)GetShowedWidgets(typeof(FBChooseWidget).Name);
        if (widget != null)
        {
            // The root is reactivated before refreshing, in case it was hidden.
            mFBChooseWidgetRoot.gameObject.SetActive(true);
            widget.RefreshFBChooseWidget();
        }
    }
}

class InviteConfirmBoxWidget : BaseViewWidgets
{
    FUILabel Title;
    FUILabel SecTitle;
    FUILabel Content;

    FUIButton CancelButton;
    FUIButton SureButton;

    protected override void Awake()
    {
        base.Awake();
        // The local Content is the root transform and hides the label field, so the label is
        // assigned through this.Content.
        Transform Content = transform.Find("Content");
        Title = find<FUILabel>(Content, "Title");
        SecTitle = find<FUILabel>(Content, "Title/SecTitle");
        this.Content = find<FUILabel>(Content, "Word");

        CancelButton = find<FUIButton>(Content, "Btn1");
        (find<FUILabel>(Content, "Btn1/Label")).text = Lang.get("god_trial_cancel");
        SureButton = find<FUIButton>(Content, "Btn2");
        (find<FUILabel>(Content, "Btn2/Label")).text = Lang.get("god_trial_confirm");
    }

    public void ShowMsg(string title, string secTitle, string content, CallBack<int> call)
    {
        Title.text = title;

        SecTitle.text = secTitle;

        Content.text = content;

        // Both handlers are replaced on every call, so only the latest callback fires. Cancel
        // passes 0 and confirm passes 1, and either one closes the box.
        CancelButton.OnClickCallback = (arg0) =>
        {
            call(0);
            Close();
        };

        SureButton.OnClickCallback = (arg0) =>
        {
            call(1);
            Close();
        };
    }
}

public class TeamAwardView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GodTrial/TeamAwardView";

    Transform mScrollView;
    Transform mGrid;
    FUILabel mTittle;
    Transform mItem;
    FUIButton cancelMaskBtn;
    
    protected override void Awake()
    {
        base.Awake();

        Transform root = transform.Find("Content");
        mItem = ViewInfo.TransfDic["Item"];
        mTittle = root.FindObj<FUILabel>("tittle/tittle");
        mGrid = find<Transform>(root, "scrollRoot/Grid");

        cancelMaskBtn = transform.FindObj<FUIButton>("Mask");
        cancelMaskBtn.OnClickCallback = (arg0) =>
        {
            Close();
        };
    }

    protected override void Start()
    {
        base.Start();
        InitItem();
    }

    public void InitItem()
    {
        mTittle.setText(Lang.get("god_trial_team_award"));
        GodTrialFBConfig config = (GodTrialFBConfig)GodTrialModel.inst.configs[GodTrialModel.inst.TeamCurFBId.ToString()];

        // Scrolling is switched on only when there are more than three awards.
        if (config.teamAwards.Length > 3)
        {
            mGrid.parent.GetComponent<UIScrollView>().enabled = true;
        }

        Utils.clearChild(mGrid.transform);
        for (int i = 0; i < config.teamAwards.Length; i++)
        {
            CommonItem item = GetWidgets<CommonItem>(mItem, mGrid);
            ItemUtils.LoadAwardItem(item, config.teamAwards[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true });
        }

        // Enabling the UIGrid lays out the award items just created.
        mGrid.GetComponent<UIGrid>().enabled = true;
    }
}
