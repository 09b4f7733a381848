/*
 * Tracks a seven-day activity whose entries are keyed by id and unlocked one day at a time. Day
 * numbers are counted from the player's first login. Server updates arrive through RefreshData,
 * which stores each entry's progress count and state and then runs CheckState to promote the entry
 * to state 1 when its goal is met. State 2 means the entry is finished and is never re-evaluated.
 * The icon badge, the per-day and per-type queries, and the two CheckBtn overloads all read and
 * promote those same shared entry objects. CheckBtn lays out a list item's button and OnGo routes
 * the player to the screen where a goal can be advanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActivitySevenDayModel : BaseModel,IIconTips
{
	/// <summary>
	/// Unreferenced in the code shown; the day counting below does not read it.
	/// </summary>
	public const int SEVEN_DAT=7;

	private List<ActivitySevenDayData> actSevenDayDataList;

	/// <summary>
	/// Public and never written by this class; any filling is done by callers.
	/// </summary>
	public List<int> finallyAward=new List<int>();

	private List<AwardData> awards;

	/// <summary>
	/// Incremented once for each completion confirmed through the non-exchange path of the
	/// four-argument CheckBtn.
	/// </summary>
	public int finallyMax;

	/// <summary>
	/// Lazily filled cache for KeeppingSeconds; zero means not loaded yet.
	/// </summary>
	private long keeppingSeconds=0;

	/// <summary>
	/// Resolved through Facade on every access, keyed by the controller type, rather than held in a
	/// static field.
	/// </summary>
	public static ActivitySevenDayModel inst
    {
        get
        {
			return Facade.getModuleModel<ActivitySevenDayController,ActivitySevenDayModel>();
        }
	}

	public List<ActivitySevenDayData> ActSevenDayDataList 
	{
		get{return actSevenDayDataList;}
	}

	public List<AwardData> Awards
	{
		get{return awards;}
	}


	/// <summary>
	/// Returns 1 as soon as any entry of an already-open day is in state 1, else 0. States are
	/// promoted along the way, so calling this has side effects on the shared entries. For type
	/// "5", an entry not yet finished is forced to state 1 once UserInfoModel.RMB reaches the
	/// amount in consume[0][2], e.g. a cost of 300 with RMB 320 lights the badge. Entries with a
	/// null baseData are skipped.
	/// </summary>
	public int GetIconShowTips(params object[] args)
	{
		int value=0;
		for(int i=0;i<actSevenDayDataList.Count;i++)
		{
			if(actSevenDayDataList[i].baseData!=null&&OnIsActivityOpen(actSevenDayDataList[i].baseData.day))
			{
				if(actSevenDayDataList[i].baseData.type.Equals("5"))
				{
					if(actSevenDayDataList[i].state!=2&&actSevenDayDataList[i].baseData.consume[0][2].ToInt()<=UserInfoModel.inst.RMB)
					{
						actSevenDayDataList[i].state=1;
					}
				}
				if(actSevenDayDataList[i].state==0)
					CheckState(actSevenDayDataList[i]);

				if(actSevenDayDataList[i].state==1)
				{
					value=1;
					break;
				}
			}
		}
		return value;
	}

	/// <summary>
	/// Always true, so the icon's visibility never depends on activity data.
	/// </summary>
	public bool IsVisible()
	{
		return true;
	}

	

	public ActivitySevenDayModel()
	{
		actSevenDayDataList = new List<ActivitySevenDayData> ();
		awards=new List<AwardData>();
	}

	/// <summary>
	/// Returns the first entry whose smallType is "13" on the given day, or null if there is none;
	/// baseData must be set on every entry scanned.
	/// </summary>
	public ActivitySevenDayData GetActivitySevenDayDataByToDay(int day)
	{
		ActivitySevenDayData value = null;
		for(int i=0;i<actSevenDayDataList.Count;i++)
		{
			if(actSevenDayDataList[i].baseData.smallType.Equals("13")&&actSevenDayDataList[i].baseData.day.Equals(day))
			{
				value=actSevenDayDataList[i];
				break;
			}
		}
		return value;
	}

	/// <summary>
	/// Filters by type and day, then sorts by stateSort, then needNum[0], then needNum[1] (0 when
	/// absent). LINQ OrderBy is stable, so ties keep list order. Example: two entries with equal
	/// stateSort and needNum [3] and [3,5] sort [3] first, because its third key is 0.
	/// </summary>
	public List<ActivitySevenDayData> GetActivitySevenDayDataByType(string type,int day)
	{
		List<ActivitySevenDayData> value = new List<ActivitySevenDayData>();
		for(int i=0;i<actSevenDayDataList.Count;i++)
		{
			if(actSevenDayDataList[i].baseData.type.Equals(type)&&actSevenDayDataList[i].baseData.day.Equals(day))
			{
				value.Add(actSevenDayDataList[i]);
			}
		}
		value=value.OrderBy(o=>o.stateSort).ThenBy(o=>o.baseData.needNum[0]).ThenBy(o=>{
			int n=0;
			if(o.baseData.needNum.Length>1){
				n=o.baseData.needNum[1];
			}
			return n;
		}).ToList();
		return value;
	}

	/// <summary>
	/// Linear lookup by id that returns the first match or null; sid must not be null because
	/// Equals is called on it.
	/// </summary>
	public ActivitySevenDayData GetAcitivitySevenDayDataBySid(string sid)
	{
		ActivitySevenDayData value = null;
		for(int i=0;i<actSevenDayDataList.Count;i++)
		{
			if(sid.Equals(actSevenDayDataList[i].id))
			{
				value=actSevenDayDataList[i];
				break;
			}
		}
		return value;
	}

	/// <summary>
	/// 获得当天 所有类型的 数据
	/// </summary>
	/// <returns>The activity seven day data by day.</returns>
	/// <param name="day">Day.</param>
	public List<ActivitySevenDayTypeConfig> GetActivitySevenDayDataByDay(int day)
	{
		List<ActivitySevenDayTypeConfig> value=new List<ActivitySevenDayTypeConfig>();
		for(int i=0,len=actSevenDayDataList.Count;i<len;i++)
		{
			ActivitySevenDayData temp=actSevenDayDataList[i];
			if(temp!=null&&temp.baseData!=null&&temp.baseData.day==day)
			{
				ActivitySevenDayTypeConfig atdata =Config.getConfig ("ActivitySevenDayTypeConfig") [temp.baseData.type] as ActivitySevenDayTypeConfig;

				if (!value.Contains (atdata)&&!temp.baseData.smallType.Equals("13")) {
					value.Add (atdata);
				}
			}
		}
		return value;
	}
	/// <summary>
	/// True if any type shown for that day has a claimable entry. When none does, type "5" is
	/// checked as well, since it may not be covered by the type list.
	/// </summary>
	public bool CheckHasAwardByDay(int day)
	{
		bool value = false;
		List<ActivitySevenDayTypeConfig> tcf = GetActivitySevenDayDataByDay (day);
		if (tcf == null) {
			value = false;
		}
		for(int i=0;i<tcf.Count;i++)
		{
			if(tcf[i]!=null) {
				if (CheckHasAwardByTypeAndDay (tcf [i].type, day)) {
					value = true;
					break;
				}
            }
        }
		if (!value)
			value = CheckHasAwardByTypeAndDay ("5", day);
		return value;
	}

	/// <summary>
	/// Days up to and including NowDay count as open, so on day 3, days 1 to 3 are open.
	/// </summary>
	public bool OnIsActivityOpen(int day)
	{
		return day<=NowDay;
	}


	/// <summary>
	/// Mirrors the badge logic of GetIconShowTips for a single type and day. Entries are visited in
	/// the sorted order of GetActivitySevenDayDataByType, and promotion to state 1 is written back
	/// to the shared entries.
	/// </summary>
	public bool CheckHasAwardByTypeAndDay(string type ,int day)
	{
		bool value = false;
		List<ActivitySevenDayData> list = GetActivitySevenDayDataByType (type, day);
		for(int i=0;i<list.Count;i++)
		{
			if(type.Equals("5"))
			{
				if(list[i].state!=2&&list[i].baseData.consume[0][2].ToInt()<=UserInfoModel.inst.RMB)
				{
					list[i].state=1;
				}
			}
			if(list[i].state==0)
				CheckState(list[i]);
			if(list[i].state==1)
			{
				value=true;
				break;
			}
		}
		return value;
	}

     

    /// <summary>
    ///数据更新
    /// </summary>
    public void RefreshData(string sid, int num = 0, int state = 0)
	{
		ActivitySevenDayData temp = null;
		for(int i=0,len=actSevenDayDataList.Count;i<len;i++)
		{
			ActivitySevenDayData tempData=actSevenDayDataList[i];
			if(tempData.id.Equals(sid))
			{
				temp=tempData;
				break;
			}
		}
		if(temp==null)
		{
			temp=new ActivitySevenDayData();
			temp.id=sid;
			actSevenDayDataList.Add(temp);
		}
		temp.num=num;
		temp.state=state;
		CheckState (temp);
	}

	/// <summary>
	/// Only ever raises state to 1 and never lowers it, so a met goal stays claimable until the
	/// server reports otherwise. smallType is parsed with Enum.Parse. A numeric string parses even
	/// if it matches no member, and then no case applies and the state stays unchanged.
	/// </summary>
	private void CheckState(ActivitySevenDayData data)
	{
		if(data.baseData==null)
		{
			Log.error ("活动配置为空");
			return;
		}
		if(data.state==2)
			return;
		ActivitySevenDayType type=(ActivitySevenDayType)Enum.Parse(typeof(ActivitySevenDayType),data.baseData.smallType);
		switch(type)
		{
		case ActivitySevenDayType.Type1:
		case ActivitySevenDayType.Type3:
		case ActivitySevenDayType.Type10:
		case ActivitySevenDayType.Type11:
		case ActivitySevenDayType.Type15:
		case ActivitySevenDayType.Type21:
		case ActivitySevenDayType.Type22:
		case ActivitySevenDayType.Type23:
		case ActivitySevenDayType.Type24:
		case ActivitySevenDayType.Type25:
		case ActivitySevenDayType.Type26:
		case ActivitySevenDayType.Type27:
		case ActivitySevenDayType.Type28:
		case ActivitySevenDayType.Type29:
		case ActivitySevenDayType.Type30:
		case ActivitySevenDayType.Type31:
		case ActivitySevenDayType.Type32:
		case ActivitySevenDayType.Type33:
		case ActivitySevenDayType.Type34:
		case ActivitySevenDayType.Type35:
			// Count goals: e.g. num 8 against needNum[0] 10 keeps the current state, num 10 makes
			// it 1.
			data.state = data.num >= data.baseData.needNum [0] ? 1 : data.state;
			break;
		// These two types compare against the second needNum value instead of the first.
		case ActivitySevenDayType.Type36:
		case ActivitySevenDayType.Type37:
			data.state = data.num >= data.baseData.needNum [1] ? 1 : data.state;
			break;
		// Inverted comparison: the goal is met while num stays at or below needNum[0].
		case ActivitySevenDayType.Type9:
			data.state=data.num<=data.baseData.needNum[0]?1:data.state;
			break;
		case ActivitySevenDayType.Type12:
			// Type12 is an exchange, available while num is below needNum[0], as in CheckBtn.
			data.state=data.num<data.baseData.needNum[0]?1:data.state;
			break;
		// The remaining types read live data from other models rather than num, so their result
		// can change without any server update.
		case ActivitySevenDayType.Type2:
			data.state=LevelModel.inst.CheckLevelPass(data.baseData.needNum[0].ToString())?1:data.state;
			break;
		case ActivitySevenDayType.Type4:
			data.state=(UserInfoModel.inst.Lv>=data.baseData.needNum[0])?1:data.state;
			break;
		case ActivitySevenDayType.Type5:
			data.state=HeroRoleModel.inst.CheckHasEnughRoleByLevel(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		case ActivitySevenDayType.Type6:
			data.state=MicrocosmModel.inst.CheckHeroIllumeCount(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		case ActivitySevenDayType.Type7:
			data.state=ClothModel.Inst.GetActiveCount()>=data.baseData.needNum[0]?1:data.state;
			break;
		case ActivitySevenDayType.Type8:
			data.state=HeroRoleModel.inst.CheckHeroStageCount(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		// Type13 never changes state here; its entries are looked up separately through
		// GetActivitySevenDayDataByToDay.
		case ActivitySevenDayType.Type13:
			break;
		case ActivitySevenDayType.Type14:
			data.state=data.num>=data.baseData.needNum[0]?1:data.state;
			break;
		case ActivitySevenDayType.Type16:
			data.state=MicrocosmModel.inst.CheckHeroFeelUpstageCount(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		case ActivitySevenDayType.Type17:
			data.state=ClothModel.Inst.CheckClothPieceQualityCount(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		case ActivitySevenDayType.Type18:
			data.state=ClothModel.Inst.CheckClothStarCount(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		case ActivitySevenDayType.Type19:
			data.state=HeroRoleModel.inst.CheckRoleIsUpToLvByRoleSid(data.baseData.needNum[0].ToString(),data.baseData.needNum[1])?1:data.state;
			break;
		case ActivitySevenDayType.Type20:
			data.state=HeroRoleModel.inst.CheckHeroStarCount(data.baseData.needNum[0],data.baseData.needNum[1])?1:data.state;
			break;
		}
	}


	/// <summary>
	/// Expects child objects named count, num, get (holding Label) and getted under exChangeItem.
	/// State first sets button and finished-sign visibility and a provisional isOk. The smallType
	/// switch then recomputes isOk from live progress for every listed type, so type 13 and
	/// unlisted types keep the state-based value. Assigning a claim action is left to the
	/// four-argument overload; this one binds only the "go" action or a not-started tip.
	/// </summary>
	public bool CheckBtn(GameObject exChangeItem,ActivitySevenDayData award,bool showTip)
	{
		FUILabel tvExchange=exChangeItem.transform.Find("count").GetComponent<FUILabel>();
		FUILabel tvExchangeCount=exChangeItem.transform.Find("num").GetComponent<FUILabel>();
		FUIButton btnExchange=exChangeItem.transform.Find("get").GetComponent<FUIButton>();
		GameObject finishSign=exChangeItem.transform.Find("getted").gameObject;
		bool isOk = false;
		FUILabel    btn=btnExchange.transform.Find("Label").GetComponent<FUILabel>();
		int type=Utils.StrToInt(award.baseData.smallType);
		switch(award.state)
		{
		case 0:
			btnExchange.SetBttonDisableState(UIButtonColor.State.Normal, false);
			isOk = false;
			finishSign.SetActive(false);
			btnExchange.gameObject.SetActive(true);
			break;
		case 1:
			btnExchange.SetBttonDisableState(UIButtonColor.State.Normal, false);
			isOk=true;
			finishSign.SetActive(false);
			btnExchange.gameObject.SetActive(true);
			break;
		case 2:
			btnExchange.SetBttonDisableState(UIButtonColor.State.Disabled, false);
			tvExchangeCount.gameObject.SetActive(false);
			isOk=false;
			finishSign.SetActive(true);
			btnExchange.gameObject.SetActive(false);
			break;
		}

		// Progress types show "num/need", and the tag around num differs when the goal is not
		// reached. The button reads "get" when met and "go" otherwise.
		tvExchange.text = "[5c3718]" + award.baseData.desc+"[-]";
		switch(type)
		{
		case 1:
		case 3:
			tvExchangeCount.gameObject.SetActive(true);
			isOk=award.num>=award.baseData.needNum[0];
			if (isOk) {
				tvExchangeCount.text="[5c3718]"+award.num+"/"+award.baseData.needNum[0]+"[-]";
				btn.text = Lang.get("get");
			} else {
				tvExchangeCount.text="[92311B]"+award.num+ "[-][5c3718]/"+award.baseData.needNum[0]+"[-]";
				btn.text = Lang.get("go");
			}
			
			break;

		case 15:
			tvExchangeCount.gameObject.SetActive(true);
			isOk = award.num >= award.baseData.needNum[0];
			if (isOk) {
				tvExchangeCount.text = "[5c3718]" + award.num + "/" + award.baseData.needNum[0] + "[-]";
				btn.text = Lang.get("get");
			} else {
				tvExchangeCount.text = "[92311B]" + award.num + "[-][5c3718]/" + award.baseData.needNum[0] + "[-]";
				btn.text = Lang.get("go");
			}
			
			break;
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
			tvExchangeCount.gameObject.SetActive(true);
			isOk=award.num>=award.baseData.needNum[0];
			if(isOk)
			{
				tvExchangeCount.text="[5c3718]"+award.num+"/"+award.baseData.needNum[0]+"[-]";
				btn.text = Lang.get("get");
			}
			else
			{
				tvExchangeCount.text="[92311B]"+award.num+ "[-][5c3718]/"+award.baseData.needNum[0]+"[-]";
				btn.text = Lang.get("go");
			}
			break;
		// As in CheckState, types 36 and 37 measure against needNum[1].
		case 36:
		case 37:
            tvExchangeCount.gameObject.SetActive(true);
			isOk=award.num>=award.baseData.needNum[1];
			if(isOk)
			{
				tvExchangeCount.text="[5c3718]"+award.num+"/"+award.baseData.needNum[1]+"[-]";
				btn.text = Lang.get("get");
			}
			else
			{
				tvExchangeCount.text="[92311B]"+award.num+ "[-][5c3718]/"+award.baseData.needNum[1]+"[-]";
				btn.text = Lang.get("go");
			}
			break;
		case 2:
			isOk=LevelModel.inst.CheckLevelPass(award.baseData.needNum[0].ToString());
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			LevelConfig lconfig =Config.getConfig ("LevelConfig") [award.baseData.needNum [0].ToString ()] as LevelConfig;
			tvExchange.text = "[5c3718]" + award.baseData.desc+"[-]";
			break;
		case 4:
			isOk=(UserInfoModel.inst.Lv>=award.baseData.needNum[0]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 5:
			isOk=HeroRoleModel.inst.CheckHasEnughRoleByLevel(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text =  Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 6:
			isOk=MicrocosmModel.inst.CheckHeroIllumeCount(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 7:
			isOk=ClothModel.Inst.GetActiveCount()>=award.baseData.needNum[0];
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text =Lang.get("go");
			}
			break;
		case 8:
			isOk=HeroRoleModel.inst.CheckHeroStageCount(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 9:
			isOk = award.num <= award.baseData.needNum [0];
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 10:
		case 11:
		case 14:
			isOk = award.num>= award.baseData.needNum[0];
			tvExchangeCount.gameObject.SetActive(false);
			if (isOk) {
				btn.text = Lang.get ("get");
			} else {
				btn.text = Lang.get ("go");
			}
			break;
		// Exchange entries show the remaining count, e.g. needNum[0] 5 and num 2 gives "3/5" and
		// allows exchange. The count label stays hidden, and its text is merged into the
		// description line instead.
		case 12:
			tvExchangeCount.gameObject.SetActive(false);
			isOk=award.num<award.baseData.needNum[0];
			if (isOk) {
				tvExchangeCount.text="[5c3718]"+(award.baseData.needNum [0] - award.num) + "/" + award.baseData.needNum [0]+"[-]";
				btn.text = Lang.get ("tips_exchange");
			} else {
				tvExchangeCount.text="[92311B]"+(award.baseData.needNum [0] - award.num) + "[-][5c3718]/" + award.baseData.needNum [0]+"[-]";
				btn.text = Lang.get ("go");
			}
			tvExchange.text = Lang.get("ScriptLang_74")+tvExchangeCount.text+"[5c3718]）[-]";
			break;
		case 13:
			break;
		case 16:
			isOk=MicrocosmModel.inst.CheckHeroFeelUpstageCount(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 17:
			isOk=ClothModel.Inst.CheckClothPieceQualityCount(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 18:
			isOk=ClothModel.Inst.CheckClothStarCount(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 19:
			isOk=HeroRoleModel.inst.CheckRoleIsUpToLvByRoleSid(award.baseData.needNum[0].ToString(),award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		case 20:
			isOk=HeroRoleModel.inst.CheckHeroStarCount(award.baseData.needNum[0],award.baseData.needNum[1]);
			tvExchangeCount.gameObject.SetActive(false);
			if(isOk)
			{
				btn.text = Lang.get("get");
			}
			else
			{
				btn.text = Lang.get("go");
			}
			break;
		}
		// For a day not yet reached, the count is hidden, and with showTip the button shows a
		// not-started tip.
		if (award.baseData.day > NowDay)
        {
			if (showTip)
			{
	            btnExchange.OnClickCallback = (go) =>
	            {
	                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("activityNoBegin"));
	            };
			}
			tvExchangeCount.gameObject.SetActive(false);
		}
		// When the goal is unmet, this assignment comes after the tip above and replaces it, so
		// the button always routes through OnGo in that case.
		if(!isOk)
			btnExchange.OnClickCallback=(go)=>{
				OnGo(award);
			};
		return isOk;
	}

	/// <summary>
	/// Start is the first-login time, and the end adds headStr of the "time" config entry directly
	/// to it, so headStr is in the same seconds unit as FirstLoginTime. Only year, month and day
	/// appear, joined by localized separators.
	/// </summary>
	public string GetActivityTime()
	{
		DateTime st=Utils.UnixTimeToDateTime(UserInfoModel.inst.FirstLoginTime);
		ActivitySevenDayTypeConfig atdata =Config.getConfig ("ActivitySevenDayTypeConfig") ["time"] as ActivitySevenDayTypeConfig;
		long day= atdata.headStr.ToLong();
		DateTime et=Utils.UnixTimeToDateTime(UserInfoModel.inst.FirstLoginTime+day);
		string time = Lang.get("ScriptLang_75");
		time = time+st.Year+Lang.get("ScriptLang_76")+st.Month+Lang.get("ScriptLang_77")+st.Day+Lang.get("act_FB_week_0");
		time = time + " - ";
		time = time+et.Year+Lang.get("ScriptLang_76")+et.Month+Lang.get("ScriptLang_77")+et.Day+Lang.get("act_FB_week_0");
		return time;
	}

	/// <summary>
	/// Same end point as GetActivityTime, returned as a DateTime.
	/// </summary>
	public DateTime GetLastTimer()
	{
		ActivitySevenDayTypeConfig atdata =GameConfig.get<ActivitySevenDayTypeConfig> ("time");
		long day= atdata.headStr.ToLong();
		DateTime et=Utils.UnixTimeToDateTime(UserInfoModel.inst.FirstLoginTime+day);
		return et;
	}

	/// <summary>
	/// Loads headStr of the "time" entry on first use. A config value of 0 or less is never cached,
	/// so such a value is re-read on every access.
	/// </summary>
	public long KeeppingSeconds
	{
		get
		{
			if(keeppingSeconds<=0)
			{
				ActivitySevenDayTypeConfig atdata=GameConfig.get<ActivitySevenDayTypeConfig>("time");
				keeppingSeconds=atdata.headStr.ToLong();
			}
			return keeppingSeconds;
		}
	}

	/// <summary>
	/// Runs the three-argument layout first and binds a claim action only for a met goal on an
	/// opened day. Exchange entries (type 12) first verify the cost with CheckNeedOk, which shows a
	/// shortage tip. After the server confirms, the cost is deducted locally and the entry is set
	/// to state 2. Other types send a completion request. RefreshData runs before callBack, so the
	/// callback already sees state 2.
	/// </summary>
	public bool CheckBtn(GameObject exChangeItem,ActivitySevenDayData award,bool showTip,CallBack callBack)
	{
		FUIButton btnExchange=exChangeItem.transform.Find("get").GetComponent<FUIButton>();
		bool isOk = CheckBtn (exChangeItem, award, showTip);
		int type=Utils.StrToInt(award.baseData.smallType);
		if(isOk&&award.baseData.day<=NowDay)
		{
			if(type.Equals(12))
			{
				btnExchange.OnClickCallback=(go)=>{
						if(CheckNeedOk(award.baseData.consume))
						{
							GameNetBase.getNet<ActivitySevenDayNet>().OnExchangeSevenDay(award.id.ToInt(),()=>
								{
									ConsumeItem(award.baseData.consume);
									RefreshData(award.id,award.num,2);
									callBack();
								});
						}
				};
			}
			else
			{
				btnExchange.OnClickCallback=(go)=>{
					GameNetBase.getNet<ActivitySevenDayNet>().OnComplettSevenDay(award.id.ToInt(),()=>
						{
							RefreshData(award.id,award.num,2);
							callBack();
							// Runs after callBack, so the callback still sees the previous count.
							finallyMax++;
						});
				};
			}

		}
		return isOk;
	}



	/// <summary>
	/// Each row is read as [goods type, item sid, amount]. Gold and RMB are spent by amount, items
	/// are removed from the bag by sid, and rows of any other type are ignored.
	/// </summary>
	void ConsumeItem(string[][] consumes)
	{
		for (int n = 0; n < consumes.Length; n++) {
			string[] types = consumes[n];
			switch (Utils.StrToInt (types [0])) {
			case (int)Def.GoodsType.GOLD:
				UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.money, types [2].ToInt());
				break;
			case (int)Def.GoodsType.RMB:
				UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, types [2].ToInt());
				break;
			case (int)Def.GoodsType.ITEM:
				BagModel.inst.RemoveItem (types [1], types [2].ToInt());
				break;
			}
		}
	}

	/// <summary>
	/// goTo[0] must be an eEventName member name, or Enum.Parse throws. An optional goTo[1] becomes
	/// the screen argument after per-target unlock checks, and each failed check shows a tip and
	/// returns without navigating. Only level targets also require PVE to be open; if PVE is closed
	/// they do nothing.
	/// </summary>
	public void OnGo(ActivitySevenDayData award)
	{
		eEventName eventName=(eEventName)Enum.Parse(typeof(eEventName),award.baseData.goTo[0]);
		object screenArg = null;
		if(award.baseData.goTo.Length>1)
		{

			// Only a second value of "JY" sets screenArg here; with any other value, LevelShow is
			// later dispatched with no argument.
			if(award.baseData.goTo[0].Equals("LevelShow"))
			{
				if(award.baseData.goTo[1].Equals("JY"))
				{
					screenArg=(LevelStyle)Enum.Parse(typeof(LevelStyle),award.baseData.goTo[1]);
					string chaper = string.Empty;
					if(!LevelModel.inst.CheckJYChaper(out chaper))
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow,chaper);
						return;
					}
				}
			}
			else if(award.baseData.goTo[0].Equals("LevelDescShow"))
			{
				screenArg=award.baseData.goTo[1];
				if(!LevelModel.inst.CheckLevelOpen(screenArg.ToString()))
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("tips_currentChapterNotOpen"),Vector3.zero);
					return;
				}
			}
			else if(award.baseData.goTo[0].Equals("HeroBgShow"))
			{
				GlobalEvent.dispatch(eEventName.LevelClose);
				screenArg=Utils.ObjToInt(award.baseData.goTo[1]);
				if((HeroRoleModel.HeroRoleIndex)screenArg==HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
				{
					FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.SkillPage);
					if (!data.Flag) {
						GlobalEvent.dispatch (eEventName.SmallTipsShow, data.TipStr, UnityEngine.Vector3.zero);
						return;
					}
				}
				if((HeroRoleModel.HeroRoleIndex)screenArg==HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
				{
					FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.ClothPage);
					if (!data.Flag) {
						GlobalEvent.dispatch (eEventName.SmallTipsShow, data.TipStr, UnityEngine.Vector3.zero);
						return;
					}
				}
				if((HeroRoleModel.HeroRoleIndex)screenArg==HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
				{
					FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.MicrocosmoPage);
					if (!data.Flag) {
						GlobalEvent.dispatch (eEventName.SmallTipsShow, data.TipStr, UnityEngine.Vector3.zero);
						return;
					}
				}
			}
		}else if(award.baseData.goTo.Length!=0){
			if (!award.baseData.goTo [0].Equals ("LevelShow")
				&& !award.baseData.goTo [0].Equals ("LevelDescShow") && !award.baseData.goTo [0].Equals("GoldPointingShow"))
			{
				if (award.baseData.goTo [0].Equals ("BossFightViewShow"))
				{
					GlobalEvent.dispatch (eEventName.MainUIClose);
					GlobalEvent.dispatch(eEventName.UserTitleClose);
				}
				GlobalEvent.dispatch (eEventName.LevelClose);
			}
		}
		// Entering the arena closes every open view first, but only when the arena is unlocked.
		bool isArenaOpen = FunOpenManager.GetInstance ().CheckFunOpen(eFunOpenType.Arena);
		if (isArenaOpen && eventName == eEventName.ArenaViewShow) {
			BaseView.closeAllView ();
		}
		bool isPVEOpen = FunOpenManager.GetInstance ().CheckFunOpen(eFunOpenType.PVE);
		bool isLevel = false;
		if (award.baseData.goTo [0].Equals ("LevelShow")
			|| award.baseData.goTo [0].Equals ("LevelDescShow")) {
			isLevel = true;
		}
		if (!isLevel || (isLevel && isPVEOpen)) {
			if (eventName == eEventName.ArenaViewShow) {
				if (!isArenaOpen) {
					FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.Arena);
					GlobalEvent.dispatch (eEventName.SmallTipsShow, data.TipStr, UnityEngine.Vector3.zero);
				} else {
					SyncUiEvent syncEvent = new SyncUiEvent (screenArg);
					GlobalEvent.dispatch (eventName,syncEvent);
					GlobalEvent.dispatch (eEventName.ActivitySevendayClose);
					syncEvent.TryFinish ();
				}
			} else if (eventName == eEventName.HeroBgShow) {
				// Short-circuiting keeps a null screenArg from being cast. The hero screen opens
				// for a null argument or for the JINENG_1, SHENGYI_2 or XIAOYUZHOU_3 index; any
				// other index does nothing.
				if (!(screenArg != null && (HeroRoleModel.HeroRoleIndex)screenArg != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1 && (HeroRoleModel.HeroRoleIndex)screenArg != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2) || (HeroRoleModel.HeroRoleIndex)screenArg == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3) {
					SyncUiEvent syncEvent = new SyncUiEvent (screenArg);
					GlobalEvent.dispatch (eventName, syncEvent);
					GlobalEvent.dispatch (eEventName.ActivitySevendayClose, syncEvent);
					syncEvent.TryFinish ();
				}
			} else if (eventName == eEventName.GuardAthenaIn) {
				FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.GuardianAthena);
				if (!data.Flag) {
					GlobalEvent.dispatch (eEventName.SmallTipsShow, data.TipStr, UnityEngine.Vector3.zero);
					return;
				} else {
					SyncUiEvent syncEvent = new SyncUiEvent (screenArg);
					GlobalEvent.dispatch (eventName, syncEvent);
					GlobalEvent.dispatch (eEventName.ActivitySevendayClose,syncEvent);
					syncEvent.TryFinish ();
				}
			} else if (eventName == eEventName.BossFightViewShow) {
				FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.BossChallenge);
				if (!data.Flag) {
					GlobalEvent.dispatch (eEventName.SmallTipsShow, data.TipStr, UnityEngine.Vector3.zero);
					return;
				} else {
					SyncUiEvent syncEvent = new SyncUiEvent (screenArg);
					GlobalEvent.dispatch (eventName, syncEvent);
					GlobalEvent.dispatch (eEventName.ActivitySevendayClose,syncEvent);
					syncEvent.TryFinish ();
				}
			} else if (eventName == eEventName.LevelShow || eventName == eEventName.LevelDescShow) {
				// A LevelDescShow target passes its goTo[1] value as levelId, with style JY only
				// when that value is "JY" and PT otherwise.
				if (screenArg == null) {
					GlobalEvent.dispatch (eventName);	
				} else {
					GlobalEvent.dispatch (eventName, new LevelShowInfo {
						style = award.baseData.goTo [1].Equals ("JY") ? LevelStyle.JY : LevelStyle.PT,
						levelId = screenArg.ToString()
					});
				}
				GlobalEvent.dispatch (eEventName.ActivitySevendayClose);
			} else {
				GlobalEvent.dispatch (eventName, screenArg);
				GlobalEvent.dispatch (eEventName.ActivitySevendayClose);

			}
		}
	}



    /// <summary>
    /// Each row is [goods type, sid, amount]. Each sufficient row sets isOk, and with showTips the
    /// first short row shows a tip and returns false. Without showTips, a short row is only
    /// skipped, so [enough gold, too few items] still returns true. An empty array, or rows of
    /// unknown types only, returns false.
    /// </summary>
    public bool CheckNeedOk(string[][] needs, bool showTips = true)
    {
        bool isOk = false;
        for (int n = 0, len = needs.Length; n < len; n++)
        {
            string[] need = needs[n];
            switch (Utils.StrToInt(need[0]))
            {
                case (int)Def.GoodsType.GOLD:
                    if (UserInfoModel.inst.Gold >= Utils.StrToLong(need[2]))
                    {
                        isOk = true;
                        // This break only leaves the switch; the loop goes on to the next row.
                        break;
                    }
                    else
                    {
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"));
                            return false;
                        }
                    }
			        break;
                case (int)Def.GoodsType.RMB:
                    if (UserInfoModel.inst.RMB >= Utils.StrToLong(need[2]))
                    {
                        isOk = true;
                        break;
                    }
                    else
                    {
                        if (showTips) { GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB")); return false; }
                    }
			        break;
                case (int)Def.GoodsType.ITEM:
			        ItemData item = BagModel.inst.GetItemBySid(need[1]);
			        if (item != null && item.count >= Utils.StrToInt(need[2]))
			        {
				        isOk = true;
				        break;
			        }
			        else
			        {
				        if (showTips) { GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError")); return false; }
			        }
			        break;
            }
        }
        return isOk;
    }


    /// <summary>
    /// 当前是第几天,比如第3天
    /// </summary>
    public int NowDay
    {
        get
        {
            // Elapsed seconds since first login over 86400, rounded up. 1 second gives day 1,
            // exactly 86400 gives day 1, 86401 gives day 2. A zero or negative difference is
            // clamped to day 1.
            float d = (float)(STime.getNowUnixTime() - UserInfoModel.inst.FirstLoginTime) / (24 * 3600);
            int day = Mathf.CeilToInt(d);
            if (day <= 0) day = 1;
            return day;
        }
    }

    /// <summary>
    /// True until ten full days after first login. This bound is fixed here and is independent of
    /// the "time" config used by GetLastTimer.
    /// </summary>
    public bool CheckOver()
    {
        return STime.getNowUnixTime() <= UserInfoModel.inst.FirstLoginTime + 10 * 24 * 3600;
    }
}
