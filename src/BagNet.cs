/*
 * Handles bag requests (selling items, opening or using boxes, loading the whole storage and
 * buying exp items) and parses hero and item data into BagModel and related models. Each request
 * sets the integer type, from 1 to 4, plus one of several callback fields, and Read branches on
 * type. A reply that is not type 1, 2 or 4 has its hero, goods and equipment keys parsed. After
 * the storage load (type 3), the class requests hero data through UserInfoNet and fires its
 * callback only once ReadSingleData has processed that reply. ReadRoles delegates parts of each
 * hero record to StoleNet, MicrocosmNet, TalentNet, RoleSkinNet and HeroGuardNet.
 */
using System.Collections.Generic;

public class BagNet : GameNetBase
{
	private CallBack<RoleData> onReturnRoleData;
	/// <summary>
	/// Request code read by Read: 1 sell, 2 box use or open, 3 storage load, 4 exp item purchase.
	/// </summary>
	private int type =0;
	private CallBack mCallBack;
	/// <summary>
	/// Shared by BagNetInit and BuyExpItem, and cleared after it fires.
	/// </summary>
	private CallBack initCall;
	/// <summary>
	/// Shared by every type 2 request; receives the reply array.
	/// </summary>
	private CallBack<ErlArray> mUseCallback;

	/// <summary>
	/// Sells the tool item.
	/// </summary>
	/// <param name="items">Items.</param>
	/// <param name="onSellFinish">On sell finish.</param>
	public void SellToolItem(Dictionary<string, int> items, CallBack onSellFinish)
	{
		type =1;
		mCallBack = onSellFinish;
		ErlKVMessage mKvMsg = new ErlKVMessage("/sgame/storage/sell_prop");
		
		string str = null;
		
		// Builds a flat "sid,count" list: with {"101": 2, "205": 1} the string becomes
		// "101,2,205,1". The first pair is appended to null, which C# string concatenation treats
		// as empty.
		foreach (var item in items)
		{
			if (str == null)
				str += item.Key + "," + item.Value;
			else
				str += "," + item.Key + "," + item.Value;
		}
		
		mKvMsg.addValue("props", new ErlString(str));
		
		Access(mKvMsg);
	}
	
	/// <summary>
	/// Ons the use treasure box.
	/// </summary>
	/// <param name="sid">Arg 1.</param>
	/// <param name="count">Arg 2.</param>
	/// <param name="onUseScuess">On scuess.</param>
	public void OnUseTreasureBox(string sid, int count, CallBack<ErlArray> onUseScuess)
	{
		mUseCallback = onUseScuess;
		type =2;
		ErlKVMessage kvMsg = new ErlKVMessage("/sgame/storage/use");
		kvMsg.addValue("sid", new ErlInt(Utils.StrToInt(sid)));
		kvMsg.addValue("num", new ErlInt(count));
		
		Access(kvMsg);
	}

	/// <summary>
	/// Opens the select box.
	/// </summary>
	/// <param name="sid">Sid.</param>
	/// <param name="onOpenSelectScuess">On open select scuess.</param>
	public void OnOpenSelectBox(string sid, CallBack<ErlArray> onOpenSelectScuess)
	{
		mUseCallback = onOpenSelectScuess;
		type = 2;
		ErlKVMessage kvMsg = new ErlKVMessage("/sgame/storage/open_select_box");
		kvMsg.addValue("sid", new ErlInt(Utils.StrToInt(sid)));
		
		Access(kvMsg);
	}

	/// <summary>
	/// Ons the use select box.
	/// </summary>
	/// <param name="sid">Sid.</param>
	/// <param name="select_index">Select_index.</param>
	/// <param name="boxNum">Box number.</param>
	/// <param name="onUseSelectBox">On use select box.</param>
	public void OnUseSelectBox(string sid, string select_index, int boxNum,CallBack<ErlArray> onUseSelectBox)
	{
	    mUseCallback = onUseSelectBox;
		type = 2;
		// Same route as OnUseTreasureBox, with the chosen index added under "select_index".
		ErlKVMessage kvMsg = new ErlKVMessage("/sgame/storage/use");
		kvMsg.addValue("sid", new ErlInt(Utils.StrToInt(sid)));
		kvMsg.addValue("select_index", new ErlString(select_index));
		kvMsg.addValue("num", new ErlInt(boxNum));
		Access(kvMsg);
	}
	
