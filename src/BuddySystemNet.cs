/*
 * Wraps the friend system's server calls (list, search, apply, accept or refuse, delete, recommend
 * and stamina gifting) and two pushed events. Each request method sets m_type before Access and
 * stores its callback in a field. Read switches on m_type to decode the reply, so only the most
 * recent request's kind is handled, and the callback fields are shared between requests. Friend
 * entry arrays go through ParseBuddyListData or ParseBuddyApplyListData into BuddyInfoFromServer
 * objects. These land in BuddySystemModel's lists before the callback runs. Pushed relation and
 * accept events only update model flags or lists and dispatch a global event.
 */
using System.Collections.Generic;
using System;

public class BuddySystemNet : GameNetBase
{
    CallBack m_callBack;
    CallBack<BuddyInfoFromServer> m_callBackBuddyInfoFromServer;
    CallBack<ErlArray> m_callBackArr;
    /// <summary>
    /// Picks the Read branch for the next reply. Every request method sets it, and OnBuddyAllDelete
    /// reuses Delete.
    /// </summary>
    BuddySystemType m_type;

    /// <summary>
    /// Registers the handler through GlobalNet.addEvent; nothing is sent to the server.
    /// </summary>
    public void OnRecieveGlobleMSG()
    {
        GlobalNet.addEvent("relations", new CallBack<ErlKVMessage, Connect>(delegate (ErlKVMessage _msg, Connect conn)
        {
            // A push with fewer than two values is ignored entirely, without the event. Otherwise,
            // a "pve_operation" or "apply" command sets the red point flag to 1, and BuddyRelation
            // is dispatched for any command.
            if (_msg.Value.Count < 2) return;
            string commandParse = _msg.getValue("msg").getValueString();

            if (commandParse.Equals("pve_operation") || commandParse.Equals("apply"))
            {
                BuddySystemModel.s_instance.isCanShowRedPoint = 1;
            }

            GlobalEvent.dispatch(eEventName.BuddyRelation);
        }));
    }

    public void OnRecieveGlobleAGREEMSG()
    {
        GlobalNet.addEvent("agree_friend", new CallBack<ErlKVMessage, Connect>(delegate (ErlKVMessage _msg, Connect conn)
        {
            string agreeIDStr = _msg.getValue("msg").getValueString();
            // Only a uid already in ApplyCacheDic moves its cached entry into the friend list.
            // BuddyAgree is dispatched either way.
            if (BuddySystemModel.s_instance.ApplyCacheDic.ContainsKey(agreeIDStr))
            {
                BuddySystemModel.s_instance.BuddyInfoFromServerList.Add(BuddySystemModel.s_instance.ApplyCacheDic[agreeIDStr]);
            }
            GlobalEvent.dispatch(eEventName.BuddyAgree);
        }));
    }

    //获得好友列表
    public void OnBuddyGetInfoList(CallBack _callBack = null)
    {
        m_type = BuddySystemType.GetInfoList;
        // The list reply fills both the friend list and the pending apply list in Read.
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/get_relations");

        Access(msg);
        m_callBack = _callBack;
    }

    //搜索好友
    public void OnBuddySearch(string _name, CallBack<BuddyInfoFromServer> _callBack)
    {
        m_type = BuddySystemType.Search;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/search");
        msg.addValue("target", new ErlString(_name));
        Access(msg);
        m_callBackBuddyInfoFromServer = _callBack;
    }

    //请求好友
    public void OnBuddyApply(string _uids, CallBack<ErlArray> _callBack = null)
    {
        m_type = BuddySystemType.Apply;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/apply");
        // The uid string is sent as one value under "uid", and the reply array is returned to the
        // callback without decoding.
        msg.addValue("uid", new ErlString(_uids));
        Access(msg);
        m_callBackArr = _callBack;
    }

    //处理请求好友  同意还是拒绝
    public void OnBuddyApplyHandle(string _uid, int _type, CallBack _callBack)
    {
        m_type = BuddySystemType.ApplyHandle;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/apply_handle");
        msg.addValue("uid", new ErlString(_uid));
        msg.addValue("type", new ErlInt(_type));
        Access(msg);
        m_callBack = _callBack;
    }

    //批量处理请求好友  同意还是拒绝
    public void OnBuddyApplyHandleAll(int _type, string _uids, CallBack _callBack)
    {
        m_type = BuddySystemType.ApplyHandleAll;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/apply_handle_all");
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("frienduids", new ErlString(_uids));
        Access(msg);
        m_callBack = _callBack;
    }

