/*
 * Drives the crystal battle chat panel, which has one tab per CrystalChatType: text chat tabs
 * (battle ground and army) whose lists come from m_Model.CsChatMessageArr, and a command tab whose
 * nine fixed slots show the commander's map marks from m_Model.MarkList. Awake caches the tabs,
 * toggles, red points and prefabs by child order and hooks the shared scroll-view Init and
 * UpdateItem handlers. Start wires the buttons and global events, then calls InitView, which
 * selects the saved tab through ToggleOnValueChangeEvent. Switching tabs sets m_ChatType, which
 * every scroll callback, send check and cooldown step reads to decide what to show. A successful
 * send starts a local ten-second iTween countdown that locks the input until ChangeTime reaches
 * zero. When the local user is the commander, edit, save and clear buttons let them rewrite the
 * marks, and mark add or delete events redraw the markers on the root CrystalBattleView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Members used here but not declared in this class, such as m_Model, m_ChatType, mVoiceSwitchBtn,
/// desLab, RootView and GetWidgets, come from the base class chain.
/// </summary>
public class CrystalChatView : CrystalChatVoiceBase
{

    /// <summary>
    /// Save, clear and editor buttons are shown only to the commander. SetButtonClick wires them,
    /// and the three are switched together between view mode (editor button only) and edit mode
    /// (save and clear buttons).
    /// </summary>
    [ViewComponentBindAttribute(AbsolutePath = "Content/panelGroup/Command/SaveBtn")]
    public FUIButton UI_SaveBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/panelGroup/Command/ClearFlagBtn")]
    public FUIButton UI_ClearFlagBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/panelGroup/Command/EditorBtn")]
    public FUIButton UI_EditorBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/panelGroup/Command/UserName")]
    public FUILabel UI_CaptainName;

    /// <summary>
    /// Bound to the title icon. Its press callback, ValueGetPathDescClick, shows UI_CommandDesc
    /// while the button is held and hides it on release.
    /// </summary>
    [ViewComponentBindAttribute(AbsolutePath = "Content/panelGroup/Command/TitleIcon")]
    public FUIButton UI_HelpBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/ValueDescTips")]
    public GameObject UI_CommandDesc;


    private FUIButton mSendBtn;

    private FUIButton mEmojBtn;

    private FUIButton mCloseBtn;


    private FUILabel mInputHint;

    private FUILabel mTimeHint;


    private UIInput mMessageIpt;


    /// <summary>
    /// Indexed by the integer value of CrystalChatType. Index 2 is the command tab's scroll view
    /// and is hard-coded as 2 elsewhere in this class.
    /// </summary>
    private FUIScrollView[] mFScrollView;

    private GameObject[] mTabPanels;

    /// <summary>
    /// Children of prefabGroup, kept in order. Element 0 builds command slots and element 1 builds
    /// chat messages.
    /// </summary>
    private Transform[] mPrefabs;


    private UIToggle[] mToggleArr;

    /// <summary>
    /// Red-point marker of each tab, taken as the third child of that tab's toggle.
    /// </summary>
    private GameObject []mRedPoint;

    private Transform mTrans;

    /// <summary>
    /// Head prefab from ViewInfo.TransfDic, passed to every chat item when it is initialised.
    /// </summary>
    private Transform mUserHeadPre;

    /// <summary>
    /// Stays null until the first emoji button click creates it, and is kept after that.
    /// </summary>
    private ChatFaceView mChatFaceView;

    /// <summary>
    /// Help text config, loaded on the first help button press and reused afterwards.
    /// </summary>
    private CrystalCommandHelpConfig mDescCfg;
    //*********************************************************************************初始化
    protected override void Awake()
    {
        base.Awake();
        // Shared model flag that is set while this view is alive and cleared again in OnDestroy.
        m_Model.OpenChildView = true;

        mTrans = transform;
        mUserHeadPre = ViewInfo.TransfDic["userHead"];

        Transform t;
        var panelRoot = mTrans.GetChild(0);
        // The arrays are sized by the number of enum names, so an enum value cast to int indexes
        // them directly. The loops below fill them by child order, so the n-th child must belong
        // to the n-th enum value.
        var cnt = Enum.GetNames(typeof(CrystalChatType)).Length;
        t = panelRoot.Find("panelGroup");
        mFScrollView = new FUIScrollView[cnt];
        mTabPanels = new GameObject[cnt];
        for (int i = 0; i < t.childCount; i++)
        {
            mFScrollView[i] = t.GetChild(i).GetComponentInChildren<FUIScrollView>();
            mTabPanels[i] = t.GetChild(i).gameObject;
        }

        t = panelRoot.Find("toggleGroup");
        mToggleArr = new UIToggle[cnt];
        mRedPoint = new GameObject[cnt];
        for (int i = 0; i < t.childCount; i++)
        {
            mToggleArr[i] = t.GetChild(i).GetComponent<UIToggle>();
            mRedPoint[i] = mToggleArr[i].transform.GetChild(2).gameObject;
        }

        t = mTrans.GetChild(0).Find("prefabGroup");
        mPrefabs = new Transform[t.childCount];
        for (int i = 0; i < t.childCount; i++)
        {
            mPrefabs[i] = t.GetChild(i);
        }

        mSendBtn = Utils.FindObj<FUIButton>(panelRoot, "sendBtn");
        mEmojBtn = Utils.FindObj<FUIButton>(panelRoot, "faceBtn");
        mCloseBtn = Utils.FindObj<FUIButton>(panelRoot, "closeBtn");
        mInputHint = Utils.FindObj<FUILabel>(panelRoot, "chatIpt/hintValue");
        mTimeHint = Utils.FindObj<FUILabel>(panelRoot, "timeHint");
        mMessageIpt = panelRoot.Find("chatIpt").GetComponent<UIInput>();

        // Added with GlobalEvent.add and removed in OnDestroy. Its handler appends the emoji key
        // string it receives to the input.
        GlobalEvent.add(eEventName.ChatFaceOnClick, AddEmojStrKeyToTalk);

        // Both events of every tab go to the same two handlers. Those handlers use m_ChatType, not
        // the sending scroll view, to pick their data.
        for (int i = 0; i < mFScrollView.Length; i++)
        {
            mFScrollView[i].AddEvent(eFUIScrollViewEvent.Init, InitItem);
            mFScrollView[i].AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem); 
        }
    }


    protected override void Start()
    {
        base.Start();
        m_Model.ChatViewShow = true;
        mSendBtn.OnClickCallback = SendChatClickEvent;
        mEmojBtn.OnClickCallback = OpenEmojeChooseEvent;
        mCloseBtn.OnClickCallback = ExitThisUiEvent;
        mInputHint.text = Lang.get("inputText");
        // Runs on every edit. It shows the placeholder only when the text is empty, then strips
        // masked words.
        EventDelegate.Add(mMessageIpt.onChange, () =>
        {
            var length = mMessageIpt.value.Length;
            mInputHint.gameObject.SetActive(length <= 0);
            mMessageIpt.value = GameUtils.ReplaceMaskWord(mMessageIpt.value, "");
            
			// onChange sees the text after the key press. A backspace that turns a shared
			// "(12,34)" into "(12,34" therefore wipes the whole input instead of one character;
			// see CheckIsPos.
			if (mMessageIpt.currentKeyCode == KeyCode.Backspace && CheckIsPos(mMessageIpt.value))
            {
                mMessageIpt.value = string.Empty;
            }
        });
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            // Copy of i, so each closure keeps its own tab index instead of the final loop value.
            int temp = i;
            var tge = mToggleArr[i];
            EventDelegate.Add(tge.onChange, () =>
            {
                ToggleOnValueChangeEvent(tge, temp);
            });
        }

        // Added with AddEventListenerTarget, but removed by name with GlobalEvent.remove in
        // OnDestroy.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CsChat, OnNewChatMessage, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CsAddMark, OnMarkAdd, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CsDeleteMark, OnMarkDelet, false);
        InitView();
 
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Model.OpenChildView = false;
        m_Model.ChatViewShow = false;
        // Clears the tab red points, then the root view's pending chat red points, so nothing
        // stays lit after the panel closes.
        for (int i = 0; i < mRedPoint.Length; i++)
        {
            mRedPoint[i].gameObject.SetActive(false);
        }
        var crView = RootView as CrystalBattleView;
        for (int i = crView.m_ChatTypeList.Count - 1; i >= 0; i--)
        {
            var tempType = crView.m_ChatTypeList[i];
            crView.SetChatRedPoint(tempType, false);
            mRedPoint[(int)tempType].gameObject.SetActive(false);

        }
        // The next opening starts on the battle ground tab, because InitView selects whatever tab
        // this field holds.
        CrystalBattleModel.Inst.m_CurrentChatType = CrystalChatType.BattleGround;
        GlobalEvent.remove(eEventName.ChatFaceOnClick, AddEmojStrKeyToTalk);
        GlobalEvent.remove(eEventName.CsChat, OnNewChatMessage);
        GlobalEvent.remove(eEventName.CsAddMark, OnMarkAdd);
        GlobalEvent.remove(eEventName.CsDeleteMark, OnMarkDelet);
    }


    private void InitView()
    {
        string CommanderName = string.Empty;
        SociatySystemModel ssModel = SociatySystemModel.s_instance;
        // Linear search of guild members. The last match wins, and the name stays empty when the
        // commander is not in the list.
        for (int i = 0; i < ssModel.m_MemberList.Count; i++)
        {
            if (ssModel.m_MemberList[i].m_uid.Equals(m_Model.CommanderID))
                CommanderName = ssModel.m_MemberList[i].m_name;
        }
        UI_CaptainName.setText(Lang.get("Crystal_Battle_Chat_Command_CaptainName", CommanderName));

        // Only the commander gets the editor button and its handlers; every other user sees none
        // of the three buttons.
        if (m_Model.CommanderID != null && m_Model.CommanderID.Equals(UserInfoModel.inst.Uid))
        {
            UI_SaveBtn.gameObject.SetActive(false);
            UI_ClearFlagBtn.gameObject.SetActive(false);
            UI_EditorBtn.gameObject.SetActive(true);
            SetButtonClick();
        }
        else
        {
            UI_SaveBtn.gameObject.SetActive(false);
            UI_ClearFlagBtn.gameObject.SetActive(false);
            UI_EditorBtn.gameObject.SetActive(false);
        }

        // Consumes the root view's pending chat red points. Of those, only Command lights a red
        // point in this panel.
        if (RootView is CrystalBattleView)
        {
            var crView = RootView as CrystalBattleView;
            for (int i = crView.m_ChatTypeList.Count - 1; i >= 0; i--)
            {
                var tempType = crView.m_ChatTypeList[i];
                crView.SetChatRedPoint(tempType, false);
                if (tempType == CrystalChatType.Command)
                    mRedPoint[(int)tempType].gameObject.SetActive(true);
            }
        }

        // onPressCallBack passes the pressed state, so the help panel follows the press.
        UI_HelpBtn.onPressCallBack = ValueGetPathDescClick;
        // Selects the remembered tab by calling the handler directly. The handler acts only if
        // that toggle is already on.
        var tp = (int)CrystalBattleModel.Inst.m_CurrentChatType;
        ToggleOnValueChangeEvent(mToggleArr[tp], tp);
    }

    private void SetButtonClick()
    {
        // Captured by the clear handler's closures: currentCount counts requests sent and counter
        // counts responses received.
        int counter=0;
        int currentCount=0;
        UI_SaveBtn.OnClickCallback = OnSaveClick;
        UI_ClearFlagBtn.OnClickCallback = (go) =>
        {
            // Locate buttons on means view mode; the editor handler turns them off.
            var items = mFScrollView[2].GetComponentsInChildren<CrystalChatCommandItemView>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SetLocateBtnState(true);

            }
            // Runs after each response but returns early until counter has caught up with
            // currentCount. The list refresh and marker clearing therefore happen once, after the
            // last reply. With an empty MarkList no request is sent and this never runs.
            var action = new CallBack(() =>
            {
                if (currentCount > counter)
                    return;
                ChangeCommandScrollView();
                counter = 0;
                currentCount = 0;
                for (int i = 0; i < m_Model.MarkList.Count; i++)
                {
                    CsMark tempItem = m_Model.MarkList[i];
                    if (RootView is CrystalBattleView)
                    {
                        var temp = RootView as CrystalBattleView;
                        var title = string.Format("crystal_CommandTitle_{0}", tempItem.markId);
                        temp.ClearInspirePos(title);
                    }
                }
            });
            for (int i = 0; i < m_Model.MarkList.Count; i++)
            {
                currentCount++;
                // An empty coordinate and empty content are sent for each stored mark id.
                GameNetBase.getNet<CrystalBattleNet>().CsMakeMark(m_Model.MarkList[i].markId, String.Empty, String.Empty, ()=>
                {
                    counter++;
                    action.Invoke();
                });
            }
            // The local list is emptied straight after the requests are sent, without waiting for
            // the replies.
            m_Model.MarkList.Clear();
            UI_EditorBtn.gameObject.SetActive(true);
            UI_ClearFlagBtn.gameObject.SetActive(false);
            UI_SaveBtn.gameObject.SetActive(false);
           
        };

        // Enters edit mode: locate buttons off, save and clear shown, editor hidden.
        UI_EditorBtn.OnClickCallback = (go) =>
        {
            var items = mFScrollView[2].GetComponentsInChildren<CrystalChatCommandItemView>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SetLocateBtnState(false);
            }
            UI_EditorBtn.gameObject.SetActive(false);
            UI_ClearFlagBtn.gameObject.SetActive(true);
            UI_SaveBtn.gameObject.SetActive(true);
        };
    }

    /// <summary>
    /// 保存当前数据
    /// </summary>
    private void OnSaveClick(GameObject gameObj)
    {
        //判断有没有修改过的
        List<int> InspireList = new List<int>();
        // GetComponentsInChildren skips inactive objects. Item i is treated as slot i+1 throughout
        // this method.
        var Items = mFScrollView[2].GetComponentsInChildren<CrystalChatCommandItemView>();
        //用作判断是否有重合的情况
        List<string> List_X_Y = new List<string>();
        List<int> List_SamePos = new List<int>();
        List<int> List_NullPos = new List<int>();


        //判断是否有相同的坐标 
        for (int i = 0; i < Items.Length; i++)
        {
            // First pass checks the raw coordinate text. A slot with neither coordinate nor
            // description is skipped, one with a description but no coordinate goes to
            // List_NullPos, and a coordinate string seen earlier goes to List_SamePos, so the
            // first occurrence wins.
            Items[i].SetLocateBtnState(true);
            string commondPos = Items[i].UI_CoordinateInput.value;

            if (string.IsNullOrEmpty(commondPos))
            {
                if (string.IsNullOrEmpty(Items[i].UI_DescInput.value))
                    continue;
                else
                {
                    List_NullPos.Add(i);
                    continue;
                }
            }
            // Example: texts "10,20", "10,20" and "" (with description "hi") put index 1 in
            // List_SamePos and index 2 in List_NullPos.
            if (List_X_Y.Contains(commondPos))
            {
                List_SamePos.Add(i);
                continue;
            }
            else
            {
                List_X_Y.Add(commondPos);
            }
        }
        // Rejected slots are cleared before the second pass, so that pass judges them in their
        // cleared state.
        if (List_SamePos.Count > 0)
        {
            for (int i = 0; i < List_SamePos.Count; i++)
            {
                Items[List_SamePos[i]].ClearMessage();
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Chat_Command_SamePos"));
        }
        if (List_NullPos.Count > 0)
        {
            for (int i = 0; i < List_NullPos.Count; i++)
            {
                Items[List_NullPos[i]].ClearMessage();
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_chat_Command_NullPos"));
        }
        //判断有没有修改
        for (int i = 0; i < Items.Length; i++)
        {
            var temp = Items[i];
            var tempIndex = i + 1;
            // Starts from a blank mark with this slot's id and swaps in the stored mark if
            // MarkList has one, so CompareInputChange always has something to compare against.
            CsMark currentMark = new CsMark() { markId = tempIndex };
            for (int j = 0; j < m_Model.MarkList.Count; j++)
            {
                if (m_Model.MarkList[j].markId == currentMark.markId)
                {
                    currentMark = m_Model.MarkList[j];
                    break;
                }
            }
            // For valid input, x and y are split from m_Coordinate in "x,y" form ("10,20" gives x
            // 10 and y 20), and the root view must then accept the position.
            if (temp.CheckPosLogal())
            {
                int x = ClassStaticEx.ToInt(temp.m_Coordinate.Split(',')[0]);
                int y = ClassStaticEx.ToInt(temp.m_Coordinate.Split(',')[1]);
                if (RootView is CrystalBattleView)
                {
                    var rootView = RootView as CrystalBattleView;
                    if (!rootView.CheckPosLegal(x, y))
                    {
                        // An illegal position leaves edit mode and clears this slot. The loop
                        // still goes on to the remaining slots.
                        UI_EditorBtn.gameObject.SetActive(true);
                        UI_ClearFlagBtn.gameObject.SetActive(false);
                        UI_SaveBtn.gameObject.SetActive(false);
                        temp.ClearMessage();
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Chat_Command_ErrorPos"));
                    }
                    else
                    {
                        // Only slots whose input differs from the stored mark are queued.
                        if (temp.CompareInputChange(currentMark))
                        {
                            InspireList.Add(i);
                        }
                    }
                }
            }
            else
            {
                // When the input is not valid, a stored mark whose x and y are both non-zero is
                // still queued. Any non-empty but invalid text is cleared and a tip is shown.
                if (currentMark.x != 0 && currentMark.y != 0)
                    InspireList.Add(i);
                if (!string.IsNullOrEmpty(temp.UI_CoordinateInput.value))
                {
                    Items[i].ClearMessage();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Chat_Command_ErrorPos"));
                }
            }
        }

        // One CsMakeMark is sent per queued slot, without a callback, using the item's own index,
        // coordinate and description.
        for (int i = 0; i < InspireList.Count; i++)
        {
            var index = InspireList[i];
            GameNetBase.getNet<CrystalBattleNet>().CsMakeMark(Items[index].m_CurrentIndex, Items[index].m_Coordinate, Items[index].UI_DescInput.value);
        }
        // Save always ends in view mode.
        UI_EditorBtn.gameObject.SetActive(true);
        UI_ClearFlagBtn.gameObject.SetActive(false);
        UI_SaveBtn.gameObject.SetActive(false);
    }

    private void PanelController(int index)
    {
        // Only the selected tab's panel stays active.
        for (int i = 0; i < mTabPanels.Length; i++)
        {
            mTabPanels[i].SetActive(i == index);
        }
    }

    private void AddEmojStrKeyToTalk(params object[] args)
    {
        // args[0] is the face key string. It is added at the end of the input text.
        string faceStr = args[0] as string;
        mMessageIpt.value += faceStr;
    }

    private void OnNewChatMessage(params object[] args)
    {
        // args[0] is a chat type value. Command chat is ignored, and other types refresh only if
        // they are the open tab.
        int value = (int)args[0];
        if (value == (int)CrystalChatType.Command)
            return;
        ChangeScrollView(value);
    }

    private void OnMarkAdd(params object[] args)
    {
        var currentMark = (CsMark)args[0];
        RedPointCommandState(CrystalChatType.Command);
        ChangeCommandScrollView();
        // Clears all nine slot markers (titles crystal_CommandTitle_1 to crystal_CommandTitle_9),
        // then redraws one per mark in MarkList, so markers of removed marks disappear.
        for (int i = 1; i <= 9; i++)
        {
            
            if (RootView is CrystalBattleView)
            {
                var rootView = RootView as CrystalBattleView;
                var inspireTitle = string.Format("crystal_CommandTitle_{0}", i);
                rootView.ClearInspirePos(inspireTitle);
            }
        }
        for (int i = 0; i < m_Model.MarkList.Count; i++)
        {
            var x = m_Model.MarkList[i].x;
            var y = m_Model.MarkList[i].y;
            if (RootView is CrystalBattleView)
            {
                var rootView = RootView as CrystalBattleView;
                var inspireTitle = string.Format("crystal_CommandTitle_{0}", m_Model.MarkList[i].markId);
                rootView.SetInspirePos(x, y, inspireTitle);
            }
        }
    }
    /// <summary>
    /// Same redraw as OnMarkAdd; args[0] is read as the deleted mark id.
    /// </summary>
    private void OnMarkDelet(params object[] args)
    {
        var markId = (int)args[0];
        RedPointCommandState(CrystalChatType.Command);
        ChangeCommandScrollView();
        for (int i = 1; i <= 9; i++)
        {
            
            if (RootView is CrystalBattleView)
            {
                var rootView = RootView as CrystalBattleView;
                var inspireTitle = string.Format("crystal_CommandTitle_{0}", i);
                rootView.ClearInspirePos(inspireTitle);
            }
        }
        for (int i = 0; i < m_Model.MarkList.Count; i++)
        {
            var x = m_Model.MarkList[i].x;
            var y = m_Model.MarkList[i].y;
            if (RootView is CrystalBattleView)
            {
                var rootView = RootView as CrystalBattleView;
                var inspireTitle = string.Format("crystal_CommandTitle_{0}", m_Model.MarkList[i].markId);
                rootView.SetInspirePos(x, y, inspireTitle);
            }
        }
    }
    /// <summary>
    /// 计算指挥官频道红点
    /// </summary>
    /// <param name="type"></param>
    private void RedPointCommandState(CrystalChatType type)
    {
        // The red point is lit only when a command update arrives while another tab is open.
        if (type != CrystalChatType.Command)
            return;
        if (CrystalBattleModel.Inst.m_CurrentChatType == type)
            mRedPoint[(int)CrystalChatType.Command].SetActive(false);
        else
            mRedPoint[(int)CrystalChatType.Command].SetActive(true);
    }

    private void ToggleOnValueChangeEvent(UIToggle tge, int index)
    {
        // UIToggle.onChange also fires for the toggle that turns off, so only the newly selected
        // tab is handled.
        if (!tge.value)
            return;
        // m_ChatType must be set first, because every later step and the scroll-view callbacks
        // read it.
        m_ChatType = (CrystalChatType)index;
        CrystalBattleModel.Inst.m_CurrentChatType = m_ChatType;
        if (m_ChatType == CrystalChatType.Command)
        {
            // The command tab forces text mode, then hides and empties the input.
            base.ChatModeSet();
            ChatModel.inst.isVoiceModel = false;
            mMessageIpt.gameObject.SetActive(false);
            mMessageIpt.value = string.Empty;
        }
        else
        {
            // Leaving the command tab drops edit mode: locate buttons go back on and, for the
            // commander, only the editor button is shown.
            var items = mFScrollView[2].GetComponentsInChildren<CrystalChatCommandItemView>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SetLocateBtnState(true);
            }
            if (m_Model.CommanderID != null && m_Model.CommanderID.Equals(UserInfoModel.inst.Uid))
            {
                UI_EditorBtn.gameObject.SetActive(true);
                UI_ClearFlagBtn.gameObject.SetActive(false);
                UI_SaveBtn.gameObject.SetActive(false);
            }
        }
        // The override shows the input only in text mode on a chat tab.
        ChatModeSet();
        PanelController(index);
        // Chat tabs also ask the server for fresh chat info and reload the list again when it
        // answers. The calls below show cached data at once.
        if (m_ChatType != CrystalChatType.Command)
        {
            //先刷新一下CD时间
            GameNetBase.getNet<CrystalBattleNet>().GetChatInfo((int)CrystalBattleModel.Inst.m_CurrentChatType, () =>
            {
                ChangeScrollView(index);
            });
        }
        // Each refresh helper checks the index itself, so both can be called and only the one
        // matching the tab reloads.
        ChangeCommandScrollView(index);
        CdTimeController();
        OnNewChatMessage(index);
        RedPointCommandState(m_ChatType);
    }

    private void CdTimeController()
    {
        // A cooldown in (0, 10] seconds locks the input and resumes the countdown without wiping
        // typed text; any other value unlocks the input. Example: ArmyChatCD 4.5 runs a 4.5-second
        // countdown.
        float currentTime;
        switch (m_ChatType)
        {
            case CrystalChatType.Command:
                DestroyITween();
                SetWidgetState(false);
                break;
            case CrystalChatType.BattleGround:
                currentTime = m_Model.BattleGroundChatCD;
                if (currentTime > 0 && currentTime <= 10)
                {
                    SetWidgetState(false);
                    CheckChatCDTime(currentTime, true);
                }
                else
                {
                    DestroyITween();
                    SetWidgetState(true);
                }
                break;
            case CrystalChatType.Army:
                currentTime = m_Model.ArmyChatCD;
                if (currentTime > 0 && currentTime <= 10)
                {
                    SetWidgetState(false);
                    CheckChatCDTime(currentTime, true);
                }
                else
                {
                    DestroyITween();
                    SetWidgetState(true);
                }
                break;
        }
    }

    private void DestroyITween()
    {
        // Stops a running countdown. CheckChatCDTime adds its tween to this same object.
        var itween = mTrans.GetComponent<iTween>();
        if (itween != null) Destroy(itween);
    }

    private void SetWidgetState(bool okSend)
    {
        // okSend true restores the placeholder and enables the input and buttons. false empties
        // both hints and greys the emoji, send and voice buttons.
        mTimeHint.text = string.Empty;
        mInputHint.text = string.Empty;
        mInputHint.text = okSend ? Lang.get("inputText") : string.Empty;
        mMessageIpt.enabled = okSend;
        mMessageIpt.GetComponent<BoxCollider>().enabled = okSend;
        SetGrey(!okSend, mEmojBtn);
        SetGrey(!okSend, mSendBtn);
        SetGrey(!okSend, mVoiceSwitchBtn);
    }

    // 发送聊天内容
    private void SendChatClickEvent(GameObject go)
    {
        // Voice mode only shows a tip. Text sends pass the checks below in order and stop at the
        // first failing one, which shows its tip.
        if (ChatModel.inst.isVoiceModel)
        {
            ShowVoiceStateTips();
        }
        else
        {
            // 关闭表情选择面板
            CloseEmojChooseWidgets();
            if (m_ChatType == CrystalChatType.Command)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Chat_Voice__Command_Tips"), Vector3.zero);
            else if (!ChatModel.inst.CanChat)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_canNotChat"), Vector3.zero);
            else if (UserInfoModel.inst.Lv < ChatModel.inst.ChatUserLvLimit)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("lvLimit"), Vector3.zero);
            else if (mMessageIpt.value.Equals(string.Empty) || mMessageIpt.value.Trim() == "")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_notEmpty"), Vector3.zero);
            else if ((m_ChatType == CrystalChatType.Army && m_Model.ArmyChatCD > 0) || m_ChatType == 0 && m_Model.BattleGroundChatCD > 0)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("coldTime"), Vector3.zero);
            else if (ChatModel.inst.CheckEmoticon(mMessageIpt.value))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips19"), Vector3.zero);
            else
            {
                // 替换聊天内容中的表情key
                string msg = ChatModel.inst.DecodeFace(mMessageIpt.value);
                // 设置相应控件 为发送请求的状态
                mMessageIpt.enabled = false;
                // The input stays locked until the reply; SendChatSuccess then starts the
                // cooldown.
                mMessageIpt.GetComponent<BoxCollider>().enabled = false;
                mMessageIpt.isSelected = false;

                // Only the two text chat types send; the command type was already rejected above.
                if (m_ChatType == CrystalChatType.Army || m_ChatType == CrystalChatType.BattleGround)
                    GameNetBase.getNet<CrystalBattleNet>().SendChat((int)m_ChatType, msg, 0, SendChatSuccess);
                
            }
        }
    }

    private void CheckChatCDTime(float cdTime, bool isClear = false)
    {
        // A positive cooldown clears the placeholder. isClear true keeps the typed text, and false
        // empties the input as well.
        if (cdTime > 0)
        {
            mInputHint.text = string.Empty;

            if (!isClear)
                mMessageIpt.value = string.Empty;
        }
        DestroyITween();
        // Replaces any running countdown with one that tweens cdTime down to 0 over cdTime seconds
        // and calls ChangeTime on this object each update. For example, 10 gives values falling
        // from 10 to 0 over ten seconds.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", cdTime,
            "to", 0,
            "onupdate", "ChangeTime",
            "onupdateTarget", gameObject,
            "time", cdTime));
    }

    /// <summary>
    /// 修改CD时间
    /// </summary>
    /// <param name="value"></param>
    private void ChangeTime(float value)
    {
        // Truncated to whole seconds for display, so 9.7 shows as 9.
        int lastTime = (int)value;
        // The remaining time is copied into ChatModel on every update.
        ChatModel.inst.CodeTimeTeam = value;
        // At zero the input and buttons come back. In voice mode the voice controls are restored
        // instead of the placeholder.
        if (value <= 0)
        {
            if (ChatModel.inst.isVoiceModel)
                base.ChatModeSet();
            else
                mInputHint.text = Lang.get("inputText");
            mTimeHint.text = "";

            SetGrey(false, mSendBtn);
            SetGrey(false, mEmojBtn);
            SetGrey(false, mVoiceSwitchBtn);
            mMessageIpt.enabled = true;
            mMessageIpt.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            mTimeHint.text = Lang.get("chatCode", lastTime.ToString());
            mMessageIpt.enabled = false;
            mMessageIpt.GetComponent<BoxCollider>().enabled = false;
            mMessageIpt.isSelected = false;
        }
    }

    private void SetGrey(bool isGrey, FUIButton btn, CallBack<GameObject> callGrey = null)
    {
        // A black sprite colour is taken as already disabled, so an already grey button is not
        // disabled again.
        var sprite = btn.GetComponent<UISprite>();
        if (isGrey)
        {
            if (sprite.color != Color.black)                // 判断是否已经不可用
            {
                if (callGrey == null)
                    btn.SetBttonDisableState(UIButtonColor.State.Disabled);
                else
                {
                    // With callGrey, the button keeps that click handler while it is disabled.
                    btn.OnClickCallback = callGrey;
                    btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                }
            }
        }
        else
        {
            btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }


    //**********************************************************************************网络回调
    private GameObject ChatMessageInit(GfChatData data, Transform prefab, Transform parent)
    {
        // Gets a CrystalChatItem from GetWidgets for the prefab under the scroll view and fills it
        // with the message and head prefab. The returned object is stored in the scroll view's
        // nodeList.
        var messageWidgets = GetWidgets<CrystalChatItem>(prefab, parent);
        messageWidgets.InitWidgets(data, mUserHeadPre);
        var obj = messageWidgets.gameObject;
        obj.SetActive(true);
        return obj;
    }
    private void ChatMessageUpdate(GfChatData data, GameObject go)
    {
        var Widgets = go.GetComponent<CrystalChatItem>();
        Widgets.UpdateWidgets(data);
    }
    private GameObject CommandMessageInit(CsMark data, Transform prefab, Transform parent)
    {
        var messageWidgets = GetWidgets<CrystalChatCommandItemView>(prefab, parent);
        // Slot items are filled from the mark id, coordinates and content; a blank mark fills an
        // empty slot.
        messageWidgets.InitView(data.markId, data.x, data.y, data.content);
        var obj = messageWidgets.gameObject;
        obj.SetActive(true);
        return obj;
    }
    private void CommandMessageUpdate(CsMark data, GameObject gameObj)
    {
        var commandItemView = gameObj.GetComponent<CrystalChatCommandItemView>();
        // Reuses InitView for recycled rows, so init and update fill a slot the same way.
        commandItemView.InitView(data.markId, data.x, data.y, data.content);
    }

    private void OpenEmojeChooseEvent(GameObject go)
    {
        if (ChatModel.inst.isVoiceModel)
        {
            ShowVoiceStateTips();
        }
        else
        {
            // The first click builds the face view at a fixed local offset. Once it exists, later
            // clicks call Close on it.
            if (mChatFaceView == null)
            {
                mChatFaceView = GetWidgets<ChatFaceView>(ViewInfo.TransfDic["emoj"], mTrans);
                mChatFaceView.transform.localPosition = new Vector3(-300, 100, 0);
            }
            else
            {
                mChatFaceView.Close();
            }
        }
    }

    // 发送聊天内容 和 关闭聊天窗口时都会调用 关闭表情控件
    private void CloseEmojChooseWidgets()
    {
        if (mChatFaceView != null) mChatFaceView.Close();
    }

    private void ExitThisUiEvent(GameObject go)
    {
        CloseEmojChooseWidgets();
        // Scroll events are unhooked first. The panel then tweens back to its start position and
        // closes once the tween's duration has passed.
        for (int i = 0; i < mFScrollView.Length; i++)
        {
            mFScrollView[i].RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
            mFScrollView[i].RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        }

        var twPos = mTrans.GetChild(0).GetComponent<TweenPosition>();
        TweenPosition.Begin(mTrans.GetChild(0).gameObject, twPos.duration, twPos.from);
        DelayRun(twPos.duration, () =>
        {
            Close();
        });
    }



    // 添加新的聊天内容
    private void AddChat(GfChatData chatData=null)
    {
        // Rebuilds the open chat tab from the full message array; the command tab is skipped.
        var t = (int)m_ChatType;
        if (t == (int)CrystalChatType.Command)
            return;
        mFScrollView[t].cleanAll();
        mFScrollView[t].reLoad(m_Model.CsChatMessageArr[(int)m_ChatType].Count);
    }

    /// <summary>
    /// 更新滚动窗口的信息
    /// </summary>
    /// <param name="chatType"></param>
    private void ChangeScrollView(int chatType)
    {
        // Reloads only when chatType is a chat type and is the open tab, so events for hidden tabs
        // change nothing here.
        if (chatType == (int)CrystalChatType.Command)
            return;
        if (chatType != (int)m_ChatType)
            return;
        mFScrollView[chatType].cleanAll();
        mFScrollView[chatType].reLoad(m_Model.CsChatMessageArr[chatType].Count);
    }
    /// <summary>
    /// 更新指挥官滚动条信息
    /// </summary>
    /// <param name="index"></param>
    private void ChangeCommandScrollView(int index=2)
    {
        // Always nine rows, one per mark id 1 to 9, whether or not a mark exists for each.
        if ((int)CrystalChatType.Command!=index)
            return;
        mFScrollView[2].cleanAll();
        mFScrollView[2].reLoad(9);
    }

    private void InitItem(params object[] args)
    {
        if (args == null)
            return;

        // args[0] is the row index; row i of the command list shows mark id i+1.
        int i = (int)args[0];
        var chatType = (int)m_ChatType;
        if (m_ChatType == CrystalChatType.Command)
        {

            CsMark currentMark = new CsMark() { markId = i + 1 };
            for (int j = 0; j < m_Model.MarkList.Count; j++)
            {
                if (m_Model.MarkList[j].markId == i + 1)
                {
                    currentMark = m_Model.MarkList[j];
                    break;
                }
            }
            mFScrollView[chatType].nodeList[i] = CommandMessageInit(currentMark, mPrefabs[0], mFScrollView[chatType].transform);

        }
        else
        {
            // Rows past the message count are left without a node.
            if (i >= m_Model.CsChatMessageArr[(int)m_ChatType].Count)
                return;
            var currentData = m_Model.CsChatMessageArr[(int)m_ChatType][i];
            mFScrollView[chatType].nodeList[i] = ChatMessageInit(currentData, mPrefabs[1], mFScrollView[chatType].transform);
        }
    }

    private void UpdateItem(params object[] args)
    {
        if (args == null)
            return;
        var waitToUpdateChatType = (int)m_ChatType;
        int i = (int)args[0];
        // args[1] is the recycled row object to refill.
        GameObject go = (GameObject)args[1];

        if (m_ChatType == CrystalChatType.Command)
        {
            CsMark currentMark = new CsMark() { markId = i + 1 };
            for (int j = 0; j < m_Model.MarkList.Count; j++)
            {
                if (m_Model.MarkList[j].markId == i + 1)
                {
                    currentMark = m_Model.MarkList[j];
                    break;
                }
            }
            CommandMessageUpdate(currentMark, go);
        }
        else
        {
            // Out-of-range rows are ignored.
            if (i >= m_Model.CsChatMessageArr[(int)m_ChatType].Count || i < 0)
                return;
            var currentData = m_Model.CsChatMessageArr[(int)m_ChatType][i];
            var itemView = go.GetComponent<CrystalChatItem>();
            ChatMessageUpdate(currentData, go);
        }


    }



    //**********************************************************************************发送聊天回调
    // 发送成功消息
    private void SendChatSuccess()
    {
        // Locks the input, zeroes the model cooldown for the open tab and starts a local
        // ten-second countdown instead.
        SetWidgetState(false);

        if (m_ChatType == CrystalChatType.Army)
        {
            // Army also copies CodeTeamTime into CodeTimeTeam. ChangeTime then overwrites that
            // value on each update.
            ChatModel.inst.CodeTimeTeam = ChatModel.inst.CodeTeamTime;
            m_Model.ArmyChatCD = 0;
            CheckChatCDTime(10f);
        }
        else if (m_ChatType == CrystalChatType.BattleGround)
        {
            m_Model.BattleGroundChatCD = 0;
            CheckChatCDTime(10f);
        }
        // Clears the base class label and reloads the open chat tab.
        desLab.text = string.Empty;
        AddChat();
    }

    protected override void ChatModeSet()
    {
        base.ChatModeSet();
        bool voiceMode = ChatModel.inst.isVoiceModel;

        //：如果聊天模式变了，清空聊天消息
        mMessageIpt.gameObject.SetActive(!voiceMode && m_ChatType != CrystalChatType.Command);
        // Voice mode drops typed text; text mode keeps it.
        mMessageIpt.value = voiceMode ? string.Empty : mMessageIpt.value;
    }

    //*********************************************************************************重写父类
    // 发送聊天成功
    public override void OnSendResponse()
    {
        // Runs the base response handling, then the same success path as a text send.
        base.OnSendResponse();
        SendChatSuccess();
    }


    //*********************************************************************************其他接口(在水晶战场的视图里面调用)
    /// <summary>
    /// 请求发言的坐标
    /// </summary>
    public void SharePosition(int x, int y)
    {
        // Closes every widget under the root view's UI_Widgets except chat views, then switches to
        // the army tab.
        if (RootView is CrystalBattleView)
        {
            var crView = RootView as CrystalBattleView;
            for (int i = 0; i < crView.UI_Widgets.childCount; i++)
            {
                var tempW = crView.UI_Widgets.GetChild(i).GetComponent<BaseViewWidgets>();
                if (tempW != null)
                {
                    if (tempW is CrystalChatView)
                        continue;
                    tempW.Close();
                }
            }
        }

        CrystalBattleModel.Inst.m_CurrentChatType = CrystalChatType.Army;
        m_ChatType = CrystalChatType.Army;
        // The toggle is set one frame later by the coroutine.
        StartCoroutine(DelaySetToggle(x, y));

    }

    IEnumerator DelaySetToggle(int x, int y)
    {
        // Yielding a plain value makes Unity resume the coroutine on the next frame.
        yield return 1;
        mToggleArr[(int)m_ChatType].value = true;
        // The handler is also called directly; with the toggle already on, it runs the full tab
        // switch.
        ToggleOnValueChangeEvent(mToggleArr[(int)m_ChatType], (int)m_ChatType);
        // Example: x 12 and y 34 write "(12,34)" into the input.
        var newString = string.Format("({0},{1})", x, y);
        mMessageIpt.value = newString;
    }
    bool CheckIsPos(string content)
    {
        if (string.IsNullOrEmpty(content))
            return false;

        if (content.Length <= 3)
            return false;

        // The last character must encode to an ASCII digit (48 to 57). ASCIIEncoding turns
        // non-ASCII characters into '?', which fails this check.
        var asciiEncoding = new ASCIIEncoding();
        var intAsciiCode = (int)asciiEncoding.GetBytes(content[content.Length - 1] + "")[0];

        if (intAsciiCode < 48 || intAsciiCode > 57)
            return false;
        // Accepted text is 4 to 9 characters long and starts with '('.
        if(content.Length>9)
            return false;
        if(content[0]!='(')
           return false;
        // Drops the leading '(' and requires two integer parts. Trace: "(12,34" gives "12,34" with
        // parts 12 and 34, so the result is true; "(12,34)" fails earlier because ')' is not a
        // digit.
        var newString = content.Substring(1,content.Length-1);
        var splitNum = newString.Split(',');
        if (splitNum.Length < 2)
            return false;
        int x;
        int y;
        if (!int.TryParse(splitNum[0], out x))
            return false;
        if (!int.TryParse(splitNum[1], out y))
            return false;
        return true;
    }


    void ValueGetPathDescClick(GameObject go, bool b)
    {
        // Loaded once; the first entry in the config table is used as the help text.
        if (mDescCfg == null)
        {
            var attConfigData = Config.getConfig<CrystalCommandHelpConfig>();
            foreach (KeyValuePair<string, ConfigData> pair in attConfigData)
            {
                try
                {
                    mDescCfg = pair.Value as CrystalCommandHelpConfig;
                    break;
                }
                catch
                {
                    Log.error("Error in CrystalCommandHelpConfig.");
                    continue;
                }
            }

            // Sets the title, then appends each desc entry followed by a line break.
            UI_CommandDesc.transform.Find("Bg/TitleLab").GetComponent<UILabel>().text = mDescCfg.title;
            var valueLab = UI_CommandDesc.transform.Find("Bg/ValueLab").GetComponent<UILabel>();
            valueLab.text = "";
            var contents = mDescCfg.desc;
            for (int i = 0; i < contents.Length; i++)
	        {
	          valueLab.text += contents[i]+"\r\n";
	        }
        }
        // Shown while the help button is pressed and hidden on release.
        UI_CommandDesc.SetActive(b);
    }
}
