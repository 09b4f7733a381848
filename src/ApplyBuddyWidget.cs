/*
 * Shows pending friend requests from the buddy model as a scrollable list, with buttons to reject
 * all or accept all, and a label showing the current friend count. Awake caches child nodes and
 * sets the red dot. Start wires the two buttons and listens for BuddyAgree. Each bulk action asks
 * for confirmation in a message box, then builds a comma-separated UID string and dispatches
 * BuddyApplyHandleAll with a code (2 to reject, 1 to accept) and a callback. That callback updates
 * the model lists and calls OnRefresh, which rebuilds the grid, toggles the empty tip, buttons and
 * red dot, updates the title and resets the scroll.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ApplyBuddyWidget : BaseViewWidgets
{
    FUILabel m_count;

    UIGrid m_uiGrid;
    GameObject m_itemPrefab;
    GameObject m_nullTip;
    FUIButton m_leftButton;
    FUIButton m_rightButton;

    GameObject mRedPoint;

    Transform m_Transform;

    UIScrollView mScrollView;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;

        m_count = m_Transform.Find("Content/count").GetComponent<FUILabel>();

        m_leftButton = m_Transform.Find("Content/button/left").GetComponent<FUIButton>();
        m_rightButton = m_Transform.Find("Content/button/right").GetComponent<FUIButton>();

        mRedPoint = m_Transform.Find("Content/button/null/RedPoint").gameObject;
        
        m_uiGrid = m_Transform.Find("Content/sortItem/itemUIGrid").GetComponent<UIGrid>();
        mScrollView = m_Transform.Find("Content/sortItem").GetComponent<UIScrollView>();
        m_nullTip = m_Transform.Find("Content/nullTip").gameObject;
        m_nullTip.SetActive(false);

        m_itemPrefab = ViewInfo.TransfDic["item"].gameObject;

        m_itemPrefab.gameObject.SetActive(true);

        // The red dot shows only when requests exist and the friend list is still below
        // MaxBuddyCount. OnRefresh repeats this same condition.
        if (BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count > 0 && BuddySystemModel.s_instance.BuddyInfoFromServerList.Count < BuddySystemModel.s_instance.MaxBuddyCount)//如果无好友不显示小红点
        {
            this.mRedPoint.SetActive(true);
        }
        else
        {
            this.mRedPoint.SetActive(false);
        }
        
    }

    protected override void Start()
    {
        base.Start();

        m_leftButton.OnClickCallback = new CallBack<GameObject>(OnekeyRefulseApplyBuddy);
        
        m_rightButton.OnClickCallback = new CallBack<GameObject>(OnekeyAgreeApplyBuddy);

        // When a BuddyAgree event arrives, the list is reloaded from the server.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BuddyAgree, OnBuddyAgree, false, false);

    }

    void OnBuddyAgree(params object[] args)
    {

        GlobalEvent.dispatch(eEventName.MessageBoxClose);

        // Closes any open message box, then requests the buddy info list again, with OnRefresh as
        // the completion callback.
        GameNetBase.getNet<BuddySystemNet>().OnBuddyGetInfoList(OnRefresh);//刷新列表

    }

    #region 一键拒绝
    void OnekeyRefulseApplyBuddy(GameObject _go)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
        {
            btns = Lang.get("cancelOrSureSpace"),
            content = Lang.get("ScriptLang_190"),
            title = "",
            callback = delegate (int type, object[] args) {
                if (type == 1)
                {//确认
                    // Runs after the server handles the batch and empties the local request list
                    // in one step.
                    CallBack callback = () =>
                    {
                        BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Clear();
                        OnRefresh();
                    };

                    // Joins every requester UID with commas, for example 11, 12, 13 becomes
                    // "11,12,13". An empty list yields "" and is still dispatched.
                    string _uids = "";
                    int _count = BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count;

                    for (int i = 0; i < _count; i++)
                    {
                        _uids += BuddySystemModel.s_instance.m_whoWannaBeMyFriendList[i].m_UID;

                        if (i != _count - 1)
                        {
                            _uids += ",";
                        }
                    }

                    Debug.Log(_uids);

                   // Code 2 marks the reject-all request; accept-all sends 1.
                   GlobalEvent.dispatch(eEventName.BuddyApplyHandleAll, 2, _uids, callback);
                }
            }
        });
    }
    #endregion

    #region 一键同意
    void OnekeyAgreeApplyBuddy(GameObject _go)
    {

        // The limit is checked before any dialog opens. At or above MaxBuddyCount, only a tip is
        // shown.
        if(BuddySystemModel.s_instance.BuddyInfoFromServerList.Count >= BuddySystemModel.s_instance.MaxBuddyCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_buddyLimit"), Vector3.zero);
            return;
        }

        // The confirm handler fills this list and the callback closure captures it, so the
        // callback moves exactly the requests that were sent.
        List<BuddyInfoFromServer> _list = new List<BuddyInfoFromServer>();

       

        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
        {
            btns = Lang.get("cancelOrSureSpace"),
            content = Lang.get("ScriptLang_191"),
            title = "",
            callback = delegate (int type, object[] args) {
                if (type == 1)
                {//确认
                    CallBack callback = () =>
                    {
                        // Moves each accepted request out of the request list and into both friend
                        // lists.
                        foreach (BuddyInfoFromServer _info in _list)
                        {
                            BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Remove(_info);
                            BuddySystemModel.s_instance.BuddyInfoFromServerList.Add(_info);
                            BuddySystemModel.s_instance.BuddyInfoSortedList.Add(_info);
                        }
                        OnRefresh();
                    };

                    string _uids = "";
                    List<BuddyInfoFromServer> _tempList = new List<BuddyInfoFromServer>();

                    int WannaBeMyFriendCount = BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count;
                    for (int i = 0; i < WannaBeMyFriendCount; i++)
                    {
                        // Requesters flagged m_fullFriend are skipped because their own friend
                        // list is full.
                        if( BuddySystemModel.s_instance.m_whoWannaBeMyFriendList[i].m_fullFriend == false)
                        {
                            _tempList.Add(BuddySystemModel.s_instance.m_whoWannaBeMyFriendList[i]);
                        }
                    }
                    
                    int _count = _tempList.Count;//申请好友里没有满人的好友的数量

                    // When every requester is full, nothing is dispatched. One tip per requester
                    // is scheduled instead, at delays of i*0.5 seconds (0, 0.5, 1.0 and so on).
                    // _info is declared inside the loop, so each closure keeps its own requester.
                    if(_count.Equals(0))//当前全部好友都已满则，弹出提示全部玩家相互好友已满
                    {
                        for(int i = 0; i < WannaBeMyFriendCount; i++)
                        {
                            BuddyInfoFromServer _info = BuddySystemModel.s_instance.m_whoWannaBeMyFriendList[i];

                            DelayRun(i * 0.5f, () => {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, _info.m_playerName + Lang.get("ScriptLang_192"), Vector3.zero);
                            });                            
                        }
                    }
                    else
                    {
                        // _num is how far the accepted total would exceed the limit. For example,
                        // with 5 eligible requesters, 18 friends and a max of 20, _num is 3 and
                        // _count drops to 2, so only the first two in list order are accepted. A
                        // _num of zero or less keeps every eligible requester.
                        int _num = _count + BuddySystemModel.s_instance.BuddyInfoFromServerList.Count - BuddySystemModel.s_instance.MaxBuddyCount;//判断好友上限

                        if(_num > 0)
                        {
                            _count = _count - _num;
                        }

                        for (int i = 0; i < _count; i++)
                        {
                            _list.Add(_tempList[i]);

                            _uids += _tempList[i].m_UID;

                            if (i != _count - 1)
                            {
                                _uids += ",";
                            }
                        }

                        Debug.Log(_uids);

                        GlobalEvent.dispatch(eEventName.BuddyApplyHandleAll, 1, _uids, callback);
                    }
                }
            }
        });
    }
    #endregion

    /// <summary>
    /// Clears the grid's children and creates one BuddyItem per request, in list order.
    /// </summary>
    public void OnRefresh()
    {
        Utils.clearChild(m_uiGrid.transform);
        m_count.gameObject.SetActive(true);

        int _count = BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count;
        // The clamp caps the rows at MaxBuddyCount, so requests beyond that count are not
        // displayed.
        _count = Mathf.Clamp(_count, 0, BuddySystemModel.s_instance.MaxBuddyCount);
        for (int i = 0; i < _count; i++)
        {
            BuddyItem _item = RootView.GetWidgets<BuddyItem>(m_itemPrefab.transform, m_uiGrid.transform, null);

            _item.OnRefreshData(BuddySystemModel.s_instance.m_whoWannaBeMyFriendList[i], null);
        }
        // With no rows, the empty tip gets its text and both bulk buttons are hidden.
        if(_count == 0)
        {
            m_nullTip.SetActive(true);
            m_nullTip.transform.Find("nullTipLabel").GetComponent<FUILabel>().setText(Lang.get("ScriptLang_193"));
            m_leftButton.gameObject.SetActive(false);
            m_rightButton.gameObject.SetActive(false);
        }
        else
        {
            m_nullTip.SetActive(false);
            m_leftButton.gameObject.SetActive(true);
            m_rightButton.gameObject.SetActive(true);
        }

        if (BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count > 0 && BuddySystemModel.s_instance.BuddyInfoFromServerList.Count < BuddySystemModel.s_instance.MaxBuddyCount)//如果无好友不显示小红点
        {
            this.mRedPoint.SetActive(true);
        }
        else
        {
            this.mRedPoint.SetActive(false);
        }

        RefreshTittle();

        // Repositions the grid only after every item has been added, so the layout includes all
        // rows.
        m_uiGrid.Reposition();

        StartCoroutine(WaitTime());
    }

    /// <summary>
    /// Each non-null yield resumes on a later frame. The scroll view is therefore reset two frames
    /// after the refresh, once the grid has been laid out.
    /// </summary>
    IEnumerator WaitTime()
    {
        yield return 1;
        yield return 2;
        mScrollView.ResetPosition();
    }

    void RefreshTittle()
    {
        // Shows the friend count clamped to the maximum, for example 18 friends with a max of 20
        // reads as the label text followed by "18/20".
        int _count = BuddySystemModel.s_instance.BuddyInfoFromServerList.Count;
        _count = Mathf.Clamp(_count, 0, BuddySystemModel.s_instance.MaxBuddyCount);
        m_count.setText(Lang.get("ScriptLang_194") + _count + "/" + BuddySystemModel.s_instance.MaxBuddyCount);
    }

}
