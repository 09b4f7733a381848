/*
 * Talks to the game server for a multi-team arena and unpacks each reply into the ArenaMoreModel
 * singleton. Each public request method stores the request kind in mType and its callback in
 * mCallback (or in callBack for fights and box awards), builds a keyed message and passes it to
 * Access. Read then switches on mType to choose a parser, which fills model fields and runs or
 * drops the callback. Only one kind and one callback of each sort are held, so a second request
 * sent before the first reply overwrites them. Computer-controlled opponents get ranks, names and
 * icons that are generated once and cached in PlayerPrefs under keys prefixed by the user id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞技场网络
/// </summary>
public class ArenaMoreNet : GameNetBase
{
    /// <summary>
    /// Request kinds that Read dispatches on. Members after ChangeTeam take implicit values:
    /// RefreshTarget is 6, and so on up to ExitFight at 14. BuyBoxAward is set to 16 explicitly, so
    /// 15 is skipped.
    /// </summary>
    public enum netType:int
    {
        GetArenaMoreInfo = 1,
        JoinArenaMore = 2,
        EnterFight = 3,
        ResetCD = 4,
        ChangeTeam = 5,
        RefreshTarget,
        GetTargetInfo,
        GetHistoryRank,
        GetAward,
        GetRecord,
        GetTargetMoreInfo,
        BuyFightTimes,
        BuyRefreshTimes,
        ExitFight,
        BuyBoxAward = 16
    }

    /// <summary>
    /// Parameterless callback for most request kinds. Handlers clear it after running it or when
    /// the reply is an error. That stops a later reply from firing it twice.
    /// </summary>
    private CallBack mCallback;
    /// <summary>
    /// Kind of the most recent request. Read uses it to decide how to parse whatever reply arrives
    /// next.
    /// </summary>
    private netType mType;

    /// <summary>
    /// Names that RandomName has already produced in this instance. A new pick that matches one of
    /// them is rejected and drawn again.
    /// </summary>
    List<string> randomNames;

    private CallBack<GameOverData> mOverCallBack;

    /// <summary>
    /// Puts only the fight route into ReconnectAutoAccessList, a set that the base class owns.
    /// </summary>
    public ArenaMoreNet()
    {
        ReconnectAutoAccessList = new HashSet<string>()
        {
            "/sgame/arena_some/fight"
        };
    }

    /// <summary>
    /// Subscribes to a pushed server event. Each push marks the arena open, and when the payload
    /// holds an array it is parsed like a get_info reply. PraseArenaMoreInfo runs mCallback without
    /// clearing it, so a callback still pending from another request fires here too.
    /// </summary>
    public void OnArenaMoreOpen()
    {
        GlobalNet.addEvent("send_arena_some", (msg, _connect) =>
        {
            ArenaMoreModel.Inst.IsOpen = true;
            ErlArray arr = (ErlArray)msg.getValue("msg");
            if (arr!=null)
                PraseArenaMoreInfo(arr);

        }, false);
    }

    /// <summary>
    /// 获取竞技场信息
    /// </summary>
    /// <param name="_callBack"></param>
    public void GetArenaMoreInfo(CallBack _callBack = null)
    {
        // No payload is sent. Read's GetArenaMoreInfo case tells an in-progress arena (array
        // reply) apart from a closed one (the string "ok").
        mType = netType.GetArenaMoreInfo;
        mCallback = _callBack;

        ErlKVMessage arena = new ErlKVMessage("/sgame/arena_some/get_info");
        Access(arena);
    }

    /// <summary>
    /// Teams are sent as preformatted strings. The alternates key is added only when subTeam has
    /// text, so an empty bench reaches the server as a missing key rather than an empty string.
    /// </summary>
    public void JoinArenaMore(string firstTeam,string subTeam,CallBack _callBack)
    {
        mType = netType.JoinArenaMore;
        mCallback = _callBack;
        ErlKVMessage arena = new ErlKVMessage("/sgame/arena_some/enrollment");
        arena.addValue("first", new ErlString(firstTeam));
        if (!subTeam.IsNullOrEmpty())
        {
            arena.addValue("alternates", new ErlString(subTeam));
        }
        Access(arena); 

    }

    /// <summary>
    /// Uses the object-typed callBack field, which it shares with EnterFight. The caller receives
    /// the raw ErlArray reply rather than parsed model data.
    /// </summary>
    public void BuyArenaMoreBoxAward( CallBack<object> _callBack)
    {
        mType = netType.BuyBoxAward;
        callBack = _callBack;
        ErlKVMessage arena = new ErlKVMessage("/sgame/arena_some/open_box_award");
        Access(arena);
    }

    public void ExitFight(CallBack _callBack)
    {
        mType = netType.ExitFight;
        mCallback = _callBack;
        ErlKVMessage arena = new ErlKVMessage("/sgame/arena_some/fight_exit");
        Access(arena);
    }
    /// <summary>
    /// Object-typed callback that EnterFight and BuyArenaMoreBoxAward hand the raw reply array to.
    /// It is cleared after every reply of those kinds.
    /// </summary>
    CallBack<object> callBack;
    /// <summary>
    /// Sends the player's teams and the chosen opponent slot, plus the player's own name, level and
    /// icon under the key "style". It also sends the model's serialized opponent roles as
    /// targetarray. PraseFightData handles the reply.
    /// </summary>
    public void EnterFight(string firstTeam, string subTeam, int index, string name, string iconId, int level, CallBack<object> _callBack)
    {
        mType = netType.EnterFight;
        callBack = _callBack;
        ErlKVMessage arena = new ErlKVMessage("/sgame/arena_some/fight");
        arena.addValue("first",new ErlString(firstTeam));
        if (!subTeam.IsNullOrEmpty())
        {
            arena.addValue("alternates", new ErlString(subTeam));
        }
        arena.addValue("index", new ErlInt(index));
        arena.addValue("name", new ErlString(name) );
        arena.addValue("level", new ErlInt(level));
        arena.addValue("style", new ErlString(iconId));
        // The opponent team string comes from the model's current opponent list, so
        // PraseTargetInfo must have filled that list before a fight starts.
        arena.addValue("targetarray", new ErlString(ArenaMoreModel.Inst.GetCurrentOpponentRoleInfo()));
        Access(arena); 
    }

    /// <summary>
    /// The reply goes through PraseInfo, which turns the known error strings into tips.
    /// </summary>
    public void ResetCD(CallBack _callBack)
    {
        mType = netType.ResetCD;
        mCallback = _callBack;

        ErlKVMessage message = new ErlKVMessage("/sgame/arena_some/clear_cd");
        Access(message);
    }

    /// <summary>
    /// Same team encoding as JoinArenaMore. The result is handled by PraseInfo rather than reparsed
    /// into the model.
    /// </summary>
    public void ChangeTeam(string firstTeam, string subTeam, CallBack _callBack)
    {
        mType = netType.ChangeTeam;
        mCallback = _callBack;

        ErlKVMessage team = new ErlKVMessage("/sgame/arena_some/modify_heros");
        team.addValue("first", new ErlString(firstTeam));
        if (!subTeam.IsNullOrEmpty())
        {
            team.addValue("alternates", new ErlString(subTeam));
        }
        Access(team);
    }

    /// <summary>
    /// isRefreshTarget is set before sending so that PraseTargetInfo clears the model's npcName and
    /// npcIcon lists. Only the error branch in Read sets it back to false.
    /// </summary>
    public void RefreshTargets(CallBack _callBack)
    {
        mType = netType.RefreshTarget;
        ArenaMoreModel.Inst.isRefreshTarget = true;
        mCallback = _callBack;

        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/update_target");
        Access(msg);
    }

    /// <summary>
    /// Shares a Read case with RefreshTargets. Because mType differs, PraseTargetInfo wipes the
    /// cached opponent ranks, names and icons only when a refresh was requested or the refresh
    /// count changed.
    /// </summary>
    public void GetTargetsInfo(CallBack _callBack)
    {
        mType = netType.GetTargetInfo;
        mCallback = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/get_target");
        Access(msg);
    }


    /// <summary>
    /// type and id are sent as integers. Success is the reply string "ok"; any other string drops
    /// the callback without running it.
    /// </summary>
    public void GetAward(int type, int id, CallBack _callBack)
    {
        mType = netType.GetAward;
        mCallback = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/get_award");
        msg.addValue("type", new ErlInt(type));
        msg.addValue("id", new ErlInt(id));
        Access(msg);
    }

    /// <summary>
    /// The reply carries the period start, its length in days and the ranked entries.
    /// PraseHistoryRank parses them.
    /// </summary>
    public void GetHistoryRank(CallBack _callBack)
    {
        mType = netType.GetHistoryRank;
        mCallback = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/get_past_rank");
        Access(msg);
    }

    /// <summary>
    /// An array reply is parsed by PraseRecords. Any other reply shows a "no record" tip.
    /// </summary>
    public void GetRecord(CallBack _callBack)
    {
        mType = netType.GetRecord;
        mCallback = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/get_fight_log");
        Access(msg);
    }

    /// <summary>
    /// Purchase result strings are interpreted by PraseInfo.
    /// </summary>
    public void BuyRefreshTimes(CallBack _callBack)
    {
        mType = netType.BuyRefreshTimes;
        mCallback = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/buy_update_times");
        Access(msg);
    }

    /// <summary>
    /// PraseInfo maps a purchase-limit reply to its own tip.
    /// </summary>
    public void BuyFightTimes(CallBack _callBack)
    {
        mType = netType.BuyFightTimes;
        mCallback = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/arena_some/buy_fight_times");
        Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        // The base class processes the message before the arena-specific parsing below.
        base.Read(msg);

        switch (mType)
        {
            case netType.GetArenaMoreInfo:
                // An array means the arena has started and carries full state. The string "ok"
                // means it is closed. Any other string changes nothing and leaves mCallback
                // pending.
                if (msg.getValue("msg") is ErlArray)
                {
                    ArenaMoreModel.Inst.IsOpen = true;
                    ErlArray erlArray = (ErlArray)msg.getValue("msg");
                    PraseArenaMoreInfo(erlArray);
                }
                else if (msg.getValue("msg") is ErlString)
                {
                    if (((ErlString)msg.getValue("msg")).getValueString() == "ok")
                    {
                        ArenaMoreModel.Inst.IsOpen = false;
                        // The callback runs only for the closed case here. In the array case
                        // PraseArenaMoreInfo runs it.
                        if (mCallback != null) mCallback();
                        mCallback = null;
                    }
                }
                break;
            case netType.RefreshTarget:
            case netType.GetTargetInfo:
                // A successful target reply is an array of opponent entries. The callback runs
                // only after the model's opponent list has been rebuilt.
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray erlArray = (ErlArray)msg.getValue("msg");
                    PraseTargetInfo(erlArray);

                    if (mCallback != null) mCallback();
                    mCallback = null;
                }
                else
                {
                    // A non-array reply is taken to be an ErlString, and its text is shown
                    // directly as a tip.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, (msg.getValue("msg") as ErlString).getValueString());
                    // The view is looked up and tested for existence before its isLoadCompleted
                    // flag is set. This same pattern repeats in every error branch below.
                    if(Facade.getModuleView<ArenaMoreController,ArenaMoreView>())
                    {
                        Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                    }
                    ArenaMoreModel.Inst.isRefreshTarget = false;
                    mCallback = null;
                }
                break;
            case netType.GetHistoryRank:
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray erlArray = (ErlArray)msg.getValue("msg");
                    // An empty array is handled exactly like a non-array reply: a tip is shown and
                    // the callback is dropped without running.
                    if(erlArray != null && erlArray.Value.Length >0)
                    {

                        PraseHistoryRank(erlArray);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_685"));
                        if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                        {
                            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                        }
                        mCallback = null;
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_685"));
                    if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                    {
                        Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                    }
                    mCallback = null;
                }
                break;
            case netType.JoinArenaMore:
                // An array carries the new arena state. Any other reply only flags the view and
                // drops the callback.
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray erlArray = (ErlArray)msg.getValue("msg");
                    PraseArenaJoin(erlArray);
                }
                else
                {
                    if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                    {
                        Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                    }
                    mCallback = null;
                }
                break;

            case netType.BuyBoxAward:
                // The callback gets the raw array only on success. callBack is cleared either way,
                // so an error reply ends that request silently.
                if (msg.getValue("msg") is ErlArray)
                {
                    var arr = msg.getValue("msg") as ErlArray;
                    if (callBack != null) callBack(arr);
                }
                callBack = null;
                break;
            case netType.ResetCD:
            // All five kinds reply with a status string. PraseInfo decides whether it is an error
            // or a success.
            case netType.ChangeTeam:
            case netType.BuyFightTimes:
            case netType.BuyRefreshTimes:
            case netType.ExitFight:
                PraseInfo(msg);
          
              break;


            case netType.EnterFight:
                PraseFightData(msg);
                break;

            case netType.GetAward:
                // Only "ok" runs the callback. Any other string still clears it, and a non-string
                // reply also marks the view loaded.
                if (msg.getValue("msg") is ErlString)
                {
                    if ((msg.getValue("msg") as ErlString).getValueString() == "ok")
                    {
                        if (mCallback != null)
                        {
                            mCallback();
                        }
                      
                    }
                         mCallback = null;

                }
                else
                {
                    if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                    {
                        Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                    }
                    mCallback = null;
                }
                break;
            case netType.GetRecord:
                // PraseRecords runs and clears the callback itself. The failure branch clears it
                // without running it.
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray erlArray = (ErlArray)msg.getValue("msg");
                    PraseRecords(erlArray);

                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_NotHaveRecord"));
                    if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                    {
                        Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                    }
                    mCallback = null;
                }
                break;

            case netType.GetTargetMoreInfo:
                // Nothing is parsed for this kind, and the reply is ignored.
                break;
		}
    }

    /// <summary>
    /// Uses an exact type check on the reply. An array goes unchanged to callBack. Anything else is
    /// shown as a tip at Vector3.zero, and the fight callback is dropped.
    /// </summary>
    void PraseFightData(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        if (erlType.GetType() == typeof(ErlArray))
        {
            ErlArray erlArray = erlType as ErlArray;
            
            if (callBack!=null) callBack(erlArray);
              
            callBack = null;
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, (msg.getValue("msg") as ErlString).getValueString(),Vector3.zero);
              
            callBack = null;
        }
    }

    /// <summary>
    /// Each record is an 8-element array read in order: win flag, points, opponent name, level,
    /// icon, fight value, time and index. For example, a record beginning "1","20" becomes win =
    /// true and mPoints = "20". Any other flag value, such as "0", gives a loss.
    /// </summary>
    void PraseRecords(ErlArray msg)
    {
        if (ArenaMoreModel.Inst.RecordList==null)
            ArenaMoreModel.Inst.RecordList = new List<ArenaMoreRecordInfo>();
        ArenaMoreModel.Inst.RecordList.Clear();
        int length = msg.Value.Length;
        int index = 0;
        for (int i = 0; i < length; i++)
        {
            // The field cursor restarts at 0 for each record because every record uses the same
            // layout.
            index = 0;
	        ErlArray erlArray = (ErlArray)msg.Value[i];
	        ArenaMoreRecordInfo recordData = new ArenaMoreRecordInfo();
	        recordData.win = int.Parse(erlArray.Value[index++].getValueString())==1;
	        recordData.mPoints = erlArray.Value[index++].getValueString();
	        recordData.name = erlArray.Value[index++].getValueString();
	        recordData.level = erlArray.Value[index++].getValueString();
            recordData.iconId = erlArray.Value[index++].getValueString();
            recordData.fightValue = erlArray.Value[index++].getValueString();
            recordData.fightTime = erlArray.Value[index++].getValueString();
            recordData.index = erlArray.Value[index++].getValueString();		
            ArenaMoreModel.Inst.RecordList.Add(recordData);
        }


        // The callback runs only after the whole list is built, so the view reads a complete
        // record set.
        if (mCallback != null)
        {
            mCallback.Invoke();           
        }
        mCallback = null;
    }

    /// <summary>
    /// Rebuilds TempAwardDatas with one AwardData per sub-array. mCallback is cleared only when it
    /// was set and has run.
    /// </summary>
    private void PraseAwads(ErlArray erlArray)
    {
        ArenaMoreModel.Inst.TempAwardDatas.Clear();
        for (int i = 0; i < erlArray.Value.Length; i++)
        {
            ErlArray arr = (ErlArray)erlArray.Value[i];
            ArenaMoreModel.Inst.TempAwardDatas.Add(new AwardData(arr));
        }

        if (mCallback != null)
        {
            mCallback();
            mCallback = null;
        }
    }
  


    /// <summary>
    /// The four known error codes each show a tip and drop the callback. Any other string counts as
    /// success, and the callback is then cleared and run.
    /// </summary>
    void PraseInfo(ErlKVMessage msg)
    {
        // This assumes the reply is an ErlString. Each comparison below reads the same value
        // again.
        ErlString erlType = msg.getValue("msg") as ErlString;
        if (erlType.getValueString() == "not_open")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_686"));          
            mCallback = null;
        }
        else if (erlType.getValueString() == "err_time")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_687"));
            mCallback = null;
        }
        else if (erlType.getValueString() == "rmb_not_enough")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_688"));
            mCallback = null;
        }
        else if (erlType.getValueString() == "buy_fight_times_limit")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_689"));
            mCallback = null;
        }

        else
        {
            // The callback is copied and the field cleared before it runs. That way, a callback
            // that starts a new request can store its own mCallback without having it wiped
            // afterwards.
            CallBack pending = mCallback;
            mCallback = null;
            if (pending != null) pending();
        }
    }

#region 竞技场多了的数据结构
    /// <summary>
    /// Top-level layout: started flag, index, start time, duration, rank and arena coins. When
    /// started, element 6 is a nested array laid out the same way PraseArenaJoin reads its top
    /// level.
    /// </summary>
    void PraseArenaMoreInfo(ErlArray erlArray)
    {
        int index = 0;

        // Only the value 1 counts as started. Any other number, or an unparsable one, leaves the
        // nested state unread.
        ArenaMoreModel.Inst.ArenaStart = StringKit.toInt(erlArray.Value[index++].getValueString()) == 1;
        ArenaMoreModel.Inst.index = erlArray.Value[index++].getValueString();
        ArenaMoreModel.Inst.startTime = erlArray.Value[index++].getValueString();
        ArenaMoreModel.Inst.duationTime = erlArray.Value[index++].getValueString();
        ArenaMoreModel.Inst.ArenaMoreRank = int.Parse(erlArray.Value[index++].getValueString());

        // The arena coin balance is stored as the player's currency of type CoinArenaMore, not on
        // the arena model.
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.CoinArenaMore,Utils.StrToInt(erlArray.Value[index++].getValueString()));

        //如果正在竞技场中,取以下信息
        if (ArenaMoreModel.Inst.ArenaStart)
        {
            int index_array = 0;
            // index is now 6 after the six reads above. It is not advanced, because the nested
            // array is the last element read.
            ErlArray array = erlArray.Value[index] as ErlArray;
            ArenaMoreModel.Inst.ChallengeBuyTimes = int.Parse(array.Value[index_array++].getValueString());
            ArenaMoreModel.Inst.RefreshBoughtTimes = int.Parse(array.Value[index_array++].getValueString());
            ArenaMoreModel.Inst.ArenaMorePoints = array.Value[index_array++].getValueString();
            ArenaMoreModel.Inst.ArenaDailyPoints = array.Value[index_array++].getValueString();
            ArenaMoreModel.Inst.NextChanllengeTiem = StringKit.toLong(array.Value[index_array++].getValueString()); 

            // The next four elements are arrays: attack-times awards (type 0), points awards (type
            // 1), then the first defence team and the alternate defence team.
            ErlArray arr = (ErlArray)array.Value[index_array++];
            PraseArenaAwardInfo(arr, 0);

            arr = (ErlArray)array.Value[index_array++];
            PraseArenaAwardInfo(arr, 1);

            arr = (ErlArray)array.Value[index_array++];
            PraseArenaDefenseInfo(arr, true);

            arr = (ErlArray)array.Value[index_array++];
            PraseArenaDefenseInfo(arr, false);

            // The last four elements are counters: challenges used, refreshes used, wins and
            // losses.
            ArenaMoreModel.Inst.ChallengedTimes = int.Parse(array.Value[index_array++].getValueString());
            ArenaMoreModel.Inst.RefreshedTimes = int.Parse(array.Value[index_array++].getValueString());
            ArenaMoreModel.Inst.ArenaMoreWinTimes = int.Parse(array.Value[index_array++].getValueString());
            ArenaMoreModel.Inst.ArenaMoreFailTimes = int.Parse(array.Value[index_array++].getValueString());
        }        

        // The callback runs here without mCallback being cleared.
        if (mCallback != null) mCallback();
    }
#endregion

    /// <summary>
    /// Reads the 13-field state block that follows an enrollment. Afterwards the model is marked as
    /// started and not over, so the view shows the joined state without another get_info.
    /// </summary>
    void PraseArenaJoin(ErlArray erlArray)
    {
        int index = 0;

        ArenaMoreModel.Inst.ChallengeBuyTimes = int.Parse(erlArray.Value[index++].getValueString());
        ArenaMoreModel.Inst.RefreshBoughtTimes = int.Parse(erlArray.Value[index++].getValueString());
        ArenaMoreModel.Inst.ArenaMorePoints = erlArray.Value[index++].getValueString();
        ArenaMoreModel.Inst.ArenaDailyPoints = erlArray.Value[index++].getValueString();
        ArenaMoreModel.Inst.NextChanllengeTiem = Utils.StrToLong(erlArray.Value[index++].getValueString());

        ErlArray arr = (ErlArray)erlArray.Value[index++];

        PraseArenaAwardInfo(arr, 0);

        arr = (ErlArray)erlArray.Value[index++];
        PraseArenaAwardInfo(arr, 1);
        arr = (ErlArray)erlArray.Value[index++];
        PraseArenaDefenseInfo(arr,true);
        arr = (ErlArray)erlArray.Value[index++];
        PraseArenaDefenseInfo(arr, false);
        ArenaMoreModel.Inst.ChallengedTimes = int.Parse(erlArray.Value[index++].getValueString());
        ArenaMoreModel.Inst.RefreshedTimes = int.Parse(erlArray.Value[index++].getValueString());
        ArenaMoreModel.Inst.ArenaMoreWinTimes = int.Parse(erlArray.Value[index++].getValueString());
        ArenaMoreModel.Inst.ArenaMoreFailTimes = int.Parse(erlArray.Value[index++].getValueString());
        ArenaMoreModel.Inst.ArenaStart = true;
        ArenaMoreModel.Inst.IsOver = false;

        if (mCallback != null) mCallback();
    }

    /// <summary>
    /// awardType 0 fills the attack-times award list and 1 fills the points award list. Any other
    /// value adds nothing. Each list is created if missing, cleared, then filled with the raw
    /// strings.
    /// </summary>
    void PraseArenaAwardInfo(ErlArray erlArray,int awardType)
    {
        if (awardType == 0)
        {
            if (ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes == null) 
                ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes = new List<string>();
            ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Clear();
        }
        else if (awardType == 1)
        {
            if (ArenaMoreModel.Inst.GetAwardInfoOfPoints == null) 
                ArenaMoreModel.Inst.GetAwardInfoOfPoints = new List<string>();
            ArenaMoreModel.Inst.GetAwardInfoOfPoints.Clear();
        }

        for (int i = 0; i < erlArray.Value.Length; i++)
        {
            if (awardType == 0)
            {
                ArenaMoreModel.Inst.GetAwardInfoOfAttackTimes.Add(erlArray.Value[i].getValueString());
            }
            else if (awardType == 1)
            {
                ArenaMoreModel.Inst.GetAwardInfoOfPoints.Add(erlArray.Value[i].getValueString());
            }

        }
    }
    /// <summary>
    /// The chosen team list is always cleared. A null array leaves it empty; otherwise it is filled
    /// with role strings and replaced by the model's OrderByRole result.
    /// </summary>
    void PraseArenaDefenseInfo(ErlArray erlArray,bool isFirstTeam)
    {
        if (isFirstTeam)
        {
            if (ArenaMoreModel.Inst.DefenseFirstTeam == null)ArenaMoreModel.Inst.DefenseFirstTeam = new List<string>();
            ArenaMoreModel.Inst.DefenseFirstTeam.Clear();

            var erwArray = erlArray;
            if (erwArray != null)
            {
                for (int i = 0; i < erwArray.Value.Length; i++)
                {
                    ArenaMoreModel.Inst.DefenseFirstTeam.Add(erwArray.Value[i].getValueString());
                }
                ArenaMoreModel.Inst.DefenseFirstTeam = ArenaMoreModel.Inst.OrderByRole(ArenaMoreModel.Inst.DefenseFirstTeam);
            }
        }
        else
        {
            if (ArenaMoreModel.Inst.DefenseSubTeam == null)ArenaMoreModel.Inst.DefenseSubTeam = new List<string>();
            ArenaMoreModel.Inst.DefenseSubTeam.Clear();

            var erwArray = erlArray;
            if (erwArray != null)
            {
                for (int i = 0; i < erwArray.Value.Length; i++)
                {
                    ArenaMoreModel.Inst.DefenseSubTeam.Add(erwArray.Value[i].getValueString());
                }
                ArenaMoreModel.Inst.DefenseSubTeam = ArenaMoreModel.Inst.OrderByRole(ArenaMoreModel.Inst.DefenseSubTeam);
            }
        }
    }
    //竞技场排名数据解析
    void PraseTargetInfo(ErlArray erlArray)
    {

        // LastRefreshTimes of -1 means no earlier count is known. For example, with
        // LastRefreshTimes 2 and RefreshedTimes 3, flag becomes true and the cached opponent data
        // is regenerated below.
        bool flag = false;
            if((ArenaMoreModel.Inst.LastRefreshTimes != -1) && !  (ArenaMoreModel.Inst.LastRefreshTimes == ArenaMoreModel.Inst.RefreshedTimes))  //当成功刷新时
            {
			    flag = true;  
            }
		
        
        if (ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos == null) ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos = new List<ArenaMoreOpponentInfo>();
        ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos.Clear();
		// Only a requested refresh clears the model's npcName and npcIcon lists. A plain target
		// fetch keeps them.
		if (ArenaMoreModel.Inst.isRefreshTarget)
		{
            ArenaMoreModel.Inst.npcName.Clear();
            ArenaMoreModel.Inst.npcIcon.Clear();
			
		}
       

       

        // Collects the ranks that generated opponent ranks must avoid: the player's own rank, plus
        // element 8 of each entry whose element 0 is "player". Duplicate ranks are skipped by the
        // ContainsKey check.
        Dictionary<int, int> rankdic = new Dictionary<int, int>();
        rankdic.Add(ArenaMoreModel.Inst.ArenaMoreRank, 1);
        for (int i = 0; i < erlArray.Value.Length; i++)
        {
	        ErlArray attrArr = (ErlArray)erlArray.Value[i];
	        string type = attrArr.Value[0].getValueString();
	        if (type == "player")
	        {
		        int rank = Utils.StrToInt(attrArr.Value[8].getValueString());
		        if (!rankdic.ContainsKey(rank)) rankdic.Add(rank, 1);
	        }
        }

        if (mType == netType.RefreshTarget || flag == true)
        {            
            // Deleting these keys makes GetRanks, GetName and GetIcon generate fresh values
            // instead of reading the cached ones.
            PlayerPrefs.DeleteKey(UserInfoModel.inst.Uid + "arenaMoreNPCRank");
            PlayerPrefs.DeleteKey(UserInfoModel.inst.Uid + "arenaMoreNPCName");
            PlayerPrefs.DeleteKey(UserInfoModel.inst.Uid + "arenaMoreNPCIcon");
        }
        // Ranks and names are fetched once for the whole list. Each opponent then picks its own
        // entry by list position.
        int[] rankrandom = GetRanks(rankdic);
        string[] ranname = GetName();
        for (int i = 0; i < erlArray.Value.Length; i++)
        {
	        ArenaMoreOpponentInfo arenaMoreOpponentInfo;
	        ErlArray erwArray = (ErlArray)erlArray.Value[i];

	        arenaMoreOpponentInfo = PraseOneOppInfo(i, erwArray, false, rankrandom, ranname);
	        ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos.Add(arenaMoreOpponentInfo);
        }
    }

	/// <summary>
	/// Builds one opponent. When isRecord is false, the info array sits at element 1 of the entry.
	/// Its element 0 is the type string, and later fields are read through a cursor that starts at
	/// 1.
	/// </summary>
	ArenaMoreOpponentInfo PraseOneOppInfo(int index, ErlArray erlArray, bool isRecord, int[] rankArr, string[] namesarr)
	{
        string[] icons = GetIcon();
		ArenaMoreOpponentInfo arenaData = new ArenaMoreOpponentInfo();
		ErlArray erwArray = erlArray;
		// The displayed index is 1-based, so the first entry becomes "1".
		arenaData.index = (index + 1).ToString();
		ErlArray infoArr = new ErlArray();
		if (isRecord)
		{
			infoArr = erwArray;
		}
		else
		{
			infoArr = (ErlArray)erwArray.Value[1];
		}
		string type = infoArr.Value[0].getValueString();
		int i = 1;
		if (type == "player")
		{
            // Player layout after the type: uid, icon, level, name, server, first team, alternate
            // team, fighting power, rank and liking count.
            arenaData.uid = infoArr.Value[i++].getValueString();
            arenaData.iconId = infoArr.Value[i++].getValueString();
            arenaData.level = infoArr.Value[i++].getValueString();
            arenaData.name = infoArr.Value[i++].getValueString();
            arenaData.sever = infoArr.Value[i++].getValueString();
			ErlArray arr = (ErlArray)(infoArr.Value[i++]);
			if (arenaData.oppoentFirstRoleInfos == null) arenaData.oppoentFirstRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
			arenaData.oppoentFirstRoleInfos.Clear();
			for(int j=0; j<arr.Value.Length; j++){
				ArenaMoreOpponentRoleInfo arenaRoleData = new ArenaMoreOpponentRoleInfo();
				ErlArray  erwArr2 = (ErlArray)arr.Value[j];

				// Each player role is a 4-element array: sid, level, stage and star. Stage and
				// star are parsed as integers.
				arenaRoleData.roleSid = erwArr2.Value[0].getValueString();
				arenaRoleData.level = erwArr2.Value[1].getValueString();
				arenaRoleData.stage = int.Parse(erwArr2.Value[2].getValueString());
				arenaRoleData.star = int.Parse(erwArr2.Value[3].getValueString());
				
				arenaData.oppoentFirstRoleInfos.Add(arenaRoleData);
			}
			
			ErlArray arr2 = (ErlArray)infoArr.Value[i++];
			if (arenaData.oppoentSubRoleInfos == null) arenaData.oppoentSubRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
			arenaData.oppoentSubRoleInfos.Clear();
			for(int j=0; j<arr2.Value.Length; j++){
				ArenaMoreOpponentRoleInfo arenaRoleData = new ArenaMoreOpponentRoleInfo();
				ErlArray erwArr2 = (ErlArray)arr2.Value[j];
				
				arenaRoleData.roleSid = erwArr2.Value[0].getValueString();
				arenaRoleData.level = erwArr2.Value[1].getValueString();
				arenaRoleData.stage = int.Parse(erwArr2.Value[2].getValueString());
				arenaRoleData.star = int.Parse(erwArr2.Value[3].getValueString());
				
				arenaData.oppoentSubRoleInfos.Add(arenaRoleData);
			}
			
			arenaData.fighting = infoArr.Value[i++].getValueString();
			arenaData.rank = infoArr.Value[i++].getValueString();
			arenaData.likingNum = infoArr.Value[i++].getValueString();
		}
		else if (type == "npc")
		{
				// A computer-controlled opponent takes its icon and name by position from the
				// cached three-entry arrays, so index must be below 3. Its level and server are
				// copied from the player's own.
				arenaData.iconId = icons[index];
				arenaData.level = UserInfoModel.inst.Lv.ToString();
				arenaData.name = namesarr[index];
				arenaData.sever = UserInfoModel.inst.ServerName;
				// For this opponent type, team entries are plain role sids. Stage is derived from
				// the player's own roles, sized to the team length. Star comes from the role's
				// configured original star. Level is the player's level.
				ErlArray erwArr = (ErlArray)infoArr.Value[i++];
                if (arenaData.oppoentFirstRoleInfos == null) arenaData.oppoentFirstRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
				arenaData.oppoentFirstRoleInfos.Clear();
			    
                List<int> stagesByRoleDataList = GameUtils.GetStagesByRoleDataListByTopFight(BagModel.inst.RoleDataList, erwArr.Value.Length);

				for(int j=0; j<erwArr.Value.Length; j++){
					ArenaMoreOpponentRoleInfo arenaRoleData = new ArenaMoreOpponentRoleInfo();
					ErlArray erwArr2 = erwArr.Value[j] as ErlArray;
					
					arenaRoleData.roleSid = erwArr.Value[j].getValueString();
                    arenaRoleData.stage = stagesByRoleDataList[j];
					//这里注意是原始星级，
				    arenaRoleData.star = GameConfig.@get<RoleConfig>(arenaRoleData.roleSid).originalStar;
					arenaRoleData.level = UserInfoModel.inst.Lv.ToString();
					
					arenaData.oppoentFirstRoleInfos.Add(arenaRoleData);
				}
				ErlArray erwArr2_next = (ErlArray)infoArr.Value[i++];
                if (arenaData.oppoentSubRoleInfos == null) arenaData.oppoentSubRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
				arenaData.oppoentSubRoleInfos.Clear();
                // The alternate team gets its own stage list, sized to that team's length, in the
                // same way as the first team.
                List<int> stagesByRoleDataListForSubTeam = GameUtils.GetStagesByRoleDataListByTopFight(BagModel.inst.RoleDataList, erwArr2_next.Value.Length);
                for (int j = 0; j < erwArr2_next.Value.Length; j++)
                {
					ArenaMoreOpponentRoleInfo arenaRoleData = new ArenaMoreOpponentRoleInfo();
					ErlArray erwArr2 = erwArr2_next.Value[j] as ErlArray;
					
					arenaRoleData.roleSid = erwArr2_next.Value[j].getValueString();
					arenaRoleData.stage = stagesByRoleDataListForSubTeam[j];
					//这里注意是原始星级，	
					arenaRoleData.star = GameConfig.@get<RoleConfig>(arenaRoleData.roleSid).originalStar;
					arenaRoleData.level = UserInfoModel.inst.Lv.ToString();
					
					arenaData.oppoentSubRoleInfos.Add(arenaRoleData);
				}
				
				arenaData.fighting = infoArr.Value[i++].getValueString();
				// When generated ranks are supplied, the rank at this position replaces the
				// server's value. For example, with index 0 and ranks {63,97,140} the rank is
				// "63". The server value is still read so the cursor moves on to the liking count.
				if(rankArr != null)
				{
					arenaData.rank = rankArr[index].ToString();
					string tmprank = infoArr.Value[i++].getValueString();
				}else arenaData.rank = infoArr.Value[i++].getValueString();
				
				arenaData.likingNum = infoArr.Value[i++].getValueString();
		}
		return arenaData;
	}

    //竞技场历史排名数据解析
    void PraseHistoryRank(ErlArray arr)
    {
        // Element 0 is the period start in Unix seconds, element 1 is its length in days, and
        // element 2 holds the ranked entries.
        if (ArenaMoreModel.Inst.OldRankDataList == null) ArenaMoreModel.Inst.OldRankDataList = new List<ArenaMoreRankInfo>();
        long timestamp = Utils.StrToLong(arr.Value[0].getValueString());
        System.DateTime wdateA = Utils.UnixTimeToDateTime(timestamp);

        long DeltaDays = Utils.StrToLong(arr.Value[1].getValueString());
        // The end date is the period's last day, not the day after it. For example, 7 days adds
        // 6×86400 = 518400 seconds to the start. A length of 0 or less gives an end equal to the
        // start.
        DeltaDays = DeltaDays > 0 ? DeltaDays-1 : 0;
        long stampsecsB = timestamp + DeltaDays * 86400;
        System.DateTime wdateB = Utils.UnixTimeToDateTime(stampsecsB);

        ErlArray erwArray = arr.Value[2] as ErlArray;

		// Dates are joined as year/month/day with no zero padding, for example "2/3" rather than
		// "02/03".
		ArenaMoreModel.Inst.mOldRankDataStr = wdateA.Year + @"/" + wdateA.Month + @"/" + wdateA.Day + "~" + wdateB.Year + @"/" + wdateB.Month + @"/" + wdateB.Day;
		
        ArenaMoreModel.Inst.OldRankDataList.Clear();
        for (int i = 0; i < erwArray.Value.Length; i++)
        {
	        ArenaMoreRankInfo rankData = new ArenaMoreRankInfo();
	        
            ErlArray attrArr = (ErlArray)erwArray.Value[i];
			rankData.uid = attrArr.Value[0].getValueString();
            rankData.iconId = attrArr.Value[1].getValueString();
			rankData.name = attrArr.Value[2].getValueString();
            // Element 3 is an experience total. It is turned into a level through the UserConfig
            // table instead of being shown directly.
            rankData.level = GameUtils.expToLv(GameConfig.getConfig("UserConfig"), Utils.StrToInt(attrArr.Value[3].getValueString())); //userConfig
			rankData.points = attrArr.Value[4].getValueString();
			rankData.fightWinInfo = attrArr.Value[5].getValueString();
			rankData.fightFailInfo = attrArr.Value[6].getValueString();
			// Rank comes from position in the reply, so entries must arrive already sorted.
			rankData.rank = (i + 1).ToString();
            ArenaMoreModel.Inst.OldRankDataList.Add(rankData);
        }
        if (mCallback != null) 
            mCallback();
        mCallback = null;
    }

    /// <summary>
    /// Builds a name from one word in config "0" plus one from config "2" or "3", each chosen with
    /// equal chance. A name already in randomNames triggers a new draw by recursion, so the word
    /// pools must allow enough combinations.
    /// </summary>
    string RandomName()
    {
        if (randomNames==null)
        {
            randomNames = new List<string>();
        }

        WordConfig nameCon = Config.get<WordConfig>("0");
        WordConfig wordCon1 = Config.get<WordConfig>("1");
        WordConfig wordCon2 = Config.get<WordConfig>("2");
        WordConfig wordCon3 = Config.get<WordConfig>("3");
        System.Random r = new System.Random();
        
        string name = null;
        string word = null;
        string randomName = null;
        
        name = nameCon.name[r.Next(0, nameCon.name.Length)];
        int ruler = r.Next(0, 2);
        if (ruler == 0)
        {          
            word = wordCon2.name[r.Next(0, wordCon2.name.Length)];            
        }
        else
        {         
            word = wordCon3.name[r.Next(0, wordCon3.name.Length)];            
        }
        randomName = name + word;
        if (randomNames.Contains(randomName))
        {
            return RandomName();
        }
        else
        {
            randomNames.Add(randomName);
            return randomName;
        }
    }

    string RandomHeroFigure()
    {
        ArenaHeroFigure heroFigureCnofig = Config.get<ArenaHeroFigure>("1");
        // Unity's integer Random.Range excludes its upper bound, so any entry of heros can be
        // picked and the index stays in range.
        int randomIndex = Random.Range(0, heroFigureCnofig.heros.Length);
        return heroFigureCnofig.heros[randomIndex];
    }

    /// <summary>
    /// Picks three distinct integers in [min, max) that are not already keys in rankdic. Each pick
    /// is added to rankdic so later picks skip it. The loop ends only after three new values are
    /// found, so the range must hold at least three free values.
    /// </summary>
    int[] RandomRank(int min, int max, Dictionary<int,int> rankdic)
    {
        int count = 0;
        int[] rankArr = new int[3];
        int randomNum = 0;

        while (true)
        {
            randomNum = UnityEngine.Random.Range(min, max);
            if (!rankdic.ContainsKey(randomNum))
            {
                rankArr[count] = randomNum;
                count++;
                rankdic.Add(randomNum, randomNum);
                if (count >= 3)
                {
                    break;
                }
            }
        }
        int temp = 0;
        // Sorts the three picks in ascending order by swapping. For example, 120, 55, 90 becomes
        // 55, 90, 120, so earlier list positions get better ranks.
        for (int x = 0; x < 2; ++x)
        {
            for (int y = x + 1; y < 3; ++y)
            {
                if (rankArr[x] > rankArr[y])
                {
                    temp = rankArr[x];
                    rankArr[x] = rankArr[y];
                    rankArr[y] = temp;
                }
            }
        }
        return rankArr;
    }

    /// <summary>
    /// Ranks are cached per user as "a+b+c". When the cache is empty, new ranks are drawn from 51
    /// to 150, which avoids any rank already in rankdic.
    /// </summary>
    int[] GetRanks(Dictionary<int,int> rankdic)
    {
        int[] rank = new int[3] {0,0,0};
        string arenaMoreNPCRank = PlayerPrefs.GetString(UserInfoModel.inst.Uid + "arenaMoreNPCRank");

        if (string.IsNullOrEmpty(arenaMoreNPCRank))
        {
            rank = RandomRank(51, 151,rankdic);
            string rankStr = rank[0] + "+" + rank[1] + "+" + rank[2];
            PlayerPrefs.SetString(UserInfoModel.inst.Uid + "arenaMoreNPCRank", rankStr);

        }
        else
        {
            // A cached string with fewer than three parts leaves the remaining ranks at 0. The
            // rank array holds three entries, so the cache must not have more parts than that.
            string[] ranks = arenaMoreNPCRank.Split('+');
            for(int i=0;i < ranks.Length;i++)
                rank[i] = Utils.StrToInt(ranks[i]);
        }
        return rank;
    }

    /// <summary>
    /// Returns three names, cached per user in PlayerPrefs as "a+b+c". On a cache miss it keeps
    /// redrawing each name until it differs from the names already chosen, then logs and saves the
    /// result.
    /// </summary>
    string[] GetName()
    {
        string[] names = new string[3];
        string arenaMoreNPCName = PlayerPrefs.GetString(UserInfoModel.inst.Uid + "arenaMoreNPCName");
        string name = "";
        if (string.IsNullOrEmpty(arenaMoreNPCName))
        {
            for (int i = 0; i < 3; i++)
            {
                while (true)
                {
                    name = GameUtils.GetRandomArenaMoreRoleName();
                    if (i == 0)
                    {
                        break;
                    }
                    else if (i == 1)
                    {
                        if (!name.Equals(names[0]))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (!name.Equals(names[0]) && !name.Equals(names[1]))
                        {
                            break;
                        }
                    }
                }
                names[i] = name;
            }
            string str = names[0] + "+" + names[1] + "+" + names[2];
            Log.l(new object[] { "name:" + str });
            PlayerPrefs.SetString(UserInfoModel.inst.Uid + "arenaMoreNPCName", str);
        }
        else
        {
            string[] temp_names = arenaMoreNPCName.Split('+');
            for (int i = 0; i < temp_names.Length; i++)
                names[i] = temp_names[i];
        }

        return names;
    }
    /// <summary>
    /// Returns three icons from the hero figure config, cached per user in the same "+"-joined
    /// form. The icons need not be distinct. PraseOneOppInfo calls this once per opponent, and
    /// after the first call in a list it reads the cache.
    /// </summary>
    string[] GetIcon()
    {
        string[] icons = new string[3];
		string arenaMoreNPCIcon = PlayerPrefs.GetString(UserInfoModel.inst.Uid + "arenaMoreNPCIcon");
        if (string.IsNullOrEmpty(arenaMoreNPCIcon))
        {
            for (int i = 0; i < 3; i++)
                icons[i] = RandomHeroFigure();

            string str = icons[0] + "+" + icons[1] + "+" + icons[2];
            PlayerPrefs.SetString(UserInfoModel.inst.Uid + "arenaMoreNPCIcon", str);
        }
        else
        {
            string[] temp_icons = arenaMoreNPCIcon.Split('+');
            for (int i = 0; i < temp_icons.Length; i++)
                icons[i] = temp_icons[i];
        }

        return icons;
    }
}
