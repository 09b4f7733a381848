/*
 * Shows a two-tab ranking window for the summon event. The player tab lists ranked players from
 * LimitorceSummonModel.RankList, and the reward tab lists rank brackets from RankAwardList. The
 * fields type, item and count are shared state that pick the template row, data list and length
 * the scroll grid uses. Each tab handler sets all three before cleanAll and reLoad, so the grid's
 * Init and UpdateItem events fill rows through GetItem with matching data. Every 30 seconds Update
 * asks LimitorceSummonNet for a fresh ranking, and UpDateRank rebuilds the grid from the reply.
 */
using UnityEngine;
public class LimitorceRankView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/PlayerToggle")]
    public FUIButton UI_PlayerToggle;
    [ViewComponentBind(AbsolutePath = "Content/RankToggle")]
    public FUIButton UI_RankToggle;
    [ViewComponentBind(AbsolutePath = "Content/ScrollView/grid")]
    public FUIScrollView UI_Grid;
    [ViewComponentBind(AbsolutePath = "Content/Label1")]
    public FUILabel UI_Label1;
    [ViewComponentBind(AbsolutePath = "Content/Label2")]
    public FUILabel UI_Label2;
    [ViewComponentBind(AbsolutePath = "Content/Label3")]
    public FUILabel UI_Label3;
    [ViewComponentBind(AbsolutePath = "Content/Label4")]
    public FUILabel UI_Label4;
    [ViewComponentBind(AbsolutePath = "Content/tittle/Label")]
    public FUILabel UI_Tittle;
    [ViewComponentBind(AbsolutePath = "Content/CloseBtn")]
    public FUIButton UI_Close;
    [ViewComponentBind(AbsolutePath = "Content/RankItem")]
    public GameObject RankItem;
    [ViewComponentBind(AbsolutePath = "Content/PlayerItem")]
    public GameObject PlayerItem;
    [ViewComponentBind(AbsolutePath = "Content/TipsLabel")]
    public FUILabel UpRankLabel;

    //玩家信息界面类型(1)和排名奖励界面类型(2)
    int type = 1;
    LimitorceSummonModel model;
    /// <summary>
    /// Template copied for new rows: PlayerItem on the player tab, RankItem on the reward tab.
    /// </summary>
    GameObject item;
    /// <summary>
    /// Row count last passed to reLoad; GetItem indexes the active list with it, so it must not
    /// exceed that list's length.
    /// </summary>
    int count;
    /// <summary>
    /// Seconds since the last rank request; it is reset to 0 once it reaches 30.
    /// </summary>
    float time = 0;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Start opens on the player tab, matching type's initial value of 1.
        item = PlayerItem;
        model = LimitorceSummonModel.Inst;
        count = model.RankList.Count;
        UI_PlayerToggle.OnClickCallback = PlayerBtn;
        UI_RankToggle.OnClickCallback = RankBtn;
        UI_Close.OnClickCallback = (go) =>
        {
            this.Close();
        };
        ShowView();
        UI_Grid.AddEvent(eFUIScrollViewEvent.Init, new GameEventHandler(onInitScrollView));
        UI_Grid.AddEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(onUpdateScrollView));
    }

    protected override void Update()
    {
        base.Update();
        // Example: at 60 frames per second deltaTime is about 0.0167, so time reaches 30 after
        // roughly 1800 frames and one GetRank request is sent; the grid is redrawn only when the
        // reply callback runs.
        time += Time.deltaTime;
        if (time >= 30)
        {
            time = 0;
            GameNetBase.getNet<LimitorceSummonNet>().GetRank(() =>
            {
                UpDateRank();
            });
        }
    }

    void ShowView()
    {
        // Fills the player-tab header. The red marker on PlayerToggle marks the active tab, Label1
        // shows the Tips10 text when mRank is 0 and the numbered rank otherwise, and Label4 is
        // hidden because only the reward tab uses it.
        UpRankLabel.setText(Lang.get("Limitorce_Rank_Tips11", model.UpRank));
        UI_PlayerToggle.transform.Find("red").gameObject.SetActive(true);
        UI_RankToggle.transform.Find("red").gameObject.SetActive(false);
        UI_Tittle.setText(Lang.get("Limitorce_Rank_Tips2"));
        if (model.mRank == 0)
        {
            UI_Label1.setText(Lang.get("Limitorce_Rank_Tips10"));
        }
        else
        {
            UI_Label1.setText(Lang.get("Limitorce_Rank_Tips3", model.mRank));
        }
        UI_Label1.gameObject.SetActive(true);
        UI_Label2.gameObject.SetActive(true);
        UI_Label3.gameObject.SetActive(true);
        UI_Label4.gameObject.SetActive(false);
        UI_Label2.setText(Lang.get("Limitorce_Rank_Tips4", model.mIntegral));
        UI_Label3.setText(Lang.get("Limitorce_Rank_Tips5"));
        UI_Grid.reLoad(count);
    }

    void UpDateRank()
    {
        // Rows are dropped first so the reload rebuilds them from the current template; on the
        // reward tab the old count is kept because GetRank does not change RankAwardList.
        UI_Grid.cleanAll();
        // count is re-read on the player tab so rows follow the size of the new ranking list.
        if (type == 1)
        {
            count = model.RankList.Count;
        }
        UI_Grid.reLoad(count);
        // Turning restrictWithinPanel on and resetting the grid to y 171 puts the list back at its
        // top after the rebuild; the tab handlers follow every reload with the same two steps.
        UI_Grid.GetComponent<UIScrollView>().restrictWithinPanel = true;
        UI_Grid.transform.localPosition = new Vector3(0, 171, 0);
    }

    private void onInitScrollView(params object[] args)
    {
        // Init fires for a row that has no object yet: a copy of the current template is parented
        // under the grid, filled, and stored in nodeList at its index so later UpdateItem events
        // can pass it back.
        int index = (int)args[0];
        var go = Utils.addChild(item, UI_Grid.transform);
        go.SetActive(true);
        GetItem(index, type, go);
        UI_Grid.nodeList[index] = go;
    }

    private void onUpdateScrollView(params object[] args)
    {
        // UpdateItem hands back an existing row object in args[1] to refill for a new index, so
        // GetItem must reset every part a previous index may have changed.
        int index = (int)args[0];
        var go = (GameObject)args[1];
        GetItem(index, type, go);
    }

    private void GetItem(int index, int type, GameObject go)
    {
        // Negative indexes are ignored; on the player tab an empty RankList also leaves the row
        // untouched.
        if (index < 0)
        {
            return;
        }
        if (type == 1)
        {
            if (model.RankList.Count == 0)
            {
                return;
            }
            LimitorceSummonModel.RankData data = model.RankList[index];
            // The first three places get a medal sprite: index 0 gold, 1 silver, 2 bronze. Later
            // rows hide the medal object, since a reused row may still show one.
            if (index < 3)
            {
                string sp = "";
                switch (index)
                {
                    case 0:
                        sp = "medal_gold";
                        break;
                    case 1:
                        sp = "medal_silver";
                        break;
                    case 2:
                        sp = "medal_bronze";
                        break;
                }
                go.transform.Find("jb").gameObject.SetActive(true);
                go.transform.Find("jb").GetComponent<UISprite>().spriteName = sp;
            }
            else
            {
                go.transform.Find("jb").gameObject.SetActive(false);
            }
            // Displayed rank is index plus one, so index 0 shows 1.
            go.transform.Find("rank").GetComponent<FUILabel>().setText((index + 1) + "");
            go.transform.Find("CommonUserHead/icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.head));
            go.transform.Find("CommonUserHead/lv").GetComponent<FUILabel>().setText(data.lv + "");
            go.transform.Find("CommonUserHead/name").GetComponent<FUILabel>().setText(data.name);
            go.transform.Find("CommonUserHead/integral").GetComponent<FUILabel>().setText(Lang.get("Limitorce_Rank_Tips7", data.integral));
            // "none" hides the server label; the other branch turns it back on for reused rows.
            if (data.server == "none")
            {
                go.transform.Find("CommonUserHead/server").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("CommonUserHead/server").gameObject.SetActive(true);
                go.transform.Find("CommonUserHead/server").GetComponent<FUILabel>().setText(data.server);
            }
            go.transform.Find("CommonUserHead/vip/Label").GetComponent<FUILabel>().setText(data.vip.ToString());
        }
        else if (type == 2)
        {
            LimitorceSummonModel.RankAwardData data = model.RankAwardList[index];
            // A bracket covering one place, such as start 1 and end 1, uses the single-rank text;
            // a range such as 4 to 10 uses the two-argument text.
            if (data.start == data.end)
            {
                go.transform.Find("RankSprite/Label").GetComponent<FUILabel>().setText(Lang.get("Limitorce_Rank_Tips8", data.start));
            }
            else
            {
                go.transform.Find("RankSprite/Label").GetComponent<FUILabel>().setText(Lang.get("Limitorce_Rank_Tips9", data.start, data.end));
            }
            var root = go.transform.Find("ScrollView/Grid");
            // Award icons from the row's previous use are removed before new ones are added, and
            // Reposition then lays out the grid; a null entry still gets a CommonItem but nothing
            // is loaded into it.
            GameUtils.TransfClearChilds(root);
            if (data.data != null)
            {
                for (int i = 0; i < data.data.Count; i++)
                {
                    CommonItem item = GetWidgets<CommonItem>((ViewInfo.DicGet("CommonItem")), root);
                    if (data.data[i] != null)
                    {
                        ItemUtils.LoadAwardItem(item, data.data[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true, C_Size = 0.8f }, null);
                    }
                }
                root.GetComponent<UIGrid>().Reposition();
            }
        }
    }

    void PlayerBtn(GameObject go)
    {
        UI_PlayerToggle.transform.Find("red").gameObject.SetActive(true);
        UI_RankToggle.transform.Find("red").gameObject.SetActive(false);
        UI_Tittle.setText(Lang.get("Limitorce_Rank_Tips2"));
        if (model.mRank == 0)
        {
            UI_Label1.setText(Lang.get("Limitorce_Rank_Tips10"));
        }
        else
        {
            UI_Label1.setText(Lang.get("Limitorce_Rank_Tips3", model.mRank));
        }
        UI_Label1.gameObject.SetActive(true);
        UI_Label2.gameObject.SetActive(true);
        UI_Label3.gameObject.SetActive(true);
        UI_Label4.gameObject.SetActive(false);
        UI_Label2.setText(Lang.get("Limitorce_Rank_Tips4", model.mIntegral));
        UI_Label3.setText(Lang.get("Limitorce_Rank_Tips5"));
        // type, item and count must be set before cleanAll and reLoad, because the Init handler
        // reads them to build each row.
        type = 1;
        item = PlayerItem;
        count = model.RankList.Count;
        UI_Grid.cleanAll();
        UI_Grid.reLoad(count);
        UI_Grid.GetComponent<UIScrollView>().restrictWithinPanel = true;
        UI_Grid.transform.localPosition = new Vector3(0, 171, 0);
    }

    void RankBtn(GameObject go)
    {
        UI_PlayerToggle.transform.Find("red").gameObject.SetActive(false);
        UI_RankToggle.transform.Find("red").gameObject.SetActive(true);
        UI_Tittle.setText(Lang.get("Limitorce_Rank_Tips1"));
        // The reward tab hides the player summary labels and shows only Label4.
        UI_Label1.gameObject.SetActive(false);
        UI_Label2.gameObject.SetActive(false);
        UI_Label3.gameObject.SetActive(false);
        UI_Label4.gameObject.SetActive(true);
        UI_Label4.setText(Lang.get("Limitorce_Rank_Tips6"));
        type = 2;
        item = RankItem;
        count = model.RankAwardList.Count;
        UI_Grid.cleanAll();
        UI_Grid.reLoad(count);
        UI_Grid.GetComponent<UIScrollView>().restrictWithinPanel = true;
        UI_Grid.transform.localPosition = new Vector3(0, 171, 0);
    }
}
