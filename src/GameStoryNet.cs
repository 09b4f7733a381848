/*
 * Fetches and sets story progress. Replies to the fetch, and arrays passed to InitData, are
 * appended as sid strings to GameStoryManager's list, and the fetch callback runs once after each
 * reply before being cleared.
 */
using UnityEngine;

/// <summary>
/// Story progress requests: the get's reply is read by Read, the set's goes to its own callback.
/// </summary>
public class GameStoryNet : GameNetBase
{
    CallBack m_callBack;

    public void OnGetProgress(CallBack _callBack = null)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/role/get_theatre_port");
        Access(_msg);
        m_callBack = _callBack;
    }

    public void OnSetProgress(string _sid, CallBack _callBack = null)
    {
        // When the "AlwaysStory" preference is 1, nothing is sent and the callback is never
        // called.
        if (PlayerPrefs.GetInt("AlwaysStory").Equals(1)) return;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/role/set_theatre_port");
        _msg.addValue("id", new ErlString(_sid));
        Access(_msg, delegate(ErlKVMessage _reply)
        {
            if(_callBack!=null)
            {
                _callBack();
            }
        });
    }

    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg);
        ReadType0(_msg.getValue("msg") as ErlArray);
    }

    void ReadType0(ErlArray _array)
    {
        int _count = _array.Value.Length;
        // A missing "AlwaysStory" key reads as 0 in PlayerPrefs, so sids are added by default; the
        // list is not cleared here, so each reply adds to it.
        if(PlayerPrefs.GetInt("AlwaysStory").Equals(0))
        {
            for (int i = 0; i < _count; i++)
            {
                GameStoryManager.s_instance.m_sidList.Add(_array.Value[i].getValueString());
            }
        }
        if (m_callBack != null)
        {
            m_callBack();
            m_callBack = null;
        }
    }

    /// <summary>
    /// Feeds an already-received array through the same path as a fetch reply; null is ignored and
    /// the callback is left alone.
    /// </summary>
    public void InitData(ErlArray msg)
    {
        if (msg!=null)
        {
            ReadType0(msg);
        }
    }
}
