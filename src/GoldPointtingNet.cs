/*
 * Sends alchemy requests to the server and writes their replies into the shared GoldPointingModel
 * instance. OnGetGPCount and OnGetGPCrit_N_Array record the kind of request in m_type and its
 * callback in m_callBack. The overridden Read later uses m_type to choose how to parse the reply.
 * Because each of those fields holds a single value, a second request started before the first
 * reply arrives changes how that earlier reply is parsed and which callback it fires.
 * GoldPointtingBySaint passes its own reply handler to Access and touches neither field.
 */
using UnityEngine;

public class GoldPointtingNet : GameNetBase
{
    /// <summary>
    /// Callback of the last request started through OnGetGPCount or OnGetGPCrit_N_Array. Read
    /// invokes it after parsing, but for the times query only when the reply is not an error
    /// string.
    /// </summary>
    private CallBack m_callBack;
    /// <summary>
    /// Read reads this field when the reply arrives, not when the request is sent. It must
    /// therefore still describe the request being answered.
    /// </summary>
    private GPType m_type;

    private enum GPType
    {
        eGetGPCount,
        eGetGPCrit_N_Array,
        end
    }

    public GoldPointtingNet()
    {
        // Each instance gets its own set, which holds only the times-query path.
        ReconnectAutoAccessList = new System.Collections.Generic.HashSet<string>();
        ReconnectAutoAccessList.Add("/sgame/alchemy/get_alchemy_times");
    }

    public void OnGetGPCount(CallBack _callBack)
    {
        m_type = GPType.eGetGPCount;

        ErlKVMessage msg = new ErlKVMessage("/sgame/alchemy/get_alchemy_times");
        Access(msg);
        m_callBack = _callBack;
    }

    public void OnGetGPCrit_N_Array(int rmb, int _GPCount, CallBack _callBack = null)
    {
        // The request is built only inside the callback given to RmbConsumeDoubleTips, so m_type
        // and m_callBack change only once that callback runs. rmb goes to the tip alone and is not
        // sent to the server.
        GameUtils.RmbConsumeDoubleTips(rmb,new CallBack(()=>{
            m_type = GPType.eGetGPCrit_N_Array;

            ErlKVMessage msg = new ErlKVMessage("/sgame/alchemy/alchemys");
            msg.addValue("times", new ErlInt(_GPCount));
            Access(msg);
            m_callBack = _callBack;
        }));
    }

    public override void Read(ErlKVMessage _msg)
    {
        // base.Read handles every reply before the type-specific parsing below.
        base.Read(_msg);

        switch (m_type)
        {
            case GPType.eGetGPCount:
                {
                    // An ErlString msg is shown as error text in a message box, and m_callBack is
                    // not invoked on this path.
                    if (_msg.getValue("msg") is ErlString)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                        {
                            btns = Lang.get("sure"),
                            content = _msg.getValue("msg").getValueString(),
                            title = Lang.get("ScriptLang_698"),//"NetError",
                        });
                    }
                    else
                    {
                        if (_msg.getValue("msg") is ErlArray)
                        {
                            ErlArray ary = _msg.getValue("msg") as ErlArray;
                            // Only element 2 of the reply array is read and stored as GPCount.
                            // When the model instance is missing, the store is skipped but the
                            // callback below still runs.
                            if (GoldPointingModel.s_instance != null)
                                GoldPointingModel.s_instance.GPCount = Utils.StrToInt(ary.Value[2].getValueString());
                        }

                        if (null != m_callBack)
                        {
                            m_callBack();
                        }
                    }
                }
                break;
            case GPType.eGetGPCrit_N_Array:
                {
                    if (_msg.getValue("msg") is ErlString)
                    {
                        // Error strings only change the model's GPType: times_not_enough selects
                        // VIP and rmb_not_enough selects Charge. Any other string leaves the model
                        // unchanged, and the callback still runs afterwards.
                        if (_msg.getValue("msg").getValueString().Equals("times_not_enough"))
                        {
                            GoldPointingModel.s_instance.GPType = eGPType.VIP;
                        }
                        else if (_msg.getValue("msg").getValueString().Equals("rmb_not_enough"))
                        {
                            GoldPointingModel.s_instance.GPType = eGPType.Charge;
                        }
                        
                    } 
                    else
                    {
                        if (_msg.getValue("msg") is ErlArray)
                        {
                            ErlArray ary = _msg.getValue("msg") as ErlArray;

                            // The crit array is cleared and then filled so that reply element i
                            // lands at index i. For example, a reply of "1","3","1" writes 1, 3, 1
                            // into indices 0 to 2. Crit_N_Array must hold at least as many slots
                            // as the reply has elements.
                            GoldPointingModel.s_instance.OnClearCrit();

                            int i = 0;
                            int count = ary.Value.Length;
                            for (; i < count; ++i)
                            {
                                GoldPointingModel.s_instance.Crit_N_Array[i] = Utils.StrToInt(ary.Value[i].getValueString());  
                            }

                        }    
                    }   

                    if (null != m_callBack)
                    {
                        m_callBack();
                    }
                }
                break;
            default:
                {
                    // Any other m_type falls back to showing msg as error text with fixed English
                    // button and title strings.
                    ErlString info = _msg.getValue("msg") as ErlString;
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                    {
                        title = "NetError",
                        content = info.getValueString(),
                        btns = "Ok"
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Sends the same alchemys request as OnGetGPCrit_N_Array but without the consumption tip. Its
    /// reply is parsed in its own handler, which mirrors Read's crit branch.
    /// </summary>
    public void GoldPointtingBySaint(int _GPCount, CallBack _callBack = null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/alchemy/alchemys");
        msg.addValue("times", new ErlInt(_GPCount));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.getValue("msg") is ErlString)
            {

                if (kvmsg.getValue("msg").getValueString().Equals("times_not_enough"))
                {
                    GoldPointingModel.s_instance.GPType = eGPType.VIP;
                }
                else if (kvmsg.getValue("msg").getValueString().Equals("rmb_not_enough"))
                {
                    GoldPointingModel.s_instance.GPType = eGPType.Charge;
                }

            }
            else
            {
                if (kvmsg.getValue("msg") is ErlArray)
                {
                    ErlArray ary = kvmsg.getValue("msg") as ErlArray;

                    GoldPointingModel.s_instance.OnClearCrit();

                    int i = 0;
                    int count = ary.Value.Length;
                    for (; i < count; ++i)
                    {
                        GoldPointingModel.s_instance.Crit_N_Array[i] = Utils.StrToInt(ary.Value[i].getValueString());
                    }

                }
            }

            // Unlike the shared Read path, this callback runs after every reply, whether it was an
            // error string or an array.
            if (null != _callBack)
            {
                _callBack();
            }
        });
    }
}
