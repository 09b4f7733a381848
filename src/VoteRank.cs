/*
 * Panel showing the vote ranking in two tabs, a player ranking list and a rank-reward list, both
 * drawn in one recycling scroll view from SaintiaActivityModel. Start wires the close and tab
 * buttons, selects the ranking tab, fills in the player's own vote count and rank, and subscribes
 * to the scroll view's init and update events, which OnDestroy removes. curChooseBtn holds the
 * active tab, and InitItem and UpdateItem read it to pick which list and row layout to use.
 */
using UnityEngine;

/// <summary>
/// 投票 排行榜
/// </summary>
public class VoteRank : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/close")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIScrollView UI_Sv;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_AwardItem;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_RankItem;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_rank;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_award;

    [ViewComponentBind(AbsolutePath = "Content/rankdes/num")]
    public FUILabel UI_myRank;

    [ViewComponentBind(AbsolutePath = "Content/timedes/num")]
    public FUILabel UI_myTime;

    /// <summary>
    /// Name of the selected tab button; ChangeRightBtn loads a list only when it is "rank" or
    /// "award", so the tab buttons' names must be those.
    /// </summary>
    string curChooseBtn;

    protected override void Start()
    {
        UI_Close.OnClickCallback = go => { Close(); };

        UI_rank.OnClickCallback = go => { ChangeRightBtn(UI_rank.name); };

        UI_award.OnClickCallback = go => { ChangeRightBtn(UI_award.name); };

        // curChooseBtn starts null, so this first call is not skipped.
        ChangeRightBtn(UI_rank.name);


        UI_myTime.setText(SaintiaActivityModel.Inst.m_VoteTimes.ToString());

        // A rank of zero or below shows the localized tips3 text instead of a number.
        if (SaintiaActivityModel.Inst.m_VoteMyRank <= 0)
            UI_myRank.setText(Lang.get("SaintiaActivity_Vote_tips3"));
        else UI_myRank.setText(SaintiaActivityModel.Inst.m_VoteMyRank.ToString());

        UI_Sv.AddEvent(eFUIScrollViewEvent.Init, InitItem);

        UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    /// <summary>
    /// 切换 右边对应按钮
    /// </summary>
    void ChangeRightBtn(string name)
    {
        // Reselecting the current tab returns early, so the list is not rebuilt.
        if (curChooseBtn == name) return;

        // Clears all rows and resets the list position before reloading with the new tab's row
        // count.
        UI_Sv.cleanAll();
        UI_Sv.transform.localPosition = new Vector3(0, 130, 0);

        curChooseBtn = name;

        if (name == "rank")
        {
            UI_rank.transform.Find("select").gameObject.SetActive(true);
            UI_award.transform.Find("select").gameObject.SetActive(false);
            //刷新列表的长度
            UI_Sv.reLoad(SaintiaActivityModel.Inst.m_VoteRankList.Count);
        }
        else if (name == "award")
        {
            UI_rank.transform.Find("select").gameObject.SetActive(false);
            UI_award.transform.Find("select").gameObject.SetActive(true);
            UI_Sv.reLoad(SaintiaActivityModel.Inst.m_VoteRankAward.Count);
        }
    }

    /// <summary>
    /// 初始化列表
    /// </summary>
    void InitItem(object[] args)
    {
        // Creates a row from the active tab's template, registers it at nodeList[index] and fills
        // it; index must lie within the count passed to reLoad.
        int index = (int)args[0];
        if (curChooseBtn.Equals("rank"))
        {
            var item = GameUtils.AddChild(UI_RankItem, UI_Sv.transform);
            item.SetActive(true);
            UI_Sv.nodeList[index] = item;
            SetRankInfo(item.transform, SaintiaActivityModel.Inst.m_VoteRankList[index], index);
        }
        else
        {
            var item = GameUtils.AddChild(UI_AwardItem, UI_Sv.transform);
            item.SetActive(true);
            UI_Sv.nodeList[index] = item;
            SetAwardInfo(item.transform, SaintiaActivityModel.Inst.m_VoteRankAward[index]);
        }
    }

    /// <summary>
    /// 更新列表
    /// </summary>
    void UpdateItem(object[] args)
    {
        // Refills a reused row for a new index without creating objects, using the same tab check
        // as InitItem.
        int index = (int)args[0];
        GameObject item = (GameObject)args[1];

        if (curChooseBtn.Equals("rank"))
            SetRankInfo(item.transform, SaintiaActivityModel.Inst.m_VoteRankList[index], index);
        else SetAwardInfo(item.transform, SaintiaActivityModel.Inst.m_VoteRankAward[index]);
    }

    /// <summary>
    /// 设置奖励信息
    /// </summary>
    void SetAwardInfo(Transform trans, VoteRankAwardData data)
    {
        GameObject rank = trans.Find("Rank").gameObject;
        GameObject rankIcon = trans.Find("RankIcon").gameObject;

        // Bands with minRank above 3 hide the medal and place the label at x -270; others show a
        // medal with the label at -220. The label reads "min~max" for a range, e.g. 4 to 10 gives
        // "4~10", or one number when equal.
        if (data.minRank > 3)
        {
            rankIcon.SetActive(false);
            if (data.minRank != data.maxRank)
                rank.GetComponent<FUILabel>().text = data.minRank + "~" + data.maxRank;
            else rank.GetComponent<FUILabel>().text = data.minRank.ToString();
            rank.transform.localPosition = new Vector3(-270, 0, 0);
        }
        else
        {
            rank.transform.localPosition = new Vector3(-220, 0, 0);

            if (data.minRank != data.maxRank)
                rank.GetComponent<FUILabel>().text = data.minRank + "~" + data.maxRank;
            else rank.GetComponent<FUILabel>().text = data.minRank.ToString();

            rankIcon.SetActive(true);

            // minRank 1, 2 and 3 pick gold, silver and bronze; a minRank of 0 or below keeps the
            // icon's previous sprite.
            switch (data.minRank)
            {
                case 1: rankIcon.GetComponent<UISprite>().spriteName = "medal_gold"; break;
                case 2: rankIcon.GetComponent<UISprite>()
                        .spriteName = "medal_silver"; break;
                case 3: rankIcon.GetComponent<UISprite>()
                        .spriteName = "medal_bronze"; break;
            }
        }

        Transform sv = trans.Find("AwardSv");

        // Old award items are removed first, since rows are reused by UpdateItem.
        GameUtils.TransfClearChilds(sv);

        for (int i = 0; i < data.awardList.Count; i++)
        {
            var obj = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), sv);

            ItemUtils.LoadAwardItem(obj, data.awardList[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f,
                C_ShowNum = true
            }, (args, info) =>
            {

            });
        }
        // Asks the grid to lay out the newly added children.
        sv.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// 设置排名信息
    /// </summary>
    void SetRankInfo(Transform trans, VoteRankData data, int index)
    {
        // Rank comes from the row index, not the data, so m_VoteRankList must already be in rank
        // order.
        GameObject rankIcon = trans.Find("RankIcon").gameObject;
        GameObject rank = trans.Find("rank").gameObject;

        SetRankIcon(rankIcon, rank, index);
        trans.Find("Name").GetComponent<FUILabel>().setText(data.name);
        trans.Find("Time").GetComponent<FUILabel>().setText(Lang.get("SaintiaActivity_Vote_tips13", data.times));

        trans.Find("vip/count").GetComponent<FUILabel>().setText(data.vip.ToString());

        Transform head = trans.Find("Head");
        GameUtils.TransfClearChilds(head);
        // Head is cleared and rebuilt each time because rows are reused.
        CommonUserHead serverHead = GetWidgets<CommonUserHead>(ViewInfo.DicGet("Head"), head);
        serverHead.ShowUserHead(new UserInfo(data.icon)
        {
            C_lv = data.lv,
            C_IsClick = true,
            C_Scroll = true,
            C_icon = GameUtils.GetUserIcon(data.icon.ToString())
        });
    }

    /// <summary>
    /// Indexes 0, 1 and 2 show gold, silver and bronze medals labelled 1 to 3; from index 3 the
    /// medal is hidden and the label shows index + 1, e.g. index 7 shows 8.
    /// </summary>
    void SetRankIcon(GameObject go, GameObject lab, int index)
    {
        if (index >= 3)
        {
            go.SetActive(false);
            lab.GetComponent<FUILabel>().text = (index + 1).ToString();
            lab.transform.localPosition = new Vector3(-270, 0, 0);
        }
        else
        {
            lab.transform.localPosition = new Vector3(-220, 0, 0);
            go.SetActive(true);
            switch (index)
            {
                case 0:
                    go.GetComponent<UISprite>().spriteName = "medal_gold";
                    lab.GetComponent<FUILabel>().text = "1";
                    break;
                case 1:
                    go.GetComponent<UISprite>().spriteName = "medal_silver";
                    lab.GetComponent<FUILabel>().text = "2";
                    break;
                case 2:
                    go.GetComponent<UISprite>().spriteName = "medal_bronze";
                    lab.GetComponent<FUILabel>().text = "3";
                    break;
            }
        }
    }

    /// <summary>
    /// Removes the handlers that Start added to the scroll view.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }
}