	/// <summary>
	/// Inits the bag net.
	/// </summary>
	/// <param name="call">Call.</param>
	public void BagNetInit(CallBack call)
	{
		type =3;
		initCall = call;
		ErlKVMessage kvMsg = new ErlKVMessage("/sgame/storage/get");	
		Access(kvMsg);
	}

	/// <summary>
	/// Buys the exp item.
	/// </summary>
	/// <param name="sid">Sid.</param>
	/// <param name="num">Number.</param>
	/// <param name="call">Call.</param>
	public void BuyExpItem(string sid, int num, CallBack call)
	{
		type =4;
		initCall = call;

		int itemSid = 0;
		// A sid that does not parse as an integer is sent as 0.
		int.TryParse(sid, out itemSid);
		ErlKVMessage kvMsg = new ErlKVMessage("/sgame/appoint_buy/appoint_buy");
		kvMsg.addValue("sid", new ErlInt(itemSid));
		kvMsg.addValue("num", new ErlInt(num));
		Access(kvMsg);
	}

	/// <summary>
	/// Reads the roles.
	/// 读取英雄信息(包括英雄的天赋 技能, 和英雄的基本信息)
	/// </summary>
	/// <param name="obj">Object.</param>
	public void ReadRoles(object obj)
	{
		// Requires the exact runtime type ErlArray, so null or any other value does nothing.
		if (obj != null && obj.GetType() == typeof(ErlArray))
		{
			ErlArray roleArr = obj as ErlArray;
			
			if ( roleArr.Value != null )
			{
				int lv = 0;
				// Cleared once before the loop, not once per hero.
				HeroGuardModel.Inst.HeroGuardSkillDic.Clear();
				for (int i = 0; i < roleArr.Value.Length; i++)
				{
					var erlRoleInfo = roleArr.Value[i] as ErlArray;
					
					string sid = erlRoleInfo.Value[0].getValueString();

					int count = Utils.StrToInt(erlRoleInfo.Value[1].getValueString());
					// Heroes rejected by BagModel.inst.ContainNeedHero are skipped before their
					// skills, equipment or extra data are parsed.
					if(!BagModel.inst.ContainNeedHero(sid))
					{
						continue;
					}

					lv += count;


					List<string> skillIds = new List<string> ();
					List<int> skillLvs = new List<int> ();

					ErlArray skills = erlRoleInfo.Value [6] as ErlArray;
					// Each skill entry is either a list of [id, level] pairs or a single [id,
					// level] pair. Empty entries and single pairs whose id is "0" are left out,
					// and ids and levels are kept in matching order.
					for(int j = 0; j < skills.Value.Length; j ++)
					{
						ErlArray curSkill = skills.Value[j] as ErlArray;
						if(curSkill.Value.Length == 0)
							continue;
						
						if(curSkill.Value[0] is ErlArray)
						{
							for(int k = 0; k < curSkill.Value.Length; k++)
							{
								ErlArray tem = ((skills.Value[j] as ErlArray).Value[k] as ErlArray);
								skillIds.Add(tem.Value[0].getValueString());
								skillLvs.Add(Utils.StrToInt(tem.Value[1].getValueString()));
							}
						}else
						{
							string str = curSkill.Value[0].getValueString();
							if(str != "0")
							{
								skillIds.Add(curSkill.Value[0].getValueString());
								skillLvs.Add(Utils.StrToInt(curSkill.Value[1].getValueString()));
							}
						}
					}

					// Each equipment entry is [equip sid, slot]. Slot numbers are 1-based, so slot
					// 3 fills equips[2], and slots not listed stay null.
					string[] equips = new string[8];
					ErlArray pp = erlRoleInfo.Value[8] as ErlArray;
					for(int j = 0; j < pp.Value.Length; j ++)
					{
						ErlArray huoban = pp.Value[j] as ErlArray;
						equips[Utils.StrToInt(huoban.Value[1].getValueString()) - 1] = huoban.Value[0].getValueString();
					}

                    int stage = 0;
                    var crossQualifyProgress = new Dictionary<string, byte>();
                    // Element 15 exists only in longer replies, and both this and element 16 are
                    // guarded by length checks, as are elements 13 and 14.
                    if (erlRoleInfo.Value.Length > 15)
                    {
                        var crossQualify = erlRoleInfo.Value[15] as ErlArray;
                        // A non-empty element 15 is [progress keys, stage]. Every key starts with
                        // progress 0, and a repeated key would make Dictionary.Add throw.
                        if (crossQualify.Value.Length != 0)
                        {
                            var progressArray = crossQualify.Value[0] as ErlArray;
                            for (var j = 0; j < progressArray.Value.Length; j++)
                                crossQualifyProgress.Add(progressArray.Value[j].getValueString(), 0);
                            stage = crossQualify.Value[1].getValueString().ToInt();
                        }
                    }

					var roleData = new RoleData(sid,
					                            Utils.StrToInt(erlRoleInfo.Value[2].getValueString()),	// pos
					                            Utils.StrToInt(erlRoleInfo.Value[3].getValueString()),  // exp
					                            Utils.StrToInt(erlRoleInfo.Value[4].getValueString()),  // hp
					                            Utils.StrToInt(erlRoleInfo.Value[5].getValueString()),  // rage
					                            skillIds.ToArray(),										// skills
					                            skillLvs.ToArray(),
					                            equips,
					                            Utils.StrToInt(erlRoleInfo.Value[7].getValueString()),  // pos2
					                            Utils.StrToInt(erlRoleInfo.Value[12].getValueString()), // breaknum
					                            count,                                                  // lv
                                                stage,                                                  // stage
					                            true,
					                            false
					                            );
				    roleData.AddQualificationsProgress = crossQualifyProgress;

					BagModel.inst.InitBagRoleData(roleData);

					// Deferred parse of the hero's microcosm data, handed to StoleNet rather than
					// run here.
					CallBack call = () =>
					{
						GameNetBase.getNet<MicrocosmNet>().ResolveRoleMic(sid, erlRoleInfo, false, null);
					};

					// Element 11 is passed only when it is present and is an array; otherwise
					// StoleNet gets null together with the same continuation.
					if (erlRoleInfo.Value.Length >= 12 && (erlRoleInfo.Value [11] is ErlArray)) {
						ErlArray st1 = erlRoleInfo.Value [11] as ErlArray;
						GameNetBase.getNet<StoleNet> ().PraseRoleStoleData (sid, st1, call);
					} else {
						GameNetBase.getNet<StoleNet> ().PraseRoleStoleData (sid, null,  call);
					}

					if(erlRoleInfo.Value.Length > 13) // 有天赋信息
					{
						ErlArray talentArr = erlRoleInfo.Value[13] as ErlArray;
						// Talent data is forwarded only when element 13 is a non-empty array.
						if(talentArr!= null && talentArr.Value.Length != 0){	
							GameNetBase.getNet<TalentNet>().ReadRoleTalent(sid, talentArr);	
						}
					}

					if(erlRoleInfo.Value.Length > 14) // 有皮肤信息
					{
						GameNetBase.getNet<RoleSkinNet>().GetRoleSkin(sid, erlRoleInfo.Value[14] as ErlArray);
					}

					if (erlRoleInfo.Value.Length > 16) // 有契约信息
					{
						GameNetBase.getNet<HeroGuardNet>().ParseInitData(sid, erlRoleInfo.Value[16] as ErlArray);
					}	
				}
			}
		}
	}

