/*
 * Shows a guild member's profile card and offers appointment, friend-request and private-chat
 * actions for that member. OnInit must run before Start, because Start reads m_info to decide
 * which buttons stay visible. OnInit fills the card from the member data through OnRefreshData,
 * then requests extra stats from the server and writes them into labels found by path under
 * Content/playerInfo. The appointment button opens a SociatyChangePosition child that is created
 * from a prefab on first use and reused afterwards, passing it the member and this panel. All
 * three action buttons are hidden when the member is the current player.
 */
using UnityEngine;
using System;

class SociatyRoleInfo : BaseViewWidgets
{

    // 详细帮助描述面板
    GameObject m_helpInfo;
    // 返回按钮
    FUIButton m_CloseButton;
    // 帮助按钮
    FUIButton m_helpButton;
    // 职位任命
    FUIButton m_positonButton;
    // 加好友
    FUIButton m_addFriendButton;
    FUILabel m_addFriendLabel;
    // 聊天
    FUIButton m_chatButton;

    // 玩家头像
    FUITexture m_playerIcon;
    // 玩家名字
    FUILabel m_playerName;
    // 玩家战力
    FUILabel m_playerFingting;
    // 玩家等级
    FUILabel m_playerLevel;
    // 玩家联盟职位
    FUILabel m_positionName;
    //VIP
    GameObject mVipObj;
    FUILabel mVipCount;

    // 任命列表根节点
    GameObject m_changePositionRoot;
    // 任命预制体
    GameObject m_changePositionPrefab;

    // 存储玩家信息
    SociatySystemModel.MemberInfo m_info;

    /// <summary>
    /// Optional. When set, OnRefreshData pushes the member data to it through OnRefreshItemData.
    /// </summary>
    Hall m_hall;

    Transform m_Transform;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        // M_mask is inherited. Clicking it closes the panel, the same as the close button.
        this.M_mask = m_Transform.Find("Mask").gameObject;
        m_helpInfo = m_Transform.Find("Content/helpInfo").gameObject;
        // Hidden at first, and shown only while the help button is held down.
        m_helpInfo.SetActive(false);
        m_CloseButton = m_Transform.Find("Content/Buttones/CloseButton").GetComponent<FUIButton>();
        m_helpButton = m_Transform.Find("Content/Buttones/HelpButton").GetComponent<FUIButton>();
        m_positonButton = m_Transform.Find("Content/Button0").GetComponent<FUIButton>();
        m_addFriendButton = m_Transform.Find("Content/Button1").GetComponent<FUIButton>();
        m_chatButton = m_Transform.Find("Content/Button2").GetComponent<FUIButton>();

        m_playerIcon = m_Transform.Find("Content/playerInfo/playerIcon").GetComponent<FUITexture>();
        m_playerName = m_Transform.Find("Content/playerInfo/playerName").GetComponent<FUILabel>();
        m_playerFingting = m_Transform.Find("Content/playerInfo/fighting/Label").GetComponent<FUILabel>();

        mVipObj = m_Transform.Find("Content/playerInfo/vip").gameObject;
        mVipCount = m_Transform.Find("Content/playerInfo/vip/count").GetComponent<FUILabel>();

        m_playerLevel = m_Transform.Find("Content/playerInfo/playerLevel").GetComponent<FUILabel>();
        m_positionName = m_Transform.Find("Content/playerInfo/positionName").GetComponent<FUILabel>();

