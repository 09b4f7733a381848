// The art that the code needs from a prefab. Art is not drawn here: a prefab loads as a blank placeholder. But where
// the code needs a part that only the prefab holds (a child, a component, a collider, a camera, a named value), the
// host places that part, in its plainest form, when the prefab loads: the program and the tests get the same.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

static class Art
{
	// The UI camera here shows 360 pixels a unit (the screen's 720 pixels over its 2 units, as NGUI's): a part scaled by APixel is laid
	// out in pixels, as under NGUI's root; ScreenBox is the screen's 1280 x 720 pixels in units, a box over the whole screen.
	static readonly Vector3 APixel = Vector3.one / 360, ScreenBox = new Vector3(1280, 720, 1) / 360;

	// Prefab path (as loaded from Resources) -> what to place on it.
	static readonly Dictionary<string, Action<Transform>> prefabs = new Dictionary<string, Action<Transform>>
	{
		// A button's label is its first child (read with GetChild(0)).
		{ "UI/BuyPveView", p => Children(p, "Content/buyBtn/Label", "Content/closeBtn/Label") },
		{ "UI/GoldPointingView", p => Children(p, "Content/GP/Btn_right/Label") },
		{ "UI/RoleTalentView", p => Children(p, "Content/Prefabs/buttonPrefab/normal/Label", "Content/Prefabs/buttonPrefab/select/Label",
			"Style/Content/ShowRoot/0/0", "Style/Content/ShowRoot/0/1", "Style/Content/ShowRoot/0/skill", "Style/Content/Tips/Label",
			"SkillActive/UsualRoot/SkillIcon/Icon", "SkillActive/ActivedRoot/SkillIcon/Icon", "Condition/descaPrefab/Label") }, // the tier skill's icon in its frame, a condition row's label
		{ "UI/ActivityView/SelectRewardWidget", p => Add<FUILabel>(p, "Conrtent/SelectBtn/Label") },
		{ "UI/ActivityView", p => Add<FUILabel>(p, "Content/Template/MenuItem/Content/Name") }, // a tab's name label, the first label in the tab (the one its name is written to)

		// Maps: a node per stage, city, boss or slot, where the code looks them up by index.
		{ "UI/Level/1", p => { SmallStage(p, "0", -3); Named(p.Find("levels/1"), "x", "0", "y", "0", "z", "0"); SmallStage(p, "2", 3); SmallStage(p, "3", 6); OnPve(p); } }, // 1-2, a large stage: where the camera goes; the stages a row
		{ "UI/Level/3", p => { Children(p, "levels/0"); OnPve(p); } }, // 3-3
		{ "UI/ArmyBoss/map", p => // a boss's level node says where the camera goes
			{
				Children(p, "roles/0", "back");
				Add<Camera>(p, "move/Main Camera");
				Add<Camera>(p, "move/role");
				Named(p.Find("levels/0"), "x", "0", "y", "0", "z", "0");
			} },
		{ "UI/GuildFightMainView", p => Indexed(p, "cityRoot/", 4) },
		{ "UI/GuildDefinitelyFightView", p => Indexed(p, "cityRoot/", 4) },
		{ "UI/ClimbTowerView", p =>
			{
				// The round's enemies walk in to their slots (two apart), behind the UI camera so that its ray meets none of them; their
				// camera stands behind them, so that its ray meets an enemy before the screen's parts.
				Children(p, "Content/Roles/Models/1/0");
				p.Find("Content/Roles/Models/2/0").localPosition = new Vector3(-2, 0, 0);
				p.Find("Content/Roles/Models/2/1").localPosition = new Vector3(2, 0, 0);
				p.Find("Content/Roles").localPosition = new Vector3(0, 0, -10);
				p.Find("Content/Roles/Camera").localPosition = new Vector3(0, 0, -5);
				// The floor's awards and the round's skills below them, laid out in pixels as under NGUI's root (scaled to a unit a pixel
				// for the UI camera here) at the top left, behind an enemy's tips: laid out so too, their mask over the screen (behind
				// their Close at the top right), where a press closes them.
				Transform floor = p.Find("Content/FloorInfo");
				floor.localScale = APixel;
				floor.localPosition = new Vector3(-500 * APixel.x, 250 * APixel.y, 1);
				floor.Find("Skills").localPosition = new Vector3(0, -100, 0);
				p.Find("RoleTips").localScale = APixel;
				Add<BoxCollider>(p, "RoleTips/Mask").size = new Vector3(1280, 720, 1);
				p.Find("RoleTips/Mask").localPosition = new Vector3(0, 0, 10);
				Add<BoxCollider>(p, "RoleTips/Content/Close").size = new Vector3(60, 60, 1);
				p.Find("RoleTips/Content/Close").localPosition = new Vector3(400, 250, 0);
			} },
		{ "UI/GuardAthenaView", p => { for (int i = 1; i <= 4; i++) p.Find("Herald/herald/childs/" + i);
			Add<UISprite>(p, "AthenaSweepPreView/Content/sweepPanel/useSweepBtn/mark"); // the quick sweep's mark, its first child
			Add<FUILabel>(p, "ChooseRole/Content/fighting/val").text = "0"; // the hero picker's power: 0 with no hero (a pick adds to it)
			foreach (string slot in new[] { "H1", "H2", "Z1", "Q1", "Q2" }) Add<FUIButton>(p, "ChooseRole/Content/roles/Texture/" + slot); } }, // its places, a model slot's each: a tap lets his hero go
		{ "UI/SharasojyuView", p => Indexed(p, "SharasojyuRevengeView/Content/productionPosition/", 10) },
		{ "UI/BattleView", p => { Indexed(p, "Content/EnemyGuardWidget/GuardNode/", 3); Add<UIScrollView>(p, "Content/Tittle/MissYarn/ScrollView"); } }, // the Miss Yarn title's buff list in its scroll view
		{ "UI/Microcosm/Nebulas/101", p => { Children(p, "nebulas/0"); FeelSlot(p); } },
		{ "UI/Microcosm/StarLifes/1", p => Indexed(p, "Content/hss/", 2) },

		// Lineups and team slots.
		{ "UI/FaceBookShare/LineupShareWidgets", p => { Indexed(p, "Content/3dRoot/RoleRoot/", 5); // the lineup share's five slots: a hero's stand and
			for (int i = 0; i < 5; i++) Children(p, "Content/2dRoot/info/" + i + "/left"); } },        // its info entry (the name under its first child)
		{ "UI/GodsAltar/AltarChooseRoleWidget", p => Add<FUIScrollView>(p, "Content/role_content/Container/list").lineCount = 7 }, // a slot's picker: a row for each of the seven heroes a player can hold
		{ "UI/GodTrial/FBTeamWidget", p =>
			{
				for (int i = 0; i < 4; i++) Children(p, "Content/Recomend/Teams/" + i + "/BG/TouXiang/0", "Content/Recomend/Teams/" + i + "/BG/TouXiang/1", "Content/Recomend/Teams/" + i + "/BG/TouXiang/2");
				for (int i = 0; i < 3; i++) Children(p, "Content/Create/TeamPanel/Grid/" + i + "/BG/TouXiang/0", "Content/Create/TeamPanel/Grid/" + i + "/BG/TouXiang/Hero1", "Content/Create/TeamPanel/Grid/" + i + "/BG/TouXiang/Hero2");
			} },
		{ "UI/GuildFightView/GuildFightApplyWidgets", p => // its buttons' labels, the rival slots
			{
				Children(p, "Content/goBtn/Label", "Content/lineupBtn/Label", "Content/awardBtn/Label", "Content/descBtn/Label");
				Indexed(p, "Content/matchResultShow/", 3);
				for (int i = 0; i < 3; i++) Children(p, "Content/matchResultShow/2/" + i + "/icon", "Content/matchResultShow/2/" + i + "/name");
			} },
		{ "UI/GuildFightView/GFApplyDetailsWidgets", p => Children(p, "Content/bg", "Content/hint/Label", "Content/title/name", "Content/title/level", // the sign-ups'
			"Content/title/members", "Content/title/honour", "Content/msgPrefab/name", "Content/msgPrefab/level", "Content/msgPrefab/members", "Content/msgPrefab/honour") }, // labels, read by index
		{ "UI/GuildFightView/GuildFightChatView", p => // the war chats' tabs (report, battleground, legion), each with its red point
			{                                          // (the third child), and the rows' templates
				Tabs(p, "Content/", 3, 35, "bg", "label", "redPoint");
				Children(p, "Content/prefabGroup/chat/other", "Content/prefabGroup/chat/mine", "Content/prefabGroup/report"); // the rows' templates: a player's
				// line (another's layout, then mine), a report
			} },
		{ "UI/HonourWarView", p => { Add<FUIButton>(p, "Content/btnRoot/bottom/btn_guess"); Add<FUIButton>(p, "Content/btnRoot/bottom/btn_support"); // the finals' bottom bar (the code reads its red points)
			foreach (string b in new[] { "btn_close", "btn_help", "btn_store", "btn_finalAward" }) Add<FUIButton>(p, "Content/btnRoot/" + b); } }, // the buttons InitView binds by name alone
		{ "UI/HonourWarView/HWLastWinnerView", p => Indexed(p, "rolePositionSet/pos/", 5) }, // the overlord's heroes' places, read by index
		{ "UI/HonourWarView/HonourWarChooseRoleView", p => StagePlus(p, "Temple/InfoRoot/Content/frame") }, // the finals lineup slots' hero card
		{ "UI/HonourWarView/GuestView/HonourWarGuestView", p => Indexed(p, "Content/posRoot/", 4) }, // the guess's four places (champion first), read by index
		{ "UI/HonourWarView/Finals/HonourWarFinals", p => { foreach (string g in new[] { "root1/0", "root1/1", "root1/2", "root1/3", "root2/0" }) foreach (string m in new[] { "", "/0", "/1" }) // a group's and each of its two
			{ Add<FUIButton>(p, g + m + "/look"); Add<FUIButton>(p, g + m + "/support"); } } }, // matches' look and support buttons, bound by name
		{ "UI/Common/CommonSmallLottery", p => Indexed(p, "Content/itemRoot/", 8) }, // the small lottery wheel's eight places (read with GetChild by place)
		{ "UI/TeamServerWarView", p => { for (int t = 0; t < 3; t++) Indexed(p, "SelectRolesView/Content/Teams/" + t + "/", 2); StagePlus(p, "SelectRolesView/Hero/Content/frame", "HeroRoleItem/Content/frame"); Indexed(p, "TeamLobby/TeamItem/HeadIconRoot/", 3);
			for (int i = 0; i < 3; i++) { UIToggle t = Add<UIToggle>(p, "MyTeam/Content/Teams/Nav/" + i); t.group = 37; t.startsActive = i == 0; }
			Add<UIToggle>(p, "MyTeam/PlayerItem").group = 38;
			foreach (string tab in new[] { "Friend", "World" }) Add<UIToggle>(p, "MyTeam/InviteView/tabs/" + tab).group = 39; } }, // the hero icons' (CommonHeroItem) stage marks; a lobby team's three player slots; my team's three lineup tabs (the first lit) and its member rows, the group after theirs; the invite's two tabs, one group
		{ "UI/SpaceTimeBattleView", p => { for (int i = 0; i < 12; i++) StagePlus(p, "SpaceTBSelelctRoleView/Content/TeamBtnRoot/PreliminariesTeam/" + (i / 2 + 1) + "-" + (i % 2 + 1) + "/InfoRoot/Content/frame"); // the six teams' two slots each ("team-slot", as ClikRoleBtn reads them), in team order
			for (int t = 1; t <= 3; t++) // the finals' three teams: four hero slots ("team-slot") and a helper slot ("team") each
			{
				for (int i = 1; i <= 4; i++) StagePlus(p, "SpaceTBSelelctRoleView/Content/TeamBtnRoot/KnockoutTeam/" + t + "-" + i + "/InfoRoot/Content/frame");
				StagePlus(p, "SpaceTBSelelctRoleView/Content/TeamBtnRoot/GuardTeam/" + t + "/InfoRoot/Content/frame");
			}
			StagePlus(p, "SpaceTBCompetitionView/Content/RoleItem/hero"); // a match's hero icon (the template of its players' rows), drawn again on each refresh
			Indexed(p, "SpaceTBMatchOverView/Content/WinnerRoot/models/", 3); Indexed(p, "SpaceTBMatchOverView/Content/WinnerRoot/Roles/", 3);
			foreach (string t in new[] { "TeamOne", "TeamTwo", "TeamThree" }) Indexed(p, "ChallengeMaster/Content/" + t + "/Grid/", 4);
			Add<UIScrollView>(p, "SignUpView/Content/Description/HappyBattle"); } }, // the winners' three stands and name plates; a winner's three teams of four; the sign-up page's quiz rules' scroll view
		{ "UI/Common/ChoosePvPTeam/CommonChoosePVPTeam", p => StagePlus(p, "Hero/Content/frame") }, // the PvP team chooser's hero icon (rows and slots)
		{ "UI/AdamWarView/AdamWarView", p => Indexed(p, "itemPrefab/needRoot/", 2) }, // a skill's cost slots, read by index
		{ "UI/HeroGuardView/HeroGuardArtifice", p => { for (int i = 0; i < 4; i++) p.Find("Content/artificeRoot/" + i + "/artificeItem/icon"); p.Find("Content/descItem/Label"); } }, // a charm slot's icon: its frame's first child
		{ "UI/HeroGuardView/HeroGuardArtificeDetail", p => { Children(p, "Content/top/artificeRoot/artificeItem/icon", "Content/bottom/item/artificeItem/icon", "Content/top/equipBtn/Label"); // the charm's icon in its frame, the Equip label
			for (int i = 1; i <= 4; i++) Add<UIToggle>(p, "Content/bottom/btns/" + i).group = 57; } }, // the list's tabs: 1 all, 2-4 a row's charms
		{ "UI/BagItemView", p => { foreach (string tab in new[] { "BtnAll", "BtnEquip", "BtnStone", "BtnChips", "BtnMat", "BtnConsume", "BtnRolePicture", "UltimaBtn" })
			Add<FUIButton>(p, "Content/ButtonRoot/" + tab);
			// the EXP potion's panel laid out in pixels as under NGUI's root (scaled to a unit a pixel for the UI camera here): a hero
			// row's background (200 by 260 pixels), which the table lays the rows out by, and its hit box
			p.Find("AddExp/Bg").localScale = APixel;
			UISprite bg = Add<UISprite>(p, "AddExp/BagRoleUserItem/Bg");
			bg.width = 200;
			bg.height = 260;
			Add<BoxCollider>(bg.transform).size = new Vector3(200, 260, 1);
			Add<BoxCollider>(p, "Detail/Mask").size = ScreenBox; // an item's Details: its mask's hit box over the screen, where a press closes it
			p.Find("Content/ItemPanel").localPosition = new Vector3(0, 0, 1); } }, // the item list behind the panels that open over it (the ray meets the nearest hit box); the bag's tabs, the buttons under ButtonRoot, each named as its code switches on
		{ "UI/ReBornView", p => Children(p, "Content/reBornRoot/0") },

		// Lists and grids: an award table, a grid, a scroll view.
		{ "UI/ActivityView/ExchangeView", p => { Add<UITable>(p, "item/src"); Thumb(p); } },
		{ "UI/ActivityView/FestivalActView", p => { Add<UITable>(p, "exchangeRoot/item/src"); Thumb(p); } },
		{ "UI/NewYearActsView", p => Thumb(p, "Trade/exchangeCommView/Bg/") },
		{ "UI/ActivityView/LotteryActivityViewNew", p => Thumb(p) },
		{ "UI/ActivityView/LotteryExchangeView", p => Thumb(p) },
		{ "UI/GameStoreView", p => { Thumb(p, "otherBuy/Bg/itemInfoRoot/"); // the shops' quantity popup (OtherStoreBuyView); the shops' tabs, one group, the black market's lit
			foreach (string tab in new[] { "M", "SM", "JJC", "GA", "JT", "Saint", "ZH" }) { UIToggle t = Add<UIToggle>(p, "Content/Tabs/" + tab); t.group = 40; t.startsActive = tab == "M"; }
			Entry(p, "Item", "CommonItem"); } }, // a goods' square, apart from the goods template (the child "Item"): a refill finds its copy by name
		// The spin party: laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI camera here), the
		// 4 x 4 board (its cells and their grid lines) of 110-pixel cells on the left, the prizes' list 4 a line on the right; a
		// cell's and a prize's hit box 100 pixels square, where a press turns the cell up and a hold shows the prize's tip.
		{ "UI/SpinPartyView", p => { Thumb(p, "Shop/OtherBuy/Bg/itemInfoRoot/"); // the party shop's, the same popup
			Entry(p, "UserTitle", "CommonUserTittle"); // the title bar's template, apart from the holders (UserTitle) the screen and its shop copy it into
			p.Find("Content").localScale = APixel;
			foreach (string path in new[] { "Content/BoardView/BoardGrid", "Content/BoardView/DecorateGrid", "Content/Explain/AwardGrid" })
			{
				UIGrid grid = Add<UIGrid>(p, path);
				grid.maxPerLine = 4;
				grid.cellWidth = grid.cellHeight = 110;
				grid.transform.localPosition = path.EndsWith("AwardGrid") ? new Vector3(120, 165, 0) : new Vector3(-450, 165, 0);
			}
			foreach (string item in new[] { "Content/BoardView/BoardItem", "Content/Explain/AwardItem" }) Add<BoxCollider>(p, item).size = new Vector3(100, 100, 1);
		} },
		// The happy gashapon's three eggs: laid out in pixels as under NGUI's root (their panel scaled to a unit a pixel for the UI
		// camera here), side by side 300 pixels apart, each its hit box (200 pixels square), where a hold shows its prize range.
		{ "UI/HappyGashaponView", p =>
			{
				p.Find("Content/Presentation").localScale = APixel;
				for (int i = 1; i <= 3; i++)
				{
					Transform egg = p.Find("Content/Presentation/egg" + i);
					egg.localPosition = new Vector3(300 * (i - 2), -50, 0);
					Add<BoxCollider>(egg).size = new Vector3(200, 200, 1);
				}
			} },
		{ "UI/HappyBuyView", p => { Thumb(p, "Shop/Box/Bg/itemInfoRoot/"); // the happy buy shop's (HappyBuyShopBoxItem)
			Entry(p, "UserTitle", "CommonUserTittle"); } }, // the title bar's template, apart from the holders (UserTitle) the screen and its shop copy it into
		{ "UI/ActivitySevenDayView", p => { Add<UITable>(p, "ExchangeSevenView/item/src"); Add<UIGrid>(p, "Content/act/Scroll/Tabs"); for (int i = 1; i <= 7; i++) Add<UIToggle>(p, "Content/Right/Tabs/" + i).group = 46;
			Add<UIToggle>(p, "Content/Template/MenuItem").group = 58; } }, // a day's category tabs' grid; the seven day tabs, one group; the category tab's template, another group
		{ "UI/SuperCarnivalView", p => { Add<UIToggle>(p, "Content/PrefabRoot/DayPrefab/no").group = 47; Add<UIToggle>(p, "Content/PrefabRoot/MainTaskPrefab/icon").group = 48; } }, // the days' tabs one group, the categories' another
		{ "UI/ActivityView/CollectView", p => Add<UIGrid>(p, "item/src") },
		{ "UI/ActivityView/DiscountSevenDayActView", p => { for (int i = 1; i <= 7; i++) { Add<FUIButton>(p, "Content/center/btns/day" + i); // the seven days' tabs, read by count and named day1..day7,
			foreach (string mark in new[] { "select", "point" }) p.Find("Content/center/btns/day" + i + "/" + mark).gameObject.SetActive(false); } } }, // each with its lit mark and red dot, hidden at rest (the code shows the day's)
		{ "UI/ActivityView/FoundationView", p => { foreach (string tab in new[] { "Foundation", "Welfare" }) { UIToggle t = Add<UIToggle>(p, "Tab/" + tab); t.group = 45; t.startsActive = tab == "Foundation"; } } }, // the growth fund's two tabs, one group, the fund's lit: it lists its tiers as it loads
		{ "UI/ActivityView/TotalCashView", p => Add<UIGrid>(p, "item/grid") },
		{ "UI/ActivityView/TotalConsumeView", p => Add<UIGrid>(p, "item/grid") },
		{ "UI/ActivityView/OnceRechargeView", p => Add<UIGrid>(p, "item/grid") },
		{ "UI/ServerWarMatchView", p => Add<UIScrollView>(p, "Content/EnterFor/ScrollRect") },
		{ "UI/RelicView", p => Indexed(p, "LobbyView/Rooms/", 3) }, // the lobby: a room a RelicRoomsCfg row, placed on the children by index
		{ "UI/Relic/PointInfo", p => Add<InspectorPlayUIEffect>(p, "Content/Finding").DestoryTime = 2 }, // the explore's finding effect: its event shows once it has played, the centre's answer in
		{ "UI/ServerWarView", p => // the chat: a scroll view and a toggle (its third child the unread mark) a channel (GFChatType), the first lit; the row templates
			{
				Tabs(p, "chat/Content/", 3, 34, "0", "1", "2");
				Children(p, "chat/Content/prefabGroup/0/0", "chat/Content/prefabGroup/0/1", "chat/Content/prefabGroup/1/0", "chat/Content/prefabGroup/1/1"); // a row: another's message, then mine
				Children(p, "Root/BackGround/CityRoot/1", "Root/BackGround/CityRoot/5", "Root/BackGround/CityRoot/6", "Root/BackGround/CityRoot/7"); // the map's city slots, each named by its ServerWarCityConfig row
			} },
		{ "UI/CrystalSignView", p => { Indexed(p, "GetApply/Content/title2/", 4); Indexed(p, "GetApply/Content/msgPrefab/", 4); } }, // the signed-up guilds' column titles and row (name, level, members, honour read by index)
		{ "UI/CrystalBattleView", p => // the map's chat (CrystalChatView): a toggle and a panel with its scroll view a CrystalChatType (MaxVal's too, as the
			{                             // code reads one a type), the commander's named Command; the rows' templates (a mark, a message: another's layout, then mine)
				Tabs(p, "CrystalChatView/Content/", 4, 36, "bg", "label", "redPoint");
				p.Find("CrystalChatView/Content/panelGroup/2").name = "Command";
				Children(p, "CrystalChatView/Content/prefabGroup/mark", "CrystalChatView/Content/prefabGroup/message/other", "CrystalChatView/Content/prefabGroup/message/mine");
				for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) Add<BoxCollider>(p, "Map/Grid/" + x + "/" + x + "+" + y); // the map's 8 x 8 cells, a column each x, pressed through their colliders
			} },
		{ "UI/AnniversaryGiftView", p => new GameObject("WidgetsRoot").transform.SetParent(p, false) }, // an empty container: on blank art Find makes the child it looks for
		{ "UI/SociatySystemView", p => // the legion hall's containers of its base info, member and appointment panels (the code makes each once,
			{                             // then finds it), the title bar's, its recruitment text's input with its label
				foreach (string root in new[] { "SociatyBaseInfoRoot", "SociatyRoleInfoRoot" }) new GameObject(root).transform.SetParent(p.Find("Hall/Content"), false);
				new GameObject("TittleRoot").transform.SetParent(p.Find("Content/UserTittle"), false);
				new GameObject("changePositionRoot").transform.SetParent(p.Find("Hall/RoleInfo/Content"), false);
				Add<UIInput>(p, "Hall/RecruitInfo/Content/Recruit/input").label = Add<UILabel>(p, "Hall/RecruitInfo/Content/Recruit/input/Label");
			} },

