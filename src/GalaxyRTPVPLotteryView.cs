/*
 * A daily RTPVP lottery wheel built on CommonSmallLottery. It supplies the box item, the rule
 * table and the spin data, and starts a spin by spending one box through the bag network call. The
 * box item id is the num field of general config entry "5". Start sets it before base.Start runs,
 * and GetLotteryData and OnBeginClick read it. When the server answers, the returned awards are
 * matched against the box's award list to find the wheel slot for the spin.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跨服竞技每日抽奖界面
/// </summary>
public class GalaxyRTPVPLotteryView : CommonSmallLottery
{
	/// <summary>
	/// 抽奖宝箱cfg
	/// </summary>
	private GalaxyRTPVPConfig mItemConfig;

	protected override void Start()
	{
		mItemConfig = GameConfig.get<GalaxyRTPVPConfig>("5");
		var cfg = GameConfig.get<ItemConfig>(mItemConfig.num.ToString());
		transform.Find("Content/box").GetComponent<FUITexture>().load(cfg.icon);
		base.Start();
	}

	/// <summary>
	/// 获取界面换的数据
	/// </summary>
	public override SmallLotteryData GetLotteryData()
	{
		var data = GalaxyRTPVPModel.Inst.LotteryData;
		var boxdata = BagModel.inst.GetItemBySid(mItemConfig.num.ToString());
		// BoxCount is overwritten only when the bag holds the box item. Otherwise the model's
		// existing value stays.
		if (boxdata != null) data.BoxCount = boxdata.count;
		return data;
	}

	/// <summary>
	/// 获取转盘规制表
	/// </summary>
	public override Dictionary<string, ConfigData> GetRuleConfig()
	{
		return Config.getConfig<GalaxyRTPVPLotteryRuleConfig>();
	}

	/// <summary>
	/// 关闭按钮
	/// </summary>
	public override void OnCloseClick(GameObject go)
	{
		base.OnCloseClick(go);
		((GalaxyRTPVPView)RootView).SetBoxRedPoint();
	}

	public override void OnBeginClick(GameObject go)
	{
		base.OnBeginClick(go);
		// The base click handler runs first. A spin in progress or a pending request then stops
		// here.
		if (mIsStart || !mIsCanClick)
		{
			Log.l("莫球乱点");
			return;
		}

		if (mData.BoxCount <= 0)
			return;

		// Further clicks are blocked until the server answers. The callback resets the spin
		// counters, spends one box locally and picks the target slot before it sets mIsStart.
		mIsCanClick = false;
		GameNetBase.getNet<BagNet>().OnUseTreasureBox(mItemConfig.num.ToString(), 1, (ErlArray arr) => {

			mCurIndex = 1;
			mDeltaTime = 0;
			mCurTime = 0;
			mPassItemCount = 0;

			mData.BoxCount--;
			mBoxCount.setText(mData.BoxCount.ToString());
			BagModel.inst.RemoveItem(mItemConfig.num.ToString(), 1);
			AwardData[] data = new AwardData[arr.Value.Length];
			for (int i = 0; i < arr.Value.Length; i++)
			{
				data[i] = new AwardData(arr.Value[i] as ErlArray);
			}
			mData.BoxTruelyId = GetNowIndex(data);

			Log.l("转盘 转到第" + mData.BoxTruelyId);
			mIsStart = true;
		});
	}

	/// <summary>
	/// 给出指定的array 获取到对应表格
	/// </summary>
	private int GetNowIndex(AwardData[] array)
	{
		// Each award is flattened to [goods type, item sid as int or 0, count] so it can be
		// compared with the rows of a BoxAwardList entry. A match needs equal length and equal
		// triples in the same order. For example, one award [t, 1001, 5] matches only an entry
		// whose award is exactly that one triple. If nothing matches, the result is 0.
		int[][] newArray = new int[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			newArray[i] = new int[3];
			newArray[i][0] = (int)array[i].mGoodsType;
			newArray[i][1] = array[i].mItemData != null ? array[i].mItemData.sid.ToInt() : 0;
			newArray[i][2] = (int)array[i].mCount;
		}

		if (mData.BoxAwardList != null)
		{
			for (int i = 0; i < mData.BoxAwardList.Count; i++)
			{
				if (mData.BoxAwardList[i].award.Length == newArray.Length)
				{
					bool ret = true;
					for (int j = 0; j < newArray.Length; j++) {
						if (!(newArray[j][0] == mData.BoxAwardList[i].award[j][0] && newArray[j][1] == mData.BoxAwardList[i].award[j][1]) || !(newArray[j][2] == mData.BoxAwardList[i].award[j][2])) {
							ret = false;
							break;
						}
					}
					if (ret)
						return mData.BoxAwardList[i].id.ToInt();
				}
			}
		}
		return 0;
	}
}
