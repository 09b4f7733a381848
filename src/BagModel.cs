/*
 * Keeps the player's owned heroes and item stacks, each in a list for ordered display and a
 * dictionary keyed by sid for lookup, and both must be kept in step. New heroes go through
 * AddRoleByRoleData, which registers them and raises achievement and fetter updates; a hero
 * already owned is turned into a stack of an item instead. AddItem grows stacks up to their
 * overlap limit and feeds a queue of automatic fusions, which run one at a time through server
 * calls whose success callbacks start the next one. Changes are announced through GlobalEvent so
 * views can refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

//背包模型  
public class BagModel : BaseModel, IIconTips
{
    #region 单例

    /// <summary>
    /// Resolved through Facade on every access rather than cached here.
    /// </summary>
    public static BagModel inst
    {
        get { return Facade.getModuleModel<BagItemController,BagModel>(); }
    }

    #endregion

    /// <summary>
    /// Holds the same RoleData objects as RoleDataSidDic; the list keeps insertion order, while the
    /// dictionary, keyed by baseData.Sid, gives lookups and duplicate checks.
    /// </summary>
    public List<RoleData> RoleDataList;
    public Dictionary<string, RoleData> RoleDataSidDic;
    /// <summary>
    /// Mirrors ItemDataSidDic; every add and remove path below updates both together.
    /// </summary>
    public List<ItemData> ItemDataList;
    public Dictionary<string, ItemData> ItemDataSidDic;

    /// <summary>
    /// Filled from the idArray of the RoleNeedConfig entry "1" on first read and kept for the
    /// model's lifetime, so later reads never go back to the config.
    /// </summary>
    public string[] NeedThisVersion
    {
        get
        {
            if (needThisVersion == null)
            {
                needThisVersion = new string[GameConfig.get<RoleNeedConfig>("1").idArray.Length];
                needThisVersion = GameConfig.get<RoleNeedConfig>("1").idArray;
            }
            return needThisVersion;
        }
    }

    public string[] needThisVersion = null;

    public string mCurePageId = "";

    public string CurrentItemID = string.Empty;

    public BagModel()
    {
        RoleDataList = new List<RoleData>();
        RoleDataSidDic = new Dictionary<string, RoleData>();

        ItemDataList = new List<ItemData>();
        ItemDataSidDic = new Dictionary<string, ItemData>();
    }

    /// <summary>
    /// Linear scan of NeedThisVersion; an empty array gives false.
    /// </summary>
    public bool ContainNeedHero(string _sid)
    {
        bool vResult = false;
        for (int i = NeedThisVersion.Length,j = 0; j < i;j ++)
        {
            if (NeedThisVersion[j].Equals(_sid))
            {
                vResult = true;
                break;
            }
        }
        return vResult;
    }

    /// <summary>
    /// Keeps only the sids from a comma-joined string that ContainNeedHero accepts, in their
    /// original order. Example: "a,b,c" with a and c accepted gives ["a","c"]; with none accepted
    /// the result is null, not an empty array.
    /// </summary>
    public string[] CheckCacheSaveSid(string battleRolesSids)
    {
        string[] rolesSids = battleRolesSids.Split(',');
        string cache = "";
        for (int i = 0; i < rolesSids.Length; i ++)
        {
            if (ContainNeedHero(rolesSids[i]))
            {
                // A comma is appended only when the sid is not the last one, so a trailing comma
                // can remain; it is trimmed after the loop, so Split gives no empty entry.
                cache += rolesSids[i];
                if (i != rolesSids.Length-1)
                {
                    cache += ",";
                }
            }
        }
        cache = cache.TrimEnd(',');
        if (cache.IsNullOrEmpty())
        {
            rolesSids = null;
        }
        else
        {
            rolesSids = cache.Split(',');
        }
        return rolesSids; 

    }

    #region 图标提示

    /// <summary>
    /// IIconTips members: this model reports a tip count of zero and is visible.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }

    #endregion

    #region 玩家英雄

    /// <summary>
    /// 初始化背包英雄数据
    /// </summary>
    public void InitBagRoleData(RoleData roleData)
    {
        // isInit true registers the hero but skips the fetter updates done for heroes gained
        // during play.
        AddRoleByRoleData(roleData, true);
    }

    /// <summary>
    /// 向背包添加一个英雄，实例化
    /// </summary>
    public RoleData AddRoleBySid(string sid, int star = 0)
    {
        // Returns null after logging when the sid has no RoleConfig entry.
        if (Config.getConfig<RoleConfig>().TryGetValue(sid, out ConfigData config))
        {
            RoleConfig rc = (RoleConfig)config;
            // The third argument is true only when the hero is not already owned.
            RoleData roleData = new RoleData(rc,true,!RoleDataSidDic.ContainsKey(sid));
            // A star of zero or less falls back to the config's originalStar.
            roleData.Star = star > 0 ? star : rc.originalStar;

            // For an owned sid this converts the hero to items, so the returned RoleData is not
            // stored in the bag.
            AddRoleByRoleData(roleData);

            return roleData;
        }

        Log.error("配置表中没有Sid为：" + sid + " 的英雄");
        return null;
    }

    /// <summary>
    /// 向背包添加一个已经实例化的英雄(开放组队/加好友)
    /// </summary>
    public void AddRoleByRoleData(RoleData roleData, bool isInit = false)
    {
        //写入缓存
        HeroRoleModel.inst.AddNewRoleToCacheForJiBan(roleData.Sid, isInit);

       
        // The fetter cache above is written for duplicates too; only a hero not yet owned is
        // registered below.
        if (!RoleDataSidDic.ContainsKey(roleData.baseData.Sid))
        {
            // A new hero gets a StoleData with value 0 only when ClothModel has none for it yet.
            if (ClothModel.Inst.GetRoleStoleData(roleData.Sid) == null)
            {
                StoleData _data = new StoleData(roleData.Sid, 0);
                ClothModel.Inst.AddRoleStoleData(_data);
            }

            RoleDataSidDic.Add(roleData.baseData.Sid, roleData);
            RoleDataList.Add(roleData);
            // Achievement checks run only when the bag has grown past the recorded count, and
            // HaveRoleCount is raised by one afterwards so the same size is not counted twice.
            if (RoleDataList.Count>AchievementModel.inst.HaveRoleCount)
            {
                SendachievementToSdkConfig sendachievementToSdk = Config.get<SendachievementToSdkConfig>(18.ToString());
                if (sendachievementToSdk!=null)
                {
                    for (int i = 0; i < sendachievementToSdk.vale.Length; i++)
                    {
                        // A plain threshold fires when the bag size reaches it exactly and the
                        // recorded count is still below it; for thresholds 5 and 10, the 5th hero
                        // fires the first entry only.
                        if (
                            RoleDataList.Count == sendachievementToSdk.vale[i].ToInt()&&AchievementModel.inst.HaveRoleCount<sendachievementToSdk.vale[i].ToInt()
                        )
                        {
                            GlobalEvent.dispatch(eEventName.OpenAchievement,AchievementType.hero_star,sendachievementToSdk.sdkid[i]);
                        }
                        if (AchievementModel.inst.HaveLimitStarRole==0)
                        {
                            // Entries beginning with "*" hold a minimum star after the prefix,
                            // e.g. "*5" fires for a hero of star 5 or more.
                            if (sendachievementToSdk.vale[i].Contains("*"))
                            {
                                if (
                                    roleData.Star >= sendachievementToSdk.vale[i].Substring(1).ToInt()
                                )
                                {
                                    GlobalEvent.dispatch(eEventName.OpenAchievement, AchievementType.hero_star,sendachievementToSdk.sdkid[i]);

                                    // Raising HaveLimitStarRole makes the check on the star
                                    // entries above fail for the rest of this loop and for later
                                    // heroes.
                                    AchievementModel.inst.HaveLimitStarRole++;
                                }
                            }
                        }
                        
                    }
                }
                AchievementModel.inst.HaveRoleCount++;
            }
            

            GlobalEvent.dispatch(eEventName.BagUpdateRole, roleData.Sid);
            //抽卡成就
            GlobalEvent.dispatch(eEventName.AchieveGetRole);


            // During play the new hero's fetter props are refreshed, and so is each owned hero
            // linked to it, so their props take the new member into account.
            if (!isInit)
            {
                List<string> fetterRelationship = HeroRoleModel.inst.OnGetFetterRelationship(roleData.Sid);

                HeroRoleModel.inst.UpdateJiBanProp(roleData.Sid);

                //新的英雄加入其他英雄羁绊

                for (int i = 0; i < fetterRelationship.Count; i++)
                {
                    RoleData _roleData = BagModel.inst.GetRoleDataBySid(fetterRelationship[i]);

                    if (_roleData != null)
                    {
                        HeroRoleModel.inst.UpdateJiBanProp(_roleData.Sid);
                        _roleData.OnUpdateProp(Def.ePropType.Fetter);
                    }
                }
            }
        }
        else
        {
            // Duplicate heroes become an item whose id is the hero sid plus 3000; for example sid
            // 1005 gives item 4005.
            string itemId = (int.Parse(roleData.baseData.Sid) + 3000).ToString();
            ItemConfig itemConfig = Config.get<ItemConfig>(itemId);
            RoleConfig rolecf = roleData.baseData;
            int star = roleData.Star;
            // Item count defaults to 8 and is taken from StarToStone[star - 1] when star is from 1
            // to the array length; star 2 reads StarToStone[1].
            int count = 8;
            if (star <= rolecf.StarToStone.Length && star > 0)
            {
                count = Utils.StrToInt(rolecf.StarToStone[star - 1]);
            }
            // Nothing is granted when no ItemConfig exists for the derived id.
            if (itemConfig != null)
            {
                AddItem(itemId, count);
            }
        }
    }

    /// <summary>
    /// Position types other than Far, Middle and Near map to white.
    /// </summary>
    public Color GetRolePostionTypeColor(DefRole.eRolePosType rolePosType)
    {
        switch (rolePosType)
        {
            case DefRole.eRolePosType.Far:
                return Color.red;
            case DefRole.eRolePosType.Middle:
                return Color.yellow;
            case DefRole.eRolePosType.Near:
                return Color.blue;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// 从背包移除一个英雄
    /// </summary>
    public RoleData RemoveRoleData(string roleSid)
    {
        RoleData roleData = null;
        // Linear search by sid; removes from both collections and returns the removed hero, or
        // null when none matched, in which case no event is sent.
        for (int i = 0; i < RoleDataList.Count; i++)
        {
            if (RoleDataList[i].baseData.Sid == roleSid)
            {
                roleData = RoleDataList[i];

                RoleDataList.RemoveAt(i);
                RoleDataSidDic.Remove(roleData.baseData.Sid);

                // Unlike AddRoleByRoleData, this event carries no sid.
                GlobalEvent.dispatch(eEventName.BagUpdateRole);
                break;
            }
        }
        return roleData;
    }

    /// <summary>
    /// 获取我得英雄总战斗力
    /// </summary>
    public int GetAllFighing(bool islist = false)
    {
        // islist true sums LastFighting instead of the current Fighting of each owned hero.
        int fighting = 0;
        foreach (var role in RoleDataSidDic.Values)
        {
            if (islist)
                fighting += role.LastFighting;
            else
                fighting += role.Fighting;

        }
        return fighting;
    }  

    /// <summary>
    /// 根据英雄sid获取玩家数据
    /// </summary>
    public RoleData GetRoleDataBySid(string sid)
    {
        RoleData roleData = null;
        if (RoleDataSidDic.TryGetValue(sid, out roleData))
        {
        }
        return roleData;
    }

    /// <summary>
    /// Adds num to the hero's Stage, so a negative num lowers it; an unknown sid is ignored.
    /// </summary>
    public void setRoleStageBySid(string sid ,int num = 1)
    {
        RoleData roleData = null;
        if (RoleDataSidDic.TryGetValue(sid, out roleData))
        {
            roleData.Stage = roleData.Stage + num;
        }
    }

    /**获取所有英雄数据 */
    public List<RoleData> GetAllRoleDataInBag(int type = 0)
    {
        List<RoleData> datas = new List<RoleData>();
        //type = 0 获取所有
        foreach (var role in RoleDataList)
        {
            if (type == 0 || type == (int)role.baseData.RolePosType)
            {
                datas.Add(role);
            }
        }
        return datas;
    }

    /// <summary>
    /// 获取站位与选择的同样的英雄
    /// </summary>
    public List<RoleData> GetRoleDatasByStandPos(DefRole.eRolePosType pos)
    {
        List<RoleData> list = null;
        list = new List<RoleData>();
        // Iterates the dictionary, so the order can differ from RoleDataList.
        foreach (var item in this.RoleDataSidDic)
        {
            if (item.Value.baseData.RolePosType == pos) list.Add(item.Value);
        }
        return list;
    }

    public List<RoleData> GetRoleDataForArtifact(int posType ,int roleType)
    {
        List<RoleData> list = null;
        list = new List<RoleData>();
        foreach (var item in this.RoleDataSidDic)
        {
            // posType 4 and roleType 3 each act as "any"; types[3] is compared with posType and
            // types[4] with roleType. With both wildcards every owned hero is returned.
            if (posType == 4 && roleType==3)
            {
                list.Add(item.Value);
            }else if (posType == 4)
            {
                if (item.Value.baseData.types[4] == roleType)
                {
                    list.Add(item.Value);
                }
            }else if (roleType == 3)
            {
                if (item.Value.baseData.types[3]==posType)
                {
                    list.Add(item.Value);
                }
            }
            else
            {
                if (roleType == item.Value.baseData.types[4] && item.Value.baseData.types[3] == posType)
                {
                    list.Add(item.Value);
                }
            }
        }
        return list;
    }

    #endregion

    #region 玩家道具

    /// <summary>
    /// Unlike AddItem, an existing stack has its count replaced, not increased, and no overlap cap
    /// or auto fusion applies.
    /// </summary>
    public void InitBagItemData(ItemData itemData)
    {
        ItemData baseItemData = null;
        if (ItemDataSidDic.TryGetValue(itemData.sid, out baseItemData))
        {
            baseItemData.count = itemData.count;
        }
        else
        {
            ItemDataSidDic.Add(itemData.sid, itemData);
            ItemDataList.Add(itemData);
        }
        GlobalEvent.dispatch(eEventName.BagUpdateItem, itemData);
    }

    public ItemData AddItem(string sid, int itemCount)
    {
        ItemData itemData;
        // A new stack takes itemCount as given; only an existing stack is capped by maxOverlap.
        if (!ItemDataSidDic.ContainsKey(sid))
        {

            itemData=new ItemData(sid);
            itemData.count = itemCount;
            if (!ItemDataSidDic.ContainsKey(itemData.baseData.id))
            {
                ItemDataSidDic.Add(itemData.sid, itemData);
                ItemDataList.Add(itemData);

                // Items of the GuardArtifice child type are also registered with HeroGuardModel.
                if (itemData.baseData.childType == ItemChildType.GuardArtifice)
                    HeroGuardModel.Inst.AddItem(itemData);
            }
            else
            {
                ItemDataSidDic[itemData.baseData.id].count += 1;
            }
            GlobalEvent.dispatch(eEventName.BagUpdateItem, itemData);
        }
        else
        {
            itemData = GetItemBySid(sid);
            // Stacks never exceed maxOverlap: count 95 plus 10 with a cap of 99 gives 99.
            itemData.count = Mathf.Min(itemData.count + itemCount, itemData.baseData.maxOverlap);
            GlobalEvent.dispatch(eEventName.BagUpdateItem, itemData);
        }
        // The activity model is given the requested count, not the amount actually added after
        // capping.
        ActivityModel.inst.CollectActProp(sid, itemCount);
        AutomaticFuseConfig afc;
        // Every added sid with an AutomaticFuseConfig is queued; a chain already running picks it
        // up later instead of starting a second one.
        if(CheckAutoMaticBySid(sid, out afc))
        {
          
            _autoFuseQueue.Enqueue(new AutoFuseInfo() {config = afc,Sid = sid});
            if (!autoFuseing)
            {
                AllAuto();
            }
        }
        return itemData;
    }

    /// <summary>
    /// Returns true with the config only when the sid has a non-null AutomaticFuseConfig; otherwise
    /// config is set to null.
    /// </summary>
    bool CheckAutoMaticBySid(string sid,out AutomaticFuseConfig config)
    {
        if (Config.contains<AutomaticFuseConfig>(sid))
        {
            AutomaticFuseConfig _config = Config.get<AutomaticFuseConfig>(sid);
            if (_config != null)
            {
                config = _config;
                return true;
            }
        }
        config = null;
        return false;
    }

    /// <summary>
    /// Pending automatic fusions, consumed one at a time by AutoMacticFuseGo.
    /// </summary>
    private Queue<AutoFuseInfo> _autoFuseQueue = new Queue<AutoFuseInfo>();
    /// <summary>
    /// True while a fusion request is in flight, keeping AddItem from starting a parallel chain.
    /// </summary>
    private bool autoFuseing = false;
    /// <summary>
    /// Delay for the next success tip, growing by 0.3 seconds per fusion so tips appear one after
    /// another; reset when the chain ends.
    /// </summary>
    private float delayShowTip = 0f;

    /// <summary>
    /// Starts the chain by taking one queued entry; later entries are taken by the success
    /// callback.
    /// </summary>
    void AllAuto()
    {
        if (_autoFuseQueue.Count > 0)
        {
            autoFuseing = true;
            var d = _autoFuseQueue.Dequeue();
            AutoMacticFuseGo(d.config,d.Sid);
        }
    }

    public void AutoMacticFuseGo(AutomaticFuseConfig amfc,string sid)
    {
        ItemData itemData = GetItemBySid(sid);
        // Requires the source item, at least NeedCount of it and at least NeedGold gold.
        if (itemData != null &&  itemData.count >= amfc.NeedCount && !(UserInfoModel.inst.Gold < amfc.NeedGold))
        {
            // Fuses as many times as the stack allows; count 7 with NeedCount 3 gives 2 fusions,
            // using 6 and leaving 1.
            int count = (int) Math.Floor((double) (itemData.count/amfc.NeedCount));
            GameNetBase.getNet<RoleInfoNet>().RoleEquipComposite(count, amfc.FuseId,
                new CallBack(delegate()
                {
                    // The bag and gold are only changed after the server accepts the composite.
                    inst.RemoveItem(sid, count * amfc.NeedCount);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, amfc.NeedGold);
                    // Adding the fused item can itself queue another fusion, which the chain below
                    // handles since autoFuseing is still true.
                    ItemData _itemData = inst.AddItem(amfc.FuseId, count);

                    string show = Lang.get("tips_autoMaticFuseSuccess", itemData.baseData.name, (count * amfc.NeedCount).ToString(), _itemData.baseData.name, count.ToString());
                    string tips = "[" + GameUtils.ColorToString(new Color(70.0f / 255.0f, 228.0f / 255.0f, 65.0f / 255.0f)) + "] " + show + "[-]";

                    SetTimeout.add(delayShowTip, new CallBack(() => { GlobalEvent.dispatch(eEventName.SmallTipsShow, tips, Vector3.zero,0,0,0); }), true, true);
                    delayShowTip += 0.3f;

                    // The next queued entry is sent from this callback, so only one request is
                    // pending at a time.
                    if (_autoFuseQueue.Count > 0)
                    {
                        var d = _autoFuseQueue.Dequeue();
                        AutoMacticFuseGo(d.config, d.Sid);
                    }
                    else
                    {
                        delayShowTip = 0f;
                        autoFuseing = false;
                    }
                }), null, new CallBack(delegate()
                {
                    // A refused composite ends the chain as a shortfall does, so the next AddItem
                    // starts it again.
                    delayShowTip = 0f;
                    autoFuseing = false;
                }));
        }
        else
        {
            delayShowTip = 0f;
            autoFuseing = false;
        }
    }


    struct AutoFuseInfo
    {
        public string Sid;
        public AutomaticFuseConfig config;
    }

    /// <summary>
    /// Returns null for a null or empty sid as well as for an unknown one.
    /// </summary>
    public ItemData GetItemBySid(string sid)
    {
        if (string.IsNullOrEmpty(sid)) return null;

        ItemData itemData = null;

        ItemDataSidDic.TryGetValue(sid, out itemData);

        return itemData;
    }


    public int GetItemCountBySid(string sid)
    {
        ItemData iD = GetItemBySid(sid);
        if (iD == null) return 0;
        return iD.count;
    }

    /// <summary>
    /// 移除一种道具
    /// </summary>
    public bool RemoveItem(string sid)
    {
        ItemData itemData = null;

        if (ItemDataSidDic.TryGetValue(sid, out itemData))
        {
            ItemDataSidDic.Remove(itemData.baseData.id);
            ItemDataList.Remove(itemData);

            itemData.count = 0;

            GlobalEvent.dispatch(eEventName.BagUpdateItem, itemData);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each row reads [type, sid, count]; only rows whose type parses as 1 are removed, e.g.
    /// ["1","2001","5"] removes 5 of item 2001.
    /// </summary>
    public void RevomeItemForCfg(string[][] cfgItems)
    {
        for(int i =0;i<cfgItems.Length;i++){
            string type = cfgItems[i][0];
            string sid = cfgItems[i][1];
            int num = Utils.StrToInt(cfgItems[i][2]);
            if(int.Parse(type)==1){
                RemoveItem(sid,num);
            }
        }
    }

    /// <summary>
    /// 移除一定数量道具
    /// </summary>
    public bool RemoveItem(string sid, int count)
    {
        // When the stack is too small nothing is removed and a tip is shown, yet true is still
        // returned and the activity model is still told of the full count.
        Log.l("remove ", sid, count);
        ItemData itemData = null;

        if (ItemDataSidDic.TryGetValue(sid, out itemData))
        {
            if (itemData.count >= count)
            {
                itemData.count -= count;
                // A stack reaching zero leaves both collections and, for GuardArtifice items,
                // HeroGuardModel.
                if (itemData.count <= 0)
                {
                    ItemDataSidDic.Remove(itemData.baseData.id);
                    ItemDataList.Remove(itemData);
                    itemData.count = 0;

                    if (itemData.baseData.childType == ItemChildType.GuardArtifice)
                        HeroGuardModel.Inst.RemoveItem(sid);
                }

                GlobalEvent.dispatch(eEventName.BagUpdateItem, itemData);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_165") + itemData.baseData.name + Lang.get("ScriptLang_166"), Vector3.zero);
            }
            ActivityModel.inst.ConsumeActProp(sid, count);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 移除一定数量道具
    /// </summary>
    public bool RemoveItems(string sid, int count)
    {
        // Same removal as RemoveItem(sid, count) except that no BagUpdateItem event is sent,
        // HeroGuardModel is not told, and the activity model is told only when the removal
        // happened.
        Log.l("remove ", sid, count);
        ItemData itemData = null;

        if (ItemDataSidDic.TryGetValue(sid, out itemData))
        {
            if (itemData.count >= count)
            {
                itemData.count -= count;
                if (itemData.count <= 0)
                {
                    ItemDataSidDic.Remove(itemData.baseData.id);
                    ItemDataList.Remove(itemData);
                    itemData.count = 0;
                }
               
                ActivityModel.inst.ConsumeActProp(sid, count);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_165") + itemData.baseData.name + Lang.get("ScriptLang_166"), Vector3.zero);
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public List<ItemData> GetItemsByShowType(ItemShowType showType)
    {
        List<ItemData> itemDatas = new List<ItemData>();
        // For All the bag's own list is returned, not a copy, so changing it changes the bag.
        if (showType == ItemShowType.All) return ItemDataList;

        foreach (var item in ItemDataList)
        {
            if (item.baseData.showType == showType) itemDatas.Add(item);
        }
        return itemDatas;
    }

    public List<ItemData> GetItemsByType(ItemType type)
    {
        // For All the bag's own list is returned, not a copy.
        if (type == ItemType.All) return ItemDataList;
        List<ItemData> itemDatas = new List<ItemData>();
        for (int i = 0; i < ItemDataList.Count; i++)
        {
            if (ItemDataList[i].baseData.type == type) itemDatas.Add(ItemDataList[i]);
        }
        return itemDatas;
    }

    public List<ItemData> GetItemsByType(ItemChildType type)
    {
        List<ItemData> itemDatas = new List<ItemData>();
        for (int i = 0; i < ItemDataList.Count; i++)
        {
            if (ItemDataList[i].baseData.childType == type) itemDatas.Add(ItemDataList[i]);
        }
        return itemDatas;
    }

    public List<ItemData> GetItemsByType(ItemType type ,ItemChildType childType)
    {
        List<ItemData> itemDatas = new List<ItemData>();
        for (int i = 0; i < ItemDataList.Count; i++)
        {
            if (ItemDataList[i].baseData.childType == childType && ItemDataList[i].baseData.type == type) itemDatas.Add(ItemDataList[i]);
        }
        return itemDatas;
    }

    /// <summary>
    /// Only origins of type 1 are checked, each naming a level id in origin at the same index; one
    /// passed or enabled level is enough.
    /// </summary>
    public bool CheckItemLevelOriginOpen(string itemId)
    {
        ItemConfig itemConfig = Config.get<ItemConfig>(itemId);
        for (int i = 0; i < itemConfig.originType.Length; i++)
        {
            if (itemConfig.originType[i] == 1)
            {
                LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(itemConfig.origin[i]);

                if (levelData != null && (levelData.Pass || levelData.Enable))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the item is not owned yet and every part in the composite config is held in
    /// at least its partsCount. A config with no parts returns false, because isEnough starts
    /// false.
    /// </summary>
    public bool CheckEquipComposite(string itemId)
    {
        if (GetItemBySid(itemId) != null) return false;//这个道具已经存在 就不能合成

        if (!GameConfig.contains<ItemCompositeConfig>(itemId)) return false;

        ItemCompositeConfig config = Config.get<ItemCompositeConfig>(itemId);

        if (config == null) return false;

        bool isEnough = false;

        for (int i = 0; i < config.parts.Length; i++)
        {
            ItemData _itemData = GetItemBySid(config.parts[i]);
            isEnough = _itemData == null || _itemData.count < config.partsCount[i] ? false : true;
            if (!isEnough)
            {
                return false;
            }
        }

        return isEnough;
    }

    #endregion

    #region 获取英雄数据
    /// <summary>
    /// 国试时获取抽卡池
    /// </summary>
    public Dictionary<string,RoleData> GetListBySex(DefRole.eRoleSexType[] sex , Def.SrcType _type)
    {
        // Keyed by sid, so a hero matching several requested sexes appears once.
        Dictionary<string, RoleData> sideRoles = new Dictionary<string, RoleData>();
        for (int i = 0;i < RoleDataList.Count;i++)
        {
            for (int j = 0; j < sex.Length; j++)
            {
                if (RoleDataList[i].baseData.RoleSexType == sex[j])
                {
                    sideRoles[RoleDataList[i].Sid] = RoleDataList[i];
                }
                // In MAZE mode a requested NoNoNoNo entry also takes in roles whose IsMazeSex is
                // true.
                if (_type == Def.SrcType.MAZE && sex[j] == DefRole.eRoleSexType.NoNoNoNo)
                {
                    if (RoleDataList[i].baseData.IsMazeSex())///1.1迷之版本没有无性别武将，但是后台配置阵容过来是无性别，就在这里判断
                    {
                        if (!sideRoles.ContainsKey(RoleDataList[i].Sid))
                        {
                            sideRoles.Add(RoleDataList[i].Sid, RoleDataList[i]);
                        }
                    }
                }
            }
        }
        return sideRoles;
    }
    #endregion

    /// <summary>
    /// 清理数据
    /// </summary>
    public void ClearAllData()
    {
        RoleDataList.Clear();
        RoleDataSidDic.Clear();
        ItemDataList.Clear();
        ItemDataSidDic.Clear();
        Log.l("清理背包数据");
    }
    /// <summary>
    /// Empties heroes only; items stay.
    /// </summary>
    public void ClearHeroData()
    {
        RoleDataList.Clear();
        RoleDataSidDic.Clear();
    }

    //char_Archer_1  Sid
    public void ClearOnHeroData(string sid)
    {
        RoleData RD = null;
        if(RoleDataSidDic.ContainsKey(sid))
        {
            RD = RoleDataSidDic[sid];
            RoleDataList.Remove(RD);
            RoleDataSidDic.Remove(sid);

        }

    }
}
