/*
 * Shows one arena reward row: a target number, its rewards, and a claim state. The state is
 * claimed, not reached, or claimable. Progress is either the model's ChallengedTimes or its
 * ArenaMorePoints, depending on the award type. Awake finds the widgets and the shared CommonItem
 * template. InitPointsRewardItem then fills the row and remembers the target, which RefreshItem
 * reuses to recompute the state later. RefreshBtn forces the claimed state directly.
 */
using UnityEngine;

public class ArenaMoreAwardInfoItem : BaseViewWidgets {

	/// <summary>
	/// Attack awards measure ChallengedTimes against the target, and all other types measure parsed
	/// arena points. The claim button calls callBack with index. Each entry in rewards is a triple
	/// of type, id and count.
	/// </summary>
	public void InitPointsRewardItem(ArenaMoreModel.AwardType type, bool isShowBtn, bool hasGetReward, string index, int target, int[][] rewards, CallBack<string> callBack)
	{
		this.isShowGetBtn = isShowBtn;
		// Kept for RefreshItem, which takes no target of its own.
		mPointNum = target;
		SetItemInfo(target);
		int have = 0;
		if (type==ArenaMoreModel.AwardType.attackAward) {
			have = ArenaMoreModel.Inst.ChallengedTimes;
			noGet.GetComponent<FUILabel>().text = Lang.get("ArenaMore_tips5");
		} else {
			have = Utils.StrToInt(ArenaMoreModel.Inst.ArenaMorePoints);
			noGet.GetComponent<FUILabel>().text = Lang.get("ArenaMore_tips5");
		}
		// Claimed wins over progress. Otherwise progress below the target shows the not-reached
		// label, and anything equal or higher shows the claim button. For example, target 10 with
		// 7 done shows not reached, and with 10 done shows the button.
		if (hasGetReward) {
			noGet.gameObject.SetActive(false);
			getButton.gameObject.SetActive(false);
			hasGet.gameObject.SetActive(true);		
		} else if(have < target) {
			noGet.gameObject.SetActive(true);
			hasGet.gameObject.SetActive(false);
			getButton.gameObject.SetActive(false);
		} else {
			noGet.gameObject.SetActive(false);
			hasGet.gameObject.SetActive(false);
			getButton.gameObject.SetActive(true);	
		}


		// The callback is replaced on each init, so only the latest index is sent. A null callBack
		// makes the button do nothing.
		getButton.OnClickCallback = delegate (GameObject arg0){
			if(callBack != null)
				callBack(index);
		};

		// Old reward widgets are cleared twice: once immediately, and once more with the deferred
		// clearChild.
		Utils.clearChildImmediate(rewardItemRoot.transform);
		Utils.clearChild(rewardItemRoot.transform);

		// For each triple, the first value becomes the goods type, the second is turned into a
		// string id, and the third is the count.
		for (int i = 0; i < rewards.Length; i++) 
		{
			AddRwardItems ((Def.GoodsResType)rewards [i] [0], rewards [i] [1].ToString (), rewards [i] [2]);
		}
		// Repositions the grid after 0.3 seconds. The Unity null check skips this if the grid was
		// destroyed first.
		SetTimeout.add (0.3f, () => {
            if (rewardItemRoot)
                rewardItemRoot.repositionNow = true;
		}, true, true);
	}

    bool isShowGetBtn;