		// Buttons, toggles, sprites and labels that only the prefab holds.
		{ "UI/GetWayView", p => Add<FUIButton>(p, "Content/GetWays/GetWaysContent/GetWay/Btn") }, // the view reads the row's index from its parent's name
		{ "UI/AdamWarView/AdamWarPathView", p => Add<FUIButton>(p, "Content/RoleStoneGetWay/GetWay/Btn") }, // the skill war's where-to-get rows, read so too
		{ "UI/WishTreeView", p => { foreach (string tab in new[] { "Wraithstone", "Stole", "Crystal", "Kobelco", "Materials" }) // the gift page's five wish-type tabs, one group, the first lit
			{ UIToggle t = Add<UIToggle>(p, "WishPresentGiftView/Content/Tabs/" + tab); t.group = 59; t.startsActive = tab == "Wraithstone"; } } },
		// The feast's award panel: laid out in pixels as under NGUI's root (the code puts its list 135 pixels up). A claim's popup is a
		// copy of the claimed row's, put under the panel at the row's place in the world (GetWidgets keeps the copy's local position),
		// which under NGUI's root is a fraction of a pixel; the popup, as the others here, in units.
		{ "UI/ArmyFeastView", p => { p.Find("award").localScale = APixel; p.Find("award/item/GetAwardView").localScale = Vector3.one * 360; } },
		{ "UI/KikiPrankView", p => { p.Find("Content").localScale = APixel; for (int cup = 0; cup < 3; cup++) KikiCup(p.Find("Content/stoneRoot"), cup); } }, // laid out in pixels as under NGUI's root (scaled to a unit a pixel for the UI camera here)
		{ "UI/SaintiaActivityView", p => { Add<FUIButton>(p, "Content/ActivityRoot/Activity_1"); Add<FUIButton>(p, "Content/ActivityRoot/Activity_5"); foreach (string day in new[] { "1", "2", "3" }) Add<FUIButton>(p, "SaintiaLoginView/Days/" + day);
			foreach (string option in new[] { "1", "2", "3" }) Add<FUIButton>(p, "SaintiaVoteView/bg/bg/options/" + option); } }, // the hub's sign-in (slot 1) and vote (slot 5), the vote's options
		{ "UI/ActivityView/MonthCardView", p => { Add<FUIButton>(p, "awardItem"); Add<FUILabel>(p, "CardOne/get/Label"); Add<FUILabel>(p, "CardTwo/get/Label"); } },
		{ "UI/RegressionView", p => { Add<FUIButton>(p, "RegreWidget/btns/btn_1"); Add<FUIButton>(p, "RegreWidget/btns/btn_2"); Add<FUILabel>(p, "Content/Template/MenuItem/Content/Name"); } }, // and a tab's name label, its first (the one its selection colours)
		{ "UI/ChooseRoleView/ChooseRoleView", p => { foreach (string f in new[] { "forward", "center", "back", "wuli", "nianli" }) { UIToggle t = Add<UIToggle>(p, "top/" + f); t.group = f == "wuli" || f == "nianli" ? 33 : 32; t.optionCanBeNone = true; } } }, // each filter flips before its button reads it; the rows one group, the attack types another, a lit one let go
		{ "UI/NoticeView", p => { Add<UIToggle>(p, "Template").group = 31; foreach (string tab in new[] { "NT", "AT" }) Add<UIToggle>(p, "Content/Tabs/" + tab).group = 43; } }, // the rows' group, one lit at a time; the two tabs another
		{ "UI/GameMessageView", p => { foreach (string tab in new[] { "set", "role", "scene", "bgMusic" }) Add<UIToggle>(p, "Content/ToggleGroup/" + tab).group = 44; } }, // the profile window's tabs: one group, one lit at a time
		{ "UI/RetrieveResourceView", p => { foreach (string tab in new[] { "Experience", "Prop", "Money" }) Add<UIToggle>(p, "Content/" + tab + "Tag").group = 72; } }, // the missed resources' three tabs: one group, one lit at a time
		{ "UI/LoginView", p => Add<UIToggle>(p, "Content/ChooseServer/SeverTemp").group = 42 }, // the server list's tabs' template: the recent, recommended and page tabs one group, one lit at a time
		{ "UI/QuestionView", p => { p.Find("Content/AwardPanel").localScale = Vector3.zero; p.Find("Content/RankPanel").localScale = Vector3.zero; } }, // the award and rank panels rest scaled to zero (their buttons scale them to one, their closes back to zero)
		{ "UI/EmailView", p => { Add<UIToggle>(p, "EmailItem").group = 41; p.Find("EmailItem").gameObject.SetActive(false); // the mail row's template, inactive (its copies are shown): the rows' group, one lit at a time
			Entry(p, "InfoView", "EmailWigetsView"); } }, // the open mail's panel, whose copy under EmailInfo the view finds by its name
		{ "UI/RankView", p => { foreach (string tab in new[] { "Team", "Peak", "Arena", "Emigrated", "Union", "ArmyLevel" }) Add<UISprite>(p, "Content/Tabs/" + tab).spriteName = "tab_blue"; } },
		{ "UI/HandBookView", p => { foreach (string tab in new[] { "allStory", "sanctuaryStory", "saviorStory", "seaStory" }) Add<UISprite>(p, "Content/storyPanel/tabs/" + tab).spriteName = "tab_blue";
			Add<UITextList>(p, "Content/clothPanel/showClothInfoPanel/infoArea").textLabel = Add<FUILabel>(p, "Content/clothPanel/showClothInfoPanel/infoArea/showClothInfoClothBaseInfo"); } }, // the story tabs' sprites, which a tab pressed swaps; the garb page's text list and the label it writes its lines to
		{ "UI/LapaActivityView", p => { for (int i = 0; i < 3; i++) Add<UIWidget>(p, "LapaLotteryView/panel/" + i); Add<UISprite>(p, "LapaLotteryView/item/fruit"); Indexed(p, "LapaAwardView/Content/item/leftRoot/", 3); } }, // an award row's three fruits, read by index
		{ "UI/GalaxyBattleView/RankTimeAward", p => Children(p, "tips/label", "Box/talk", "AwardPrefab/num") }, // an award waiting for the rank: its count label, the first child
		{ "UI/FetterRoadView", p => { Children(p, "Level/BossView/Content/Main/GetStar/0");
			for (int i = 0; i <= 2; i++) { UIToggle t = Add<UIToggle>(p, "Level/BossView/Content/LeftBtn/" + i); t.group = 91; t.startsActive = i == 0; }
			foreach (string f in new[] { "All", "Locked", "NoLock", "NoPass" }) { UIToggle t = Add<UIToggle>(p, "Level/Content/Top/" + f); t.group = 92; t.startsActive = f == "All"; }
			for (int i = 0; i <= 3; i++) { UIToggle t = Add<UIToggle>(p, "Level/RankAward/Content/RightBtn/" + i); t.group = 93; t.startsActive = i == 0; } } }, // a boss's star, copied for each star; the boss's three difficulties, the level filters and the rank awards' four tabs: one group each, the first lit (each page opens on it), one lit at a time
		{ "UI/GameOverView", p => Children(p, "winView/win/FetterRoadPanel/Stars/0") }, // the bond battlefield win's star, copied for each star
		{ "UI/FightDataView", p => { foreach (string side in new[] { "myItem", "enemyItem" }) Add<FUIProgress>(p, side + "/harm").TextTemplate = "{V}"; } }, // a row's bar prints its damage
		{ "UI/ArenaUIView", p => Add<UIGrid>(p, "PointsReward/Scroll/Grid") }, // the points rewards' rows' grid, apart from the panel's points and claim-all
		{ "UI/ThreeWorld/TwBoxAwardWidget", p => { Add<UIGrid>(p, "Content/Scroll/Grid"); Add<UIGrid>(p, "RewardItem/Awards"); } }, // the three worlds' day boxes: the boxes' grid, first, and each box's award grid
		{ "UI/ThreeWorld/TwLastWeekAwardWidget", p => Add<UIScrollView>(p, "Content/weekAward/Scroll") }, // the three worlds' last-week award squares' scroll view
		{ "UI/SummitPVPNetView", p => { Indexed(p, "MatchedView/BanRole/Root/", 6); // the summit's matching page: the ban candidates, each renamed to its hero
			// The pick page, laid out in pixels as under NGUI's root (scaled to a unit a pixel for the UI camera here): my heroes below my
			// lineup, the rival's lineup to its right, a lineup a round (its three heroes) a line of 120-pixel cells.
			p.Find("MatchedFightRoleView").localScale = APixel;
			p.Find("MatchedFightRoleView/PrepareRoles").localPosition = new Vector3(-480, -240, 0); p.Find("MatchedFightRoleView/L").localPosition = new Vector3(-480, 240, 0); p.Find("MatchedFightRoleView/R").localPosition = new Vector3(240, 240, 0);
			foreach (string side in new[] { "L", "R" }) { UIGrid lineup = Add<UIGrid>(p, "MatchedFightRoleView/" + side + "/Root"); lineup.maxPerLine = 3; lineup.cellWidth = lineup.cellHeight = 120; }
			p.Find("MatchedFightRoleView/PrepareRoles/Item/Mask").localScale = Vector3.zero; // a hero's grey mask, at rest scaled to zero (the code scales it to one off my bout)
			Add<BoxCollider>(p, "MatchedFightRoleView/PrepareRoles/Item").size = new Vector3(180, 180, 1); Add<BoxCollider>(p, "MatchedFightRoleView/FightRoleItem").size = new Vector3(110, 110, 1); } }, // a hero's icon's hit box, where a drag starts, and a lineup slot's, where it is dropped
		{ "UI/ArenaMoreView", p => { Add<UIWidget>(p, "ArenaCurrentInfo/Content/infoContent/info/FightCD"); StagePlus(p, "ArenaChooseRole/Temple/InfoRoot/Content/frame"); } }, // the code hides the cooldown label's parent widget; the lineup slots' hero card
		// The fighter exam: its progress bar's background, whose width places the levels' points; the chooser's team card with
		// its drop trigger (a 2D trigger, with the mark shown while the place is empty as its first child) and the card dragged
		// onto it (a 2D trigger with a Rigidbody2D).
		{ "UI/FighterExamView", p =>
			{
				Add<UIProgressBar>(p, "Content/progress").backgroundWidget = Add<UISprite>(p, "Content/progress/bg");
				Children(p, "chooseRole/Content/prefabRoot/card/trigger/add");
				Trigger2D(Add<BoxCollider2D>(p, "chooseRole/Content/prefabRoot/card/trigger"), 100f);
				Trigger2D(Add<BoxCollider2D>(p, "chooseRole/Content/tempRole/hero"), 10f);
				Add<Rigidbody2D>(p, "chooseRole/Content/tempRole/hero");
				// The chooser laid out in pixels as under NGUI's root (scaled to a unit a pixel for the UI camera here): the enemies' row
				// at the top, the team's five places below it, the fighters offered at the bottom, a card a 200-pixel cell; a card's icon
				// its hit box (160 pixels square), where a drag starts.
				Transform chooser = p.Find("chooseRole/Content");
				chooser.localScale = APixel;
				chooser.Find("monster/Table").localPosition = new Vector3(-400, 250, 0);
				chooser.Find("chooseRole/Table").localPosition = new Vector3(-400, 30, 0);
				chooser.Find("rolePanel/Table").localPosition = new Vector3(-200, -190, 0);
				Add<BoxCollider>(chooser, "prefabRoot/card/hero/icon").size = new Vector3(160, 160, 1);
			} },
		{ "Effect/UI/Novice_Guide/Novice_Guide", p => { Add<Animator>(p); Children(p, "quan"); } }, // the guide's hand: its animator (its "Guide" state) and its ring, its first child
		{ "UI/ClothUpSucessView", p => { foreach (string item in new[] { "Item1", "Item2" }) // an evolution's part before and after: its icon,
			{                                                                            // its stage and, beside them, its stage marks
				Transform t = new GameObject(item).transform;
				t.SetParent(p.Find("upstage/Content/ItemContent"), false);
				new GameObject("Icon", typeof(FUITexture)).transform.SetParent(t, false);
				new GameObject("Stage", typeof(UISprite)).transform.SetParent(t, false);
				Marks(t);
			} } },
		// The garb resonance's heroes (ClothGongMingView, under the hero screen's garb view): the owned heroes' grid, 5 a line.
		{ "UI/HeroRoleView", p => Add<UIGrid>(p, "ClothView/ClothGongMingView/Content/Inner/Scroll ViewHero/Grid1").maxPerLine = 5 },
		// The cloth trial's chapters: buttons named by their ClothTrialConfig (and LevelConfig) ids.
		{ "UI/ClothTrialView", p => { Add<FUIButton>(p, "Content/Main/ChapterParent/35500"); Add<FUIButton>(p, "Content/Main/ChapterParent/35501"); } },
		{ "UI/StolelPracticeView", p => { UIWidget board = Add<UIWidget>(p, "Content/PlayPanel/touchSize"); board.width = 1000; board.height = 500; } },
		{ "UI/FeteGodView", p =>
			{
				Named(p, "0", Material(), "1", Material(), "2", Material(), "3", Material(), "4", Material(), "5", Material()); // the statue qualities' materials
				Add<UIToggle>(p, "StatueAttributeWidget/Content/TopShow/ToggleGroup/0").startsActive = true; // the helmet's tab, then its pendant's row
				p.Find("StatueAttributeWidget/Content/DownShow/0");
			} },
		{ "UI/ArtifactView", p => Add<FUILabel>(p, "artifactwidget/Content/handleRoot/attackCurDesc").language = "Artifact_AttackDesc" }, // the trial's line: the language key that its label holds (the code shows Lang.get of it)
		{ "UI/CoatOfArmsView", p => { for (int i = 1; i <= 3; i++) Add<UIToggle>(p, "Container/Box/UnLock/Grade/" + i).group = 73; } }, // the strengthening's three grades, one group: one lit at a time
		// The affinity tab: its group's heroes laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the
		// UI camera here), a row of 100-pixel cells across the bottom of the screen, a hero's hit box 90 pixels square, where a
		// press changes to the hero (or, one not held, opens its soul stone).
		{ "UI/HeroRoleWidgets/HeroLikingView", p => // the affinity's two effect materials, the level-up effect's lettering, the top icon's hit box
			{
				Named(p, "Liking", Material(), "LikingClose", Material());
				Add<MeshRenderer>(p, "Content/RoleEffect/Bg/Dengjitisheng/Dengjitisheng/zi").materials = new[] { Material() };
				Add<BoxCollider>(p, "Content/Top/Icon");
				p.Find("Content").localScale = APixel;
				UIGrid heroes = Add<UIGrid>(p, "Content/Group/Scroll View/Grid");
				heroes.cellWidth = heroes.cellHeight = 100;
				heroes.transform.localPosition = new Vector3(-300, -280, 0);
				Add<BoxCollider>(p, "Content/Group/heroItem").size = new Vector3(90, 90, 1);
			} },
		// The level-up panel: laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI camera here), the
		// EXP potions' row below the hero screen's tabs, in the grid's 200-pixel cells, each potion's button its hit box (180 pixels
		// square), where a press feeds it and a hold opens the bulk feed.
		{ "UI/HeroRoleWidgets/RoleInfoUpgrade", p =>
			{
				p.Find("Content").localScale = APixel;
				p.Find("Content/Tools").localPosition = new Vector3(-100, -216, 0);
				Add<BoxCollider>(p, "Content/Tools/tool").size = new Vector3(180, 180, 1);
			} },
		// The bond tab: its bonds laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI camera here), a
		// member's icon its hit box (90 pixels square), where a press shows his tips (one not held: his soul stone's compose window).
		{ "UI/HeroRoleWidgets/HeroJiBanView", p => { p.Find("Content").localScale = APixel; Add<BoxCollider>(p, "temp/hero").size = new Vector3(90, 90, 1); } },
		{ "UI/HeroRoleWidgets/RoleInfoDetail", p => StagePlus(p, "Content/Tx") }, // the details panel's hero stage marks, drawn again on each fill

		// The card screens: the home's five slots (real widget roots, so that the home sets up their HomeCardItemView as in
		// Unity), the card faces' star templates (the star-up effect's card too), the compose and break-down slots.
		{ "UI/RoleEquipCardView", p =>
			{
				for (int i = 0; i < 5; i++) CardSlot(p.Find("HomeView/Cards"), i);
				Children(p, "MyBagView/Content/CardBag/CardItem/Enabled/Stars/0", "MyBagView/Content/CardShow/Card/Enabled/Stars/0",
					"StrongStarView/Content/CardShow/Card/Enabled/Stars/0", "StrongStarView/Content/StarBag/Result/Stars/0",
					"ComposesView/ChildCards/Root/0/Enabled/Stars/0", "ComposesView/ChildCards/Root/1/Enabled/Stars/0", "ComposesView/ParentCard/Enabled/Stars/0",
					"BagView/Content/menu/bigCardItem/Enabled/Stars/0", "ComposesView/History/Root/0", "BagView/Content/menu/smallCardItem/Stars/0",
					"RecycleView/Content/Bottom/smallCard/Size/Stars/0", "RecycleView/Content/Center/CardItem/Enabled/Stars/0",
					"RecycleView/Content/Center/Rebirth/RebirthCard/Enabled/Stars/0", "CardLotteryView/AwardCardShow/card/Enabled/Stars/0",
					"StrongStarView/StarUIEffectView/texiaoItem/kapaiqianghua(Clone)/root/Particle System/kapai01/baseCard/Stars/0");
			} },
		{ "UI/RoleEquipCard/CardDetailView", p => Children(p, "Stars/0") },
		{ "UI/HOFView", p => { for (int i = 0; i < 5; i++) Children(p, "Card/Cards/" + i + "/Enabled/Stars/0"); // a ranked player's card page: his five card slots, each with its star template,
			Add<UISprite>(p, "Card/Props/Detail").flip = UIBasicSprite.Flip.Vertically; // its bonus panel's arrow, flipped as the panel starts folded
			StagePlus(p, "Content/RoleDetails/icon"); } }, // the details' hero stage marks, drawn again on each press
		{ "UI/HandBook/ChildViews/HandBookCompose", p => { ComposeCard(p.Find("Item"), "ParentCard"); ComposeCard(p.Find("Item/ChildCards"), "0"); ComposeCard(p.Find("Item/ChildCards"), "1"); } }, // the handbook's recipe: its card and the two it takes
		{ "UI/LimitorceSummonView", p => Children(p, "Content/Card/0/cardItem/Enabled/Stars/0", "AwardCardShow/texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Stars/0") },
		{ "UI/LuckSummonView", p => Children(p, "card/Content/Card/0/cardItem/Enabled/Stars/0", "card/AwardCardShow/texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Stars/0",
			"card/AwardOtherShow/LotteryRewardContent/cardItem/Size/Stars/0") },

		// 3D screens: a view's type (a full screen, or a bar or a part of a screen, not a window), models' colliders where a tap picks them, cameras,
		// places in front of a camera.
		{ "UI/MainUIView", p => Add<ViewInfo>(p).ViewType = eViewType.Select }, // whose close the history keeps
		{ "UI/JiBanMainView", p => Add<ViewInfo>(p).ViewType = eViewType.Stack }, // a task's Go target (TaskItem), over the city it shows: the task list closes as it shows
		{ "UI/AdvanceView", p => StagePlus(p, "Content/Hero/Container/star", "Content/Hero/Container/end") }, // the hero's stage marks now and after, drawn again on each refresh
		{ "UI/BossFightMainView", p =>
			{
				Add<ViewInfo>(p, "UserTitle").ViewType = eViewType.EventView;
				Add<ViewInfo>(p, "BossInfo/UserTitle").ViewType = eViewType.EventView;
				foreach (string part in new[] { "BossInfo", "BossInfo/DiffItem", "BossInfo/DiffItem/Item", "BossTip", "BossTip/Item" }) // the boss's page, its difficulties, their awards; a locked boss's tip, its awards
					Add<ViewInfoWidgets>(p, part).ViewType = eViewType.EventView;
				Children(p, "BossInfo/DiffItem/DiffInfo/Diff/Num1", "BossInfo/DiffItem/DiffInfo/Diff/Num2"); // a difficulty's number marks
				// The bosses stand about the screen's origin, where a swipe's tweens (in world space) move them; their camera before the
				// screen's parts, so that its ray meets only the bosses behind.
				p.Find("Boss3DView/RoleCamera").localPosition = new Vector3(0, 0, 1);
				for (int i = 1; i <= 7; i++) p.Find("Boss3DView/StandPosRoot/Boss" + i).localPosition = new Vector3(i * 2 - 8, 0, 5);
				Add<BoxCollider>(p, "RoleTex").size = ScreenBox; // the bosses' screen-sized render texture: its hit box, where a tap or a swipe on them starts
			} },
		{ "UI/RollingTipsView", p => Add<ViewInfo>(p, "Qpanel/Content/RollingTipsLabel").ViewType = eViewType.EventView },
		{ "UI/SmallTipsView", p => { Add<ViewInfo>(p).ViewType = eViewType.EventView; Add<ViewInfoWidgets>(p, "Item").ViewType = eViewType.EventView; } }, // the tips: never closed, their copies end with Dispose
		{ "UI/Common/Resource", p => Add<ViewInfoWidgets>(p).ViewType = eViewType.EventView }, // an award's icon (CommonItem), as are the three below
		{ "UI/Common/Item", p => Add<ViewInfoWidgets>(p).ViewType = eViewType.EventView },
		{ "UI/Common/Role", p => Add<ViewInfoWidgets>(p).ViewType = eViewType.EventView },
		{ "UI/Common/EXP", p => Add<ViewInfoWidgets>(p).ViewType = eViewType.EventView },
		// The stages', the Hades invasion's and the legion boss's screens: over the whole screen a hit box tagged "UIMask", which
		// a press that no button takes meets: it goes on to the map behind (the stages', Hades'), and a swipe on it steps the map.
		{ "UI/LevelView", p => { Mask(p); Add<BoxCollider>(p, "LevelDesc/Content/starEva/icon"); } }, // and the stage description's star icon's hit box, where a hold shows the star help
		{ "UI/HadesInvasionView", p => { Mask(p); foreach (string tab in new[] { "Hurt", "Boss", "Final" }) { UIToggle t = Add<UIToggle>(p, "AwardView/Content/Tabs/" + tab); t.group = 71; t.startsActive = tab == "Hurt"; } } }, // the award window's three tabs, one group, the damage tab's lit: it lists that first
		{ "UI/ArmyBossView", p => Mask(p) },
		{ "UI/HadesInvasionView/HadesLevel", p =>
			{
				Add<Camera>(p, "Camera");
				for (int pos = 1; pos <= 2; pos++) // row 1's two bosses, their sprites on the boss layer
				{
					p.Find("Src/Boss/1_" + pos).localPosition = new Vector3(pos == 1 ? -2 : 2, 0, 5);
					p.Find("Src/Boss/1_" + pos + "/icon").gameObject.layer = 10;
				}
				p.Find("Src/Boss/2_1").localPosition = new Vector3(0, 10, 5); // row 2's boss, a row above
				// The row moves' states ("1".."5" on to a row, "21".."54" back), each a clip whose end calls OnEndOver.
				Add<Animator>(p).runtimeAnimatorController = new RuntimeAnimatorController
					{ animationClips = Array.ConvertAll(new[] { "1", "2", "3", "4", "5", "21", "32", "43", "54" }, name => Clip(name, 0.5f, "OnEndOver")) };
			} },
		// The cloud transition's clips: "close" and "open", each with one event at its end that calls OnCloudOver with its name.
		{ "UI/CloudView", p => { Animation cloud = Add<Animation>(p); foreach (string name in new[] { "close", "open" }) cloud.AddClip(Clip(name, 0.5f, "OnCloudOver"), name); } },
		{ "UI/MazeView", p =>
			{
				Transform scene = p.Find("Content/root/Scene/1001");
				Add<BoxCollider>(scene, "Root/blockPrefab"); // a cell's hit box
				scene.Find("Camera").localPosition = new Vector3(0, 10, 0); // looking down at the floor
				scene.Find("Camera").localRotation = Quaternion.Euler(90, 0, 0);
			} },