        m_changePositionRoot = m_Transform.Find("Content/changePositionRoot").gameObject;
        // The appointment prefab comes from the view's TransfDic under "changePosition", not from
        // this hierarchy.
        m_changePositionPrefab = this.ViewInfo.TransfDic["changePosition"].gameObject;
    }

    protected override void Start()
    {
        base.Start();
        //关闭
        UIEventListener.Get(this.M_mask).onClick = delegate (GameObject _go)
        {
            this.Close();
        };
        m_CloseButton.OnClickCallback = delegate (GameObject _go)
        {
            this.Close();
        };
        // 帮助提示
        m_helpButton.onPressCallBack = delegate (GameObject _go, bool _press)
        {
            m_helpInfo.SetActive(_press);
        };
        // 小兵不可点击任命
        if ((SociatySystemModel.s_instance.MyMemberInfo.m_position >= SociatyPositionLevel.EliteSoldier.GetHashCode()) || !(SociatySystemModel.s_instance.MyMemberInfo.m_position < m_info.m_position))
        {
            m_positonButton.gameObject.SetActive(false);
        }
        // 职位任命
        m_positonButton.OnClickCallback = delegate (GameObject _go)
        {
            SociatyChangePosition scp = null;
            // Looked up by name, so the child is created only on the first click. When it already
            // exists, scp is still null and is fetched below.
            Transform _go1 = m_changePositionRoot.transform.Find("SociatyChangePosition");
            if (null == _go1)
            {
                _go1 = NGUITools.AddChild(m_changePositionRoot, m_changePositionPrefab).transform;
                _go1.name = "SociatyChangePosition";
                scp = _go1.gameObject.AddComponent<SociatyChangePosition>();
            }
            if (null == scp)
                scp = _go1.GetComponent<SociatyChangePosition>();
            _go1.gameObject.SetActive(true);
            // OnInit runs on every click, so a reused panel shows the current member.
            scp.OnInit(m_info, this);
        };
        // 添加好友
        m_addFriendButton.OnClickCallback = delegate (GameObject _go)
        {
            // The status string is read from the second element of the first array in the reply.
            // On success the label reads "applied" and the collider is disabled, so the request
            // cannot be sent twice.
            GameNetBase.getNet<BuddySystemNet>().OnBuddyApply(m_info.m_uid, delegate (ErlArray args)
            {
                if (null == args)
                    return;
                ErlArray _res = args.Value[0] as ErlArray;
                bool _isOk = BuddySystemModel.s_instance.IsApplyOk(_res.Value[1].getValueString(), true);
                if (!_isOk)
                    return;
                m_addFriendButton.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("isApply");
                m_addFriendButton.GetComponent<BoxCollider>().enabled = false;
            });
        };
        // 聊天
        m_chatButton.OnClickCallback = delegate (GameObject _go)
        {
            ChatModel.inst.ReqGetChatUserInfo(delegate ()
            {
                // History is cleared before the chat view opens on the private channel, and
                // TryFinish is called after the event is dispatched.
                BaseView.History.Clear();
                SyncUiEvent ev = new SyncUiEvent(ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE);
                GlobalEvent.dispatch(eEventName.ChatShow, ev);
                ev.TryFinish();
            }, m_info.m_uid);
        };
        if (UserInfoModel.inst.Uid.Equals(m_info.m_uid))
        {
            m_positonButton.gameObject.SetActive(false);
            m_addFriendButton.gameObject.SetActive(false);
            m_chatButton.gameObject.SetActive(false);
        }
    }

    public void OnInit(SociatySystemModel.MemberInfo _info, Hall _hall = null)
    {
        m_hall = _hall;
        m_info = _info;
        OnRefreshData(_info);
        // Elements 8 and 6 of the reply are lists of pairs totalled by SumValues. Elements 3 and 2
        // are shown as raw strings.
        GameNetBase.getNet<SociatySystemNet>().OnGetOtherRoleInfo(_info.m_uid, delegate (ErlArray _array)
        {
            GetInfoLabel("item0/now").setText(Lang.get("SociatySystemView_tips18"));
            GetInfoLabel("item0/nowLabel").setText(SumValues(_array.Value[8] as ErlArray).ToString());
            GetInfoLabel("item0/count").setText(Lang.get("SociatySystemView_tips19"));
            GetInfoLabel("item0/countLabel").setText(_array.Value[3].getValueString());
            GetInfoLabel("item1/now").setText(Lang.get("ScriptLang_487"));
            GetInfoLabel("item2/now").setText(Lang.get("ScriptLang_488"));
            GetInfoLabel("item2/nowLabel").setText(SumValues(_array.Value[6] as ErlArray).ToString());
            GetInfoLabel("item2/count").setText(Lang.get("ScriptLang_489"));
            GetInfoLabel("item2/countLabel").setText(_array.Value[2].getValueString());
            // Element 10 exists only in longer replies. When present it overwrites the fighting
            // value that OnRefreshData set.
            if (_array.Value.Length > 10)
                GetInfoLabel("fighting/Label").setText(_array.Value[10].getValueString());
        });
    }

    FUILabel GetInfoLabel(string _path)
    {
        // Resolved on every call rather than cached.
        return m_Transform.Find("Content/playerInfo/" + _path).GetComponent<FUILabel>();
    }

    /// <summary>
    /// Adds up the second value of each pair. For example, [[a,"3"],[b,"5"]] gives 8, and an empty
    /// list gives 0.
    /// </summary>
    int SumValues(ErlArray _list)
    {
        int _sum = 0;
        for (int i = 0; i < _list.Value.Length; i++)
        {
            ErlArray _item = _list.Value[i] as ErlArray;
            _sum += Utils.StrToInt(_item.Value[1].getValueString());
        }
        return _sum;
    }

    public void OnRefreshData(SociatySystemModel.MemberInfo _info)
    {
        GameUtils.SetSkinIconTex(_info.m_icon, false, m_playerIcon, null);
        m_playerName.setText(_info.m_name);
        m_playerFingting.setText(_info.m_fighting.ToString());
        // The level is derived from experience using the UserConfig table.
        int _level = GameUtils.expToLv(Config.getConfig("UserConfig"), _info.m_exp);
        m_playerLevel.setText(_level.ToString());
        m_positionName.setText(SociatySystemModel.s_instance.OnGetPositionName(_info.m_position));
        SetVipShow(_info.vip);
        FUILabel _lastLoginLabel = m_Transform.Find("Content/lastLoginTime").GetComponent<FUILabel>();
        if (null != _lastLoginLabel)
        {
            string _quitTime = GameUtils.QuitTime(_info.m_lastQuitTime);
            _lastLoginLabel.setText("最近登录时间：" + _quitTime + "前");
        }
        _lastLoginLabel.gameObject.SetActive(false);
        if (null != m_hall)
            m_hall.OnRefreshItemData(_info, null);
        // Repeated here because OnRefreshData is public and can run again after Start.
        if (SociatySystemModel.s_instance.MyMemberInfo.m_position >= SociatyPositionLevel.EliteSoldier.GetHashCode())
        {
            m_positonButton.gameObject.SetActive(false);
        }
        // Viewing oneself skips the friend-status lookup.
        if (null != _info.m_uid && _info.m_uid == UserInfoModel.inst.Uid)
            return;
        // The lookup is by name. A null result leaves the label as it is. Otherwise the label
        // shows friend, applied or add.
        BuddySystemModel.s_instance.OnIsMyFriend(_info.m_name, delegate (BuddyInfoFromServer _playerInfo)
        {
            if (null == _playerInfo)
                return;
            FUILabel _label = m_addFriendButton.transform.Find("Label").GetComponent<FUILabel>();
            if (_playerInfo.m_isMyFriend)
            {
                _label.text = Lang.get("ScriptLang_215");
            }
            else if (_playerInfo.m_isApplied)
            {
                _label.text = Lang.get("isApply");
            }
            else
            {
                _label.text = Lang.get("addFirend");
            }
        });
    }

    void SetVipShow(int vip)
    {
        // A VIP level of 0 or below hides the badge.
        if (vip > 0)
        {
            mVipObj.SetActive(true);
            mVipCount.text = vip.ToString();
        }
        else
        {
            mVipObj.SetActive(false);
        }
    }
}
