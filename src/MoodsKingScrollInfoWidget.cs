/*
 * Shows one of two lists in a single shared scroll view: a ranking of players by vote tickets, or
 * a table of vote-count award tiers with claim buttons. Each InitView registers Init and
 * UpdateItem handlers on the scroll view, stores its list, points the shared `item` prefab at the
 * matching template under "Prefab", sets the labels and calls reLoad with the list size. The
 * scroll view then raises Init for rows it needs to create and UpdateItem for rows it reuses, and
 * both go through LoadItem or LoadAwardItem with the row index. Award claims go to the server,
 * then mark the tier claimed in AnniversaryMoodsKingModel and redraw that row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MoodsKingScrollInfoWidget : BaseViewWidgets
{
    public const string PATH = "AnniversaryMoodsKing/MoodsKingRankWidget";

    public FUIScrollView scrollView;
    public GameObject item;
    /// <summary>
    /// Ranking rows in display order; the scroll index is the list index and the shown rank is
    /// index + 1.
    /// </summary>
    List<MoodsKingRankInfo> dataInfos;
    /// <summary>
    /// Award tiers for the vote view, indexed the same way by scroll index.
    /// </summary>
    List<ElimGradeAwardsCfg> awardCfgs;

    protected override void Awake()
    {
        base.Awake();
        scrollView = find<FUIScrollView>("Scroll");
    }

    protected override void Start()
    {
        base.Start();
        find<FUIButton>("closeBtn").OnClickCallback = delegate (GameObject go) {
            Close();
        };
    }

    #region rank

    /// <summary>
    /// Rank mode. The list is expected to be sorted already, because each row's rank number comes
    /// from its position in the list.
    /// </summary>
    public void InitView(List<MoodsKingRankInfo> list)
    {
        scrollView.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        scrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        dataInfos = list;
        item = transform.Find("Prefab/Item").gameObject;

        find<FUILabel>("title/Label").text = Lang.get("rankTitle");

        // Stays 0 when the current user's uid is absent, which selects the not-in-rank text. A
        // match at index 4 gives rank 5.
        int rank = 0;
        for (int i = 0; i < list.Count; i++) {
            MoodsKingRankInfo info = list[i];
            if(info.uid == UserInfoModel.inst.Uid)
                rank = i + 1;
        }

        find<FUILabel>("MyRank").text = rank == 0 ?
            Lang.get("galaxy_NotInRank") : Lang.get("tips_myRank", rank);
        scrollView.reLoad(list.Count);
    }

    /// <summary>
    /// args[0] is the row index. Passing null makes LoadItem build a new row, and storing it in
    /// nodeList at that index lets the scroll view keep track of the created node.
    /// </summary>
    private void OnInitItem(object receiveArgs) {
        object[] args = receiveArgs as object[];
        int index = (int)args[0];

        GameObject go = LoadItem(index, null);
        scrollView.nodeList[index] = go;
    }

    /// <summary>
    /// args[1] is an existing row object that is refilled in place rather than recreated.
    /// </summary>
    void OnUpdateItem(object receiveArgs) {
        object[] args = receiveArgs as object[];
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];

        LoadItem(index, go);
    }

    /// <summary>
    /// Creates a row from the current `item` template when obj is null, otherwise overwrites every
    /// label, the head, the medal and the VIP text of the given row, so no data from its previous
    /// index remains.
    /// </summary>
    public GameObject LoadItem(int index, GameObject obj) {
        if (obj == null)
            obj = NGUITools.AddChild(scrollView.gameObject, item);

        MoodsKingRankInfo info = dataInfos[index];
        UILabel cur_name = obj.transform.Find("Name").GetComponent<FUILabel>();
        cur_name.text = info.nickName;

        UILabel label = obj.transform.Find("Power").GetComponent<FUILabel>();
        label.text = Lang.get("anniversary_vote_times");
        UILabel numLabel = obj.transform.Find("Power/Value").GetComponent<FUILabel>();
        numLabel.text = info.ticket.ToString();

        Transform headRoot = obj.transform.Find("Head");
        GetUserHead(headRoot, info);
        
        // Only the top three indexes get a medal sprite. Other rows get the prefab's RankIcon sprite.
        string bgIcon = item.transform.Find("RankIcon").GetComponent<UISprite>().spriteName;
        // The default is read from the template `item` rather than from obj, so a reused row that
        // last showed a medal returns to the plain sprite. Index 0 gives gold and index 3 keeps
        // the template sprite.
        if (index == 0)
            bgIcon = "medal_gold";
        else if (index == 1)
            bgIcon = "medal_silver";
        else if (index == 2)
            bgIcon = "medal_bronze";
        obj.transform.Find("RankIcon").GetComponent<UISprite>().spriteName = bgIcon;

        UILabel rank = obj.transform.Find("RankNum").GetComponent<FUILabel>();
        rank.text = (index + 1).ToString();

        UILabel vip = obj.transform.Find("vip/count").GetComponent<FUILabel>();
        // A null vip value shows empty text.
        vip.text = info.vip ?? "";

        return obj;
    }

    /// <summary>
    /// 获取用户头像
    /// </summary>
    /// <param name="head"></param>
    public void GetUserHead(Transform head, MoodsKingRankInfo data)
    {
        // A CommonUserHead is created under the head node only when none is there yet.
        CommonUserHead uih = head.GetComponentInChildren<CommonUserHead>(true);
        if (uih == null)
            uih = GetWidgets<CommonUserHead>(ViewInfo.TransfDic["UserHead"], head);
        // The head is rebuilt from the row's level and icon each time, because a reused row keeps
        // the CommonUserHead left by its previous data.
        UserInfo userInfo = new UserInfo(data.lv);
        userInfo.C_lv = data.lv;
        userInfo.C_IsClick = true;
        userInfo.C_Scroll = true;
        userInfo.C_icon = GameUtils.GetUserIcon(data.icon);
        uih.ShowUserHead(userInfo);
    }

    #endregion

    #region voteInfo

    /// <summary>
    /// Award mode. It uses the same scroll view and `item` field as rank mode, so `item` now refers
    /// to the Award template for any rows created afterwards.
    /// </summary>
    public void InitView(List<ElimGradeAwardsCfg> list) {
        scrollView.AddEvent(eFUIScrollViewEvent.Init, OnInitAwardItem);
        scrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAwardItem);

        awardCfgs = list;
        item = transform.Find("Prefab/Award").gameObject;

        find<FUILabel>("title/Label").text = Lang.get("anniversary_vote_title");
        find<FUILabel>("MyRank").text = Lang.get("anniversary_vote_times_hint");
        scrollView.reLoad(list.Count);
    }

    private void OnInitAwardItem(object receiveArgs) {
        object[] args = receiveArgs as object[];
        int index = (int)args[0];

        GameObject go = LoadAwardItem(index, null);
        scrollView.nodeList[index] = go;
    }

    void OnUpdateAwardItem(object receiveArgs) {
        object[] args = receiveArgs as object[];
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];

        LoadAwardItem(index, go);
    }

    /// <summary>
    /// Fills the award grid by reusing its children. Child i is reactivated, or a new CommonItem is
    /// created when the grid has none at i. Children beyond the award count are then hidden. If a
    /// reused row had 4 icons and this tier has 2, children 2 and 3 are deactivated.
    /// </summary>
    public GameObject LoadAwardItem(int index, GameObject obj) {
        if (obj == null)
            obj = NGUITools.AddChild(scrollView.gameObject, item);

        ElimGradeAwardsCfg info = awardCfgs[index];
        UILabel rank = obj.transform.Find("rank").GetComponent<FUILabel>();
        rank.text = info.grade.ToString();
        UIGrid grid = obj.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        for (int i = 0; i < info.awards.Count; i++) {
            Transform child = grid.GetChild(i);
            CommonItem commonItem;
            if (child == null)
                commonItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], grid.transform);
            else {
                child.gameObject.SetActive(true);
                commonItem = child.GetComponent<CommonItem>();
            }

            ItemUtils.LoadAwardItem(commonItem, info.awards[i],
                new GeneralCommonInfo() {
                    C_Scroll = true,
                    C_IsClick = true,
                    C_Size = 0.8f, C_ShowNum = true
                }, (go, infoTemp) => {
                    // The grid is repositioned after each item finishes loading so that icons
                    // loaded later are laid out too.
                    grid.repositionNow = true;
                });
        }

        List<Transform> childList = grid.GetChildList();
        for (int i = info.awards.Count; i < childList.Count; i++) {
            childList[i].gameObject.SetActive(false);
        }

        RefreshBtnState(index, obj);
        return obj;
    }

    /// <summary>
    /// Shows "get" only while the tier is unclaimed and "geted" only once it is claimed. "get" is
    /// greyed while totalVoteNum is below the grade; grade 50 with 30 votes stays grey.
    /// </summary>
    public void RefreshBtnState(int index, GameObject obj){
        ElimGradeAwardsCfg info = awardCfgs[index];
        FUIButton get = obj.transform.Find("get").GetComponent<FUIButton>();
        Transform geted = obj.transform.Find("geted");

        bool isGeted = AnniversaryMoodsKingModel.inst.CheckAwardIsGeted(info.grade);
        get.gameObject.SetActive(!isGeted);
        GameUtils.SetBtnGary(get, false, AnniversaryMoodsKingModel.inst.totalVoteNum < info.grade);
        geted.gameObject.SetActive(isGeted);
        get.OnClickCallback = OnClickAwardGet;
    }

    /// <summary>
    /// The tier index comes from the button's parent name parsed as an integer minus one, so rows
    /// must be named by 1-based position: a row named "3" reads awardCfgs[2]. The vote total is
    /// checked again here, because a greyed button can still be clicked.
    /// </summary>
    void OnClickAwardGet(GameObject go) {
        int cur = go.transform.parent.name.ToInt();
        int index = cur - 1;
        ElimGradeAwardsCfg info = awardCfgs[index];
        if (AnniversaryMoodsKingModel.inst.totalVoteNum >= info.grade)
        {
            GameNetBase.getNet<AnniversaryMoodsKingNet>().GetGradeAward(info.grade,
                delegate (List<AwardData> awards) {
                (RootView as AnniversaryMoodsKingView).ShowCommonGetAward(awards, () => {
                    // The grade is recorded locally only after the award popup's callback runs,
                    // and then just that row's buttons are redrawn.
                    AnniversaryMoodsKingModel.inst.hadGetGradeList.Add(info.grade);
                    RefreshBtnState(index, go.transform.parent.gameObject);
                });
            });
        }
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_vote_time_not_enough"));
    }

    #endregion

    /// <summary>
    /// All four handlers are removed whichever InitView ran, since the widget may have registered
    /// either pair.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        scrollView.RemoveEvent(eFUIScrollViewEvent.Init, OnInitItem);
        scrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        scrollView.RemoveEvent(eFUIScrollViewEvent.Init, OnInitAwardItem);
        scrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAwardItem);
    }
}
