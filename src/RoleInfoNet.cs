/*
 * Sends hero and equipment upgrade requests (star, stage, skill, reforge, item use, equipping) and
 * interprets their replies. Most request methods store a numeric code in the shared type field and
 * a callback in mCallBack, then call Access without a handler. The reply then lands in the
 * overridden Read, which calls base.Read and branches on type. AllUpStage is the exception: it
 * passes ParseAllUpStage as the handler and reports the new quality through stageBack. Because
 * type and mCallBack are single fields, a second request started before the first reply arrives
 * decides how both replies are read and which callback they run.
 */
using System;
using System.Collections.Generic;

public class RoleInfoNet : GameNetBase
{
    /// <summary>
    /// Reforge result handlers used by the type 4 branch (onGetData and onFail) and the type 7
    /// branch (onGetData only); RoleEquipComposite overwrites both, null included.
    /// </summary>
    private CallBack<object> onGetData;
    private CallBack onFail;

    #region 升星
    private CallBack mCallBack;

    private CallBack<string> stageBack;

    /// <summary>
    /// Shared by every request method except AllUpStage; Read compares it against each branch, so
    /// it must hold the right value when the reply comes back.
    /// </summary>
    private int type = 0;

    /// <summary>
    /// Hero sid of the last star request; Read uses it to look up the hero's star count for
    /// achievements.
    /// </summary>
    string Uid = null;

    public RoleInfoNet()
    {
        // Starts with an empty ReconnectAutoAccessList, so none of this class's paths are listed.
        ReconnectAutoAccessList = new HashSet<string>();
    }

    /// <summary>
    /// type：0英雄升阶1提升星级  3技能升级  4装备重铸  5强化  6一键装备  7 英雄界面一键重铸 8 使用经验

    /// </summary>
    /// <param name="callback"></param>
    /// <param name="uid"></param>
    public void UserInfoRisesStar(CallBack callback, string uid)
    {
    	this.type = 1;
        Uid = uid;

        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/up_star");
        msg.addValue("sid", new ErlString(uid));

        this.Access(msg);
        this.mCallBack = callback;
    }

    /// <summary>
    /// 用户信息提升一张卡牌的阶级
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="heroSid"></param>
    public void UserInfoUpStage(CallBack callback, string heroSid)
    {
        this.type = 0;
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/up_quality");
        msg.addValue("sid", new ErlString(heroSid));

        this.Access(msg);
        this.mCallBack = callback;
    }

    public void AllUpStage(string sid,CallBack<string> callback)
    {
        stageBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/up_quality_all");
        msg.addValue("sid", new ErlString(sid));

        // The reply goes to ParseAllUpStage rather than Read, so type and mCallBack stay as they
        // were.
        Access(msg,ParseAllUpStage);
    }

