/*
 * Shows the tower leaderboard in a scroll view whose rows are filled by index into mRanks. Start
 * shows the "not in rank" text first, registers the scroll init and update handlers, and then
 * requests the rank list. When the list arrives it is stored in mRanks, and the scroll view is
 * reloaded with its length. The player's own entry is found by uid, and if found it fills the rank
 * and progress labels. Both scroll handlers fill a row through initItem.
 */
using UnityEngine;

public class ClimbTowerRankView : BaseViewWidgets
{
	public FUIButton UI_Close;
	public FUIScrollView UI_ScrollView;
	public GameObject UI_ItemTemplate;
	public FUILabel UI_MyRank;
	public FUILabel UI_LevelProg;
	ClimbTowerData.Rank[] mRanks;

	protected override void Awake ()
	{
		base.Awake ();
		UI_Close = find<FUIButton> ("Content/closeBtn");
		UI_MyRank = find<FUILabel> ("Content/MyRank");
		UI_LevelProg = find<FUILabel> ("Content/LevelProg");
		UI_ScrollView = find<FUIScrollView> ("Content/Items/ScrollView");
		UI_ItemTemplate = find ("Content/Items/ItemTemplate");
	}

	protected override void Start ()
	{
		base.Start ();
		UI_MyRank.text = Lang.get("TimeLimit_curNotInRank");
		UI_ScrollView.AddEvent (eFUIScrollViewEvent.Init, onInitScrollView, false);
		UI_ScrollView.AddEvent (eFUIScrollViewEvent.UpdateItem, onUpdateScrollView, false);
		UI_Close.OnClickCallback = onClickClose;
		ClimbTowerNet.Inst.GetRank(list => {
			mRanks = list;
			UI_ScrollView.reLoad(mRanks.Length);
			var myUid = UserInfoModel.inst.Uid;
			for (int i = 0; i < mRanks.Length; i++) {
				// The search stops at the first entry whose uid matches. If none matches, the
				// placeholder text set before the request stays.
				if (mRanks[i].Uid == myUid) {
					UI_LevelProg.text = Lang.get("ClimbTower_RankLevelProg") + mRanks[i].CurFloorIndex + "-" + mRanks[i].CurLevelIndex;
					// The rank is shown one-based, so list index 0 is rank 1.
					UI_MyRank.text = Lang.get("rank_MyRank2", i + 1);
					break;
				}
			}
		});
	}

	void onInitScrollView(params object[] args)
	{
		// args[0] is the node slot and args[1] the data index. The row is filled from mRanks at
		// the data index but stored in nodeList at the slot.
		var tmpIndex = (int)args[0];
		var i = (int)args[1];
		var tmpGo = Utils.addChild(UI_ItemTemplate, UI_ScrollView.transform);
		tmpGo.SetActive(true);
		initItem(i, tmpGo, mRanks[i]);
		UI_ScrollView.nodeList[tmpIndex] = tmpGo;
	}

	void onUpdateScrollView(params object[] args)
	{
		var tmpIndex = (int)args[0];
		var tmpGo = (GameObject)args[1];
		// An update event reuses an existing row object, and that row is refilled for the given
		// data index.
		initItem(tmpIndex, tmpGo, mRanks[tmpIndex]);
	}

	void onClickClose(GameObject go)
	{
		Close ();
	}

	void initItem(int rank, GameObject go, ClimbTowerData.Rank data)
	{
		var tfm = go.transform;
		var medal = find<UISprite>(tfm, "medal");
		// Only indices 0 to 2 show a medal (gold, silver, bronze). The medal is hidden for every
		// other row.
		medal.gameObject.SetActive(rank <= 2);
		if (rank == 0)
			medal.spriteName = "medal_gold";
		else if (rank == 1)
			medal.spriteName = "medal_silver";
		else if (rank == 2)
			medal.spriteName = "medal_bronze";
		find<FUILabel>(tfm, "rank").text = (rank + 1).ToString();
		find<FUILabel>(tfm, "name").text = data.Nickname;
		find<FUILabel>(tfm, "iconBg/lv").text = data.Lv.ToString();
		find<FUITexture>(tfm, "iconBg/icon").load(GameUtils.GetUserIcon(data.Icon));
		// Total fight time is split into minutes and seconds, so 125 gives 2 and 5.
		find<FUILabel>(tfm, "TotalTime/Val").text = Lang.get("ClimbTower_RankTotalTime", data.TotalFightTime / 60, data.TotalFightTime % 60);
		find<FUILabel>(tfm, "LevelProg/Val").text = data.CurFloorIndex + " - " + data.CurLevelIndex;
	}
}
