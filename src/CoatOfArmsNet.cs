/*
 * Client side of the coat-of-arms feature: fetching coat info, rolling upgrades, saving or
 * discarding rolled results, and unlocking coats. Each request goes through Access with an inline
 * reply handler. Replies are read only when Cmd is "r_ok": an array "msg" carries data and a
 * string "msg" carries a status code. All state lives in CoatOfArmsModel.Inst, where CoatInfos,
 * keyed by coat id, holds the unlock flag, committed mProps and pending WaitAddProps. The upgrade
 * flow is OnKY to fill WaitAddProps, then SureKY to move them into mProps or CancelKY to drop
 * them, with ParsePropItems and ParsePropItem turning server tuples into CoatProperty values.
 */
using System;
using System.Collections.Generic;

public class CoatOfArmsNet : GameNetBase
{
    /// <summary>
    /// 获取纹章信息(获取后)
    /// </summary>
    public void GetCoatInfo(CallBack call)
    {
        var request = new ErlKVMessage("/sgame/brand/get_brand_info");
        Access(request, (ErlKVMessage kvmsg) => {
            if (kvmsg.Cmd == "r_ok")
            {
                var errDomain = kvmsg.getValue("msg");
                if (errDomain is ErlArray)
                {
                    ParseCoatInfo((ErlArray)errDomain);
                    if (call != null)
                        call();
                } 
                else
                    Log.error("parse error.");
            }
        });
    }

