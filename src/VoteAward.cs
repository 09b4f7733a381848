/*
 * Lists the vote-count rewards from m_VoteTimeAward, one row per entry cloned from the Item
 * template into UI_Table, with the player's vote total shown at the top. A row's claim button is
 * live when m_VoteTimes has reached the entry's times and the entry is not yet claimed. Claiming
 * sends the entry's sid, read from the row's name, and on success records the sid in
 * m_VoteAwardId, shows the awards and rebuilds the whole list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class VoteAward : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "Content/Close")]
    public FUIButton UI_Close;

    [ViewComponentBindAttribute(AbsolutePath = "Content/AScroll/Table")]
    public UIGrid UI_Table;

    [ViewComponentBindAttribute(AbsolutePath = "Content/myNum")]
    public FUILabel UI_myNum;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Item")]
    public GameObject UI_Item;

    private SaintiaActivityModel m_Model = SaintiaActivityModel.Inst;
    private Transform m_CommonItem;
    private Transform m_CommonGet;

    protected override void Start()
    {
        base.Start();
        m_CommonGet = ViewInfo.TransfDic["CommonGetAward"];
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];
        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        UI_myNum.setText(Lang.get("SaintiaActivity_Vote_tips8", m_Model.m_VoteTimes));
        InitView();
    }

    private void InitView()
    {
        List<VoteTimeAwardData> lastData = new List<VoteTimeAwardData>();
        // Reorders the shared list in place: claimed entries move to the end sorted by sid,
        // unclaimed ones keep their order; e.g. [A, B(claimed, sid 7), C, D(claimed, sid 3)]
        // becomes [A, C, D, B].
        for (int i = 0; i < m_Model.m_VoteTimeAward.Count; i++)
        {
            if (m_Model.m_VoteTimeAward[i].isGet)
            {
                lastData.Add(m_Model.m_VoteTimeAward[i]);
                m_Model.m_VoteTimeAward.RemoveAt(i);
                // Stepping back after RemoveAt keeps the element that shifted into slot i from
                // being skipped.
                i--;
            }
        }
        lastData = lastData.OrderBy(c => c.sid).ToList();
        m_Model.m_VoteTimeAward.AddRange(lastData);

        // Old rows are cleared so a rebuild after a claim does not duplicate them.
        GameUtils.TransfClearChilds(UI_Table.transform);
        for (int i = 0; i < m_Model.m_VoteTimeAward.Count; i++)
        {
            VoteTimeAwardData data = m_Model.m_VoteTimeAward[i];
            SetItems(data);
        }
        UI_Table.repositionNow = true;
    }

    private void SetItems(VoteTimeAwardData _data)
    {
        GameObject items = GameUtils.AddChild(UI_Item, UI_Table.transform);
        items.SetActive(true);
        // The row name is the sid that OnClaimClick reads back through the claim button's parent.
        items.name = _data.sid.ToString();
        FUIButton claim = items.transform.Find("claim").GetComponent<FUIButton>();
        FUILabel num = items.transform.Find("num").GetComponent<FUILabel>();
        UITable table = items.transform.Find("IScroll/Table").GetComponent<UITable>();
        GameObject done = items.transform.Find("done").gameObject;

        num.setText(Lang.get("SaintiaActivity_Vote_tips7", _data.times));
        done.SetActive(_data.isGet);
        claim.gameObject.SetActive(!_data.isGet);
        // Example: times 5 with m_VoteTimes 3 leaves the button disabled and black; at 5 votes it
        // turns white and clickable.
        if (_data.times <= m_Model.m_VoteTimes && !_data.isGet)
        {
            claim.GetComponent<UISprite>().color = Color.white;
            claim.enabled = true;
        }
        else
        {
            claim.enabled = false;
            claim.GetComponent<UISprite>().color = Color.black;
        }
        claim.OnClickCallback = OnClaimClick;

        for (int i = 0; i < _data.awardList.Count; i++)
        {
            CommonItem award = GetWidgets<CommonItem>(m_CommonItem, table.transform);
            ItemUtils.LoadAwardItem(award, _data.awardList[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f,
                C_ShowNum = true,
            });
        }
        table.repositionNow = true;
    }

    private void OnClaimClick(GameObject go)
    {
        int id = 0;
        // A row name that is not an integer makes the click do nothing.
        if (!int.TryParse(go.transform.parent.name, out id)) return;
        GameNetBase.getNet<SaintiaActivityNet>().GetVoteTimeAward(m_Model.m_VoteActivityData.id, id,
            () =>
            {
                VoteTimeAwardData data = m_Model.m_VoteTimeAward.Find((VoteTimeAwardData a) => a.sid == id);
                if (data != null)
                {
                    m_Model.m_VoteAwardId.Add(data.sid);
                    CommonGetAwardView award = GetWidgets<CommonGetAwardView>(m_CommonGet);
                    award.ShowAwards(data.awardList);
                    InitView();
                }
            });
    }
}
