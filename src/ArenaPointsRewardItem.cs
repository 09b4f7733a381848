/*
 * One row of the arena points reward list: the points threshold, the reward icons and a claim area
 * that depends on whether the row is claimed and whether ArenaModel.Inst.ArenaPoints reaches the
 * threshold. The owning ArenaPointsRewardView sets itemTemp and then calls InitPointsRewardItem. A
 * claim click hands the index to that view, dispatches ArenaGetPointsReward and records the index
 * as claimed on the model, and RefreshButton later switches the row to its claimed look.
 */
using UnityEngine;

public class ArenaPointsRewardItem : BaseViewWidgets{
	private UILabel pointsLabel;
	private UIGrid rewardItemRoot;
	private FUILabel rewardLabel;
	private FUIButton getBtn;
	private Transform hasGet;
	/// <summary>
	/// Template for each reward icon; it must be set before InitPointsRewardItem, because
	/// AddRwardItems clones it.
	/// </summary>
	public Transform itemTemp;
	protected override void Awake(){
		base.Awake();
		pointsLabel = Utils.FindObj<UILabel>(this.transform,"PointsValue/Num");
		rewardItemRoot = transform.GetComponentInChildren<UIGrid>();
		rewardLabel = Utils.FindObj<FUILabel>(this.transform,"GetReward/Label");
		getBtn = Utils.FindObj<FUIButton>(this.transform,"GetReward/BtnGetReward");
		hasGet = Utils.FindObj<Transform>(this.transform,"hasGet");
	}

	/// <summary>
	/// Item and role types look up config by id, the four resource types use only the count, and a
	/// type outside these cases leaves the created widget uninitialised.
	/// </summary>
	private void AddRwardItems(Def.GoodsResType type, string itemId, int count){
		CommonItem rewardItem = GetWidgets<CommonItem>(itemTemp, this.rewardItemRoot.transform);
		switch (type)
		{
			case Def.GoodsResType.item:
				ItemConfig itemCongfig = Config.get<ItemConfig>(itemId);
				rewardItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemCongfig, count) { 
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},go => {
					// Each icon's callback asks the grid to lay out again.
					rewardItemRoot.repositionNow = true;
				});
				break;
			case Def.GoodsResType.role:
				RoleConfig roleCongfig = Config.get<RoleConfig>(itemId);
				rewardItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(roleCongfig) { 
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},go => {
					rewardItemRoot.repositionNow = true;
				});
				break;
			case Def.GoodsResType.coinArena:
				rewardItem.InitCommonItem(CommonItemType.RESOURCE,new CommonResourceInfo(Def.GoodsResType.coinArena,count) { 
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},go => {
					rewardItemRoot.repositionNow = true;
				});
				break;
			case Def.GoodsResType.money:
				rewardItem.InitCommonItem(CommonItemType.RESOURCE,new CommonResourceInfo(Def.GoodsResType.money,count) {
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},go =>{
					rewardItemRoot.repositionNow = true;
				});
				break;
			case Def.GoodsResType.rmb:
				rewardItem.InitCommonItem(CommonItemType.RESOURCE,new CommonResourceInfo(Def.GoodsResType.rmb,count) { 
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},go => {
					rewardItemRoot.repositionNow = true;
				});
				break;
			case Def.GoodsResType.exp:
				rewardItem.InitCommonItem(CommonItemType.RESOURCE,new CommonResourceInfo(Def.GoodsResType.exp,count) { 
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},go => {
					rewardItemRoot.repositionNow = true;
				});
				break;
		}
	}

	/// <summary>
	/// Gives the same claimed look as the hasGetReward branch of InitPointsRewardItem.
	/// </summary>
	public void RefreshButton(){
		rewardLabel.transform.parent.gameObject.SetActive(false);
		hasGet.gameObject.SetActive(true);
	}

	public void InitPointsRewardItem(bool hasGetReward,string index,int points,int[][] rewards){
		SetPoints(points,pointsLabel);
		// Three states: claimed shows hasGet; below the threshold shows one text with the button
		// hidden; at or above it shows another text with an outline.
		if(hasGetReward){
			rewardLabel.transform.parent.gameObject.SetActive(false);
			hasGet.gameObject.SetActive(true);
		}else{
			// E.g. 80 points against a threshold of 100 hides the button; exactly 100 keeps it.
			if(ArenaModel.Inst.ArenaPoints < points){
				rewardLabel.text = Lang.get("ScriptLang_149");
				rewardLabel.effectStyle = UILabel.Effect.None;
				rewardLabel.alpha = 1;
				getBtn.gameObject.SetActive(false);
			}else{
				rewardLabel.text = Lang.get("ScriptLang_150");
				rewardLabel.alpha = 1;
				rewardLabel.effectStyle = UILabel.Effect.Outline;
				rewardLabel.effectColor = new Color(0.3647059f,0.043137256f,0.047058824f);
			}
		}
		// In claimed rows the button is hidden together with its GetReward parent, so this handler
		// cannot fire there.
		getBtn.OnClickCallback = (UnityEngine.GameObject Go) =>{
			this.ParentView.GetComponent<ArenaPointsRewardView>().GetomfirmGetReward(index);
			GlobalEvent.dispatch(eEventName.ArenaGetPointsReward,index);
			// The index joins the model's claimed list at click time, before any server reply.
			ArenaModel.Inst.RewardInfo.PointsRewardGetInfo.Add(index);
		};

		// Each reward entry is a triple of type, id and count.
		for(int i = 0;i < rewards.Length;i++){
			AddRwardItems((Def.GoodsResType)rewards[i][0],rewards[i][1].ToString(),rewards[i][2]);
		}

		// Re-lays the grid after 0.3 seconds; the null checks cover the row being destroyed in the
		// meantime.
		SetTimeout.add(0.3f,()=>{
			if(this == null)
				return;
			if(rewardItemRoot == null)
				return;
			rewardItemRoot.repositionNow = true;
		},true,true);
	}

	private void SetPoints(int points, UILabel pointsLabel){
		pointsLabel.text = points.ToString();
	}
}
