/*
 * Drives three friend-screen widgets that all read and write the shared
 * BuddySystemModel.s_instance. GiveAwayPowerWidget shows BuddyInfoSortedList in a scroll view. Its
 * two buttons first mark buddies locally, then send their joined UIDs through the
 * BuddyPveOperation event, with code 2 to give and code 1 to receive, and the reply callback
 * refreshes the list. SearchBuddyWidget fills a grid of SearchBuddyItem rows with recommended
 * players or with one searched player. Each row can send its own apply request, while the one-key
 * button sends every recommended UID at once and routes the per-player results back to the rows
 * through a UID map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 我要送体力界面
/// </summary>
public class GiveAwayPowerWidget : BaseViewWidgets
{
    /// <summary>
    /// After OnRefresh this holds the model's BuddyInfoSortedList itself, not a copy, so the scroll
    /// callbacks index the live list and see flag changes made by the one-key buttons.
    /// </summary>
    private List<BuddyInfoFromServer> mDataList = new List<BuddyInfoFromServer>();

    FUILabel m_count;
    FUILabel m_tipLabel;
    FUILabel m_desc;
    GameObject m_nullTip;
    GameObject m_itemPrefab;
    GameObject m_tittle;
    FUIButton m_leftButton;
    FUIButton m_rightButton;
    GameObject mRedPoint;
    FUIScrollView mScroll;
    Transform m_Transform;

    protected override void Awake()
    {
        base.Awake();

        m_Transform = transform;
        m_count = m_Transform.Find("Content/count").GetComponent<FUILabel>();
        m_tipLabel = m_Transform.Find("Content/tittle/tipLabel").GetComponent<FUILabel>();
        m_desc = m_Transform.Find("Content/tittle/descriptionLabel").GetComponent<FUILabel>();
        m_leftButton = m_Transform.Find("Content/button/left").GetComponent<FUIButton>();
        m_rightButton = m_Transform.Find("Content/button/right").GetComponent<FUIButton>();
        mRedPoint = m_Transform.Find("Content/button/null/RedPoint").gameObject;
        mScroll = m_Transform.Find("Content/scrollRoot/sortItem").GetComponent<FUIScrollView>();
        mScroll.IsAsyncLoad = false;
        m_nullTip = m_Transform.Find("Content/nullTip").gameObject;
        m_nullTip.SetActive(false);
        m_tittle = m_Transform.Find("Content/tittle").gameObject;
        m_tittle.SetActive(true);
        m_itemPrefab = ViewInfo.TransfDic["item"].gameObject;
        m_itemPrefab.SetActive(true);
        // The red point is on only while some buddy is waiting to be received from and
        // m_getPowerCount is below 20. OnRefresh repeats the same test so that the point follows
        // the model after each operation.
        if(BuddySystemModel.s_instance.m_canRecieceBuddyList.Count > 0 && BuddySystemModel.s_instance.m_getPowerCount < 20)
        {
            mRedPoint.SetActive(true);
        }
        else
        {
            mRedPoint.SetActive(false);            
        }
    }

    protected override void Start()
    {
        base.Start();
        // The left button gives power to everyone eligible and the right one collects from
        // everyone eligible. Both share the dispatch-and-refresh pattern below.
        m_leftButton.OnClickCallback = OnekeyGiveAwayPower;
        m_rightButton.OnClickCallback = OneKeyGetPower;
        // Init builds a new row for index n, and UpdateItem re-fills a row object the scroll view
        // is reusing for another index.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
    }

    private void onReconnect(params object[] args)
    {
        // Fetches the buddy list again and rebuilds this widget once the reply arrives.
        GameNetBase.getNet<BuddySystemNet>().OnBuddyGetInfoList(OnRefresh);
    }

    /// <summary>
    /// 一键赠送体力
    /// </summary>
    /// <param name="_go"></param>
    void OnekeyGiveAwayPower(GameObject _go)
    {
        if (BuddySystemModel.s_instance.m_giveAwayPowerCount >= int.MaxValue)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_203"), Vector3.zero);
            return;
        }
        int _count = BuddySystemModel.s_instance.BuddyInfoSortedList.Count;

        List<string> _tmpStrList = new List<string>();
        for (int i = 0; i < _count; i++)
        {
            BuddyInfoFromServer _buddy = BuddySystemModel.s_instance.BuddyInfoSortedList[i];
            if (_buddy != null)
            {
                if (_buddy.m_canGiveAwayPower == 0)
                {
                    if (!BuddySystemModel.s_instance.m_whoIGiveAwayPowerList.Contains(_buddy))
                    {
                        if (BuddySystemModel.s_instance.m_giveAwayPowerCount >= int.MaxValue)
                        {
                            break;
                        }
                        _buddy.m_canGiveAwayPower = 1;

                        BuddySystemModel.s_instance.m_whoIGiveAwayPowerList.Add(_buddy);
                        _tmpStrList.Add(_buddy.m_UID);
                        BuddySystemModel.s_instance.m_giveAwayPowerCount++;
                    }
                }
            }
        }
        // With nobody selected no request is sent at all.
        if (_tmpStrList.Count.Equals(0))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_204"), Vector3.zero);
            return;
        }
        // Joins the UIDs with commas and no trailing separator; for example ["a","b","c"] becomes
        // "a,b,c".
        string tempSendIdStr = "";
        int count = _tmpStrList.Count;
        for (int i = 0; i < count; i++)
        {
            tempSendIdStr += _tmpStrList[i];
            if (i != count - 1)
            {
                tempSendIdStr += ",";
            }
        }
        // Runs after the server call completes. It clears the list that OnRefresh rebuilds, so
        // that OnRefresh starts the list fresh.
        CallBack callback = delegate
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_sendToBuddy"), Vector3.zero);
            BuddySystemModel.s_instance.m_giveAwayPowerToMeList.Clear();
            OnRefresh();
        };
        // Code 2 selects the give operation for the handler of BuddyPveOperation; OneKeyGetPower
        // uses code 1 with the same argument layout.
        GlobalEvent.dispatch(eEventName.BuddyPveOperation, 2, tempSendIdStr, callback);
    }
    
    /// <summary>
    /// 一键懒人接收体力
    /// </summary>
    /// <param name="_go"></param>
    void OneKeyGetPower(GameObject _go)
    {
        string _str;
        // Rejects the tap outright when the cap is already reached, before any flags change.
        if (BuddySystemModel.s_instance.m_getPowerCount >= 20)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_powerGetLimit"), Vector3.zero);
            return;
        }
        int _allCount = 0;
        int _count = 0;
        _str = string.Empty;
        List<BuddyInfoFromServer> _list = new List<BuddyInfoFromServer>();
        foreach (BuddyInfoFromServer _playerInfo in BuddySystemModel.s_instance.BuddyInfoSortedList)
        {
            if (_playerInfo.m_canRecievePower == 0)
            {
                // Checked inside the loop because the counter rises on every pick, which makes the
                // cap exact rather than approximate.
                if (BuddySystemModel.s_instance.m_getPowerCount < 20)
                {
                    _allCount++;
                    _playerInfo.m_canRecievePower = 1;
                    BuddySystemModel.s_instance.m_allPowerCount++;
                    BuddySystemModel.s_instance.m_getPowerCount++;
                    _count++;
                    BuddySystemModel.s_instance.m_whoGiveAwayPowerToMeList.Add(_playerInfo);
                    _list.Add(_playerInfo);
                }
            }
        }
        // Nobody had power waiting, so a tip is shown and no request goes out.
        if (_allCount == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_205"), Vector3.zero);
            return;
        }
        string _sendBuddyId = "";
        int count = BuddySystemModel.s_instance.m_whoGiveAwayPowerToMeList.Count;
        count = _list.Count;
        for (int i = 0; i < count; i++)
        {
            _sendBuddyId += _list[i].m_UID;
            if (i != count - 1)
            {
                _sendBuddyId += ",";
            }
        }
        // Builds the result tip from the number of buddies collected in this tap. It also empties
        // m_canRecieceBuddyList, so the refresh that follows turns the red point off.
        CallBack callback = delegate
        {
            if (BuddySystemModel.s_instance.m_getPowerCount >= 20)
            {
                _str = Lang.get("ScriptLang_206") + _allCount + Lang.get("ScriptLang_207") + _count + Lang.get("ScriptLang_208");
            }
            else
            {
                _str = Lang.get("ScriptLang_206") + _count + Lang.get("ScriptLang_207") + _count + Lang.get("ScriptLang_208");
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, _str, Vector3.zero);
            BuddySystemModel.s_instance.m_canRecieceBuddyList.Clear();
            OnRefresh();
        };
        GlobalEvent.dispatch(eEventName.BuddyPveOperation, 1, _sendBuddyId, callback);
    }
    /// <summary>
    /// Rebuilds every label and the whole scroll list from the model. It is meant to run after each
    /// give or receive reply, and it is also passed as the reply handler after a reconnect.
    /// </summary>
    public void OnRefresh()
    {
        int _givenCount = 0;
        foreach (BuddyInfoFromServer _playerInfo in BuddySystemModel.s_instance.BuddyInfoSortedList)
        {
            if (_playerInfo.m_canGiveAwayPower == 0)
            {
                _givenCount++;
            }
        }
        int _receiveCount = 0;
        foreach (BuddyInfoFromServer _playerInfo in BuddySystemModel.s_instance.BuddyInfoSortedList)
        {
            if (_playerInfo.m_canRecievePower == 0)
            {
                _receiveCount++;
            }
        }
        // Shows progress toward the cap of 20, for example "7/20".
        m_tipLabel.text = BuddySystemModel.s_instance.m_getPowerCount+ "/" + 20;
        int _count = BuddySystemModel.s_instance.BuddyInfoSortedList.Count;
        // Caps the shown and loaded count at MaxBuddyCount. With 55 buddies and a maximum of 50
        // the label reads 50/50 and only 50 rows are created.
        _count = Mathf.Clamp(_count, 0, BuddySystemModel.s_instance.MaxBuddyCount);
        m_count.setText(Lang.get("ScriptLang_209") + _count + "/" + BuddySystemModel.s_instance.MaxBuddyCount);

        mDataList = BuddySystemModel.s_instance.BuddyInfoSortedList;
        // Clears the old rows before reloading, so the Init callback runs again for indices 0 to
        // _count-1.
        mScroll.cleanAll();
        mScroll.reLoad(_count);

        // Adds every buddy whose give and receive flags are both still 0 to
        // m_giveAwayPowerToMeList.
        for (int i = 0; i < _count; i++)
        {
            if (BuddySystemModel.s_instance.BuddyInfoSortedList[i].m_canGiveAwayPower == 0 &&
                BuddySystemModel.s_instance.BuddyInfoSortedList[i].m_canRecievePower == 0)
            {
                BuddySystemModel.s_instance.m_giveAwayPowerToMeList.Add(BuddySystemModel.s_instance.BuddyInfoSortedList[i]);
            }
        }
        // The TW language passes 20 as a format argument, while the other languages build the text
        // by concatenation around the number.
        if (Main.inst.LangType == Lang.EType.TW)
            m_desc.text = Lang.get("ScriptLang_210", 20);
        else
            m_desc.text = Lang.get("ScriptLang_210") + 20 + Lang.get("ScriptLang_211");
        // An empty list hides the title and both buttons and shows the empty-list tip in their
        // place.
        if (_count == 0)
        {
            m_tittle.SetActive(false);
            m_leftButton.gameObject.SetActive(false);
            m_rightButton.gameObject.SetActive(false);
            m_nullTip.SetActive(true);
            m_nullTip.transform.Find("nullTipLabel").GetComponent<FUILabel>().setText(Lang.get("ScriptLang_572"));
        }
        if (BuddySystemModel.s_instance.m_canRecieceBuddyList.Count > 0 && BuddySystemModel.s_instance.m_getPowerCount <20)
        {
            mRedPoint.SetActive(true);
        }
        else
        {
            mRedPoint.SetActive(false);            
        }
    }

    private void OnInitItem(params object[] args)
    {
        // args[0] is the row index. Any index beyond the data is logged and skipped, so a stale
        // reload count cannot throw.
        int n = (int)args[0];
        if (n >= mDataList.Count)
        {
            Log.error("item错误");
            return;
        }

        BuddyItem item = RootView.GetWidgets<BuddyItem>(m_itemPrefab.transform, mScroll.transform);

        item.gameObject.SetActive(true);
        // Stores a one-based rank on the data before the row draws it, so index 0 shows as 1.
        mDataList[n].m_sortNumber = n + 1;
        item.OnRefreshData(mDataList[n],ViewInfo.TransfDic["buddyBattle"]);

        GameObject go = item.gameObject;
        // Registers the new row under its index so the scroll view can pass it back later in
        // UpdateItem.
        mScroll.nodeList[n] = go;
    }

    private void OnUpdateItem(params object[] args)
    {
        int n = (int)args[0];
        if (n >= mDataList.Count)
        {
            Log.error("item错误");
            return;
        }
        BuddyInfoFromServer baseItem = mDataList[n];
        mDataList[n].m_sortNumber = n + 1;
        // args[1] is the row object being reused. Rows without a BuddyItem component are left
        // untouched.
        GameObject go = (GameObject)args[1];
        GameObject userHead = go;
        BuddyItem item = userHead.GetComponent<BuddyItem>();
        if (item != null) item.OnRefreshData(mDataList[n], ViewInfo.TransfDic["buddyBattle"]);
    }
}

public class SearchBuddyItem : BaseViewWidgets
{
    public FUILabel m_playerName;   //玩家姓名
    public FUILabel m_guildName;    //玩家工会名
    public FUILabel m_applyLabel;   //可以申请好友的文字
    public FUIButton m_applyButton; //申请按钮
    /// <summary>
    /// Set by OnRefreshData. OnApply and RefreshApply both read it, so a row must be filled before
    /// its button is used.
    /// </summary>
    public BuddyInfoFromServer m_playerInfo;

    Transform m_Transform;
    Transform player;
    Transform Head;

    public override void Init()
    {
        base.Init();
        m_Transform = transform;
        player = m_Transform.Find("player");
        // Head is the shared user-head template; a copy of it is placed under the row's "player"
        // node by OnRefreshData.
        Head = ViewInfo.TransfDic["UserHead"];
        m_playerName = m_Transform.Find("playerName").GetComponent<FUILabel>();
        m_guildName = m_Transform.Find("guildName").GetComponent<FUILabel>();
        m_applyLabel = m_Transform.Find("applyLabel").GetComponent<FUILabel>();
        m_applyButton = m_Transform.Find("applyLabel/applyButton").GetComponent<FUIButton>();
    }
    protected override void Start()
    {
        base.Start();
        m_applyButton.OnClickCallback = OnApply;
    }

    //发送好友申请
    public void OnApply(GameObject _go)
    {
        // An already-applied player is ignored, and so is every tap when the friend list is full.
        // The full case shows a tip and sends no request.
        if (m_playerInfo.m_isApplied) return;
        if (BuddySystemModel.s_instance.BuddyInfoFromServerList.Count >= BuddySystemModel.s_instance.MaxBuddyCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_213"), Vector3.zero);
            return;
        }

        GameNetBase.getNet<BuddySystemNet>().OnBuddyApply(m_playerInfo.m_UID, (ErlArray args) =>
        {
            if (args == null)
            {
                return;
            }
            // The reply's first element is an array whose second value is a status string. That
            // status is handled first by the generic tip handler, and after that by IsApplyOk.
            ErlArray _array = args.Value[0] as ErlArray;
            if (GameUtils.receiveTipsHandler(_array.Value[1].getValueString()))
            {
                return;
            }
            bool isSend = BuddySystemModel.s_instance.IsApplyOk(_array.Value[1].getValueString(), true);
            if (isSend == false)
                return;
            // Keeps only the first cached entry per UID, so a repeat success does not throw on a
            // duplicate key.
            if (!BuddySystemModel.s_instance.ApplyCacheDic.ContainsKey(m_playerInfo.m_UID))
            {
                BuddySystemModel.s_instance.ApplyCacheDic.Add(m_playerInfo.m_UID, m_playerInfo);
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_214"), Vector3.zero);
            m_applyLabel.text = Lang.get("isApply");
            // Marks the data and disables both the collider and the button's look, so the same
            // player cannot be applied to twice from this row.
            m_playerInfo.m_isApplied = true;
            m_applyButton.GetComponent<BoxCollider>().enabled = false;
            m_applyButton.SetState(UIButtonColor.State.Disabled, true);

        });
    }

    public void OnRefreshData(BuddyInfoFromServer _info)
    {
        m_playerInfo = _info;
        string icon = GameUtils.GetUserIcon(_info.m_playerIconName);
        CommonUserHead userHead = GetWidgets<CommonUserHead>(Head, player);
        userHead.ShowUserHead(new UserInfo(icon) { C_lv = _info.m_playerLevel }, null);
        m_playerName.text = _info.m_playerName;
        // The server sends the literal "none" for players without a union, and those rows show the
        // no-army text instead of a union name.
        if (_info.m_unionName.Equals("none"))
        {
            m_guildName.text = Lang.get("buddySystem_noArmy");
        }
        else
        {
            m_guildName.text = Lang.get("ScriptLang_202") + _info.m_unionName;
        }
        BoxCollider _applyBtnCollider = m_applyButton.GetComponent<BoxCollider>();
        // The button state comes from m_isApplied, so a row that is re-filled after an apply stays
        // disabled.
        if (_info.m_isApplied == false)
        {
            m_applyLabel.text = Lang.get("BuddySystemView_tips23");
            _applyBtnCollider.enabled = true;
            m_applyButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            m_applyLabel.text = Lang.get("isApply");
            _applyBtnCollider.enabled = false;
            m_applyButton.SetState(UIButtonColor.State.Disabled, true);
        }
        // Runs last so that it overrides the applied and not-applied states above: an existing
        // friend gets a plain label in a fixed color and no button.
        if (BuddySystemModel.s_instance.OnIsMyFriend(m_playerInfo.m_UID))
        {
            m_applyLabel.text = Lang.get("ScriptLang_215");
            _applyBtnCollider.enabled = false;
            m_applyLabel.effectStyle = UILabel.Effect.None;
            m_applyLabel.color = new Color(0.37254903f, 0.2f, 0.050980393f);
            m_applyButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Called by SearchBuddyWidget after a one-key apply. A false flag leaves the row unchanged.
    /// </summary>
    public void RefreshApply(bool flag)
    {
        if (flag)
        {
            m_playerInfo.m_isApplied = true;
            BoxCollider _applyBtnCollider = m_applyButton.GetComponent<BoxCollider>();
            m_applyLabel.text = Lang.get("isApply");
            _applyBtnCollider.enabled = false;
            m_applyButton.SetState(UIButtonColor.State.Disabled, true);
        }
    }
}

public class SearchBuddyWidget : BaseViewWidgets
{
    FUILabel m_count;
    FUILabel m_tipLabel;
    FUILabel m_Label;
    FUIButton m_searchButton;
    FUIButton m_OneKeyApplyButton;
    UIInput m_uiInput;
    public FUILabel m_searchPlayerNameLabel;
    UIGrid m_uiGrid;
    GameObject m_result;
    GameObject m_nullTip;
    /// <summary>
    /// The comma-joined UIDs of the recommended players currently shown. onReconnect builds it, and
    /// OneKeyApply sends it in one request.
    /// </summary>
    string m_uids = "";
    GameObject m_itemPrefab;
    /// <summary>
    /// Maps each UID to its row so the per-player results of a one-key apply can update the
    /// matching rows.
    /// </summary>
    private Dictionary<string, SearchBuddyItem> mRecommendDic = new Dictionary<string, SearchBuddyItem>();
    Transform m_Transform;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_count = m_Transform.Find("Content/count").GetComponent<FUILabel>();
        m_tipLabel = m_Transform.Find("Content/tipLabel").GetComponent<FUILabel>();
        m_searchPlayerNameLabel = m_Transform.Find("Content/content/searchPlayerNameLabel").GetComponent<FUILabel>();
        m_uiInput = m_Transform.Find("Content/content").GetComponent<UIInput>();
        m_uiGrid = m_Transform.Find("Content/sortItem/itemUIGrid").GetComponent<UIGrid>();
        m_searchButton = m_Transform.Find("Content/searchButton").GetComponent<FUIButton>();
        m_OneKeyApplyButton = m_Transform.Find("Content/button/OneKeyApply").GetComponent<FUIButton>();
        m_OneKeyApplyButton.gameObject.SetActive(false);
        m_result = m_Transform.Find("Content/resultTitle").gameObject;
        m_result.SetActive(true);
        m_Label = m_result.transform.Find("Label").GetComponent<FUILabel>();
        m_nullTip = m_Transform.Find("Content/nullTip").gameObject;
        m_nullTip.SetActive(false);
        m_itemPrefab = ViewInfo.TransfDic["item"].gameObject;
    }

    protected override void Start()
    {
        base.Start();
        m_searchButton.OnClickCallback = SearchPlayer;

        m_uiInput.limitNameBytes = true;

        m_OneKeyApplyButton.OnClickCallback = OneKeyApply;
        // Loads the recommendation list as soon as the widget starts.
        onReconnect();

        // Masks words on every edit. The handler is removed again in OnDestroy so that the input
        // does not keep a reference to a destroyed widget.
        EventDelegate.Add(m_uiInput.onChange, OnInputChange);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDelegate.Remove(m_uiInput.onChange, OnInputChange);
    }

    private void OnInputChange()
    {
        m_uiInput.value = GameUtils.ReplaceMaskWord(m_uiInput.value);
    }

    /// <summary>
    /// Clears the grid at once, but requests recommendations only while the friend count is below
    /// MaxBuddyCount. Otherwise the grid stays empty and the button keeps the hidden state set in
    /// Awake.
    /// </summary>
    private void onReconnect(params object[] args)
    {
        Utils.clearChild(m_uiGrid.transform);

        m_Label.text = Lang.get("BuddySystemView_tips19");
        CallBack callback = delegate
        {
            mRecommendDic.Clear();
            if (BuddySystemModel.s_instance.m_RecommendBuddyList.Count == 0)
            {
                m_tipLabel.gameObject.SetActive(true);
                m_OneKeyApplyButton.gameObject.SetActive(false);
            }
            else
            {
                m_Label.text = Lang.get("ScriptLang_216");
                m_uids = "";
                // The apply cache is emptied and then refilled with every recommended player, so
                // it always matches the rows now shown.
                BuddySystemModel.s_instance.ApplyCacheDic.Clear();
                m_OneKeyApplyButton.gameObject.SetActive(true);
                m_tipLabel.gameObject.SetActive(false);
                int _count = BuddySystemModel.s_instance.m_RecommendBuddyList.Count;
                // Shows at most MaxBuddyCount rows. Only the UIDs of those rows go into m_uids,
                // for example "u1,u2,u3" for three rows.
                _count = Mathf.Clamp(_count, 0, BuddySystemModel.s_instance.MaxBuddyCount);
                for (int i = 0; i < _count; i++)
                {
                    SearchBuddyItem item = GetWidgets<SearchBuddyItem>(m_itemPrefab.transform, m_uiGrid.transform);
                    item.OnRefreshData(BuddySystemModel.s_instance.m_RecommendBuddyList[i]);
                    if (!BuddySystemModel.s_instance.ApplyCacheDic.ContainsKey(BuddySystemModel.s_instance.m_RecommendBuddyList[i].m_UID))
                    {
                        BuddySystemModel.s_instance.ApplyCacheDic.Add(BuddySystemModel.s_instance.m_RecommendBuddyList[i].m_UID, BuddySystemModel.s_instance.m_RecommendBuddyList[i]);
                    }
                    if (!mRecommendDic.ContainsKey(BuddySystemModel.s_instance.m_RecommendBuddyList[i].m_UID))
                    {
                        mRecommendDic.Add(BuddySystemModel.s_instance.m_RecommendBuddyList[i].m_UID, item);
                    }
                    m_uids += BuddySystemModel.s_instance.m_RecommendBuddyList[i].m_UID;
                    if (i != _count - 1)
                    {
                        m_uids += ",";
                    }
                }
                m_uiGrid.Reposition();
            }
        };
        if (BuddySystemModel.s_instance.BuddyInfoSortedList.Count < BuddySystemModel.s_instance.MaxBuddyCount)
        {
            GameNetBase.getNet<BuddySystemNet>().OnBuddyRecommend(1, callback);
        }
    }

    /// <summary>
    /// Sends a single apply for all recommended UIDs. Each reply element is an array of [uid,
    /// status], and rows whose status IsApplyOk accepts are switched to the applied state.
    /// </summary>
    private void OneKeyApply(GameObject _go)
    {
        if (string.IsNullOrEmpty(m_uids))
        {
            return;
        }
        CallBack<ErlArray> callback = delegate(ErlArray args)
        {
            if (args == null)
            {
                return;
            }
            int _argsCount = args.Value.Length;
            ErlArray _array = null;
            string _uid = "";
            bool _isSend = false;
            for (int i = 0; i < _argsCount; i++)
            {
                _array = args.Value[i] as ErlArray;
                _uid = _array.Value[0].getValueString();
                // The false argument asks IsApplyOk for no per-player message; a single summary
                // tip is chosen after the loop.
                _isSend = BuddySystemModel.s_instance.IsApplyOk(_array.Value[1].getValueString(), false);
                if (_isSend == true)
                {
                    if (mRecommendDic.ContainsKey(_uid))
                    {
                        mRecommendDic[_uid].RefreshApply(true);
                    }
                }
            }
            // Picks the tip with the smallest priority number found. size_limit is 1 and stops the
            // scan, friend_max is 2, apply_max 3, relation_already_apply 4 and already_friend 5.
            // For example, the statuses apply_max then friend_max end with friend_max.
            int damePriori = 6;
            string _tipKey = "";
            for (int i = 0; i < _argsCount; i++)
            {
                _array = args.Value[i] as ErlArray;
                if (_array.Value[1].getValueString().Equals("size_limit") && damePriori > 1)
                {
                    damePriori = 1;
                    _tipKey = "size_limit";
                    break;
                }
                else if (_array.Value[1].getValueString().Equals("friend_max") && damePriori > 2)
                {
                    damePriori = 2;
                    _tipKey = "friend_max";
                }
                else if (_array.Value[1].getValueString().Equals("apply_max") && damePriori > 3)
                {
                    damePriori = 3;
                    _tipKey = "apply_max";
                }
                else if (_array.Value[1].getValueString().Equals("relation_already_apply") && damePriori > 4)
                {
                    damePriori = 4;
                    _tipKey = "relation_already_apply";
                }
                else if (_array.Value[1].getValueString().Equals("already_friend") && damePriori > 5)
                {
                    damePriori = 5;
                    _tipKey = "already_friend";
                }
            }
            BuddySystemModel.s_instance.IsApplyOk(_tipKey, true);
        };
        GameNetBase.getNet<BuddySystemNet>().OnBuddyApply(m_uids, callback);
    }

    private string m_playerName = "";     //搜索玩家名

    private void SearchPlayer(GameObject _go)
    {
        m_Label.text = Lang.get("BuddySystemView_tips19");
        Utils.clearChild(m_uiGrid.transform);

        // Moving the clipping panel back to zero offset scrolls the grid back to its start before
        // new results are added.
        UIPanel uiGridPanel = m_uiGrid.transform.parent.transform.GetComponent<UIPanel>();

        uiGridPanel.transform.localPosition = Vector3.zero;
        uiGridPanel.clipOffset = Vector2.zero;

        m_tipLabel.gameObject.SetActive(false);
        m_nullTip.SetActive(false);
        m_playerName = m_searchPlayerNameLabel.text;
        // Searching for one's own nickname is rejected before any request is sent.
        if (m_playerName == UserInfoModel.inst.Nickname)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_217"));
            return;
        }
        CallBack<BuddyInfoFromServer> callback = delegate(BuddyInfoFromServer _playerInfo)
        {
            if (_playerInfo != null)
            {
                SearchBuddyItem item = GetWidgets<SearchBuddyItem>(m_itemPrefab.transform, m_uiGrid.transform);
                item.OnRefreshData(_playerInfo);
                m_tipLabel.gameObject.SetActive(false);
                m_uiGrid.Reposition();
                m_OneKeyApplyButton.gameObject.SetActive(true);
                //为item的申请按钮创建申请方法
                m_OneKeyApplyButton.OnClickCallback = item.OnApply;
                //调正item的位置
                item.transform.localPosition = Vector3.zero;
            }
            else
            {
                // A null result means no player matched, so the empty tip is shown and the one-key
                // button is hidden.
                m_nullTip.SetActive(true);
                m_nullTip.transform.Find("nullTipLabel").GetComponent<FUILabel>().setText(Lang.get("ScriptLang_218"));
                m_OneKeyApplyButton.gameObject.SetActive(false);
            }
        };
        GameNetBase.getNet<BuddySystemNet>().OnBuddySearch(m_playerName, callback);
    }

    /// <summary>
    /// Refreshes the friend-count label, capped at MaxBuddyCount as in GiveAwayPowerWidget, and
    /// puts the hint text back into the search field.
    /// </summary>
    public void OnRefresh()
    {
        int _count = BuddySystemModel.s_instance.BuddyInfoSortedList.Count;
        _count = Mathf.Clamp(_count, 0, BuddySystemModel.s_instance.MaxBuddyCount);
        m_count.setText(Lang.get("ScriptLang_209") + _count + "/" + BuddySystemModel.s_instance.MaxBuddyCount);
        m_searchPlayerNameLabel.text = Lang.get("BuddySystemView_tips21");
    }
}
