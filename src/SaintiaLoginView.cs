/*
 * Shows the daily login reward panel: a hero portrait and name taken from the last day's first
 * reward, the activity's start and end dates, and one slot per entry in the model's login list.
 * Each slot shows its reward, a claimed mark once m_LoginLastId has reached that entry's id, and a
 * highlight frame on the next day that can be claimed. Clicking a slot sends a claim request; its
 * callback updates the slot, advances m_LoginLastId and m_LoginLastTime on the shared model and
 * opens the award popup. Start must fetch the CommonItem and CommonGetAward templates before
 * InitView and the click handler use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaintiaLoginView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "Close")]
    public FUIButton UI_Close;

    [ViewComponentBindAttribute(AbsolutePath = "Time")]
    public FUILabel UI_Time;

    [ViewComponentBindAttribute(AbsolutePath = "Name")]
    public FUITexture UI_Name;

    [ViewComponentBindAttribute(AbsolutePath = "Hero")]
    public FUITexture UI_Hero;

    [ViewComponentBindAttribute(AbsolutePath = "Days")]
    public Transform UI_Days;

    private SaintiaActivityModel m_Model = SaintiaActivityModel.Inst;
    private Transform m_CommonItem;
    private Transform m_CommonGet;

    protected override void Start()
    {
        base.Start();
        m_CommonGet = ViewInfo.TransfDic["CommonGetAward"];
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];
        InitView();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Raised each time the view is disabled, after any claims made while it was open.
        GlobalEvent.dispatch(eEventName.SaintiaActivityRedPointShow);
    }

    public void InitView()
    {
        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        string heroID = "";
        if (m_Model.m_LoginDataList != null)
        {
            // The first reward of the last entry in the list decides both the portrait and the
            // name texture.
            heroID = m_Model.m_LoginDataList[m_Model.m_LoginDataList.Count - 1].giveList[0].m_heroModelInfo.sid;
        }
        // When the list is null, heroID stays empty, the lookup finds no row and no hero is shown.
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(heroID);
        if (roleConfig != null)
            UI_Hero.load(roleConfig.iconShow);
        UI_Name.load("SaintiaActivity/Hero_" + heroID);
        DateTime startTime = STime.ConvertLongDateTime(m_Model.m_LoginActivityData.startTime);
        DateTime endTime = STime.ConvertLongDateTime(m_Model.m_LoginActivityData.startTime + m_Model.m_LoginActivityData.operationTime);
        UI_Time.setText(Lang.get("SpaceTimeBattle_Time3", startTime.Month, startTime.Day, endTime.Month, endTime.Day));
        // Slots map to children of UI_Days by position, and the index passed on is 1-based.
        for (int i = 0; m_Model.m_LoginDataList != null && i < m_Model.m_LoginDataList.Count; i++)
        {
            Transform dayItem = UI_Days.GetChild(i);
            if (dayItem == null)
            {
                continue;
            }
            if (m_Model.m_LoginDataList[i].giveList != null)
            {
                SetItems(dayItem, m_Model.m_LoginDataList[i], i + 1);
            }
        }
    }

    private void SetItems(Transform trans, LoginActivityData data, int index)
    {
        FUIButton btn = trans.gameObject.GetComponent<FUIButton>();
        Transform item = trans.Find("item");
        GameObject claim = trans.Find("claim").gameObject;
        GameObject frame = trans.Find("frame").gameObject;
        FUILabel day = trans.Find("day").GetComponent<FUILabel>();

        btn.OnClickCallback = OnItemClick;

        CommonItem award = GetWidgets<CommonItem>(m_CommonItem, item);
        ItemUtils.LoadAwardItem(award, data.giveList[0], new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Size = 0.9f,
        });

        // Entries whose id is at or below m_LoginLastId count as claimed; e.g. with m_LoginLastId
        // 3, entries with ids 1 to 3 show the claim mark.
        claim.SetActive(m_Model.m_LoginLastId >= data.id);
        frame.SetActive(CheckIsSpecial(index));
        day.setText(Lang.get("Day_" + trans.name));
    }

    /// <summary>
    /// Counts the claimed entries and highlights the slot right after them, but only while
    /// m_LoginLastTime differs from CheckDay(); e.g. three claimed entries highlight index 4 until
    /// a claim sets m_LoginLastTime to CheckDay().
    /// </summary>
    private bool CheckIsSpecial(int index)
    {
        int hasIDCount = 0;
        foreach (LoginActivityData item in m_Model.m_LoginDataList)
        {
            if (m_Model.m_LoginLastId >= item.id) hasIDCount++;
        }
        if (index == hasIDCount + 1 && m_Model.m_LoginLastTime != m_Model.CheckDay()) return true;
        return false;
    }

    private void OnItemClick(GameObject go)
    {
        int awardId = 0;
        // The clicked object's name must parse as an integer, or the click is ignored.
        if (!int.TryParse(go.name, out awardId)) return;
        GameNetBase.getNet<SaintiaActivityNet>().SendLoginMessage(m_Model.m_LoginActivityData.id, awardId,
            (List<AwardData> award) =>
            {
                // awardId also serves as a 1-based position under UI_Days, so child awardId - 1 is
                // the clicked slot only when slot names match their order.
                UI_Days.GetChild(awardId - 1).Find("claim").gameObject.SetActive(true);
                UI_Days.GetChild(awardId - 1).Find("frame").gameObject.SetActive(false);
                m_Model.m_LoginLastId = awardId;
                // Storing CheckDay() here makes CheckIsSpecial return false for every slot until
                // CheckDay() returns a different value.
                m_Model.m_LoginLastTime = m_Model.CheckDay();
                CommonGetAwardView resGetV = GetWidgets<CommonGetAwardView>(m_CommonGet);
                resGetV.ShowAwards(award);
            });
    }
}