    //删除好友
    public void OnBuddyDelete(string _uid, CallBack _callBack)
    {
        m_type = BuddySystemType.Delete;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/delete");
        msg.addValue("uid", new ErlString(_uid));
        Access(msg);
        m_callBack = _callBack;
    }

    //友情推荐
    public void OnBuddyRecommend(int _index, CallBack _callBack)
    {
        m_type = BuddySystemType.Recommend;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/recommend");
        // The index is sent as given. The reply replaces the whole recommend list in Read.
        msg.addValue("index", new ErlInt(_index));
        Access(msg);
        m_callBack = _callBack;
    }

    //一键领取  或  赠送好友体力
    public void OnBuddyPveOperation(int _type, string _uids, CallBack _callBack)
    {

        m_type = BuddySystemType.PveOperation;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/pve_operation");
        // The reply carries the updated PVE point value, which Read stores before calling back.
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("uid", new ErlString(_uids));
        Access(msg);
        m_callBack = _callBack;
    }

    //全部删除
    public void OnBuddyAllDelete(CallBack _callBack)
    {
        // Shares the Delete type, so its reply goes through the same "ok" check as a single
        // delete.
        m_type = BuddySystemType.Delete;
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/delete_all");
        Access(msg);
        m_callBack = _callBack;
    }
    /// <summary>
    /// Reads the list reply header. [0] and [1] decide whether more friends can be made, [1] is
    /// also stored as MaxBuddyCount, [2] holds friend entries, and [4] and [6] go to the power
    /// counters. Example: [0]=48 and [1]=50 give true, while 50 and 50 give false. Returns null
    /// when msg is null.
    /// </summary>
    List<BuddyInfoFromServer> ParseBuddyListData(ErlKVMessage _msg)
    {
        List<BuddyInfoFromServer> _list = null;
        ErlArray msgErlArr = (ErlArray)_msg.getValue("msg");
        if (msgErlArr != null)
        {
            // Both parsers store these two header values, so whichever runs leaves the counters
            // set.
            BuddySystemModel.s_instance.m_getPowerCount = Utils.StrToInt(msgErlArr.Value[4].getValueString());
            BuddySystemModel.s_instance.m_giveAwayPowerCount = Utils.StrToInt(msgErlArr.Value[6].getValueString());

            ErlArray _arr = (ErlArray)msgErlArr.Value[2];

            bool _canMakeFriends = Utils.StrToInt(msgErlArr.Value[0].getValueString()) < Utils.StrToInt(msgErlArr.Value[1].getValueString());
            BuddySystemModel.s_instance.MaxBuddyCount = Utils.StrToInt(msgErlArr.Value[1].getValueString());
            _list = ParseBuddyListData(_arr, _canMakeFriends);
        }
        return _list;
    }

