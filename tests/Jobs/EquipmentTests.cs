using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Equipment (cloth, artifacts, altar, temple, emblems, runestones) and the bag.</summary>
public class EquipmentTests
{
	/// <summary>Presses a button of a widget (a part of a shown view that is no view of its own) once it can be pressed (no net mask up).</summary>
	internal static void Tap<T>(string view, string button) where T : Component
	{
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => (b = BaseView.showViewDic[view].GetComponentsInChildren<T>().SelectMany(w => w.GetComponentsInChildren<FUIButton>())
			.FirstOrDefault(x => x.name == button && x.OnClickCallback != null && x.isEnabled)) != null && !TestGame.NetMask() && TestGame.InputOn(), 300), "no " + typeof(T).Name + "/" + button);
		UICamera.Click(b.gameObject);
	}

	/// <summary>The small tip the code shows, as the player reads it.</summary>
	static bool Tip(string text) => TestGame.RunUntil(() => TestGame.Shown("SmallTipsView")
		&& BaseView.showViewDic["SmallTipsView"].GetComponentsInChildren<SmallTipsItem>().Any(i => i.UI_Label.text == text), 120);

	static void OpenBag(string replies = null, int items = 6)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView")));
		TestGame.Click("MainUIView", "Bag");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BagItemView") && Rows().Length == items, 600));
	}

	static BagEquipItem[] Rows() => BaseView.showViewDic["BagItemView"].GetComponentsInChildren<BagEquipItem>(true);

	/// <summary>Selects an item's row: the info panel shows it.</summary>
	static BagItemInfoView Pick(string sid)
	{
		UICamera.Click(Rows().First(r => r.Data.sid == sid).GetComponentInChildren<FUIButton>().gameObject);
		var info = ((BagItemView)BaseView.showViewDic["BagItemView"]).bagItemInfoView;
		Assert.True(TestGame.RunUntil(() => info.ItemData?.sid == sid));
		return info;
	}

	[Fact]
	public void Bag_lists_the_items_and_opens_all_three_chests()
	{
		// A refused use (BagNet's box_award_error) shows FeedBackCmdConfig's tip and keeps the chests.
		string replies = TestGame.Replies(), use = Path.Combine(replies, "sgame/storage/use.sid=15001.txt"), chests = File.ReadAllText(use);
		TestGame.Reply(replies, "/sgame/storage/use.sid=15001", "\"box_award_error\"");
		OpenBag(replies);
		Assert.False(BaseView.showViewDic["BagItemView"].GetComponentInChildren<CommonUserTittle>(true).transform.Find("Tips/Content").gameObject.activeSelf); // the coin tip, shown only while a coin is held
		Pick("15001");
		string[] templates = { "CommonGetAwardView", "Item", "CircleBar", "EquipInfo", "BagTreasureUseView" }; // the bag's templates rest hidden beside their copies, a chest's use panel's too
		bool Shown(string template) => BaseView.showViewDic["BagItemView"].transform.Find(template).gameObject.activeSelf;
		Assert.Equal("Silver Chest", TestGame.Find<UILabel>("BagItemView", "Name").text);
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Tap<BagTreasureUseView>("BagItemView", "BtnSell");
		Assert.True(Tip("This chest could not be opened."));
		Assert.Equal(3, BagModel.inst.GetItemBySid("15001").count);
		Assert.Equal(10000, UserInfoModel.inst.Gold);
		Assert.Empty(templates.Where(Shown));
		File.WriteAllText(use, chests.Replace("{rmb,20},", "{rmb,20},{hero,106,1,1},")); // and Fenna, not held
		Tap<BagTreasureUseView>("BagItemView", "BtnSell");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("15001") == null));
		LotteryTests.TapShowcase(2); // a new hero: its art, then its model
		CommonRoleView role = null;
		Assert.True(TestGame.RunUntil(() => (role = BaseView.showViewDic["BagItemView"].GetComponentInChildren<CommonRoleView>()) != null, 300));
		GameObject fenna = role.transform.Find("icon").gameObject;
		UICamera.Press(fenna, true); // held: her tip, her level once
		Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<ItemTipsView>()?.transform.Find("Content/TitleContent/have").GetComponent<UILabel>().text == "Lv.1", 30));
		UICamera.Press(fenna, false);
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/use") && q.Contains("sid: 15001") && q.Contains("num: 3"));
		Tap<CommonGetAwardView>("BagItemView", "ok"); // the awards are credited as their view closes
		// the chests' ten potion shards and the bag's ten fuse on their own: 20 shards, 2 potions, AutomaticFuseConfig's 100 gold
		Assert.True(TestGame.RunUntil(() => Rows().Length == 4 && BagModel.inst.GetItemBySid("1001").count == 7));
		Assert.Contains("/sgame/equipment/equip_compound {num: 2, sid: 1001}", TestGame.Server.Requests);
		Assert.Null(BagModel.inst.GetItemBySid("4001"));
		Assert.Equal(10400, UserInfoModel.inst.Gold);
		Assert.True(Tip("[46e441] 20 Potion Shard fused into 2 Stamina Potion[-]"));
		TestGame.Stop();
	}

	[Fact]
	public void Shards_left_by_a_refused_auto_fuse_fuse_with_the_next_chests_shards()
	{
		string replies = TestGame.Replies();
		TestGame.Reply(replies, "/sgame/equipment/equip_compound", "properror");
		OpenBag(replies);
		Pick("15001");
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Tap<BagTreasureUseView>("BagItemView", "BtnSub");
		Tap<BagTreasureUseView>("BagItemView", "BtnSell");
		Tap<CommonGetAwardView>("BagItemView", "ok");
		Assert.True(TestGame.RunUntil(() => TestGame.Server.Requests.Contains("/sgame/equipment/equip_compound {num: 2, sid: 1001}")));
		TestGame.Reply(replies, "/sgame/equipment/equip_compound", "ok");
		Tap<BagTreasureUseView>("BagItemView", "BtnSell");
		Tap<CommonGetAwardView>("BagItemView", "ok");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("4001") == null)); // 30 shards: the refused 20 and the last chest's 10
		Assert.Contains("/sgame/equipment/equip_compound {num: 3, sid: 1001}", TestGame.Server.Requests);
		TestGame.Stop();
	}

	[Fact]
	public void Chests_opened_while_some_remain_leave_one_chest_icon_on_the_use_panel()
	{
		// BagTreasureUseView mend: the panel shown again for the chest left replaces its icon, not stacks another
		OpenBag();
		Pick("15001");
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Tap<BagTreasureUseView>("BagItemView", "BtnSub");
		Tap<BagTreasureUseView>("BagItemView", "BtnSell");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("15001").count == 1));
		Transform icons = BaseView.showViewDic["BagItemView"].GetComponentInChildren<BagTreasureUseView>(true).transform.Find("Bg/itemInfoRoot/Item");
		Assert.True(TestGame.RunUntil(() => icons.GetComponentsInChildren<CommonItem>(true).Length == 1, 30));
		TestGame.Stop();
	}

	[Fact]
	public void Ten_potion_shards_are_combined_in_the_bag_into_a_potion_for_their_gold()
	{
		OpenBag();
		Pick("4001");
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Tap<BagItemCompositeView>("BagItemView", "BtnComposite");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("4001") == null));
		Assert.Contains("/sgame/equipment/equip_compound {num: 1, sid: 1001}", TestGame.Server.Requests);
		Assert.Equal(6, BagModel.inst.GetItemBySid("1001").count);
		Assert.Equal(9900, UserInfoModel.inst.Gold);
		Assert.True(Tip("[46e441]Made!"));
		TestGame.Stop();
	}

	[Fact]
	public void An_item_with_no_price_is_not_sold()
	{
		OpenBag();
		Pick("1001");
		TestGame.Click("BagItemView", "BtnSell");
		Assert.True(Tip("This item cannot be sold."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/sell_prop"));
		TestGame.Stop();
	}

	[Fact]
	public void Stamina_potions_are_drunk_from_the_bag_up_to_the_stamina_limit()
	{
		// a player at 4880 stamina drinks two (the reply carries 4880 + 120), then a third would pass the limit of 5000
		OpenBag(ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 60, ", " 4880, "),
			"/sgame/storage/use.sid=1001", ActivityTests.Changed("/sgame/storage/use.sid=1001", "{120,", "{5000,")));
		bool Stamina(string shown) => TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentInChildren<CommonUserTittle>()
			.transform.Find("Content/Power").GetComponentsInChildren<FUILabel>().Any(l => l.name == "Label" && l.text == shown), 60);
		Assert.True(Stamina("4880/65"));
		Pick("1001");
		Assert.Equal("Use", TestGame.Find<FUIButton>("BagItemView", "BtnEquipInfo").UI_Label.text);
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<FUILabel>("BagItemView", "PwoerCount")?.text == "60", 120));
		Tap<BagUsePwoerView>("BagItemView", "BtnAdd");
		Assert.Equal("120", TestGame.Find<FUILabel>("BagItemView", "PwoerCount").text);
		Tap<BagUsePwoerView>("BagItemView", "BtnUse");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("1001").count == 3));
		Assert.Equal("3", BaseView.showViewDic["BagItemView"].GetComponentsInChildren<BagEquipItem>().Single(i => i.Data.sid == "1001").transform.Find("icon/num").GetComponent<UILabel>().text);
		Assert.Contains("/sgame/storage/use {sid: 1001, num: 2}", TestGame.Server.Requests);
		Assert.True(Stamina("5000/65"));
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Tap<BagUsePwoerView>("BagItemView", "BtnUse");
		Assert.True(Tip("Your stamina is full."));
		Assert.Single(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/use"));
		TestGame.Stop();
	}

	[Fact]
	public void Items_are_sold_from_the_bag_for_their_price()
	{
		OpenBag(HeroTests.Player("{\"3602\",4},{\"15001\",3},{\"1001\",5},{\"3101\",7}", "\"101\",5,1500", "\"102\",1,0"), 4);
		Pick("3602");
		Assert.Equal("[5F330D]300[-]", TestGame.Find<UILabel>("BagItemView", "Price").text);
		TestGame.Click("BagItemView", "BtnSell");
		Tap<BagItemSellView>("BagItemView", "BtnAdd");
		Tap<BagItemSellView>("BagItemView", "BtnSell");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("3602").count == 2));
		Assert.Contains("/sgame/storage/sell_prop {props: \"3602,2\"}", TestGame.Server.Requests);
		Assert.Equal(10600, UserInfoModel.inst.Gold);
		// an EXP potion is used on a hero, a hero shard (the soul-stone kind) shows its hero
		Assert.Equal("Use", TestGame.Find<FUIButton>("BagItemView", "BtnEquipInfo").UI_Label.text);
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentsInChildren<BagRoleUseItem>().Length == 2, 120));
		TestGame.RunUntil(() => false, 5); // the table lays its rows out
		// each hero's row pressed with the pointer where it stands on the screen: Arlen is at the player's level, so no potion is
		// used; Brisa is fed one
		Transform Row(string hero) => BaseView.showViewDic["BagItemView"].GetComponentsInChildren<BagRoleUseItem>().Single(r => HeroTests.Label(r, "Name") == hero).transform.Find("Bg");
		PointerTap(Row("Arlen"));
		Assert.True(Tip("A hero cannot pass your level."));
		Assert.Equal(2, BagModel.inst.GetItemBySid("3602").count);
		PointerTap(Row("Brisa"));
		Assert.Equal(1, BagModel.inst.GetItemBySid("3602").count);
		Pick("3101");
		Assert.Equal("Details", TestGame.Find<FUIButton>("BagItemView", "BtnEquipInfo").UI_Label.text);
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CompositeAndEquipmentView"), 120));
		Assert.Equal("101", HeroRoleModel.inst.MRoleEquipInfo.roleConfig.Sid);
		TestGame.Stop();
	}

	[Fact]
	public void Each_bag_tab_lists_its_own_items()
	{
		Assert.DoesNotContain("Exception", TestGame.Logged(() =>
		{
			OpenBag(HeroTests.Player("{\"3101\",7},{\"3104\",2},{\"4000\",1},{\"4001\",3},{\"15001\",3},{\"3602\",4},{\"1001\",5},{\"3001\",1},{\"2001\",2},{\"3539\",4}"), 10);
			foreach (var (tab, sids) in new[] { ("BtnStone", "3101,3104,4000"), ("BtnChips", "4001"), ("BtnConsume", "1001,15001,3602"), ("BtnEquip", "3001"),
				("BtnMat", "2001,3539"), ("BtnAll", "1001,15001,2001,3001,3101,3104,3539,3602,4000,4001") })
			{
				TestGame.Click("BagItemView", tab);
				Assert.True(TestGame.RunUntil(() => string.Join(",", Rows().Select(r => r.Data.sid).OrderBy(x => x)) == sids, 120), tab);
			}
			// a material's Details list where it comes from (ItemConfig origin: stage 1-1)
			Pick("2001");
			TestGame.Click("BagItemView", "BtnEquipInfo");
			Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("BagItemView", "ToPlaceName")?.text == "Stage 1-1", 120));
			Assert.Equal("Chapter 1", TestGame.Find<UILabel>("BagItemView", "ToPlaceTitle").text);
			PointerTap(BaseView.showViewDic["BagItemView"].GetComponentInChildren<BagItemDetailView>().transform.Find("Mask")); // a press on its mask closes it
			Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentInChildren<BagItemDetailView>() == null, 60));
			// the sanctuary's ore lists the sanctuary (origin type 3)
			Pick("3539");
			TestGame.Click("BagItemView", "BtnEquipInfo");
			Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("BagItemView", "ToPlaceName")?.text == "Sanctuary", 120));
			// equipment after a chest shows its own Details, not the chest's Use
			Pick("15001");
			Pick("3001");
			Assert.Equal("Details", TestGame.Find<FUIButton>("BagItemView", "BtnEquipInfo").UI_Label.text);
			// the handbook's and the cards' tabs open their screens, whose backs show the bag
			TestGame.Click("BagItemView", "BtnRolePicture");
			TestGame.Click("HandBookView", "Return");
			TestGame.Click("BagItemView", "UltimaBtn");
			RoleEquipCard.BagView cards = null; // the card bag at rest: the four big cards, no template
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("RoleEquipCardView") && (cards = BaseView.showViewDic["RoleEquipCardView"].GetComponentsInChildren<RoleEquipCard.BagView>().SingleOrDefault())?
				.transform.Find("Content/menu/bigCards").childCount == 4, 120));
			Assert.Empty(TestGame.ShownOf(cards, "Content/menu/smallCardItem", "Content/menu/bigCardItem"));
			TestGame.Click("RoleEquipCardView", "close");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("BagItemView") && !TestGame.Shown("RoleEquipCardView")));
		}));
		TestGame.Stop();
	}

	[Fact]
	public void A_choice_chest_asks_for_a_pick_then_sends_it()
	{
		OpenBag();
		Pick("15002");
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentsInChildren<SelectRewardsItem>().Length == 2, 300));
		Assert.Equal(new[] { "Gold", "Diamonds" }, BaseView.showViewDic["BagItemView"].GetComponentsInChildren<SelectRewardsItem>().Select(i => i.transform.Find("name").GetComponent<UILabel>().text));
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["BagItemView"].GetComponentInChildren<CommonGetSelectRewardsView>(), "SelectRewardsItem", "CommonGetAwardView", "ConmmonItem"));
		Tap<CommonGetSelectRewardsView>("BagItemView", "Mask"); // the mask around the picker cancels it, as Cancel does
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentInChildren<CommonGetSelectRewardsView>() == null, 60));
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentsInChildren<SelectRewardsItem>().Length == 2, 300));
		Tap<CommonGetSelectRewardsView>("BagItemView", "PleaseSelectReward");
		Assert.True(Tip("Please select a reward"));
		UICamera.Click(BaseView.showViewDic["BagItemView"].GetComponentsInChildren<SelectRewardsItem>()[1].gameObject);
		Tap<CommonGetSelectRewardsView>("BagItemView", "Btn_min");
		Assert.Equal("Open 1 of 2 (at most 2)", TestGame.Find<UILabel>("BagItemView", "tips2").text);
		Tap<CommonGetSelectRewardsView>("BagItemView", "PleaseSelectReward");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("15002").count == 1));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/use") && q.Contains("select_index: \"2\"") && q.Contains("num: 1"));
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentInChildren<CommonGetAwardView>() != null));
		TestGame.Stop();
	}

	[Fact]
	public void A_choice_chest_count_stepped_down_opens_that_many()
	{
		OpenBag(ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", "{15002,2}", "{15002,14}")));
		Pick("15002");
		TestGame.Click("BagItemView", "BtnEquipInfo");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["BagItemView"].GetComponentsInChildren<SelectRewardsItem>().Length == 2, 300));
		Tap<CommonGetSelectRewardsView>("BagItemView", "PleaseSelectReward");
		Assert.True(Tip("Please select a reward"));
		UICamera.Click(BaseView.showViewDic["BagItemView"].GetComponentsInChildren<SelectRewardsItem>()[1].gameObject);
		for (int i = 0; i < 6; i++) Tap<CommonGetSelectRewardsView>("BagItemView", "Btn_Reduce"); // 14 down to 8 (8 of 14: a float a hair above 7 steps)
		Assert.Equal("Open 8 of 14 (at most 14)", TestGame.Find<UILabel>("BagItemView", "tips2").text);
		Tap<CommonGetSelectRewardsView>("BagItemView", "PleaseSelectReward");
		Assert.True(TestGame.RunUntil(() => BagModel.inst.GetItemBySid("15002").count == 6));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/use") && q.Contains("num: 8"));
		TestGame.Stop();
	}

	/// <summary>Presses the button at a path of a shown view (where several buttons share a name), once no reply is awaited behind the net mask, as a player can.</summary>
	internal static void PressAt(string view, string path)
	{
		FUIButton b = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown(view) && (b = BaseView.showViewDic[view].transform.Find(path).GetComponent<FUIButton>()).OnClickCallback != null
			&& !FUIButton.isDisabledBtn && !TestGame.NetMask(), 600), "no " + view + "/" + path);
		UICamera.Click(b.gameObject);
	}

	/// <summary>The pointer put on a part where it stands, pressed and let go; what its ray meets is clicked, as NGUI does.</summary>
	internal static void PointerTap(Transform at)
	{
		GameObject hit = TestGame.PointAt(at);
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		UICamera.Click(hit);
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
	}

	internal static string Label(string view, string path) => BaseView.showViewDic[view].transform.Find(path).GetComponent<UILabel>().text;

	internal static void MainCity(string replies = null)
	{
		TestGame.StartAsReturningPlayer(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("MainUIView") && TestGame.Shown("UserTitleView")));
		TestGame.RunUntil(() => false, 30); // the city's panels finish loading
	}

	static void OpenGoldPointing(string replies = null)
	{
		MainCity(replies);
		PressAt("UserTitleView", "Content/Gold/LabelCount/AddBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GoldPointingView") && TestGame.Server.Requests.Any(q => q.StartsWith("/sgame/alchemy/get_alchemy_times")), 300));
	}

	[Fact]
	public void Gold_pointing_shows_cost_and_gold_and_VIP_0_has_no_tries()
	{
		OpenGoldPointing();
		Assert.Equal("X10", Label("GoldPointingView", "Content/GP/diamondIcon/Label"));
		Assert.Equal("X5000", Label("GoldPointingView", "Content/GP/goldIcon/Label"));
		Assert.Equal("(No tries left today)", Label("GoldPointingView", "Content/GP/count"));
		Transform view = BaseView.showViewDic["GoldPointingView"].transform; // at rest: no record, no gold won, crit or bonus flying up
		Assert.Empty(new[] { "Content/recordPanel", "Content/GP/getGold", "Content/GP/strike", "Content/GP/double" }.Where(p => view.Find(p).gameObject.activeSelf));
		PressAt("GoldPointingView", "Content/GP/checkBtn"); // the record: none yet
		Assert.True(TestGame.RunUntil(() => view.Find("Content/recordPanel").gameObject.activeSelf && view.Find("Content/recordPanel/panel/noRecordTips").gameObject.activeSelf, 60));
		Assert.False(view.Find("Content/recordPanel/tmp").gameObject.activeSelf);
		PressAt("GoldPointingView", "Content/recordPanel/Close");
		Assert.True(TestGame.RunUntil(() => !view.Find("Content/recordPanel").gameObject.activeSelf, 60));
		PressAt("GoldPointingView", "Content/GP/Btn_left");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GoldPointingView"].transform.Find("Content/VIP").gameObject.activeSelf, 60));
		Assert.Equal("No more conversions today. A higher VIP level gives more.", Label("GoldPointingView", "Content/VIP/tip"));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/alchemy/alchemys"));
		TestGame.Click("GoldPointingView", "Close"); // the converter's own Close, not the hidden record's
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("GoldPointingView"), 60));
		TestGame.Stop();
	}

	[Fact]
	public void Gold_pointing_at_VIP_2_spends_the_diamonds_and_adds_the_gold_times_the_crit()
	{
		string replies = ActivityTests.Replies("/sgame/role/get_user", ActivityTests.Changed("/sgame/role/get_user", " 0,              % 6", " 300,  % 6"));
		OpenGoldPointing(replies);
		Assert.Equal("Tries left: 10 / 10", Label("GoldPointingView", "Content/GP/count"));
		PressAt("GoldPointingView", "Content/GP/Btn_left");
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 20000), "gold " + UserInfoModel.inst.Gold);
		Assert.Contains("times: 1", ActivityTests.Sent("/sgame/alchemy/alchemys").Single());
		Assert.Equal(490, UserInfoModel.inst.RMB);
		Assert.Equal("Tries left: 9 / 10", Label("GoldPointingView", "Content/GP/count"));
		// the server refuses the next (the tries used elsewhere): its prompt shows, no gold comes and no diamonds go
		TestGame.Reply(replies, "/sgame/alchemy/alchemys", "times_not_enough");
		TestGame.Press(BaseView.showViewDic["GoldPointingView"].transform.Find("Content/GP/Btn_left").GetComponent<FUIButton>());
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GoldPointingView"].transform.Find("Content/VIP").gameObject.activeSelf));
		Assert.Equal((20000L, 490L), (UserInfoModel.inst.Gold, UserInfoModel.inst.RMB));
		TestGame.Stop();
	}

	static void OpenBuyPve(string replies = null)
	{
		MainCity(replies);
		PressAt("UserTitleView", "Content/Energy/LabelCount/AddBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BuyPveView"), 900));
	}

	[Fact]
	public void Buying_stamina_costs_the_days_price_and_counts_down_the_purchases()
	{
		string replies = TestGame.Replies(), bought = File.ReadAllText(Path.Combine(replies, "sgame/storage/buy_pve.txt"));
		TestGame.Reply(replies, "/sgame/storage/buy_pve", "buy_pve_max_error");
		OpenBuyPve(replies);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("BuyPveView", "numHint").text == "Purchases left today: 3"));
		Assert.Equal("200", TestGame.Find<UILabel>("BuyPveView", "num").text); // the 4th buy's: BuyPveConfig's last row
		// The more-times event's three bonus buys are made: none is left, and the next buy has none.
		Assert.Equal("Bonus buys left: 0", Label("BuyPveView", "Content/activity/desc/Label"));
		Assert.Equal("Next buy's stamina bonus: x0", Label("BuyPveView", "Content/activity/desc/value"));
		TestGame.Click("BuyPveView", "buyBtn"); // refused: no purchase is counted
		Assert.True(ActivityTests.Tip("Your stamina is full."));
		TestGame.Reply(replies, "/sgame/storage/buy_pve", bought);
		TestGame.Click("BuyPveView", "buyBtn");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.PvePoint == 180));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/buy_pve"));
		Assert.Equal(300, UserInfoModel.inst.RMB);
		Assert.Equal("Purchases left today: 2", TestGame.Find<UILabel>("BuyPveView", "numHint").text);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("AwardTipsView") && BaseView.showViewDic["AwardTipsView"].GetComponentInChildren<AwardTipsItem>() != null)); // the toast of the stamina bought, its icon's template hidden
		Assert.Empty(TestGame.ShownOf(BaseView.showViewDic["AwardTipsView"], "Item"));
		TestGame.Stop();
	}

	[Fact]
	public void Bonus_buys_left_count_the_event_s_bonus_buys_not_the_day_s_purchases()
	{
		// the more-times event starts after the day's three buys: none of its three bonus buys used
		OpenBuyPve(ActivityTests.Replies("/sgame/active_port/get_actives", ActivityTests.Changed("/sgame/active_port/get_actives", "{1,pve,[10,20,30],3}", "{1,pve,[10,20,30],0}")));
		Assert.True(TestGame.RunUntil(() => Label("BuyPveView", "Content/activity/desc/Label") == "Bonus buys left: 3"));
		TestGame.Click("BuyPveView", "buyBtn");
		Assert.True(TestGame.RunUntil(() => Label("BuyPveView", "Content/activity/desc/Label") == "Bonus buys left: 2"));
		TestGame.Stop();
	}

	[Fact]
	public void No_stamina_is_bought_when_the_day_s_purchases_are_used()
	{
		string replies = TestGame.Replies();
		TestGame.Reply(replies, "/sgame/storage/get_buy_pve", "{3,3}");
		OpenBuyPve(replies);
		TestGame.Click("BuyPveView", "buyBtn");
		Assert.True(Tip("None left for today."));
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/storage/buy_pve"));
		TestGame.Stop();
	}

	/// <summary>Replies of a level 38 player (exp 74100): the second login step carries the slots of the features open
	/// by then, each empty (arena as its reply, out of a legion, no temples or artifacts), and the emblems <paramref name="coats"/>.</summary>
	internal static string Veteran(string coats = "[]")
	{
		string replies = TestGame.Replies(), user = Path.Combine(replies, "sgame/role/get_user.txt"), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace(" 1200,", " 74100,"));
		File.WriteAllText(info, File.ReadAllText(info)
			.Replace("none,          % 2 arena", PvpTests.Term(replies, "sgame/arena/get_arena_info") + ", % 2 arena")
			.Replace("none,          % 3 ", "{},            % 3 ")
			.Replace("none,none,none, % 4-6", "{\"\",0,0,0,[],0,0,[],0,[]},{0,[]},[], % 4-6")
			.Replace("none,[],       % 7-8", "[],[],         % 7-8")
			.Replace("none,          % 9 ", "[],            % 9 ")
			.Replace("none,          % 11 ", "[],            % 11 ")
			.Replace("[],{0,0,0,0,0,0},[],none,none, % 18-22", "[],{0,0,0,0,0,0}," + coats + ",none,none, % 18-22"));
		return replies;
	}

	/// <summary>The artifact hub from the main city's Fete button (FunOpenConfig 44, level 22): a level-23 player (exp 25300);
	/// if high, the veteran at level 45 (exp 100000), whose login and hub log no exception.</summary>
	internal static void OpenHub(bool high, System.Action<string> data = null)
	{
		string replies = high ? Veteran() : PvpTests.Player(25300, TestGame.Replies());
		data?.Invoke(replies);
		if (high) TestGame.Reply(replies, "/sgame/role/get_user", File.ReadAllText(Path.Combine(replies, "sgame/role/get_user.txt")).Replace(" 74100,", " 100000,"));
		string log = TestGame.Logged(() =>
		{
			MainCity(replies);
			TestGame.Click("MainUIView", "Fete");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArtifactMainEntryView"), 600));
			TestGame.RunUntil(() => false, 30); // the hub's OnShow
		});
		if (high) Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void The_artifact_hub_shows_its_entries_locked_below_their_levels()
	{
		OpenHub(false);
		Assert.True(TestGame.RunUntil(() => Label("ArtifactMainEntryView", "Content/grid/Altar/ConLv") == "Lv 35"));
		Assert.Equal("Gods Altar", Label("ArtifactMainEntryView", "Content/grid/Altar/Name"));
		Assert.Equal("Lv 25", Label("ArtifactMainEntryView", "Content/grid/Artifact/ConLv"));
		Assert.Equal("Lv 38", Label("ArtifactMainEntryView", "Content/grid/Coat/ConLv"));
		PressAt("ArtifactMainEntryView", "Content/grid/Coat");
		Assert.True(Tip("Unlocks at level 38.")); // FunOpenConfig 51: hidetype 3, the locked button's tip
		Assert.False(TestGame.Shown("CoatOfArmsView"));
		TestGame.Stop();
	}

	/// <summary>Opens the altar and presses its upgrade; gives the heroes' power from before the press.</summary>
	static int[] OpenAltar(string slots = null)
	{
		OpenHub(true, slots == null ? null : (string r) => TestGame.Reply(r, "/sgame/altar/get_altar_info", "{1,[" + slots + "],[{\"101\",3},{\"102\",2}]}"));
		PressAt("ArtifactMainEntryView", "Content/grid/Altar");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodsAltarView") && GodsAltarModel.inst.altarInfo != null, 600));
		int[] power = BagModel.inst.RoleDataList.Select(r => r.Fighting).ToArray();
		Transform view = BaseView.showViewDic["GodsAltarView"].transform; // no upgrade effect, nor the opened bonus box's mask, before an upgrade
		Assert.False(view.Find("Content/UpEffect").gameObject.activeSelf || view.Find("Content/title/MessageBox/Mask").gameObject.activeSelf || CoinTip(view));
		PressAt("GodsAltarView", "Content/BG/Btn");
		Tap<AltarUpgradeWidget>("GodsAltarView", "Btn");
		return power;
	}

	/// <summary>Whether a title bar's coin tip (Tips/Content) is shown in the altar: its template's (UserTitle) or a copy's.</summary>
	static bool CoinTip(Transform view) => view.GetComponentsInChildren<Transform>().Any(t => t.name == "Content" && t.parent.name == "Tips");

	[Fact]
	public void A_login_from_the_altar_s_level_reads_its_record()
	{
		string log = TestGame.Logged(() => MainCity(Veteran())); // level 38, the altar open from 35: the login's slot 26 is the shipped altar, Arlen at 3 stars on slot 1
		Assert.DoesNotContain("Error: none", log);
		// read before the altar is opened: its level 1 bonus (AltarPropertyLib altar1: HP 500, ATK 50) and slot 1's by Arlen's 3 stars (AltarPropertyLib slot1s3: HP 300)
		Assert.False(TestGame.Server.Requests.Any(q => q.StartsWith("/sgame/altar/get_altar_info")));
		Assert.Equal(3, GodsAltarModel.inst.altarInfo.altarAllSlots[1].starCount);
		Assert.Equal(new[] { "MaxHp 800", "Attack 50" }, GodsAltarModel.inst.fixProp.Select(p => p.Key + " " + p.Value));
		TestGame.Stop();
	}

	[Fact]
	public void The_altar_shows_its_level_props_and_upgrades_for_gold()
	{
		int[] power = OpenAltar("{1,\"101\",4,1}"); // a 4-star hero stands on it (AltarSlotConfig.fightRq is read by its stars)
		Assert.Equal(new[] { "HP +500", "ATK +50" }, BaseView.showViewDic["GodsAltarView"].transform.Find("Content/BG/name/ScrollView/Table").GetComponentsInChildren<UILabel>().Select(l => l.text));
		Assert.True(TestGame.RunUntil(() => GodsAltarModel.inst.altarInfo.AltarLv == 2));
		Assert.False(CoinTip(BaseView.showViewDic["GodsAltarView"].transform));
		// every hero gains at least the HP and ATK the altar showed, weighted as RoleDataFighting weighs them (its slots add more)
		double shown = 500 * GameConfig.get<RoleDataFighting>("MaxHp").v + 50 * GameConfig.get<RoleDataFighting>("Attack").v;
		Assert.True(TestGame.RunUntil(() => BagModel.inst.RoleDataList.Select((r, i) => r.Fighting - power[i]).All(gain => gain >= shown), 60));
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/altar/up_level"));
		Assert.Equal(5000, UserInfoModel.inst.Gold);
		PressAt("GodsAltarView", "Content/help");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GodsAltarView"].GetComponentInChildren<CommonRuleWidget>() != null));
		SocialTests.AtRest("GodsAltarView", "help"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	/// <summary>Opens slot 1's hero picker (its heroes listed, no exception logged), picks the hero and confirms (and the
	/// slot's props going down, if it asks); the altar's reply puts that hero on slot 1, shown with the stars it holds.</summary>
	static void PutOnSlot1(string hero, int stars)
	{
		var picker = Slot1Picker();
		UICamera.Click(picker.GetComponentsInChildren<AltarHeroHead>().Single(h => h.transform.parent.name == "list" && h.mRoleData.Sid == hero).transform.Find("hero").gameObject);
		Tap<AltarChooseRoleWidget>("GodsAltarView", "ConfirmBtn");
		if (TestGame.RunUntil(() => TestGame.Shown("MessageBoxView") || TestGame.Server.Requests.Any(q => q.Contains("1," + hero + "\"")), 120) && TestGame.Shown("MessageBoxView"))
			TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(TestGame.RunUntil(() => GodsAltarModel.inst.altarInfo.altarAllSlots[1].heroId == hero
			&& BaseView.showViewDic["GodsAltarView"].GetComponentInChildren<AltarChooseRoleWidget>(true) == null, 300)); // the picker closed
		Transform view = BaseView.showViewDic["GodsAltarView"].transform;
		Assert.True(TestGame.RunUntil(() => view.Find("Content/RoleModel/root/1/" + hero) != null // its model, and its stars once their change has played
			&& GodsAltarModel.inst.altarInfo.altarAllSlots[1].starCount == stars && view.Find("Content/RolesRoot/1/Stars").childCount == stars, 300));
	}

	/// <summary>Opens slot 1's hero picker, its heroes listed, no exception logged.</summary>
	internal static AltarChooseRoleWidget Slot1Picker()
	{
		AltarChooseRoleWidget picker = null;
		string log = TestGame.Logged(() =>
		{
			Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GodsAltarView"].transform.Find("Content/RolesRoot/1/Base").GetComponent<BoxCollider>().enabled, 300)); // once the stars' change has played
			PressAt("GodsAltarView", "Content/RolesRoot/1/Base");
			Assert.True(TestGame.RunUntil(() => (picker = BaseView.showViewDic["GodsAltarView"].GetComponentInChildren<AltarChooseRoleWidget>()) != null
				&& picker.GetComponentsInChildren<AltarHeroHead>().Count(h => h.transform.parent.name == "list") == BagModel.inst.RoleDataList.Count, 300)); // every hero held
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Empty(TestGame.ShownOf(picker, "item")); // the rules' template (its help button shows a copy)
		return picker;
	}

	[Fact]
	public void The_altar_s_slot_takes_each_hero_picked_from_a_picker_showing_a_4_star_hero()
	{
		OpenHub(true, r => FennaAndAster(r, 5000, 10500)); // the shipped altar: Arlen at 3 stars on slot 1; Fenna at level 10 and Aster at 15 held too
		PressAt("ArtifactMainEntryView", "Content/grid/Altar");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GodsAltarView") && GodsAltarModel.inst.altarInfo != null, 600));
		var picker = Slot1Picker();
		// slot 1's props by Arlen's 3 stars (AltarPropertyLib slot1s3), each line its prop's name and value
		Assert.Equal(new[] { "MaxHp HP +300" }, picker.transform.Find("Content/detailedInfo/Prop/ScrollView/Grid").Cast<Transform>().Select(t => t.name + " " + t.GetComponent<UILabel>().text));
		Assert.Equal(Enumerable.Range(1, 5), picker.transform.Find("Content/PropInfo/Scroll/Grid").Cast<Transform>().Select(row => row.Find("Hint").Cast<Transform>().Count(star => star.gameObject.activeSelf))); // each star row its stars
		// each star row the picker lists opens its popup with the star's bonus (AltarPropertyLib slot1sN) and price (AltarActivationPropConfig 101); the next star charges once, below
		Assert.Equal(Enumerable.Range(1, 5).Select(n => "HP " + n * 100 + " [38C03E]10K[-]/" + n * 1000), picker.transform.Find("Content/PropInfo/Scroll/Grid").Cast<Transform>().ToList().Select(row =>
		{
			UICamera.Click(row.Cast<Transform>().Single(c => c.name.StartsWith("State") && c.gameObject.activeSelf).gameObject);
			AltarUpgradeWidget up = null;
			TestGame.RunUntil(() => (up = BaseView.showViewDic["GodsAltarView"].GetComponentInChildren<AltarUpgradeWidget>()) != null && up.GetComponentsInChildren<UILabel>().Any(l => l.name == "num"), 60); // its price's item loads
			string shown = string.Join(" ", up.GetComponentsInChildren<UILabel>().Where(l => l.name == "past" || l.name == "num").Select(l => l.text));
			Tap<AltarUpgradeWidget>("GodsAltarView", "CloseBtn");
			Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["GodsAltarView"].GetComponentInChildren<AltarUpgradeWidget>() == null, 60));
			return shown;
		}));
		// Arlen's 4th star from his picker (AltarActivationPropConfig 101: 4000 gold); up_hero type 1 raises him
		UICamera.Click(picker.transform.Find("Content/PropInfo/Scroll/Grid/4/State2").gameObject);
		Tap<AltarUpgradeWidget>("GodsAltarView", "Btn");
		Assert.True(TestGame.RunUntil(() => GodsAltarModel.inst.altarInfo.altarAllSlots[1].starCount == 4, 300));
		Assert.Equal(6000, UserInfoModel.inst.Gold);
		PutOnSlot1("102", 2); // the picker reads Arlen's props by his 4 stars
		PutOnSlot1("103", 0); // Corvin holds no stars
		PutOnSlot1("101", 4);
		Assert.Equal(new[] { "/sgame/altar/up_hero {array: \"1,101\", type: \"1\"}", "/sgame/altar/up_hero {array: \"1,102\", type: \"0\"}", "/sgame/altar/up_hero {array: \"1,103\", type: \"0\"}", "/sgame/altar/up_hero {array: \"1,101\", type: \"0\"}" },
			TestGame.Server.Requests.Where(q => q.StartsWith("/sgame/altar/up_hero")));
		// Fenna and Aster, as the others, stand on it with no stars and take their first from their picker (AltarActivationPropConfig 106, 1000: 1000 gold)
		foreach (string hero in new[] { "106", "1000" })
		{
			PutOnSlot1(hero, 0);
			UICamera.Click(Slot1Picker().transform.Find("Content/PropInfo/Scroll/Grid/1/State2").gameObject);
			Tap<AltarUpgradeWidget>("GodsAltarView", "Btn");
			Assert.True(TestGame.RunUntil(() => GodsAltarModel.inst.altarInfo.altarAllSlots[1].starCount == 1, 300));
			Assert.Equal("/sgame/altar/up_hero {array: \"1," + hero + "\", type: \"1\"}", TestGame.Server.Requests.Last(q => q.StartsWith("/sgame/altar/up_hero")));
		}
		Assert.Equal(6000 - 2 * 1000, UserInfoModel.inst.Gold);
		TestGame.Stop();
	}

	[Fact]
	public void The_altar_does_not_upgrade_with_too_few_stars()
	{
		OpenAltar("{1,\"101\",2,1}");
		Assert.True(Tip("The altar needs 3 stars."));
		Transform popup = BaseView.showViewDic["GodsAltarView"].GetComponentInChildren<AltarUpgradeWidget>().transform;
		Assert.Empty(TestGame.ShownOf(popup, "PropItem", "Stars")); // the prop row's and star's templates (their copies are shown)
		Assert.DoesNotContain(TestGame.Server.Requests, q => q.StartsWith("/sgame/altar/up_level"));
		Assert.Equal(1, GodsAltarModel.inst.altarInfo.AltarLv);
		TestGame.Stop();
	}

	/// <summary>The cloth tab of a hero's (Arlen's) hero screen, from the hero bag of the main city.</summary>
	internal static ClothView OpenCloth(string replies = null, string hero = "Arlen")
	{
		MainCity(replies);
		TestGame.Click("MainUIView", "RoleInfo");
		HeroTests.PressCard(hero);
		TestGame.RunUntil(() => false, 30); // the hero screen's tabs take clicks 0.4 s after it opens
		TestGame.Click("HeroRoleView", "BtnCloth");
		ClothView cloth = null;
		Assert.True(TestGame.RunUntil(() => (cloth = BaseView.showViewDic["HeroRoleView"].GetComponentsInChildren<ClothView>().FirstOrDefault()) != null
			&& cloth.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "Info" && l.text == "Opens at hero level 10"), 300));
		Assert.Contains(cloth.GetComponentsInChildren<UILabel>(true), l => l.name == "Name" && l.text == hero + " Garb");
		return cloth;
	}

	[Fact]
	public void A_hero_below_its_garb_level_sees_the_garb_locked()
	{
		ClothView cloth = OpenCloth();
		Assert.Empty(cloth.GetComponentsInChildren<ClothZhiZuoView>(true));
		Assert.True(TestGame.RunUntil(() => cloth.mStoleHasMake.text == "Made", 60)); // the garb screen's Start names its parts' made mark
		Assert.DoesNotContain(cloth.GetComponentsInChildren<UILabel>(), l => l.text == "Made"); // and nothing of the unmade garb reads made
		Assert.False(cloth.mShengji.activeInHierarchy); // nor its star-up effect plays (a star raise shows a copy)
		SocialTests.AtRest("HeroRoleView", "ClothView"); // the garb tab's template (a copy shown)
		TestGame.Stop();
	}

	/// <summary>A level 11 player (the arena opens at 10, so the second login step carries the arena reply) with 20 garb threads,
	/// and Arlen at level 10 (exp 5000; a hero's level is capped by the player's) with the given garb.</summary>
	internal static string ArlenAt10(string stole = "[]", string replies = null)
	{
		replies = replies ?? TestGame.Replies();
		string user = Path.Combine(replies, "sgame/role/get_user.txt"), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace("{1001,5}", "{1001,5},{2001,20}").Replace(" 1200,", " 5500,"));
		string arena = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(Path.Combine(replies, "sgame/arena/get_arena_info.txt")), "%[^\n]*", "");
		File.WriteAllText(info, File.ReadAllText(info).Replace("none,          % 2 arena", arena + ", % 2 arena"));
		TestGame.Reply(replies, "/sgame/hero/get_hero_info", File.ReadAllText(Path.Combine(replies, "sgame/hero/get_hero_info.txt"))
			.Replace("{\"101\",904,1000,0,0,0,[{\"101001\",1},{\"101002\",1},{\"101003\",1}],0,[],[],[],[],", "{\"101\",5,5000,0,0,0,[{\"101001\",1},{\"101002\",1},{\"101003\",1}],0,[],[],[]," + stole + ","));
		return replies;
	}

	/// <summary>The hero list of <paramref name="replies"/> with Fenna and Aster added at these exps (5000: level 10, 10500: 15), each with her two skills.</summary>
	internal static string FennaAndAster(string replies, int fenna, int aster)
	{
		string heroes = Path.Combine(replies, "sgame/hero/get_hero_info.txt");
		File.WriteAllText(heroes, File.ReadAllText(heroes).Replace("}}}", "},\n" + string.Join(",\n", new[] { ("106", fenna), ("1000", aster) }
			.Select(h => "{\"" + h.Item1 + "\",5," + h.Item2 + ",0,0,0,[{\"101001\",1},{\"101002\",1}],0,[],[],[],[],0,[],[]}")) + "}}"));
		return replies;
	}

	[Theory, InlineData("Arlen", "101", "1101"), InlineData("Fenna", "106", "1106"), InlineData("Aster", "1000", "1100")]
	public void A_level_10_hero_makes_the_garb_pieces_the_server_grants(string name, string sid, string garb)
	{
		// Fenna and Aster at level 10 (exp 5000) beside the shipped heroes
		string replies = FennaAndAster(ArlenAt10(), 5000, 5000);
		TestGame.Reply(replies, "/sgame/cloth/activate_cloth", "[{\"$sid.1\",ok},{\"$sid.2\",ok}]"); // the server makes two of the six asked
		ClothView cloth = OpenCloth(replies, name);
		// The hero screen shows the power it works out for the hero, in place of the reply's 5
		long power = BagModel.inst.GetRoleDataBySid(sid).Fighting;
		Assert.NotEqual(5, power);
		Assert.Equal(power.ToString(), HeroTests.Label(HeroTests.Widget<HeroRoleInfo>(), "FightingLabel"));
		// Its first part pressed names its piece on a make panel, whose arrow opens the next part's (StolePieceConfig <garb>01-06)
		ClothTests.Part(cloth, 1);
		System.Func<string> piece = () => cloth.GetComponentsInChildren<ClothActiveView>().LastOrDefault()?.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "StolePieceName")?.text;
		Assert.Equal(new[] { "Helm", "Cloak", "Mail", "Gloves", "Belt", "Boots" }.Select(p => "Make " + name + " " + p), Enumerable.Range(1, 6).Select(slot =>
		{
			if (slot > 1) Tap<ClothActiveView>("HeroRoleView", "RightButton");
			Assert.True(TestGame.RunUntil(() => piece() != null, 60));
			return piece();
		}));
		Assert.Empty(TestGame.ShownOf(cloth, "ClothActiveView")); // the make panel's template: a copy shown
		Tap<ClothZhiZuoView>("HeroRoleView", "Btn");
		Tap<ClothOneKeyMakeView>("HeroRoleView", "BtnCompse");
		TestGame.Click("MessageBoxView", "Btn2");
		Assert.True(Tip("Made!"));
		// Each piece is checked alone against the 20 threads, so all six are asked for; the reply makes two, which use up the threads.
		Assert.Contains(TestGame.Server.Requests, q => q.StartsWith("/sgame/cloth/activate_cloth") && q.Contains("clothsid: " + garb)
			&& q.Contains("sid: \"" + string.Join(",", Enumerable.Range(1, 6).Select(i => garb + "0" + i)) + "\""));
		Assert.Null(BagModel.inst.GetItemBySid("2001"));
		TestGame.Stop();
	}

	[Theory, InlineData("Arlen", "101", "1101"), InlineData("Brisa", "102", "1102"), InlineData("Fenna", "106", "1106"), InlineData("Aster", "1000", "1100")]
	public void A_garb_with_all_six_pieces_is_made(string name, string sid, string garb)
	{
		// The hero at level 10 (exp 5000: Brisa, a shipped hero, by her row's exp), its garb unmade (level -1) with its six pieces
		// at star 1 in her row's garb slot; its challenge stage is won (get_make_cloth_task).
		string replies = FennaAndAster(ArlenAt10(), 5000, 5000), heroes = Path.Combine(replies, "sgame/hero/get_hero_info.txt");
		File.WriteAllText(heroes, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(heroes), "(\\{\"" + sid + "\",\\d+,)\\d+(,0,0,0,\\[[^\\]]*\\],0,\\[\\],\\[\\],\\[\\],)\\[\\]",
			"${1}5000${2}{-1,[" + string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"" + garb + "0" + i + "\",1,0,1}")) + "]}"));
		ClothView cloth = OpenCloth(replies, name);
		Assert.True(TestGame.RunUntil(() => ClothModel.Inst.CurrentStoleCondition != null, 300)); // the make button reads the task reply
		long[] before = ClothTests.Arlen(sid);
		Tap<ClothZhiZuoView>("HeroRoleView", "Btn");
		Assert.True(TestGame.RunUntil(() => ClothModel.Inst.GetRoleStoleData(sid).IsMakeUp, 300));
		Assert.Equal(new[] { "/sgame/cloth/make_cloth {sid: " + garb + ", herosid: " + sid + "}" }, ActivityTests.Sent("/sgame/cloth/make_cloth"));
		// the six pieces' HP+160 (star 1: 100, 10% more, then 50) and the resonance's "One garb made: HP +100"; Aster's bond with Eldric
		// (RoleJiBanItemConfig 8, HP +5%) adds its 5%
		ClothTests.Rose(before, (6 * 160 + 100) * (sid == "1000" ? 105 : 100) / 100, sid);
		// The make panel gives way to the garb's star; the first part's evolve (upgrade) tab and star tab state its HP
		Assert.True(TestGame.RunUntil(() => cloth.GetComponentsInChildren<ClothUpStarView>().Any() && !cloth.GetComponentsInChildren<ClothZhiZuoView>().Any(), 300));
		ClothTests.Part(cloth, 1);
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("HeroRoleView", "AddProperty3")?.text == "HP+160", 60));
		Tap<ClothStrengthAnUpView>("HeroRoleView", "starBtn");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<UILabel>("HeroRoleView", "prop")?.text == "HP+160", 60));
		// The hero screen's first tab shows the new power, and so does the screen opened again
		string power = BagModel.inst.GetRoleDataBySid(sid).Fighting.ToString();
		TestGame.Click("HeroRoleView", "BtnAdvanced");
		Assert.True(TestGame.RunUntil(() => HeroTests.Label(HeroTests.Widget<HeroRoleInfo>(), "FightingLabel") == power, 120));
		TestGame.Click("HeroRoleView", "BackBtn");
		HeroTests.PressCard(name);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("HeroRoleView") && HeroTests.Label(HeroTests.Widget<HeroRoleInfo>(), "FightingLabel") == power, 120));
		TestGame.Stop();
	}

	/// <summary>The emblem screen from the artifact hub, for a level 38 player with the given emblems.</summary>
	static void OpenCoat(string replies)
	{
		MainCity(replies);
		TestGame.Click("MainUIView", "Fete");
		PressAt("ArtifactMainEntryView", "Content/grid/Coat");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CoatOfArmsView"), 600));
	}

	internal static string[] Lines(string view, string path) => BaseView.showViewDic[view].transform.Find(path).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();

	[Fact]
	public void An_emblem_whose_conditions_are_met_is_unlocked_for_gold_and_one_whose_are_not_stays_locked()
	{
		OpenCoat(Veteran());
		Assert.True(TestGame.RunUntil(() => Lines("CoatOfArmsView", "Container/Box/Lock/ScollView/Grid").SequenceEqual(new[] { "Player level 38 reached" })));
		SocialTests.AtRest("CoatOfArmsView", "Item"); // the cost square's template (its copies are shown)
		// the title bar's coin tip stands hidden; its spar count, held, shows the spar's item tips
		Transform title = BaseView.showViewDic["CoatOfArmsView"].transform.Find("Container/UserTitle/UserTitle(Clone)");
		Assert.False(title.Find("Tips/Content").gameObject.activeInHierarchy);
		UICamera.Press(title.Find("Content/Power/labelCount(Clone)/Label").gameObject, true);
		ItemTipsView tips = null;
		Assert.True(TestGame.RunUntil(() => (tips = Object.FindObjectOfType<ItemTipsView>()) != null && tips.gameObject.activeSelf
			&& tips.transform.Find("Content/TitleContent/NameLabel")?.GetComponent<UILabel>().text == "Spar", 30));
		UICamera.Press(title.Find("Content/Power/labelCount(Clone)/Label").gameObject, false);
		GameObject openEffect = BaseView.showViewDic["CoatOfArmsView"].transform.Find("Container/ShowMark/Bg/EffectOpenMark").gameObject;
		Assert.False(openEffect.activeSelf); // the unlock effect shows only on an unlock, for 4 s
		PressAt("CoatOfArmsView", "Container/Box/Lock/active");
		Tap<ConsumePropsHintWidget>("CoatOfArmsView", "SureBtn");
		Assert.True(TestGame.RunUntil(() => UserInfoModel.inst.Gold == 5000));
		Assert.True(openEffect.activeSelf);
		Assert.True(TestGame.RunUntil(() => !openEffect.activeSelf, 30 * 5));
		Assert.Contains("id: 1", ActivityTests.Sent("/sgame/brand/open_brand").Single());
		Assert.True(CoatOfArmsModel.Inst.CoatInfos["1"].IsUnLock);
		Assert.True(TestGame.RunUntil(() => UICamera.list[0].useTouch && UICamera.list[0].useMouse, 300)); // the lock box's fade ends and releases the input it locked
		PressAt("CoatOfArmsView", "Container/Marks/ArmsPanel/Scroll/Grid/1");
		Assert.True(TestGame.RunUntil(() => Lines("CoatOfArmsView", "Container/Box/Lock/ScollView/Grid").SequenceEqual(new[] { "Reach player level 40", "Emblem of Valor unlocked" })));
		PressAt("CoatOfArmsView", "Container/Box/Lock/active");
		Assert.True(Tip("The conditions are not met."));
		Assert.Single(ActivityTests.Sent("/sgame/brand/open_brand"));
		// back on the first: its strengthening's cost (CoatOfArmsConfig 1: 2 threads, 10 star soul, none held), not the second's
		PressAt("CoatOfArmsView", "Container/Marks/ArmsPanel/Scroll/Grid/0");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["CoatOfArmsView"].transform.Find("Container/Box/UnLock").gameObject.activeSelf));
		Assert.Equal(new[] { "[FF0003]x2[-]", "[FF0003]x10[-]" }, new[] { "1", "2" }.Select(i => Label("CoatOfArmsView", "Container/Box/UnLock/Consume/" + i + "/Label")));
		PressAt("CoatOfArmsView", "Container/Help");
		Assert.True(TestGame.RunUntil(() => BaseView.showViewDic["CoatOfArmsView"].GetComponentInChildren<CommonRuleWidget>() != null));
		SocialTests.AtRest("CoatOfArmsView", "CommonRuleWidget"); // the rules' template (a copy shows them)
		TestGame.Stop();
	}

	[Fact]
	public void Strengthening_an_emblem_shows_the_rolled_values_and_keeping_them_raises_its_power()
	{
		string replies = Veteran("[{1,[],[]}]"), user = Path.Combine(replies, "sgame/role/get_user.txt"), info = Path.Combine(replies, "sgame/role/get_user_info.txt");
		File.WriteAllText(user, File.ReadAllText(user).Replace("{1001,5}", "{1001,5},{2001,5}").Replace("0,0,0,100,100,100, % 9-14", "0,50,0,100,100,100, % 9-14"));
		// an altar of no level and no heroes: no bonus of its own to join the heroes' power as the emblem raises them
		File.WriteAllText(info, File.ReadAllText(info).Replace("{1,[{1,\"101\",3,1}],[{\"101\",3},{\"102\",2}]}} % 26", "{0,[],[]}} % 26"));
		OpenCoat(replies);
		// its cost's item, tapped, opens the item's window with the count the strengthening takes
		Assert.True(TestGame.RunUntil(() => Label("CoatOfArmsView", "Container/Box/UnLock/Consume/1/Label") == "[F7EFD8]x2[-]" && TestGame.InputOn()));
		Assert.DoesNotContain("Exception", TestGame.Logged(() => UICamera.Click(BaseView.showViewDic["CoatOfArmsView"].transform.Find("Container/Box/UnLock/Consume/1").gameObject)));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("CompositeAndEquipmentView") && Label("CompositeAndEquipmentView", "Content/Title/Name") == "Garb Thread", 120));
		Assert.Equal(2, HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum);
		UICamera.Click(BaseView.showViewDic["CompositeAndEquipmentView"].transform.Find("Mask").gameObject);
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("CompositeAndEquipmentView"), 120));
		// the grades are one group: the second pressed puts out the first, the first pressed again the second
		UIToggle[] grades = new[] { "1", "2" }.Select(g => BaseView.showViewDic["CoatOfArmsView"].transform.Find("Container/Box/UnLock/Grade/" + g).GetComponent<UIToggle>()).ToArray();
		UICamera.Click(grades[1].gameObject);
		Assert.Equal((false, true), (grades[0].value, grades[1].value));
		UICamera.Click(grades[0].gameObject);
		Assert.Equal((true, false), (grades[0].value, grades[1].value));
		PressAt("CoatOfArmsView", "Container/Box/UnLock/Btns/MarkBtn");
		Assert.True(TestGame.RunUntil(() => Lines("CoatOfArmsView", "Container/Box/UnLock/ScollView/Grid").Contains("+120")));
		Assert.Contains("id: 1, num: 1, type: 1", ActivityTests.Sent("/sgame/brand/up_brand").Single());
		Assert.Equal(3, BagModel.inst.GetItemBySid("2001").count);
		Assert.Equal(40, UserInfoModel.inst.StarSoul);
		int power = BagModel.inst.RoleDataList.Sum(r => r.Fighting);
		PressAt("CoatOfArmsView", "Container/Box/UnLock/Btns/ok");
		Assert.True(TestGame.RunUntil(() => Label("CoatOfArmsView", "Container/ShowMark/Fight/Label") != "0"));
		Assert.Single(ActivityTests.Sent("/sgame/brand/add_up_brand"));
		Assert.Equal(120, CoatOfArmsModel.Inst.CoatInfos["1"].mProps["MaxHp"].value);
		string label = Label("CoatOfArmsView", "Container/ShowMark/Fight/Label");
		TestGame.Click("CoatOfArmsView", "Back"); // the heroes are raised as the screen closes
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("CoatOfArmsView"), 300));
		int gain = BagModel.inst.RoleDataList.Sum(r => r.Fighting) - power;
		Assert.True(gain > 0);
		Assert.Equal(label, (gain - 2).ToString()); // the label states the emblem's power for each hero; Corvin's and Dalia's HP gain is raised 5% more by their bond (RoleJiBanItemConfig 2 and 6): 1 power each
		TestGame.Stop();
	}

	[Fact]
	public void The_artifacts_of_the_first_age_show_their_levels_one_above_the_player_s_level_stays_shut_and_an_open_one_shows_its_next_level()
	{
		MainCity(Veteran());
		TestGame.Click("MainUIView", "Fete");
		PressAt("ArtifactMainEntryView", "Content/grid/Artifact");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("ArtifactView") && TestGame.Find<Transform>("ArtifactView", "1002") != null, 600));
		Assert.Equal("First Age opens at player level 25", Label("ArtifactView", "Content/Right/artifactDesc"));
		Assert.Equal("0/5", Label("ArtifactView", "Content/Right/scrollView/grid/1001/lv"));
		Assert.True(BaseView.showViewDic["ArtifactView"].transform.Find("Content/Right/scrollView/grid/1002/Lock").gameObject.activeSelf);
		PressAt("ArtifactView", "Content/Right/scrollView/grid/1002");
		Assert.True(ActivityTests.Tip("Opens at player level 40."));
		Assert.Null(ArtifactModel.inst.CurArtifactData);
		PressAt("ArtifactView", "Content/Right/scrollView/grid/1001");
		Assert.True(TestGame.RunUntil(() => Lines("ArtifactView", "Content/widgetRoot").Contains("Lv 0/5")));
		Assert.Equal("1001", ArtifactModel.inst.CurArtifactData.sid);
		Assert.Contains("Next: level 1", Lines("ArtifactView", "Content/widgetRoot"));
		Assert.Contains("Attack", Lines("ArtifactView", "Content/widgetRoot"));
		// the Third Age's tab: not open in this version; the First Age stays lit and listed
		PressAt("ArtifactView", "Content/LeftBtns/JD_3");
		Assert.True(Tip("Not open in this version."));
		Assert.False(BaseView.showViewDic["ArtifactView"].transform.Find("Content/LeftBtns/JD_3/selected").gameObject.activeSelf);
		Assert.NotNull(TestGame.Find<Transform>("ArtifactView", "1001"));
		TestGame.Stop();
	}

	static TempleItem[] OpenTemple(bool high = true, System.Action<string> data = null)
	{
		OpenHub(high, data);
		PressAt("ArtifactMainEntryView", "Content/grid/Temple");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("FeteGodView") && BaseView.showViewDic["FeteGodView"].GetComponentsInChildren<TempleItem>().Length == 2, 600));
		var temples = BaseView.showViewDic["FeteGodView"].GetComponentsInChildren<TempleItem>();
		foreach (var t in temples) Assert.True(TestGame.RunUntil(() => t.transform.Find("Icon").GetComponent<FUIButton>().OnClickCallback != null));
		return temples;
	}

	[Fact]
	public void The_temple_shows_its_temples_and_one_above_the_player_s_level_stays_locked()
	{
		var temples = OpenTemple();
		Assert.Equal(new[] { "Temple of Dawn", "Temple of Dusk" }, temples.Select(t => t.transform.Find("Name").GetComponent<UILabel>().text));
		SocialTests.AtRest("FeteGodView", "TempleItem"); // the temple row's template (its copies are listed)
		Assert.False(temples[0].transform.Find("Lock").gameObject.activeSelf);
		Assert.Empty(TestGame.ShownOf(temples[0], "StatueTexTemp", "PointTemp")); // its statue icon's and point's templates (their copies are shown)
		Assert.Equal("Opens at level 50", temples[1].transform.Find("Lock/LockName").GetComponent<UILabel>().text);
		UICamera.Click(temples[1].transform.Find("Icon").gameObject);
		Assert.True(Tip("This temple is not open yet."));
		TestGame.Stop();
	}

	internal static StatueItem EnterTemple(bool high = true, System.Action<string> data = null)
	{
		UICamera.Click(OpenTemple(high, data)[0].transform.Find("Icon").gameObject);
		StatueItem statue = null;
		Assert.True(TestGame.RunUntil(() => (statue = BaseView.showViewDic["FeteGodView"].GetComponentInChildren<StatueItem>()) != null, 120));
		return statue;
	}

	[Fact]
	public void An_open_temple_shows_its_statue_unbuilt()
	{
		var statue = EnterTemple();
		Assert.Equal("Temple of Dawn", BaseView.showViewDic["FeteGodView"].GetComponentInChildren<FeteTempleWidgetsView>().transform.Find("Content/Name").GetComponent<UILabel>().text);
		Assert.Equal("Statue of Arlen", statue.transform.Find("Name").GetComponent<UILabel>().text);
		SocialTests.AtRest("FeteGodView", "TempleWidgets"); // the temple page's template (a copy opened)
		Assert.True(statue.transform.Find("Lock").gameObject.activeSelf);
		TestGame.Stop();
	}

	[Fact]
	public void Buying_an_unbuilt_statue_s_first_part_spends_its_gold_and_builds_it()
	{
		var statue = EnterTemple();
		long gold = UserInfoModel.inst.Gold;
		Tap<StatueItem>("FeteGodView", "Tex");
		Tap<BuyStatueWidget>("FeteGodView", "BuyBtn");
		SocialTests.AtRest("FeteGodView", "BuyStatueWidget"); // the statue's buy page's template (a copy opened)
		Assert.True(TestGame.RunUntil(() => statue.transform.Find("Lock").gameObject.activeSelf == false, 120));
		Assert.Equal(new[] { "/sgame/sacrifice/buy_statue_parts {temple_id: 1, statue_id: 101, parts_id: 1011, type: 0}" }, ActivityTests.Sent("/sgame/sacrifice/buy_statue_parts"));
		Assert.Equal(gold - 2000, UserInfoModel.inst.Gold);
		Assert.Equal(1, FeteGodModel.inst.GetStatueWithId("101").GetPartData("1011").Quality);
		TestGame.Stop();
	}
}
