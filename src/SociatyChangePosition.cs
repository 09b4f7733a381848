/*
 * Shows the society positions the current player may give one member, sends the chosen change to
 * the server and updates the local position lists. OnInit rebuilds the grid from a hidden template
 * row, one row per position number from the caller's starting rank onward. It marks the member's
 * current row and any full row. Each row's OK button carries its position number in its GameObject
 * name, and its click handler checks rights and capacity before storing that number in
 * m_purposPosition and calling OKButton. OKButton either closes the panel, confirms a chief
 * handover or confirms an ordinary change; on success it updates SociatySystemModel and refreshes
 * the SociatyRoleInfo given to OnInit.
 */
using UnityEngine;

/// <summary>
/// 改变职位
/// </summary>
class SociatyChangePosition : BaseViewWidgets
{
    private FUIButton m_CloseButton;
    private UIGrid m_UIGrid;
    private GameObject m_itemPrefab;
    /// <summary>
    /// The member whose position is being changed; its m_position is rewritten when a server call
    /// succeeds.
    /// </summary>
    private SociatySystemModel.MemberInfo m_info;
    /// <summary>
    /// Target position number set by a row click and read by OKButton; OnInit resets it to the
    /// member's current position.
    /// </summary>
    private int m_purposPosition = 5;
    /// <summary>
    /// Both success callbacks in OKButton call OnRefreshData on this, so a change can only be
    /// confirmed once it is set.
    /// </summary>
    private SociatyRoleInfo m_SociatyRoleInfo;
    private Transform m_Transform;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        M_mask = m_Transform.Find("Mask").gameObject;
        m_CloseButton = m_Transform.Find("Content/Close").GetComponent<FUIButton>();
        m_UIGrid = m_Transform.Find("Content/SetRoot/UIGrid").GetComponent<UIGrid>();
        m_itemPrefab = m_Transform.Find("Content/SetRoot/itemPrefab").gameObject;
        // The template stays hidden; OnInit clones it under the grid and activates each clone.
        m_itemPrefab.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        m_CloseButton.OnClickCallback = (go =>
        {
            Close();
        });
    }

    /// <summary>
    /// 初始化
    /// 设置职位分配
    /// </summary>
    public void OnInit(SociatySystemModel.MemberInfo _info,SociatyRoleInfo _SociatyRoleInfo = null)
    {
        m_SociatyRoleInfo = _SociatyRoleInfo;
        m_purposPosition = _info.m_position;
        m_info = _info;
        // Old rows are removed first, so repeated OnInit calls, including the one after a
        // successful change, do not stack rows.
        Utils.clearChild(m_UIGrid.transform);
        GameObject go = null;

        // For an enum, GetHashCode returns its underlying number, so the loop shows position
        // numbers i + 1 from startIndex + 1 up to end - 1.
        int total = SociatyPositionLevel.end.GetHashCode() -1;
        int startIndex = 0;
        // A chief's list starts at their own position; anyone else's starts one after their own,
        // e.g. a caller at position 2 gets startIndex 2 and a first row for position 3.
        if (SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo))
        {
            startIndex = SociatySystemModel.s_instance.MyMemberInfo.m_position - 1;
        }
        else 
        {
            startIndex = SociatySystemModel.s_instance.MyMemberInfo.m_position;
        }
        for (int i = startIndex; i < total; i++)
        {
            // No row is built for the EliteSoldier position.
            if ((i + 1).Equals(SociatyPositionLevel.EliteSoldier.GetHashCode()))
            {
                continue;
            }
            go = NGUITools.AddChild(m_UIGrid.gameObject, m_itemPrefab);
            go.SetActive(true);
            go.transform.Find("positionName").GetComponent<FUILabel>().setText(SociatySystemModel.s_instance.OnGetPositionName(i + 1));
            FUILabel state = go.transform.Find("state").GetComponent<FUILabel>();
            bool isFull = false;
            FUILabel fullState = go.transform.Find("count").GetComponent<FUILabel>();
            string str = ""; ;
            // Builds the "( current/max )" text and isFull for each position; a full count is
            // wrapped in an NGUI colour tag and its label turned white.
            switch ((SociatyPositionLevel)(i + 1))
            {
                case SociatyPositionLevel.Chief:
                    int chiefCount = SociatySystemModel.s_instance.m_MemberOfLevel1_List.Count;
                    // When the caller is the chief, the chief row is marked full at 1/1; the count
                    // label is hidden in either case.
                    if (SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo))
                    {
                        chiefCount = 1;
                        str = "( " + chiefCount + "/" + 1 + " )";
                        isFull = true;
                    }
                    else
                    {
                        str = "( " + chiefCount + "/" + 1 + " )";
                    }
                    fullState.gameObject.SetActive(false);
                    break;
                case SociatyPositionLevel.ChiefOfficer:
                    int m = SociatySystemModel.s_instance.m_MemberOfLevel2_List.Count;
                    str = "( " + m + "/" + 2 + " )";
                    // Full only at exactly 2 members: 2 of 2 sets isFull, 1 of 2 leaves the row
                    // open.
                    if (m.Equals(2))
                    {
                        isFull = true;
                        str = "[b42904]" + str + "[-]";
                        fullState.color = Color.white;
                    }
                    break;
                case SociatyPositionLevel.Commander:
                    int k = SociatySystemModel.s_instance.m_MemberOfLevel3_List.Count;
                    str = "( " + k + "/" + 5 + " )";
                    if (k.Equals(5))
                    {
                        isFull = true;
                        str = "[b42904]" + str + "[-]";
                        fullState.color = Color.white;
                    }
                    break;
                case SociatyPositionLevel.EliteSoldier:
                    int j = SociatySystemModel.s_instance.m_MemberOfLevel4_List.Count;
                    str = "( " + j + "/" + 5 + " )";
                    if (j.Equals(5))
                    {
                        isFull = true;
                        str = "[b42904]" + str + "[-]";
                        fullState.color = Color.white;
                    }
                    break;
                case SociatyPositionLevel.Soldier:
                    fullState.gameObject.SetActive(false);
                    break;
            }
            fullState.setText(str);
            FUIButton button = go.transform.Find("Ok").GetComponent<FUIButton>();
            // The click handler reads the position back from this name instead of capturing the
            // loop variable i.
            button.name = (i + 1).ToString();
            state.gameObject.SetActive(false);
            //處理 當前成員與列表裡一樣

            if ((SociatyPositionLevel)(i + 1) != SociatyPositionLevel.Chief)
            {
                // The member's own row shows one of two state texts depending on isFull and gets
                // no click handler, because of the continue.
                if (m_info.m_position.Equals((int)((SociatyPositionLevel)(i + 1))))
                {
                    button.gameObject.SetActive(false);
                    state.gameObject.SetActive(true);

                    if (isFull)
                    {
                        state.color = Color.white;
                        state.setText(Lang.get("ScriptLang_472"));
                    }
                    else
                    {
                        state.setText(Lang.get("ScriptLang_473"));
                    }
                    continue;
                }
                else 
                {
                    // A full row still gets the click handler below, but its button is hidden.
                    if (isFull)
                    {
                        button.gameObject.SetActive(false);
                        state.gameObject.SetActive(true);
                        state.color = Color.white;
                        state.setText(Lang.get("ScriptLang_472"));
                    }
                }
            }
            // Without rights, a tip names the caller's position (m_positionName is indexed by
            // position - 1) and the click stops, also closing the panel for a Soldier; a full
            // non-chief target shows a tip; otherwise the target is stored and OKButton runs.
            button.OnClickCallback = (_btn =>
            {
                int _btnIndex = Utils.StrToInt(_btn.name);
                if (!SociatySystemModel.s_instance.OnHasRightToSetPosition(SociatySystemModel.s_instance.MyMemberInfo, _btnIndex))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("ScriptLang_474") + SociatySystemModel.s_instance.m_positionName[SociatySystemModel.s_instance.MyMemberInfo.m_position - 1] + Lang.get("ScriptLang_475"), Vector3.zero });
                    if (SociatySystemModel.s_instance.MyMemberInfo.m_position.Equals((int)(SociatyPositionLevel.Soldier)))
                    {
                        Close();
                        return;
                    }
                    return;
                }

                // Chief targets go on to the handover confirmation even when full.
                bool isFull2 = SociatySystemModel.s_instance.OnPositionCountFull(_btnIndex);
                if (isFull2)
                {
                    if (!SociatySystemModel.OnIsChiefPosition(_btnIndex))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("ScriptLang_476"), Vector3.zero });
                        return;
                    }
                }
                m_purposPosition = _btnIndex;
                OKButton(_btn);
            });
        }
        m_UIGrid.Reposition();
        m_UIGrid.enabled = true;
    }

    /// <summary>
    /// 设置职位请求
    /// </summary>
    private void OKButton(GameObject _go)
    {
        // Picking the member's current position just closes the panel with no request.
        if (m_info.m_position.Equals(m_purposPosition))
        {
            Close();
        }
        else if (SociatySystemModel.OnIsChiefPosition(m_purposPosition))
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                title = Lang.get("ScriptLang_477") + SociatySystemModel.s_instance.m_positionName[SociatySystemModel.s_instance.MyMemberInfo.m_position - 1] + Lang.get("ScriptLang_478"),
                content = Lang.get("ArenaMore_tips7") + m_info.m_name + Lang.get("ScriptLang_621"),
                btns = Lang.get("cancelOrSureSpace"),
                callback = ((types, args1) =>
                {
                    // Button index 0 only closes the box; any other index sends the request.
                    if (types == 0)
                    {

                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        GameNetBase.getNet<SociatySystemNet>().OnChangeLeader(SociatySystemModel.s_instance.m_sociatyID, m_info.m_uid,
                        delegate()
                        {
                            // Both members leave their old lists, then the caller joins the
                            // member's old position before m_info.m_position is overwritten;
                            // swapping those steps would give the caller the new position number
                            // instead.
                            SociatySystemModel.s_instance.OnReMovePosition(SociatySystemModel.s_instance.MyMemberInfo);
                            SociatySystemModel.s_instance.OnReMovePosition(m_info);
                            SociatySystemModel.s_instance.OnJoinOtherPosition(SociatySystemModel.s_instance.MyMemberInfo, m_info.m_position);
                            m_info.m_position = m_purposPosition;
                            SociatySystemModel.s_instance.OnAddPosition(m_info);
                            Close();
                            m_SociatyRoleInfo.OnRefreshData(SociatySystemModel.s_instance.MyMemberInfo);
                            m_SociatyRoleInfo.OnRefreshData(m_info);
                        });
                    }
                })
            });
        }
        else
        {
            // Ordinary change: the confirmation shows the member's old and new position names,
            // both looked up by position - 1.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                title = Lang.get("ScriptLang_480"),
                content = m_info.m_name + "\n" +
                Lang.get("ScriptLang_481") + SociatySystemModel.s_instance.m_positionName[m_info.m_position - 1] + Lang.get("ScriptLang_482") + SociatySystemModel.s_instance.m_positionName[m_purposPosition - 1],
                btns = Lang.get("cancelOrSureSpace"),
                callback = ((types, args1) =>
                {
                    if (types == 0)
                    {

                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        GameNetBase.getNet<SociatySystemNet>().OnSetSomeOnePosition(SociatySystemModel.s_instance.m_sociatyID, m_info.m_uid, m_purposPosition,
                        (_msg) =>
                        {
                            // On "ok" the member moves between position lists and this panel is
                            // rebuilt through OnInit. On "not_find" the member is dropped through
                            // an event and a tip is shown. Any other reply changes nothing.
                            if (_msg.Equals("ok"))
                            {
                                Utils.clearChild(m_UIGrid.transform);
                                SociatySystemModel.s_instance.OnReMovePosition(m_info);
                                m_info.m_position = m_purposPosition;
                                SociatySystemModel.s_instance.OnAddPosition(m_info);
                                m_SociatyRoleInfo.OnRefreshData(m_info);
                                OnInit(m_info, m_SociatyRoleInfo);
                            }
                            else if (_msg.Equals("not_find"))
                            {
                                GlobalEvent.dispatch(eEventName.SociatySystemReMoveMemter, new object[] { m_info });
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("ScriptLang_483"), Vector3.zero });
                            }
                        });
                    }
                })
            });
        }
    }
}
