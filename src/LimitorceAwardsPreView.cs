/*
 * Presents the summon event's reward preview in three tabs: cards, props and an explanation text.
 * Start turns model.allCards into card data. LookAward then sorts that data by quality and loads
 * the card scroll view, whose Init and UpdateItem events create or reuse nodes filled by
 * LoginCard. The prop list is loaded the first time its tab opens and is filled from
 * model.allGoods by LoginProp. Closing detaches all four scroll handlers and clears any built
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LimitorceAwardsPreView : BaseViewWidgets
{

	[ViewComponentBind(AbsolutePath = "awardShow/cardItem")]
	public GameObject cardItem;
	[ViewComponentBind(AbsolutePath = "awardShow/cardItem/Enabled/Stars")]
	public Transform cardStars;
	[ViewComponentBind(AbsolutePath = "awardShow/propItem")]
	public GameObject propItem;
	[ViewComponentBind(AbsolutePath = "awardShow/cardBtn")]
	public FUIButton UI_CardBtn;
	[ViewComponentBind(AbsolutePath = "awardShow/propBtn")]
	public FUIButton UI_PropBtn;
	[ViewComponentBind(AbsolutePath = "awardShow/explainBtn")]
	public FUIButton UI_ExplainBtn;
	[ViewComponentBind(AbsolutePath = "awardShow/propView")]
	public FUIScrollView UI_PropView;
	[ViewComponentBind(AbsolutePath = "awardShow/cardView")]
	public FUIScrollView UI_CardView;
	[ViewComponentBind(AbsolutePath = "awardShow/explain")]
	public GameObject explain;
	[ViewComponentBind(AbsolutePath = "awardShow/cardBtn/red")]
	public GameObject red1;
	[ViewComponentBind(AbsolutePath = "awardShow/propBtn/red")]
	public GameObject red2;
	[ViewComponentBind(AbsolutePath = "awardShow/explainBtn/red")]
	public GameObject red3;
	[ViewComponentBind(AbsolutePath = "awardShow/exit")]
	public FUIButton UI_Close;
	private List<RoleEquipCard.CardData> cardList = new List<RoleEquipCard.CardData>();
	private LimitorceSummonModel model;

	protected override void Start()
	{
		base.Start();
		model = LimitorceSummonModel.Inst;
		for (int i = 0; i < model.allCards.Count; i++)
		{
			// Each card is built from its id, passed twice, 0 and its star count, which LoginCard
			// later uses to size the star row.
			cardList.Add(new RoleEquipCard.CardData(model.allCards[i].id, model.allCards[i].id, 0,model.allCards[i].star));
		}
		UI_CardBtn.OnClickCallback = ShowCard;
		UI_PropBtn.OnClickCallback = ShowProp;
		UI_ExplainBtn.OnClickCallback = ShowExplain;
		UI_Close.OnClickCallback = (go) =>
		{
			UI_CardView.RemoveEvent(eFUIScrollViewEvent.Init, InitCard);
			UI_CardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
			UI_PropView.RemoveEvent(eFUIScrollViewEvent.Init, InitProp);
			UI_PropView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateProp);
			// nodeList is checked first because the prop view may never have been loaded.
			if (UI_CardView.nodeList != null)UI_CardView.cleanAll();
			if (UI_PropView.nodeList != null) UI_PropView.cleanAll();
			Close();
		};
		LookAward();
	}

	/// <summary>
	/// Init passes the node index in args[0]; a fresh copy of the cardItem template is made,
	/// activated and stored in nodeList at that index.
	/// </summary>
	private void InitCard(params object[] args)
	{
		int index = (int)args[0];
		GameObject go = GameUtils.AddChild(cardItem, UI_CardView.transform);
		go.SetActive(true);
		UI_CardView.nodeList[index] = go;
		LoginCard(go, index);
	}

	/// <summary>
	/// UpdateItem supplies an existing node in args[1], which is refilled for a new index instead
	/// of being recreated.
	/// </summary>
	private void UpdateCard(params object[] args)
	{
		int index = (int)args[0];
		GameObject go = (GameObject)args[1];
		LoginCard(go, index);
	}

	private void LoginCard(GameObject go, int index)
	{
		// The border texture path ends in the card's quality value, and the level label always
		// shows 1.
		go.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + cardList[index].DB.Quality);
		go.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(cardList[index].DB.Icon);
		go.transform.Find("Enabled/Name").GetComponent<FUILabel>().text = cardList[index].DB.Name;
		go.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text = "1";
		Transform cardStars = go.transform.Find("Enabled/Stars");
		// Star children from index Star upward are destroyed; e.g. a row of five for a three-star
		// card loses children 3 and 4. The first child is the template when more stars are needed.
		for (int i = cardList[index].Star; i < cardStars.childCount; i++)
		{
			UnityEngine.Object.Destroy(cardStars.GetChild(i).gameObject);
		}
		Transform star = cardStars.GetChild(0);
		for (int i = cardStars.childCount; i < cardList[index].Star; i++)
		{
			GameUtils.AddChild(star.gameObject, cardStars);
		}
		cardStars.GetComponent<UIGrid>().repositionNow = true;
		// The click handler is reassigned on every fill, so a reused node opens the detail view
		// for the card it currently shows.
		go.transform.Find("Enabled/Bg").GetComponent<FUIButton>().OnClickCallback = (card) =>
		{
			GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView", (v) =>
			{
				v.InitData(cardList[index]);
			}, ParentView.transform, true);
		};
	}

	private void InitProp(params object[] args)
	{
		int index = (int)args[0];
		GameObject go = GameUtils.AddChild(propItem, UI_PropView.transform);
		go.SetActive(true);
		UI_PropView.nodeList[index] = go;
		LoginProp(go, index);
	}
	private void UpdateProp(params object[] args)
	{
		int index = (int)args[0];
		GameObject go = (GameObject)args[1];
		LoginProp(go, index);
	}
	/// <summary>
	/// A CommonItem is created under itemRoot the first time a node is filled and reused after that.
	/// </summary>
	private void LoginProp(GameObject go, int index)
	{

		Transform itemRoot = go.transform.Find("itemRoot");
		var item = itemRoot.GetComponentInChildren<CommonItem>(true);
		if (item == null) item = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], itemRoot);
		// The item id comes from model.allGoods at the index the scroll view asked for.
		ItemConfig config = Config.get<ItemConfig>(model.allGoods[index]);
		go.transform.Find("name").GetComponent<FUILabel>().text = config.name;
		item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
		{
			I_ItemCfg = config,
			C_IsClick = true,
			C_Scroll = true,
		});
	}

	private void LookAward()
	{
		// Sorting by quality ascending happens before reLoad, so every index the scroll events
		// pass refers to the sorted list.
		cardList = cardList.OrderBy(c => c.DB.Quality).ToList();
		ShowCard(null);
		UI_CardView.AddEvent(eFUIScrollViewEvent.Init, InitCard);
		UI_CardView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
		UI_CardView.reLoad(cardList.Count);
		UI_CardView.transform.localPosition = new UnityEngine.Vector3(-420, 133, 0);
	}

	private void ShowCard(GameObject arg0)
	{
		UI_CardView.gameObject.SetActive(true);
		UI_PropView.gameObject.SetActive(false);
		explain.SetActive(false);
		// Exactly one of red1, red2 and red3 is active after each tab handler, marking the
		// selected tab.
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
		// Handlers are added and the list loaded only while the prop view has no nodes, so later
		// visits to this tab reuse the built list.
		if (UI_PropView.nodeList == null || UI_PropView.nodeList.Count == 0)
		{
			UI_PropView.AddEvent(eFUIScrollViewEvent.Init, InitProp);
			UI_PropView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateProp);
			UI_PropView.reLoad(model.allGoods.Count);
			UI_PropView.transform.localPosition = new UnityEngine.Vector3(-382, 136, 0);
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
		// The explanation text is looked up again every time this tab opens.
		explain.GetComponent<FUILabel>().text = GetConfig();
	}

	private string GetConfig()
	{
		string tips = "";
		Dictionary<string, ConfigData> configList = Config.getConfig<LotteryConfig>();
		List<ConfigData> tmp = GameUtils.DicToList<string, ConfigData>(configList);
		// Every LotteryConfig entry is scanned; when several have type 6 the last in list order
		// wins, and none leaves the empty string.
		for (int i = 0; i < tmp.Count; i++)
		{
			LotteryConfig conf = (LotteryConfig)tmp[i];
			if (conf.type == 6)
			{
				tips = conf.help;
			}
		}
		return tips;
	}
}