	/// <summary>
	/// 读取物品信息
	/// </summary>
	/// <param name="arr">Arr.</param>
	/// <param name="isEquip">If set to <c>true</c> is equip.</param>
	private void readItems(ErlArray arr, bool isEquip)
	{
		// Only a goods read (isEquip false) resets the guard artifice collections before items are
		// added; an equipment read keeps them.
		if (!isEquip) {
			HeroGuardModel.Inst.HadOwnArtifice.Clear ();
			HeroGuardModel.Inst.HadOwnArtificeDic.Clear();
		}
		
		for (int i = 0; i < arr.Value.Length; i++)
		{
			ErlArray erlItemInfo = (ErlArray)arr.Value[i];
			string sid = erlItemInfo.Value[0].getValueString();
			int count = Utils.StrToInt(erlItemInfo.Value[1].getValueString());
			var itemConfig = Config.get<ItemConfig>(sid);
			// Each entry is [sid, count]. A sid without an ItemConfig is logged and skipped, and
			// items of child type GuardArtifice are also given to HeroGuardModel.
			if (itemConfig != null)
			{
				//add itemData into bag
				var itemData = new ItemData(sid);
				itemData.count = count;
				BagModel.inst.InitBagItemData(itemData);

				if (itemConfig.childType == ItemChildType.GuardArtifice)
				{	
					HeroGuardModel.Inst.AddItem(itemData);
				}
			}
			else
			{
				Log.error("There is not an ItemConfig with the Sid " + sid);
			}
		}
	}