    public void ParseAllUpStage(ErlKVMessage msg)
    {
        // A string reply is a failure code; only consume_not_enough shows a tip, and other codes
        // return silently.
        if (msg.getValue("msg") is ErlString)
        {

            ErlType failReason = msg.getValue("msg");
            if (failReason.getValueString() == "consume_not_enough")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("不可以升阶"),UnityEngine.Vector3.zero);
            }
            return;
        }
        

        // On success, msg is an array whose second element must be an ErlByte holding the new
        // quality. The cast throws for any other type, and a non-array reply returns without
        // calling stageBack.
        ErlArray result = msg.getValue("msg") as ErlArray;
        if (result == null) return;
        ErlByte newQuality = (ErlByte)result.Value[1];

        string newQualityInt = newQuality.getValueString();
        if (stageBack != null)
        {
            stageBack(newQualityInt);
        }
    }

    /// <summary>
    /// 提升技能等级
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="detail">技能名称和所需金钱 Key value  可不传</param>
    public void UserInfoSkillUpgrade(CallBack callback, string id, string detail)
    {
        this.type = 3;
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/skills_up");
        msg.addValue("sid", new ErlString(id));
        msg.addValue("skills", new ErlString(detail));
        Log.l(id, detail);
        this.Access(msg);
        this.mCallBack = callback;
    }

    /// <summary>
    /// 装备重铸
    /// </summary>
    /// <param name="num">重铸等级</param>
    /// <param name="compositeEquipSid">要重铸装备的sid</param>
    /// <param name="callback"></param>
    public void RoleEquipComposite(int num, string compositeEquipSid, CallBack callback, CallBack<object> OnGetData = null, CallBack OnFail = null)
    {
        this.type = 4;
        this.mCallBack = callback;
        onGetData = OnGetData;
        onFail = OnFail;
        ErlKVMessage msg = new ErlKVMessage("/sgame/equipment/equip_compound");
        msg.addValue("num", new ErlInt(num));
        // The sid string is converted with Utils.StrToInt before sending.
        msg.addValue("sid", new ErlInt(Utils.StrToInt(compositeEquipSid)));
        this.Access(msg);
    }

    public void RoleEquipOneComposite( string itemSid, CallBack callback, CallBack<object>OnGetData)
    {
        this.type = 7;
        this.mCallBack = callback;
        onGetData = OnGetData;
        // Uses type 7, whose Read branch passes the returned array to onGetData; mCallBack is
        // stored, but that branch never runs it.
        ErlKVMessage msg = new ErlKVMessage("/sgame/equipment/equipment_all_compound");
        msg.addValue("sid", new ErlInt(Utils.StrToInt(itemSid)));
        this.Access(msg);
    }

    /// <summary>
    /// 通过提升卡牌的经验提升卡牌等级
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="toolId"></param>
    public void UserInfoRoleUpgrade(CallBack callback, string toolId, int toolCount, string roleId, string info)
    {
        this.type = 5;	
        ErlKVMessage msg = new ErlKVMessage("/sgame/storage/use");
        msg.addValue("sid", new ErlInt(Utils.StrToInt(toolId)));
        msg.addValue("num", new ErlInt(toolCount));
        // info takes priority: when it is non-null, herosid is not sent even if roleId is given.
        // With both null, only sid and num go out.
        if(info!=null) msg.addValue("info",new ErlString(info));
        else if (roleId != null) msg.addValue("herosid", new ErlInt(Utils.StrToInt(roleId)));
        this.Access(msg);
        this.mCallBack = callback;
    }

    public void UserInfoRoleUpGrade(CallBack callback, int propid, int num, string detail)
    {
        this.type = 5;
        // Uses the same storage path and type 5 as UserInfoRoleUpgrade, but takes the item id as
        // an int and always sends info.
        ErlKVMessage msg = new ErlKVMessage("/sgame/storage/use");
        msg.addValue("sid", new ErlInt(propid));
        msg.addValue("num", new ErlInt(num));
        msg.addValue("info", new ErlString(detail));
        this.Access(msg);
        this.mCallBack = callback;
    }

    /// <summary>
    /// 装备
    /// </summary>
    /// <param name="equipSid"></param>
    /// <param name="roleSid"></param>
    /// <param name="callback"></param>
    public void RoleEquiping(string equipSid, string roleSid, int index, CallBack callback)
    {
        this.type = 5;
        this.mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/storage/use");
        msg.addValue("sid", new ErlInt(Utils.StrToInt(equipSid)));
        msg.addValue("herosid", new ErlInt(Utils.StrToInt(roleSid)));
        // Slots are 0-based here and 1-based in the message, so index 0 is sent as position 1.
        msg.addValue("position", new ErlInt(index+1));
        this.Access(msg);
    }

    public void OneEquip(string heroSid, int compound, CallBack callBack)
    {
        this.type = 6;
        mCallBack = callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/equipment/equipment_all");
        msg.addValue("herosid", new ErlInt(Utils.StrToInt(heroSid)));
        msg.addValue("compound", new ErlInt(compound));
        this.Access(msg);
    }

    /// <summary>
    /// 快速装备
    /// </summary>
    /// <param name="roleSid"></param>
    /// <param name="equips"></param>
    public void QuickEquips(string roleSid,string[] equips,int[] index,CallBack callback)
    {
        // One counter is shared by every callback created in the loop. Each ok reply runs the most
        // recently stored mCallBack, which increments it. With three equips, the caller's callback
        // fires on the third ok reply. A reply other than ok does not count, so the callback then
        // never fires, and an empty equips array never calls it. index must have at least as many
        // entries as equips.
        int mQuickEquipIndex = 0;

        for (int i = 0; i < equips.Length; i++)
        {
            RoleEquiping(equips[i], roleSid,index[i], () =>
            {
                mQuickEquipIndex++;
                if (mQuickEquipIndex >= equips.Length)
                {
                    callback();
                }
            });
        }
    }
    #endregion

    #region 解析服务器返回的数据

    public override void Read(ErlKVMessage message)
    {
        // Base handling runs first for every reply; the branches below then read msg according to
        // the type of the last request.
        base.Read(message);

        //升星
        if (type == 1)
        {
            ErlType result = message.getValue("msg");

            if (result.getValueString() == "ok")
            {
                // The first-star achievement is dispatched only while UpStarRoleCount is 0, and
                // the counter is then raised so it is not sent again.
                if (AchievementModel.inst.UpStarRoleCount == 0)
                {//成就
                    GlobalEvent.dispatch(eEventName.OpenAchievement, AchievementType.hero_starNum);
                    AchievementModel.inst.UpStarRoleCount++;
                }
                SendachievementToSdkConfig vo = Config.get<SendachievementToSdkConfig>(((int)AchievementType.hero_star).ToString());
                if (vo != null)
                {
                    //升星到指定星数
                    if (AchievementModel.inst.HaveLimitStarRole==0)
                    {
                        // Each config value containing * has its first character dropped and the
                        // rest read as a star target, and the check is one below that target. For
                        // *5, Substring(1) gives 5, so the hero passes at Star 4 or more. The
                        // counter is tested only before the loop, so several targets can fire in
                        // one pass.
                        for (int i = 0; i < vo.vale.Length; i++)
                        {
                            if (vo.vale[i].Contains("*"))
                            {
                                if (BagModel.inst.GetRoleDataBySid(Uid).Star >= vo.vale[i].Substring(1).ToInt()-1)
                                {
                                    GlobalEvent.dispatch(eEventName.OpenAchievement, AchievementType.hero_star, vo.sdkid[i]);
                                    AchievementModel.inst.HaveLimitStarRole++;
                                }
                            }
                        }
                    }
                }

                
                // mCallBack runs after the achievement checks, only on ok.
                if (mCallBack != null) mCallBack();
            }
            else if (result.getValueString() == "prop_error" || result.getValueString() == "max_star"
                        || result.getValueString() == "herosiderror" || result.getValueString() == "hero_not_exist")
                GlobalEvent.dispatch(eEventName.RoleRisesStarDef, result.getValueString());
        }

        //升阶
        if (type == 0)
        {
            // prop_error is treated like ok and runs mCallBack. not_enough_money opens the coin
            // path view instead of a tip. Any other reply, or a missing msg, is shown as the raw
            // code or [NULL].
            ErlType result = message.getValue("msg");
            if (result != null)
            {
                if (result.getValueString() == "ok" || result.getValueString() == "prop_error")
                {
                    mCallBack();
                    return;
                }
                else if (result.getValueString() == "not_enough_money")
                {
                    GameUtils.ShowCoinGetPath(true);
                    return;
                }
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, result == null ? "[NULL]" : result.getValueString(), UnityEngine.Vector3.zero);
        }

        if (type == 3)
        {
            ErlType result = message.getValue("msg");
            if (result != null)
            {
                // hero_not_exist still runs mCallBack, while a null msg runs nothing.
                if (result.getValueString() == "hero_not_exist")
                {
                    Log.l("hero_not_exist");
                    if (this.mCallBack != null)
                        this.mCallBack();
                    return;
                }
                else
                {
                    // Any other reply is the server's gold total, and when it differs from the
                    // local value the server value wins: server 1200 with local 1000 sets money to
                    // 1200.
                    long a = Utils.StrToLong(result.getValueString());
                    if (UserInfoModel.inst.Gold != a)
                    {
                        Log.error("前后台金币不一致", a, UserInfoModel.inst.Gold);
                        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.money, a);
                    }
                    if (this.mCallBack != null)
                        this.mCallBack();
                }
            }

        }

        //装备重铸
        if (type == 4)
        {
            ErlType result = message.getValue("msg");
            // Exact type check. An array reply is [status, data] and reports through onGetData and
            // onFail, while a plain string reports success through mCallBack.
            if (result.GetType() == typeof(ErlArray))
            {
                ErlArray arr = result as ErlArray;
                if (arr.Value[0].getValueString() == "ok")
                {
                   // Success passes the second element as a string; mCallBack is not run on this
                   // path.
                   if (onGetData != null) onGetData(arr.Value[1].getValueString());
                    
                }
                else
                {
                    if (arr.Value[0].getValueString() == "moneyerror" )
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_724"),UnityEngine.Vector3.zero);  //重铸释放材料够不够
                    else if (arr.Value[0].getValueString() == "properror")
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_725"), UnityEngine.Vector3.zero);
                    else if (arr.Value[0].getValueString() == "conditionerror")
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_700"), UnityEngine.Vector3.zero);
                    else if (arr.Value[0].getValueString() == "operation_error")
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_726"), UnityEngine.Vector3.zero);
                    // onFail runs for every non-ok status, after any matching tip.
                    if (onFail != null) onFail();
                }
            }
            else
            {
                // ok runs mCallBack. moneyerror, properror and conditionerror stay silent, other
                // codes are dispatched as RoleUpgradeByEatToolDef, and every non-ok string then
                // runs onFail.
                if (result.getValueString() == "ok")
                { if (mCallBack != null) mCallBack(); }
                else if (result.getValueString() == "moneyerror" || result.getValueString() == "properror" || result.getValueString() == "conditionerror")
                { }
                else GlobalEvent.dispatch(eEventName.RoleUpgradeByEatToolDef, result.getValueString());
                if (result.getValueString() != "ok" && onFail != null) onFail();
            }
        }
        //强化
        else if (type == 5)
        {
            ErlType result = message.getValue("msg");
            // Shared by both item-use methods and equipping, all sent to /sgame/storage/use; any
            // reply other than ok shows the same message box and skips mCallBack.
            if (result.getValueString().Equals("ok"))
            {
                if (mCallBack != null) mCallBack();  //强化成功， 需要更改背包数据
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    title = Lang.get("ScriptLang_727"),
                    content = Lang.get("ScriptLang_728"),
                    btns = Lang.get("sure")
                });
            }
        }
        //一键装备
        else if (type == 6)
        {
            ErlType result = message.getValue("msg");
            // Any string reply, whatever its value, and any array reply both run mCallBack; only a
            // reply of another type shows its text in a message box.
            if (result.GetType() == typeof(ErlString))
            {
                if (mCallBack != null)
                {
                    mCallBack();
                }
            }
            else if (result.GetType() == typeof(ErlArray))
            {
                ErlArray resultArr = (ErlArray)result;

                UnityEngine.Debug.Log("一键装备后端数据：" + resultArr.getValueString());

                if (mCallBack != null)
                {
                    mCallBack();
                }
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow,
                    new MessageBoxInfo()
                    {
                        title = "Tips",
                        content = result.getValueString(),
                        btns = Lang.get("sure"),
                    });
            }
        }

        else if (type == 7)
        {

            ErlType result = message.getValue("msg");
            // condition_err shows a tip. Success arrives as an array [ok, list], and the list is
            // passed to onGetData as an ErlArray, which is null if that element has another type.
            if(result.getValueString().Equals("condition_err"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_goldOrItemNotEnugh"),UnityEngine.Vector3.zero);

            }
            if (result.GetType() == typeof(ErlArray))
            {
                ErlArray arr = result as ErlArray;
                if (arr.Value[0].getValueString() == "ok")
                {
                    onGetData(arr.Value[1] as ErlArray);
                    

                }
            }
        }
        //使用经验书
        else if (type == 8)
        {
            ErlType result = message.getValue("msg");
            string mResult = result.getValueString();
            // ok ends the read with no callback; only exp_goods_not_enough leads to the callback.
            if (mResult.Equals("ok"))
            {
                return;
            }
            else if (mResult.Equals("exp_goods_not_enough"))
            {
                // The bag is reloaded first. Inside its completion callback, the current hero's
                // data is re-read from the updated bag before mCallBack runs and the error event
                // is sent.
                GameNetBase.getNet<BagNet>().BagNetInit(()=>
                    {
                        HeroRoleModel.inst.mRoleData = BagModel.inst.GetRoleDataBySid(HeroRoleModel.inst.mRoleList[HeroRoleModel.inst.mIndex].Sid);                        
                        if(mCallBack!=null)
                        {
                            mCallBack();
                        }
                        GlobalEvent.dispatch(eEventName.UseExpErrorHaHa);
                    });
            }
        }

        //戒灵升级
        else if (type == 9)
        {
            ErlType result = message.getValue("msg");
            string mResult = result.getValueString();
            // ok runs mCallBack, while any other reply shows the message box and skips it.
            if (mResult.Equals("ok"))
            {
                if (this.mCallBack != null)
                    this.mCallBack();
                return;
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow,
                         new MessageBoxInfo()
                         {
                             title =Lang.get("tips_hint"),
                             content = Lang.get("ScriptLang_63"),
                             btns = Lang.get("sure"),
                         });
            }
        }
    }

    #endregion
}
