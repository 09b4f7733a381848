/*
 * Drives one applicant row. SetData stores the applicant record and the owning SociatyApplyInfo
 * panel, then fills in the icon, level, name, apply time and vip badge. The accept and refuse
 * buttons send a request for this row's UID through the same GlobalEvent operation the panel uses.
 * The callback updates the shared model's pending and member data, asks the panel to rebind all
 * rows, then passes on any new members.
 */
using UnityEngine;
using System.Collections.Generic;

public class SociatyApplyInfoItem : MonoBehaviour 
{
    private Transform mTransform;
    private FUITexture m_roleIcon;
    private FUILabel m_roleLv;
    private FUILabel m_roleName;
    private FUILabel m_applyTime;
    private FUIButton m_passBtn;
    private FUIButton m_refuseBtn;
    private GameObject mVipObj;
    private FUILabel mVipCount;

    private SociatyApplyInfo m_applyInfo;
    private SociatyApplyRoleData m_applyData;
    /// <summary>
    /// Records whether the last request was accept or refuse, so the callback knows whether an ok
    /// result means a new member.
    /// </summary>
    private bool m_isPass;

    void Awake()
    {
        mTransform = base.transform;
        m_roleIcon = mTransform.Find("iconBg/icon").GetComponent<FUITexture>();
        m_roleLv = mTransform.Find("lvBg/lv").GetComponent<FUILabel>();
        m_roleName = mTransform.Find("name").GetComponent<FUILabel>();
        m_applyTime = mTransform.Find("applyTime/time").GetComponent<FUILabel>();
        m_passBtn = mTransform.Find("passBtn").GetComponent<FUIButton>();
        m_refuseBtn = mTransform.Find("refuseBtn").GetComponent<FUIButton>();
        mVipObj = mTransform.Find("vip").gameObject;
        mVipCount = mTransform.Find("vip/count").GetComponent<FUILabel>();
    }
    void Start()
    {
        m_passBtn.OnClickCallback = OnPassClick;
        m_refuseBtn.OnClickCallback = OnRefuseClick;
        m_isPass = true;
    }

    private void OnPassClick(GameObject go)
    {
        // Accepting is refused locally once the member list has reached its cap.
        if (SociatySystemModel.s_instance.m_MemberList.Count >= SociatySystemModel.s_instance.MemberCountMax)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_peopleMax"),Vector3.zero);
            return;
        }
        m_isPass = true;
        CallBack<ErlArray> callback = new CallBack<ErlArray>(OperateCallback);
        // Sends 0 with this row's UID; the refuse handler sends 1.
        GlobalEvent.dispatch(eEventName.SociatySystemOperateAplly, SociatySystemModel.s_instance.m_sociatyID, m_applyData.UID, 0, callback);
    }

    private void OnRefuseClick(GameObject go)
    {
        m_isPass = false;
        CallBack<ErlArray> callback = new CallBack<ErlArray>(OperateCallback);
        GlobalEvent.dispatch(eEventName.SociatySystemOperateAplly, SociatySystemModel.s_instance.m_sociatyID, m_applyData.UID, 1, callback);
    }

    public void SetData(SociatyApplyRoleData data, SociatyApplyInfo info)
    {
        m_applyData = data;
        m_applyInfo = info;
        InitData();
    }

    /// <summary>
    /// Keeps the current panel reference and only swaps the applicant record; the panel uses this
    /// when it reuses the row for a different applicant.
    /// </summary>
    public void RefreshData(SociatyApplyRoleData data)
    {
        SetData(data, m_applyInfo);
    }

    private void InitData()
    {
        GameUtils.SetSkinIconTex(m_applyData.Icon.ToString(), false, m_roleIcon, null);
        m_roleLv.text = m_applyData.Lv.ToString();
        m_roleName.text = m_applyData.Name;
        // The apply time text is the formatted time followed by a localized suffix.
        m_applyTime.text = GameUtils.QuitTime(m_applyData.Time) + Lang.get("ScriptLang_467");
        //vip
        if (m_applyData.vip > 0)
        {
            // The badge is shown only for a vip level above zero and is hidden otherwise, so a
            // reused row does not keep the previous applicant's badge.
            mVipObj.SetActive(true);
            mVipCount.text = m_applyData.vip.ToString();
        }
        else
            mVipObj.SetActive(false);
    }


    //回调是拉出要入会和删除要拒绝通过和拒绝的  把要入会的添加到公会面板上
    private void OperateCallback(ErlArray arr)
    {
        // Unlike the panel's callback, this one also handles per-uid failures. operate_err and
        // other_army drop that applicant and show their own tips, army_position_err clears all
        // pending applicants, and unknown results change nothing.
        if (arr == null) return;
        int length = arr.Value.Length;
        
        if (length == 0) return;
        
        List<SociatySystemModel.MemberInfo> list = new List<SociatySystemModel.MemberInfo>();
        for (int i = 0; i < length; i++)
        {
            ErlArray a = (ErlArray)arr.Value[i];
            string uid = a.Value[0].getValueString();
            string res = a.Value[1].getValueString();
            switch (res)
            {
                case "ok":
                    //加入工会
                    if (m_isPass)
                    {
                        SociatySystemModel.s_instance.AddMembersFromApplyDic(uid);
                        // The MemberInfo is built from the pending entry while it still exists,
                        // before the removal just below.
                        if(SociatySystemModel.s_instance.m_sociatyApplyRoleDic.ContainsKey(uid))
                        {
                            SociatySystemModel.MemberInfo info = SociatySystemModel.s_instance.CreateOneMemberInfo(SociatySystemModel.s_instance.m_sociatyApplyRoleDic[uid]);
                            list.Add(info);
                        }
                    }
                    if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.ContainsKey(uid))
                    {
                        SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Remove(uid);
                    }
                    break;
                case "operate_err":
                    if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.ContainsKey(uid))
                    {
                        SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Remove(uid);
                    }
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_468"));
                    break;
                case "other_army":
                    if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.ContainsKey(uid))
                    {
                        SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Remove(uid);
                    }
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_469"));
                    break;
                case "army_position_err":
                    SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Clear();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_466"));
                    break;
                default:
                    break;
            }
        }
        // The panel rebinds and hides rows from the updated dictionary, which may give this row a
        // different applicant. This step is skipped if SetData was given no panel.
        if(m_applyInfo != null)
            m_applyInfo.RefreshData();
        // New members are dispatched only after the rows have been refreshed.
        if (list.Count > 0)
            GlobalEvent.dispatch(eEventName.SociatySystemAddMemters, list); 
    }
}
