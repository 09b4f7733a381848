/*
 * Shows a tabbed preview of a luck summon's awards: a scrolling list of cards or roles, a
 * scrolling list of items, and an explanation text. SetType picks the mode from an int (2 for
 * cards, 1 for roles), copies entries from LuckSummonModel.Inst, takes the help text from
 * LotteryConfig and builds the card scroll view. The scroll views create or recycle nodes through
 * their Init and UpdateItem events. Each event is routed to a Login method that fills the node for
 * one index. The three tab buttons switch the visible panel and red marker, and the prop list is
 * built only when its tab first opens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class LuckAwardsPreView : BaseViewWidgets
{
	[ViewComponentBind(AbsolutePath = "awardShow/cardItem")]public GameObject cardItem; 
    [ViewComponentBind(AbsolutePath = "awardShow/cardItem/Enabled/Stars")] public Transform cardStars;
    [ViewComponentBind(AbsolutePath = "awardShow/propItem")] public GameObject propItem;
    [ViewComponentBind(AbsolutePath = "awardShow/roleItem")] public GameObject roleItem;

    [ViewComponentBind(AbsolutePath = "awardShow/cardBtn")] public FUIButton UI_CardBtn;
    [ViewComponentBind(AbsolutePath = "awardShow/cardBtn/Label")] public FUILabel UI_CardLabel;
    [ViewComponentBind(AbsolutePath = "awardShow/propBtn")] public FUIButton UI_PropBtn;
    [ViewComponentBind(AbsolutePath = "awardShow/explainBtn")] public FUIButton UI_ExplainBtn;

    [ViewComponentBind(AbsolutePath = "awardShow/propView")] public FUIScrollView UI_PropView; 
    [ViewComponentBind(AbsolutePath = "awardShow/cardView")] public FUIScrollView UI_CardView;
    [ViewComponentBind(AbsolutePath = "awardShow/explain")] public GameObject explain;
    [ViewComponentBind(AbsolutePath = "awardShow/cardBtn/red")] public GameObject red1;
    [ViewComponentBind(AbsolutePath = "awardShow/propBtn/red")] public GameObject red2;
    [ViewComponentBind(AbsolutePath = "awardShow/explainBtn/red")] public GameObject red3;
    [ViewComponentBind(AbsolutePath = "awardShow/exit")] public FUIButton UI_Close;

    /// <summary>
    /// Card entries that SetType builds for mode 2. LookAward sorts them by quality before the list
    /// is shown.
    /// </summary>
    private List<RoleEquipCard.CardData> cardList;
    /// <summary>
    /// In mode 1 this is the model's own RoleallCards list, not a copy.
    /// </summary>
    private List<RoleConStarData> roleList ;
    /// <summary>
    /// Help text that SetType picks and ShowExplain displays. It stays empty unless SetType ran
    /// with 1 or 2.
    /// </summary>
    string txt="";
    private LuckSummonModel model; 
    protected override void Start()
    {
        base.Start();
        UI_CardBtn.OnClickCallback = ShowCard;
        UI_PropBtn.OnClickCallback = ShowProp;
        UI_ExplainBtn.OnClickCallback = ShowExplain;
     
        // Closing detaches the scroll-view handlers and clears the card view's nodes when any
        // exist, and only then closes the view.
        UI_Close.OnClickCallback = delegate (GameObject go)
        {
            UI_CardView.RemoveEvent(eFUIScrollViewEvent.Init,InitCard);
            UI_CardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem,UpdateCard);
            UI_CardView.RemoveEvent(eFUIScrollViewEvent.Init,InitProp);
            UI_CardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem,UpdateProp);
            if (UI_CardView.nodeList != null) UI_CardView.cleanAll();
            if (UI_CardView.nodeList != null) UI_CardView.cleanAll();
            Close();
        };
    }

    public void SetType(int type)
    {
        model = LuckSummonModel.Inst;
        // All LotteryConfig entries are flattened into a list so the loops below can search them
        // by type.
        Dictionary<string, ConfigData> allConfig = Config.getConfig<LotteryConfig>();
        List<ConfigData> configs = GameUtils.DicToList(allConfig);
        // Any type other than 2 or 1 only sets model and leaves the lists, the label and txt as
        // they were.
        if (type == 2)
        {
            UI_CardLabel.setText(Lang.get("LuckSummon_Tips_Card"));
            cardList = new List<RoleEquipCard.CardData>();
            // Each card entry passes the card id for both id arguments, 0 in the third slot, and
            // the star from the model.
            for (int i = 0; i < model.CardallCards.Count; i++)
            {
                cardList.Add(new RoleEquipCard.CardData(model.CardallCards[i].id,model.CardallCards[i].id,0,model.CardallCards[i].star));
            }
            // The scroll view is built only while it has no nodes, so a repeated call refreshes
            // the data and help text without rebuilding the list.
            if (UI_CardView.nodeList == null || UI_CardView.nodeList.Count == 0) LookAward();
            // The loop does not break, so when several configs have type 8, the last one in the
            // converted list supplies the help text. With none, txt keeps its previous value.
            for (int i = 0; i < configs.Count; i++)
            {
                LotteryConfig config = configs[i] as LotteryConfig;
                if (config.type == 8)
                {
                    txt = config.help;
                }
            }
        }
        else if (type == 1)
        {
            UI_CardLabel.setText(Lang.get("LuckSummon_Tips_Role"));
            roleList = new List<RoleConStarData>();
            roleList = model.RoleallCards;
            if (UI_CardView.nodeList == null || UI_CardView.nodeList.Count == 0) RoleShow();
            for (int i = 0; i < configs.Count; i++)
            {
                LotteryConfig config = configs[i] as LotteryConfig;
                if (config.type == 7)
                {
                    txt = config.help;
                }
            }
        }
    }

    private void RoleShow()
    {
        // Switching to the card tab first makes the scroll view active before it is loaded.
        ShowCard(null);
        // The handlers are attached before reLoad sizes the list to roleList.Count, so they are in
        // place for the nodes it needs.
        UI_CardView.AddEvent(eFUIScrollViewEvent.Init, InitRole);
        UI_CardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateRole);
        UI_CardView.reLoad(roleList.Count);
        UI_CardView.GetComponent<UIScrollView>().ResetPosition();
    }
  
    private void InitRole(object[] args)
    {
        // args[0] is the node index. The new clone of the role template is stored in nodeList at
        // that slot, so nodeList must already reach that index.
        int index = (int)args[0];
        GameObject go = GameUtils.AddChild(roleItem,UI_CardView.transform); 
        go.SetActive(true);
        UI_CardView.nodeList[index] = go;
        LoginRole(go, index);
    }
  
    private void UpdateRole(object[] args)
    {
        int index = (int)args[0];
        // For a recycled node, args[1] carries the existing GameObject, which is refilled for the
        // new index.
        GameObject go = args[1] as GameObject;
        LoginRole(go, index);
    }
  
    private void LoginRole(GameObject go ,int index)
    {
        // The card art path comes from RoleSkinModel, using the role's sid and the bigIcon in its
        // BagRoleCardConfig.
        BagRoleCardConfig config = GameConfig.get<BagRoleCardConfig>(roleList[index].con.Sid);
        go.transform.Find("CardTexture").GetComponent<FUITexture>().load(RoleSkinModel.inst.GetBagCardPath(roleList[index].con.Sid, config.bigIcon));
        go.transform.Find("Panel/Infor/Name").GetComponent<FUILabel>().setText(roleList[index].con.name);
        // Position types 1, 2 and 3 choose the front, middle and back marker. Any other value
        // leaves the sprite the node already had.
        int pos = (int)roleList[index].con.RolePosType;
        if (pos == 1)
        {
            go.transform.Find("Panel/zw").GetComponent<UISprite>().spriteName = "tip_front";
        }
        else if (pos == 2)
        {
            go.transform.Find("Panel/zw").GetComponent<UISprite>().spriteName = "tip_middle";
        }
        else if (pos == 3)
        {
            go.transform.Find("Panel/zw").GetComponent<UISprite>().spriteName = "tip_back";
        }
        // Attack types 1 and 2 pick the two corner sprites, and other values leave the corner
        // unchanged.
        int type = (int) roleList[index].con.RoleAtkType;
        if (type == 1)
        {
            go.transform.Find("Panel/Corner").GetComponent<UISprite>().spriteName = "wu";
        }
        else if (type == 2)
        {
            go.transform.Find("Panel/Corner").GetComponent<UISprite>().spriteName = "mo";
        }
        Transform star = go.transform.Find("Panel/Infor/Stars/Star");
        Transform grid = go.transform.Find("Panel/Infor/Stars/Grid");
        // The star grid is emptied and refilled with one clone of the Star template per star, so
        // star 4 gives four children. repositionNow makes the UIGrid lay them out again.
        Utils.clearChild(grid);
        for(int i = 0; i < roleList[index].star; ++i)
        {
            GameObject obj = GameUtils.AddChild(star.gameObject, grid);
            obj.gameObject.SetActive(true);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    private void InitCard(object[] args)
    {
        int index = (int)args[0];
        GameObject go = GameUtils.AddChild(cardItem,UI_CardView.transform); 
        go.SetActive(true);
        UI_CardView.nodeList[index] = go;
        LoginCard(go, index);
    }  

    private void UpdateCard(object[] args)
    {
        int index = (int)args[0];
        GameObject go = args[1] as GameObject;
        LoginCard(go, index);
    } 

    private void LoginCard(GameObject go ,int index)
    { 
        // The border texture path ends in the card's quality value, and the level label is always
        // 1 in this preview.
        go.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardList[index].DB.Quality);
        go.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(cardList[index].DB.Icon);
        go.transform.Find("Enabled/Name").GetComponent<FUILabel>().text = cardList[index].DB.Name;
        go.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text = "1";

        // Stars are adjusted in place: children from index Star upward are destroyed, then the
        // child at index 0 is cloned until childCount reaches Star. Unity destroys objects at the
        // end of the frame, so childCount in the second loop still counts the destroyed ones. With
        // 3 children and Star 5, the first loop does nothing and the second adds 2.
        Transform star = go.transform.Find("Enabled/Stars");
        for(int i = cardList[index].Star; i < star.childCount; ++i)
        {
            GameObject.Destroy(star.GetChild(i).gameObject);
        }
        Transform temp = star.GetChild(0);
        for(int i = star.childCount; i < cardList[index].Star; ++i)
        {
            GameUtils.AddChild(temp.gameObject, star); 
        }
        star.GetComponent<UIGrid>().repositionNow = true;
        // The click callback is reassigned on every fill and captures this index, so a recycled
        // node opens the detail view for the card it currently shows. The detail view is parented
        // to ParentView.
        go.transform.Find("Enabled/Bg").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject card){
            GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView", delegate (RoleEquipCard.CardDetailView v){
                v.InitData(cardList[index]);
            }, ParentView.transform);
        };
    }
 
    private void InitProp(object[] args)
    {
        int index = (int)args[0];
        // Item nodes are cloned from propItem under the prop view and stored in its nodeList at
        // the given index.
        GameObject go = GameUtils.AddChild(propItem, UI_PropView.transform);
        go.SetActive(true);
        UI_PropView.nodeList[index] = go;
        LoginProp(go, index);
    }

    private void UpdateProp(object[] args)
    {
        int index = (int)args[0];
        GameObject go = args[1] as GameObject;
        LoginProp(go, index);
    }

    private void LoginProp(GameObject go, int index)
    { 
        // The icon is a CommonItem widget made from the prefab in ViewInfo.TransfDic and placed
        // under itemRoot. It is initialised from the ItemConfig whose id is
        // model.RoleallGoods[index].
        CommonItem item = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], go.transform.Find("itemRoot"));
        ItemConfig itemConfig = Config.get<ItemConfig>(model.RoleallGoods[index]);
        go.transform.Find("name").GetComponent<FUILabel>().text = itemConfig.name;
        item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = itemConfig, C_IsClick = true, C_Scroll = true});
    }

    private void LookAward()
    {
        // Sorting happens before reLoad so that node indices follow ascending Quality. OrderBy
        // keeps cards of equal quality in their model order.
        cardList = cardList.OrderBy(c => c.DB.Quality).ToList();
        ShowCard(null);
        UI_CardView.AddEvent(eFUIScrollViewEvent.Init, InitCard);
        UI_CardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
        UI_CardView.reLoad(cardList.Count);
        UI_CardView.transform.localPosition = new Vector3(-420,133,0);
    }

    /// <summary>
    /// Each tab method shows one panel and lights its own red marker while hiding the other two.
    /// The argument is unused, which is why RoleShow and LookAward call ShowCard with null.
    /// </summary>
    private void ShowCard(GameObject arg0)
    {
        UI_CardView.gameObject.SetActive(true);
        UI_PropView.gameObject.SetActive(false);
        explain.SetActive(false);
        red1.SetActive(true);
        red2.SetActive(false);
        red3.SetActive(false); 
    }

    private void ShowProp(GameObject arg0)
    {
        UI_PropView.gameObject.SetActive(true);
        UI_CardView.gameObject.SetActive(false);
        explain.SetActive(false); 
        red1.SetActive(false);
        red2.SetActive(true);
        red3.SetActive(false);
        // The prop list is built only the first time its tab opens, sized by
        // model.RoleallGoods.Count. Later openings just show it again.
        if (UI_PropView.nodeList == null || UI_PropView.nodeList.Count == 0)
        {
            UI_PropView.AddEvent(eFUIScrollViewEvent.Init, InitProp);
            UI_PropView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateProp);
            UI_PropView.reLoad(model.RoleallGoods.Count);
            UI_PropView.transform.localPosition = new Vector3(-382, 136, 0);
        }
    }

    private void ShowExplain(GameObject arg0)
    {
        UI_PropView.gameObject.SetActive(false); 
        UI_CardView.gameObject.SetActive(false);
        explain.SetActive(true);
        red1.SetActive(false);
        red2.SetActive(false);
        red3.SetActive(true);
        // The explanation label is refreshed from txt each time the tab opens.
        explain.GetComponent<FUILabel>().text = txt;
    }

    private string GetConfig()
    {
        return txt;
    }
}