    /// <summary>
    /// 请求养成
    /// </summary>
    public void OnKY(string id, int numType, int lv, CallBack call)
    {
        var request = new ErlKVMessage("/sgame/brand/up_brand");
        request.addValue("id", new ErlInt(id.ToInt()));
        request.addValue("num", new ErlInt(numType));
        request.addValue("type", new ErlInt(lv));
        Access(request, (ErlKVMessage kvmsg) => {
            if (kvmsg.Cmd == "r_ok")
            {
                var errDomain = kvmsg.getValue("msg");
                if (errDomain is ErlArray)  //印章养成成功
                {
                    // The cost is deducted locally right after success, before the rolled
                    // properties are stored as pending.
                    CoatOfArmsModel.Inst.ConsumeProps(id, numType, lv);
                    // The result becomes the coat's WaitAddProps; mProps stays unchanged until
                    // SureKY.
                    ParseOnKY((ErlArray)errDomain , id.ToString());
                    if (call != null)
                        call();      
                } 
                else if (errDomain is ErlString)
                {
                    string strCoatErr = errDomain.getValueString();
                    if (strCoatErr.Equals("up_brand_max"))
                    {
                        // Two status codes become player tips and any other string is only logged;
                        // call does not run for any string reply.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_mark_proper_full"));
                    } 
                    else if (strCoatErr.Equals("brand_not_consume"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_props_mark_not_enough"));
                    }
                    else
                        Log.error(strCoatErr);
                }

            }
        });
    }

    /// <summary>
    /// 保存养成
    /// </summary>
    public void SureKY(string id, CallBack call, CallBack preCall = null)
    {
        var request = new ErlKVMessage("/sgame/brand/add_up_brand");
        request.addValue("id", new ErlInt(id.ToInt()));
        Access(request, (ErlKVMessage kvmsg) => {
            if (kvmsg.Cmd == "r_ok")
            {
                var errDomain = kvmsg.getValue("msg");
                if (errDomain is ErlString)
                {
                    string strCoatErr = errDomain.getValueString();
                    if (strCoatErr.Equals("brand_not_id")) 
                    {
                        Log.error( "这个ID不存在");
                    }
                    else if (strCoatErr.Equals("brand_not_open"))
                    {
                        Log.error("这个印记还没有开启");
                    }
                    else if (strCoatErr.Equals("brand_not_addattr"))
                    {
                        Log.error("没有养成可添加");
                    }
                    else
                        Log.error(strCoatErr);
                }
                else if (errDomain is ErlArray)
                {

                    var content = (ErlArray)errDomain;
                    for (int i = 0; i < content.Value.Length; i++)
                    {
                        // Each item is a property tuple; its values become the new committed
                        // values.
                        var itemValue = (ErlArray)content.Value[i];

                        // 属性项，可不解析id,用作在前端确认属性数据
                        var propItem = ParsePropItem(id, itemValue);
                        // Only keys the coat already has are updated. An unknown key is logged and
                        // skipped, so this never adds new properties.
                        if (CoatOfArmsModel.Inst.CoatInfos[id].mProps.ContainsKey(propItem.key))
                        {
                            CoatOfArmsModel.Inst.CoatInfos[id].mProps[propItem.key] = propItem;

                            // Properties with a ProperConvertConfig entry also pass their new
                            // value through SyscTwofoldProperties.
                            if (GameConfig.contains<ProperConvertConfig>(propItem.key))
                            {
                                CoatOfArmsModel.Inst.SyscTwofoldProperties(id, CoatOfArmsModel.Inst.CoatInfos[id].mProps[propItem.key]);
                            }
                        }
                        else
                        {
                            Log.error("待添加属性不匹配");
                        }
                    }
                    // After committing, marks the model as changed, clears the model's submit list
                    // and empties this coat's pending set.
                    CoatOfArmsModel.Inst.haveChange = true;
					CoatOfArmsModel.Inst.ClearUpProps();
                    CoatOfArmsModel.Inst.CoatInfos[id].WaitAddProps.Clear();

                    if (preCall != null)
                        preCall();

                    if (call != null)
                        call();
                }
                else
                    Log.error("错误");

            }
        });
    }


    /// <summary>
    /// 取消养成
    /// </summary>
    public void CancelKY(string id, CallBack call)
    {
        var request = new ErlKVMessage("/sgame/brand/delete_up_brand");
        request.addValue("id", new ErlInt(id.ToInt()));
        Access(request, (ErlKVMessage kvmsg) => {
            if (kvmsg.Cmd == "r_ok")
            {
                var errDomain = kvmsg.getValue("msg");
                if (errDomain is ErlString)
                {
                    string strCoatErr = errDomain.getValueString();
                    if (strCoatErr.Equals("brand_not_id"))
                    {
                        Log.error("这个ID不存在");
                    }
                    else if(strCoatErr.Equals("brand_not_open"))
                    {
                        Log.error("这个印记还没有开启");
                    } 
                    else if(strCoatErr.Equals("ok"))
                    {
                        // Discards the rolled results locally once the server replies "ok". The
                        // codes "brand_not_id" and "brand_not_open" are logged, and any other
                        // string is ignored.
                        CoatOfArmsModel.Inst.CoatInfos[id].WaitAddProps.Clear();

                        if (call != null)
                            call();
                    }
                }                   
                else
                    Log.error("错误");
                
            }
        });
    }


    /// <summary>
    /// 启用纹章
    /// </summary>
    public void OnActiveCoat(string id, CallBack call)
    {
        var request = new ErlKVMessage("/sgame/brand/open_brand");
        request.addValue("id", new ErlInt(id.ToInt()));
        Access(request, (ErlKVMessage kvmsg) => {
            if (kvmsg.Cmd == "r_ok")
            {
                var errDomain = kvmsg.getValue("msg");
                if (errDomain is ErlString)
                {
                    string seg = errDomain.getValueString();
                    if (seg == "ok")
                    {
                        // 解锁成功
                        List<AwardData> consumes = ItemUtils.ConvertToList(CoatOfArmsModel.Inst.configs[id].unLockMaterial);
                        // The unlock cost comes from the coat's config unLockMaterial and is
                        // deducted locally once the server replies "ok".
                        ItemUtils.ConsumeAwards(consumes);

                        // The coat is marked unlocked locally, without fetching coat info again.
                        CoatOfArmsModel.Inst.CoatInfos[id].IsUnLock = true;

                        if (call != null)
                            call();
                    }
                    else if(seg.Equals("open_fun_condition"))
                    {
                        Log.error("功能未开启");
                    }
                    else if (seg.Equals("brand_not_id"))
                    {
                        Log.error("印章ID不存在");
                    }
                    else if (seg.Equals("brand_not_condition"))
                    {
                        // The condition failure and the consumption failure show the same tip
                        // text.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_2"));
                    }
                    else if (seg.Equals("brand_not_consume"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_2"));
                    }
                    else if (seg.Equals("brand_is_open"))
                    {
                        Log.error("印章已开启");
                    }
                    else
                        Log.error(errDomain);
                }
                else
                {
                    Log.error("类型错误");
                }

            }
        });
    }


    /// <summary>
    /// 养成-数据解析
    /// </summary>
	void ParseOnKY(ErlArray erl , string id)
	{
        // Replaces the whole pending set with the parsed array, overwriting any earlier roll that
        // was never saved.
        CoatOfArmsModel.Inst.CoatInfos[id].WaitAddProps = ParsePropItems(id , erl);
    }

    /// <summary>
    /// 纹章信息解析
    /// </summary>
    public void ParseCoatInfo(ErlArray erl)
    {
        CoatOfArmsModel cModel = CoatOfArmsModel.Inst;
        // Runs before the loop below, which looks up CoatInfos by each returned id.
        cModel.InitCoatOfArmsConfigData();
            

        // A null or empty reply only re-runs the config setup and skips ClearUpProps.
        if (erl != null && erl.Value.Length != 0)
        {
            for (int i = 0; i < erl.Value.Length; i++)
            {
                // Each entry is [coatId, committedProps, pendingProps], and any coat listed here
                // is marked unlocked.
                var trunk = erl.Value[i] as ErlArray;

                // id
                string id = trunk.Value[0].getValueString();
                CoatInfo coatInfo = cModel.CoatInfos[id];
                coatInfo.IsUnLock = true;
                
                // 属性
                var errProps = trunk.Value[1] as ErlArray;
                if (errProps != null && errProps.Value.Length != 0)
                {
                    var props = ParsePropItems(id, errProps);
                    foreach (var it in props)
                    {
                        string key = it.Value.key;
                        // Merges into mProps: an existing key is overwritten and a new key is
                        // added, so properties missing from the reply keep their old values.
                        if (coatInfo.mProps.ContainsKey(key))
                            coatInfo.mProps[key] = it.Value;
                        else
                            coatInfo.mProps.Add(key, it.Value);

                        if (GameConfig.contains<ProperConvertConfig>(key))
                        {
                            CoatOfArmsModel.Inst.SyscTwofoldProperties(id, it.Value);
                        }
                    }
                }

                // 养成中的属性	
                var errWaitProps = trunk.Value[2] as ErlArray;
                // An empty pending list leaves any earlier WaitAddProps as they were instead of
                // clearing them.
                if (errWaitProps.Value.Length != 0)
                {
                    coatInfo.WaitAddProps = ParsePropItems(id, errWaitProps);
                }
            }

            cModel.ClearUpProps();  //清空待提交的属性数组
        }
    }  


    /// <summary>
    /// 解析属性列表
    /// </summary>
    public Dictionary<string, CoatProperty> ParsePropItems(string coatId, ErlArray propArray)
    {
        // Keys come from each property's config. Dictionary.Add throws on a repeated key, so one
        // list must not hold two properties with the same key.
        Dictionary<string, CoatProperty> props = new Dictionary<string, CoatProperty>();
        for (int i = 0; i < propArray.Value.Length; i++)
        {
            var propItem = ParsePropItem(coatId, (ErlArray)propArray.Value[i]);
            props.Add(propItem.key, propItem);
        }
        return props;
    }

    /// <summary>
    /// 解析属性项
    /// </summary>
    public CoatProperty ParsePropItem(string coatId, ErlArray propArray)
    {
        // 属性项解析
        CoatProperty prop = new CoatProperty();
        // Tuple layout is [propId, [type, raw]].
        prop.id = propArray.Value[0].getValueString();

        //整数运算：属性值 正常数值获得方式   2-属性大类型 1-加法  2-加法 整数
        //浮点型运算：属性值 正常数值浮点获得方式 	

        ErlArray propArrayIn = (ErlArray)propArray.Value[1];
        prop.type = propArrayIn.Value[0].getValueString().ToInt();
        // Type 0 keeps the raw number. Any other type is divided by 100000, so a raw 2500 becomes
        // 0.025, and then rounded to 4 digits by FMath.Round.
        if (prop.type == 0)
            prop.value = propArrayIn.Value[1].getValueString().ToFloat();    // 整数
        else
        {
            float temp = propArrayIn.Value[1].getValueString().ToFloat() / 100000.0f;      // 小数
            prop.value = FMath.Round(temp, 4);
        }


        // 另外配置属性
        var config = GameConfig.get<CoatPropItemConfig>(prop.id);
        // Key and name come from CoatPropItemConfig by property id, not from the server.
        prop.key = config.key;
        prop.name = config.name;

        // The cap is looked up in the model for this coat and property.
        prop.maxValue = CoatOfArmsModel.Inst.GetPropMaxValue(coatId, prop.id); // 最大值
        return prop;
    }
}
