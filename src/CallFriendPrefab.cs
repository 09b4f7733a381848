/*
 * Shows one friend who can be invited through the player call feature, with head, name, guild and
 * last login, and sends the invite. initWidget stores the friend and a callback. A successful
 * reply removes that friend from the model's list and then runs the callback so the owner can
 * rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CallFriendPrefab : BaseViewWidgets
{
    private List<GameObject> itemList = new List<GameObject>();
    private FUIButton SendButtonSprite;
    private FUILabel m_playerName;
    private FUILabel m_guildName;
    private FUILabel m_lastLoginTime;
    private Transform Head;
    private PlayerCallFriend m_data;
    /// <summary>
    /// Runs after a successful invite; may be null.
    /// </summary>
    private CallBack m_call;

    protected override void Awake()
    {
        base.Awake();
        Head = ViewInfo.TransfDic["UserHead"];
        m_playerName = transform.Find("playerName").GetComponent<FUILabel>();
        m_guildName = transform.Find("guildName").GetComponent<FUILabel>();
        m_lastLoginTime = transform.Find("lastLoginTime").GetComponent<FUILabel>();
        SendButtonSprite = transform.Find("SendButtonSprite").GetComponent<FUIButton>();
        SendButtonSprite.OnClickCallback = OnSendClicked;
    }

    public void initWidget(PlayerCallFriend data, CallBack call)
    {
        m_data = data;
        m_call = call;

        Transform transf = transform.Find("player").transform;
        string _iconUrl = GameUtils.GetUserIcon(data.headIcon);
        CommonUserHead _commonHead = null;
        // The head widget under "player" is reused when one is already there, so initialising the
        // row again does not stack heads.
        if (transf.childCount > 0)
            _commonHead = transf.GetChild(0).GetComponent<CommonUserHead>();
        if (_commonHead == null)
            _commonHead = GetWidgets<CommonUserHead>(Head, transf);

        FUITexture _head = _commonHead.ShowUserHead(
            new UserInfo(_iconUrl)
            {
                C_lv = data.lvl,
                C_IsClick = false,
                C_title = 0
            });
        _head.color = new Color(0, 0, 0, 1);

        m_playerName.text = data.name;
        // A guild name of "none" means no guild and gets its own text instead of the formatted
        // guild line.
        if (data.jtName.Equals("none"))
        {
            m_guildName.text = Lang.get("buddySystem_noArmy");
        }
        else
        {
            m_guildName.text = Lang.get("buddySystem_army", data.jtName);
        }
        m_lastLoginTime.text = Lang.get("PlayerCall_23", data.time);
    }

    private void OnSendClicked(GameObject obj)
    {
        // The invite is keyed by the friend's id, and the reply arrives in CallFriend.
        GameNetBase.getNet<PlayerCallNet>().CallFriend(m_data.id, CallFriend);
    }

    private void CallFriend(ErlType type)
    {
        // Non-string replies and unmatched codes are ignored.
        if (type is ErlString)
        {
            string retStr = type.getValueString();

            if (retStr == "ok")
            {
                // Removes only the first entry with this friend's id. The list is edited before
                // the callback runs, so a rebuild no longer sees this friend.
                int count = PlayerCallModel.inst.callFriend.Count;
                for(int i=0;i< count;i++)
                {
                    if(PlayerCallModel.inst.callFriend[i].id == m_data.id)
                    {
                        PlayerCallModel.inst.callFriend.RemoveAt(i);
                        break;
                    }
                }
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_14"));
                if(m_call != null)
                {
                    m_call();
                }
            }
            else if (retStr == "uid_is_invited")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_15"));
            }
            else if (retStr == "not_friend")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_16"));
            }
            else if (retStr == "invited_error")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_24"));
            }
        }
    }
}
