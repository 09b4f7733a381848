/*
 * Keeps the chat messages of one channel in a list, skipping repeats on insert and trimming old
 * entries with a cap that depends on the channel. Private messages are grouped into conversations
 * by a PriKey built from the local Uid and the partner's Uid. After each accepted insert, the
 * private channel writes its list to PlayerPrefs. The constructor reloads the saved list and
 * replays each entry through AddUserToList, so restored messages pass the same dedup, PriKey and
 * trim rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

public class ChatData
{
    public ChatModel.ChatChannel ChatChannel;

    public List<ChatBaseData> ChatList; 

    /// <summary>
    /// Its user's Uid serves as the partner when building the PriKey of a message sent by the local
    /// user.
    /// </summary>
    public ChatBaseData CurrentPrivateData;

    public ChatData(ChatModel.ChatChannel chatChannel)
    {
        ChatChannel = chatChannel;
        ChatList = new List<ChatBaseData>();
        CacheLoad();
    }

    /// <summary>
    /// Returns true when the message was already present and nothing changed, and false when it was
    /// appended. The recent channel treats entries from the same sender Uid as one; every other
    /// channel compares Key.
    /// </summary>
    public bool AddUserToList(ChatBaseData chatBaseData)
    {
        var returnValue = false;
        if (chatBaseData == null) return returnValue;
        for (int i = 0, count = ChatList.Count; i < count; i++)
        {
            if (ChatChannel == ChatModel.ChatChannel.CHAT_CHANNEL_RECENT)
            {
                if (ChatList[i].user.Uid.Equals(chatBaseData.user.Uid))
                {
                    returnValue = true;
                    break;
                }
            }
            else
            {
                if (ChatList[i].Key.Equals(chatBaseData.Key))
                {
                    returnValue = true;
                    break;
                }
            }
            
        }

        if (!returnValue)
        {
            ChatList.Add(chatBaseData);

            switch (ChatChannel)
            {
                case ChatModel.ChatChannel.CHAT_CHANNEL_WORLD:
                    // World keeps at most CHAT_SAVE_MAX_COUNT entries; one entry over the cap
                    // disposes and removes the oldest, at index 0.
                    if (ChatList.Count > ChatModel.CHAT_SAVE_MAX_COUNT)
                    {
                        var item = ChatList[0];
                        if (item != null) item.Dispose(); item = null;
                        ChatList.RemoveAt(0);
                    }
                    break;
                case ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE:
                    // PriKey is the local Uid, an underscore, then the partner Uid: with local 100
                    // and sender 200 it is 100_200, the same key the local user's replies get
                    // while 200 is CurrentPrivateData.
                    if (!chatBaseData.user.Uid.Equals(UserInfoModel.inst.Uid))
                    {
                        chatBaseData.PriKey = UserInfoModel.inst.Uid + "_" + chatBaseData.user.Uid;
                    }
                    else
                    {
                        // With CurrentPrivateData null, as it is during CacheLoad, a local user's
                        // message keeps whatever PriKey it already carries.
                        if (CurrentPrivateData != null)
                            chatBaseData.PriKey = UserInfoModel.inst.Uid + "_" + CurrentPrivateData.user.Uid;
                    }
                    CheckPrivateChatListHasMaxCount(chatBaseData);
                    break;
                case ChatModel.ChatChannel.CHAT_CHANNEL_TEAM:
                    break;
                case ChatModel.ChatChannel.CHAT_CHANNEL_RECENT:
                    break;
                case ChatModel.ChatChannel.CHAT_CHANNEL_SYSTEM:
                    if (ChatList.Count > 20)
                    {
                        var item = ChatList[0];
                        if (item != null) item.Dispose(); item = null;
                        ChatList.RemoveAt(0);
                    }
                    break;
                case ChatModel.ChatChannel.CHAT_CHANNEL_RECRUIT:
                    // Recruit over 20 removes the entry just before the newly appended one, so the
                    // new entry stays at the end.
                    if (ChatList.Count > 20)
                    {
                        var item = ChatList[ChatList.Count - 2];
                        if (item != null) item.Dispose(); item = null;
                        ChatList.RemoveAt(ChatList.Count-2);
                    }
                    break;
            }
            
            // Runs on every accepted insert, including each replayed one during CacheLoad.
            CacheFlush();
        }

        return returnValue;
    }
    
    /// <summary>
    /// Walks from newest to oldest, counting entries in the new message's conversation; each match
    /// past CHAT_SAVE_MAX_COUNT is removed, so with a cap of 50 and 52 matches the two oldest go.
    /// Walking backwards keeps RemoveAt from shifting entries not yet visited.
    /// </summary>
    private void CheckPrivateChatListHasMaxCount(ChatBaseData chatBaseData)
    {
        var curchatcount = 0;
        for (var i = ChatList.Count - 1; i >= 0; i--)
        {
            var item = ChatList[i];
            if (chatBaseData.PriKey.Equals(item.PriKey))
            {
                ++curchatcount;
                if (curchatcount > ChatModel.CHAT_SAVE_MAX_COUNT)
                {
                    if (item != null) item.Dispose(); item = null;
                    ChatList.RemoveAt(i);
                }
            }
        }
    }

    public bool CheckChatListByKey(string key)
    {
        var result = false;

        for (int i = ChatList.Count,j=0; j < i; j++)
        {
            if (ChatList[j].Key == key)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Assigns a new sorted list to ChatList instead of sorting in place, so a reference to the old
    /// list does not see the new order.
    /// </summary>
    public void OrderByTime(bool isDesc = false)
    {
        if (!isDesc)
            ChatList = ChatList.OrderBy(s => s.time).ToList();
        else
            ChatList = ChatList.OrderByDescending(s => s.time).ToList();
    }


    /// <summary>
    /// Sets the PriKey of chatBaseData the same way AddUserToList does, then returns that
    /// conversation in list order. CurrentPrivateData must be set when chatBaseData comes from the
    /// local user. Matches are kept until datas holds CHAT_SAVE_MAX_COUNT + 1; later matches are
    /// disposed and removed from ChatList, and i-- revisits the index that RemoveAt refilled.
    /// </summary>
    public List<ChatBaseData> GetChatListByUid2(ChatBaseData chatBaseData)
    {
        List<ChatBaseData> datas = new List<ChatBaseData>();
        if (chatBaseData.user.Uid == null)
            return datas;

        if (!chatBaseData.user.Uid.Equals(UserInfoModel.inst.Uid))
        {
            chatBaseData.PriKey = UserInfoModel.inst.Uid + "_" + chatBaseData.user.Uid;
        }
        else
        {
            chatBaseData.PriKey = UserInfoModel.inst.Uid + "_" + CurrentPrivateData.user.Uid;
        }

        for (int i = 0; i < ChatList.Count; i++)
        {
            ChatBaseData o = ChatList[i];
            if (o.PriKey.Equals(chatBaseData.PriKey))
            {
                if (datas.Count > ChatModel.CHAT_SAVE_MAX_COUNT)
                {
                    if (o != null) o.Dispose(); o = null;
                    ChatList.RemoveAt(i);
                    i--;
                }
                else
                {
                    datas.Add(o);
                }
            }

        }
        return datas;
    }

    public List<ChatBaseData> GetChatListByUid(string uid)
    {
        List<ChatBaseData> datas = new List<ChatBaseData>();

        for (int i = ChatList.Count, j = 0; j < i; j++)
        {
            ChatBaseData chatBaseData = ChatList[j];
            if (chatBaseData.user.Uid.Equals(uid))
            {
                datas.Add(chatBaseData);
            }
        }
        return datas;
    }


    public int Count
    {
        get { return ChatList.Count; }
    }

    public void DelUserToList(ChatBaseData list)
    {
        ChatList.Remove(list);
    }

    /// <summary>
    /// Sorts in place, newest first: a later time compares as smaller.
    /// </summary>
    public void Sort() {
        ChatList.Sort(delegate(ChatBaseData a, ChatBaseData b) {
            if (a.time < b.time) return 1;
            if (a.time > b.time) return -1;
            else return 0;
        });
    }

    /// <summary>
    /// With isDispose false, entries are only dropped from the list, not disposed.
    /// </summary>
    public void Clear(bool isDispose = true)
    {
        if (isDispose)
        {
            for (int i = ChatList.Count, j = 0; j < i; j++)
            {
                ChatList[j].Dispose();ChatList[j]=null;
            }
        }
        ChatList.Clear();
    }

    /// <summary>
    /// Rebuilds the list in its original order, keeping entries whose GodTrialFBId is 0 and
    /// disposing the rest.
    /// </summary>
    public void DelGodTrialMsg()
    {
        List<ChatBaseData> BaseData = new List<ChatBaseData>();
        for (int i = 0; i < ChatList.Count; i++)
        {
            if (ChatList[i].GodTrialFBId == 0)
            {
                BaseData.Add(ChatList[i]);
            }
            else
            {
                ChatList[i].Dispose(); ChatList[i] = null;
            }
        }
        ChatList = BaseData;
    }

    #region 私聊的缓存

    public void CacheFlush()
    {
        if (ChatChannel != ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            return;
        }

        string ss = ObjFormat.EncodeList(ChatList);
		PlayerPrefs.SetString( UserInfoModel.inst.Uid+ChatChannel, ss);
    }



    /// <summary>
    /// The PlayerPrefs key is the local Uid followed by the channel enum's text, matching the key
    /// CacheFlush writes.
    /// </summary>
    public void CacheLoad()
    {
		string ss = PlayerPrefs.GetString(UserInfoModel.inst.Uid+ChatChannel, "");

        List<ChatBaseData> list = ObjFormat.DecodeList<ChatBaseData>(ss);

        for (var i = 0; i < list.Count; i++)
        {
            AddUserToList(list[i]);
        }
    }
    #endregion

}
