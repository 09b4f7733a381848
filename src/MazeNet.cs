/*
 * Client side of the maze feature: each On… method sends one request path to the server and parks
 * its callback, and Read decodes the replies into MazeModel.s_instance. Each of those methods
 * records the kind of request in m_type, and Read switches on that value to choose a decoder. Only
 * one such request should therefore await a reply at a time, since a newer request overwrites both
 * m_type and the parked callback. Maze state lives in MazeBaseInfo objects held in
 * MazeModel.s_instance.m_TodayMazeInfoDic. GetTodayMaze rebuilds that dictionary, while
 * GetTypeMaze and the join and door replies update entries in it.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class MazeNet : GameNetBase
{
    /// <summary>
    /// Parameterless callback shared by every request kind except box and fight; whichever On…
    /// method ran last owns it.
    /// </summary>
    CallBack m_callBack;
    CallBack<GameOverData> m_callBackObject;
    /// <summary>
    /// Receives the raw msg array of a fight reply.
    /// </summary>
    CallBack<ErlArray> m_callBackErlArray;
    /// <summary>
    /// Kind of the last request sent through Access without its own callback; Read uses it to
    /// choose how to parse the next reply. Before any request it holds its default, GetTodayMaze.
    /// </summary>
    MazeNetType m_type;
    /// <summary>
    /// Receives the award list decoded from a box event reply.
    /// </summary>
    CallBack<List<AwardData>> getAwardsCallBack;
    /// <summary>
    /// These values stay on the client and are never sent. EventBox, EventFight and EventDoor all
    /// post to the same server path and differ only here.
    /// </summary>
    private enum MazeNetType
    {
        GetTodayMaze = 0,
        GetTypeMaze = 1,
        JoinMaze = 2,
        Move = 3,
        EventBox = 4,
        EventFight = 5,
        EventDoor = 6,
        Reset = 7,
        BuyReset = 8,
        Sweep = 9,
    }
    #region client request to server


    /// <summary>
    /// client get today maze info 
    /// </summary>
    public void OnGMGetTodayMaze(CallBack _callBack = null)
    {
        // Makes Read parse the reply as the list of today's mazes, which replaces every entry in
        // m_TodayMazeInfoDic.
        m_type = MazeNetType.GetTodayMaze;
        ErlKVMessage obj = new ErlKVMessage("/sgame/maze/get_today_maze");
        Access(obj);
        m_callBack = _callBack;
    }
    /// <summary>
    /// Fire-and-forget: the reply goes to a callback that reads nothing, so Read never takes it for
    /// the reply of the request before it (m_type is left unchanged).
    /// </summary>
    public void FinishMazeType(int type )
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/finish_maze");
        msg.addValue("type", new ErlInt(type));
        Access(msg, delegate { });
    }
    /// <summary>
    /// This request hands its callback straight to Access, so Read's switch does not handle the
    /// reply and m_type keeps its earlier value.
    /// </summary>
    public void GetFinishMazeType(int type ,CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/get_finish_maze");
        msg.addValue("type", new ErlInt(type));
        Access(msg,call);
    }

    /// <summary>
    /// client get current maze type info
    /// </summary>
    /// <param name="_type">迷宫类型SID</param>
    /// <param name="_callBack">回调方法</param>
    public void OnGetTypeMaze(int _type, CallBack _callBack = null)
    {
        // The reply carries reset and buy counts and, when a run is in progress, the join data;
        // GetTypeMaze decodes it.
        m_type = MazeNetType.GetTypeMaze;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/get_type_maze");
        msg.addValue("type", new ErlInt(_type));
        Access(msg);
        m_callBack = _callBack;
    }

    /// <summary>
    /// client request in maze
    /// </summary>
    /// <param name="_type">迷宫类型SID</param>
    /// <param name="_index">index of enter door</param>
    /// <param name="_callBack">回调方法</param>
    public void OnJoinMaze(int _type, int _index, CallBack _callBack = null)
    {
        // The reply is the full join data for the chosen entrance, decoded by ParseJoinMazeData.
        m_type = MazeNetType.JoinMaze;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/join_maze");
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("index", new ErlInt(_index));
        Access(msg);
        m_callBack = _callBack;
    }

    /// <summary>
    /// move request
    /// </summary>
    /// <param name="_type">未使用</param>
    /// <param name="_positin">EventInfo.m_index</param>
    /// <param name="_moveCount">pos.x+pos.y</param>
    /// <param name="_callBack">回调方法</param>
    public void OnAfterMove(int _type, string _positin, int _moveCount, CallBack _callBack = null)
    {
        // For a move reply Read only fires the callback; nothing from the reply body is stored.
        m_type = MazeNetType.Move;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/move");
        msg.addValue("type", new ErlInt(_type));

        msg.addValue("point", new ErlString(_positin));
        msg.addValue("number", new ErlInt(_moveCount));
        Access(msg);
        m_callBack = _callBack;
    }
    /// <summary>
    /// box request
    /// </summary>
    /// <param name="_type">未使用</param>
    /// <param name="_sid">EventInfo.sid</param>
    /// <param name="_callBack">回调方法</param>
    public void OnEventBox(int _type, int _sid, CallBack<List<AwardData>> _callBack = null)
    {
        // Only m_type tells Read whether a reply to this shared path holds awards, a raw fight
        // array, or a new map.
        m_type = MazeNetType.EventBox;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/event");
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("sid", new ErlInt(_sid));
        Access(msg);
        getAwardsCallBack = _callBack;
    }
    /// <summary>
    /// fight with monster client request to server
    /// </summary>
    /// <param name="_type">未使用</param>
    /// <param name="_sid">EventInfo.sid</param>
    /// <param name="_array">阵容teamData</param>
    /// <param name="_callBack">回调方法</param>
    public void OnEventFight(int _type, int _sid, string _array, CallBack<ErlArray> _callBack = null)
    {
        // The team layout string is sent unchanged as the array value.
        m_type = MazeNetType.EventFight;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/event");
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("sid", new ErlInt(_sid));
        msg.addValue("array",new ErlString(_array));
        Access(msg);
        m_callBackErlArray = _callBack;
    }
    /// <summary>
    /// door request
    /// </summary>
    /// <param name="_type">未使用</param>
    /// <param name="_sid">EventInfo.sid</param>
    /// <param name="_callBack">回调方法</param>
    public void OnEventDoor(int _type, int _sid, CallBack _callBack = null)
    {
        // A door reply has the join data layout, so Read reloads the whole map state from it.
        m_type = MazeNetType.EventDoor;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/event");
        msg.addValue("type", new ErlInt(_type));
        msg.addValue("sid", new ErlInt(_sid));
        Access(msg);
        m_callBack = _callBack;
    }
    /// <summary>
    /// reset maze
    /// </summary>
    public void OnReset(int _type, CallBack _callBack = null)
    {
        // Read stores nothing from a reset reply; it only fires the callback.
        m_type = MazeNetType.Reset;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/reset_maze");
        msg.addValue("type", new ErlInt(_type)); 
        Access(msg);
        m_callBack = _callBack;
    }
    /// <summary>
    /// buy reset maze count
    /// </summary>
    public void OnBuyReset(int _type, CallBack _callBack = null)
    {
        // As with reset, Read only fires the callback for this reply.
        m_type = MazeNetType.BuyReset;

        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/buy_reset");
        msg.addValue("type", new ErlInt(_type)); 

        Access(msg);
        m_callBack = _callBack;
    }
    /// <summary>
    /// sweep maze
    /// </summary>
    public void OnSweep(int _type, int _index, CallBack _callBack = null)
    {
        // The reply is handled by ParseSweep, which stores the awards in
        // MazeModel.s_instance.SweepData.
        m_type = MazeNetType.Sweep;
        ErlKVMessage msg = new ErlKVMessage("/sgame/maze/sweep");
        msg.addValue("type", new ErlInt(_type));

        msg.addValue("index", new ErlInt(_index));


        Access(msg);
        m_callBack = _callBack;
    }


    #endregion
    /// <summary>
    /// Makes one AwardData per element when msg is an array and returns an empty list for any other
    /// reply. An exception partway through is logged and shown as a red tip, and the items decoded
    /// before it are still returned. The box callback therefore always receives a list.
    /// </summary>
    List<AwardData> ResolveGetAwardsDatas(ErlKVMessage message)
    {
        List<AwardData> awardList = new List<AwardData>();
        try
        {
            if (message.getValue("msg") is ErlArray)
            {
                ErlArray awardsArray = message.getValue("msg") as ErlArray;
                    
                for (int j = awardsArray.Value.Length, k = 0; k < j; k++)
                {
                     ErlArray awardItemArray = awardsArray.Value[k] as ErlArray;
                     awardList.Add(new AwardData(awardItemArray));
                }
            }
        }
        catch (Exception e)
        {
            Log.error("Sever ERR");
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "[ff0000]" + Lang.get("ScriptLang_691") + e + "[-]", Vector3.zero);
        }
        return awardList;
    }



    /// <summary>
    /// 加入迷宫反序列化数据
    /// </summary>
    /// <param name="_msg">服务端返回源数据</param>
    void ParseJoinMazeData(ErlArray _msg)
    {
        // An empty reply leaves the current maze state untouched.
        if (_msg.Value.Length.Equals(0))
        {
            return;
        }
        ErlArray m_array = _msg;
        string typeSid = m_array.Value[0].getValueString();
        // The dictionary indexer throws KeyNotFoundException when the type is absent. GetTodayMaze
        // or GetTypeMaze must therefore have registered this type first; GetTypeMaze adds it just
        // before calling here.
        MazeBaseInfo _Baseinfo = MazeModel.s_instance.m_TodayMazeInfoDic[typeSid];
        if (_Baseinfo.m_currentMazeTypeConfig == null)
        {
            _Baseinfo.m_currentMazeTypeConfig = Config.get<MazeTypeConfig>(typeSid);
        }

        //次数为负表示次数不限
        string sid = m_array.Value[1].getValueString();
        // The MazeConfig key is the type sid followed by the maze sid; for example, type "3" and
        // maze "02" give "302".
        sid = typeSid + sid;
        _Baseinfo.m_currentMazeConfig = Config.get<MazeConfig>(sid);
        _Baseinfo.RemainMoveCount = Utils.StrToInt(m_array.Value[2].getValueString());
        // Only -1 turns the move limit off; any other value, including other negatives, keeps it
        // on.
        _Baseinfo.LimitMoveCount = _Baseinfo.RemainMoveCount != -1;
        _Baseinfo.m_allMoveCount = Utils.StrToInt(m_array.Value[3].getValueString());
        // The server sends the layer 1-based and the model stores it 0-based, so 1 becomes 0.
        _Baseinfo.m_currentMazeLayer = Utils.StrToInt(m_array.Value[4].getValueString()) - 1;

        //当前位置
        string[] indexArray = m_array.Value[5].getValueString().Split(',');
        // The position arrives as an "x,y" string; for example, "2,5" becomes (2, 5).
        _Baseinfo.CurrentAtIndex = new Vector2(Utils.StrToFloat(indexArray[0]), Utils.StrToFloat(indexArray[1]));
              
        int mazeEventLength = 0;
        ErlArray mazeMapArray = (ErlArray)m_array.Value[6];
        // Keeps the outgoing map sid in m_lastMazeMapSid before the new one replaces it.
        _Baseinfo.m_lastMazeMapSid = _Baseinfo.m_currentMazeMapSid;
        _Baseinfo.m_currentMazeMapSid = mazeMapArray.Value[0].getValueString();
        // Both event lists and all six counters are reset so the loop rebuilds them from this
        // reply alone; without this, repeated join or door replies would add to the old counts.
        _Baseinfo.m_ReimainMazeEventInfoList.Clear();  
        _Baseinfo.m_CookedMazeEventInfoList.Clear();

        _Baseinfo.m_AllProgress = 0;
        _Baseinfo.m_currentProgress = 0;
        _Baseinfo.m_AllBoxProgress = 0;
        _Baseinfo.m_BoxProgress =  0;
        _Baseinfo.m_AllMonsterProgress = 0;
        _Baseinfo.m_MonsterProgress =  0;

     
        // Each event is ["x,y", sid, state]. An event whose sid has no MazeEventConfig is skipped
        // entirely and counts toward nothing.
        ErlArray mazeEventArray = (ErlArray)mazeMapArray.Value[1];
        mazeEventLength = mazeEventArray.Value.Length;
        for (int i = 0; i < mazeEventLength; i++)
        {
            ErlArray _itemArray = (ErlArray)mazeEventArray.Value[i];
            string[] _pos = _itemArray.Value[0].getValueString().Split(',');
            string _sid = _itemArray.Value[1].getValueString();
            MazeEventInfo _info = new MazeEventInfo(_sid);
            _info.m_Index = new Vector2(Utils.StrToInt(_pos[0]), Utils.StrToInt(_pos[1]));
            _info.m_state = Utils.StrToInt(_itemArray.Value[2].getValueString());
            if (_info.m_MazeEventConfig != null)
            {
                if (MazeModel.s_instance.OnIsMonsterOrBox(_info))
                {
                    // The totals count every configured event of each kind, whatever its state.
                    _Baseinfo.m_AllProgress++;                       
                }
                if (MazeModel.s_instance.OnIsMonster(_info))
                {
                    _Baseinfo.m_AllMonsterProgress++;                     
                }
                if (MazeModel.s_instance.OnIsBox(_info))
                {
                    _Baseinfo.m_AllBoxProgress++;
                }



                // State 0 events go to the cooked list and raise the current counters, state 1
                // events go to the remaining list, and any other state counts only in the totals.
                // Example: a box in state 0 and a monster in state 1 give AllProgress 2, AllBox 1,
                // AllMonster 1, currentProgress 1, BoxProgress 1 and MonsterProgress 0.
                if (_info.m_state.Equals(0))
                {
                    _Baseinfo.m_CookedMazeEventInfoList.Add(_info);

                    if (MazeModel.s_instance.OnIsMonsterOrBox(_info)) 
                    {
                        _Baseinfo.m_currentProgress++;
                        if (MazeModel.s_instance.OnIsBox(_info))
                        {
                            _Baseinfo.m_BoxProgress++;
                        }
                        if (MazeModel.s_instance.OnIsMonster(_info))
                        {
                            _Baseinfo.m_MonsterProgress++;
                        }
                    }
                }
                else if (_info.m_state.Equals(1))
                {
                    _Baseinfo.m_ReimainMazeEventInfoList.Add(_info);
                }  
            }
        }
        ErlArray monsterArray = (ErlArray)m_array.Value[7];
    }

    /// <summary>
    /// base.Read runs first for every reply; then m_type, set by the last On… call, selects the
    /// decoder.
    /// </summary>
    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg); 
        switch (m_type)
        {
             
            case MazeNetType.GetTodayMaze:
                // For the string reply "open_fun_condition" nothing is parsed, and m_callBack is
                // neither called nor cleared. Any other reply is cast to an array of maze entries.
                if(_msg.getValue("msg") is ErlString)
                {
                    ErlString erlString = (ErlString)_msg.getValue("msg");
                    if (erlString.getValueString().Equals("open_fun_condition"))
                    {
                        break;
                    }
                }
                ErlArray array = (ErlArray)_msg.getValue("msg");
                GetTodayMaze(array);
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;
            case MazeNetType.GetTypeMaze:
                
                // A reply that is not an array returns at once, leaving m_callBack set and not
                // called.
                if (!(_msg.getValue("msg") is ErlArray))
                {
                    return;
                }
                ErlArray erlArray = (ErlArray)_msg.getValue("msg");
                GetTypeMaze(erlArray);
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;

            case MazeNetType.JoinMaze:
                ErlArray joinmazeArray = (ErlArray)_msg.getValue("msg");
                ParseJoinMazeData(joinmazeArray);
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;
            
            case MazeNetType.Move:   
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;

            case MazeNetType.EventBox:
                if (getAwardsCallBack!=null)
                {
                    getAwardsCallBack(ResolveGetAwardsDatas(_msg));
                    getAwardsCallBack = null;
                }
                break;

            // The fight reply is passed on without any parsing.
            case MazeNetType.EventFight:
                ErlArray fightArray = (ErlArray)_msg.getValue("msg");
                if (m_callBackErlArray != null)
                {
                    m_callBackErlArray(fightArray);
                }
                break;

            case MazeNetType.EventDoor:
                ErlArray doorArray = (ErlArray)_msg.getValue("msg");
                ParseJoinMazeData(doorArray);
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;
            
            // ParseSweep fires and clears m_callBack itself.
            case MazeNetType.Sweep:
                ParseSweep(_msg);  
                break;

            case MazeNetType.Reset:
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;
            case MazeNetType.BuyReset:
                if (m_callBack != null)
                {
                    m_callBack();
                    m_callBack = null;
                }
                break;
            // Shows the reply's msg string in a NetError message box.
            default:
                ErlString _erlString =  _msg.getValue("msg") as ErlString;
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    title = "NetError",
                    content = _erlString.getValueString(),
                    btns = "Ok"
                });
                break;
        }
    }

    /// <summary>
    /// GM New  GetTodayMaze
    /// </summary>
    /// <param name="msg"></param>
    public void GetTodayMaze(ErlArray msg)
    {
        // Clearing first discards every MazeBaseInfo held so far, including any run state filled
        // in by ParseJoinMazeData. Each entry is [typeSid, openTime, closeTime, "sid,sid,..."],
        // and Dictionary.Add throws if a type sid repeats.
        int count = msg.Value.Length;
        MazeModel.s_instance.m_TodayMazeInfoDic.Clear();
        for (int i = 0; i < count; i++)
        {
            MazeBaseInfo _mazeBaseInfo = new MazeBaseInfo();
            ErlArray _itemArray = (ErlArray)msg.Value[i];
            _mazeBaseInfo.m_typeSid = _itemArray.Value[0].getValueString();
            _mazeBaseInfo.m_openTime = _itemArray.Value[1].getValueString();
            _mazeBaseInfo.m_closeTime = _itemArray.Value[2].getValueString();
            // The comma-separated maze sids are copied into a new array of the same length; for
            // example, "1,2,3" gives three entries.
            string[] mazeSidArray = _itemArray.Value[3].getValueString().Split(',');
            _mazeBaseInfo.m_isGM = true;
            int l = mazeSidArray.Length;
            _mazeBaseInfo.m_mazeSidArray = new string[l];
            for (int k = 0; k < l; k++)
            {
                _mazeBaseInfo.m_mazeSidArray[k] = mazeSidArray[k];
            }
            MazeModel.s_instance.m_TodayMazeInfoDic.Add(_mazeBaseInfo.m_typeSid, _mazeBaseInfo);
        }
    }

    /// <summary>
    /// The reply layout is [typeSid, remainResetCount, remainBuyCount, BuyResetCount, joinData],
    /// and the type becomes MazeModel's current maze.
    /// </summary>
    public void GetTypeMaze(ErlArray msg)
    {
        if (msg == null)
        {
            return;
        }

        string sid = msg.Value[0].getValueString();
        MazeBaseInfo _mazeInfo =null;
        // The type's info becomes current, whether it was already known or is added here.
        if (!MazeModel.s_instance.m_TodayMazeInfoDic.TryGetValue(sid,out _mazeInfo))
        {
            _mazeInfo  = new MazeBaseInfo();
            _mazeInfo.m_typeSid = sid; 
            MazeModel.s_instance.m_TodayMazeInfoDic.Add(sid, _mazeInfo);
        }
        MazeModel.s_instance.m_CurrentMazeBaseInfo = _mazeInfo;

        _mazeInfo.m_currentMazeTypeConfig = Config.get<MazeTypeConfig>(sid);
        _mazeInfo.m_remainResetCount = Utils.StrToInt(msg.Value[1].getValueString());
        _mazeInfo.m_remainBuyCount = Utils.StrToInt(msg.Value[2].getValueString());
        _mazeInfo.m_BuyResetCount = Utils.StrToInt(msg.Value[3].getValueString());
        ErlArray erlArray = (ErlArray)msg.Value[4];
        // An empty join array sets m_firstTimeToday. Otherwise ParseJoinMazeData loads the run
        // state and finds the entry that was added or reused above.
        if (erlArray.Value.Length.Equals(0))
        {
            _mazeInfo.m_firstTimeToday = true;
        }
        else
        {
            _mazeInfo.m_firstTimeToday = false;
            ParseJoinMazeData(erlArray);
        }
        
        // Listeners in MazeBaseInfoDic are one-shot. The listener keyed "MazeItem" plus the type
        // config SID is invoked with the refreshed info and then removed, even when its value is
        // null.
        string key = "MazeItem" + _mazeInfo.m_currentMazeTypeConfig.SID;
        if (MazeModel.s_instance.MazeBaseInfoDic.ContainsKey(key))
        {
            if (MazeModel.s_instance.MazeBaseInfoDic[key] != null)
            {
                MazeModel.s_instance.MazeBaseInfoDic[key](_mazeInfo);
            }
            MazeModel.s_instance.MazeBaseInfoDic.Remove(key);
        }
    }

    /// <summary>
    /// Only an r_ok reply is handled; any other Cmd returns early and leaves m_callBack set.
    /// </summary>
    private void ParseSweep(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
        {
            return;
        }
        ErlType erlObject = msg.getValue("msg");
         if (erlObject is ErlString)
        {
            string erlString = erlObject.getValueString();
            // This string shows a tip; the callback is not fired, but it is still cleared at the
            // end.
            if (erlString.Equals(@"maze_could_not_sweep"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Maze_sweepTips2"));
            }
        }
        else if (erlObject is ErlArray)
        {
            ErlArray erlArray = erlObject as ErlArray;
            List<AwardData> awardList = new List<AwardData>();
            // Each element of the array becomes one AwardData, kept in reply order.
            for (int i = 0; i < erlArray.Value.Length; i++)
            {
                AwardData awardData = new AwardData(erlArray.Value[i] as ErlArray);
                awardList.Add(awardData);
            }
            MazeModel.s_instance.SweepData = awardList;
            if (m_callBack != null)
                m_callBack();
        }
        // This runs for every r_ok reply, so the callback is used once whether or not awards came
        // back.
        m_callBack = null;
    }


}
