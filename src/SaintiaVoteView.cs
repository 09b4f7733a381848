/*
 * Runs the vote screen: it shows the question, description and options from SaintiaActivityModel,
 * tracks the chosen option and sends a vote on confirm. A vote spends a free vote while
 * m_VoteFreeNum is positive, otherwise one bag item with id m_VoteRollId; the model counters and
 * the bag change only in the server callbacks, after which RefreshVoteRoll redraws the free or
 * cost panel, the owned count and the award red dot. Side buttons open the vote award list, the
 * rank list after fetching rank data, and the help rules. Start loads the four popup templates
 * from ViewInfo before InitView wires the buttons that use them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaintiaVoteView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "Close")]
    public FUIButton UI_Close;

    [ViewComponentBindAttribute(AbsolutePath = "UserTittle")]
    public Transform UI_UserTittle;

    [ViewComponentBindAttribute(AbsolutePath = "Help")]
    public FUIButton UI_Help;

    [ViewComponentBindAttribute(AbsolutePath = "Award")]
    public FUIButton UI_Award;

    [ViewComponentBindAttribute(AbsolutePath = "Award/red")]
    public GameObject UI_red;

    [ViewComponentBindAttribute(AbsolutePath = "rank")]
    public FUIButton UI_rank;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/confirm")]
    public FUIButton UI_confirm;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/options")]
    public Transform UI_options;

    [ViewComponentBindAttribute(AbsolutePath = "bg/desc")]
    public FUILabel UI_desc;

    [ViewComponentBindAttribute(AbsolutePath = "textbg/text")]
    public FUILabel UI_text;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/cost")]
    public Transform UI_cost;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/cost/num")]
    public FUILabel UI_costLab;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/free")]
    public Transform UI_free;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/remain/num")]
    public FUILabel UI_haveNum;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/remain/Sprite")]
    public FUITexture UI_haveTex;

    [ViewComponentBindAttribute(AbsolutePath = "bg/bg/cost/icon")]
    public FUITexture UI_costTex;

    private SaintiaActivityModel m_Model = SaintiaActivityModel.Inst;
    private Transform m_CommonItem;
    private Transform m_CommonGet;
    private Transform m_VoteAward;
    private Transform m_VoteRank;
    /// <summary>
    /// Name of the selected option object; empty until the player picks one, and OnConfirmClick
    /// refuses to send while it is empty.
    /// </summary>
    private string mCurVote;

    protected override void Start()
    {
        base.Start();
        m_CommonGet = ViewInfo.TransfDic["CommonGetAward"];
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];
        m_VoteAward = ViewInfo.TransfDic["VoteAward"];
        m_VoteRank = ViewInfo.TransfDic["VoteRank"];
        InitView();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GlobalEvent.dispatch(eEventName.SaintiaActivityRedPointShow);
    }

    private void InitView()
    {
        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        UI_Award.OnClickCallback = OnAwardClick;
        UI_rank.OnClickCallback = OnRankClick;
        UI_Help.OnClickCallback = OnHelpClick;
        UI_confirm.OnClickCallback = OnConfirmClick;
        UI_desc.setText(m_Model.m_VoteDesc);
        UI_text.setText(m_Model.m_VoteQuestion);
        UI_red.SetActive(m_Model.CheckVoteAwardRed());
        // The vote item's icon serves both the owned-count and the cost display.
        ItemConfig itemConfig = GameConfig.get<ItemConfig>(m_Model.m_VoteRollId);
        if (itemConfig != null)
        {
            UI_haveTex.load(itemConfig.icon);
            UI_costTex.load(itemConfig.icon);
        }
        RefreshVoteRoll();

        // Options map to children of UI_options by position; a null child returns from InitView,
        // which skips the user title setup below as well.
        for (int i = 0; i < m_Model.m_VoteOptions.Count; i++)
        {
            Transform option = UI_options.GetChild(i);
            if (option == null)
                return;
            SetOptions(option, m_Model.m_VoteOptions[i]);
        }

        // Clearing first keeps a single title bar under UI_UserTittle.
        if (UI_UserTittle.childCount > 0)
            Utils.clearChild(UI_UserTittle);
        CommonUserTittle user = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTittle"], UI_UserTittle);
        user.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
    }

    private void RefreshVoteRoll()
    {
        ItemData data = BagModel.inst.GetItemBySid(m_Model.m_VoteRollId);
        // A missing bag entry counts as zero.
        int num = data == null ? 0 : data.count;
        // Free votes come first, so the cost panel appears only once m_VoteFreeNum reaches 0; a
        // paid vote costs one item, hence the fixed X 1.
        if (m_Model.m_VoteFreeNum > 0)
        {
            UI_free.gameObject.SetActive(true);
            UI_cost.gameObject.SetActive(false);
        }
        else
        {
            UI_free.gameObject.SetActive(false);
            UI_cost.gameObject.SetActive(true);
            UI_costLab.setText("X 1");
        }
        UI_haveNum.setText("X " + num);
        UI_red.SetActive(m_Model.CheckVoteAwardRed());
    }

    //设置投票选项
    private void SetOptions(Transform trans, string option)
    {
        FUIButton btn = trans.GetComponent<FUIButton>();
        GameObject select = trans.Find("select").gameObject;
        trans.Find("text").GetComponent<FUILabel>().setText(option);
        select.SetActive(false);
        // Selection is keyed by the child's name, so option objects need distinct names.
        btn.OnClickCallback = OnOptionClick;
    }

    //领取投票奖励
    private void OnAwardClick(GameObject go)
    {
        GetWidgets<VoteAward>(m_VoteAward);
        UI_red.SetActive(m_Model.CheckVoteAwardRed());
    }

    //排行榜
    private void OnRankClick(GameObject go)
    {
        // The rank popup opens only from the response callback, so it is built after the rank data
        // arrives.
        GameNetBase.getNet<SaintiaActivityNet>().GetVoteRankInfo(m_Model.GetActivityDataWithIndex(5).activityID, () =>
        {
            GetWidgets<VoteRank>(m_VoteRank);
        });
    }

    //帮助按钮
    private void OnHelpClick(GameObject go)
    {
        CommonRuleWidget widget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("Help"));
        Dictionary<string, ConfigData> configData = Config.getConfig<SaintiaVoteCfg>();
        widget.SetData(configData);
    }

    //投票确认
    private void OnConfirmClick(GameObject go)
    {
        //没投票选项
        if (string.IsNullOrEmpty(mCurVote))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintiaActivity_Vote_tips9"));
            return;
        }
        //初级投票
        if (m_Model.m_VoteFreeNum > 0)
        {
            GameNetBase.getNet<SaintiaActivityNet>().GiveVote(m_Model.GetActivityDataWithIndex(5).activityID, 1, () =>
            {
                // Example: with one free vote left, success drops m_VoteFreeNum to 0 and
                // RefreshVoteRoll switches to the cost panel.
                m_Model.m_VoteFreeNum--;
                m_Model.m_VoteTimes++;
                RefreshVoteRoll();
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintiaActivity_Vote_tips10"));
            });
        }
        else
        {
            ItemData data = BagModel.inst.GetItemBySid(m_Model.m_VoteRollId);
            // The item count is checked locally before sending, so no paid request goes out with
            // an empty bag.
            int num = data == null ? 0 : data.count;
            //没选票
            if (num <= 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintiaActivity_Vote_tips11"));
                return;
            }

            GameNetBase.getNet<SaintiaActivityNet>().GiveVote(m_Model.GetActivityDataWithIndex(5).activityID, 1, () =>
            {
                m_Model.m_VoteTimes++;
                // The item leaves the local bag only after the server accepts the vote.
                BagModel.inst.RemoveItem(m_Model.m_VoteRollId, 1);
                RefreshVoteRoll();
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintiaActivity_Vote_tips10"));
            });
        }
    }

    //投票选项
    private void OnOptionClick(GameObject go)
    {
        // Clicking the selected option again does nothing; otherwise only the child whose name
        // matches shows its select mark.
        if (mCurVote == go.name)
            return;
        mCurVote = go.name;
        for (int i = 0; i < UI_options.childCount; i++)
        {
            GameObject item = UI_options.GetChild(i).gameObject;
            item.transform.Find("select").gameObject.SetActive(item.name == mCurVote);
        }
    }
}
