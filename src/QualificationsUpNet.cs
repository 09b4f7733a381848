/*
 * Handles raising a hero's aptitude: a dungeon fight, a preview of resources returned, the raise
 * itself, and a reload of hero bag data. Each public method stores its callback in a field and
 * hands Access a Parse handler. These handlers read msg without checking Cmd, send string replies
 * to PrintErr for a tip, and treat array replies as success. ParseUpInfo may keep extra data in
 * mAdamDada, which ParseGetBagInfo later passes on, so a raise reply must come before the bag
 * reload for that data to be present.
 */
using UnityEngine;

public class QualificationsUpNet : GameNetBase
{
    /// <summary>
    ///  英雄资质提升副本通关
    /// </summary>
    /// <param name="heroid">英雄ID</param>
    ///  <param name="levelid">关卡ID</param>
    public void Fight(int heroid, int levelid, CallBack<object> call)
    {
        // The fight result array goes to call as an object, unparsed.
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero_aptitude_port/fight");
        msg.addValue("hero_sid", new ErlInt(heroid));
        msg.addValue("fb_sid", new ErlInt(levelid));
        mFightCall = call;
        Access(msg, ParseFightInfo);
    }
    CallBack<object> mFightCall = null;

    /// <summary>
    ///  资质提升可获得资源列表
    /// </summary>
    /// <param name="heroid">英雄ID</param>
    public void GetResourceInfo(int heroid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero_aptitude_port/show_return_resource");
        msg.addValue("hero_sid", new ErlInt(heroid));
        // The awards land in HeroRoleModel.QualificationsUpAwardList before call runs.
        mResourceCall = call;
        Access(msg, ParseResourceInfo);
    }
    CallBack mResourceCall = null;

    /// <summary>
    ///  英雄资质提升
    /// </summary>
    /// <param name="heroid">英雄ID</param>
    public void GetUpInfo(int heroid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero_aptitude_port/up_aptitude");
        msg.addValue("hero_sid", new ErlInt(heroid));
        mUpCall = call;
        Access(msg, ParseUpInfo);

    }
    CallBack mUpCall = null;
    CallBack mGetRoleInfo = null;

    /// <summary>
    ///  加载背包数据信息
    /// </summary>
    public void BagNetInit(CallBack call)
    {
        mGetBagInfo = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/get_hero_info");
        Access(msg, ParseGetBagInfo);
    }
    CallBack mGetBagInfo = null;

    void ParseFightInfo(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            string errMsg = type.getValueString();
            PrintErr(errMsg);
        }
        else if (type is ErlArray)
        {
            ErlArray subType = type as ErlArray;
            if (mFightCall != null)
                mFightCall(subType);
        }
    }

    void ParseResourceInfo(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            string errMsg = type.getValueString();
            PrintErr(errMsg);
        }
        else if (type is ErlArray)
        {
            ErlArray subType = type as ErlArray;
            int len = subType.Value.Length;
            HeroRoleModel model = HeroRoleModel.inst;
            // This handler and ParseUpInfo both clear and fill QualificationsUpAwardList, so the
            // list holds whichever reply arrived last.
            model.QualificationsUpAwardList.Clear();
            for (int i = 0; i < len; i++)
            {
                ErlArray subSub = subType.Value[i] as ErlArray;
                AwardData data = new AwardData(subSub);
                model.QualificationsUpAwardList.Add(data);
            }
            if (mResourceCall != null)
                mResourceCall();
        }

    }

    void ParseUpInfo(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            string errMsg = type.getValueString();
            PrintErr(errMsg);
        }
        else if (type is ErlArray)
        {
            // Array reply layout: element 0 is the award list, element 1 the new skill point
            // total, and an optional element 2 is kept in mAdamDada.
            ErlArray subType = type as ErlArray;
            ErlArray subSub = subType.Value[0] as ErlArray;
            int len = subSub.Value.Length;
            HeroRoleModel model = HeroRoleModel.inst;
            model.QualificationsUpAwardList.Clear();
            for (int i = 0; i < len; i++)
            {
                ErlArray sub = subSub.Value[i] as ErlArray;
                AwardData data = new AwardData(sub);
                model.QualificationsUpAwardList.Add(data);
            }
            int skillpoint = subType.Value[1].getValueString().ToInt();
            // Skill points are replaced with the server's value, not added to.
            UserInfoModel.inst.SkillPoint = skillpoint;
            if (subType.Value.Length > 2)
            {
                // A missing or non-array third element leaves mAdamDada holding whatever an
                // earlier reply stored.
                ErlArray adamDada = subType.Value[2] as ErlArray;
                if (adamDada != null)
                {
                    mAdamDada = adamDada;
                }
            }
            if (mUpCall != null)
                mUpCall();
        }

    }

    /// <summary>
    /// Set only by ParseUpInfo and read by ParseGetBagInfo. It stays null until a raise reply
    /// carries the data.
    /// </summary>
    ErlArray mAdamDada;
    void ParseGetBagInfo(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlArray)
        {
            // The bag role list, the sid dictionary and the cloth data are cleared before
            // ReadSingleData refills them from the reply.
            BagModel.inst.RoleDataList.Clear();
            BagModel.inst.RoleDataSidDic.Clear();
            ClothModel.Inst.OnClearStoleData();
            ErlArray arr = type as ErlArray;
            // isFirstLogin is true only while ReadSingleData runs and is set back to false right
            // after.
            UserInfoModel.inst.isFirstLogin = true;
            getNet<BagNet>().ReadSingleData(arr);
            UserInfoModel.inst.isFirstLogin = false;
            // The stored data is passed only when CheckAdamWar is true, and only after the bag
            // data is loaded.
            if (HeroRoleModel.inst.CheckAdamWar())
                getNet<AdamWarNet>().ReadAdamWarInfo(mAdamDada);
            if (mGetBagInfo != null)
                mGetBagInfo();
        }
    }

    void PrintErr(string str, bool isTip = true)
    {
        // With isTip false nothing is shown; every call here uses the default of true.
        if (isTip == false)
            return;
		// Each known code maps to its own localized tip; an unknown code shows nothing.
		if (str == "hero_sid_input_error")
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("QualificationsUp_tips7"));
		else if (str == "hero_aptitude_fb_error")
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("QualificationsUp_tips8"));
		else if (str == "hero_aptitude_check_error")
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("QualificationsUp_tips9"));
		else if (str == "open_fun_condition")
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("QualificationsUp_tips10"));
		else if (str == "hero_aptitude_level_error")
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("QualificationsUp_tips11"));
		else if (str == "hero_aptitude_up_error")
			GlobalEvent.dispatch (eEventName.SmallTipsShow,Lang.get("QualificationsUp_tips12"));

    }
}