		// Mini-games: the archery range laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI
		// camera here: its arrows' and balloons' speeds and bounds are pixels), its first balloon place (400 pixels right of the archer),
		// the borders past the screen's right, top and bottom edges that an arrow or balloon leaving meets, its arrow and balloon with their trigger
		// colliders; the Miss Yarn board's named models, materials and sprite, its camera's child, its lists' scroll views, its dice skill's dialog and picker.
		{ "UI/ArcheryView", p =>
			{
				Transform range = p.Find("ArcheryBattleView/Content");
				range.localScale = APixel;
				range.Find("ArcheryRoot/BalloonRoot/Balloon_1").localPosition = new Vector3(400, 0, 0);
				foreach (var (side, edge) in new[] { ("Right", Vector3.right * 700), ("Top", Vector3.up * 420), ("Bottom", Vector3.down * 420) })
				{
					BoxCollider border = Add<BoxCollider>(range, "ArcheryRoot/Border" + side);
					border.transform.localPosition = edge;
					border.size = edge.x == 0 ? new Vector3(1600, 120, 1) : new Vector3(120, 1000, 1);
				}
			} },
		// The gold flip's boxes: laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI camera here,
		// GoldFlipVersion3Config's places are pixels), the box template's back its 180-pixel hit box, where a tap opens a box.
		{ "UI/GoldFlipView", p => { p.Find("Content").localScale = APixel; Add<BoxCollider>(p, "PrefabBrand/backbg").size = new Vector3(180, 180, 1); } },
		{ "UI/ArcheryView/Arrow", p => Trigger(p) },
		{ "UI/ArcheryView/Balloon", p => Trigger(p) },
		{ "UI/MissYarnView", p =>
			{
				foreach (string list in new[] { "Content/BuffRoot", "Content/SkillRoot", "skill/dice/Content" }) Add<UIScrollView>(p, list + "/ScrollView");
				Children(p, "Content/PrefabRoot/Icon/Sprite", "map/Camera/bg", "skill/dice/Content/Prefab/Dice/select"); // the skill's dice picker: a face's mark, its first child
				Add<InspectorPlayUIEffect>(p, "skill/EffectShow/title/effect"); // the skill dialog's title effect, its title's first child
				Named(p.Find("map"), "taizi", Resources.Load("UI/MissYarn/taizi"), "man", Resources.Load("UI/MissYarn/man"), "dice", Resources.Load("UI/MissYarn/dice"),
					"1", Material(), "2", Material(), "3", Material(), "spr", Sprite.Create(null, new Rect(), Vector2.zero));
			} },
		{ "UI/MissYarn/man", p => Add<MeshRenderer>(p, "model") },
		// The puzzle's board: laid out in pixels as under NGUI's root (scaled to a unit a pixel for the UI camera here), a
		// hit box a slot's touch button (233 by 125 pixels), where a press and a swipe start.
		{ "UI/Puzzle/PuzzleGamePanel", p =>
			{
				p.Find("widget").localScale = APixel;
				for (int i = 0; i < 12; i++) Add<BoxCollider>(p, "widget/GameWidget/Touch_" + i).size = new Vector3(233, 125, 1);
			} },
		// The sea pillar's fight: laid out in pixels as under NGUI's root (scaled to a unit a pixel for the UI camera here), the
		// pillar's hit box at the screen's centre where a tap strikes, the energy bar's at the bottom right where a swipe up fires.
		{ "UI/OceanColumnsFightView", p =>
			{
				p.Find("Content").localScale = APixel;
				Add<BoxCollider>(p, "Content/tower").size = new Vector3(300, 400, 1);
				p.Find("Content/normal/EnergyProgress").localPosition = new Vector3(480, -240, 0);
				Add<BoxCollider>(p, "Content/normal/EnergyProgress/bg").size = new Vector3(160, 160, 1);
			} },
		// The sign-in's month, laid out in pixels as under NGUI's root (its panels scaled to a unit a pixel for the UI camera here):
		// its days 7 a line of 100-pixel cells, the total sign-in awards' row below them; a day's (and an award's) hit box 100 pixels
		// square, where a tap signs it in and a hold shows its award.
		{ "UI/SignInView", p =>
			{
				foreach (string panel in new[] { "MonthRewardPanel", "TotalRewardPanel" }) p.Find("Content/" + panel).localScale = APixel;
				UIGrid days = Add<UIGrid>(p, "Content/MonthRewardPanel/Container");
				days.maxPerLine = 7;
				days.cellWidth = days.cellHeight = 100;
				days.transform.localPosition = new Vector3(-300, 250, 0);
				p.Find("Content/TotalRewardPanel/Container").localPosition = new Vector3(-400, -280, 0);
				Add<BoxCollider>(p, "Content/SignInItem").size = new Vector3(100, 100, 1);
			} },
		// The match-three board: laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI camera
		// here), the 5 x 5 gems 101 pixels apart centred on the screen; a gem's sprite its hit box (100 pixels square), where a
		// tap picks it and a drag swaps it.
		{ "UI/Eliminate/EliminateWidget", p => { p.Find("Content").localScale = APixel; p.Find("Content/Checkerboard").localPosition = new Vector3(-202, -202, 0); } },
		{ "UI/Eliminate/Point", p => Add<BoxCollider>(p, "Sprite").size = new Vector3(100, 100, 1) },
		{ "UI/MissYarn/taizi", p => Add<BoxCollider>(p) }, // a board tile's hit box, where a press shows its event's tip
		// Klotski's board: laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI camera here), the
		// 6 x 6 board of 100-pixel cells centred on the screen; a block's icon grows from its cell's bottom left corner, its hit box
		// (where a press starts its drag) with it.
		{ "UI/KlotskiView/KlotskiFightView", p =>
			{
				p.Find("Content").localScale = APixel;
				p.Find("Content/root").localPosition = new Vector3(-300, -300, 0);
				foreach (string item in new[] { "itemH", "itemV" })
				{
					FUITexture icon = Add<FUITexture>(p, "Content/itemRoot/" + item + "/icon");
					icon.pivot = UIWidget.Pivot.BottomLeft;
					icon.autoResizeBoxCollider = true;
					Add<BoxCollider>(icon.transform);
					icon.SetDimensions(100, 100); // a cell
				}
			} },
		// The magic mirror's board: laid out in pixels as under NGUI's root (its content scaled to a unit a pixel for the UI
		// camera here), a grid of 115-pixel tiles (6 columns of 4), a tile's corners, centre, frame and a hit box tagged
		// "Role" that the dragged tile's trigger meets, a target's reach (its "pos" child).
		{ "UI/MagicMirrorView", p =>
			{
				Transform content = p.Find("Content");
				content.localScale = APixel;
				content.Find("leftTop").localPosition = new Vector3(-345, 230, 0);
				content.Find("rightDown").localPosition = new Vector3(345, -230, 0);
				UIGrid grid = Add<UIGrid>(content, "cellView/Grid");
				grid.transform.localPosition = new Vector3(-345, 230, 0);
				grid.arrangement = UIGrid.Arrangement.Vertical;
				grid.maxPerLine = 4;
				grid.cellWidth = grid.cellHeight = 115;
				Transform cell = content.Find("prefabRoot/cell");
				Add<FUIButton>(cell);
				cell.Find("right").localPosition = new Vector3(115, -115, 0);
				cell.Find("pos").localPosition = new Vector3(57.5f, -57.5f, 0);
				Add<UISprite>(cell, "light");
				Add<UISprite>(cell, "light/Sprite");
				BoxCollider box = Add<BoxCollider>(cell);
				box.center = new Vector3(57.5f, -57.5f, 0);
				box.size = new Vector3(115, 115, 1);
				cell.gameObject.tag = "Role";
				Transform moved = content.Find("cellView/moveTempCell");
				box = Add<BoxCollider>(moved);
				box.center = new Vector3(57.5f, -57.5f, 0);
				box.isTrigger = true;
				Add<Rigidbody>(moved);
				Add<UISprite>(content, "prefabRoot/EndPos");
				content.Find("prefabRoot/EndPos/pos").localPosition = new Vector3(20, 0, 0);
				Indexed(content, "levelGroup/", 3); // the day's three maps' buttons, read by index
			} },

	};

	// The summon screens' effects: the first child, named as the effect, holds the camera that the screen stretches.
	// The heroes' models: a hit box where a tap picks them (3D screens).
	static Art()
	{
		foreach (string effect in new[] { "ZhaohuanBg", "Zhaohuan_jinka", "Zhaohuan_yinka", "Zhaohuan_zika", "Zhaohuan_xianshika", "Zhaohuan_HuanXiaka" })
			prefabs.Add("Effect/UI/zhaohuan_chouka/" + effect, p => Add<Camera>(p, effect + "/Main Camera/Camera"));
		for (int hero = 101; hero <= 105; hero++)
			prefabs.Add("Model/role_" + hero, p => Add<BoxCollider>(p));
	}

	// The full screens: the views whose code treats them as full (their back is CloseAndDispatchFullView, or their controller's
	// close is, or they set a HistoryHandler to be recovered), so that a screen closed as another full screen opens is kept in the
	// view history (BaseView.OnClose) and that screen's back shows it again. Not the chat (ChatView sets its own type where it closes
	// as a full view), nor the get-way popups that set the hero screen's or bag's HistoryHandler (CoinGetPathView, GetWayView,
	// CompositeAndEquipmentView), nor the main city (Select, above).
	static readonly string[] fullViews =
	{
		"UI/ActDuplicateView", "UI/ActivitySevenDayView", "UI/ActivityView", "UI/AnniversaryGiftView", "UI/AnniversaryMoodsKingView",
		"UI/AnniversarySnowmanView", "UI/ArcheryView", "UI/ArenaMoreView", "UI/ArenaUIView", "UI/ArmyBossView", "UI/ArmyFeastView", "UI/ArmyTrialView",
		"UI/ArtifactView", "UI/BagItemView", "UI/BossFightMainView", "UI/BuddySystemView", "UI/ClimbTowerView", "UI/ClothTrialView",
		"UI/CoatOfArmsView", "UI/CrystalSignView", "UI/EliminateView", "UI/EmailView", "UI/FeteGodView", "UI/FetterRoadView",
		"UI/FighterExamView", "UI/FishingView", "UI/GalaxyBattleView", "UI/GalaxyRTPVPView", "UI/GameStoreView", "UI/GodTrialView",
		"UI/GodsAltarView", "UI/GoldFlipView", "UI/GroupBuyView", "UI/GuardAthenaView", "UI/HadesInvasionView", "UI/HandBookView",
		"UI/HappyBuyView", "UI/HappyGashaponView", "UI/HeroBgView", "UI/HeroRoleView", "UI/HOFView", "UI/HonourWarView",
		"UI/KikiPrankView", "UI/KlotskiView", "UI/LapaActivityView", "UI/LevelView", "UI/LimitorceSummonView", "UI/LotteryView",
		"UI/LuckSummonView", "UI/MagicMirrorView", "UI/PlayerCallView", "UI/PuzzleView", "UI/RankView", "UI/ReBornView",
		"UI/RegressionView", "UI/RelicView", "UI/RetrieveResourceView", "UI/RoleEquipCardView", "UI/RoleTalentView",
		"UI/SaintiaActivityView", "UI/SaintiaCopyView", "UI/SaintiaLotteryView", "UI/ServerWarMatchView", "UI/ServerWarView",
		"UI/SharasojyuView", "UI/SignInView", "UI/SnowmanView", "UI/SoulBoxLotteryMainView", "UI/SoulBoxLotteryView",
		"UI/SpaceTimeBattleView", "UI/SpinPartyView", "UI/StolelPracticeView", "UI/StoryRePlayView", "UI/SummitPVPNetView",
		"UI/SuperCarnivalView", "UI/TaskSystemView", "UI/TeamServerWarView", "UI/ThreeWorldView", "UI/TopicLotteryView",
		"UI/WishTreeView", "UI/YearGiftView"
	};

	// The hero showcases (CommonHeroShowAnim) a prefab holds, by the template the code reads: its ViewInfo entry (the summons'
	// "CommonHeroShowAnim", the hero bag's, target awards' and lottery's "HeroShow", the sign-in's, the guide's) or an award
	// popup's (CommonGetAwardView, CommonGetSelectRewardsView) "HeroAnim" under the popup's own entry.
	static readonly Dictionary<string, string[]> heroShows = new Dictionary<string, string[]>
	{
		{ "UI/LotteryView", new[] { "CommonHeroShowAnim", "Content/HeroShow/HeroShow" } }, { "UI/TimeLimitLotteryView", new[] { "CommonHeroShowAnim", "CommonGetAwardView/HeroAnim" } },
		{ "UI/TopicLotteryView", new[] { "CommonHeroShowAnim", "AwardsShow/HeroAnim" } }, { "UI/SoulBoxLotteryView", new[] { "CommonHeroShowAnim" } },
		{ "UI/ActLotteryCardsView", new[] { "CommonHeroShowAnim" } }, { "UI/TimeLimitSpeciaView", new[] { "CommonHeroShowAnim", "CommonGetAwardView/HeroAnim" } },
		{ "UI/LuckSummonView", new[] { "role/CommonHeroShowAnim" } }, { "UI/PandoraBoxView", new[] { "CommonHeroShowAnim" } }, // the lucky summon's under its hero page (template "role")
		{ "UI/HeroBgView", new[] { "HeroShow" } }, { "UI/TargetAwardView", new[] { "HeroShow", "GetItemView/HeroAnim" } }, { "UI/GuideView", new[] { "RoleSummonUp" } },
		{ "UI/MainUIView", new[] { "AwardPreView/HeroShow" } },
		{ "UI/LevelView", new[] { "AwardPreView/HeroShow", "GetAward/HeroAnim" } },
		{ "UI/SignInView", new[] { "Content/SignInRewardContent/HeroShowAnim" } },
		{ "UI/Common/CommonGetSelectRewardsView", new[] { "HeroAnim", "CommonGetAwardView/HeroAnim" } },
		{ "UI/EmailView", new[] { "GetAward/HeroAnim" } }, { "UI/BagItemView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/SevenDayLoginView", new[] { "GetAwardView/HeroAnim" } }, { "UI/AchievementView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/ActivitySevenDayView", new[] { "GetAwardView/HeroAnim" } }, { "UI/ActivityView", new[] { "GetAwardView/HeroAnim" } },
		{ "UI/ActivityView/ExchangeSevenFinallyView", new[] { "GetAwardView/HeroAnim" } }, { "UI/AnniversaryGiftView", new[] { "GAwards/HeroAnim" } }, { "UI/AnniversaryMoodsKingView", new[] { "GAwards/HeroAnim" } },
		{ "UI/ArcheryView", new[] { "AwardsShow/HeroAnim" } }, { "UI/BackGiftView", new[] { "CommonGetAward/HeroAnim" } },
		{ "UI/EliminateView", new[] { "GAwards/HeroAnim" } }, { "UI/Microcosm/FeelRegion/FeelRegionLowerStarView", new[] { "getAward/HeroAnim" } },
		{ "UI/GalaxyRTPVPView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/GuardAthenaView", new[] { "GetAward/HeroAnim" } },
		{ "UI/HadesInvasionView", new[] { "AwardView/GetAward/HeroAnim" } }, { "UI/HappyGashaponView", new[] { "AwardsShow/HeroAnim" } },
		{ "UI/KikiPrankView", new[] { "GetAwardView/HeroAnim" } }, { "UI/LoginActivityView", new[] { "GetAwardView/HeroAnim" } },
		{ "UI/MagicMirrorView", new[] { "get/award/HeroAnim" } }, { "UI/PlayerCallView", new[] { "PlayerCallWidget/CallAwardPrefab/GetAwardView/HeroAnim", "PlayerReturnWidget/GetAwardView/HeroAnim" } },
		{ "UI/ReBornView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/RegressionView", new[] { "GetAwardView/HeroAnim", "RegreWidget/CommonAward/HeroAnim" } },
		{ "UI/RetrieveResourceView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/SaintiaLotteryView", new[] { "ShowAwardView/HeroAnim" } },
		{ "UI/SpaceTimeBattleView", new[] { "SpaceTimeBattleHapplyQuizView/CommonGetAwardView/HeroAnim", "SpaceTimeBattleHappyGuyView/CommonGetAwardView/HeroAnim" } },
		{ "UI/StolelPracticeView", new[] { "get/GetAwardView/HeroAnim" } }, { "UI/SuperCarnivalView", new[] { "GetAwardView/HeroAnim" } },
		{ "UI/TaskSystemView", new[] { "GetItemView/HeroAnim" } }, { "UI/VIPGiftGuideView", new[] { "GetItemView/HeroAnim" } },
		{ "UI/WishTreeView", new[] { "AwardsShow/HeroAnim", "WishSubRewardView/AwardsShow/HeroAnim" } }, { "UI/YearGiftView", new[] { "GAwards/HeroAnim" } },
		{ "UI/HeroRoleView", new[] { "ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/ClothPieceDownStarView/getAward/HeroAnim" } },
		{ "UI/SummitPVPNetView", new[] { "SummitPVPAwardView/GetAwardView/HeroAnim" } }, { "UI/RoleEquipCardView", new[] { "RecycleView/AwardsShow/HeroAnim" } },
		{ "UI/LimitorceSummonView", new[] { "AwardPanel/GetAwardView/HeroAnim" } }, { "UI/ActivityView/LotteryActivityViewNew", new[] { "exchangeCommView/GetAwardView/HeroAnim" } },
		{ "UI/ActivityView/LotteryExchangeView", new[] { "exchangeCommView/GetAwardView/HeroAnim" } }, { "UI/ActivityView/ExchangeView", new[] { "exchangeCommView/GetAwardView/HeroAnim" } },
		{ "UI/ActivityView/FestivalActView", new[] { "exchangeCommView/GetAwardView/HeroAnim" } },
		{ "UI/NewYearActsView", new[] { "GetAwardView/HeroAnim", "Trade/exchangeCommView/GetAwardView/HeroAnim" } }, { "UI/QuestionView", new[] { "GetAwardView/HeroAnim" } },
		{ "UI/GoldFlipView", new[] { "CommonGetAwardView/HeroAnim", "CommonPointReward/CommonGetAwardView/HeroAnim" } }, { "UI/FishingView", new[] { "get/GetAwardView/HeroAnim" } }, { "UI/PuzzleView", new[] { "GetAward/award/HeroAnim" } },
		{ "UI/SociatySystemView", new[] { "CommonGetAwardView/HeroAnim", "shakaEpiphany/CommonGetAwardView/HeroAnim", "shakaEpiphany/AllDunWu/CommonGetAwardView/HeroAnim",
			"shakaEpiphany/boxAward/GetAwardView/HeroAnim" } }, { "UI/ArmyBossView", new[] { "GetAward/HeroAnim" } },
		{ "UI/TeamServerWarView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/MazeView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/LapaActivityView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/ArenaMoreView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/CrystalBattleView", new[] { "CrystalMissionView/CommonGetAwardView/HeroAnim" } }, { "UI/HonourWarView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/FetterRoadView", new[] { "Level/StarAward/AwardsShow/HeroAnim" } }, { "UI/BossFightMainView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/RelicView", new[] { "GetAwards/HeroAnim" } }, { "UI/ReChargeView", new[] { "GetAwardView/HeroAnim", "ShowAwardView/HeroAnim" } },
		{ "UI/SaintiaActivityView", new[] { "SaintiaLoginView/CommonGetAward/HeroAnim", "SaintiaVoteView/VoteAward/CommonGetAward/HeroAnim", "SaintiaTitleView/CommonGetAwardView/HeroAnim" } },
		{ "UI/GroupBuyView", new[] { "GAwards/HeroAnim" } }, { "UI/GalaxyRTPVPView/GalaxyRTPVPErrorBattleView", new[] { "Award/HeroAnim" } },
		{ "UI/GalaxyRTPVPView/GalaxyRTPVPWeekRankView", new[] { "Award/HeroAnim" } }, { "UI/ThreeWorld/TwErrorBattleView", new[] { "Award/HeroAnim" } },
		{ "UI/ThreeWorld/TwLastWeekAwardWidget", new[] { "Award/HeroAnim" } }, { "UI/ThreeWorld/TwBoxAwardWidget", new[] { "GetAwardView/HeroAnim" } },
		{ "UI/FighterExamView", new[] { "award/HeroAnim" } }, { "UI/MissYarnView", new[] { "award/HeroAnim" } }, { "UI/GuildDefinitelyFightView", new[] { "CommonGetAwardView/HeroAnim" } },
		{ "UI/ArenaUIView", new[] { "PointsReward/GetAwardView/HeroAnim" } }, { "UI/ServerWarView", new[] { "get/HeroAnim" } }, { "UI/ServerWarMatchView", new[] { "get/HeroAnim" } },
		{ "UI/ArmyTrialView", new[] { "AwardsShow/HeroAnim" } }, { "UI/ArmyFeastView", new[] { "award/item/GetAwardView/HeroAnim" } },
		{ "UI/GuildFightMainView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/RoleTalentView", new[] { "less/a/HeroAnim" } }, { "UI/SnowmanView", new[] { "award/HeroAnim" } },
		{ "UI/AnniversarySnowmanView", new[] { "award/HeroAnim" } }, { "UI/OceanColumnsView", new[] { "CommonGetAwardView/HeroAnim" } }, { "UI/GalaxyBattleView", new[] { "GetAwardView/HeroAnim" } },
		{ "UI/GameOverView", new[] { "winView/CommonGetAwardView/HeroAnim", "GetAwardView/HeroAnim" } }, // the win panel's own (the multi-arena's box) and the tower floor's (GameWinView reads the root's)
	};

	// The children a prefab holds inactive, which the code shows only when it needs them, among them every template whose copies
	// the code shows as it makes them (Art.Copied hides each then; here from the start, the rows without a comment of their own): the soul box's and Pandora box's
	// rules panels (their help buttons), their reward pages and the soul box's skip panel (a draw), the Pandora box's cost tip
	// (a box that costs), the theme summon's box details (a box pressed), the limited card summon's reward page (a draw),
	// the time-limited summon's and treasure's "event over" label
	// (the event's end) and skip panel (a draw), the summon's point tier's claim, claimed and unreached marks (its
	// points), an item icon's disable overlay (CommonItemView: a disabled item), the hero screen's right-hand mask (a
	// slot's compose panel), the hall of fame's details (a player's details press) and their seven stars (his own lit, the mask puts them out),
	// the legion hall's members tip, the legion screen's declaration (its notice button), its creation banner (a legion made or
	// joined, for 1 s) and its cloud mask (the cloud's passing), the trial blessing's tip, the legion boss's two legions' panels,
	// the territory war map's buff tip and both wars' city buff tips, the hero skill tab's VIP tips and the affinity tab's stat and value tips, the
	// chat's recording countdown (each shown while its button or badge is held), the Shaka worship's rules (its rules button,
	// hidden by its close), the gashapon's egg to open, its egg's prize range and its three opening eggs (a turn, a held egg,
	// the egg opened) and its turning machine (a turn), Miss Yarn's tile, skill point and buff tips (each shown while its tile,
	// button or buff is held), the friend fight's and the arena's loading speech bubbles (each shown with its hero's line), the
	// arena's loading progress (a challenge's scene loading), the multi-arena's daily rank refresh tip (the minutes after 5:00),
	// the chapter star box tier's claimed and unreached marks (its stars), the territory war award window's damage tip (its
	// damage tab), the selected marks of the tabs (each lit by its tab shown) of the honour war rules, the territory war
	// awards, the legion war's and territory war's ranks (GuildFightRankView, GDRankView), the territory war's award windows
	// (GuildDefinitelyRankView, GDAwardView), the galaxy battle's ranks and rank awards, the honour war's point awards and
	// ranks, the team server war's group awards and the space-time battle's battlefield (SpaceTBFiled: its three bracket tabs
	// and its own bracket's two sub-tabs),
	// the altar's
	// upgrade effect (an upgrade) and its bonus box's mask (the box opened), the artifact's success popup (a breakthrough or
	// awakening) and its two effects (each its own result's), the emblem's unlock effect (an unlock, for 4 s), the login
	// screen's server picker (its server button) and its tab and two row templates (their copies are shown), the share
	// screen's panels, one for each kind of share (its share's shown), the battle result's win, fail and replay log panels of
	// the other kinds of fight (each shown by its own kind's result), and its win's diamonds and legion coins rows and cloth trial
	// panel (the fighter exam's diamonds, a legion fight's coins, the cloth trial's own result), the achievement kind tabs' lit looks
	// (its kind's lit), the title tip's bonus row template and the marquee's line template (their copies shown), the net tips'
	// reconnect box (a lost connection).
	static readonly Dictionary<string, string[]> inactive = new Dictionary<string, string[]>
	{
		{ "UI/BattleView", new[] { "TimeOut", "athenaView",
			"Content/Tittle/arenaMore/iconItem", "athenaView/Skill" } }, // the time-out panel's template (its copy is shown when the time runs out) and Guard Athena's skill bar's (a copy shown in her fight)
		{ "UI/LoginView", new[] { "Content/ChooseServer", "Content/ChooseServer/SeverTemp", "Content/ChooseServer/ContentTemp", "Content/ChooseServer/nearContentTemp", "UserHead" } }, // and a recent server's player head template
		{ "UI/ShareView", new[] { "Content/playerInfoPanel", "Content/roleRoot", "Content/heroInfoPanel", "Content/arenaPanel",
			"Content/GetNewHeroPanel", "Content/HeroUpStarPanel", "Content/PvePanel" } },
		{ "UI/Common/Item", new[] { "disable" } },
		{ "UI/BagItemView", new[] { "AddExp", "Detail", "AddExp/BagRoleUserItem/Mask", "AddExp/BagRoleUserItem/HeroItemCommon/Mask", // the EXP potion's panel and an item's Details: the code shows a copy of each, not the prefab's own (nor its hit boxes); the title bar's coin tip;
			"AddExp/BagRoleUserItem/CircleBar/Mask", // the masks of a hero row and of its icon and level widgets (a view's, which none shows: the table would lay the rows out by their 1800 by 1700 pixels)
			"CommonGetAwardView", "Item", "CircleBar", "EquipInfo", "UsePwoer", "BagTreasureUseView", "Composite", "Sell", "Detail/GetWayItem",
			"AddExp/BagRoleUserItem/CircleBar", "AddExp/BagRoleUserItem/HeroItemCommon", "CommonGetAwardView/Item",
			"EquipInfo/Bg/itemInfoRoot/DesBg/Prop/pItem" } }, // the award popup's, the item square's, the level ring's, the item panels' and the details' source row templates (their copies are shown)
		{ "UI/HeroRoleView", new[] { "Content/Back/MaskPanel", // the garb tab's templates (their copies are shown): a part's make mark, red dot, 'Made' and level (ClothEquip), the star-up effect (ClothInfoView)
			"ClothView/Content/MakeYOrN", "ClothView/Content/RedPoint", "ClothView/Content/HasMake", "ClothView/Content/PieceLv", "ClothView/Content/shengji", "ClothView", "Item",
			"ClothView/ChooseRoleWigets/Content/template/Role", "ClothView/ClothActiveView/Item",
			"ClothView/ClothGongMingView/Content/Inner/heroItem", "ClothView/ClothPieceItem",
			"ClothView/ClothSkillView/Content/Inner/ScrollContent/Item", "ClothView/ClothStrengthAnUpView/ClothEvolutionView",
			"ClothView/ClothStrengthAnUpView/ClothEvolutionView/EvolutionRoot/CanEvolution/ItemInfo/ItemIcon",
			"ClothView/ClothStrengthAnUpView/ClothEvolutionView/Item", "ClothView/ClothStrengthAnUpView/ClothPieceUpStarView",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/ClothPieceDownStarView",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/ClothPieceDownStarView/Item",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/ClothPieceDownStarView/getAward",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/ClothPieceDownStarView/getAward/Item",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/EvolutionRoot/CanEvolution/Info/propertyItem",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/EvolutionRoot/CanEvolution/Info/propertyMaxItem",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/EvolutionRoot/CanEvolution/ItemInfo/ItemIcon",
			"ClothView/ClothStrengthAnUpView/ClothPieceUpStarView/Item", "ClothView/ClothStrengthAnUpView/ClothStrengthView",
			"ClothView/ClothStrengthAnUpView/ClothStrengthView/ClothAutoEvolutionView",
			"ClothView/ClothStrengthAnUpView/ClothStrengthView/ClothAutoEvolutionView/Item",
			"ClothView/ClothStrengthAnUpView/ClothStrengthView/ClothStrengthItem",
			"ClothView/ClothStrengthAnUpView/ClothStrengthView/ClothStrengthItem/Item", "ClothView/ClothUpStarSucView/DownContent/attribute",
			"ClothView/ClothUpStarSucView/StarContent/Star", "ClothView/ClothUpStarView", "ClothView/ClothUpStarView/Progress/P",
			"ClothView/ClothZhiZuoView", "ClothView/ClothZhiZuoView/Progress/P", "ClothView/ClothZhiZuoView/oneKeyMakeView",
			"ClothView/ClothZhiZuoView/oneKeyMakeView/Item", "CommonRuleWidget", "ClothView/ClothStrengthAnUpView", "ClothView/ClothSkillView", "ClothView/ClothGongMingView", "ClothView/ClothActiveView",
			"ClothView/ClothUpStarSucView", "ClothView/ClothFightTipView", "ClothView/ClothShuXingView", "ClothView/ChooseRoleWigets",
			"ClothView/ClothShuXingView/Content/Inner/SX/LabelItem", "ClothView/ClothShuXingView/Content/Inner/XJ/CurrentStar/StarTemp" } }, // and the garb tab's own template and the guardian's cost square's (HeroGuardSkillWidget shows its copies), the garb tab's panels' (a part's, the skills', the resonance's, a make's, a star's success, the challenge's, the stats', the picker's; the stats' line and star)
		{ "UI/HOFView", Array.ConvertAll(new[] { "RoleDetails", "RoleDetails/power/stars/0", "RoleDetails/power/stars/1", "RoleDetails/power/stars/2", "RoleDetails/power/stars/3", "RoleDetails/power/stars/4", "RoleDetails/power/stars/5", "RoleDetails/power/stars/6",
			"Bottom/item", "RoleDetails/attribute/prop" }, c => "Content/" + c).Concat(new[] { "help", "Card" }).ToArray() }, // and the players' row template at the bottom, the details' stat line's, the rules' and the card page's templates (their copies are shown)
		{ "UI/HeroBgView", new[] { "HeroBgCardInfoItemView/Item", "HeroShow",
			"HeroBgCardInfoItemView", "HeroBgCardInfoItemView/HeroBgCardItemView/Panel/Infor/Stars/Star" } }, // a hero card's equipment icon template and the hero showcase's: the code shows their copies
		{ "UI/HeroRoleWidgets/MicrocosmView", new[] { "Content/redPoint",
			"GetStardust" } }, // a realm's red point template (its copies are shown while the realm can be raised)
		{ "UI/HeroRoleWidgets/HeroLikingView", new[] { "Content/Top/Tips", "Content/PropTips", "Content/ValueDescTips", "Content/Group/heroItem",
			"Content/ItemContent/GiftTemp", "roleInfo" } }, // and the group's hero template (its copies are shown)
		{ "UI/SummitPVPNetView", new[] { "MatchedFightRoleView/PrepareRoles/Item", "MatchedFightRoleView/FightRoleItem", "MatchedFightRoleView/PrepareRoles/DragIcon", // the pick page's templates: the code shows their copies; its drag icon (shown during a drag)
			"HomeView", "MatchedFightRoleView", "SummitPVPAwardView", "SummitPVPRankView", "SummitPVPDanDescView", "WelcomeView", "MatchedView", "ChooseFightRolesView",
			"SummitPVPAwardView/CommonItem", "SummitPVPAwardView/GetAwardView",
			"ChooseFightRolesView/Left/Item", "SummitPVPAwardView/Content/prefabContent/Temple1",
			"SummitPVPAwardView/Content/prefabContent/Temple3", "UserTitle", "Help", "SummitPVPAwardView/Content/prefabContent/Temple2", "SummitPVPDanDescView/Content/Prefab",
			"SummitPVPRankView/Content/Item", "ChooseFightRolesView/ChooseRole/Root/0/Effect", "ChooseFightRolesView/ChooseRole/Root/1/Effect", "ChooseFightRolesView/ChooseRole/Root/2/Effect" } }, // the pages', the awards', ranks' and tiers' templates and the awards' award square's and popup's, the rules' and a chosen hero's effect (the code shows their copies)
		{ "UI/ReBornView", new[] { "RebornRulesView", "ReBornPreView", "CommonItem",
			"CommonGetAwardView/Item", "ReBornPreView/Content/item", "RebornRulesView/Content/ruleItem", "UserTittle", "CommonGetAwardView" } }, // the rebirth's rules template: its help button shows a copy; its preview's and the preview's award square's (a row pressed shows copies), its award popup's (a rebirth)
		{ "UI/HeroRoleWidgets/RoleInfoUpgrade", new[] { "Content/Tools/tool" } }, // the EXP potion's template: the code shows its copies, not it (nor its hit box)
		{ "UI/RoleEquipCardView", new[] { "HomeView", "MyBagView", "BagView", "RecycleView", "ComposesView", "CardLotteryView", "StrongStarView", "BottomBtnsView", "Help",
			"BagView/Content/menu/bigCardItem", "BagView/Content/menu/smallCardItem", "CardLotteryView/AwardOtherShow", "CardLotteryView/AwardOtherShow/LotteryRewardContent/cardItem", "CardLotteryView/AwardOtherShow/LotteryRewardContent/RewardItem",
			"MyBagView/Content/CardBag/CardItem", "RecycleView/AwardsShow/Item", "RecycleView/CommonItem",
			"RecycleView/Content/Bottom/smallCard", "RecycleView/Content/Center/CardItem", "RecycleView/Content/GetShow/item",
			"RecycleView/UserTitle", "StrongStarView/CommonItem", "StrongStarView/Content/StrongBag/ItemInfo/ItemIcon",
			"StrongStarView/Content/StrongBag/Result/propItem", "UserTitle", "RecycleView/AwardsShow", "RecycleView/Help", "StrongStarView/StarUIEffectView/texiaoItem" } }, // the card screen's pages' templates: the code shows a copy of the page it opens; the card bag's big and small card faces' (their copies are shown); the home's bottom bar's and the rules', the recycler's award popup's and rules' and the star-up's effect's (their copies are shown); the card summon's reward page (a draw) and its award row's template (its copies are shown)
		{ "UI/JibanTipsView", new[] { "headTmp" } }, // a bond tip's hero head template: the code shows its copies
		{ "UI/RoleSkinView", new[] { "heroItem", "active",
			"active/item", "skin" } }, // the hero head's and the unlock dialog's templates: the code shows their copies
		{ "UI/HeroRoleWidgets/HeroJiBanView", new[] { "temp", "roleInfo", "heroTips",
			"heroTips/item" } }, // the bond row's and member's templates, the hero info's and a member's tips' (the code shows their copies)
		{ "UI/HeroRoleWidgets/JiNeng", new[] { "SkillContent/GoldContent/VipTips",
			"RoleInfo", "SkillContent", "SkillContent/Skill", "SkillContent/SkillItem" } },
		{ "UI/RoleTalentView", new[] { "Style/Content/Tips", // the tier skill's tip: shown while an activated skill is held
			"Content/Prefabs/buttonPrefab", "Point", "Style", "Condition", "SkillActive", "Condition/descaPrefab", "Style/Content/skillPrefab", "Style/Content/pointPrefab", "Item", "less", "less/a" } }, // the tier tab's, the panels' and their rows', the cost square's and the downgrade's and its award popup's templates: the code shows their copies
		{ "UI/HeroRoleWidgets/RoleAwakeningView", new[] { "Content/Prerequisite/conditionLabel", "Content/Prerequisite/ItemTemp",
			"Item" } }, // the awakening's condition row and cost templates: the code shows their copies
		{ "UI/AdvanceView", new[] { "Info/CommonItem", "Info/ItemSlot", "CommonRuleWidget",
			"AutoAdvance/AdvanceSuccess", "AutoAdvance/CommonItem", "Info", "UserTitle", "AutoAdvance", "AutoSweep",
			"AutoSweep/UserTitle", "AutoSweep/CommonItem", "AutoSweep/SweepStop", "AutoSweep/SweepStop/CommonItem" } }, // a stage row's cost square and its count slot, the rules, the advance and sweep panels and the sweep's title bar, award square and stop popup (and its award square): templates, the code shows their copies
		{ "UI/CompositeAndEquipmentView", new[] { "Content/Equips/Compse/Item", "Item",
			"Content/EquipFrom/GetWay", "Content/Equips/Compse/InfoPanel/Item", "Content/Equips/Equipment/InfoPanel/Item", "CompositeWidget",
			"CompositeWidget/Item", "CompositeWidget/Content/Top/Item", "CompositeWidget/Content/Compose/Item", "CompositeWidget/Content/CompseFrom/GetWay" } }, // the compose's material row and its item square templates and its compose panel's and, in it, its item square's, top row's, part's and get-way row's (their copies are shown)
		{ "UI/HeroQualificationsUpView/QualificationsUpWidget", new[] { "Content/propItem" } }, // the aptitude's stat row template: the code shows its copies
		{ "UI/HeroGuardView/HeroGuardSkillWidget", new[] { "Content/levelUpProp/propItem" } }, // the guardian's bonus row template: the code shows its copies
		{ "UI/HeroGuardView/HeroGuardArtifice", new[] { "Content/descItem" } }, // the charm slots' line template: the code shows its copies
		{ "UI/AdamWarView/AdamWarPathView", new[] { "Content/RoleStoneGetWay/GetWay", "item" } }, // the skill war's where-to-get row's and shards' square's templates: the code shows their copies
		{ "UI/SoulBoxLotteryView", new[] { "Content/rulesPanel", "Content/LotteryRewardContent", "Content/SkipPanel", "Content/CenterView/consumTips/consumGold", "Content/LotteryRewardContent/RewardItem",
			"Content/rulesPanel/Content/ruleItem" } }, // and its gold price (a box that costs gold) and its award row's and rules' line templates (their copies are shown)
		{ "UI/SoulBoxLotteryMainView", new[] { "CommonRuleWidget" } }, // the soul box chooser's rules' template (its help button shows a copy)
		{ "UI/PandoraBoxView", new[] { "Content/rulesPanel", "Content/tipsCostPanel", "Content/LotteryRewardContent",
			"Content/rulesPanel/Content/ruleItem", "Content/LotteryRewardContent/tmp" } }, // and the reward page's award row template (its copies are shown)
		{ "UI/TopicLotteryView", new[] { "BoxInfo", "Content/AwardBox/BoxItem", "Content/RoleShow/RoleTex", "AwardShow/LotteryRewardContent/RewardItem", "help", "AwardsShow",
			"AwardsShow/Item" } }, // and the rules' and the award popup's templates (a copy shows them)
		{ "UI/LimitorceSummonView", new[] { "AwardOtherShow", "Content/barPoint/progressbarBG/item", "AwardOtherShow/LotteryRewardContent/cardItem",
			"AwardOtherShow/LotteryRewardContent/RewardItem", "AwardsPrePanel/awardShow/cardItem", "AwardsPrePanel/awardShow/propItem", "AwardsPrePanel", "CommonRuleWidget", "AwardPanel", "RankPanel",
			"UserTitle", "TipsPanel", "CardLogPanel", "AwardsPrePanel/CommonItem", "AwardPanel/CommonItem", "AwardPanel/GetAwardView", "AwardPanel/GetAwardView/Item",
			"RankPanel/CommonItem" } }, // and the prizes' preview's, the rules', a point box's awards' and the ranks' templates, the top-up tip's and the prize log's, and in the pages their award square's and the box's award popup's (their copies are shown)
		{ "UI/TimeLimitLotteryView", new[] { "LotteryWidget/activityOver", "Content/SkipPanel", "awardWidget/item/get", "awardWidget/item/hasGet", "awardWidget/item/notComp", "Content/rollingTip",
			"LotteryWidget/top/rankAward/item", "LotteryWidget/top/pointRank/item", "CommonItem", "LotteryWidget", "awardWidget", "RuleWidget", "RankWidget", "RankAwardWidget", "RankWidget/item", "RankAwardWidget/item", "awardWidget/item",
			"LotteryRewardContent/RewardItem", "LotteryWidget/pointAward/item", "RuleWidget/item", "LotteryRewardContent", "CommonGetAwardView", "CommonGetAwardView/Item",
			"TimeLimitPointAwardView", "exchangeWidget", "exchangeWidget/goodItem" } }, // and the award square's, the raffle's, the point awards', the rules', the rank's and the rank awards' pages' templates and, in the last three, their row's, the reward page's, the award popup's, a point box's awards' and the exchange's and its goods' (their copies are shown)
		{ "UI/TimeLimitSpeciaView", new[] { "LotteryWidget/activityOver", "Content/SkipPanel", "Content/rollingTip", "CommonItem", "LotteryWidget", "RuleWidget", "RankWidget", "RankAwardWidget", "awardWidget", "RankWidget/item", "RankAwardWidget/item", "awardWidget/item",
			"LotteryRewardContent/RewardItem", "LotteryWidget/canGetAwards/item", "LotteryWidget/top/pointRank/item", "RuleWidget/item",
			"LotteryRewardContent", "CommonGetAwardView", "CommonGetAwardView/Item", "TimeSpeciaPreView", "TimeSpeciaPreView/Content/propItem" } }, // the treasure's reward page's, award popup's and prizes' preview's and its row's templates (their copies are shown)
		{ "UI/ActivityView/LotteryActivityViewNew", new[] { "exchangeRoot", "msg", "exchangeCommView",
			"exchangeCommView/Bg/consumeitemTmp", "exchangeCommView/Bg/itemTmp", "exchangeCommView/GetAwardView/Item",
			"exchangeCommView/item", "exchangeRoot/item", "exchangeCommView/GetAwardView", "LotteryCountAwardView", "LotteryCountAwardView/Content/Item",
			"LotteryCountAwardView/CommonItem" } }, // the super draw's ticket exchange (its exchange button), its winners' line template (its copies roll by) and its quantity popup's, the popup's award popup's and the count awards' and their row's and award square's (a copy shown)
		{ "UI/ActivityView/LotteryExchangeView", new[] { "exchangeCommView",
			"exchangeCommView/Bg/consumeitemTmp", "exchangeCommView/Bg/itemTmp", "exchangeCommView/item", "exchangeCommView/GetAwardView", "exchangeCommView/GetAwardView/Item" } }, // the ticket exchange's quantity popup template (a copy shown) and, in it, its cost, award and award square templates and its award popup's (the code shows their copies)
		{ "UI/LuckSummonView", new[] { "role/UserTitle/Tips/Content", "role/Content/rollingTip", "role", "card",
			"card/AwardOtherShow", "card/AwardOtherShow/LotteryRewardContent/cardItem", "card/AwardOtherShow/LotteryRewardContent/RewardItem", "card/CommonRuleWidget", "card/UserTitle", "role/CardLogPanel",
			"role/Content/roleShow/item", "role/LotteryRewardContent", "role/LotteryRewardContent/CommonItem",
			"role/LotteryRewardContent/RewardItem", "role/UserTitle", "role/AwardsPrePanel", "role/CommonRuleWidget",
			"role/AwardsPrePanel/awardShow/roleItem", "role/AwardsPrePanel/awardShow/roleItem/Panel/Infor/Stars/Star", "card/AwardsPrePanel",
			"card/AwardsPrePanel/awardShow/cardItem", "card/CardLogPanel", "role/AwardsPrePanel/awardShow/propItem", "role/AwardsPrePanel/CommonItem",
			"card/AwardsPrePanel/awardShow/propItem", "card/AwardsPrePanel/CommonItem" } }, // the time-limited summon's, the treasure's and the lucky summon's winners' ticker (shown with a winner's line, 13 s after the open); the lucky summon's hero and card pages' templates (the code shows a copy of the page it opens) and the pages' prizes preview (and its hero's, star's, card's, item's and award square's), prize log and rules templates (a copy shows them); the card page's reward page (a draw) and its award row's template (its copies are shown)
		{ "UI/ActLotteryCardsView", new[] { "Content/SkipPanel", "LotteryRewardContent", "CommonItem",
			"LotteryRewardContent/RewardItem", "UserTitle" } }, // the daily card draw's skip panel (a draw); its reward page's and award square's templates (their copies are shown)
		{ "UI/SignInView", new[] { "Content/SignInRewardContent/SignInRewardItem" } }, // the sign-in award popup's row template (its copies are shown)
		// the row templates that the code copies and shows (each copy set active): the theme summon's box, featured hero and drawn
		// award, the limited card summon's point box, drawn card and award and its preview's card and item, the time-limited summon's
		// rank rows (above); the first charge's reward, the VIP gift's star and award popup, the countdown store's goods and purchase panel, the group buy's detail page and its discount
		// stage, the happy buy shop's goods and box and the happy buy's award square, pack, box and shop, and the activity centre's month card award, summon privilege line, VIP exchange offer and top-up tiers
		{ "UI/FirstChargeView", new[] { "Content/RewardItem" } }, { "UI/VIPGiftGuideView", new[] { "Content/starPrefab", "CommonItem",
			"GetItemView/Item", "GetItemView" } }, { "UI/CountdownStoreView", new[] { "Content/ItemPrefab", "item", "desc" } },
		{ "UI/GroupBuyView", new[] { "Detail/DownWidget/ZheNode/ZhePrefab", "Detail",
			"Detail/itemPre" } }, { "UI/HappyBuyView", new[] { "Shop/Content/ShopView/Item", "CommonItem", "Award", "Box", "Shop", "Help", "Shop/Box" } },
		{ "UI/ActivityView/MonthCardView", new[] { "awardItem" } }, { "UI/ActivityView/CallPrivilegeView", new[] { "content/contentdes" } },
		{ "UI/ActivityView/VipchangeView", new[] { "item" } }, { "UI/ActivityView/OnceRechargeView", new[] { "item", "itemBigPrefab" } },
		{ "UI/ActivityView/TotalCashView", new[] { "itemBigPrefab" } }, { "UI/ActivityView/TotalConsumeView", new[] { "itemBigPrefab" } },
		{ "UI/NewYearActsView", new[] { "Content/Tabs/Act/select", "Content/Tabs/Act", "Trade", "Trade/exchangeCommView", "ActPreview", "ActPreview/Lanterns", "HeroShow",
			"ActPreview/tips/CommonItem", "Trade/exchangeCommView/Bg/consumeitemTmp", "Trade/exchangeCommView/Bg/itemTmp", "Trade/exchangeCommView/item", "Trade/exchangeCommView/GetAwardView", "Trade/exchangeCommView/GetAwardView/Item",
			"ActPreview/tips" } }, // the celebration tab template's lit mark: the code lights the tab pressed (each copy came lit); the tab's, the trade page's (and its quantity popup's, and the popup's cost, award, award square and award popup templates), the preview's (and its lantern's and tips') and the hero page's templates (their copies are shown)
		{ "UI/RegressionView", new[] { "Content/Template/MenuItem", "RegreWidget", "GetAwardView", "Item", "RegreWidget/Item", "RegreWidget/item", "RegreWidget/CommonAward",
			"GetAwardView/Item", "RegreWidget/CommonAward/Item" } }, { "UI/QuestionView", new[] { "GetAwardView", "Content/AwardPanel/scoreAwardTmp", "Content/AwardPanel/rankAwardTmp", "Content/RankPanel/rankAwardTmp" } }, // the returning events' tab, page, award popup and award square templates and, in the page, its award square's, row's and award popup's, and the quiz's award popup and award and rank row templates (their copies are shown)
		{ "UI/SuperCarnivalView", new[] { "Content/PrefabRoot/DayPrefab", "Content/PrefabRoot/MainTaskPrefab", "Content/PrefabRoot/TaskPrefab", "GetAwardView", "Item", "Content/PrefabRoot/TaskPrefab/toPre",
			"GetAwardView/Item", "OpenBoxView", "OpenBoxView/item" } }, // the carnival's day, category and task templates, award popup and square, and a task row's cost-to-reward arrow (an exchange row shows a copy); the day's pack's and its award square's (the pack pressed shows copies)
		{ "UI/PlayerCallView", new[] { "PlayerCallWidget", "PlayerCallWidget/CallAwardPrefab", "PlayerCallWidget/CallAwardPrefab/itemPre", "PlayerCallWidget/CallAwardPrefab/GetAwardView", "PlayerReturnWidget",
			"PlayerReturnWidget/ReturnAwardPrefab", "PlayerCallFriendWidget", "PlayerCallFriendWidget/CallFriendPrefab", "PlayerCallJFWidget", "CommonRuleWidget", "KikiPrankAward", "GetAwardView",
			"PlayerCallFriendWidget/CallFriendPrefab/UserHead", "PlayerCallWidget/CallAwardPrefab/GetAwardView/Item",
			"PlayerReturnWidget/KikiPrankAward", "PlayerReturnWidget/GetAwardView", "PlayerReturnWidget/GetAwardView/Item" } }, // the recall's and return's pages and, in them, their tier, award square, award popup and friend row templates; the friends', points' and rules' panels and a return box's awards and award popup (the code shows their copies), in the return page's too (a box copies its page's own)
		{ "UI/ActivitySevenDayView", new[] { "Content/Template/MenuItem", "GetAwardView", "ExchangeSevenView",
			"ExchangeSevenView/Item", "ExchangeSevenView/to", "GetAwardView/Item", "OpenBoxView" } }, { "UI/SevenDayLoginView", new[] { "GetAwardView", "Item",
			"Content/day", "GetAwardView/Item" } }, { "UI/LoginActivityView", new[] { "GetAwardView", "Item", "Content/day",
			"GetAwardView/Item" } }, // the seven-day events' and login gifts' templates (their copies are shown; the login gifts' day too)
		{ "UI/ActivityView", new[] { "Content/Template/MenuItem", "GetAwardView", "Item", "GetAwardView/Item" } }, // the activity centre's tab template (its copies are the tabs), its panels' award popup and award square templates (their copies are shown)
		{ "UI/ActivityView/ExchangeView", new[] { "to", "exchangeCommView",
			"exchangeCommView/Bg/consumeitemTmp", "exchangeCommView/Bg/itemTmp", "exchangeCommView/GetAwardView/Item",
			"exchangeCommView/item", "exchangeCommView/GetAwardView" } }, { "UI/ActivityView/FestivalActView", new[] { "exchangeRoot/to", "exchangeCommView",
			"exchangeCommView/Bg/consumeitemTmp", "exchangeCommView/Bg/itemTmp", "exchangeCommView/item", "exchangeCommView/GetAwardView", "exchangeCommView/GetAwardView/Item" } }, // a trade's arrow template and the quantity popup's and, in the popup, its cost, award, award square and award popup templates (their copies are shown)
		{ "UI/ActivityView/FightValueRewardView", new[] { "item" } }, { "UI/ActivityView/DiscountSevenDayActView", new[] { "Content/center/Item" } }, // the tiers' and the packs' row templates (their copies are shown)
		{ "UI/ActivityView/ActivityShareGift", new[] { "item" } }, // the share tiers' row template (its copies are shown)
		{ "UI/ActivityView/CollectView", new[] { "itemSprite" } }, // a condition's icon template (its copies are shown in the condition's text)
		{ "UI/ActivityView/FightRankView", new[] { "ActRank", "ActRank/Content/item" } }, // the collect rank's rank list and its row (templates: its find shows a copy, which shows the row's copies)
		{ "UI/YearGiftView", new[] { "Help", "Help/item", "Help/ruleMsg", "GAwards",
			"GAwards/Item", "UserTitle" } }, { "UI/AnniversaryGiftView", new[] { "Help", "Help/item", "Help/ruleMsg", "GAwards",
			"GAwards/Item", "UserTitle" } }, // the gift events' rules and their rows, their award popup (templates: the help button, a packet opened show a copy)
		{ "UI/BackGiftView", new[] { "CommonGetAward", "CommonItem",
			"CommonGetAward/Item" } }, // the welcome-back gift's award popup and award square templates (their copies are shown)
		{ "UI/StolelPracticeView", new[] { "get", "get/PrefabRoot/prefab", "rank", "rank/Content/prefab", "help", "help/item", "help/ruleMsg",
			"Content/PlayPanel/prefab", "UserTitle", "get/GetAwardView", "get/GetAwardView/Item", "get/Item" } }, // the fist practice's point awards, rank and rules, and their rows (templates: their buttons show copies)
		{ "UI/YearGift/YearGiftaward", new[] { "Content/itemRoot/item",
			"CommonItem" } }, { "UI/YearGift/YearGiftRankView", new[] { "Content/itemRoot/hurtAwardItem" } }, // the gift events' award and rank rows' templates (their copies are shown)
		{ "UI/GoldFlipView", new[] { "PrefabBrand", "CommonBuyShowMessageView",
			"CommonUserTittle", "CommonRuleWidget", "CommonPointReward", "CommonPointReward/Content/Item", "CommonGetAwardView",
			"CommonGetAwardView/Item", "CommonPointReward/Content/Item/CommonItem" } }, // the gold flip's box template (its copies are dealt) and its key buy popup's, rules', point awards' and their row's and award popup's (a copy is shown), and the point row's award square (its copies are shown)
		{ "UI/FishingView", new[] { "Content/fishingsuccessPanel", "Content/fishingfialdPanel", "Content/Mask", "Content/Beffect", "help", "get/Item", "get/GetAwardView", "get", "rank", "buyTips",
			"UserTitle", "get/Content/PrefabRoot/prefab", "get/Content/PrefabRoot/prefab2", "rank/Content/prefab" } }, // fishing's catch and miss panels (a cast's result), its mask (while a cast runs) and its bite mark (the bite); the rules', the award page's award square's and award popup's, the award page's and the rank's templates (their copies are shown)
		{ "UI/KlotskiView", new[] { "Content/preTips/mask", "CommonItem",
			"CommonUserTittle", "CommonRuleWidget" } }, // the sliding blocks' rules picture's mask (an event's first visit, until tapped) and the win's award square and rules templates (their copies are shown)
		{ "UI/SpinPartyView", new[] { "AwardTips", "Content/BoardView/BoardItem", "Content/BoardView/DecorateItem", "Content/Explain/AwardItem", "CommonItem", "Shop",
			"Shop/Content/ShopView/Item", "Help", "GetAwardTips", "Shop/OtherBuy" } }, // the spin party's prize tip (shown while a prize of its list is held); the board cell's, its grid lines', the prize's, the award square's, the shop's, the rules', the pair's award tip's and the shop's buy popup's templates (their copies are shown)
		{ "UI/PuzzleView", new[] { "widget/rulesPanel", "widget/rulesPanel/Content/ruleItem", "widget/GuideViewPanel",
			"GetAward", "GetAward/Prefab/rank", "GetAward/award", "GetAward/award/Item", "item" } }, // the puzzle's rules (its help button), their row template (its copies are shown) and its first-visit guide (a new player's); its awards page's, its rows', award popup's and award square's templates (their copies are shown)
		{ "UI/GameStoreView", Array.ConvertAll(new[] { "M", "SM", "JJC", "GA", "JT", "Saint", "ZH" }, shop => "Content/StoreContents/" + shop + "Panel/msg").Concat(new[] { "buy", "otherBuy" }).ToArray() }, // the shopkeepers' speech bubbles (a keeper pressed, a goods sold out); the buy popups' templates (a goods pressed shows a copy)
		{ "UI/SociatySystemView", new[] { "Hall/Content/content/Tips/tipTech", "shakaEpiphany/RulesView", "shakaEpiphany/boxAward", "Content/declaration", "Content/CreateSuccess", "Content/wuMask",
			"Hall", "Hall/RecruitInfo", "Hall/RoleInfo", "Hall/BaseInfo", "Hall/ApplyInfoView", "SociatyTech", "shakaEpiphany", "SociatyActivity", "changeDeclarationWidget", "Hall/SociatyActiveRule", "Content/roleRoot/names/roleName_5", "CommonGetAwardView",
			"Hall/RoleInfo/changePosition", "Hall/SociatyActiveRule/Content/item", "SociatyActivity/Content/Temple",
			"SociatyTech/Content/techContentScroll/techItem", "SociatyTech/techEffectItem", "SociatyTech/techEffectItem/SociatySienceWidget",
			"UserTittle", "shakaEpiphany/CommonItem", "shakaEpiphany/RulesView/ruleRoot/awardRoot/awardPrefab",
			"shakaEpiphany/RulesView/ruleRoot/awardRoot/awardPrefab/nianzhu", "shakaEpiphany/RulesView/ruleRoot/rulePrefab",
			"shakaEpiphany/boxAward/Content/item", "shakaEpiphany/CommonGetAwardView", "shakaEpiphany/AllDunWu", "SociatyTech/AppointDonateInfo",
			"SociatyTech/AppointDonateInfo/Content/techContentScroll/techItem", "SociatyTech/AppointDonateInfo/techEffectItem" } }, // the worship's award popup's and bulk worship's (their copies are shown), the hall's template and, in it, its recruitment, member, legion info and applicants panels' and its activity rules'; the tech, Shaka worship (and its box awards') and activity list templates; the notice editor's (the chief's press on the notice): the code shows their copies; the fifth member's name plate (the code names the chief and four members at most); the donation's award popup's template (a donation shows a copy); the tech page's appoint panel's (the chief's appoint button shows a copy) and, in it, its category and effect rows' (their copies are shown)
		{ "UI/JoinSociatyView", new[] { "FindSociatyView/Content/result/sociatyJionItem", "sociatyJionItem", "FindSociatyView", "CreateSociatyView" } }, // the legion search's result row (a legion found); the row's, the search's and the creation's templates (their copies are shown)
		{ "UI/ArmyTrialView", new[] { "ArmyTrialBuffView/Content/BuffTipView", "help", "ArmyTrialBuffView", "ArmySummonBossView", "LevelBossDescView", "LevelBossDescView/ChooseRoleWigets", "CommonItem",
			"ArmySummonBossView/BossStageItem", "ArmySummonBossView/CommonItem", "ArmySummonBossView/CommonUserTittle",
			"ArmySummonBossView/SummonBossInfoView", "ArmySummonBossView/SummonBossInfoView/Content/FightReport/ScrollView/MsgPrefab",
			"ArmySummonBossView/SummonBossItem", "ArmySummonBossView/SummonBossSummonView", "ArmyTrialBuffView/Content/CostItem",
			"ArmyTrialBuffView/Content/ThumbItem", "LevelBossDescView/ChooseRoleWigets/Content/template/Role", "LevelBossDescView/UserTitle",
			"LevelBossTrialView", "LevelBossTrialView/CommonItem", "LevelBossTrialView/Content/LevelShow/LevelItem", "ArmyTrialSumRankView", "Tips",
			"ArmyTrialSumRankView/Content/Item", "ArmyTrialSumRankView/Head", "ArmySummonBossView/HurtRankView", "ArmySummonBossView/HurtRankView/Content/Item",
			"ArmySummonBossView/HurtRankView/Head", "ArmySummonBossView/ChooseRole", "ArmySummonBossView/KillAwardView", "ArmySummonBossView/KillAwardView/KillAwardItem",
			"ArmySummonBossView/RewardItem" } }, // and the rules', the trial pages', the summed rank's, the item tip's, the boss page's team picker's and the item tip's award square's templates, the summed rank's and the summoned boss's damage rank's rows and heads, the boss summons' team picker's, kill awards' (and their row's) and reward square's (their copies are shown)
		{ "UI/ArmyFeastView", new[] { "help", "TableItem", "TableStateView", "award", "HoldFeast",
			"Content/BgTex", "Content/PosItem", "HoldFeast/CommonItem", "HoldFeast/Content/Item", "TableItem/Content/RoleItem", "UserTitle",
			"award/item/GetAwardView", "award/item", "award/item/GetAwardView/Item" } }, // the feast's rules', table's and panels' templates (their copies are shown), and the award rows' claim popup's; the award panel's row and its claim popup's award square (their copies are shown)
		{ "UI/GalaxyRTPVPView/GalaxyRTPVPErrorBattleView", new[] { "Award",
			"Award/Item" } }, // the real-time PVP unsettled fight's award popup template (its Get shows a copy)
		{ "UI/ArmyBossView", new[] { "Content/ContrastInfo/left/Info", "Content/ContrastInfo/right/Info", "Content/messages/labPre", // and the damage notices' line template (its copies are shown)
			"ArmyBossDetails", "ArmyBossRules", "ArmyBossRank", "ArmyBossHurtAward", "ArmyBossAwardInfo", "ArmyBossTreasureBoxAward", "GetAward", "ArmyBossDetails/ChooseRoleWigets",
			"ArmyBossDetails/ChooseRoleWigets/Content/template/Role", "ArmyBossDetails/UserTitle", "ArmyBossHurtAward/CommonItem",
			"ArmyBossHurtAward/Content/Item", "ArmyBossRank/RankItem", "ArmyBossRank/RankItem/UserHead", "Content/RoleInfoPre",
			"GetAward/Item", "UserTitle", "ArmyBossTreasureBoxAward/Content/Item" } }, // and the panels', the award popup's and the boss page's team picker's templates and the boxes' row (their copies are shown)
		{ "UI/HappyGashaponView", new[] { "CenterView", "Description", "Content/openTong", "Content/openYin", "Content/openJin", "Content/ShowBao", "AwardsShow", "help",
			"AwardsShow/Item", "UserTitle" } }, // and the award popup's and the rules' templates (their copies are shown)
		{ "UI/HadesInvasionView/HadesBossDescView", new[] { "ChooseRole",
			"ChooseRole/Content/template/Role" } }, // a boss panel's team picker template (its Fight shows a copy)
		{ "UI/HadesInvasionView", new[] { "AwardView", "Res", "Help", "BossInfo", "Head", "Item", "AwardView/GetAward", "AwardView/Hurt", "AwardView/Boss", "AwardView/Item",
			"AwardView/GetAward/Item", "BossInfo/hit" } }, // the award window's, title bar's, rules', boss panel's (and its hit number's), head's and item's templates and the award window's award popup's and rows' and award square's (their copies are shown)
		{ "UI/SaintStewardView", new[] { "item", "Content/kuang/GroupButton/hui", "award", "help", "Sweep", "tip", "item/CommonItem", "item/shezi",
			"award/CommonItem" } }, // the steward's row template (its copies are shown) and, in it, its cost square's and settings' (their copies are shown) and the legion tab's grey look (out of a legion); the awards', rules', run's and cost tip's templates (their copies are shown)
		{ "UI/SharasojyuView", new[] { "Content/Main/Content/GarrisonBefore", "CheckBattleArrayPanel", "Content/SelectRolePanel/ChooseRoleWigets",
			"Content/LootPointPanel/normal/rolePositionSet/lvAndStars", "Content/SelectRolePanel/ChooseRoleWigets/Content/template/Role",
			"SharasojyuRevengeView/Content/productionItemPrefab", "SharasojyuRulesView", "SharasojyuRulesView/Content/ruleItem" } }, // a point's garrison notes (a point pressed) and the line-up check panel's, the hero picker's and the rules' and their lines' templates (their copies are shown)
		{ "UI/GuildDefinitelyFightView", new[] { "buffTips", "myTeam/item", "smallCity", "CommonRuleWidget",
			"smallCity/role", "btns/changeBtn/pre" } }, // and the team row's, the city's, the rules' and the battlefield list's templates (their copies are shown)
		{ "UI/GuildFightCommon/GuildFightCityDetailView", new[] { "Content/buffTips",
			"Content/item" } },
		{ "UI/GuildFightMainView", new[] { "GuildFightCityDetailView/Content/buffTips", "GuildFightRankView/Content/tab/armyRank/selectBg", "GuildFightRankView/Content/tab/hurtRank/selectBg",
			"myTeam/item", "smallCity", "GuildFightCityDetailView", "GuildFightRankView", "CommonRuleWidget",
			"GuildFightCityDetailView/Content/item", "GuildFightSelectTeamView/Content/item", "GuildFightSelectTeamView/Content/roleItem",
			"GuildFightSelectTeamView/Content/roleItem/hero/starPrefab", "GuildFightMyTeamView/Content/roleItem/hero/starPrefab", "GuildFightCityPlayerlView/Content/roleItem/hero/starPrefab",
			"smallCity/role", "GuildFightMyTeamView", "GuildFightMyTeamView/Content/item", "GuildFightMyTeamView/Content/roleItem", "GuildFightMyTeamView/Content/guard",
			"GuildFightPointAwardView", "GuildFightPointAwardView/Content/item", "GuildFightCityPlayerlView", "GuildFightCityPlayerlView/Content/roleItem",
			"GuildFightCityPlayerlView/Content/guard", "GuildFightSelectTeamView", "GuildFightSelectTeamView/Content/guard",
			"GuildFightRankView/Content/itemRoot/armyRankItem", "GuildFightRankView/Content/itemRoot/hurtRankItem" } }, // and the team row's, the city's, the city detail's, the ranks' and the rules' templates, the team page's, the point awards', the defender's and the team picker's and their rows' and the rows' heroes' star (their copies are shown)
		{ "UI/HonourWarView/Rules/HonourWarMainRulesView", new[] { "tab/rule/selectBg", "tab/schedule/selectBg",
			"item" } },
		{ "UI/GuildFightView/GuildFightAwardView", new[] { "Content/tab/rankAward/selectBg", "Content/tab/hurtAward/selectBg",
			"CommonItem", "Content/itemRoot/hurtAwardItem" } },
		{ "UI/GuildFightCommon/GuildFightRankView", new[] { "Content/tab/armyRank/selectBg", "Content/tab/hurtRank/selectBg",
			"Content/itemRoot/armyRankItem", "Content/itemRoot/hurtRankItem" } }, // and the rank rows' templates (their copies are shown)
		{ "UI/GuildFightView/GuildFightApplyWidgets", new[] { "CommonRuleWidget" } }, // the legion war sign-up's rules template (its copy is shown)
		{ "UI/GuildDefinitelyView", new[] { "Content/matchResultShow/result_1", "CommonRuleWidget",
			"CommonItem" } }, // the territory war draw's legion row template and the rules' (their copies are shown)
		{ "UI/GuildDefinitelyView/GuildDefinitelyRankView", new[] { "Content/tab/knockoutAward/selectBg", "Content/tab/finalAward/selectBg", "Content/tab/hurtRank/selectBg", "Content/tips/hurtTip",
			"Content/itemRoot/awardItem", "Content/itemRoot/hurtRankItem" } },
		{ "UI/GuildDefinitelyView/GuildDefinitelyAwardView", new[] { "Content/tab/rankAward/selectBg", "Content/tab/hurtAward/selectBg",
			"CommonItem", "Content/itemRoot/hurtAwardItem", "Content/itemRoot/rankAwardItem" } },
		{ "UI/HonourWarView/HonourWarPointAwardView", new[] { "Content/tab/rankAward/selectBg", "Content/tab/lastRank/selectBg", "Content/tab/finalAward/selectBg",
			"Content/itemRoot/rankAwardItem", "Content/itemRoot/lastRankItem", "Content/itemRoot/finalAwarditem" } },
		{ "UI/HonourWarView/HonourWarRankView", new[] { "Content/tab/pointRank/selectBg", "Content/tab/dailyRank/selectBg",
			"Content/itemRoot/rankItem", "Content/tips/pointGroup/groupItem" } },
		{ "UI/GalaxyBattleView", new[] { "UserTitle", "GalaxyBattleRankView", "GalaxyBattleRankView/Content/tab/realRank/selectBg", "GalaxyBattleRankView/Content/tab/weekRank/selectBg",
			"GalaxyRankAwardView/Content/tab/realRankAward/selectBg", "GalaxyRankAwardView/Content/tab/weekRankAward/selectBg", "GalaxyRankAwardView", "GalaxyRealRankAwardView", "GalaxyWeekRankAwardView",
			"GalaxyBattleRankView/Content/itemRoot/realItem", "GalaxyRealRankAwardView/awardItem", "GalaxyRealRankAwardView/ruleItem",
			"GalaxyWeekRankAwardView/awardItem", "GalaxyWeekRankAwardView/ruleItem", "Item", "GalaxyBattleRankView/Content/itemRoot/weekItem" } }, // and the rank awards' and their live and week tabs' templates and the week rank's row's (their copies are shown)
		{ "UI/TeamServerWarView/GroupFight/TeamServerWarGroupAwardView", new[] { "Content/tab/pointAward/selectBg", "Content/tab/levelAward/selectBg",
			"Content/itemRoot/pointAwardItem" } },
		{ "UI/SpaceTimeBattleView", new[] { "SpaceTBField/Content/Toggle/MyBattleField/selectBg", "SpaceTBField/Content/Toggle/KFBattleField/selectBg",
			"SpaceTBField/Content/Toggle/FBattleField/selectBg", "SpaceTBField/Content/Top/MyFiledBtns/MyKKBtn/selectBg", "SpaceTBField/Content/Top/MyFiledBtns/MyFBtn/selectBg",
			"ChallengeMaster", "SignUpView", "SpaceTBCompetitionView", "SpaceTBField", "SpaceTBMatchOverView", "SpaceTBSelelctRoleView", "SpaceTimeBattleHapplyQuizView",
			"SpaceTBCNewView", "SpaceTBRankRaward", "SpaceTimeBattleWeetOutGameRankingView", "SpaceTimeBattleHappyGuyView", "CommonRuleWidget",
			"SpaceTimeBattleHapplyQuizView/CommonGetAwardView", "SpaceTimeBattleHappyGuyView/CommonGetAwardView", "SpaceTBSelelctRoleView/ChooseRoleWigets",
			"SpaceTBCompetitionView/Content/DataItem", "SpaceTBCompetitionView/Content/MatchItem", "SpaceTBCompetitionView/Content/RoleItem",
			"SpaceTBCompetitionView/Content/RoleItem/hero/starPrefab", "SpaceTBMatchOverView/ChallengeMaster/Head",
			"SpaceTBSelelctRoleView/ChooseRoleWigets/Content/template/Role", "SpaceTimeBattleHapplyQuizView/CommonGetAwardView/Item",
			"SpaceTimeBattleHapplyQuizView/CommonItem", "SpaceTimeBattleHapplyQuizView/Content/item", "SpaceTBMatchOverView/ChallengeMaster" } }, // and its child screens' templates and the quiz's and the seats' award popups' and the results' winner's challenge (the code shows their copies)
		{ "UI/TeamServerWarView", new[] { "SelectRolesView", "HeroRoleItem", "UserTittle", "HelpView", "MyTeam", "TeamLobby", "FirstEnrollView", "TwoEnrollView", "TeamServerWarGroupFightView", "TeamServerWarFinalFightView",
			"MyTeam/InviteView", "MyTeam/PlayerItem", "MyTeam/HeroTeamItem", "CommonItem", "CommonGetAwardView",
			"FirstEnrollView/Content/ServerInfo/ServerListItem", "MyTeam/HeroTeamItem/hero/starPrefab", "MyTeam/InviteView/Views/0/Item",
			"SelectRolesView/Hero", "SelectRolesView/RoleItem", "TeamServerWarFinalFightView/Content/item",
			"TwoEnrollView/Content/ServerInfo/ServerListItem", "TwoEnrollView/TeamServerWarHistoryRankView", "TwoEnrollView/TeamServerWarHistoryRankView/widget/ScrollViewBG/ItemPrefab",
			"TeamLobby/TeamItem", "TeamLobby/TeamCreate", "TeamLobby/BeInvite", "TeamLobby/Peek", "TeamLobby/Peek/Hero" } }, // the lineup chooser's, the hero icon's, the title bar's, the help's, the pages', my team page's invite, member row and lineup templates and the award item's and popup's, the champions' history and its rows', the lobby's team row, create, invites and member peek and its hero's (the code shows their copies)
		{ "UI/GodsAltarView", new[] { "Content/UpEffect", "Content/title/MessageBox/Mask", "help", "Template",
			"UserTitle" } }, // and the rules' template (its copy is shown) and the stars' and rows' templates' holder
		{ "UI/GodsAltar/AltarUpgradeWidget", new[] { "PropItem", "Stars",
			"item" } }, // the altar popup's prop row and star templates (the code shows their copies)
		{ "UI/ArtifactView", new[] { "artifactwidget/ArtifactSuccess", "artifactwidget/ArtifactSuccess/Content/BreakEffect", "artifactwidget/ArtifactSuccess/Content/AwakeEffect", "artifactItem", "artifactwidget", "CommonRuleWidget",
			"artifactwidget/ArtifactDesc/UserTitle", "artifactwidget/ArtifactSure/CommonItem", "artifactwidget/ArtifactDesc", "artifactwidget/ArtifactSure", "artifactwidget/ChooseRole",
			"artifactwidget/ArtifactSure/Content/ItemTemple", "artifactwidget/ChooseRole/Content/template/Role", "artifactwidget/CommonItem",
			"artifactwidget/Content/handleRoot/CostScroll/ItemTemple", "userTitle" } }, // and the artifact row's, panel's and rules' templates and the panel's trial, confirm and team picker popups' (their copies are shown)
		{ "UI/CoatOfArmsView", new[] { "Container/ShowMark/Bg/EffectOpenMark", "CommonRuleWidget", "Item",
			"UserTitle" } }, // and the rules' and the cost square's templates (their copies are shown)
		{ "UI/ChatView", new[] { "Content/VoiceTips", "world", "private", "team", "black", "chatSystem", "chatRecruit", "face", "other", "me", "system", "recentItem", // and the channels', emoji's, rows' and recent contact's templates (their copies are shown)
			"other/UserHead", "me/UserHead", "system/UserHead", "UserHead", "face/Content/Face",
			"black/item/UserHead", "other/Info/Face", "me/Info/Face", "system/Info/Face" } }, // and the head's, a row's and the recent contacts' (a copy shown in its Head), the emoji's (24 copies shown), a row's emoji (a copy shown a face in its line)
		{ "UI/GuildFightView/GuildFightChatView", new[] { "Content/VoiceTips",
			"Content/prefabGroup/chat", "Content/prefabGroup/report", "userHead", "emoj" } }, { "UI/TeamServerWarView/TeamChatView", new[] { "VoiceTips",
			"item", "item/UserHead" } }, // the war chats' and the team war's team chat's recording countdown; the war chats' emoji panel's template (its copy is shown)
		{ "UI/SnowmanView", new[] { "Container/OverPnael", "Container/Prefab/point", "help", "user", "get", "item", "dev", "pro", "award",
			"get/Prefab/award", "res", "user/Prefab/man" } },
		{ "UI/AnniversarySnowmanView", new[] { "Container/OverPnael", "Container/Prefab/point", "help", "user", "get", "item", "dev", "pro", "award",
			"get/Prefab/award", "res", "user/Prefab/man" } }, // the snowman's and the cake's "event over" panel (shown at the event's end; a press on it closes the screen); the progress points', the rules', the rank's, the awards', the award square's, the giving's, a progress point's and the award popup's templates (their copies are shown)
		{ "UI/KikiPrankView", new[] { "Content/dialoge", "KikiPrankAward", "KikiRule", "GetAwardView", "Content/pointsRoot/pointsRoot/itemTemp",
			"GetAwardView/Item" } }, // Kiki's speech bubble: shown by its chatter every few seconds at rest, hidden again after 1.5 s; the templates of an unreached box's awards and of the rules (a box's, the help button's press shows a copy)
		{ "UI/ClothTrialView", new[] { "question", "ClothTrialDiffcultView", "ChooseRole", "ClothSweep",
			"ChooseRole/Content/template/Role", "ClothTrialDiffcultView/Bg/DiffcultItem", "question/Content/tempRow" } }, // the cloth trial's answers, difficulty page, team picker and sweep: templates, the code shows their copies
		{ "UI/MazeView", new[] { "MazeMonsterFightInfoWidget", "MazeMonsterFightInfoWidget/ChooseRoleWigets", "CommonRuleWidget",
			"CommonGetAwardView", "CommonGetAwardView/Item", "MazeChooseLevelWidget",
			"MazeMonsterFightInfoWidget/ChooseRoleWigets/Content/template/Role", "MazeMonsterFightInfoWidget/UserTittle", "box",
			"MazeMonsterFightInfoWidget/mazeSkillItem", "Content/root/Scene/1001/Root/movePrefab" } }, // a monster's fight page and, in it, the team picker and skill row, the rules and the map's monster: templates, the code shows their copies
		{ "UI/JiBanMainView", new[] { "chapterLevel", "chapterLevel/levelDes", "chapterLevel/levelDes/ChooseRoleView",
			"Chpater", "chapterLevel/levelDes/ChooseRoleView/Content/template/Role", "chapterLevel/levelDes/Condition",
			"chapterLevel/levelDes/enemyItem" } }, // the bond chapter's page, in it a stage's description and, in that, the team picker: templates, the code shows their copies
		{ "UI/GodTrialView", new[] { "ContentItem", "UserTitle" } }, // the recruit messages' row template and the title bar's (their copies are shown)
		{ "UI/GodTrial/FBTeamWidget", new[] { "userHead", "awardItem", "commonTitle", "heroItem", "commonRule" } }, // the team page's player head, award, title bar, hero and rules templates (their copies are shown)
		{ "UI/ActDuplicateView", new[] { "UserTittle",
			"Content/right/item" } }, { "UI/ActDuplicateView/ActDuplicateDifficulty", new[] { "UserTittle", "ChooseRoleWigets",
			"ChooseRoleWigets/Content/template/Role", "Content/right/item" } }, // the event dungeon's and its difficulty page's title bar and team picker templates (their copies are shown)
		{ "UI/RetrieveResourceView", new[] { "CommonItem", "CommonUserTittle", "CommonGetAwardView", "CommonRuleWidget",
			"CommonGetAwardView/Item", "Content/item" } }, // the award square's, the title bar's, the award popup's and the rules' templates (their copies are shown)
		{ "UI/WishingWellView", new[] { "BackGround/Chat/ScrollView/MsgPrefab",
			"BackGround/obj" } }, // the wishes' line template (its copies are shown)
		{ "UI/LapaActivityView", new[] { "Content/rollPanel", // the winners' ticker (shown with a winner's line, 13 s after the open)
			"LapaLotteryView", "LapaLotteryView/item", "LapaAwardView", "LapaAwardView/Content/item", "LapaPointAwardView", "CommonRuleWidget", "Content/pointReward/boxItem", "Content/pointInfo/item", "CommonItem", "CommonGetAwardView",
			"CommonGetAwardView/Item", "CommonUserTittle" } }, // and the reels', their fruit's, the award list's and its row's, the point box popup's, the rules', the point box's, the point line's, the award square's and the award popup's templates (their copies are shown)
		{ "UI/SaintiaCopyView", new[] { "CopyView/item", "DifficultyView", "DifficultyView/item", "DifficultyView/head",
			"ChooseRoleWigets/Content/template/Role", "CommonItem", "UserTitle", "ChooseRoleWigets", "CommonRuleWidget" } }, // the dungeons' row template (its copies are shown), the difficulty list (a dungeon pressed; one of the two lists at a time) and its templates, the hero picker's and the rules' (their copies are shown)
		{ "UI/AchievementView", new[] { "Content/leftBg/adventureBtn/selectBg", "Content/leftBg/developedBtn/selectBg", "Content/leftBg/achieveBtn/selectBg", // the kind tabs' lit looks: the code lights its kind's
			"CommonGetAwardView", "CommonItem", "CommonUserTittle", "Content/itemRoot/btnItem", "Content/itemRoot/achieveItem",
			"CommonGetAwardView/Content/titleObj/item", "CommonGetAwardView/Item", "CommonRuleWidget" } }, // and the award popup's, award square's, title bar's, kind's, row's and rules' templates
		{ "UI/UserTitleView", new[] { "UserHead" } }, // the top bar's head template (a copy shown in its Head)
		{ "UI/RankArenaInfoView", new[] { "UserHead",
			"Content/GuardRole", "Content/Role/hero/starPrefab" } }, // a ranked player's details: the head template (a copy shown in its Head)
		{ "UI/UserInfoView", new[] { "UserHead", "UserHeadIcon", "UserHeadIcon/HeadItem" } }, // the profile's head, head picker and its head row templates (their copies are shown)
		{ "UI/GameMessageView", new[] { "scene", "music",
			"music/Content/item", "scene/Content/Prefab/scene" } }, // the scene and music tabs' templates (their copies are shown)
		{ "UI/ChatUserInfoView", new[] { "CircleBar" } }, // a player's card: its level ring's template (a copy shown at its level)
		{ "UI/TitleView", new[] { "Content/item", "Content/item/propItem" } }, // the titles' row template and its bonus line's (their copies are shown)
		{ "UI/TipsView/TitleTipsView", new[] { "Content/item" } }, // a title's bonus row template: the code shows its copies
		{ "UI/GameNetTipsView", new[] { "MessageBox" } }, // the reconnect box: shown when the connection is lost, hidden by its button
		{ "UI/UpdateResNoticeView", new[] { "item" } }, // the update notice's row template: the code shows its copies
		{ "UI/RollingTipsView", new[] { "Qpanel/Content/RollingTipsLabel" } }, // the marquee line's template: the code rolls its copies
		{ "UI/MainUIView", new[] { "battle", "MainUIBannerWidget", "AwardPreView", "AwardPreView/heroItem", "AwardPreView/awardPropItem", "AwardPreView/PreAwardConditionView", "AwardPreView/PreAwardConditionView/GetItemView",
			"Qpanel/Banner", "Qpanel/Banner/bannerItem", "Qpanel/Banner/point" } }, // the city's events panel, banner and award preview templates and the preview's own, and its condition page's award popup (their copies are shown); the summon banners (shown with an open summon) and their item and dot templates
		{ "UI/TargetAwardView", new[] { "CommonItem", "GetItemView",
			"GetItemView/Item" } }, { "UI/GetWayView", new[] { "Item",
			"Content/GetWays/GetWaysContent/GetWay" } }, { "UI/CoinGetPathView", new[] { "Item",
			"Content/EquipFrom/GetWay" } }, // the common windows' award square, award popup and item icon templates (their copies are shown)
		{ "UI/MessageBoxIconView", new[] { "Item",
			"Content/ItemTemp" } }, { "UI/AwardTipsView", new[] { "Item" } }, { "UI/TextTipsView", new[] { "Temp" } }, { "UI/HeroTipsView", new[] { "Item" } }, { "UI/TipsView/ItemTipsView", new[] { "item" } },
		{ "UI/Common/CommonGetSelectRewardsView", new[] { "SelectRewardsItem", "CommonGetAwardView", "ConmmonItem",
			"CommonGetAwardView/Item" } }, // the choice chest's row, award popup and award square templates (their copies are shown)
		{ "UI/GoldPointingView", new[] { "Content/recordPanel", "Content/recordPanel/tmp", "Content/GP/getGold", "Content/GP/strike", "Content/GP/double" } }, // the conversions' record (its button) and its row template (its copies are shown); the gold won, the crit and the bonus (each flies up after a conversion)
		{ "UI/BuddySystemView", new[] { "buddyListPanel/buddyBattle/Loading/RoleTex/SayLeft", "buddyListPanel/buddyBattle/Loading/RoleTex/SayRight",
			"giveAwayPowerBuddyPanel/buddyBattle/Loading/RoleTex/SayLeft", "giveAwayPowerBuddyPanel/buddyBattle/Loading/RoleTex/SayRight", // the friend fight's loading (a friend row's card's) speech bubbles
			"buddyListPanel", "giveAwayPowerBuddyPanel", "applyBuddyPanel", "searchBuddyPanel", // and the tabs' panel templates (the code shows their copies)
			"buddyListPanel/item/UserHead", "giveAwayPowerBuddyPanel/item/UserHead", "applyBuddyPanel/item/UserHead", "searchBuddyPanel/item/UserHead",
			"applyBuddyPanel/item", "buddyListPanel/buddyBattle", "buddyListPanel/buddyBattle/ChooseRoleView",
			"buddyListPanel/buddyBattle/ChooseRoleView/Content/template/Role", "buddyListPanel/buddyBattle/Content/Role/hero/starPrefab",
			"buddyListPanel/buddyBattle/UserHead", "buddyListPanel/item", "giveAwayPowerBuddyPanel/item", "searchBuddyPanel/item",
			"buddyListPanel/buddyBattle/Loading", "giveAwayPowerBuddyPanel/buddyBattle/Loading", "giveAwayPowerBuddyPanel/buddyBattle", "giveAwayPowerBuddyPanel/buddyBattle/ChooseRoleView",
			"giveAwayPowerBuddyPanel/buddyBattle/ChooseRoleView/Content/template/Role", "giveAwayPowerBuddyPanel/buddyBattle/Content/Role/hero/starPrefab",
			"giveAwayPowerBuddyPanel/buddyBattle/UserHead" } }, // and a row's head (a copy shown under its player), the friend fight's loading (its copy shown as the fight starts) and the gifts page's fight page's (as the friends page's)
		{ "UI/LevelView", new[] { "LevelDesc/UserTitle/Tips/Content", "LevelDesc", "LevelDesc/Content/starEva/tip", "AwardItem/getted", "AwardItem/noGet", "Content/tempLevel", "Content/tempStar",
			"UserTitle", "ChooseRole", "AwardPreView", "ChaperAward", "Sweep", "LevelInfo", "BuyNum", "LevelDesc/Item", "Item", "GetAward",
			"AwardItem", "AwardPreView/awardPropItem", "ChaperTemp", "ChooseRole/Content/template/Role", "EMExtraGiftItem", "GetAward/Item",
			"LevelDesc/Content/EmDescRoot/Prefab", "LevelInfo/EMExtraGiftView" } }, // and the stage picker's point and star templates, the title bar's, the panels', the stage awards' and the star box's award square's and award popup's (their copies are shown)
		{ "UI/ArenaUIView", new[] { "RoleTex/SayLeft", "RoleTex/SayRight", "LoadingContent/FProgress", // and its panels' templates (the code shows their copies)
			"HintView", "PointsReward", "ComfirmBuyChallenges", "ChooseRoleView", "ChangeCamp", "HelpView", "OppoentInfoView", "battleReport", "battleReport/item",
			"ChooseRoleView/Content/template/Role", "HelpView/Item", "OppoentInfoView/Role", "OppoentInfoView/Role/hero/starPrefab",
			"OppoentInfoView/UserHead", "PointsReward/Item", "PointsReward/RewardItem", "ArenaRankUp", "OppoentInfoView/SweepOver" } }, // and the reports' row template (its copies are the rows), the rank-up's and the sweep result's
		{ "UI/ArenaChooseView", new[] { "Content/Temple" } }, // the mode row template (its copies are shown)
		{ "UI/ArenaMoreView", new[] { "Content/Back/onRankRefresh", "ArenaJoin", "ArenaAward", "ArenaCurrentInfo", "ArenaChooseRole", "ArenaRecord", "ArenaPoints", "ArenaChallenge", "ChooseRole",
			"ArenaAward/Content/Temple", "ArenaChallenge/Content/Role", "ArenaChallenge/Content/Role/hero/starPrefab",
			"ArenaChooseRole/Temple", "ArenaHelp/Content/prefabContent/rankItem", "ArenaHelp/Content/prefabContent/ruleItem",
			"ArenaPoints/Temple", "ArenaRecord/Temple", "CommonGetAwardView", "CommonGetAwardView/Item", "CommonItem", "ArenaHelp" } }, // and the pages', the hero picker's and the rules' templates (their copies are shown)
		{ "UI/TeamFightLoadingView", new[] { "Head",
			"template/NoRole", "template/Role", "template/Role/hero/starPrefab" } }, // the team fight loading's player head template (a copy shown for each side)
		// The cross-server screens' panel templates (the code shows their copies): the server war's city, player, team, boss,
		// chat, report, rank, award and help panels and its map's pieces; the crystal battle's child panels
		// (named by their scripts) and its sign-up's; the title bars of the galaxy, real-time PVP, three worlds and honour war (and the latter's award item and popup)
		{ "UI/ServerWarView", new[] { "msg", "user", "selectTeam", "bossMsg", "log", "help", "rank", "chat", "award", "myTeam", "Content/Prefabs", "bossMsg/UserTitle", "chat/userHead", "chat/Content/prefabGroup",
			"chat/Content/VoiceTips",
			"Content/Prefabs/bigCity/role", "log/item", "msg/Content/item", "myTeam/Content/item", "myTeam/Content/roleItem",
			"myTeam/Content/roleItem/hero/starPrefab", "selectTeam/Content/item", "selectTeam/Content/roleItem",
			"selectTeam/Content/roleItem/hero/starPrefab", "chat/emoj", "chat/emoj/Content/Face" } }, // and the chat's recording countdown (shown while its record button is held); the chat's emoji panel's and face's templates (their copies are shown)
		{ "UI/ServerWarMatchView", new[] { "lineup", "award", "help",
			"lineup/Content/template/Role" } },
		{ "UI/CrystalBattleView", new[] { "CrystaBindWidqet", "CrystalBattleLogView", "CrystalBattleMonsterView", "CrystalBattlePortalView", "CrystalBattleRankView",
			"CrystalBuffView", "CrystalBuyFlyView", "CrystalChatView", "CrystalCommonFightView", "CrystalLightPagodaView", "CrystalLightWidget", "CrystalMissionView",
			"CrystalTeamInfoView", "CsNavigetingView", "CrystalMissionView/CommonGetAwardView", "CrystalChatView/Content/VoiceTips", "CommonItem",
			"CrystalBuffView/Content/CostItem", "CrystalChatView/Content/prefabGroup/message", "CrystalChatView/userHead",
			"CrystalMissionView/CommonGetAwardView/Item", "CrystalMissionView/Content/TaskItem", "CrystalCollectView",
			"CrystalBattleRankView/Content/Item", "CrystalBattleRankView/Head", "CrystalBattlePortalView/Content/ChooseTarget/Item",
			"CrystalBattleMonsterView/Content/Attribute/Item", "CrystalBattleLogView/Content/Item", "CrystalBattleLogView/CommonUserHead",
			"CrystalLightPagodaView/Content/TempItem", "CrystalTeamInfoView/Content/TeamItem", "CrystalCollectView/Content/TeamItem/RoleItem",
			"CrystalCollectView/Content/TeamItem/RoleItem/hero/starPrefab", "InspireMark" } }, // and the chat's recording countdown (shown while its record button is held); the tasks' award square's and the pagoda's collect panel's templates, the rank's, portal's, monster's, log's, pagoda's, team info's and collect panel's rows, heads and stars, the map's inspire mark (their copies are shown)
		{ "UI/CrystalSignView", new[] { "CommonRuleWidget", "CrystalRewardView", "GetApply", "CsCommanderView", "CrystalRewardView/CommonItem", "CrystalRewardView/RankLevelExplainView", "CrystalRewardView/RankLevelExplainView/CommonItem", "Content/MatchResult/ResultItem",
			"CrystalRewardView/Content/RankRewardContent/TempRankRewardItem", "CrystalRewardView/Content/TempTips",
			"CsCommanderView/Content/MemberItem", "GetApply/Content/msgPrefab", "CrystalRewardView/Content/HurtRewardContent/TempHurtRewardItem",
			"CrystalRewardView/Content/SeasonRewardContent/TempSeasonRewardItem", "CrystalRewardView/RankLevelExplainView/Content/TempRankRewardItem",
			"CrystalRewardView/RankLevelExplainView/Content/TempTips" } }, // the awards' award square's, rows' and tier rules' (and its award square's, rows' and tips') templates and the sign-up results' row's (their copies are shown)
		{ "UI/GalaxyRTPVPView", new[] { "Res",
			"CommonGetAwardView", "CommonGetAwardView/Item" } }, { "UI/ThreeWorldView", new[] { "Res" } },
		{ "UI/HonourWarView", new[] { "UserTittle", "CommonItem", "CommonGetAwardView",
			"CommonGetAwardView/Item" } },
		{ "UI/MissYarnView", new[] { "Content/TipsRoot/desc", "Content/TipsRoot/pointDesc", "Content/BuffRoot/buffDesc", "Content/TipsRoot/tips", "Content/PrefabRoot/Skill", "Content/PrefabRoot/Buff", "item", "luck", "buy",
			"Content/PrefabRoot/Icon", "chooseRole/Content/template/Role", "skill/dice", "title",
			"skill", "help", "small", "small/Content/Prefab", "rank", "rank/Prefab/rank", "rank/Prefab/move", "ques", "ques/award", "ques/award/item",
			"badLuck", "award", "award/Item", "box", "select", "select/item", "chooseRole" } }, // and her news ticker (shown while pushed lines scroll by) and her skill and buff rows', the award square's, the lucky tile's award page's and the dice buy popup's templates, the skill dialog's, rules', small rank's, awards page's, quiz's, bad luck's, award popup's, box's, box buy's and team picker's and their rows' (their copies are shown)
		{ "UI/FetterRoadView", new[] { "Level", "Level/BossView", "Level/RankAward",
			"Level/BossView/ChooseRoleWigets", "Level/BossView/ChooseRoleWigets/Content/template/Role", "Level/BossView/CommonItem",
			"Level/BossView/Content/Main/BossTexPanel/LockConditionItem", "Level/BossView/Content/Main/PassConditionItem",
			"Level/Content/LevelRoot/LevelItem", "Level/RankAward/CommonItem", "Level/RankAward/Content/AwardItem",
			"Level/RankAward/Content/RankItem", "Level/RankAward/Head", "Level/StarAward", "Level/StarAward/CommonItem", "Level/StarAward/AwardsShow", "Level/help", "help",
			"Level/StarAward/Content/Item" } }, // the road's level page and, in it, its boss page, rank and star awards (and the star awards' row), and the rules: templates, the code shows their copies (each of its own toggles)
		{ "UI/GuardAthenaView", new[] { "Content/athenaBoxAnimRoot/box", "Herald", "UserHead", "RoleModel", "SkillView", "ChooseRole", "GoddessGift", "GoddessBox", "Help", "GetAward", "AthenaBoxView", "AthenaSweepPreView", "AthenaSweepView", "Content/AthenaUIContent/star/star", "Item",
			"ShowHurt", "AthenaBoxView/Content/item", "AthenaSweepPreView/Content/helpPanel/item", "ChooseRole/Content/template/Role", "GetAward/Item",
			"SkillView/Skill", "Herald/herald/arrows" } }, // the box that flies to the box button after a sweep (for its 1 s); the panels' templates, the sweep's result, the won stars' star and the award square (the code shows their copies)
		{ "UI/ClimbTowerView", new[] { "RoleTips", "Content/FloorPassedEffect", "Content/Bottom/Progress/PointTemplate", "CommonItem", "ChooseRole",
			"ChooseRole/Content/template/Role", "RoleTips/Item", "Help", "Rank" } }, // an enemy's tips: the code shows a copy of them, not the prefab's own (nor its mask); the floor's passed effect (shown once its last round is won); the round points', the award item's, the team picker's, the rules' and the rank's templates (their copies are shown)
		{ "UI/BossFightMainView", new[] { "BossInfo", "BossTip", "BossInfo/HeroItem", "BossInfo/DiffItem", "BossInfo/DiffItem/ChooseRole", "passAllBoss",
			"BossInfo/DiffItem/ChooseRole/Content/template/Role", "BossTip/Item", "passAllBoss/Tittle/bossItem",
			"passAllBoss/Tittle/dayItem", "passAllBoss/rewardInfoPanel/rewardRow", "passAllBoss/rewardInfoPanel/rewardRow/RewardItem", "passAllBoss/BossTip", "CommonGetAwardView", "BossInfo/Sweep" } }, // a boss's page and a locked boss's tip: templates, the code shows their copies (a boss pressed, held); so are the page's recommended hero, difficulty row and, in the row, its team picker, and the all-bosses reward page (its button), its boss tip and its award popup, and the page's sweep result (a sweep)
		{ "UI/GodTrial/FBChooseWidget", new[] { "FBItem", "awardItem", "commonRule" } }, // the god trial's stage row and award templates (their copies list today's stages) and its rules' (its help button shows a copy)
		{ "UI/RelicView", new[] { "LobbyView", "SignUpView", "SignUpView/PlayModeInfo", "UserTitle", "Help", "PlayMode", "RoomView", "WorkAward",
			"RoomView/Points/Item", "WorkAward/Item", "GetAwards" } }, // the lobby's, the sign-up's and the room's templates (the code shows a copy of the one its state needs) and the sign-up's mode info (shown while its button is held); the pay's and the room's work award popup's templates (their copies are shown)
		{ "UI/FighterExamView", new[] { "Content/progress/point", "chooseRole", "pass", "item", "user", "help", "award", "tips", "hint",
			"chooseRole/Content/prefabRoot/card", "chooseRole/Content/prefabRoot/card/hero/starPrefab" } }, // the levels' point template on the progress bar, the team chooser's, pass awards', award item's, title bar's, rules', award popup's, tips' and hint's (their copies are shown)
		{ "UI/HonourWarView/HonourWarEnroll", new[] { "Server/labPre" } }, // the sign-up's server row template (its copies list the servers)
		{ "UI/MagicMirrorView", new[] { "Content/prefabRoot", "get/award", "get", "item", "rank",
			"CommonUserTittle", "get/Prefab/rank", "get/award/Item", "rank/Prefab/rank", "rank/Prefab/man", "help", "warn" } }, // the board's templates: no ray meets the tile's at the board's centre; the award and rank pages', the awards page's award popup's, the rank page's rows', the award square's, the rules' and the warning's templates (their copies are shown)
		{ "UI/OceanColumnsFightView", new[] { "OceanColumnsOverView/Content/winPanel", "OceanColumnsOverView/Content/failPanel", "OceanColumnsOverView/Content/timeOver", "CommonItem", "OceanColumnsOverView", "Content/normal/pausePanel" } }, // the sea pillar's result: its win, its loss and its time-up banner (each shown by its own result); the award square's and the result's templates (their copies are shown); the fight's pause panel (shown by pause, hidden by resume)
		{ "UI/OceanColumnsView", new[] { "CommonItem", "OceanColumnsAwardView", "OceanColumnsRankView", "CommonRuleWidget",
			"OceanColumnsAwardView/Content/itemRoot/clickAwardItem", "OceanColumnsRankView/Content/rankItem", "UserTittle", "CommonGetAwardView", "CommonGetAwardView/Item" } }, // the sea pillar's award square's, awards page's, rank page's and rules' templates, its award popup's and the popup's award square's (their copies are shown)
		{ "UI/KlotskiView/KlotskiFightView", new[] { "Content/itemRoot/itemH", "Content/itemRoot/itemV" } }, // the blocks' templates: no ray meets theirs at the board's centre
		{ "UI/FightDataView", new[] { "myItem", "enemyItem", "line", "Hero" } }, // a hero's row (each side's), the divider and the hero icon: templates, the code shows their copies
		{ "UI/GameOverView", new[] { "winView/win/SumHurt", "winView/win/GuildFight", "winView/win/MissYarn", "winView/win/QualificationUp",
			"winView/win/TeamServerWarPanel", "winView/win/FetterRoadPanel", "winView/win/arenaMore/arenaMoreInfo", "winView/win/arenaMore/ArenaMorePoint",
			"winView/win/arenaMore/award", "winView/win/InfoPanel/infos/Table/rmb", "winView/win/InfoPanel/infos/Table/armyMoney", "winView/win/InfoPanel/ClothTril", "failView/fail/arenaMore", "failView/fail/Artifact", "failView/fail/GalaxyRTPVP", "failView/fail/GuildFight",
			"failView/fail/TeamServerWarPanel", "failView/fail/FetterRoadPanel", "failView/fail/MissYarn", "logView/LogPanel/Galaxy", "logView/LogPanel/ChiefsCome",
			"logView/LogPanel/TeamServerWar", "logView/LogPanel/ArenaPoint", "winView", "failView", "logView", "BugReportWidget", "Item",
			"failView/fail/GuildFight/resItem", "logView/LogPanel/ChiefsCome/resItem" } }, // and the win, fail and log panels' templates (the code shows a copy of its result's), the bug report's (its report button shows a copy) and the award square's (its copies are shown)
		// the temple page's and the Saintia vote's title bar templates' coin tips (templates in a template, or holding their copy, which Art.Carried doesn't hide), and:
		{ "UI/FeteGodView", new[] { "TempleWidgets/UserTitle/Tips/Content", "TempleItem/StatueTexTemp", "TempleItem/PointTemp",
			"TempleItem", "TempleWidgets", "StatuePendantWidgets", "BuyStatueWidget", "StatueAttributeWidget",
			"BuyStatueWidget/Container/BackGround/RightShow/PrefabLab", "StatueAttributeWidget/AccPrefab",
			"StatueAttributeWidget/HelpPrefab/Content/DesTemp", "TempleWidgets/AddProp", "TempleWidgets/StatueItem", "StatueAttributeWidget/HelpPrefab" } }, // and a temple row's statue icon and point templates, the temple row's and its panels', the statue page's rules' (the code shows their copies)
		{ "UI/RankView", new[] { "team", "peak", "arena", "emigrated", "union", "RankArmyLevelWidgets", "UserHead",
			"union/RankUnionDetailInfo" } }, // and the rankings' and the head's templates
		{ "UI/EmailView", new[] { "Item", "GetAward", "GetAward/Item", "UserTittle" } }, // and the award square's and award popup's templates
		{ "UI/LotteryView", new[] { "Content/SkipPanel", "VipLottery", "LotteryRolePreview",
			"Content/LotteryRewardContent/RewardItem", "LotteryRolePreview/Content/helpItem", "LotteryRolePreview/Content/propItem",
			"LotteryRolePreview/Content/roleItem", "Content/LotteryRewardContent/EffectItem" } }, // and the summon's skip panel (a draw) and the VIP summon's, the preview's and a drawn hero's effect's templates (their copies are shown)
		{ "UI/ReChargeView", new[] { "Content/GiftPakageItem", "Item", "GetAwardView", "PakageInfoView", "CommonRuleWidget", "ShowAwardView", "ShowAwardView/Item",
			"PakageInfoView/CommonItem" } }, // and the recharge's pack, award square, award popups (a VIP gift's, a pack's), pack details (and its award square) and rules templates (their copies are shown)
		{ "UI/TaskSystemView", new[] { "taskItem", "TaskActiveAward", "Item", "GetItemView",
			"GetItemView/Item" } }, // and the task row's, liveness awards', award square's and award popup's templates
		{ "UI/HandBookView", new[] { "Template", "CommonItem",
			"Content/clothPanel/showClothInfoPanel/ShuXingContent/Scroll View/SyGm/Label",
			"Content/clothPanel/showClothInfoPanel/ShuXingContent/Scroll View/SyJn/Scroll View/Item",
			"Content/heroPanel/showHeroInfoPanel/roleInfo/infos/prop/tmp" } }, // and the garb tabs' and garbs' templates and the hero skills' square's (their copies are shown)
		{ "UI/AnniversaryMoodsKingView", new[] { "Dev", "Help", "GAwards",
			"Item", "UserTitle", "GAwards/Item" } }, // the hero vote's ticket popup's, rules' and award popup's (and its award square's) templates (their copies are shown)
		{ "UI/SaintiaActivityView", new[] { "SaintiaVoteView/UserTittle/Tips/Content", "SaintiaLoginView", "SaintiaVoteView", "SaintiaLoginView/CommonItem", "SaintiaLoginView/CommonGetAward",
			"SaintiaVoteView/CommonGetAward", "SaintiaVoteView/VoteAward", "SaintiaVoteView/VoteAward/CommonGetAward", "SaintiaVoteView/VoteRank",
			"SaintiaLoginView/CommonGetAward/Item", "SaintiaVoteView/VoteAward/CommonGetAward/Item", "SaintiaVoteView/VoteAward/CommonItem",
			"SaintiaVoteView/VoteAward/Content/Item", "SaintiaVoteView/VoteRank/Content/RankItem", "SaintiaVoteView/VoteRank/Head" } }, // and the sign-in's and the vote's templates and, in them, their award square, award popup, awards and rank templates (the code shows their copies)
		{ "UI/SaintiaLotteryView", new[] { "CommonItem", "ShowAwardView",
			"ShowAwardView/Item", "UserTitle", "HelpView" } }, // and the award square's, the award popup's and the rules' templates (their copies are shown)
		{ "UI/WishTreeView", new[] { "WishBoxItem", "AwardsShow", "WishPresentGiftView", "Help", "WishSubRewardView", "WishChooseView", "WishConfirmView",
			"AwardsShow/Item", "UserTitle", "WishChooseView/CommonItem",
			"WishConfirmView/CommonItem", "WishPresentGiftView/CommonItem", "WishPresentGiftView/PresentItem/CommonUserHead",
			"WishSubRewardView/RewardItem", "WishChooseView/Content/ChooseAward/AwardItem", "WishSubRewardView/AwardsShow", "WishSubRewardView/AwardsShow/Item" } }, // the boxes', the award popup's, the gift page's, the rules', the rewards page's, the wish chooser's (and its award row's) and the claim's templates, the rewards page's award popup's and its award square's (their copies are shown)
		{ "UI/ArcheryView", new[] { "ArcheryBattleView", "ArcheryBuyCountView", "ArcheryScoreRewardView", "AwardsShow",
			"ArcheryBattleView/Statistic", "ArcheryBattleView/Tips/ArcheryTipsView/Content/BoomEffect",
			"ArcheryBattleView/Tips/ArcheryTipsView/Content/Number", "ArcheryScoreRewardView/Content/RewardContent/TempRewardItem",
			"AwardsShow/Item", "CommonItem", "UserTitle", "ErrorView", "ArcheryExplainView", "HelpView", "ArcheryRankView",
			"ArcheryRankView/Content/RankContent/TempRankItem", "ArcheryRankView/Content/RankRewardContent/TempRankRewardItem", "ArcheryBattleView/Content/BuffItem",
			"ArcheryBattleView/Tips/ArcheryTipsView/Content/EffectPre", "ArcheryBattleView/Tips/ArcheryTipsView/Content/FireEffect",
			"ArcheryBattleView/Tips/ArcheryTipsView/Content/AccumulateEffect" } }, // archery's game, buy, score awards and award popup templates, its end notice's, explanation's, rules', rank page's and its rows', the game's buff and hit, clear-all and charge effects' (the code shows their copies)
		{ "UI/EliminateView", new[] { "GAwards", "GradeAward", "Rank",
			"GAwards/Item", "Rank/Content/prefab", "UserTitle", "Help" } }, // the match-three's award popup, score award, rank page and rules templates (the code shows their copies)
			// templates whose copies the code shows as it makes them (Art.Copied hides each then; here from the start):
		{ "UI/HeroShow/LoadingHeroInfo", new[] { "Content/starPrefab" } },
		{ "UI/LevelUpView", new[] { "Content/Template" } },
		{ "UI/Common/ChooseTeam/CommonChooseTeam", new[] { "Content/template/Role" } },
		{ "UI/Common/ChooseTeam/CommonChallengeInfo", new[] { "Head", "template/NoRole", "template/Role", "template/Role/hero/starPrefab" } },
		{ "UI/TeamServerWarView/FinalFight/TeamServerWarFinalAwardView", new[] { "Content/item" } },
		{ "UI/TeamServerWarView/FinalFight/TeamServerWarSupportRecordView", new[] { "Content/item" } },
		{ "UI/GalaxyBattleView/RankTimeAward", new[] { "AwardPrefab" } },
		{ "UI/GalaxyBattleView/GalaxyBattleRulesView", new[] { "Content/ruleItem" } },
		{ "UI/GalaxyBattleView/CombatLogWidget", new[] { "Content/ItemPrefab" } },
		{ "UI/GalaxyTeamOverView", new[] { "Fail", "Win" } },
		{ "UI/Common/CommonSmallLottery", new[] { "Item", "Rule" } }, // and the chest wheel's rules' template (its help button shows a copy)
		{ "UI/GalaxyRTPVPView/GalaxyRTPVPRankView", new[] { "Head" } },
		{ "UI/GalaxyRTPVPView/RTPVPHelpWidget", new[] { "Content/prefab/over", "Content/prefab/week", "item" } },
		{ "UI/HonourWarView/HonourWarChooseRoleView", new[] { "Temple" } },
		{ "UI/HonourWarView/SupportView/HonourWarSupportView", new[] { "Content/playerItem" } },
		{ "UI/HonourWarView/HonourWarFinalAwardView", new[] { "Content/item" } },
		{ "UI/Relic/PointInfo", new[] { "Hero", "Hero/hero/starPrefab" } },
		{ "UI/Relic/GuardInfo", new[] { "Hero", "Hero/hero/starPrefab", "Teams/0/Capture/Loot/Item", "Teams/1/Capture/Loot/Item" } },
		{ "UI/GalaxyRTPVPBattleView", new[] { "BoxItem", "Skill" } },
		{ "UI/Common/ChoosePvPTeam/CommonChoosePVPTeam", new[] { "Hero", "RoleItem" } },
		{ "UI/TeamServerWarView/GroupFight/TeamServerWarGroupRecordView", new[] { "Content/item", "Content/item/left/headItem", "Content/item/right/headItem" } },
		{ "UI/GalaxyBattleView/ChallengeOpponent", new[] { "Head", "template/NoRole", "template/Role", "template/Role/hero/starPrefab" } },
		{ "UI/GalaxyBattleView/GalaxyChooseRole", new[] { "Content/template/Role" } },
		{ "UI/ThreeWorld/ThreeWroldTipsAwardView", new[] { "Content/prefab/week", "item" } },
		{ "UI/ThreeWorld/TwRankView", new[] { "Head" } }, { "UI/ThreeWorld/TwHelpWidget", new[] { "Content/root/week/desc/Table/text" } },
		{ "UI/GuildDefinitelyView/GuildDefinitelyLastRankView", new[] { "Content/sociatyItem" } },
		{ "UI/GuildDefinitelyView/GuildDefinitelyArmyListView", new[] { "Content/armyItem" } },
		{ "UI/HonourWarView/HWLastWinnerView", new[] { "rolePositionSet/panItem", "rolePositionSet/lvAndStars", "rolePositionSet/lvAndStars/star" } },
		{ "UI/HonourWarView/HonourWarSifting", new[] { "space/item" } },
		{ "UI/HeroRoleWidgets/Liking/HeroLikingGroupView", new[] { "item", "item/HeadTemp" } },
		{ "UI/AnniversaryGift/AGGetGiftWidget", new[] { "Gift" } },
		{ "UI/YearGift/YGGetGiftWidget", new[] { "Gift" } },
		{ "UI/YearGift/YGSendGiftWidget", new[] { "ScrollList" } },
		{ "UI/HadesInvasionView/HadesInvasionRankView", new[] { "RankItem/UserHead" } },
		{ "UI/ActivityView/EveryDayRechargeView", new[] { "BagPrefab" } },
		{ "UI/GuildFightCommon/GuildFightSelectTeamView", new[] { "Content/item", "Content/roleItem", "Content/guard", "Content/roleItem/hero/starPrefab" } },
		{ "UI/GuildFightCommon/GuildFightMyTeamView", new[] { "Content/item", "Content/roleItem", "Content/guard", "Content/roleItem/hero/starPrefab" } },
		{ "UI/GuildFightCommon/GuildFightCityPlayerlView", new[] { "Content/roleItem", "Content/guard", "Content/roleItem/hero/starPrefab" } },
		{ "UI/NoticeView", new[] { "Template" } },
		{ "UI/ActivityView/ExchangeSevenFinallyView", new[] { "FinallItem", "GetAwardView/Item", "item", "GetAwardView", "item/getted" } }, // and the award popup's template (a tier claimed shows a copy beside it) and the row's claimed mark (shown for a tier claimed)
		{ "UI/ActivityView/SelectRewardWidget", new[] { "Conrtent/ChooseRewardRoot/SelectPrefab" } },
		{ "UI/HeroRoleWidgets/JinJie", new[] { "EqiupFormation", "EqiupFormation/Equip", "EqiupFormation/HeroComposeAddEquip", "RoleInfo", "RoleInfo/HeroUpStar", "RoleInfo/HeroUpStar/item", "RoleSqFjSx" } },
		{ "UI/ClothUpSucessView", new[] { "upstage", "upstage/propItem", "upstar", "upstar/propItem" } },
		{ "UI/GuideView", new[] { "gesture", "say", "instance" } },
		{ "UI/Microcosm/FeelRegion/FeelRegionUpStarView", new[] { "Item" } },
		{ "UI/Microcosm/FeelRegion/FeelRegionLowerStarView", new[] { "Item", "getAward", "getAward/Item" } },
		{ "UI/Microcosm/FeelRegion/FeelRegionAutoUpStageView", new[] { "Item" } },
		{ "UI/Microcosm/FeelRegion/FeelRegionUpStageView", new[] { "Item" } },
		{ "UI/HeroQualificationsUpView/QualificationsUpRuleWidget", new[] { "Content/item" } },
		{ "UI/KlotskiView/KlotskiLevelawrad", new[] { "CommonItem", "Container/itemRoot/rankAwardItem" } },
		{ "UI/KlotskiView/RankTipsView", new[] { "Content/itemRoot/hurtAwardItem", "CommonItemCommonItem" } }, // the rank awards' rows' and award square's templates (their copies are shown)
		{ "UI/HeroRoleWidgets/RoleInfoDetail", new[] { "Content/Sxcz/Sx/Prop", "Content/starItem" } },
		{ "UI/ActivityView/ActivityLotteryRulesView", new[] { "Content/item" } },
		{ "UI/AnniversaryMoodsKing/MoodsKingRankWidget", new[] { "UserHead" } },
		{ "UI/CoatOfArms/ConsumePropsHintWidget", new[] { "PropItem" } },
		{ "UI/GodsAltar/AltarChooseRoleWidget", new[] { "template", "template/AltarRoleHead", "template/AltarRoleHead/Star", "userTitle", "item" } }, // and the rules' template (its help button shows a copy); the templates' holder, the star in it shown (AddStar never shows its copies)
		{ "UI/MessageBoxReBornView", new[] { "Content/ItemTemp", "Item" } },
		{ "UI/HeroGuardView/HeroGuardArtificeDetail", new[] { "Content/bottom/item" } },
		{ "UI/HandBook/ChildViews/HandBookRoleEquipCard", new[] { "Item" } },
		{ "UI/HeroGuardView/GuardPropWidget", new[] { "Content/item", "Content/item/propItem" } },
		{ "UI/AdamWarView/AdamWarView", new[] { "item", "itemPrefab", "resNeedPrefab" } },
		{ "UI/HeroQualificationsUpView/QualificationsUpChallengesWidget", new[] { "Content/conditionItem", "Content/conditionItem/condition" } },
		{ "UI/HandBook/ChildViews/HandBookCompose", new[] { "Item" } },
		{ "UI/ChooseRoleView/ChooseRoleView", new[] { "heroItem" } },
		{ "UI/HelperView", new[] { "Item" } },
	};

	// The templates that the code copies shown (GetWidgets, or AddChild and then shown) and also copies without showing
	// them (AddChild, the copy's CommonItem showing itself only in its Awake, which doesn't run on a hidden copy): they stand
	// shown, as the copies that keep their state need, and Art.Copied leaves them (each carries Unshown): the award squares
	// of the theme summon (the box details' GetWidgets, a drawn card's AddChild in LotteryRewardItemView), the summon (a
	// preview hero's skills, GetWidgets; the preview's items and a drawn card, AddChild), the card summon (its preview's
	// items, GetWidgets; a drawn card), the cloth trial (its quick clear's target item, GetWidgets; its awards, AddChild in
	// ClothSweepView) and the boss challenge's difficulty row (its awards, GetWidgets; its sweep's, AddChild in BossSweepView).
	static readonly Dictionary<string, string[]> copiedUnshown = new Dictionary<string, string[]>
	{
		{ "UI/TopicLotteryView", new[] { "CommonItem" } }, { "UI/LotteryView", new[] { "CommonItem" } }, { "UI/RoleEquipCardView", new[] { "CardLotteryView/CommonItem" } },
		{ "UI/ClothTrialView", new[] { "Item" } }, { "UI/BossFightMainView", new[] { "BossInfo/DiffItem/Item" } },
	};

	// The mark of such a template, the host's own (no game script, not a MonoBehaviour): the prefab's copies carry it.
	sealed class Unshown : Component { }

	public static void Place(string path, GameObject prefab)
	{
		if (copiedUnshown.TryGetValue(path, out string[] kept)) foreach (string child in kept) prefab.transform.Find(child).gameObject.AddComponent<Unshown>();
		if (Array.IndexOf(fullViews, path) >= 0) Add<ViewInfo>(prefab.transform).ViewType = eViewType.FullView;
		if (prefabs.TryGetValue(path, out Action<Transform> place)) place(prefab.transform);
		if (scripts.TryGetValue(path, out Action<Transform> carry)) carry(prefab.transform);
		if (inactive.TryGetValue(path, out string[] off)) foreach (string child in off) prefab.transform.Find(child).gameObject.SetActive(false);
		if (heroShows.TryGetValue(path, out string[] shows)) foreach (string show in shows) HeroShow(prefab.transform, show);
	}

	// Where the code puts a script on blank art (Engine.ScriptAdded, before its Awake), the parts that its art holds: every
	// title bar's coin tip (CommonUserTittle's Tips/Content), which its code shows only while a coin is held; the star-up's
	// where-to-get row template (HeroUpStarView, whose copies the code shows) and its button, whose parent's name is the row's index;
	// the rules' line templates (CommonRuleWidget's item and ruleMsg, whose copies the code shows).
	public static void Carried(Component script)
	{
		if (script is CommonUserTittle) script.transform.Find("Tips/Content").gameObject.SetActive(false);
		if (script is CommonRuleWidget) foreach (string line in new[] { "item", "ruleMsg" }) script.transform.Find(line).gameObject.SetActive(false);
		if (script is HeroUpStarView) { Add<FUIButton>(script.transform, "Content/RoleStoneGetWay/GetWay/Btn"); script.transform.Find("Content/RoleStoneGetWay/GetWay").gameObject.SetActive(false); }
	}

	// Where the code shows a copy of a shown part of the screen as it makes it (Engine.CopyShown: GetWidgets, or AddChild and
	// then shown), that template is held hidden, as the prefab holds it; one that holds its copy, or that stands beside the
	// copies put under its parent as the first of them (a result's first star), stays. A template whose copies the code
	// doesn't show stays as it is: the copies keep its state; so does one that the code also copies unshown (Unshown).
	public static void Copied(GameObject copy, GameObject template, bool placedFirst)
	{
		if (template != null && template.activeInHierarchy && !template.TryGetComponent(out Unshown _) && !copy.transform.IsChildOf(template.transform)
			&& !(placedFirst && copy.transform.parent == template.transform.parent)) template.SetActive(false);
	}

	// The game's own scripts. Unity answers GetComponent with null for a script that an object doesn't carry, and code
	// that adds its script when it is absent rests on that; so a blank placeholder carries none (Engine.IsScript) but
	// those placed here, the scripts that the code shows a prefab carries: a component read with no AddComponent
	// fallback. A script is a component type of the game's assemblies, but the framework's widgets and prefab data
	// (src/Framework/UI: F-widgets, ViewInfo, the Inspector entries), which stay blank art as NGUI's widgets do.
	static readonly string[] gameAssemblies = { "Assembly-CSharp", "Framework", "BattleSystem" };
	static readonly Type[] blankArt =
	{
		typeof(FUILabel), typeof(FUIButton), typeof(FUITexture), typeof(FUIScrollView), typeof(FUIProgress), typeof(FUINumber),
		typeof(FUISound), typeof(FUIToggleTween), typeof(NoopUIScrollView), typeof(AutoDefaultAtlasSprite), typeof(TweenLabelNumber),
		typeof(InspectorDictionary), typeof(InspectorDictionaryEx), typeof(InspectorAddScriptArgs), typeof(InspectorPlayUIEffect),
		typeof(InspectorSetRenderQueue),
	};

	public static bool IsScript(Type type) =>
		Array.IndexOf(gameAssemblies, type.Assembly.GetName().Name) >= 0 && !Array.Exists(blankArt, t => t.IsAssignableFrom(type));

	// Prefab path -> the scripts it carries.
	static readonly Dictionary<string, Action<Transform>> scripts = new Dictionary<string, Action<Transform>>
	{
		// ArcheryBattleView's effects read their ShaderQueue at once.
		{ "UI/ArcheryView", p => Carry(p.Find("ArcheryBattleView/Tips/ArcheryTipsView/Content"), typeof(ShaderQueue),
			"EffectPre", "BoomEffect", "FireEffect", "AccumulateEffect") },
		// ArenaMoreEditTeam's hero card in a slot (a copy of Temple).
		{ "UI/ArenaMoreView", p => Made(p, typeof(HeroItemCommon), "ArenaChooseRole/Temple/InfoRoot") },
		// The honour war finals lineup's hero card in a slot (a copy of Temple).
		{ "UI/HonourWarView/HonourWarChooseRoleView", p => Made(p, typeof(CommonHeroItem), "Temple/InfoRoot") },
		// TechEffectItem's donation widget under the tech screen's Content (an internal class, named).
		{ "UI/SociatySystemView", p => Made(p, Runtime.GetType("SociatySienceWidget"), "SociatyTech/Content/SociatySienceWidget") },
		// The main city's hero slots on the render texture: a tap reads the slot's RecordRole, whose Role InitRole sets where a hero stands.
		{ "UI/MainUIView", p => Carry(p, typeof(RecordRole), "Role/RenderPanel/renderTexture/position0", "Role/RenderPanel/renderTexture/position1",
			"Role/RenderPanel/renderTexture/position2", "Role/RenderPanel/renderTexture/position3", "Role/RenderPanel/renderTexture/position4") },
	};

	// The script on the prefab's child at each path ("" the root).
	static void Carry(Transform prefab, Type script, params string[] paths)
	{
		foreach (string path in paths) prefab.Find(path).gameObject.AddComponent(script);
	}

	// A child that the code makes, with its script, when Find misses it. On blank art Find makes it instead, and the
	// code takes its branch for one already made: it carries the script the code reads there, inactive until the code
	// shows it (the prefab's copies don't run it).
	static void Made(Transform prefab, Type script, string path)
	{
		Carry(prefab, script, path);
		prefab.Find(path).gameObject.SetActive(false);
	}

	// The ViewInfo entry key (TransfDic) whose template has a name of its own: the prefab's child at path, inactive (its copies are shown).
	static void Entry(Transform prefab, string key, string path)
	{
		ViewInfo info = Add<ViewInfo>(prefab);
		info.Keys.Add(key);
		info.Transfs.Add(prefab.Find(path));
		prefab.Find(path).gameObject.SetActive(false);
	}

	// A hit box over the screen (ScreenBox), tagged "UIMask".
	static void Mask(Transform prefab)
	{
		Add<BoxCollider>(prefab).size = ScreenBox;
		prefab.gameObject.tag = "UIMask";
		prefab.gameObject.layer = LayerMask.NameToLayer("NGUI"); // a UI prefab's, on the NGUI layer that the stages' screen casts its press on
	}

	// A chapter map's stage nodes stand on the Pve layer, the one the stages' screen casts its chapter camera's ray on.
	static void OnPve(Transform map)
	{
		foreach (Transform stage in map.Find("levels")) stage.gameObject.layer = LayerMask.NameToLayer("Pve");
	}

	// On blank art Find makes the children it looks for.
	static void Children(Transform prefab, params string[] paths)
	{
		foreach (string path in paths) prefab.Find(path);
	}

	// Children named 0..count-1 under a path.
	static void Indexed(Transform prefab, string path, int count)
	{
		for (int i = 0; i < count; i++) prefab.Find(path + i);
	}

	// A map's small stage node (levels/<name>, x units right of the map's origin): its sprite and hit box, and no named values
	// (no camera place), which tells it from a large stage's; made as in Unity (not blank art), so that an elite or nightmare
	// chapter on the map culls it.
	static void SmallStage(Transform map, string name, float x)
	{
		Transform stage = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider)).transform;
		stage.SetParent(map.Find("levels"), false);
		stage.localPosition = new Vector3(x, 0, 0);
	}

	// The component T that the prefab carries on this child (or on itself).
	static T Add<T>(Transform prefab, string path = null) where T : Component
	{
		GameObject go = path == null ? prefab.gameObject : prefab.Find(path).gameObject;
		return go.TryGetComponent(out T c) ? c : go.AddComponent<T>();
	}

	// The prefab's named values (InspectorDictionaryEx): name, value, ...; a string value is its text, else its asset.
	static void Named(Transform prefab, params object[] namesAndValues)
	{
		InspectorDictionaryEx named = Add<InspectorDictionaryEx>(prefab);
		for (int i = 0; i < namesAndValues.Length; i += 2)
		{
			named.Keys.Add((string)namesAndValues[i]);
			object value = namesAndValues[i + 1];
			named.Values.Add(value is string s ? new InspectorDictionaryEx.DicValue { Str = s } : new InspectorDictionaryEx.DicValue { Obj = (Object)value });
		}
	}

	static Material Material() => new Material((Shader)null);

	// A clip of this length whose one event, at its end, calls the function with the clip's name.
	static AnimationClip Clip(string name, float length, string function)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		clip.AddEvent(new AnimationEvent { time = length, functionName = function, stringParameter = name });
		return clip;
	}

	// A trigger collider, with the Rigidbody that lets it meet the others.
	static void Trigger(Transform prefab)
	{
		BoxCollider box = Add<BoxCollider>(prefab);
		box.size = new Vector3(60, 60, 1);
		box.isTrigger = true;
		Add<Rigidbody>(prefab);
	}

	// A home card slot as the prefab holds it: a real widget root (not blank art) whose two looks are blank.
	static void CardSlot(Transform cards, int i)
	{
		Transform slot = new GameObject(i.ToString(), typeof(ViewInfoWidgets)).transform;
		slot.SetParent(cards, false);
		foreach (string look in new[] { "Enabled", "Disabled" })
		{
			Transform blank = ((GameObject)Resources.Load("UI/RoleEquipCardView/HomeView/Cards/" + i + "/" + look)).transform;
			if (look == "Enabled") blank.Find("Stars/0");
			blank.SetParent(slot, false);
		}
	}

	// A handbook recipe's card (ComposeCardItemView) as the prefab holds it: a real widget root whose two looks are made as in
	// Unity (not blank art), the card's look with its first star (the others' template) and no button, so that Find answers null
	// for it and the card skips its compose and get branch.
	static void ComposeCard(Transform parent, string name)
	{
		Transform card = new GameObject(name, typeof(ViewInfoWidgets)).transform;
		card.SetParent(parent, false);
		new GameObject("Disabled").transform.SetParent(card, false);
		Transform look = new GameObject("Enabled").transform;
		look.SetParent(card, false);
		new GameObject("Stars", typeof(UIGrid)).transform.SetParent(look, false);
		new GameObject("0", typeof(UISprite)).transform.SetParent(look.Find("Stars"), false);
		foreach (string label in new[] { "Num", "Lv" }) new GameObject(label, typeof(FUILabel)).transform.SetParent(look, false);
		foreach (string tex in new[] { "Tex", "Bg" }) new GameObject(tex, typeof(FUITexture)).transform.SetParent(look, false);
	}

	// Kiki's cup (stoneRoot/<i>) as the prefab holds it: a button on its texture with its hit box (200 pixels), a row of three 300 pixels apart, its
	// frame (tag, off: the view frames the ball's cup at rest) and its glow (effect); made as in Unity (not blank art), so that
	// Find answers null for the ball's mark but under the cup that hides it, child 1 (whose frame and glow a guess shows,
	// GetRightStone): a guess at another cup is sent as a miss.
	static void KikiCup(Transform root, int i)
	{
		Transform cup = new GameObject(i.ToString(), typeof(FUITexture), typeof(FUIButton), typeof(BoxCollider)).transform;
		cup.SetParent(root, false);
		cup.GetComponent<BoxCollider>().size = new Vector3(200, 200, 1);
		cup.localPosition = new Vector3((i - 1) * 300, 0, 0);
		new GameObject("tag", typeof(FUITexture)).transform.SetParent(cup, false);
		cup.Find("tag").gameObject.SetActive(false);
		new GameObject("effect").transform.SetParent(cup, false);
		if (i == 1) new GameObject("mark").transform.SetParent(cup, false);
	}

	// A nebula's realm slot as the prefab holds it: its icon button and its name label with the label's line; made as in Unity
	// (not blank art), so that Find answers null for the realm's badge (ItemInfo) until the code loads it there.
	static void FeelSlot(Transform nebula)
	{
		Transform slot = new GameObject("0", typeof(UISprite), typeof(FUITexture), typeof(FUIButton)).transform;
		slot.SetParent(nebula.Find("feelRegions"), false);
		new GameObject("prop", typeof(UILabel)).transform.SetParent(slot, false);
		new GameObject("line", typeof(UISprite)).transform.SetParent(slot.Find("prop"), false);
		new GameObject("progress").transform.SetParent(slot, false);
	}

	// A hero icon's stage marks (GameUtils.SetPieceStageShow) under each frame: StagePlus holds "1".."7" (the most pluses a
	// stage has: orange, stages 15-22), each its sprites "1".."its number"; made as in Unity (not blank art), so that Find
	// answers null for a number it lacks ("0" for a stage with none) instead of making it.
	static void StagePlus(Transform prefab, params string[] frames)
	{
		foreach (string frame in frames)
		{
			Transform plus = new GameObject("StagePlus").transform;
			plus.SetParent(prefab.Find(frame), false);
			Marks(plus);
		}
	}

	static void Marks(Transform plus)
	{
		for (int n = 1; n <= 7; n++)
		{
			Transform marks = new GameObject(n.ToString()).transform;
			marks.SetParent(plus, false);
			for (int i = 1; i <= n; i++) new GameObject(i.ToString(), typeof(UISprite)).transform.SetParent(marks, false);
		}
	}

	// A hero showcase (CommonHeroShowAnim) at path: its camera (chuxianrenwu/chuxianrenwu/Camera/Camera), set apart from the
	// screens' parts (-1000,0,0) so that no other camera's ray meets what stands before it, and in front of it the collider
	// that covers its view, which a tap's ray from it meets (CheckClickBg); its full-screen MaskBtn's hit box, which the UI
	// camera's ray under the pointer meets (CheckNGUIClick) before the screen's parts that it covers, off at rest as the showcase
	// keeps it until its tips show; its share panel's template, inactive (the showcase shows a copy beside it). An award popup's
	// parts above its showcase that the prefab's other rows don't place (the popup, a page or row that holds it) are templates
	// that the code copies (a copy shown), made hidden here: the row leaves them as the code would find them, their copies shown.
	static void HeroShow(Transform prefab, string path)
	{
		bool popup = path.EndsWith("HeroAnim");
		string[] names = path.Split('/');
		Transform above = prefab;
		for (int i = 0; popup && i < names.Length - 1; i++)
		{
			bool placed = above.Cast<Transform>().Any(c => c.name == names[i]);
			above = above.Find(names[i]);
			if (!placed) above.gameObject.SetActive(false);
		}
		if (popup || path.EndsWith("CommonHeroShowAnim")) prefab.Find(path).gameObject.SetActive(false); // an award popup's or a summon's: a template, a copy shows a hero won
		prefab.Find(path + "/shareWigets").gameObject.SetActive(false);
		foreach (string page in new[] { "Micro", "HeroShowOne/Star" }) // its two pages' stars' templates (CreateStars shows their copies)
			prefab.Find(path + "/chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/" + page + "/star").gameObject.SetActive(false);
		Add<BoxCollider>(prefab, path + "/MaskBtn").size = ScreenBox;
		prefab.Find(path + "/MaskBtn").localPosition = new Vector3(0, 0, -1);
		prefab.Find(path + "/MaskBtn").gameObject.SetActive(false);
		Transform camera = prefab.Find(path + "/chuxianrenwu/chuxianrenwu/Camera/Camera");
		Add<Camera>(camera);
		camera.localPosition = new Vector3(-1000, 0, 0);
		BoxCollider box = Add<BoxCollider>(camera, "ClickBg");
		box.transform.localPosition = new Vector3(0, 0, 1);
		box.size = new Vector3(20, 12, 1);
	}

	// The quantity popup's slider and its thumb (the exchange popup's under exchangeCommView/Bg/, the shops' under their own root).
	// A chat's tabs under root: toggles toggleGroup/0..count-1 of one group (the first lit), each with these children, and a
	// scroll view a tab (panelGroup/i).
	static void Tabs(Transform prefab, string root, int count, int group, params string[] tabChildren)
	{
		for (int i = 0; i < count; i++)
		{
			UIToggle t = Add<UIToggle>(prefab, root + "toggleGroup/" + i);
			t.group = group;
			t.startsActive = i == 0;
			foreach (string child in tabChildren) prefab.Find(root + "toggleGroup/" + i + "/" + child);
			Add<FUIScrollView>(prefab, root + "panelGroup/" + i);
		}
	}

	static void Thumb(Transform prefab, string under = "exchangeCommView/Bg/") => Add<UISlider>(prefab, under + "SellCountBg/Slider").thumb = prefab.Find(under + "SellCountBg/Slider/Thumb");

	static void Trigger2D(BoxCollider2D box, float size)
	{
		box.isTrigger = true;
		box.size = new Vector2(size, size);
	}
}