	public override void Read(ErlKVMessage value)
	{
		base.Read (value);

		if (type == 1) {
			//出售东西
			var result = value.getValue ("msg");
			if (result != null && result.getValueString () == "ok") {
				if (mCallBack != null)
					mCallBack ();
			}
		} else if (type == 2) {
			//使用宝箱
			//将结果传给背包系统

			ErlType result = value.getValue("msg");
			// Known error codes return without calling mUseCallback; any other reply is passed on
			// as an ErlArray.
			var restulStr = result.getValueString();
			if( restulStr == "pve_limit")
			{
				return ;
			}
			else if( restulStr == "prop_error")
			{
				return ;
			}
			else if( restulStr == "prop_not_enough")
			{
				return ;
			}
			else if( restulStr == "box_award_error")
			{
				return ;
			} 
			else
			{
				var result1 = value.getValue("msg") as ErlArray;
				if (mUseCallback != null)
					mUseCallback(result1);
			}
		} else if (type == 4) {
			// The callback fires only for Cmd "r_ok" with message "ok", and is cleared so it runs
			// once.
			if (value.Cmd == "r_ok") {
				ErlType erltype = value.getValue ("msg");
				var str = erltype.getValueString ();
				if (str == "ok") {
					if (initCall != null) {
						initCall();
						initCall = null;
					}

				}
			}

		}
		else if (value.Key != null && value.Value != null) {

			// Reached for type 3, and for any type other than 1, 2 and 4, when the reply has keys
			// and values; the key list decides which of hero, goods and equipment are parsed.
			if (value.Key.Contains ("hero")) {
				ReadRoles (value.getValue ("hero"));
			}

			if (value.Key.Contains ("goods")) {
				readItems ((ErlArray)value.getValue ("goods"), false);
			}

			if (value.Key.Contains ("equipment")) {
				readItems ((ErlArray)value.getValue ("equipment"), true);
			}
		}

		// After the storage load, hero and stole data are cleared and hero info is fetched again.
		// initCall fires only once that second reply has been fed to ReadSingleData.
		if (3 == type) {
			BagModel.inst.ClearHeroData();
			ClothModel.Inst.OnClearStoleData();
			GameNetBase.getNet<UserInfoNet>().InitHeroInfoData((ErlKVMessage heros) => {
				GameNetBase.getNet<BagNet>().ReadSingleData((ErlArray)heros.getValue("msg"));
				if (initCall != null) {
					initCall();
					initCall = null;
				}
			});
			
		}
	}
	
	/// <summary>
	/// A null list is ignored; each element is a [tag, payload] pair for ReadSingleData.
	/// </summary>
	public void InitData(ErlList msg)
	{
		if (msg == null)
			return;
		for (int i = 0; i < msg.Value.Length; i++)
		{
			ReadSingleData(msg.Value[i] as ErlArray);
		}
	}
	
	public void ReadSingleData(ErlArray msgEa)
	{			
		ErlType ty = msgEa.Value[0];
		ErlArray ea = msgEa.Value[1] as ErlArray;
		// The tag picks the parser; a tag other than hero, goods or equipment is ignored.
		switch (ty.getValueString())
		{
		case "hero":
			ReadRoles(ea);
			break;
		case "goods":
			readItems(ea, false);
			break;
		case "equipment":
			readItems(ea, true);
			break;
		}
	}

	/// <summary>
	/// Reconnects the bag data.
	/// </summary>
	public void ReconnectBagData()
	{

	}
}
