/*
 * Lists arena points rewards from ArenaPointsRewardConfig, one ArenaPointsRewardItem per entry,
 * and supports claiming one row or every eligible row at once. InitArenaPointsRewardView stores
 * the server's reward info, builds the rows and subscribes to ArenaGetPointsRewardDone, which
 * Dispose removes. That event marks the claimed row, shows its rewards and rebuilds the list. The
 * claim-all path gathers every unclaimed row whose threshold is met, sends them in one request and
 * then refetches the info before rebuilding. Once rows are claimed, LinqStor orders the list with
 * unclaimed rows first, each group by rising points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaPointsRewardView : BaseViewWidgets {
	private UIGrid rewardItemRoot;
	private UILabel todayPoints;
	private FUIButton closeBtn;
	private UILabel rewardDes;
	private string getIndex;
	/// <summary>
	/// Rows keyed by config key, replaced with a new dictionary on each CreateRewardItem.
	/// </summary>
	private Dictionary<string,ArenaPointsRewardItem> rewardItems;
	private ArenaPointsRewardInfo mArenaPointsRewardInfo;
	private FUIButton GetOneBtn;
	protected override void Awake(){
		base.Awake();
		rewardItemRoot = transform.GetComponentInChildren<UIGrid>();
		todayPoints = Utils.FindObj<UILabel>(this.transform,"PointsValue");
		closeBtn = Utils.FindObj<FUIButton>(this.transform,"BtnClose");
		rewardDes = Utils.FindObj<UILabel>(this.todayPoints.transform,"Title");
		GetOneBtn = find<FUIButton>(transform, "GetOneBtn");
	}

	/// <summary>
	/// Clears the old rows and creates one per config entry, naming each after cfg.id and reading
	/// its claimed flag from PointsRewardGetInfo.
	/// </summary>
	private void CreateRewardItem(ArenaPointsRewardInfo rewardInfo){
		Dictionary<string,ConfigData> datas = GameConfig.getConfig<ArenaPointsRewardConfig>();
		rewardItems = new Dictionary<string, ArenaPointsRewardItem>();
		Utils.clearChild(rewardItemRoot.transform);
		// With nothing claimed the config's own order is kept.
		if(rewardInfo.PointsRewardGetInfo.Count > 0)
			datas = LinqStor(datas,rewardInfo.PointsRewardGetInfo);
		foreach(var data in datas){
			ArenaPointsRewardConfig cfg = data.Value as ArenaPointsRewardConfig;
			ArenaPointsRewardItem arenaPointsRewardItem = GetWidgets<ArenaPointsRewardItem>(ViewInfo.TransfDic["RewardItem"], rewardItemRoot.transform);
			arenaPointsRewardItem.transform.name = cfg.id;
			arenaPointsRewardItem.itemTemp = ViewInfo.TransfDic["Item"];	
			arenaPointsRewardItem.InitPointsRewardItem(rewardInfo.PointsRewardGetInfo.Contains(cfg.id),cfg.id,cfg.points,cfg.rwardArr);
			rewardItems.Add(data.Key,arenaPointsRewardItem);
		}
		rewardItemRoot.repositionNow = true;
	}

	public void InitArenaPointsRewardView(ArenaPointsRewardInfo rewardInfos){
		// Claim-all stays hidden until info is known; with null info only the close handler is
		// set.
		GetOneBtn.gameObject.SetActive(false);
		mArenaPointsRewardInfo = rewardInfos;
		closeBtn.OnClickCallback = (UnityEngine.GameObject Go) =>{
			Close();
		};
		if(rewardInfos == null) return;
		todayPoints.text = ArenaModel.Inst.ArenaPoints.ToString();
		CreateRewardItem(rewardInfos);
		rewardItemRoot.repositionNow = true;

		GetOneBtn.gameObject.SetActive(true);
		GetOneBtn.OnClickCallback = OneGetAwards;

		GlobalEvent.add(eEventName.ArenaGetPointsRewardDone, ShowComfirmGetReward);
		GuideDoSomething();
	}

	/// <summary>
	/// 一键领取按钮
	/// </summary>
	private void OneGetAwards(GameObject arg0)
	{
        // Walks the same ordering as the shown list.
        Dictionary<string, ConfigData> dic_OneGetAwards = Config.getConfig<ArenaPointsRewardConfig>();
       if(this.mArenaPointsRewardInfo.PointsRewardGetInfo.Count>0)
         dic_OneGetAwards= LinqStor(dic_OneGetAwards,this.mArenaPointsRewardInfo.PointsRewardGetInfo);
        List<string> onePickUpRequireList = new List<string>();
        foreach (var data in dic_OneGetAwards)
        {
            ArenaPointsRewardConfig cfg = data.Value as ArenaPointsRewardConfig;
            // Claimed rows and rows above the current points are skipped; e.g. with 150 points a
            // 100 threshold is collected and a 200 one is not.
            if (this.mArenaPointsRewardInfo.PointsRewardGetInfo.Contains(cfg.id)) continue;
            if (ArenaModel.Inst.ArenaPoints < cfg.points) continue;
            // The sound plays once per collected row.
            Audio.PlaySound("EffectUI/common_get_goods", 0);
            onePickUpRequireList.Add(cfg.id);
        }
        if (onePickUpRequireList.Count > 0)
        {
            // On reply the awards are shown, then the info is fetched again and the rows rebuilt
            // from it, since this method does not change the local claimed list.
            GameNetBase.getNet<ArenaNet>().OneGetAwards(onePickUpRequireList.ToArray(), delegate (List<AwardData> awardsList)
            {
                CommonGetAwardView common = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], transform.parent, null);
                common.ShowAwards(awardsList);
                GameNetBase.getNet<ArenaNet>().GetArenaPointsRewardInfo(delegate (object obj)
                {
                    mArenaPointsRewardInfo = (ArenaPointsRewardInfo)obj;
                    CreateRewardItem(mArenaPointsRewardInfo);
                });
            });
        }
        else
        {
            // With nothing to claim only a tip is shown.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips18"));
        }
    }

    private void GuideDoSomething()
    {       
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ArenaPointsRewardView);
    }

    public override void Dispose()
    {
        base.Dispose();
        GlobalEvent.remove(eEventName.ArenaGetPointsRewardDone, ShowComfirmGetReward);
    }

    /// <summary>
    /// Called by a row on click; ShowComfirmGetReward later overwrites the value from the event.
    /// </summary>
    public void GetomfirmGetReward(string index){
        getIndex = index;
    }

    /// <summary>
    /// The event carries the index of the claimed row, so a click on another row before the reply
    /// arrives does not change which row is refreshed.
    /// </summary>
    private void ShowComfirmGetReward(params object[] obj){
        getIndex = (string)obj[0];
        Audio.PlaySound("EffectUI/common_get_goods", 0);
		rewardItems[getIndex].RefreshButton();
		// The popup shows the rewards configured for that row.
		int[][] rewards = Config.get<ArenaPointsRewardConfig>(getIndex).rwardArr;
		CommonGetAwardView common = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], transform.parent);
		common.ShowAwards(rewards);
		// Rebuilding discards the row refreshed just above and recreates every row from
		// mArenaPointsRewardInfo.
		CreateRewardItem(mArenaPointsRewardInfo);
	}

	/// <summary>
	/// Sorting on false before true puts unclaimed entries first, then by points; e.g. thresholds
	/// 100, 200, 300 with 100 claimed come out as 200, 300, 100.
	/// </summary>
	private Dictionary<string,ConfigData> LinqStor(Dictionary<string,ConfigData> datas,List<string> keys){
		return (from cfg in datas orderby keys.Contains(((ArenaPointsRewardConfig)cfg.Value).id), ((ArenaPointsRewardConfig)cfg.Value).points
			select cfg).ToDictionary(v=>v.Key,v=>v.Value);
	}

	/// <summary>
	/// Reloads the bag and then user resources, then refetches the points reward info and
	/// initialises the view again with it.
	/// </summary>
	void OnReconnect(params object[] asg){
		Log.l("=========================>>竞技场：奖励领取 重连");

		CallBack<object> callback = delegate (object msg){
			InitArenaPointsRewardView ((ArenaPointsRewardInfo)msg);
		};
		GameNetBase.getNet<BagNet>().BagNetInit(delegate {
			GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(delegate {
				GameNetBase.getNet<ArenaNet>().GetArenaPointsRewardInfo (callback);
			});
		});
	}
}