    /// <summary>
    /// Turns each entry into a BuddyInfoFromServer, applying canMakeFriends unchanged to every
    /// entry. Entry fields: 0 uid, 1 name, 2 icon, 3 level, 4 banner, 5 last login time, 6 to 8
    /// numbers passed to the constructor, 9 friend flag, 10 online flag, 11 blacklist flag, 13
    /// title.
    /// </summary>
    List<BuddyInfoFromServer> ParseBuddyListData(ErlArray msgErlArr, bool canMakeFriends = false)
    {
        List<BuddyInfoFromServer> _list = new List<BuddyInfoFromServer>();
        int nLen = msgErlArr.Value.Length;
        for (int i = 0; i < nLen; i++)
        {
            ErlArray _arr = (ErlArray)msgErlArr.Value[i];
            string _uid = _arr.Value[0].getValueString();
            int _sid = 0;
            string _name = _arr.Value[1].getValueString();
            string _icon = _arr.Value[2].getValueString();
            int _level = Utils.StrToInt(_arr.Value[3].getValueString());
            string _banner = _arr.Value[4].getValueString();
            string _connectTime = "";
            string tmpTime = "";

            // Example: a difference of 7200 gives 2 hours with Days 0, so the text is "2" plus
            // ScriptLang_694.
            long milliseconds = STime.getNowUnixTime() - Utils.StrToLong(_arr.Value[5].getValueString());
            TimeSpan ts = new TimeSpan(milliseconds * 10000000);  // 1e+7

            if (ts.Days > 30)//离线时间 大于一个月 显示 很久不见
            {
                tmpTime = Lang.get("ScriptLang_692");
            }
            else if (ts.Days > 1)
            {
                tmpTime = ts.Days.ToString() + Lang.get("ScriptLang_693");
            }
            else if (ts.Hours > 1)
            {
                tmpTime = ts.Hours.ToString() + Lang.get("ScriptLang_694");
            }
            else if (ts.Hours < 1 && ts.Minutes > 1)
            {
                tmpTime = ts.Minutes.ToString() + Lang.get("ScriptLang_695");
            }
            else if (ts.Minutes < 1)
            {
                tmpTime = Lang.get("ScriptLang_696");
            }
            else
            {
                // Reached only with Days 0 or 1 when Hours is 0 and Minutes is 1, or Hours is 1
                // and Minutes is at least 1. For example, 90 s gives "30" plus ScriptLang_697.
                tmpTime = ts.Seconds + Lang.get("ScriptLang_697");
            }
            // Every entry's text is ScriptLang_620 followed by the chosen part.
            _connectTime = Lang.get("ScriptLang_620") + tmpTime;


            int _replaceFriendGod = Utils.StrToInt(_arr.Value[6].getValueString());
            int _fightingCapacity = Utils.StrToInt(_arr.Value[7].getValueString());
            int _lastBattle = Utils.StrToInt(_arr.Value[8].getValueString());

            // Flags 9 and 10 are true only for the value 1; any other value gives false.
            bool _isMyFriend = Utils.StrToInt(_arr.Value[9].getValueString()) == 1 ? true : false;
            bool _isOnline = Utils.StrToInt(_arr.Value[10].getValueString()) == 1 ? true : false;

            bool _isBlack = false;
            // A field 11 value of 0 marks the entry as blacklisted. An entry too short for field 11
            // or the title (field 13) keeps the default.
            if (_arr.Value.Length > 11)
            {
                //是否拉入了黑名单
                _isBlack = Utils.StrToInt(_arr.Value[11].getValueString()) == 0;
            }
            int _title = _arr.Value.Length > 13 ? Utils.StrToInt(_arr.Value[13].getValueString()) : 0;


            // ts.Days is also passed on as a whole number of days.
            BuddyInfoFromServer _buddyInfoFromServer = new BuddyInfoFromServer(_uid, _sid, _name, _icon, _level, _banner,
                _connectTime, _replaceFriendGod, _fightingCapacity, _lastBattle, canMakeFriends, _isOnline,
                ts.Days);
            _buddyInfoFromServer.m_isMyFriend = _isMyFriend;
            _buddyInfoFromServer.m_isBlack = _isBlack;
            _buddyInfoFromServer.title = _title;

            _list.Add(_buddyInfoFromServer);
        }
        return _list;
    }

