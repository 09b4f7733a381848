/*
 * Fills one row of the damage ranking: medal, name, rank text, server, VIP level, damage count,
 * force name by type, and a player head built once and then reused.
 */
using UnityEngine;

public class ServerWarHurtItem : BaseViewWidgets
{
	
	private UISprite mRank;
	private FUILabel mVipLab;
	private FUILabel mRankLab;	
	
	private FUILabel mNameLab;
	private FUILabel mHurtLab;
	private FUILabel mforceLab;
	private FUILabel mServerLab;
	private Transform mIconRoot;
		
	protected override void Awake ()
	{
		base.Awake ();
		Transform trans = mTransform;
		
		mRank = find<UISprite> (trans, "medal");
		mRankLab = find<FUILabel> (trans, "rank");
	
		mNameLab = find<FUILabel> (trans, "nameLab");
		mHurtLab = find<FUILabel> (trans, "hurtLab");
		mVipLab = find<FUILabel> (trans, "vip/Label");
		
		mforceLab = find<FUILabel> (trans, "forceLab");
		mServerLab = find<FUILabel> (trans, "serverLab");
		mIconRoot=trans.Find("icon");
	}
	private ServerWarRankData mData;
	public void UpdateView (ServerWarRankData data)
	{
		mData = data;
		// Ranks below 4 get a medal sprite from GetStr, which maps 1 and 2 to gold and silver and
		// every other value to bronze.
		if (mData.rank < 4) {
			mRank.gameObject.SetActive (true);
			mRank.spriteName = GetStr (mData.rank);
		} else {
			mRank.gameObject.SetActive (false);
		}
		mNameLab.text = mData.name;
		mRankLab.text = mData.rankStr;
		mServerLab.text = mData.serverName;
		mVipLab.text = mData.vip.ToString();
		mHurtLab.text = Lang.get ("serverWar_tips_38", mData.count.ToString ());
		// The force name comes from a key built from the type, so type 1 reads "serverWar_type_1".
		mforceLab.text = Lang.get ("serverWar_tips_15", Lang.get("serverWar_type_"+mData.type));
		SetUserHead();
	}
	
	private string GetStr (int rank)
	{
		if (rank == 1)
			return "medal_gold";
		else if (rank == 2) {
			return "medal_silver";
		} else {
			return "medal_bronze";
		}
	}
	
	private void SetUserHead ()
	{
		var info = new UserInfo (mData.lv);
		info.C_icon = GameUtils.GetUserIcon (mData.icon);
		// The first call creates a CommonUserHead from the parent's "head" prefab under the icon
		// root. Later rebinds reuse that first child instead of adding another.
		if(mIconRoot.childCount<=0){
			var userHead = GetWidgets<CommonUserHead> (ParentView.ViewInfo.DicGet("head"), mIconRoot);
			userHead.ShowUserHead (info);
		}else{
			mIconRoot.GetChild(0).GetComponent<CommonUserHead>().ShowUserHead (info);
		}
		
	}
}
