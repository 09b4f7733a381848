/*
 * Holds the client-side friend data and the rules that order, filter and flag it. A server friend
 * list enters through OnInitBuddyListData, which copies it into BuddyInfoFromServerList and calls
 * OnSortBuddyListByRule. That sort step rebuilds BuddyInfoSortedList with blacklisted friends left
 * out and adds to m_canRecieceBuddyList. The view reads these lists to build its tabs.
 * GetIconShowTips turns the same lists and counters into a red-point flag for an icon. IsApplyOk
 * maps a server result string for a friend request to a tip message and a success flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuddySystemModel : BaseModel, IIconTips
{
    /// <summary>
    /// Resolved through Facade on every access rather than cached, so it returns whatever model the
    /// controller currently holds.
    /// </summary>
    public static BuddySystemModel s_instance
    {
        get
        {
            return Facade.getModuleModel<BuddySystemController, BuddySystemModel>();
        }
    }
    private eBuddySystemType m_currentType = eBuddySystemType.eBuddyList;
    public Dictionary<string, BuddyInfoFromServer> ApplyCacheDic = new Dictionary<string, BuddyInfoFromServer>();
    public List<BuddyInfoFromServer> BuddyInfoFromServerList = new List<BuddyInfoFromServer>();
    /// <summary>
    /// Stays null until the first sort; after that the same list instance is cleared and refilled,
    /// so any holder of the reference sees the new contents.
    /// </summary>
    public List<BuddyInfoFromServer> BuddyInfoSortedList;
    public List<BuddyInfoFromServer> m_whoGiveAwayPowerToMeList = new List<BuddyInfoFromServer>();
    public List<BuddyInfoFromServer> m_giveAwayPowerToMeList = new List<BuddyInfoFromServer>();
    public List<BuddyInfoFromServer> m_whoIGiveAwayPowerList = new List<BuddyInfoFromServer>();
    public List<BuddyInfoFromServer> m_applyBuddyList = new List<BuddyInfoFromServer>();
    /// <summary>
    /// Filled by OnSortBuddyListByRule with sorted, non-blacklisted friends whose m_canRecievePower
    /// is 0.
    /// </summary>
    public List<BuddyInfoFromServer> m_canRecieceBuddyList = new List<BuddyInfoFromServer>();
    public List<BuddyInfoFromServer> m_RecommendBuddyList = new List<BuddyInfoFromServer>();
    public List<BuddyInfoFromServer> m_whoWannaBeMyFriendList = new List<BuddyInfoFromServer>();
    /// <summary>
    /// Only the value 1 counts: it makes GetIconShowTips return 1 whatever the lists hold, and
    /// BuddySystemView.OnShow sets it back to 0.
    /// </summary>
    public int isCanShowRedPoint = 0;
    public const int m_getPowerCountMax = 20;
    public int m_allPowerCount = 0;
    public int m_getPowerCount = 0;
    public int MaxBuddyCount = 50;
    public const int m_maxGiveAwayPowerCount = 2147483647;
    public int m_giveAwayPowerCount;
    public BuddyInfoFromServer m_relatedBuddyInfoFromServer;
    public bool isMax = false;
    public bool isBuddyBattle = false;
    public List<string> DefineceGuardFighterRoles = new List<string>();
    public BuddyBattleShowType buddyBattleShowType;

    /// <summary>
    /// Rebuilds the friend data from a fresh server list. It clears the four lists below, but
    /// m_applyBuddyList, m_RecommendBuddyList and m_whoIGiveAwayPowerList keep their contents.
    /// </summary>
    public void OnInitBuddyListData(List<BuddyInfoFromServer> _list, CallBack _callBack = null)
    {
        BuddyInfoFromServerList.Clear();
        m_whoGiveAwayPowerToMeList.Clear();
        m_whoWannaBeMyFriendList.Clear();
        m_giveAwayPowerToMeList.Clear();
        m_canRecieceBuddyList.Clear();

        // Elements are copied one by one, so later changes to the caller's _list do not reach
        // BuddyInfoFromServerList.
        for (int i = 0; i < _list.Count; i++) 
        {
            BuddyInfoFromServerList.Add(_list[i]);
        }
        
        // Always sorts with the friend-list rule here, whatever CurrentType holds; the view sorts
        // again for the chosen tab.
        OnSortBuddyListByRule(eBuddySystemType.eBuddyList);
        
        if (_callBack != null)
        {
            _callBack();
        }
    }

    public void OnSortBuddyListByRule(eBuddySystemType type)
    {

        // Sorts a copy so BuddyInfoFromServerList keeps server order.
        List<BuddyInfoFromServer> buddyInfoList = new List<BuddyInfoFromServer>(BuddyInfoFromServerList.ToArray());

        // eGiveAwayPower uses the power-state order; every other tab type, including apply and
        // search, uses the online/level order.
        if (eBuddySystemType.eGiveAwayPower == type)
        {
            buddyInfoList.Sort(BuddySortComparByPve);
        }
        else
        {
            buddyInfoList.Sort(BuddySortComparByOnline);
        }

        if (BuddyInfoSortedList != null)
        {
            BuddyInfoSortedList.Clear();
        }
        else
            BuddyInfoSortedList = new List<BuddyInfoFromServer>();

        int buddyInfoListCount = buddyInfoList.Count;
        for (int i = 0; i < buddyInfoListCount; i++)
        {
            BuddyInfoFromServer _temBuddyInfo = buddyInfoList[i];

            // Blacklisted friends appear in BuddyInfoFromServerList but never in
            // BuddyInfoSortedList.
            if (!_temBuddyInfo.m_isBlack)
            {
                BuddyInfoSortedList.Add(_temBuddyInfo);
            }
        }

        // Entries are only added here, never removed, so m_canRecieceBuddyList is cleared only by
        // OnInitBuddyListData.
        for (int i = 0; i < BuddyInfoSortedList.Count; i++)
        {
            if (BuddyInfoSortedList[i].m_canRecievePower == 0 && !m_canRecieceBuddyList.Contains(BuddyInfoSortedList[i]))
            {
                m_canRecieceBuddyList.Add(BuddyInfoSortedList[i]);
            }
        }
    }

    /// <summary>
    /// Checks the unsorted list, so a blacklisted friend still counts as a friend here.
    /// </summary>
    public bool OnIsMyFriend(string _uid)
    {
        return BuddyInfoFromServerList.Exists((BuddyInfoFromServer _info) => _info.m_UID.Equals(_uid));
    }
    /// <summary>
    /// Does the same as OnGetObjectState: both forward the name to the network search and leave the
    /// result to the callback.
    /// </summary>
    public void OnIsMyFriend(string _name, CallBack<BuddyInfoFromServer> _callBack)
    {
        GameNetBase.getNet<BuddySystemNet>().OnBuddySearch(_name, _callBack);
    }
    public void OnGetObjectState(string _name, CallBack<BuddyInfoFromServer> _callBack)
    {
        GameNetBase.getNet<BuddySystemNet>().OnBuddySearch(_name, _callBack);
    }
    public void OnApplyFriend(string _uid)
    {
        GameNetBase.getNet<BuddySystemNet>().OnBuddyApply(_uid);
    }

    public eBuddySystemType CurrentType
    {
        get { return m_currentType; }
        set { m_currentType = value; }
    }

    /// <summary>
    /// Returns 1 if any of three checks holds, else 0. Example: one friend in m_canRecieceBuddyList
    /// with m_getPowerCount at 19 gives 1, but at 20 that check fails and only the forced flag or a
    /// pending request with fewer than MaxBuddyCount friends can still give 1.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (isCanShowRedPoint == 1)
            return 1;
        if (m_canRecieceBuddyList.Count > 0 && m_getPowerCount < m_getPowerCountMax)
            return 1;
        if (m_whoWannaBeMyFriendList.Count > 0 && BuddyInfoFromServerList.Count < MaxBuddyCount)
            return 1;

        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// _flag must not be null, since Equals is called on it. Only "ok" returns true. isLog turns
    /// off the tip for the failure codes only.
    /// </summary>
    public bool IsApplyOk(string _flag, bool isLog = true)
    {
        if (_flag.Equals("ok"))
        {
            // The success tip is shown even when isLog is false.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_195"));
            return true;
        }
        else if (_flag.Equals("relation_size_limit"))
        {
            if (isLog)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_196"));
            return false;
        }
        else if (_flag.Equals("relation_friend_max"))
        {
            if (isLog)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_197"));
            return false;
        }
        else if (_flag.Equals("relation_apply_max"))
        {
            // Only this branch passes a position to the tip event as well as the text.
            if (isLog)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_198"), Vector3.zero);
            return false;
        }
        else if (_flag.Equals("relation_already_apply"))
        {
            if (isLog)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_199"));
            return false;
        }
        else if (_flag.Equals("relation_already_friend"))
        {
            if (isLog)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_200"));
            return false;
        }
        else if (_flag.Equals("relation_already_apply_me"))
        {
            if (isLog)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_201"));
            return false;
        }
        // A flag not listed above returns false and shows no tip.
        return false;
    }


    #region Sort



    /// <summary>
    /// Orders friends with m_online 0 before m_online 1 and, within the same value, by higher
    /// m_playerLevel first. A null side or any other m_online value gives 0, which leaves the order
    /// of those two entries undefined under List.Sort.
    /// </summary>
    int BuddySortComparByOnline(BuddyInfoFromServer a, BuddyInfoFromServer b)
    {
        if (a == null || b == null)
            return 0;
        if (a.m_online == 0 && b.m_online == 1)
            return -1;
        else if (a.m_online == 1 && b.m_online == 0)
            return 1;
        else
        {
            if (a.m_online == 0 && b.m_online == 0)
            {
                if (a.m_playerLevel > b.m_playerLevel) return -1;
                if (a.m_playerLevel < b.m_playerLevel) return 1;
            }

            else if (a.m_online == 1 && b.m_online == 1)
            {
                if (a.m_playerLevel > b.m_playerLevel) return -1;
                if (a.m_playerLevel < b.m_playerLevel) return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Groups friends by power state in this order: both flags 0, then receive 0 with give
    /// non-zero, then receive non-zero with give 0, then both non-zero. Within a group, higher
    /// level comes first. Example: a (receive 0, give 1) against b (receive 1, give 0) returns -1
    /// at the second group test, so a sorts first.
    /// </summary>
    int BuddySortComparByPve(BuddyInfoFromServer a, BuddyInfoFromServer b)
    {
        if (a == null || b == null)
            return 0;
        if (a.m_canRecievePower == 0 && a.m_canGiveAwayPower == 0)
        {
            if (b.m_canGiveAwayPower == 0 && b.m_canRecievePower == 0) //A == B, 按play等級
            {
                if (a.m_playerLevel > b.m_playerLevel) return -1;
                else if (a.m_playerLevel < b.m_playerLevel) return 1;
                else
                    return 0;
            }

            else
                return -1;
        }

        // From here on, a is known not to be in the first group, so any b in that group goes ahead
        // of a.
        if (b.m_canRecievePower == 0 && b.m_canGiveAwayPower == 0)
        {
            return 1;
        }

        if (a.m_canRecievePower == 0 && a.m_canGiveAwayPower != 0)
        {
            if (b.m_canGiveAwayPower != 0 && b.m_canRecievePower == 0) //A == B
            {
                if (a.m_playerLevel > b.m_playerLevel) return -1;
                else if (a.m_playerLevel < b.m_playerLevel) return 1;
                else
                    return 0;
            }
            else
                return -1;
        }
        if (b.m_canRecievePower == 0 && b.m_canGiveAwayPower != 0)
        {
            return 1;
        }
        if (a.m_canRecievePower != 0 && a.m_canGiveAwayPower == 0)
        {
            if (b.m_canGiveAwayPower == 0 && b.m_canRecievePower != 0) //A == B
            {
                if (a.m_playerLevel > b.m_playerLevel) return -1;
                else if (a.m_playerLevel < b.m_playerLevel) return 1;
                else
                    return 0;
            }

            else
                return -1;
        }

        if (b.m_canRecievePower != 0 && b.m_canGiveAwayPower == 0)
        {
            return 1;
        }

        // Both friends have non-zero receive and give flags, so only level decides.
        if (a.m_playerLevel > b.m_playerLevel) return -1;
        else if (a.m_playerLevel < b.m_playerLevel) return 1;
        else
            return 0;
    }
    #endregion
}
