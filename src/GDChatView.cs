/*
 * Runs a tabbed chat panel with one recycling list per channel. Awake collects the tabs, their
 * red-dot nodes, each tab's FUIScrollView and the row templates, and hooks each list's Init and
 * UpdateItem events; Start wires the buttons and tabs and opens the first tab. Choosing a tab sets
 * the channel on the shared model, rebuilds that tab's list from the model's message count and
 * restarts the send cooldown, while each incoming chat event re-sorts and, for the open channel,
 * rebuilds the list. A send passes several checks and locks the input, and a reply starts a
 * ten-second iTween countdown that unlocks it.
 */
using UnityEngine;

/// <summary>
/// 跨服军团战聊天面板 (prefab "GuildFightView/GuildFightChatView", same layout as GuildFightChatView).
/// Tab i = GFChatType i; guild chat goes to the game server, battleground chat to the centre server.
/// Messages come from GuildDefinitelyModel, which raises GDNewChat for each one.
/// </summary>
public class GDChatView : GDVoiceBase
{
    private FUIButton mSendBtn;
    private FUIButton mEmojBtn;
    private FUIButton mCloseBtn;
    private FUILabel mInputHint;
    private FUILabel mTimeHint;
    private UIInput mMessageIpt;
    /// <summary>
    /// One list per tab, indexed like mToggleArr; an entry stays null when panelGroup has fewer
    /// children than toggleGroup, and callers check for null.
    /// </summary>
    private FUIScrollView[] mFScrollView;
    private Transform[] mPrefabs;
    private UIToggle[] mToggleArr;
    /// <summary>
    /// The third child of each toggle, shown when that tab's channel has new messages and is not
    /// the open tab.
    /// </summary>
    private GameObject[] mRedPoint;
    private Transform mTrans;
    private Transform mUserHeadPre;
    private ChatFaceView mChatFaceView;

    /// <summary>
    /// Children are looked up by fixed names; a missing toggleGroup, panelGroup, prefabGroup or
    /// chatIpt makes Find return null and the next call throw.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mUserHeadPre = ViewInfo.TransfDic["userHead"];
        Transform root = mTrans.GetChild(0);