    //请求好友列表解析数据
    List<BuddyInfoFromServer> ParseBuddyApplyListData(ErlKVMessage _msg)
    {
        // Unlike the list parser, this always returns a list, which is empty when msg is null. It
        // reads its entries from header element [3].
        List<BuddyInfoFromServer> _list = new List<BuddyInfoFromServer>();
        ErlArray msgErlArr = (ErlArray)_msg.getValue("msg");
        if (msgErlArr != null)
        {
            BuddySystemModel.s_instance.m_getPowerCount = Utils.StrToInt(msgErlArr.Value[4].getValueString());
            BuddySystemModel.s_instance.m_giveAwayPowerCount = Utils.StrToInt(msgErlArr.Value[6].getValueString());
            ErlArray _arr = (ErlArray)msgErlArr.Value[3];
            int length = _arr.Value.Length;
            for (int i = 0; i < length; i++)
            {
                ErlArray _myArr = (ErlArray)_arr.Value[i];
                string _uid = _myArr.Value[0].getValueString();
                int _sid = 0;
                string _name = _myArr.Value[1].getValueString();
                string _icon = _myArr.Value[2].getValueString();

                int _level = Utils.StrToInt(_myArr.Value[3].getValueString());
                string _banner = _myArr.Value[4].getValueString();
                string _connectTime = "";
                string tmpTime = "";

                // As in ParseBuddyListData: server seconds, times 1e7 ticks. This chain has no seconds fallback.
                long milliseconds = STime.getNowUnixTime() - Utils.StrToLong(_myArr.Value[5].getValueString());
                TimeSpan ts = new TimeSpan(milliseconds * 10000000);
                if (ts.Days > 30)//离线时间 大于一个月 显示 很久不见
                {
                    tmpTime = Lang.get("ScriptLang_692");
                }
                else if (ts.Days > 1)
                {
                    tmpTime = ts.Days.ToString() + Lang.get("ScriptLang_693");
                }
                else if (ts.Hours > 1)
                {
                    tmpTime = ts.Hours.ToString() + Lang.get("ScriptLang_694");
                }
                else if (ts.Hours < 1 && ts.Minutes > 1)
                {
                    tmpTime = ts.Minutes.ToString() + Lang.get("ScriptLang_695");

                }
                else if (ts.Minutes < 1)
                {
                    tmpTime = Lang.get("ScriptLang_696");
                }
                _connectTime = Lang.get("ScriptLang_620") + tmpTime;
                int _replaceFriendGod = Utils.StrToInt(_myArr.Value[6].getValueString());//好教神
                int _fightingCapacity = Utils.StrToInt(_myArr.Value[7].getValueString());
                int _lastBattle = Utils.StrToInt(_myArr.Value[8].getValueString());
                // The header comparison is recomputed for each entry but gives the same result for
                // all of them.
                bool _canMakeFriends = (Utils.StrToInt(msgErlArr.Value[0].getValueString()) <
                    Utils.StrToInt(msgErlArr.Value[1].getValueString()));
                bool _isMyFriend = (Utils.StrToInt(_myArr.Value[9].getValueString()) == 1 ? true : false);
                bool _isOnline = (Utils.StrToInt(_myArr.Value[10].getValueString()) == 1 ? true : false);

                //是否拉入了黑名单
                bool _isBlack = (Utils.StrToInt(_myArr.Value[11].getValueString()) == 0);
                bool _fullFriend = (Utils.StrToInt(_myArr.Value[12].getValueString()) == 1 ? true : false);
                int _title = Utils.StrToInt(_myArr.Value[13].getValueString());


                BuddyInfoFromServer _buddyInfoFromServer = new BuddyInfoFromServer(_uid, _sid, _name, _icon, _level, _banner,
                    _connectTime, _replaceFriendGod, _fightingCapacity, _lastBattle, _canMakeFriends, _isOnline,
                    ts.Days);
                _buddyInfoFromServer.m_isMyFriend = _isMyFriend;
                _buddyInfoFromServer.m_isBlack = _isBlack;
                _buddyInfoFromServer.m_fullFriend = _fullFriend;
                _buddyInfoFromServer.title = _title;

                _list.Add(_buddyInfoFromServer);
            }
        }
        return _list;
    }

