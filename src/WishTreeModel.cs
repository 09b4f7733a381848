/*
 * Holds the wish tree activity state: reward tiers keyed by id, one chosen wish per wish type,
 * personal and global wish values, and lists of the thresholds already claimed. Most request
 * methods check local state first and return silently when it fails. They then call WishTreeNet,
 * and only inside the server's callback do they change the dictionaries, lists or values and then
 * run the caller's callback. The data classes' isAlreadyGet properties read the claimed lists
 * through the singleton, so those lists must be filled before the flags are meaningful. CheckRed
 * combines WishState, the tiers and the current values to decide whether something is waiting to
 * be claimed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A personal reward tier; whether it is claimed is derived from the model, not stored here.
/// </summary>
public class WishAwardData {
	public string id;
	/// <summary>
	/// 需要达到的许愿值数量
	/// </summary>
	public int condition;
	/// <summary>
	/// 领奖的物品
	/// </summary>
	public List<AwardData> rewardList;
	/// <summary>
	/// Claimed means this tier's condition is in OwnGettedWishVal. For example, with {100, 300}
	/// claimed, a tier with condition 300 is claimed. Tiers sharing a condition always agree, and a
	/// null list reads as unclaimed.
	/// </summary>
	public bool isAlreadyGet{
		get{
			List<int> gettedWishVal = WishTreeModel.inst.OwnGettedWishVal;
			if(gettedWishVal == null){
				return false;
			}
			if(gettedWishVal.Contains(condition)){
				return true;
			}
			else{
				return false;
			}
		}
	}
	public WishAwardData()
	{
		rewardList = new List<AwardData>();
	}

	public WishAwardData (string id)
	{
		this.id = id;
		rewardList = new List<AwardData>();
	}
}

/// <summary>
/// The award chosen for one wish type; unlike the tier classes, isAlreadyGet is a stored flag that
/// starts false.
/// </summary>
public class MyWishData {
	public string id;
	public bool isAlreadyGet;
	public string userName;
	public AwardData awardData;
	public MyWishData ()
	{
		this.isAlreadyGet = false;
	}

	public MyWishData (string id)
	{
		this.id = id;
		this.isAlreadyGet = false;
	}
}

public class WishGlobalAwardData {
	public string id;
	/// <summary>
	/// 个人达到的许愿值数量
	/// </summary>
	public int userCondition;
	/// <summary>
	/// 玩家达到的许愿值数量
	/// </summary>
	public int globalCondition;
	/// <summary>
	/// 领奖的物品
	/// </summary>
	public List<AwardData> rewardList;
	/// <summary>
	/// Only globalCondition is matched against AllGettedWishVal; userCondition plays no part in the
	/// claimed state.
	/// </summary>
	public bool isAlreadyGet{
		get{
			List<int> gettedWishVal = WishTreeModel.inst.AllGettedWishVal;
			if(gettedWishVal == null){
				return false;
			}
			if(gettedWishVal.Contains(globalCondition)){
				return true;
			}
			else{
				return false;
			}
		}
	}
	public WishGlobalAwardData ()
	{
		rewardList = new List<AwardData>();
	}

	public WishGlobalAwardData (string id)
	{
		this.id = id;
		rewardList = new List<AwardData>();
	}
}

/// <summary>
/// One gift entry; both constructors create empty user and award objects, so those fields start
/// non-null.
/// </summary>
public class PresentGiftData {
	public string id;
	public eWishItemType wishType;
	/// <summary>
	/// 送礼人
	/// </summary>
	public UserData userData;
	/// <summary>
	/// 礼物
	/// </summary>
	public AwardData awardData;
	/// <summary>
	/// 礼物许愿值
	/// </summary>
	public int wishValue;
	public PresentGiftData ()
	{
		userData = new UserData();
		awardData = new AwardData ();
		wishValue = 0;
	}

	public PresentGiftData (string id)
	{
		this.id = id;

		this.userData = new UserData();
		this.awardData = new AwardData ();
		this.wishValue = 0;
	}
}

public class WishTreeModel : BaseModel
{

	/// <summary>
	/// Resolved through Facade by the controller/model pair on every access.
	/// </summary>
	public static WishTreeModel inst
	{
		get
		{
			return Facade.getModuleModel<WishTreeController, WishTreeModel>();
		}
	}
	/// <summary>
	/// Candidate awards a player may pick for each wish type; read through GetCanWishData.
	/// </summary>
	public Dictionary<eWishItemType, List<AwardData>> CanWishAward;
	/// <summary>
	/// 许愿树下的个人奖励数据
	/// </summary>
	public Dictionary<string, WishAwardData> SubAwardDic;
	public Dictionary<eWishItemType, MyWishData> MyWishRewardData;
	/// <summary>
	/// 许愿树全局的奖励数据
	/// </summary>
	public Dictionary<string, WishGlobalAwardData> GlobalAwardDic;
	public Dictionary<string, PresentGiftData> PresentDataDic;
	public Dictionary<eWishItemType, string> WishTypeDic;
	/// <summary>
	/// Global thresholds already claimed; grown by GetGlobalReward and read by
	/// WishGlobalAwardData.isAlreadyGet.
	/// </summary>
	public List<int> AllGettedWishVal;
	/// <summary>
	/// Personal thresholds already claimed; grown by GetSubReward and read by
	/// WishAwardData.isAlreadyGet.
	/// </summary>
	public List<int> OwnGettedWishVal;
	public int OwnCurWishVal;
	public int AllCurWishVal;
	public ActivityData ActData;
	/// <summary>
	/// Indexed by wish type number minus one, as UpdateMyWishData shows; CheckRed scans every slot.
	/// </summary>
	public eWishState[] WishState;
	public string WTime;
	
	/// <summary>
	/// Returns without a request for an unknown id or an already claimed condition. Mode 0 asks for
	/// the personal award, while GetGlobalReward uses 1.
	/// </summary>
	public void GetSubReward(string itemID,CallBack call){
		WishAwardData rewardData = null;
		if( ! SubAwardDic.TryGetValue(itemID, out rewardData)){
			return;
		}
		if(rewardData.isAlreadyGet){
			return;
		}
		if(OwnGettedWishVal.Contains(rewardData.condition)){
			return;
		}
		GameNetBase.getNet<WishTreeNet> ().GetWishValAward (rewardData.condition, 0, delegate(List<AwardData> awardList) {
			// The guarded add keeps each threshold in the list at most once.
			if(!OwnGettedWishVal.Contains(rewardData.condition))
				OwnGettedWishVal.Add(rewardData.condition);
			// The tier's reward list is replaced by what the server granted.
			SubAwardDic[itemID].rewardList = awardList;
			if(call != null){
				call();
			}
		});
	}

	/// <summary>
	/// Sends the type number and the item's sid. On success it adds or replaces the entry for that
	/// type, which resets the claimed flag to false.
	/// </summary>
	public void AddMyWishReward(eWishItemType itemType , AwardData  awardData , CallBack call){
		if (itemType == eWishItemType.None) {
			return ;
		}
		if(awardData == null){
			return;
		}

		GameNetBase.getNet<WishTreeNet> ().SetWishItem ((int)itemType, awardData.mItemData.sid.ToInt(), delegate {
			MyWishData  myWishData= new MyWishData(){
				isAlreadyGet = false,
				awardData = awardData
			};
			if(MyWishRewardData.ContainsKey(itemType))
				MyWishRewardData[itemType] = myWishData;
			else
				MyWishRewardData.Add(itemType,myWishData);

			if(call != null){
				call();
			}
		});

	}

	/// <summary>
	/// Before any request, the bag must hold at least the gift's count; for example, a gift of 3
	/// with 2 in the bag shows a tip and sends nothing. On success the items are removed locally
	/// and the gift's wishValue is added to OwnCurWishVal.
	/// </summary>
	public void PresentWishReward(eWishItemType type , string itemID ,CallBack call){
		if(string.IsNullOrEmpty(itemID)){
			return ;
		}

		PresentGiftData presentData = null ;
		if(!PresentDataDic.TryGetValue(itemID , out presentData)){
			return ;
		}
		BagModel bagModel = BagModel.inst;
		ItemData itemData =	bagModel.GetItemBySid (presentData.awardData.mItemData.sid);
		if (itemData == null || itemData.count < presentData.awardData.mItemData.count) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("tips_consumeNotEnough"));
			return;
		}

		GameNetBase.getNet<WishTreeNet> ().SendWishItem (presentData.userData.Uid, presentData.awardData.mItemData.sid.ToInt(), (int)type , delegate {
			RemoveBagItem(presentData.awardData.mItemData.sid , presentData.awardData.mItemData.count);
			OwnCurWishVal += presentData.wishValue;
			if(call != null){
				call();
			}
		});
	}

	/// <summary>
	/// Requires an existing wish for the type. The server's reward then overwrites the stored award
	/// and marks it claimed.
	/// </summary>
	public void GetGiftReward(eWishItemType itemType, CallBack call){
		if (itemType == eWishItemType.None) {
			return ;
		}

		MyWishData myWishData = null;
		if(!MyWishRewardData.TryGetValue(itemType , out myWishData)){
			return ;
		}
		
		GameNetBase.getNet<WishTreeNet> ().GetWishItem ((int)itemType, delegate(AwardData  rewardData ) {
			MyWishRewardData[itemType].awardData = rewardData;
			MyWishRewardData[itemType].isAlreadyGet = true;

			if(call != null){
				call();
			}
		});
	}
	
	/// <summary>
	/// Unlike GetSubReward, this does not check the claimed list before sending.
	/// </summary>
	public void GetGlobalReward(string itemID , CallBack call){
		if(string.IsNullOrEmpty(itemID)){
			return ;
		}
		
		WishGlobalAwardData globalRewardData = null;
		if(!GlobalAwardDic.TryGetValue(itemID , out globalRewardData)){
			return ;
		}
		GameNetBase.getNet<WishTreeNet>().GetWishValAward (globalRewardData.globalCondition, 1, delegate(List<AwardData> awardList) {
			if(!AllGettedWishVal.Contains(globalRewardData.globalCondition))
				AllGettedWishVal.Add(globalRewardData.globalCondition);
			GlobalAwardDic[itemID].rewardList = awardList;
			if(call != null){
				call();
			}
		});
	}
	
	/// <summary>
	/// Returns null, with a log, for None, a missing type or an empty list. Otherwise it returns
	/// the stored list itself, so changes made by a caller reach the model.
	/// </summary>
	public List<AwardData> GetCanWishData(eWishItemType type){
		List<AwardData> candidates = null;
		if (type == eWishItemType.None) {
			Log.l(string.Format("Invalid eWishItemType: {0} ", type));
			return null;
		} 
		if ( ! CanWishAward.TryGetValue (type, out candidates)) {
			Log.l(string.Format("Can`t find data wish {0} in CanWishAwardDic", type));
			return null;
		}
		if (candidates == null || candidates.Count <= 0) {
			Log.l(string.Format("Can`t find data wish {0} in CanWishAwardDic", type));
			return null;
		}
		return candidates;
	}
	
	public AwardData GetCurrentMyWishData(eWishItemType type){
		if (type == eWishItemType.None) {
			Log.l(string.Format("Invalid eWishItemType: {0} ", type));
			return null;
		} 
		MyWishData myWishData = null;
		if ( ! MyWishRewardData.TryGetValue (type, out myWishData)  ) {
			Log.l(string.Format("Can`t find data wish {0} in MyWishRewardData", type));
			return null;
		}
		if (myWishData == null) {
			Log.l(string.Format("Can`t find data wish {0} in MyWishRewardData", type));
		}
		return myWishData.awardData;
	}
	
	/// <summary>
	/// Yields an empty string, never null, when the type is None or has no name.
	/// </summary>
	public string GetWishTypeNameWithType(eWishItemType type){
        string titleName = string.Empty;
        if (type == eWishItemType.None) {
            return string.Empty;
        }
        if (!WishTypeDic.TryGetValue(type, out titleName)) {
            return string.Empty;
        }
        return titleName;
    }

	/// <summary>
	/// Only forwards the type to RefreshWishList and runs call when it completes; no field here is
	/// changed by it.
	/// </summary>
	public void UpdatePresentData(eWishItemType type, CallBack call) {
		if (type == eWishItemType.None) {
			return;
		}
		GameNetBase.getNet<WishTreeNet> ().RefreshWishList ((int)type, delegate {
			if(call != null){
				call();
			}
		});
	}
	/// <summary>
	/// Overwrites AllCurWishVal with the server's global total before running call.
	/// </summary>
	public void UpdateGloabalWishValue(CallBack call){
		GameNetBase.getNet<WishTreeNet>().GetAllWishVal (delegate(int  wishValue) {
			AllCurWishVal = wishValue;
			if(call != null){
				call();
			}
		});
	}

	/// <summary>
	/// type is 1-based: 2 maps to the Second key and sets WishState[1]. The dictionary indexer
	/// throws if that type has no entry yet.
	/// </summary>
	public void UpdateMyWishData(int type , string name){
		MyWishRewardData [GetWishTypeWishInt (type)].userName = name;
		WishState [type - 1] = eWishState.get;
	}
	/// <summary>
	/// Only the four configuration tables are emptied; chosen wishes, names, claimed lists, values
	/// and WishState are kept.
	/// </summary>
	public void Clear(){
		CanWishAward.Clear ();
		SubAwardDic.Clear ();
		GlobalAwardDic.Clear ();
		PresentDataDic.Clear ();
	}
	//检查红点
	public bool CheckRed ()
	{
		// Any slot in the reach or get state is enough on its own.
		for (int i = 0; i < WishState.Length; i++) {
			if(WishState[i] == eWishState.reach || WishState[i] == eWishState.get)
				return true;
		}
		foreach (KeyValuePair<string, WishAwardData> item in SubAwardDic) {
			// For example, with OwnCurWishVal 150, an unclaimed tier at 100 counts as waiting.
			if(!item.Value.isAlreadyGet && OwnCurWishVal >= item.Value.condition)
				return true;
		}
		foreach (KeyValuePair<string, WishGlobalAwardData> item in GlobalAwardDic) {
			// A global tier needs both the player's own value and the global total to meet their
			// thresholds.
			if(!item.Value.isAlreadyGet && OwnCurWishVal >= item.Value.userCondition && AllCurWishVal >= item.Value.globalCondition)
				return true;
		}	
		return false;
	}
	
	/// <summary>
	/// Open while start plus operationTime is later than now. With start 1000 and operationTime
	/// 500, now 1400 is open, but now 1500 is not, because the comparison is strict.
	/// </summary>
	public bool IsOpen{
		get{
			if(ActData == null) return false;
			long now = STime.getNowUnixTime();
			if(ActData.startTime + ActData.operationTime > now)
				return true;
			return false;
		}
	}

	void RemoveBagItem (string sid , int count)
	{
		BagModel.inst.RemoveItem(sid, count);
	}
	/// <summary>
	/// Maps 1 to 5 onto First to Fifth; any other number gives None.
	/// </summary>
	public eWishItemType GetWishTypeWishInt (int index)
	{
		switch (index) {
		case 1:
			return eWishItemType.First;
		case 2:
			return eWishItemType.Second;
		case 3:
			return eWishItemType.Third;
		case 4:
			return eWishItemType.Fourth;
		case 5:
			return eWishItemType.Fifth;
		default:
			return eWishItemType.None;
		}
	}
	
}