        Transform t = root.Find("toggleGroup");
        int count = t.childCount;
        mToggleArr = new UIToggle[count];
        mRedPoint = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            mToggleArr[i] = t.GetChild(i).GetComponent<UIToggle>();
            // Each toggle needs at least three children, or GetChild(2) throws.
            mRedPoint[i] = mToggleArr[i].transform.GetChild(2).gameObject;
        }
        t = root.Find("panelGroup");
        mFScrollView = new FUIScrollView[count];
        for (int i = 0; i < count && i < t.childCount; i++)
            mFScrollView[i] = t.GetChild(i).GetComponent<FUIScrollView>();
        t = root.Find("prefabGroup");
        mPrefabs = new Transform[t.childCount];
        for (int i = 0; i < t.childCount; i++) mPrefabs[i] = t.GetChild(i);

        mSendBtn = Utils.FindObj<FUIButton>(root, "sendBtn");
        mEmojBtn = Utils.FindObj<FUIButton>(root, "faceBtn");
        mCloseBtn = Utils.FindObj<FUIButton>(root, "closeBtn");
        mInputHint = Utils.FindObj<FUILabel>(root, "chatIpt/hintValue");
        mTimeHint = Utils.FindObj<FUILabel>(root, "timeHint");
        mMessageIpt = root.Find("chatIpt").GetComponent<UIInput>();

        // The face-pick listener is removed in OnDestroy, while the scroll list listeners are
        // removed in ExitThisUiEvent.
        GlobalEvent.add(eEventName.ChatFaceOnClick, AddEmojStrKeyToTalk);
        for (int i = 0; i < mFScrollView.Length; i++)
        {
            if (mFScrollView[i] == null) continue;
            mFScrollView[i].AddEvent(eFUIScrollViewEvent.Init, InitItem);
            mFScrollView[i].AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        }
    }

    protected override void Start()
    {
        base.Start();
        mSendBtn.OnClickCallback = SendChatClickEvent;
        mEmojBtn.OnClickCallback = OpenEmojeChooseEvent;
        mCloseBtn.OnClickCallback = ExitThisUiEvent;
        mInputHint.text = Lang.get("inputText");
        // On each edit the placeholder hides while text is present, and masked words are stripped
        // from the input.
        EventDelegate.Add(mMessageIpt.onChange, () =>
        {
            mInputHint.gameObject.SetActive(mMessageIpt.value.Length <= 0);
            mMessageIpt.value = GameUtils.ReplaceMaskWord(mMessageIpt.value, "");
        });
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            int index = i;
            UIToggle tge = mToggleArr[i];
            EventDelegate.Add(tge.onChange, () => ToggleOnValueChangeEvent(tge, index));
        }
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDNewChat, OnNewChatMessage);
        mGFModel.SortChat(-1);
        // Shows tab 0 at once by calling the handler directly; it goes on only if that toggle is
        // checked.
        ToggleOnValueChangeEvent(mToggleArr[0], 0);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Puts the model's channel back to BattlefieldReport when the panel is destroyed.
        mGFModel.chatType = GFChatType.BattlefieldReport;
        GlobalEvent.remove(eEventName.ChatFaceOnClick, AddEmojStrKeyToTalk);
    }

    private void AddEmojStrKeyToTalk(params object[] args)
    {
        // Appends the picked face key from args[0]; a non-string gives null, and appending null
        // leaves the text unchanged.
        mMessageIpt.value += args[0] as string;
    }

    /// <summary>
    /// Also called with no args from the tab handler, and GDNewChat is dispatched without args on
    /// exit; with no GfChatData only the red dots are refreshed.
    /// </summary>
    private void OnNewChatMessage(params object[] args)
    {
        mGFModel.LookNewChatMessage(mChatType);
        GfChatData data = (args != null && args.Length > 0) ? args[0] as GfChatData : null;
        if (data != null)
        {
            // BattlefieldReport messages are not re-sorted; other channels are sorted by their
            // channel number, and the open channel's list is then fully rebuilt.
            if (data.chatType != GFChatType.BattlefieldReport) mGFModel.SortChat((int)data.chatType);
            if (data.chatType == mChatType) ChangeScrollView();
        }
        // Example: with tab 1 open and new messages on channels 0 and 2, dots 0 and 2 light and
        // dot 1 stays off.
        for (int i = 0; i < mRedPoint.Length; i++)
            mRedPoint[i].SetActive(i != (int)mChatType && mGFModel.NewMessageBy(i));
    }

    private void ToggleOnValueChangeEvent(UIToggle tge, int index)
    {
        // onChange fires both for the tab turned off and the one turned on; only the checked one
        // goes on.
        if (!tge.value) return;
        mChatType = (GFChatType)index;
        mGFModel.chatType = mChatType;
        mMessageIpt.value = string.Empty;
        ChatModeSet();
        for (int i = 0; i < mFScrollView.Length; i++)
            if (mFScrollView[i] != null) mFScrollView[i].gameObject.SetActive(i == index);
        ChangeScrollView();
        CdTimeController();
        OnNewChatMessage();
    }

    private float CurrentCd()
    {
        if (mChatType == GFChatType.Guild) return mGFModel.GuildCdTime;
        if (mChatType == GFChatType.Battleground) return mGFModel.BattlegroundCdTime;
        return 0f;
    }

    /// <summary>
    /// Only Guild and Battleground can be typed into; other tabs get the input and buttons
    /// disabled. A stored cooldown in (0, 10] resumes the countdown, e.g. 4.5 counts down from 4.5,
    /// while 0 or anything above 10 leaves sending enabled.
    /// </summary>
    private void CdTimeController()
    {
        DestroyITween();
        if (mChatType != GFChatType.Guild && mChatType != GFChatType.Battleground)
        {
            SetWidgetState(false);
            return;
        }
        float cd = CurrentCd();
        if (cd > 0 && cd <= 10)
        {
            SetWidgetState(false);
            CheckChatCdTime(cd);
        }
        else SetWidgetState(true);
    }

    /// <summary>
    /// Removes a running countdown tween so two never drive ChangeTime at once.
    /// </summary>
    private void DestroyITween()
    {
        iTween tween = mTrans.GetComponent<iTween>();
        if (tween != null) Object.Destroy(tween);
    }

    private void SetWidgetState(bool okSend)
    {
        mTimeHint.text = string.Empty;
        mInputHint.text = okSend ? Lang.get("inputText") : string.Empty;
        mMessageIpt.enabled = okSend;
        mMessageIpt.GetComponent<BoxCollider>().enabled = okSend;
        SetGrey(!okSend, mEmojBtn);
        SetGrey(!okSend, mSendBtn);
    }

    private void SetGrey(bool isGrey, FUIButton btn)
    {
        // Disabled with true greys a button; Normal with false restores it.
        if (isGrey) btn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        else btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
    }

    /// <summary>
    /// Checks run in order: voice mode, chat permission, level limit, empty text, channel cooldown,
    /// emoticon check; the first that fails shows its tip and stops. Face keys are decoded before
    /// sending.
    /// </summary>
    private void SendChatClickEvent(GameObject go)
    {
        if (ChatModel.inst.isVoiceModel)
        {
            ShowVoiceStateTips();
            return;
        }
        CloseEmojChooseWidgets();
        if (!ChatModel.inst.CanChat)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_canNotChat"), Vector3.zero);
            return;
        }
        if (UserInfoModel.inst.Lv < ChatModel.inst.ChatUserLvLimit)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("lvLimit"), Vector3.zero);
            return;
        }
        if (mMessageIpt.value.Trim() == "")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_notEmpty"), Vector3.zero);
            return;
        }
        if (CurrentCd() > 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("coldTime"), Vector3.zero);
            return;
        }
        if (ChatModel.inst.CheckEmoticon(mMessageIpt.value))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips19"), Vector3.zero);
            return;
        }
        string msg = ChatModel.inst.DecodeFace(mMessageIpt.value);
        mMessageIpt.enabled = false;
        mMessageIpt.GetComponent<BoxCollider>().enabled = false;
        mMessageIpt.isSelected = false;
        // 频道与语音相同：军团走本服，战场走中心服
        if (mChatType == GFChatType.Guild)
            GameNetBase.getNet<GuildDefinitelyNet>().SendChat(SendChatSuccess, 2, 1, msg, UserInfoModel.inst.Uid);
        else if (mChatType == GFChatType.Battleground)
            GameNetBase.getNet<GuildDefinitelyNet>().SendBattleChat(SendChatSuccess, 2, 1, msg, UserInfoModel.inst.Uid);
    }

    private void CheckChatCdTime(float cdTime)
    {
        mInputHint.text = string.Empty;
        mMessageIpt.value = string.Empty;
        DestroyITween();
        // iTween calls ChangeTime by name on this object each update, the value falling from
        // cdTime to 0 over cdTime seconds; 10 gives ten seconds from 10 down to 0.
        iTween.ValueTo(gameObject, iTween.Hash("from", cdTime, "to", 0, "onupdate", "ChangeTime", "onupdateTarget", gameObject, "time", cdTime));
    }

    /// <summary>
    /// Shows the whole seconds left (3.7 shows 3) and keeps the input locked; at 0 it restores the
    /// hint, or the voice layout in voice mode, and re-enables both buttons and the input.
    /// </summary>
    private void ChangeTime(float value)
    {
        if (value <= 0)
        {
            // Calls the base version, not the override, so the input is neither cleared nor hidden
            // again.
            if (ChatModel.inst.isVoiceModel) base.ChatModeSet();
            else mInputHint.text = Lang.get("inputText");
            mTimeHint.text = "";
            SetGrey(false, mSendBtn);
            SetGrey(false, mEmojBtn);
            mMessageIpt.enabled = true;
            mMessageIpt.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            mTimeHint.text = Lang.get("chatCode", ((int)value).ToString());
            mMessageIpt.enabled = false;
            mMessageIpt.GetComponent<BoxCollider>().enabled = false;
            mMessageIpt.isSelected = false;
        }
    }

    /// <summary>
    /// Sets the open channel's model cooldown to 0 and runs the local ten-second lockout instead.
    /// </summary>
    private void SendChatSuccess()
    {
        SetWidgetState(false);
        if (mChatType == GFChatType.Guild) mGFModel.GuildCdTime = 0;
        else if (mChatType == GFChatType.Battleground) mGFModel.BattlegroundCdTime = 0;
        CheckChatCdTime(10);
        if (desLab) desLab.text = string.Empty;
    }

    private void OpenEmojeChooseEvent(GameObject go)
    {
        if (ChatModel.inst.isVoiceModel)
        {
            ShowVoiceStateTips();
            return;
        }
        // The first click builds the face picker from the "emoj" template under this panel; later
        // clicks call Close on it.
        if (mChatFaceView == null)
        {
            mChatFaceView = GetWidgets<ChatFaceView>(ViewInfo.TransfDic["emoj"], mTrans);
            mChatFaceView.transform.localPosition = new Vector3(-300, 100, 0);
        }
        else mChatFaceView.Close();
    }

    private void CloseEmojChooseWidgets()
    {
        if (mChatFaceView != null) mChatFaceView.Close();
    }

    private void ExitThisUiEvent(GameObject go)
    {
        CloseEmojChooseWidgets();
        // Scroll list handlers are removed at once; the panel closes only after its slide-out.
        for (int i = 0; i < mFScrollView.Length; i++)
        {
            if (mFScrollView[i] == null) continue;
            mFScrollView[i].RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
            mFScrollView[i].RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        }
        TweenPosition tp = mTrans.GetChild(0).GetComponent<TweenPosition>();
        // Plays the panel's TweenPosition back to its from position over the same duration, and
        // Close runs after that delay.
        TweenPosition.Begin(mTrans.GetChild(0).gameObject, tp.duration, tp.from);
        DelayRun(tp.duration, () => { Close(); });
        // 通知主界面刷新聊天红点
        GlobalEvent.dispatch(eEventName.GDNewChat);
    }

    /// <summary>
    /// Destroys every row and reloads from data index 0 with the channel's message count; rows are
    /// built from the next frame on.
    /// </summary>
    private void ChangeScrollView()
    {
        int index = (int)mChatType;
        if (index >= mFScrollView.Length || mFScrollView[index] == null) return;
        mFScrollView[index].cleanAll();
        mFScrollView[index].reLoad(mGFModel.GetCount(mChatType));
    }

    private void InitItem(params object[] args)
    {
        if (args == null) return;
        // args[0] is the row index, used as the data index too: cleanAll and a reload from 0 leave
        // the start index at 0, so row i shows message i. Indexes past GetCount are skipped.
        int clampIndex = (int)args[0];
        int index = (int)mChatType;
        if (clampIndex < 0 || clampIndex >= mGFModel.GetCount(mChatType)) return;
        GfChatData data = mGFModel.GetStrMessageBy(mChatType, clampIndex);
        // 战报用第二个模板，玩家聊天用第一个
        Transform prefab = (index != 0 || mPrefabs.Length < 2) ? mPrefabs[0] : mPrefabs[1];
        // Tab 0 takes the second template when at least two exist, every other tab the first.
        CrystalChatItem item = GetWidgets<CrystalChatItem>(prefab, mFScrollView[index].transform);
        item.InitWidgets(data, mUserHeadPre);
        item.gameObject.SetActive(true);
        // Storing the row at its index in nodeList is what lets FUIScrollView place and refill it
        // later.
        mFScrollView[index].nodeList[clampIndex] = item.gameObject;
    }

    private void UpdateItem(params object[] args)
    {
        if (args == null) return;
        // args[0] is the data index and args[1] the recycled row, whose CrystalChatItem is
        // refilled.
        int clampIndex = (int)args[0];
        if (clampIndex < 0 || clampIndex >= mGFModel.GetCount(mChatType)) return;
        GameObject go = (GameObject)args[1];
        go.GetComponent<CrystalChatItem>().UpdateWidgets(mGFModel.GetStrMessageBy(mChatType, clampIndex));
    }

    protected override void ChatModeSet()
    {
        base.ChatModeSet();
        // Voice mode hides the text input; both modes clear it.
        mMessageIpt.gameObject.SetActive(!ChatModel.inst.isVoiceModel);
        mMessageIpt.value = string.Empty;
    }

    public override void OnSendResponse()
    {
        base.OnSendResponse();
        // A voice send reply runs the same lockout as a text send.
        SendChatSuccess();
    }
}
