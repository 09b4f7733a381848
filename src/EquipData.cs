/*
 * Models a role's stole and its parts. StolePiece turns a part's experience, quality and star into
 * a level and a property bonus map. StoleData collects pieces by id, sums their bonuses and
 * reports star, stage and build progress. Both read static config tables (StoleConfig,
 * StolePieceConfig, StoleEvolutionConfig, StolePieceStarConfig, StoleStrengthenConfig,
 * StoleUpStarConfig) and find the owning RoleData through BagModel. Real changes to quality or
 * star, and calls to ReCalTheLv, make the role recompute its Stole properties and then dispatch
 * FightTipsShow with the role's ChangeFighting value. A piece's level depends on its quality
 * through MaxLevel, so quality must be set before experience.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using UnityEngine;

using System;
using Object = System.Object;

public class StolePieceData
{
    public int quality;
    public int star;
    
}

/// <summary>
/// One part of a stole, keyed by stolePieceId and owned by the role roleId; _oldLv and oldExp act
/// as the level cache behind currentLevel.
/// </summary>
public class StolePiece
{
    public string stolePieceId;
    public string roleId;
    public string StoleId;
    private int _quality;
    private int _star;
    private StoleConfig _stoleConfig;
    private int	exp;
    private int	_lv;
    /// <summary>
    /// Level last computed by currentLevel or ReCalTheLv; it is reused while oldExp still equals
    /// currentExp.
    /// </summary>
    private int _oldLv;

    /// <summary>
    /// 获取该部件属性加成值列表
    /// </summary>
    public Dictionary<string, double> GetAddProperty(int lv = -1,int qua = -1,int starTemp = -1)
    {
        Dictionary<string,double> addProperty = new Dictionary<string, double>();
        // Each -1 argument falls back to the piece's currentLevel, quality or star, so a caller
        // can preview another level, quality or star without changing the piece.
        if (-1==lv)
        {
            lv = currentLevel;
        }
        if (-1 == qua)
        {
            qua = quality;
        }
        if (-1 == starTemp)
        {
            starTemp = star;
        }
        if (this.StolePieceInfo==null)
        {
            Log.error("the ", stolePieceId, "has no stolepiece info..");
            return null;
        }
        // For every originPar row with a non-empty key the bonus is (base + grow * (lv - 1)) * (1
        // + percent) + fix. Grow comes from the StoleEvolutionConfig keyed by stolePieceId plus
        // quality. Percent and fix come from the first matching entries of the
        // StolePieceStarConfig keyed by the piece id plus star. Example: base 100, grow 10, lv 5,
        // percent 0.2 and fix 5 give (100 + 40) * 1.2 + 5 = 173.
        for (int i = 0; i < this.StolePieceInfo.originPar.Length; ++i)
        {
            string key = this.StolePieceInfo.originPar[i][0];
            if (!string.IsNullOrEmpty(key))
            {
                //计算百分比属性
                string StarId = this.StolePieceInfo.stolePieceId + starTemp;
                bool IsStarConfigExit = Config.contains<StolePieceStarConfig>(StarId);
                StolePieceStarConfig data = null;
                //StarConfig数据存在
                if (IsStarConfigExit)
                {
                    data = Config.get<StolePieceStarConfig>(this.StolePieceInfo.stolePieceId + starTemp);
                }
				double percentPro = 0;
				double fixPro = 0;
                //如果组合属性已经存在就累加
                if (addProperty.ContainsKey(key))
                {
                    string id = this.stolePieceId + qua;
                    StoleEvolutionConfig evolutionConfig = Config.get<StoleEvolutionConfig>(id);
                    // When no evolution config exists for this quality, the row is logged and
                    // skipped, so its key is missing from the result or keeps only the earlier
                    // rows' sum.
                    if (evolutionConfig == null)
                    {
                        Log.error("evolutionConfig is null " + stolePieceId, qua);
                    }
                    else
                    {
                        if (IsStarConfigExit)
                        {
                            for (int j = 0; j < data.percentProp.Length; ++j)
                            {
                                var perProp = data.percentProp[j];
                                if (perProp[0].Equals(key))
                                {
                                    percentPro = PropAddUtils.GetPercentProp(perProp);
                                    break;
                                }
                            }
                            for (int j = 0; j < data.fixProp.Length; ++j)
                            {
                                var fixDate = data.fixProp[j];
                                if (fixDate[0].Equals(key))
                                {
                                    fixPro = PropAddUtils.GetFixProp(fixDate);
                                    break;
                                }
                            }
                        }

                        double result = 0;
                        double pro = Utils.StrToDouble(this.StolePieceInfo.originPar[i][1]);
                        // At lv 1 the growth term is 0, leaving only the base value.
                        double addValue = evolutionConfig.GetPropertyGrowValue(key)*(lv-1);
                        var proMul = 1+percentPro;
                        result = (pro+addValue)*proMul+fixPro;
                        addProperty[key] += result;
                    }
                }
                else
                {
                    string id =this.stolePieceId+qua;
                    StoleEvolutionConfig evolutionConfig = Config.get<StoleEvolutionConfig>(id);
                    if (evolutionConfig == null)
                    {
                        Log.error("evolutionConfig is null " + stolePieceId, qua);
                    }
                    else
                    {
                        
                        if (IsStarConfigExit)
                        {
                            for (int j = 0; j < data.percentProp.Length; ++j)
                            {
                                var perProp = data.percentProp[j];
                                if (perProp[0].Equals(key))
                                {
                                    percentPro = PropAddUtils.GetPercentProp(perProp);
                                    break;
                                }
                            }
                            for (int j = 0; j < data.fixProp.Length; ++j)
                            {
                                var fixDate = data.fixProp[j];
                                if (fixDate[0].Equals(key))
                                {
                                    fixPro = PropAddUtils.GetFixProp(fixDate);
                                    break;
                                }
                            }
                        }

                        double result = 0;
                        double pro = Utils.StrToDouble(this.StolePieceInfo.originPar[i][1]);

                        double addValue = evolutionConfig.GetPropertyGrowValue(key) * (lv - 1);
                        var proMul = 1 + percentPro;
                        result = (pro + addValue) * proMul + fixPro;
                        addProperty.Add(key, result);
                    }
                }
            }
        }
        return addProperty;
    }
    private bool isActive = false;

    /// <summary>
    /// Starts at -1 so the first read of currentLevel always computes the level.
    /// </summary>
    private int oldExp=-1;
    
    public StolePiece(string roleId, string id, int exp, int qualityTemp, int starTemp)
	{
        // The stole id is picked from StoleConfig.stoleId using the role's AddQualifications as
        // the index, or index 0 when the role is not in the bag.
        var roleData = BagModel.inst.GetRoleDataBySid(roleId);
        _stoleConfig = GameConfig.get<StoleConfig>(roleId);
        if (_stoleConfig != null)
        {
            if (roleData != null)
                StoleId = _stoleConfig.stoleId[roleData.AddQualifications];
            else
                StoleId = _stoleConfig.stoleId[0];
        }
        this.roleId = roleId;
        this.stolePieceId = id;
        // _quality is set before currentExp because the currentExp setter reads MaxLevel, which
        // depends on quality. The fields are assigned directly, so construction triggers no role
        // recompute or event.
        _quality = qualityTemp;
        _star = starTemp;
        currentExp = exp;
    }

	/// <summary>
	/// 获取魂饰基础属性
	/// </summary>
	public StoleConfig StoleConfigData
	{
		get
		{
			return _stoleConfig;
		}
	}
	/// <summary>
	/// Unlike SetQuality, a real change here makes the role recompute its Stole properties and
	/// shows the fighting-power tip; assigning the same value does nothing.
	/// </summary>
	public int quality
    {
        get { return _quality; }
        set
        {
            if (this._quality == value)
                return;
            this._quality = value;
            var roleData = BagModel.inst.GetRoleDataBySid(roleId);
            if (roleData != null)
            {
                roleData = roleData.OnUpdateProp(Def.ePropType.Stole);
                
                GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting);
            }
        }
    }

	/// <summary>
	/// 设置魂饰品质
	/// </summary>
	public void SetQuality(int quality)
	{
		// Changes quality silently: there is no role recompute or event. A cached level that was
		// clamped by the old MaxLevel is not raised until ReCalTheLv runs or exp changes.
		if (this._quality == quality)
			return;
		this._quality = quality;
	}
			
    /// <summary>
    /// Same change-only behavior as quality: a new star triggers the role recompute and the fight
    /// tip.
    /// </summary>
    public int star
    {
        get { return _star; }
        set 
        {
            if (_star == value)
                return;
            this._star = value;
            var roleData = BagModel.inst.GetRoleDataBySid(roleId);
            if (roleData != null)
            { 
                roleData = roleData.OnUpdateProp(Def.ePropType.Stole);
                
                GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting);
            }
        }
    }

    /// <summary>
    /// 魂饰部件是否达到最大星级
    /// </summary>
    public bool IsMaxStar
    {
        get
        {
            // The piece is at max when no StolePieceStarConfig exists for the next star, e.g. star
            // 4 checks stolePieceId + "5".
            int temp = star + 1;
            var data = Config.get<StolePieceStarConfig>(this.stolePieceId + temp);
            if (data == null)
                return true;
            
            return false; 
        }
    }

	/// <summary>
	/// 是否达到最大进阶等级
	/// </summary>
	public bool IsMaxQuality
	{
		get
		{
			// Compares against StoleConfig.maxEvoStage; a quality above the cap also counts as
			// max.
			return quality >= _stoleConfig.maxEvoStage;    
		}
	}
	
	/// <summary>
	/// 获取对应名字的文字颜色
	/// </summary>
	/// <param name="qua">Qua.</param>
	public string GetColorName(int qua = -1){
        string colorName = "";
        // Any quality not listed in the switch, including values outside QualityColor, yields an
        // empty string.
        if (-1 == qua)
        {
            qua = this.quality;
        }
		switch (qua)
		{
		case (int)GlobalEnum.QualityColor.White:
		case (int)GlobalEnum.QualityColor.WhitePlus:
			colorName = Lang.get("ScriptLang_660"); //白
			break;
		case (int)GlobalEnum.QualityColor.Gree:
            colorName = Lang.get("ScriptLang_661"); //绿
			break;
		case (int)GlobalEnum.QualityColor.GreenPlay:
            colorName = Lang.get("ScriptLang_662"); //绿+1
			break;
		case (int)GlobalEnum.QualityColor.GreenPlus2:
            colorName = Lang.get("ScriptLang_663"); //绿+2

			break;
		case (int)GlobalEnum.QualityColor.GreenPlus3:
            colorName = Lang.get("ScriptLang_664"); //绿+3

			break;
		case (int)GlobalEnum.QualityColor.Blue:
            colorName = Lang.get("ScriptLang_665"); //蓝
			break;
		case (int)GlobalEnum.QualityColor.BluePlus1:
            colorName = Lang.get("ScriptLang_666"); //蓝+1
			break;
		case (int)GlobalEnum.QualityColor.BluePlus2:
            colorName = Lang.get("ScriptLang_667"); //蓝+2

			break;
		case (int)GlobalEnum.QualityColor.BluePlus3:
            colorName = Lang.get("ScriptLang_668"); //蓝+3

			break;
		case (int)GlobalEnum.QualityColor.BluePlus4:
            colorName = Lang.get("ScriptLang_669"); //蓝+4

			break;
		case (int)GlobalEnum.QualityColor.Purple:
            colorName = Lang.get("ScriptLang_670"); //紫
			break;
		case (int)GlobalEnum.QualityColor.PurpleOne:
            colorName = Lang.get("ScriptLang_671"); //紫+1

			break;
		case (int)GlobalEnum.QualityColor.PurpleTwo:
            colorName = Lang.get("ScriptLang_672"); //紫+2

			break;
		case (int)GlobalEnum.QualityColor.PurpleThree:
            colorName = Lang.get("ScriptLang_673"); //紫+3

			break;
		case (int)GlobalEnum.QualityColor.PurpleFour:
            colorName = Lang.get("ScriptLang_674"); //紫+4

			break;
		case (int)GlobalEnum.QualityColor.PurpleFive:
            colorName = Lang.get("ScriptLang_675"); //紫+5

			break;
		case (int)GlobalEnum.QualityColor.Orange:
            colorName = Lang.get("ScriptLang_676"); //橙/金
			break;
		case (int)GlobalEnum.QualityColor.OrangePlus1:
            colorName = Lang.get("ScriptLang_677"); //橙/金+1

			break;
		case (int)GlobalEnum.QualityColor.OrangePlus2:
            colorName = Lang.get("ScriptLang_678"); //橙/金+2

			break;
		}
        
		return colorName;
	}

    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            // Only stores the flag; unlike quality and star, no event or recompute follows.
            if (this.isActive == value)
            {
                return;
            }
            this.isActive = value;
        }
    }

	
	/// <summary>
	/// 魂饰部件经验，修改魂饰等级也会修改
	/// </summary>
	public int currentExp
	{
		get
		{
			return exp;
		}
		set
		{
		    // The level from expToLv is capped by MaxLevel only when MaxLevel is positive; 0
		    // arises when no strengthen row fits the quality.
		    var lv = GameUtils.expToLv(GameConfig.getConfig<StoleStrengthenConfig>(),value);
		    
		    if(lv > this.MaxLevel && this.MaxLevel > 0){
				lv = this.MaxLevel;
			}
			
			if(lv != _lv)
			{
				_lv = lv;
			}
			exp = value;
			
			//经验满值修正
			if(lv >= GameConfig.getCount<StoleStrengthenConfig>())
			{
				lv = GameConfig.getCount<StoleStrengthenConfig>();
				exp = GetLvNeedExp(lv);
			}
		}
	}
	
	/// <summary>
	/// 计算该Exp相当的等级
	/// </summary>
	/// <param name="exp"></param>
	/// <returns></returns>
	public int GetLv(int exp)
	{
		// Uses the raw table level with no MaxLevel cap, unlike currentLevel; every negative
		// result is reported as -1.
		int lv = GameUtils.expToLv(GameConfig.getConfig<StoleStrengthenConfig>(),exp);
		
		if(lv < 0)
		{
			return -1;
		}
		else
			return lv;
	}
	
	/// <summary>
	/// 获取某等级需要的历程经验
	/// </summary>
	/// <param name="lv"></param>
	/// <returns></returns>
	public int GetLvNeedExp(int lv)
	{
		var config = GameConfig.getConfig<StoleStrengthenConfig>();
		// Levels above the row count return -1. A row whose needExp is 0 falls back to the row
		// below it, e.g. lv 80 with needExp 0 returns row 79's value.
		int needExp = config.Count >= lv ? ((StoleStrengthenConfig)config[lv.ToString()]).needExp : -1;
		if(needExp == 0)
		{
			needExp = ((StoleStrengthenConfig)config[(lv-1)+""]).needExp;
		}
		
		return needExp;
	}

    public int currentLevel
    {
        get
        {
            // Recomputes with expTolvNew only when exp changed since the last read. The MaxLevel
            // and table-count clamps below run on every read and overwrite the cache.
            if (this.oldExp != this.currentExp)
            {
                this._oldLv = GameUtils.expTolvNew(FightPropertyConfigManager.instance.StoleStringThenConfiDic, this.currentExp);
            }
            oldExp = this.currentExp;
		    var _max = this.MaxLevel;
			if(this._oldLv > _max && _max > 0){
				this._oldLv = _max;
			}
			if (this._oldLv >= FightPropertyConfigManager.instance.StoleStringThenConfiDic.Count)
            {
                this._oldLv = FightPropertyConfigManager.instance.StoleStringThenConfiDic.Count;
            }
            
            return this._oldLv;
        }
    }
	
	/// <summary>
	/// 提升品质之后会调用该方法重新计算Lv
	/// </summary>
	public void ReCalTheLv()
	{
	    // Recomputes unconditionally because currentLevel keeps its cached, possibly clamped value
	    // while exp is unchanged. After a quality rise lifts MaxLevel, this restores the uncapped
	    // level before the next read applies the new cap.
	    _oldLv = GameUtils.expTolvNew(FightPropertyConfigManager.instance.StoleStringThenConfiDic, this.currentExp);
		var roleData = BagModel.inst.GetRoleDataBySid(roleId);
		if(roleData != null){
			roleData = roleData.OnUpdateProp(Def.ePropType.Stole);
			
			GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting);
		}
	}
	
	/// <summary>
	///  魂饰部件最高等级
	/// </summary>
	public int MaxLevel 
	{
		get
		{
		    // Walks the strengthen keys in order, keeping the lv of each row whose stageLimit is
		    // at most the quality, and stops at the first row that fails or is missing, so rows
		    // must be ordered by rising stageLimit. Example: rows 1-60 with stageLimit 0 and rows
		    // 61-80 with stageLimit 1 give 60 at quality 0 and 80 at quality 1.
		    var maxLv = "0";
			var stage =  this.quality;
		    var keyDatas = FightPropertyConfigManager.instance.StolePieceStrengthenConfigKeyDatas;
		    int count = 0;
		    int length = 0;
		    for(count = 0, length = keyDatas.Count; count < length; count++)
		    {
		        StoleStrengthenConfig lvConfig = null;
		        FightPropertyConfigManager.instance.StoleStringThenConfiDic.TryGetValue(keyDatas[count], out lvConfig);
		        if (lvConfig != null && lvConfig.stageLimit <= stage)
		        {
                    maxLv = lvConfig.lv;
                }
                else
                {
                    break;
                }
		    }
			// The walked level is then capped at StoleConfig.maxEvoLv. If no row qualified, the
			// result is 0, which the level clamps treat as no cap.
			if(Utils.StrToInt(maxLv) >= this._stoleConfig.maxEvoLv){
				maxLv = this._stoleConfig.maxEvoLv.ToString();
			}
			return maxLv.ToInt();
		}
	}
    //通过部件ID读表获得具体部件信息
    public StolePieceConfig StolePieceInfo
    {
        get 
        {
            // Read from the config dictionary on every access; nothing is cached on the piece.
            return FightPropertyConfigManager.instance.StolePieceConfigDic[stolePieceId];
        } 
    }
}

/// <summary>
/// 魂饰信息
/// </summary>
public class StoleData
{
    /// <summary>
    /// Stole-level star, separate from each piece's star and used by IsMaxStar and
    /// GetNumsAllPiecesToStar; the one-argument constructor leaves it 0.
    /// </summary>
    private int _star;
    public string StoleId;
    private StoleConfig _baseData;

    /// <summary>
    /// When true, GetStoleMakeProgress reports 1 and CheckStolePieceStage goes on to check piece
    /// qualities.
    /// </summary>
    public bool IsMakeUp;
    
	//部件
	private Dictionary<string,StolePiece> stolePieces = new Dictionary<string,StolePiece>();

	/// <summary>
	/// Chooses StoleId the same way StolePiece does: by AddQualifications when the role is found,
	/// else index 0.
	/// </summary>
	public StoleData(string roleId)
    { 
        _baseData=GameConfig.get<StoleConfig>(roleId);
        var roleData = BagModel.inst.GetRoleDataBySid(roleId);
        if (_baseData != null)
        {
            if (roleData != null)
                StoleId = _baseData.stoleId[roleData.AddQualifications];
            else
                StoleId = _baseData.stoleId[0];
        }
            
	}
	
    public StoleData(string roleId, int starValue)
    {
        this._star = starValue;
        _baseData = GameConfig.get<StoleConfig>(roleId);
        var roleData = BagModel.inst.GetRoleDataBySid(roleId);
        if (_baseData != null)
        {
            if (roleData != null)
                StoleId = _baseData.stoleId[roleData.AddQualifications];
            else
                StoleId = _baseData.stoleId[0];
        }
    }


    public StoleConfig baseData
    {
        get { return this._baseData; }
    }

    public int CurrentStar
    {
        get { return this._star; }
        set
        {

            // A changed star fires StoleStarChange asynchronously. It then has the role found by
            // baseData.roleId recompute its Stole properties and show the fighting tip.
            if (value == this._star)
                return;

            this._star = value;
            GlobalEvent.dispatchAsync(StoleEvent.StoleStarChange, this, this._star, value);
            var roleData = BagModel.inst.GetRoleDataBySid(this.baseData.roleId);
            if (roleData != null)
            {
                roleData.OnUpdateProp(Def.ePropType.Stole);
                if (roleData != null)
                    GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting);
            }
        }
    }

    /// <summary>
    /// 魂饰是否达到最大星级
    /// </summary>
    public bool IsMaxStar
    {
        get
        {
            // The stole is at max when no StoleUpStarConfig exists for StoleId plus the next star.
            int temp = this.CurrentStar + 1;
            
            var data = Config.get<StoleUpStarConfig>(this.StoleId + temp);
            if (data == null)
                return true;
            
            return false; 
            
        }
    }
    
	/// <summary>
	/// 添加魂饰编辑
	/// </summary>
	/// <param name="stolePiece"></param>
	public void AddStolePiece(StolePiece stolePiece)
	{
		// Both branches store by stolePieceId, so adding a piece with an existing id replaces the
		// old object; the stored piece is then marked active.
		if(stolePieces.ContainsKey(stolePiece.stolePieceId))
			stolePieces[stolePiece.stolePieceId] = stolePiece;
		else
		{
			stolePieces[stolePiece.stolePieceId] = stolePiece;
		}
		
		stolePieces[stolePiece.stolePieceId].IsActive = true;
	}
	
	/// <summary>
	/// 是否激活所有部件
	/// </summary>
	public bool IsActiveAllPart()
	{
		// Counts stored pieces and needs exactly six; IsActive flags are not consulted.
		return this.stolePieces.Count == 6;
	}
	
	/// <summary>
	/// 返回激活部件的数量
	/// </summary>
	/// <returns></returns>
	public int GetActivePartNum()
	{
		// Counts every stored piece regardless of its IsActive flag.
		return stolePieces.Count;
	}
	
	/// <summary>
	/// 获取值部
	/// </summary>
	/// <param name="stolePieceId"></param>
	public StolePiece GetStolePiece(string stolePieceId)
	{
		// Null, empty and unknown ids all give null.
		if(string.IsNullOrEmpty(stolePieceId))
			return null;
		if(stolePieces.ContainsKey(stolePieceId))
		{
			return stolePieces[stolePieceId];
		}
		
		return null;
	}
	
	/// <summary>
	/// 获取魂饰当前制作进度, 1为完成
	/// </summary>
	/// <returns></returns>
	public float GetStoleMakeProgress()
	{
		// Divides by the configured part count, not the stored count: 3 active pieces of a 6-part
		// stole give 0.5.
		if(IsMakeUp)
			return 1;
		var activrNum = 0;
		foreach (var kvp in stolePieces)
		{
			if(kvp.Value.IsActive)
				activrNum++;
		}
		
		return activrNum * 1f/baseData.partIds.Length;
	}
	
	/// <summary>
	/// 获取魂饰的属性列表
	/// </summary>
	public Dictionary<string, double> GetStoleAddProperty()
	{
		Dictionary<string, double> stoleProperty = new Dictionary<string, double>();
		// Sums each piece's bonus map key by key at its current level, quality and star, e.g.
		// attack 10 from one piece and 5 from another gives 15.
		foreach (var kvp in this.stolePieces)
		{
			var property = kvp.Value.GetAddProperty();
			foreach (var subKvp in property)
			{
				if (stoleProperty.ContainsKey(subKvp.Key))
				{
					stoleProperty[subKvp.Key] += subKvp.Value;
				}
				else
				{
					stoleProperty.Add(subKvp.Key, subKvp.Value);
				}
			}
		}
		
		return stoleProperty;
	}


	public Dictionary<string, StolePiece> StolePieces
	{
		get
		{
		    // Returns the live dictionary, so changes made through it affect this stole directly.
		    return stolePieces;
		}
	}

    public int GetNumsAllPiecesToStar()
    {
        // Counts pieces whose star meets the requirement of the next stole star; when there is no
        // next star config the result is 0.
        int temp = this.CurrentStar + 1;
        string data = this.StoleId + temp;
        int num = 0;
        if (FightPropertyConfigManager.instance.StoleUpStarConfig.ContainsKey(data))
        {
            StoleUpStarConfig config = FightPropertyConfigManager.instance.StoleUpStarConfig[data];
            foreach (var kvp in stolePieces)
            {
                if (kvp.Value.star >= config.star)
                {
                    ++num;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// 魂饰部件是否达到某个品质等级要求
    /// </summary>
    public bool CheckStolePieceStage(int stage){
        
        // Stage 0 always passes. Otherwise the stole must be made and hold at least one piece, and
        // every piece's quality must reach the stage, e.g. qualities 3, 4 and 5 fail stage 4.
        if(stage == 0)
            return true;
        
        if(this.IsMakeUp){
            var temp =new StolePiece[stolePieces.Values.Count];
            if(temp != null && temp.Length > 0){
                stolePieces.Values.CopyTo(temp,0);
                for(int i=0;i<temp.Length;i++){
                    if(temp[i].quality < stage) return false;
                }
                
                return true;
            }
        }
        
        
        return false;
    }


    public int GetAllPieceLv()
    {
        var lv = 0;
        foreach (var kvp in stolePieces.Values)
        {
            if (kvp == null)
            {
                continue;
            }
            // GetLv gives the raw table level without the MaxLevel cap, and a -1 from it lowers
            // the sum.
            lv += kvp.GetLv(kvp.currentExp);
        }
        return lv;
    }


}
