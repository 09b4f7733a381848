/*
 * Lists pending join applicants from the shared SociatySystemModel and lets the viewer accept or
 * refuse them, either one at a time from each row or all at once. Each show builds one
 * SociatyApplyInfoItem row per entry in m_sociatyApplyRoleDic. The bulk buttons send every
 * applicant UID as one comma-joined string through a GlobalEvent dispatch that carries a callback.
 * The callback applies the per-UID results to the model, passes newly accepted members to
 * listeners, and calls RefreshData, which rows also call, to rebind the pooled rows to the
 * applicants that remain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SociatyApplyInfo : BaseViewWidgets 
{
    private Transform mTransform;
    private FUILabel m_applyCount;
    private FUILabel m_membersCount;
    private UIGrid m_grid;
    private GameObject m_applyItem;
    private FUIButton m_closeBtn;
    private FUIButton m_oneKeyPassBtn;
    private FUIButton m_oneKeyRefuseBtn;
    /// <summary>
    /// Row objects in creation order; RefreshData rebinds them by index and hides the surplus
    /// instead of destroying them.
    /// </summary>
    private List<GameObject> m_itemList;
    /// <summary>
    /// Set by the bulk click handlers just before a request, and read by OperateCallback to tell an
    /// accept reply from a refuse reply.
    /// </summary>
    private bool m_isPass;
    private UIPanel m_scrollPanel;

    protected override void Awake()
    {
        base.Awake();
        mTransform = base.transform;
        m_applyCount = mTransform.Find("Content/applyCount/count").GetComponent<FUILabel>();
        m_membersCount = mTransform.Find("Content/members/count").GetComponent<FUILabel>();
        m_grid = mTransform.Find("Content/scroll/grid").GetComponent<UIGrid>();
        m_applyItem = mTransform.Find("Content/applyItem").gameObject;
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_oneKeyPassBtn = mTransform.Find("Content/oneKeyPass").GetComponent<FUIButton>();
        m_oneKeyRefuseBtn = mTransform.Find("Content/oneKeyRefuse").GetComponent<FUIButton>();
        m_scrollPanel = mTransform.Find("Content/scroll").GetComponent<UIPanel>();
        
    }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        m_closeBtn.OnClickCallback = (go) => 
        {
            this.OnClose();
        };
        m_oneKeyPassBtn.OnClickCallback = OnOnekeyPassClick;
        m_oneKeyRefuseBtn.OnClickCallback = OnOnekeyRefuseClick;
        m_isPass = true;
        // Init and RefreshData both add to this list, so they depend on Start having run first.
        m_itemList = new List<GameObject>();
    }

    protected override void OnShow()
    {
        base.OnShow();
        Init();
    }

    private void Init()
    {
        int roleCount = SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Count;
        m_applyCount.setText(roleCount.ToString());
		foreach(SociatyApplyRoleData data in SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Values)
        {
            GameObject go = NGUITools.AddChild(m_grid.gameObject, m_applyItem);
            go.SetActive(true);
            
			SociatyApplyInfoItem info = go.AddComponent<SociatyApplyInfoItem>();
            info.SetData(data, this);
            m_itemList.Add(go);
        }
        m_grid.repositionNow = true;
        // Shown as current members over the cap, for example 18/20.
        m_membersCount.setText(SociatySystemModel.s_instance.m_MemberList.Count + "/" + SociatySystemModel.s_instance.MemberCountMax);
    }

    public void RefreshData()
    {
        int roleCount = SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Count;
        m_applyCount.setText(roleCount.ToString());
        m_membersCount.setText(SociatySystemModel.s_instance.m_MemberList.Count + "/" + SociatySystemModel.s_instance.MemberCountMax);
        // itemCount is the pool size before this pass, and applicants beyond it get new rows: with
        // 3 pooled rows and 5 applicants, rows 0 to 2 are reused and rows 3 and 4 are created.
        int itemCount = m_itemList.Count;
        int index = 0;
        foreach(var v in SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Values)
        {
            if(itemCount <= index)
            {
                GameObject go = NGUITools.AddChild(m_grid.gameObject, m_applyItem);
                go.SetActive(true);
                
				SociatyApplyInfoItem info = go.AddComponent<SociatyApplyInfoItem>();
                info.SetData(v, this);
                m_itemList.Add(go);
            }
            else
            {
                GameObject go = m_itemList[index];
                go.SetActive(true);
                go.GetComponent<SociatyApplyInfoItem>().RefreshData(v);
            }
            ++index;
        }
        // Hides pooled rows left over after the applicant list shrank: 5 pooled rows and 2
        // applicants hide rows 2 to 4. With more applicants than rows, the loop does not run.
        for(int i = roleCount; i < itemCount; ++i)
        {
            m_itemList[i].SetActive(false);
        }
        // Resetting the panel position and its clip offset to zero together returns the scroll
        // view to its starting position after the list changes.
        m_scrollPanel.transform.localPosition = Vector3.zero;
        m_scrollPanel.clipOffset = Vector2.zero;
    }

    //一键通过
    private void OnOnekeyPassClick(GameObject go)
    {
        // Accepting is blocked outright once the member list has reached the cap; the refuse
        // handler has no such check.
        if (SociatySystemModel.s_instance.m_MemberList.Count >= SociatySystemModel.s_instance.MemberCountMax)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_peopleMax"), Vector3.zero);
            return;
        }
        m_isPass = true;
        if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_465"));
            return;
        }
        string roles = GetRolesUID();
        CallBack<ErlArray> callback = new CallBack<ErlArray>(OperateCallback);
        // The operation argument is 0 here for accept and 1 in the refuse handler; OperateCallback
        // receives the reply.
        GlobalEvent.dispatch(eEventName.SociatySystemOperateAplly, SociatySystemModel.s_instance.m_sociatyID, roles, 0, callback);
    }

    //一键拒绝
    private void OnOnekeyRefuseClick(GameObject go)
    {
        m_isPass = false;
        if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_465"));
            return;
        }
        string roles = GetRolesUID();
        CallBack<ErlArray> callback = new CallBack<ErlArray>(OperateCallback);
        GlobalEvent.dispatch(eEventName.SociatySystemOperateAplly, SociatySystemModel.s_instance.m_sociatyID, roles, 1, callback);
    }


    //回调是拉出要入会和删除要拒绝通过和拒绝的  把要入会的添加到公会面板上
    private void OperateCallback(ErlArray arr)
    {
        // The reply is an array of [uid, result] pairs, one per processed applicant; a null or
        // empty reply leaves the model and the view untouched.
        if (arr == null) return;
        int length = arr.Value.Length;
        if (length == 0) return;
        
		int guildCount = SociatySystemModel.s_instance.MemberCountMax - SociatySystemModel.s_instance.m_MemberList.Count;
        guildCount = guildCount >= 0 ? guildCount : 0;
        List<SociatySystemModel.MemberInfo> list = new List<SociatySystemModel.MemberInfo>();
        for (int i = 0; i < length; i++)
        {
            ErlArray a = (ErlArray)arr.Value[i];
            string uid = a.Value[0].getValueString();
            string res = a.Value[1].getValueString();
            if (res.Equals("ok"))
            {
                if (m_isPass)
                {
                    //加入工会
                    if (m_isPass)
                    {
                        SociatySystemModel.s_instance.AddMembersFromApplyDic(uid);
                        SociatyApplyRoleData data = null;
                        // The applicant entry is still present at this point, so its data can be
                        // turned into a MemberInfo; the entry is removed only below, after this
                        // lookup.
                        if(SociatySystemModel.s_instance.m_sociatyApplyRoleDic.TryGetValue(uid, out data))
                        {
                            SociatySystemModel.MemberInfo info = SociatySystemModel.s_instance.CreateOneMemberInfo(data);
                            list.Add(info);
                        }
                    }
                }
                // Every ok result drops the applicant from the pending list, whether it was
                // accepted or refused.
                if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.ContainsKey(uid))
                {
                    SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Remove(uid);
                }
            }
            else if (res.Equals("army_position_err"))
            {
                // This result empties the whole pending list, not just this uid, and shows a tip;
                // any other result leaves the entry in place.
                SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Clear();

                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_466"));
            }

        }
        
        // After accepting, a tip warns if the new members have filled the guild to the cap.
        if (m_isPass)
        {
            if (SociatySystemModel.s_instance.m_MemberList.Count >= SociatySystemModel.s_instance.MemberCountMax)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_peopleMax"));
            }
        }
        if (list.Count > 0)
        {
            // Listeners receive only the members accepted in this reply.
            GlobalEvent.dispatch(eEventName.SociatySystemAddMemters, list);
        }
        // Rebinds the rows to the pending list as changed above, and hides rows for removed
        // applicants.
        RefreshData();
    }
    //串联申请的玩家uid成字符串
    private string GetRolesUID()
    {
        // Joins the pending keys with commas, so keys a, b, c give "a,b,c". An empty dictionary
        // would give an empty string, but both callers return before reaching this.
        string uidstr = "";
        int index = 0;
		foreach (var v in SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Keys)
        {
            if (index == 0)
            {
                uidstr += v;
                index = 1;
            }
            else
            {
                uidstr += ("," + v);
            }
        }
        return uidstr;
    }
}
