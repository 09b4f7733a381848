/*
 * Requests store listings, refreshes and purchases from the server for each StoreType and turns
 * the replies into StoreData. Each request parks its callback in one slot per kind (listing,
 * refresh, purchase, skill minimum) and records CurrentType. Replies arrive through Read, which
 * serves the first filled slot in that order and then clears it. Each slot holds one pending
 * request, so a later request replaces an earlier callback. ParseStoreInfo decodes a listing, and
 * ParseStoreBuyInfo copies a post-purchase snapshot into the cached store in GameStoreModel.
 */
using UnityEngine;
using System.Linq;

public class GameStoreNet : GameNetBase
{
    /// <summary>
    /// Names that mark an entry in a listing's extra-info array as the store's own row rather than
    /// a goods row; IsShop matches them exactly and case-sensitively.
    /// </summary>
    private readonly string[] m_ShopNameArray = { "common", "guard", "mystic", "army", "arena", "arena_some" };
    private CallBack<ErlKVMessage> bCallBack;
    private CallBack<StoreData> sCallBack;
    private CallBack<StoreData> mCallBack;
    private CallBack<StoreData> fCallBack;
    private CallBack m_callBack;
    /// <summary>
    /// Store type of the request in flight; resolveMsg parses with it and the purchase branch of
    /// Read updates the cache for it, so a request for another type before the reply arrives
    /// changes how that reply is read. Read resets it to StoreType.NULL after a listing or refresh
    /// reply.
    /// </summary>
    private StoreType CurrentType;
    /// <summary>
    /// Asks for the skill minimum; Read reads that reply as a percentage string and stores it as a
    /// fraction in GameStoreModel.mSociatySale before running the callback.
    /// </summary>
    public void OnSkillMin(CallBack callBack)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_army_skill_mins");
        Access(_msg);
        m_callBack = callBack;
        // Clearing these keeps the listing and purchase branches of Read from consuming this
        // reply; the refresh slot is left as it is.
        mCallBack = null;//关闭互斥
        bCallBack = null;
    }
    /// <summary>
    /// Sends the listing request for the given type and parks the callback in the listing slot;
    /// index is sent only for the mystic store, and a type with no case sends nothing while still
    /// setting CurrentType.
    /// </summary>
    public void GetStoreData(StoreType type, CallBack<StoreData> callBack, int index = 0)
    {
        CurrentType = type;
        switch (type)
        {
            case StoreType.Normal:
                ErlKVMessage _msg = new ErlKVMessage("/sgame/shop/extract");
                Access(_msg);
                mCallBack = callBack;
                break;
            case StoreType.Mysic:
                ErlKVMessage _msg1 = new ErlKVMessage("/sgame/shop_mystic/get");
                _msg1.addValue("index",new ErlInt(index));
                Access(_msg1);
                mCallBack = callBack;
                break;
            case StoreType.Arena:
                ErlKVMessage _msg2 = new ErlKVMessage("/sgame/shop_arena/get");
                Access(_msg2);
                mCallBack = callBack;
                break;
            case StoreType.GuardAthena:
                ErlKVMessage _msg3 = new ErlKVMessage("/sgame/shop_guard/get");
                Access(_msg3);
                mCallBack = callBack;
                break;
            case StoreType.Sociaty:
                ErlKVMessage _msg4 = new ErlKVMessage("/sgame/shop_army/get");
                Access(_msg4);
                mCallBack = callBack;
                break;
            case StoreType.StoreArenaMore:
                ErlKVMessage _msg5 = new ErlKVMessage("/sgame/arena_some_shop/get");
                Access(_msg5);
                mCallBack = callBack;
                break;
            case StoreType.StoreTimelimit:
                ErlKVMessage _msg6 = new ErlKVMessage("/sgame/shop_score/get");
                Access(_msg6);
                mCallBack = callBack;
                break;
            case StoreType.ZhaoHuan:
                ErlKVMessage _msg7 = new ErlKVMessage("/sgame/shop_summon/get");
                Access(_msg7);
                mCallBack = callBack;
                break;
            case StoreType.CardStore://卡片商店
                ErlKVMessage _msg8 = new ErlKVMessage("/sgame/shop_force_card/get");
                Access(_msg8);
                mCallBack = callBack;
                break;
        }
    }
    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="type"></param>
    /// <param name="callBack"></param>
    public void Refresh(StoreType type, CallBack<StoreData> callBack)
    {
        // Refresh replies go to the refresh slot, which Read checks only after the listing slot,
        // so a listing still pending consumes the refresh reply first.
        CurrentType = type;
        switch (type)
        {
            case StoreType.Normal:
                ErlKVMessage _msg = new ErlKVMessage("/sgame/shop/rush_shop");
                Access(_msg);
                fCallBack = callBack;
                break;
            case StoreType.Mysic:
                ErlKVMessage _msg1 = new ErlKVMessage("/sgame/shop_mystic/rush_shop");
                Access(_msg1);
                fCallBack = callBack;
                break;
            case StoreType.Arena:
                ErlKVMessage _msg2 = new ErlKVMessage("/sgame/shop_arena/rush_shop");
                Access(_msg2);
                fCallBack = callBack;
                break;
            case StoreType.GuardAthena:
                ErlKVMessage _msg3 = new ErlKVMessage("/sgame/shop_guard/rush_shop");
                Access(_msg3);
                fCallBack = callBack;
                break;
            case StoreType.Sociaty:
                ErlKVMessage _msg4 = new ErlKVMessage("/sgame/shop_army/rush_shop");
                Access(_msg4);
                fCallBack = callBack;
                break;
            case StoreType.StoreArenaMore:
                ErlKVMessage _msg5 = new ErlKVMessage("/sgame/arena_some_shop/rush_shop");
                Access(_msg5);
                fCallBack = callBack;
                break;
            case StoreType.StoreTimelimit:
                ErlKVMessage _msg6 = new ErlKVMessage("/sgame/shop_score/rush_shop");
                Access(_msg6);
                fCallBack = callBack;
                break;
            case StoreType.CardStore://卡片商店
                ErlKVMessage _msg7 = new ErlKVMessage("/sgame/shop_force_card/get");
                Access(_msg7);
                fCallBack = callBack;
                break;
        }
    }
    /// <summary>
    /// 购买
    /// </summary>
    /// <param name="type"></param>
    /// <param name="goodsId"></param>
    /// <param name="call"></param>
    /// <param name="count"></param>
    public void StoreBuy(StoreType type, string goodsId, CallBack<ErlKVMessage> call, int count = 0)
    {
        // Buy replies are handed back raw through the purchase slot; goodsId is parsed to an int,
        // and number is omitted when count is 0, so the default call sends no quantity field at
        // all.
        CurrentType = type;
        switch (type)
        {
            case StoreType.Normal:
                ErlKVMessage _msg = new ErlKVMessage("/sgame/shop/buy");
                _msg.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg.addValue("number", new ErlInt(count));
                Access(_msg);
                bCallBack = call;
                break;
            case StoreType.Mysic:
                ErlKVMessage _msg1 = new ErlKVMessage("/sgame/shop_mystic/buy");
                _msg1.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg1.addValue("number", new ErlInt(count));
                Access(_msg1);
                bCallBack = call;
                break;
            case StoreType.Arena:
                ErlKVMessage _msg2 = new ErlKVMessage("/sgame/shop_arena/buy");
                _msg2.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg2.addValue("number", new ErlInt(count));
                Access(_msg2);
                bCallBack = call;
                break;
            case StoreType.GuardAthena:
                ErlKVMessage _msg3 = new ErlKVMessage("/sgame/shop_guard/buy");
                _msg3.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg3.addValue("number", new ErlInt(count));
                Access(_msg3);
                bCallBack = call;
                break;
            case StoreType.Sociaty:
                ErlKVMessage _msg4 = new ErlKVMessage("/sgame/shop_army/buy");
                _msg4.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg4.addValue("number", new ErlInt(count));
                Access(_msg4);
                bCallBack = call;
                break;
            case StoreType.StoreArenaMore:
                ErlKVMessage _msg5 = new ErlKVMessage("/sgame/arena_some_shop/buy");
                _msg5.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg5.addValue("number", new ErlInt(count));
                Access(_msg5);
                bCallBack = call;
                break;
            case StoreType.StoreTimelimit:
                ErlKVMessage _msg6 = new ErlKVMessage("/sgame/shop_score/buy");
                _msg6.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg6.addValue("number", new ErlInt(count));
                Access(_msg6);
                bCallBack = call;
                break;
            case StoreType.ZhaoHuan:
                ErlKVMessage _msg7 = new ErlKVMessage("/sgame/shop_summon/buy");
                _msg7.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg7.addValue("number", new ErlInt(count));
                Access(_msg7);
                bCallBack = call;
                break;
            case StoreType.CardStore://卡片商店
                ErlKVMessage _msg8 = new ErlKVMessage("/sgame/shop_force_card/buy");
                _msg8.addValue("goods_id", new ErlInt(Utils.StrToInt(goodsId)));
                if (count != 0)
                    _msg8.addValue("number", new ErlInt(count));
                Access(_msg8);
                bCallBack = call;
                break;
        }
    }
    /// <summary>
    /// Only the first non-null callback slot in the chain below is served per reply; the
    /// skill-minimum slot is checked afterwards on every reply with a "msg" key, whatever branch
    /// ran.
    /// </summary>
    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        if ((msg.Key != null) && (msg.Value != null))
        {
            if (msg.Key.Contains("msg"))
            {
                if (mCallBack != null)
                {
                    if (msg.getValue("msg") is ErlString)//判断是同一个商店在冷却时间还没有结束又去重新请求数据
                    {
                        ErlString __erl_message = msg.getValue("msg") as ErlString;
                        // Returning here leaves mCallBack and CurrentType set, so the listing
                        // callback stays pending for the next reply, and the skill-minimum step
                        // below is skipped as well.
                        if (__erl_message.getValueString().Equals("no_shop") || __erl_message.getValueString().Equals("in_cooling_time"))
                            return;
                    }
                    // Any other reply shape clears the slot without calling the callback.
                    if (msg.getValue("msg") is ErlArray)
                        mCallBack(resolveMsg(msg.getValue("msg") as ErlArray));
                    mCallBack = null;
                    CurrentType = StoreType.NULL;
                }
                else if (fCallBack != null)
                {
                    // As with listings, a non-array reply drops the refresh callback without
                    // calling it.
                    if (msg.getValue("msg") is ErlArray)
                    {
                        fCallBack(resolveMsg(msg.getValue("msg") as ErlArray));
                    }
                    fCallBack = null;
                    CurrentType = StoreType.NULL;
                }
                else if (sCallBack != null)
                {
                    if (msg.getValue("msg") is ErlString)
                    {
                        ErlString errorMsg = msg.getValue("msg") as ErlString;
                        if (errorMsg.getValueString().Equals("not_enough_level"))
                        {
                            Log.l("神秘商店等级不足");
                        }
                        sCallBack(null);
                    }
                    else
                    {
                        sCallBack(ParseStoreInfo(msg.getValue("msg") as ErlArray, StoreType.Mysic));
                    }                        
                    sCallBack = null;
                }
                else if (bCallBack != null)
                {
                    ErlType erlType = msg.getValue("msg");
                    if (erlType is ErlArray)
                    {
                        ErlArray tmpArray = erlType as ErlArray;
                        // A "no_buy" array carries a fresh store snapshot as its second element,
                        // merged into the cached store for CurrentType before the caller sees the
                        // reply; the array needs at least one element for this check.
                        if (tmpArray.Value[0] is ErlString && tmpArray.Value[0].getValueString() == "no_buy")
                        {
                            ErlArray infoArray = (tmpArray.Value[1] as ErlArray);
                            ParseStoreBuyInfo(infoArray, CurrentType);
                        }
                    }
                    // The purchase callback always gets the whole reply, whatever its shape.
                    bCallBack(msg);
                    bCallBack = null;
                }
                if (m_callBack != null)
                {
                    // The reply is read as a string percentage, e.g. "85" gives 0.85.
                    GameStoreModel.inst.mSociatySale = Utils.StrToFloat(msg.getValue("msg").getValueString()) / 100f;
                    m_callBack();
                    m_callBack = null;
                }
            }
        }
    }
    /// <summary>
    /// Parses with CurrentType, so it has to run before Read resets that field.
    /// </summary>
    private StoreData resolveMsg(ErlArray erlArray)
    {
        return ParseStoreInfo(erlArray, CurrentType);
    }
    /// <summary>
    /// Expects [[dayOfYear, secondsOfDay, [goodsId...]], extraInfo]. One goods row is built per id,
    /// then each extraInfo entry [name, a, b] either sets the store name and refresh count (b) when
    /// name is a store name, or sets RemainRefreshSeconds (a) and sellState (b) on the goods with
    /// that id. Also records the type as GameStoreModel's current store.
    /// </summary>
    private StoreData ParseStoreInfo(ErlArray erlArray, StoreType _type)
    {
        GameStoreModel.inst.CurrentStoreType = _type;
        //Id当前表示当前商店的类别
        StoreData storeGoodsData = new StoreData(_type.GetHashCode().ToString());
        ErlArray otherInfoArray = erlArray.Value[0] as ErlArray;
        ErlArray goodsListInfoArray = erlArray.Value[1] as ErlArray;
        storeGoodsData.DayOfYear = otherInfoArray.Value[0].getValueString();
        storeGoodsData.SecondsOfDay = otherInfoArray.Value[1].getValueString();
        ErlArray goodsListArray = otherInfoArray.Value[2] as ErlArray;
        int goodsCount = goodsListArray.Value.Length;
        for (int i = 0; i < goodsCount; i++)
        {
            GoodsData data = new GoodsData(goodsListArray.Value[i].getValueString());
            storeGoodsData.AddGoodsToStoreList(data);
        }
        if (goodsListInfoArray != null)
        {
            for (int i = 0; i < goodsListInfoArray.Value.Length; i++)
            {
                string _name = "";
                ErlArray infoArr = goodsListInfoArray.Value[i] as ErlArray;
                _name = infoArr.Value[0].getValueString();
                if (IsShop(_name))//当前商店的信息
                {
                    storeGoodsData.StoreName = _name;
                    storeGoodsData.alreadyRefreshCount = Utils.StrToInt(infoArr.Value[2].getValueString());
                }
                else//用于获取商品冷却时间，和开启时间点是否到了，如果有cd时间的物品需要写在这上面
                {
                    // Only the first goods with a matching id is updated; a name that matches no
                    // goods is ignored.
                    GoodsData _data = storeGoodsData.goodsList.Find((_data1) => { return _data1.goodsId.Equals(_name); });
                    if (_data != null)
                    {
                        _data.RemainRefreshSeconds = Utils.StrToInt(infoArr.Value[1].getValueString());
                        _data.sellState = Utils.StrToInt(infoArr.Value[2].getValueString());
                    }
                }
            }
        }
        // readSepnd writes the cost of the next refresh into storeData.spend.
        readSepnd(storeGoodsData.AllRefreshCount, storeGoodsData);
        // Higher priceType comes first and, within one priceType, higher price first; equal keys
        // keep list order because LINQ ordering is stable.
        storeGoodsData.goodsList = storeGoodsData.goodsList.OrderByDescending(s => s.baseData.priceType).ThenByDescending(b => b.baseData.price).ToList();
        return storeGoodsData;
    }
    /// <summary>
    /// Rebuilds goods and timing from a [dayOfYear, secondsOfDay, [goodsId...]] snapshot, sorted as
    /// in ParseStoreInfo, and copies only goodsList, DayOfYear and SecondsOfDay into the cached
    /// store for the type; the cached store's other fields keep their values.
    /// </summary>
    private void ParseStoreBuyInfo(ErlArray erlArray, StoreType _type)
    {
        StoreData storeTmpData = new StoreData(_type.GetHashCode().ToString());
        storeTmpData.DayOfYear = erlArray.Value[0].getValueString();
        storeTmpData.SecondsOfDay = erlArray.Value[1].getValueString();
        ErlArray goodsListArray = erlArray.Value[2] as ErlArray;
        int goodsCount = goodsListArray.Value.Length;
        for (int i = 0; i < goodsCount; i++)
        {
            GoodsData data = new GoodsData(goodsListArray.Value[i].getValueString());
            storeTmpData.AddGoodsToStoreList(data);
        }
        storeTmpData.goodsList = storeTmpData.goodsList.OrderByDescending(s => s.baseData.priceType).ThenByDescending(b => b.baseData.price).ToList();

        StoreData storeOldData = null;
        switch (_type)
        {
            case StoreType.Normal:
                if (GameStoreModel.inst.NormalStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.NormalStoreData;
                }
                break;
            case StoreType.Mysic:
                if (GameStoreModel.inst.MysticStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.MysticStoreData;
                }
                break;
            case StoreType.Arena:
                if (GameStoreModel.inst.ArenaStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.ArenaStoreData;
                }
                break;
            case StoreType.GuardAthena:
                if (GameStoreModel.inst.GuardAthenaStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.GuardAthenaStoreData;
                }
                break;
            case StoreType.Sociaty:
                if (GameStoreModel.inst.SociatyStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.SociatyStoreData;
                }
                break;
            case StoreType.StoreArenaMore:
                if (GameStoreModel.inst.SaintArenaStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.SaintArenaStoreData;
                }
                break;
            case StoreType.ZhaoHuan:
                if (GameStoreModel.inst.ZhaoHuanStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.ZhaoHuanStoreData;
                }
                break;
            case StoreType.CardStore:
                if (GameStoreModel.inst.CardStoreData != null)
                {
                    storeOldData = GameStoreModel.inst.CardStoreData;
                }
                break;
        }
        // If the type has no cached store, or no case above, the snapshot is discarded.
        if (storeOldData != null)
        {
            storeOldData.goodsList = storeTmpData.goodsList;
            storeOldData.DayOfYear = storeTmpData.DayOfYear;
            storeOldData.SecondsOfDay = storeTmpData.SecondsOfDay;
        }
    }
    /// <summary>
    /// 是否是商店类型的配置
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    private bool IsShop(string _name)
    {
        bool isShop = false;
        for (int i = 0; i < m_ShopNameArray.Length; i++)
        {
            if (_name.Equals(m_ShopNameArray[i]))
            {
                isShop = true;
                break;
            }
        }
        return isShop;
    }
    /// <summary>
    /// 获取当次刷新的花费数值
    /// </summary>
    /// <param name="refreshCount"></param>
    /// <returns></returns>
    private int readSepnd(int refreshCount, StoreData storeData)
    {
        // The cost is spend[alreadyRefreshCount] when that count lies in 0..refreshCount-1, e.g.
        // refreshCount 3 and alreadyRefreshCount 1 pick spend[1]; a count outside that range
        // returns 0 and leaves storeData.spend unchanged. A refreshCount larger than the
        // configured spend list returns 0 at once.
        if (refreshCount > storeData.baseData.spend.Length)
        {
            Log.l("StoreConfig配置中的spend个数不够,让数值策划配置到最大！");
            return 0;
        }
        for (int i = 0; i < refreshCount; i++)
        {
            if (storeData.alreadyRefreshCount == i)
            {
                storeData.spend = Utils.StrToInt(storeData.baseData.spend[i]);
                return storeData.spend;
            }
        }
        return 0;
    }
}