    public override void Read(ErlKVMessage _msg)
    {
        // The base class reads the message first, and the switch then decodes by the stored
        // request kind.
        base.Read(_msg);
        switch (m_type)
        {
            case BuddySystemType.GetInfoList:
                {
                    // A string reply is shown as a message box, and the callback is not called.
                    if (_msg.getValue("msg") is ErlString)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            btns = Lang.get("sure"),
                            content = _msg.getValue("msg").getValueString(),
                            title = Lang.get("ScriptLang_698"),
                        });
                    }
                    else
                    {
                        ErlArray msgErlArr = (ErlArray)_msg.getValue("msg");
                        if (msgErlArr != null)
                        {
                            BuddySystemModel.s_instance.OnInitBuddyListData(ParseBuddyListData(_msg));
                            // length counts element [3] directly, matching the list that
                            // ParseBuddyApplyListData builds from the same element.
                            int length = ((ErlArray)msgErlArr.Value[3]).Value.Length;
                            List<BuddyInfoFromServer> _list = ParseBuddyApplyListData(_msg);
                            // Apply entries are appended to m_whoWannaBeMyFriendList only when
                            // their uid is in neither BuddyInfoFromServerList nor that list. This
                            // branch never removes entries, so the list only grows across replies.
                            for (int i = 0; i < length; i = i + 1)
                            {
                                if (
                                    BuddySystemModel.s_instance.BuddyInfoFromServerList.Exists(_data => _data.m_UID == _list[i].m_UID))
                                {
                                    continue;
                                }
                                bool _isExist = false;
                                for (int k = 0; k < BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count; k++)
                                {
                                    if (BuddySystemModel.s_instance.m_whoWannaBeMyFriendList[k].m_UID == _list[i].m_UID)
                                    {
                                        _isExist = true;
                                        break;
                                    }
                                }
                                if (_isExist) continue;
                                BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Add(_list[i]);
                            }

                            // The callback runs only after both lists are updated.
                            if (m_callBack != null) m_callBack();
                        }
                    }
                }
                break;
            case BuddySystemType.Search:
                {
                    // Only the first parsed entry is used, with canMakeFriends false. A string
                    // reply leaves it null, and the callback still runs with null.
                    BuddyInfoFromServer _bi = null;
                    if (_msg.getValue("msg") is ErlString)
                    {
                    }
                    else
                    {
                        ErlArray msgErlArr = (ErlArray)_msg.getValue("msg");
                        if (msgErlArr != null)
                        {
                            _bi = ParseBuddyListData(msgErlArr, false)[0];
                        }
                    }
                    if (m_callBackBuddyInfoFromServer != null)
                    {
                        m_callBackBuddyInfoFromServer(_bi);
                    }
                }
                break;
            case BuddySystemType.Apply:
                {
                    // The raw reply array goes to the callback without decoding.
                    ErlArray msgErlArr = (ErlArray)_msg.getValue("msg");

                    if (m_callBackArr != null)
                    {
                        m_callBackArr(msgErlArr);
                    }
                }
                break;
            case BuddySystemType.ApplyHandle:
                {
                    // The callback runs only when the reply text is "ok"; any other reply is
                    // dropped silently.
                    if (_msg.getValue("msg").getValueString().Equals("ok"))
                    {
                        if (m_callBack != null)
                        {
                            m_callBack();
                        }
                    }
                }
                break;
            case BuddySystemType.ApplyHandleAll:
                {
                    if (!_msg.getValue("msg").getValueString().Equals("ok")) break;
                    if (m_callBack != null)
                    {
                        m_callBack();
                    }
                }
                break;
            case BuddySystemType.Delete:
                {
                    if (!_msg.getValue("msg").getValueString().Equals("ok")) break;
                    if (m_callBack != null)
                    {
                        m_callBack();
                    }
                }
                break;
            case BuddySystemType.Recommend:
                {
                    // The recommend list is cleared before parsing, so an empty or missing reply
                    // leaves it empty. The callback runs in every case.
                    BuddySystemModel.s_instance.m_RecommendBuddyList.Clear();
                    ErlArray msgErlArr = (ErlArray)_msg.getValue("msg");
                    if (msgErlArr != null && msgErlArr.Value.Length != 0)
                    {
                        int nLen = msgErlArr.Value.Length;
                        // Recommended entries get canMakeFriends true.
                        List<BuddyInfoFromServer> _list = ParseBuddyListData(msgErlArr, true);
                        for (int i = 0; i < nLen; i++)
                        {

                            BuddySystemModel.s_instance.m_RecommendBuddyList.Add(_list[i]);
                        }
                    }
                    if (m_callBack != null)
                    {
                        m_callBack();
                    }
                }
                break;
            case BuddySystemType.PveOperation:
                {
                    ErlType ret = _msg.getValue("msg");

                    // A string reply returns without the callback or any stamina update.
                    if (ret is ErlString) return;

                    // With no stored callback, the point values are not updated at all.
                    if (ret is ErlArray && m_callBack != null)
                    {
                        ErlArray msgErlArr = (ErlArray)ret;

                        // Reply [1] is the new PVE point value and [2] its timer time. Both go to
                        // UserInfoModel before the change events and the callback.
                        int resultPvePoint = Utils.StrToInt(msgErlArr.Value[1].getValueString());
                        long resultPvePointTime = Utils.StrToLong(msgErlArr.Value[2].getValueString());

                        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, resultPvePoint);
                        UserInfoModel.inst.SetInitPveTime(resultPvePointTime, resultPvePoint);

                        GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);

                        m_callBack();
                    }
                }
                break;
            default:
                {
                    // Any m_type without its own case shows the reply text in a NetError message
                    // box.
                    ErlString db = _msg.getValue("msg") as ErlString;

                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                                         new MessageBoxInfo()
                                         {
                                             title = "NetError",
                                             content = db.getValueString(),
                                             btns = "Ok"
                                         }
                                         );
                }
                break;
        }
    }
}