    /// <summary>
    /// Recomputes the claim state with the same rules as InitPointsRewardItem, but uses the stored
    /// mPointNum. It therefore depends on an earlier init for the target.
    /// </summary>
    public void RefreshItem(ArenaMoreModel.AwardType type, bool isShowBtn, bool hasGetReward)
    {
        isShowGetBtn = isShowBtn;
        int have = 0;
        int target = mPointNum;
        SetItemInfo(target);
        if (type == ArenaMoreModel.AwardType.attackAward)
        {
            have = ArenaMoreModel.Inst.ChallengedTimes;
            noGet.GetComponent<FUILabel>().text = Lang.get("ArenaMore_tips5");

        }
        else
        {
            have = Utils.StrToInt(ArenaMoreModel.Inst.ArenaMorePoints);
            noGet.GetComponent<FUILabel>().text = Lang.get("ArenaMore_tips5");
        }
        if (hasGetReward)
        {
            noGet.gameObject.SetActive(false);
            getButton.gameObject.SetActive(false);
            hasGet.gameObject.SetActive(true);
        }
        else if (have < target)
        {
            noGet.gameObject.SetActive(true);
            hasGet.gameObject.SetActive(false);
            getButton.gameObject.SetActive(false);
        }
        else
        {
            noGet.gameObject.SetActive(false);
            hasGet.gameObject.SetActive(false);
            getButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches to the claimed state without rechecking progress.
    /// </summary>
    public void RefreshBtn()
    {
        hasGet.gameObject.SetActive(true);
        getButton.gameObject.SetActive(false);
        noGet.gameObject.SetActive(false);
    }

    FUIButton getButton;

    UISprite m_Rank;
    UISprite m_RankUnit;
    Transform m_RankCon;

    FUILabel rankLabel;
    FUILabel m_Times;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;

        getButton = Utils.FindObj<FUIButton>(m_Transform, "getBtn");
        hasGet = Utils.FindObj<Transform>(m_Transform, "hasGet");
        noGet = Utils.FindObj<Transform>(m_Transform, "noGet");
        rankNum = Utils.FindObj<Transform>(m_Transform, "rankNum");
        pointsNum = Utils.FindObj<Transform>(m_Transform, "points");
        m_Rank = Utils.FindObj<UISprite>(m_Transform, "rankNum/Rank");
        m_RankUnit = Utils.FindObj<UISprite>(m_Transform, "rankNum/unit");
        m_Times = Utils.FindObj<FUILabel>(m_Transform, "points/num");
        m_RankCon = Utils.FindObj<Transform>(m_Transform, "rankNum/RankCon");
        rankLabel = Utils.FindObj<FUILabel>(m_Transform, "rankNum/rankLabel");
        rewardItemRoot = Utils.FindObj<UIGrid>(m_Transform, "AwardGrid");


        // The reward template is only found while ArenaMoreView is available through the facade.
        // Otherwise it stays null.
        ArenaMoreView view = Facade.getModuleView<ArenaMoreController,ArenaMoreView>();
        if(view != null)
        {
            rewardItemTemplate = view.ViewInfo.DicGet("CommonItem");
        }

    }
    /// <summary>
    /// Shows the target number in the points block. The nums parameter is not read.
    /// </summary>
    private void SetItemInfo(int num, int[] nums = null)
    {
        pointsNum.gameObject.SetActive(true); 
        m_Times.gameObject.SetActive(true);
        m_Times.text = num.ToString();
    }

    /// <summary>
    /// On every enable, the reward grid and rank container are reactivated and a layout is queued.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        rewardItemRoot.gameObject.SetActive(true);
        rewardItemRoot.repositionNow = true;
        m_RankCon.gameObject.SetActive(true);
    }

    Transform hasGet;
    Transform noGet;
    UIGrid rewardItemRoot;
    Transform rewardItemTemplate;
    Transform rankNum;
    Transform pointsNum;
    Transform m_Transform;

    /// <summary>
    /// Creates one CommonItem from the shared template under the reward grid, then fills it by
    /// type. Plain resources take only the count, items and roles look up their config by itemId,
    /// and each click queues a grid relayout.
    /// </summary>
    void AddRwardItems(Def.GoodsResType type, string itemId, int count)
    {
        CommonItem commItem = GetWidgets<CommonItem>(rewardItemTemplate, rewardItemRoot.transform);

        switch (type)
        {
            case Def.GoodsResType.exp:

            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.exp, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                    rewardItemRoot.repositionNow = true;
                });
            break;


            case Def.GoodsResType.money:
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;

            case Def.GoodsResType.rmb:
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;
            case Def.GoodsResType.coinAthena:
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.coinAthena, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;
            case Def.GoodsResType.coinArena:
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.coinArena, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;

            case Def.GoodsResType.Ticket:
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.Ticket, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });

            break;
            case Def.GoodsResType.starSoul:
            // starSoul rewards are built without C_Scroll, unlike the other resource types.
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.starSoul, count) { C_IsClick = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;
            case Def.GoodsResType.CoinArenaMore:
            commItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.CoinArenaMore, count) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;
            // Item rewards look up ItemConfig by the string id from the reward triple.
            case Def.GoodsResType.item:
            ItemConfig itemConfig = GameConfig.get<ItemConfig>(itemId);
            commItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig, count, "", false) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;
            // Role rewards show only the role config and ignore the count.
            case Def.GoodsResType.role:
            RoleConfig roleConfig = GameConfig.get<RoleConfig>(itemId);
            commItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(roleConfig) { C_IsClick = true, C_Scroll = true, C_Size = 1f, C_ShowTips = true }, delegate (GameObject go) {
                rewardItemRoot.repositionNow = true;
            });
            break;
            // Types not listed here leave the created widget unfilled.
            default:
            break;
        }
    }

    /// <summary>
    /// Target from the last InitPointsRewardItem call. It is 0 until that call runs.
    /// </summary>
    int mPointNum = 0;
}
