/*
 * Keeps the player's campaign progress in memory and answers questions about it for styles PT, JY
 * and EM. On first access, ChapterDatas is built from ChapterConfigs, LevelConfigs and
 * AwardsConfig into ChapterData objects that own their LevelData lists and award lists. Query
 * methods walk that shared tree to find next levels and chapters, open or passed state, and star
 * totals. FlushChapters, LevelPass and the reset-count methods change the same LevelData objects
 * in place, so every earlier lookup sees the change. Style and CurrentLevelData hold the current
 * selection, and the CurrentLevelData setter reads Style, so set Style first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reached through the static inst property, which asks the Facade for the model registered under
/// LevelController. Chapter and level data is built lazily; only the two award config tables are
/// loaded in the constructor.
/// </summary>
public class LevelModel : BaseModel {
	/// <summary>
	/// Recovery sets this back to null, not to its initial empty string.
	/// </summary>
	public string InSrc = string.Empty;


    /// <summary>
    /// Set by ExitLevelBack only when the level view exists, and cleared by ClearExitLevelBack.
    /// </summary>
    public LevelData ExitLevelBackData;
    public LevelShowInfo OpenLevel;
    /// <summary>
    /// 记录爆走活动(正常)副本交换的关卡
    /// </summary>
    public LevelData ExchangeDiffRecordNormalLevel;
    /// <summary>
    /// 记录爆走活动(精英)副本交换的关卡 
    /// </summary>
    public LevelData ExchangeDiffRecordEliteLevel;
    /// <summary>
    /// 记录爆走活动(噩梦)副本交换的关卡
    /// </summary>
    public LevelData ExchangeDiffRecordNightmareLevel;
    public List<string> GuardFighterRoles;// 玩家选择的防守英雄列表
    public List<string> GuardEMFighterRoles = new List<string>();// 玩家选择的防守英雄列表
    /// <summary>
    /// Keyed by stage id. AddEMStageExtraGiftData fills it and keeps the first entry for each id;
    /// getStageExtraGiftData reads it through inst.
    /// </summary>
    public Dictionary<string, StageExtraGiftData> _StageExtraGiftDict = new Dictionary<string, StageExtraGiftData>();
    #region Attribute
    /// <summary>
    /// Built once by GetChapterAndLevels through the ChapterDatas getter. Every progress update
    /// mutates the LevelData objects inside it rather than replacing them.
    /// </summary>
    private Dictionary<string, ChapterData> _chapterDatas;

    private ChapterData _currentChapterData;

    private LevelData _currentLevelData;

    private bool _attackPassLevel;

    /// <summary>
    /// Read by the CurrentLevelData setter to choose which of the three ExchangeDiffRecord fields
    /// receives the new level.
    /// </summary>
    private LevelStyle _style;

    private Dictionary<string , ChapterConfig> chapterConfigs;

    private int mOpenSweepTenVipLv = -1;

    /// <summary>
    /// Lazily filled by the LevelConfigs getter. GetLastLevel reads this field directly instead of
    /// the property.
    /// </summary>
    private Dictionary<string , LevelConfig> levelConfigs;
    private Dictionary<string, ConfigData> awardsConfig;
    private Dictionary<string, ConfigData> extraAwardsConfig;
    public byte currVipLevel;

    #endregion

    #region Property

    /// <summary>
    /// Lazily collects the level configs whose scene type is PVE or EmFuBen and keeps them in
    /// GameUtils.DicOrder order. GetChapterAndLevels follows that order, so it sets the order of
    /// levels inside each chapter.
    /// </summary>
    public Dictionary<string , LevelConfig> LevelConfigs
    {
	    get
	    {
		    if (levelConfigs == null)
		    {
				levelConfigs = new Dictionary<string, LevelConfig>();
				// The preparse filter compares raw content text, so both scene types are turned
				// into the decimal string of their enum value.
				string pveType = ((int)Def.eSceneType.PVE).ToString();
			    string emPveType = ((int)Def.eSceneType.EmFuBen).ToString();
				// The first delegate filters on raw preparse content and the second receives each
				// parsed LevelConfig together with a flag saying whether it came from the preparse
				// pass.
				Config.FindConfig<LevelConfig>(delegate(string id, Config.PreparseInfo v)
				{
					string type = v.GetContentValue("type");
					return type == pveType || type == emPveType;
				}, delegate(string id, LevelConfig v, bool isPreparse)
				{
					LevelConfig m = v;
					// The condition reduces to isPreparse, or type PVE, or type EmFuBen. The add
					// goes through the property, which now returns the non-null field, and a
					// repeated id makes Dictionary.Add throw.
					if (!(!isPreparse && m.type != Def.eSceneType.PVE) || m.type == Def.eSceneType.EmFuBen) LevelConfigs.Add(id, m);
				});
				levelConfigs = GameUtils.DicOrder(LevelConfigs);
		    }
		    return levelConfigs;
	    }
	    // Assigning null makes the next read rebuild the dictionary from config.
	    set { levelConfigs = value; }
    }

    /// <summary>
    /// Linear scan that returns the first extra-awards config whose levelId matches, or null. Every
    /// value in ExtraAwardsConfig must be a StageExtraAwardsConfig, because the result of the
    /// as-cast is used without a check.
    /// </summary>
    public StageExtraAwardsConfig getStageExtraAwardsConfig(string levelId) {
	    foreach (var v in ExtraAwardsConfig) {
		    StageExtraAwardsConfig s = v.Value as StageExtraAwardsConfig;
		    if (s.levelId == levelId) {
			    return s;
		    }
	    }
	    return null;
    }

    // 关卡是否通关
    public bool OnLevelPass(string levelId) {
	    bool ispass = false;
	    string chapterId = GameConfig.get<LevelConfig>(levelId).chapterId;
	    if (ChapterDatas.ContainsKey(chapterId)) {
		    for(int i = 0; i < ChapterDatas[chapterId].Levels.Count; i++){
			    LevelData data = ChapterDatas[chapterId].Levels[i];
			    if(data.Id.Equals(levelId)) {
				    ispass = data.Pass;
				    break;
			    }
		    }
	    }
	    return ispass;
    }

    /// <summary>
    /// Indexes a level list by Id so FlushChapters can do keyed lookups. A repeated Id makes
    /// Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, LevelData> ConvertLevelData(List<LevelData> levelDatas) {
	    var result = new Dictionary<string, LevelData>();

	    for (int i = 0; i < levelDatas.Count; i++) {
		    result.Add(levelDatas[i].Id, levelDatas[i]);
	    }

	    return result;
    }

	/// <summary>
	/// For each chapter config it creates a ChapterData, attaches a LevelData for every level
	/// config with the same chapterId (in LevelConfigs order), and attaches a ChapterStarAwardsData
	/// for every award config with that chapterId. The cost grows with chapters times (levels plus
	/// awards).
	/// </summary>
	private Dictionary<string, ChapterData> GetChapterAndLevels()
    {

        Dictionary<string, ChapterData> chapterDatas = new Dictionary<string, ChapterData>();

	    foreach (var c in ChapterConfigs)
	    {
		    ChapterData chapterData = new ChapterData(c.Value);
		    foreach (var l in LevelConfigs)
		    {
			    if (chapterData.Id == l.Value.chapterId)
			    {
				    LevelData levelData = new LevelData(l.Value);
				    chapterData.Levels.Add(levelData);
			    }
		    }
			foreach (var c1 in AwardsConfig)
			{
				// Every AwardsConfig value must be a ChapterStarAwardsConfig, because the as-cast
				// result is used without a check.
				ChapterStarAwardsConfig a = c1.Value as ChapterStarAwardsConfig;
				if (chapterData.Id.Equals(a.chapterId))
				{
					ChapterStarAwardsData acd = new ChapterStarAwardsData(a);
					chapterData.Awards.Add(acd);
				}
			}
			// Awards are sorted by Gear, so the award index that GetChapterAward receives refers
			// to this sorted position, not to the config order.
			chapterData.Awards = chapterData.Awards.OrderBy(s => s.Gear).ToList();
			chapterDatas.Add(chapterData.Id, chapterData);
		}
	    // Sorted again as a whole so that later enumeration of ChapterDatas follows the order
	    // GameUtils.DicOrder gives.
	    chapterDatas = GameUtils.DicOrder(chapterDatas);
	    return chapterDatas;
    }
    /// <summary>
    /// 按照类型查询章节数据
    /// </summary>
    /// <param name="style"></param>
    /// <returns></returns>
    public Dictionary<string, ChapterData> GetChaptersByStyle(LevelStyle style)
	{
		 Dictionary<string, ChapterData> chapterDatas = new Dictionary<string, ChapterData>();
		foreach (var c in ChapterDatas)
		{
			if(c.Value.Style == style){
				chapterDatas.Add(c.Value.Id, c.Value);
			}
		}
		chapterDatas = GameUtils.DicOrder(chapterDatas);
		return chapterDatas;
	}
    /// <summary>
    /// 查询章节列表
    /// </summary>
    /// <param name="style"></param>
    /// <returns></returns>
	public List<ChapterData> GetChapterListByStyle(LevelStyle style)
	{
		List<ChapterData> chapterDatas = new List<ChapterData>();
		foreach (var c in ChapterDatas)
		{
			if(c.Value.Style == style){
				chapterDatas.Add (c.Value);
			}
		}
		return chapterDatas;
	}
    /// <summary>
    /// 按照章节ID查询章节数据
    /// </summary>
    /// <param name="chaperId">章节ID</param>
    /// <returns></returns>
    public ChapterData GetChapterById(string chaperId)
	{
		return ChapterDatas[chaperId];
	}
    /// <summary>
    /// 查询当前类型的下一关
    /// </summary>
    /// <returns></returns>
    public LevelData GetNextLevel()
    {
        return GetNextLevel(Style);
    }
	/// <summary>
	/// PT returns the first unpassed level in chapter order. JY and EM skip chapters that fail
	/// CheckChaperOpen and skip levels whose CType is none. Example: PT chapter A has every level
	/// passed and chapter B has level b1 passed and b2 not, so b2 is returned.
	/// </summary>
	public LevelData GetNextLevel(LevelStyle style)
	{
        ChapterData chapterData = null;
        // When no candidate is found, the PT branch has chapterData pointing at the last PT
        // chapter visited, so the result is that chapter's final level.
        if (style == LevelStyle.PT)
        {
            foreach (var c in GetChaptersByStyle(style))
            {
                chapterData = c.Value;
                for (int i = 0; i < c.Value.Levels.Count; i++)
                {
                    if (!c.Value.Levels[i].Pass)
                    {
                        return c.Value.Levels[i];
                    }
                }
            }
        }
        else if (style == LevelStyle.JY)
        {
            foreach (var c in GetChaptersByStyle(style))
            {
                // Seeds the fallback with the first chapter, so that when no chapter is open the
                // result is the last level of the first chapter of this style.
                if (chapterData == null)
                    chapterData = c.Value;
                if (CheckChaperOpen(c.Value.Id))
                {
                    chapterData = c.Value;
                    for (int i = 0; i < c.Value.Levels.Count; i++)
                    {
                        if (!c.Value.Levels[i].Pass && c.Value.Levels[i].CType != Def.eSceneChildType.none)
                        {
                            return c.Value.Levels[i];
                        }
                    }
                }
            }
        }
        else if (style == LevelStyle.EM)
        {
            foreach (var c in GetChaptersByStyle(style))
            {
                if (chapterData == null)
                    chapterData = c.Value;
                if (CheckChaperOpen(c.Value.Id))
                {
                    chapterData = c.Value;
                    for (int i = 0; i < c.Value.Levels.Count; i++)
                    {
                        if (!c.Value.Levels[i].Pass && c.Value.Levels[i].CType != Def.eSceneChildType.none)
                        {
                            return c.Value.Levels[i];
                        }
                    }
                }
            }
        }
        // Reached when every candidate level is passed. At least one chapter of the style must
        // exist and the fallback chapter must have levels, otherwise this line throws.
        return chapterData.Levels[chapterData.Levels.Count - 1];
    }
    /// <summary>
    /// 查询当前类型的下一章，无下一章返回null
    /// </summary>
    /// <returns></returns>
    public ChapterData GetNextChapter()
    {
        return GetNextChapter(Style);
    }
	/// <summary>
	/// Returns the first chapter that still has work: for PT, any unpassed level or no levels at
	/// all; for JY and EM, an open chapter with an unpassed level whose CType is not none.
	/// Otherwise it returns the last chapter considered, or null when the style has no chapters.
	/// </summary>
	public ChapterData GetNextChapter(LevelStyle sty) {
		ChapterData result = null;
		// 当该证节中有未通关、或者未开放的关卡，认为该章节是下一章，返回
		if (sty == LevelStyle.PT) {
			// Applies DicOrder once more on top of the already ordered dictionary from
			// GetChaptersByStyle.
			var cs = GameUtils.DicOrder(GetChaptersByStyle(sty));
			foreach (var item in cs) {
				result = item.Value;
				// A chapter with no levels is returned immediately after logging, so progress
				// never seems to move past a chapter that has no levels configured.
				if (item.Value.Levels.Count <= 0) {
					Log.error("普通章节 " + item.Value.Id + " 未找到匹配的关卡信息,请检查关卡配置!");
					return item.Value;
				}

				// 核实该章节玩家是否已经通关，如果没有说明该章节没通关
				for (int i = 0; i < item.Value.Levels.Count; i++) {
					if (!item.Value.Levels[i].Pass) {
						return item.Value;
					}
				}
			}
		}
		else if (sty == LevelStyle.JY) {
			var cs = GameUtils.DicOrder(GetChaptersByStyle(sty));
			foreach (var item in cs) {
				// The first chapter becomes the fallback, and each open chapter then replaces it.
				// When every open chapter is finished, the last open one is returned.
				if (result == null)
					result = item.Value;
				if (CheckChaperOpen(item.Value.Id)) {
					result = item.Value;
					if (item.Value.Levels.Count <= 0) {
						Log.error("精英章节 " + item.Value.Id + " 未找到匹配的关卡信息,请检查关卡配置!");
						return item.Value;
					}

					for (int i = 0; i < item.Value.Levels.Count; i++) {
						if (!item.Value.Levels[i].Pass && item.Value.Levels[i].CType != Def.eSceneChildType.none) {
							return item.Value;
						}
					}
				}
			}
		}
		else if (sty == LevelStyle.EM) {
			var cs = GameUtils.DicOrder(GetChaptersByStyle(sty));
			foreach (var item in cs) {
				if (result == null)
					result = item.Value;
				if (CheckChaperOpen(item.Value.Id)) {
					result = item.Value;
					if (item.Value.Levels.Count <= 0) {
						Log.error("噩梦章节 " + item.Value.Id + " 未找到匹配的关卡信息,请检查关卡配置!");
						return item.Value;
					}

					for (int i = 0; i < item.Value.Levels.Count; i++) {
						if (!item.Value.Levels[i].Pass && item.Value.Levels[i].CType != Def.eSceneChildType.none) {
							return item.Value;
						}
					}
				}
			}
		}

		return result;
	}
    /// <summary>
    /// 按关卡ID查询对应的章节ID
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public string GetLevelInChapter(string levelId)
    {
        var l = GameConfig.get<LevelConfig>(levelId);
        if (l != null) { return l.chapterId; } 
        return null;
    }


	/// <summary>
    /// 查询当前章节的下一章节,没有返回null
    /// </summary>
    /// <param name="cId"></param>
    /// <returns></returns>
    public ChapterData GetUsableNextChapter(string cId)
    {
		string condition = string.Empty;
		return GetUsableNextChapter (cId, out condition);
    }
	/// <summary>
	/// Returns the chapter cId itself, not a following one, when at least one of its levels is
	/// reachable. Otherwise it returns null and fills condition with a localized explanation. A
	/// null, empty or unknown cId returns null with condition left null.
	/// </summary>
	public ChapterData GetUsableNextChapter(string cId , out string condition) {
		condition = null;
		// 验证当前的章节是否有下一章节
		if (!string.IsNullOrEmpty(cId) && ChapterDatas.ContainsKey(cId)) {
			for (int i = 0; i < ChapterDatas[cId].Levels.Count; i++) {
				if (ChapterDatas[cId].Style == LevelStyle.PT) {
					// Reduces to Pass or Enable, or to being the next level from GetNextLevel().
					// GetNextLevel() uses the model's current Style, not this chapter's style, and
					// runs only when the first part is false.
					if (!(!ChapterDatas[cId].Levels[i].Pass && !ChapterDatas[cId].Levels[i].Enable) || GetNextLevel().Id.Equals(ChapterDatas[cId].Levels[i].Id)){
						return ChapterDatas[cId];
					}
				}
				else if (ChapterDatas[cId].Style == LevelStyle.JY) {
					// CheckChaperOpen is called for each level and rewrites condition each time.
					// After a failure, condition holds the message about the missing prerequisite
					// chapter.
					if(CheckChaperOpen(cId , out condition)){
						// JY levels count when passed, enabled or next, and only when their CType
						// is not none.
						if((ChapterDatas[cId].Levels[i].Pass || ChapterDatas[cId].Levels[i].Enable || GetNextLevel().Id.Equals(ChapterDatas[cId].Levels[i].Id)) 
						   && ChapterDatas[cId].Levels[i].CType != Def.eSceneChildType.none){
							return ChapterDatas[cId];
						}
					}
				} 
				else if (ChapterDatas[cId].Style == LevelStyle.EM) {
					if (CheckChaperOpen(cId, out condition)) {
						if ((ChapterDatas[cId].Levels[i].Pass || ChapterDatas[cId].Levels[i].Enable || GetNextLevel().Id.Equals(ChapterDatas[cId].Levels[i].Id))
							&& ChapterDatas[cId].Levels[i].CType != Def.eSceneChildType.none) {
							return ChapterDatas[cId];
						}
					}
				}
			}

			// With no prerequisite message, ScriptLang_337 is used; otherwise ScriptLang_338 is
			// appended to the prerequisite message.
			if(string.IsNullOrEmpty(condition)){
				condition = Lang.get("ScriptLang_337");
			}else{
				condition += Lang.get("ScriptLang_338");
			}

			// ChapterDatas[cId].Id indexes the same chapter again, assuming keys equal ids. The
			// chapter must have at least one level. Example: the player is level 20 and
			// Levels[0].MaxLv is 25, so the level-requirement text with 25 is appended.
			if(UserInfoModel.inst.Lv < ChapterDatas[ChapterDatas[cId].Id].Levels[0].MaxLv){
				condition += Lang.get("ScriptLang_339") + ChapterDatas[ChapterDatas[cId].Id].Levels[0].MaxLv + Lang.get("ScriptLang_220");
			}
		}
		return null;
	}

    /// <summary>
    /// 查询用户开放的前一个章节 ,没有返回Null
    /// </summary>
    /// <param name="cId"></param>
    /// <returns></returns>
    public ChapterData GetUsableFrontChapter(string cId)
	{
		foreach (var chapterData in ChapterDatas)
		{
			// Each chapter's NextCId must be non-null, because Equals is called on it.
			if (chapterData.Value.NextCId.Equals(cId)) {
                for (int i = 0; i < chapterData.Value.Levels.Count; i++){
                    if (chapterData.Value.Style == LevelStyle.JY)
                    {
						 if(!chapterData.Value.Levels[i].Pass  && chapterData.Value.Levels[i].CType != Def.eSceneChildType.none){
							return null;
						}
                    }else if (chapterData.Value.Style == LevelStyle.EM) {
						if(!chapterData.Value.Levels[i].Pass  && chapterData.Value.Levels[i].CType != Def.eSceneChildType.none){
							return null;
						}
					}
                }
                return chapterData.Value;
			}
		}
		return null;
	}
    /// <summary>
    /// 按关卡ID查章节数据
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public ChapterData GetChapterByLevelId(string levelId)
	{
		if(string.IsNullOrEmpty(levelId)) return null;
		return ChapterDatas[GameConfig.get<LevelConfig>(levelId).chapterId];
	}
    /// <summary>
    /// 按关卡ID查询关卡数据
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public LevelData GetLevelDataByLevelId(string levelId)
    {
        foreach(var chapterData in ChapterDatas){
            for(int i = 0 ; i < chapterData.Value.Levels.Count; i++){
                if(levelId.Equals(chapterData.Value.Levels[i].Id)){
                    return chapterData.Value.Levels[i];
                }
            }
        }
        return null;
    }


	//------------------------------------------------------------------------
    //查询满星最大章节的最大的3星关卡
    //------------------------------------------------------------------------
    public LevelData GetThreeStarLevel(LevelStyle style)
    {
        LevelData level = null;
        // Slot 0 holds the highest chapter id visited so far and slot 1 the highest qualifying
        // level id. Both start at int.MinValue so the first values always replace them.
        int[] findChapterArray = new int[2]{int.MinValue , int.MinValue};
        foreach (var temp in GetChaptersByStyle(style))
         {
            //章节未开启
            if(style != LevelStyle.PT && !CheckChaperOpen(temp.Value.Id)){
                continue;
            }

            ChapterData chapter = temp.Value;
            int temp1 = int.Parse(chapter.Id);
            // Skips any chapter whose numeric id is lower than one already visited, so
            // out-of-order chapters cannot overwrite the result.
            if(temp1 <  findChapterArray[0])
                continue;
            findChapterArray[0] = temp1;
            for(int i = 0 ; i < chapter.Levels.Count ; i ++)
            {
                LevelData item = chapter.Levels[i];
                int t = int.Parse(item.Id);
                // Slot 1 is never reset between chapters. Example: chapter 101 has level 1001 at
                // 3/3 and 1002 at 2/3, and chapter 102 has only small level 1003 at 3/3, so 1001
                // is returned.
                if(item.Star >= item.MaxStar && findChapterArray[1] < t && item.CType != Def.eSceneChildType.small)
                {
                   findChapterArray[1] = t;
                   level = item;
                }
            }
        }
        return level;
    }
    /// <summary>
    /// 按指定类型查询当前关卡的前指定类型的关卡，没有返回NULL
    /// </summary>
    /// <param name="level">当前关卡ID</param>
    /// <returns></returns>
    public LevelData GetBeforeLevelByType(LevelData level , Dictionary<string , Def.eSceneChildType> cTypes)
    {
        foreach(var v in LevelConfigs)
		{
			if(v.Value.nextId.Equals(level.Id)){
                if(cTypes.ContainsKey(v.Value.cType)){
                    return GetLevelDataByLevelId(v.Value.id);
                }
                // Steps to the predecessor with a throwaway LevelData built from its config,
                // because only its Id is needed for the next lookup.
                return GetBeforeLevelByType(new LevelData(v.Value) , cTypes);
			}
		}
		return null;
    }


    /// <summary>
    /// Reads the backing field, so LevelConfigs must have been built already, which building
    /// ChapterDatas does. Scanning in order, it returns the id of the level whose nextId points
    /// here, or this level's own id if its config is reached first and has no nextId, or else null.
    /// </summary>
    public string GetLastLevel(LevelData levelData) {
	    foreach (var item in levelConfigs.Values) {
		    if (item.nextId.Equals(levelData.Id)) {
			    return item.id;
		    }
		    if (item.id == levelData.Id && string.IsNullOrEmpty(item.nextId)) {
			    return levelData.Id;
		    }
	    }
        return null;
    }
    /// <summary>
    /// 按指定类型查询当前关卡的后指定类型的关卡，没有返回NULL
    /// </summary>
    /// <param name="level">当前关卡ID</param>
    /// <returns></returns>
    public LevelData GetAfterLevelByType(LevelData level, Dictionary<string, Def.eSceneChildType> cTypes)
    {
        foreach (KeyValuePair<string, LevelConfig> v in LevelConfigs){
            if (v.Value.id.Equals(level.NextId))
            {
                // Looks the config up again by its own id, which gives the same config as v.Value.
                if (cTypes.ContainsKey(LevelConfigs[v.Value.id].cType))
                {
                    return GetLevelDataByLevelId(v.Value.id);
                }
                return GetAfterLevelByType(new LevelData(v.Value), cTypes);
            }
        }
        return null;
    }


    #endregion

    #region  Public Function

    /// <summary>
    /// Clears the transient selection state but leaves chapter progress in ChapterDatas alone.
    /// CurrentLevelData is cleared while Style still holds its old value, which also clears that
    /// style's exchange record. The three records are then nulled explicitly and Style goes back to
    /// PT last.
    /// </summary>
    public void Recovery()
    {
        InSrc = null;
        OpenLevel = null;
        CurrentLevelData = null;
        CurrentChapterData = null;
        ExchangeDiffRecordNormalLevel = null;
        ExchangeDiffRecordEliteLevel = null;
        ExchangeDiffRecordNightmareLevel = null;
        Style = LevelStyle.PT;
    }

    /// <summary>
    /// 查询指定章节的第一个大关卡
    /// </summary>
    /// <param name="chaper"></param>
    /// <returns></returns>
    public LevelData GetFirstLargeLevelByChaper(string chaper)
    {
        for(int i = 0 ; i < ChapterDatas[chaper].Levels.Count ; i++){
            if(ChapterDatas[chaper].Levels[i].CType == Def.eSceneChildType.large){
                return ChapterDatas[chaper].Levels[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 查询是否有可领取奖励的章节 有返回该章节数据 没有返回空
    /// </summary>
    /// <returns></returns>
    public ChapterData GetCanAwardsChaper()
    {
        foreach (var temp in GetChaptersByStyle(LevelStyle.PT))
        {
            if (this.CheckBoxGet(temp.Value.Id))
            {
                return temp.Value;
            }
        }
        foreach (var temp in GetChaptersByStyle(LevelStyle.JY))
        {
            if (this.CheckBoxGet(temp.Value.Id))
            {
                return temp.Value;
            }
        }
        foreach (var temp in GetChaptersByStyle(LevelStyle.EM))
        {
            if (this.CheckBoxGet(temp.Value.Id))
            {
                return temp.Value;
            }
        }
        return null;
    }
    /// <summary>
    /// 检查指定的章节是否领取过奖励
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool CheckChapterAwardGet(string cid)
    {
        ChapterData chapter = ChapterDatas[cid];
        // The indexer throws for an unknown id, so this check only catches a null value stored
        // under an existing key.
        if (chapter == null)
            return false;
        for (int i = 0; i < chapter.Awards.Count; i++)
        {
            if (chapter.Awards[i].IsGet)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 获取所有章节获得的总星数
    /// </summary>
    /// <returns></returns>
    public int GetAllChapterGainTotalStar()
    {
        int result = 0;
        foreach (var chapter in ChapterDatas.Values)
        {
            if (CheckChaperPass(chapter.Id))
            {
                result += GetChapterGainTotalStar(chapter.Id);
            }
        }
        return result;
    }
    /// <summary>
    /// 查询当前章节已获得的星数
    /// </summary>
    /// <param name="cId"></param>
    /// <returns></returns>
    public int GetChapterGainTotalStar(string cId)
    {
        int result = 0;
        ChapterData chapter = ChapterDatas[cId];
        for (int i = 0; i < chapter.Levels.Count; i++)
        {
            if(chapter.Levels[i].CType != Def.eSceneChildType.none)
                result += chapter.Levels[i].Star;
        }
        return result;
    }
    /// <summary>
    /// 查询当前章节的满星数
    /// </summary>
    /// <param name="cId"></param>
    /// <returns></returns>
    public int GetChapterMaxTotalStar(string cId)
    {
        int result = 0;
        ChapterData chapter = ChapterDatas[cId];
        for (int i = 0; i < chapter.Levels.Count; i++)
        {
             if(chapter.Levels[i].CType != Def.eSceneChildType.none)
            {
                result += chapter.Levels[i].MaxStar;
            }
        }
        return result;
    }
    /// <summary>
    /// 查询关数该章节是否开启领取
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public bool CheckBoxGet(string chapterId)
    {
        ChapterData chapter = ChapterDatas[chapterId];
        for (int i = 0; i < chapter.Awards.Count; i++)
        {
            if (this.GetChapterGainTotalStar(chapterId) >= int.Parse(chapter.Awards[i].StarNum) && !chapter.Awards[i].IsGet)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 检查精英副本章节是否可以进入，若配置中为配置，则返回false
    /// 不是对章节最后一个关卡数据进行验证，而是对整个精英副本章节数据进行验证
    /// </summary>
    /// <returns></returns>
    public bool CheckJYChaper()
	{
		string msg = string.Empty;
		return CheckJYChaper (out msg);
	}
	/// <summary>
	/// True when at least one JY chapter is fully passed. With no JY chapters at all, it returns
	/// false and logs the Level_jy_no_cfg text. Otherwise the answer is CheckChaperOpen on the
	/// first JY chapter, with its message passed through.
	/// </summary>
	public bool CheckJYChaper(out string msg)
	{
		msg = string.Empty;
		bool result = true;
		int passNum = 0;
		ChapterData chapterData = null;
		foreach(var temp in GetChaptersByStyle(LevelStyle.JY))
		{
            if (chapterData == null) {
                chapterData = temp.Value;
            }
			if(CheckChaperPass(temp.Value.Id)){
				passNum++;
			}
		}

		if(passNum <= 0){
            if (chapterData == null) {
				result = false;
				msg = Lang.get("Level_jy_no_cfg");
		        Log.error(msg);
		    }else {
				result = CheckChaperOpen(chapterData.Id , out msg);
		    }
		}
		return result;
	}

	/// <summary>
	/// Convenience overload that drops the message.
	/// </summary>
	public bool CheckEMChaper()
	{
		string msg = string.Empty;
		return CheckEMChaper (out msg);
	}

	/// <summary>
	/// 检查噩梦副本章节是否可以进入，若配置中为配置，则返回false
	/// 不是对章节最后一个关卡数据进行验证，而是对整个噩梦副本章节数据进行验证
	/// </summary>
	/// <returns></returns>
	public bool CheckEMChaper(out string msg)
	{
		msg = string.Empty;
		bool result = true;
		int passNum = 0;
		ChapterData chapterData = null;
		foreach(var temp in GetChaptersByStyle(LevelStyle.EM))
		{
            if (chapterData == null) {
                chapterData = temp.Value;
            }
			if(CheckChaperPass(temp.Value.Id)){
				passNum++;
			}
		}
		if(passNum <= 0){
            if (chapterData == null)
            {
				result = false;
				msg = Lang.get("Level_em_no_cfg");
                Log.error(msg);
            }else {
				result = CheckChaperOpen(chapterData.Id , out msg);
            }
		}
		return result;
	}
    /// <summary>
    /// 查询指定章节是否开启
    /// </summary>
    /// <param name="chaperId"></param>
    /// <returns></returns>
    public bool CheckChaperOpen(string chaperId)
	{
		string msg = string.Empty;
		return CheckChaperOpen (chaperId , out msg);
	}
	/// <summary>
	/// A chapter counts as open when every level with CType other than none is passed, or when it
	/// lists OpenCon prerequisites and each of them is fully passed. Example: a chapter with an
	/// unpassed level and OpenCon {"101"} is open only once CheckChaperPass("101") is true; with no
	/// OpenCon it is closed until every such level is passed.
	/// </summary>
	public bool CheckChaperOpen(string chaperId , out string msg)
	{
		msg = string.Empty;
		// An unknown chapter id throws from the indexer.
		ChapterData chaper = ChapterDatas[chaperId];
		//第一关不存在完成 开启条件为所有关卡未完成且开启 即可开启章节
		for (int i = 0; i < chaper.Levels.Count; i++)
		{
			if(!chaper.Levels[i].Pass && chaper.Levels[i].CType != Def.eSceneChildType.none)
			{
				if(chaper.OpenCon != null && chaper.OpenCon.Length > 0){
					for(int j =0 ; j < chaper.OpenCon.Length ; j++){
						// Each prerequisite id must exist in ChapterDatas. The first unpassed
						// prerequisite sets msg to ScriptLang_340 filled with that chapter's style
						// name, followed by its name.
						if(!CheckChaperPass(chaper.OpenCon[j])){
							ChapterData preChaper = ChapterDatas[chaper.OpenCon[j]];
							msg = Lang.get("ScriptLang_340", Lang.get("Level_style_" + preChaper.BaseData.style)) + preChaper.Name;
							return false;
						}
					}
				}else{
					// A chapter without prerequisites and with unfinished levels is treated as
					// closed, and msg stays empty.
					return false;
				}

			}
		}
		return true;
	}
    /// <summary>
    /// 验证精英副本章节已开启
    /// </summary>
    /// <returns></returns>
    public bool CheckJyChaptersOpen() {
	    string Msg;
        return CheckJYChaper(out Msg);
    }
    /// <summary>
    /// 按关卡ID查询是否已经通关
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public bool CheckLevelPass(string levelId)
    {
        LevelConfig lf = GameConfig.get<LevelConfig>(levelId);
        string chapterId = lf.chapterId;
        bool ispass = false;
        if (ChapterDatas.ContainsKey(chapterId))
        {
            for(int i = 0 ; i< ChapterDatas[chapterId].Levels.Count ; i++){
                 if(ChapterDatas[chapterId].Levels[i].Id.Equals(levelId)){
                    ispass = ChapterDatas[chapterId].Levels[i].Pass;
                    break;
                }
            }
        }
        return ispass;
    }

    /// <summary>
    /// 按关卡ID查询关卡当前是否激活
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public bool CheckLevelEnable(string levelId)
    {
        LevelConfig lf = GameConfig.get<LevelConfig>(levelId);
        string chapterId = lf.chapterId;
        bool ispass = false;
        if (ChapterDatas.ContainsKey(chapterId))
        {
            if (ChapterDatas[chapterId].Style == LevelStyle.JY && !CheckChaperOpen(chapterId)) {
                return ispass;
            }
            if (ChapterDatas[chapterId].Style == LevelStyle.EM && !CheckChaperOpen(chapterId)) {
                return ispass;
            }
            // The loop does not stop at a match, so if an id repeats, the last matching entry
            // decides.
            for (int i = 0; i < ChapterDatas[chapterId].Levels.Count; i++)
            {
                if (ChapterDatas[chapterId].Levels[i].Id.Equals(levelId))
                {
                    ispass = ChapterDatas[chapterId].Levels[i].Enable;
                }
            }
        }
        return ispass;
    }
    /// <summary>
    /// 查询章节是否通关
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public bool CheckChaperPass(string chapterId)
    {
        for (int i = 0; i < ChapterDatas[chapterId].Levels.Count; i++)
        {
            if (!ChapterDatas[chapterId].Levels[i].Pass)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 验证关卡是否是章节的首关
    /// </summary>
    /// <param name="_chapterId"></param>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public bool CheckLevelFirst(string _chapterId, string levelId)
    {
        ChapterData chapter = ChapterDatas[_chapterId];
        LevelData level = chapter.Levels[0];
        return level.Id.Equals(levelId);

    }
    /// <summary>
    /// 验证关卡是否是章节的尾关
    /// </summary>
    /// <param name="_chapterId"></param>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public bool CheckLevelLast(string _chapterId, string levelId)
    {
        ChapterData chapter = ChapterDatas[_chapterId];
        LevelData level = chapter.Levels[chapter.Levels.Count - 1];
        return level.Id.Equals(levelId);
    }
    /// <summary>
    /// 按章节类型查询最大章节的最后一个关卡是否通关
	/// LevelStyle 枚举用来区分 普通、精英、噩梦 三种类型; 默认 普通
    /// </summary>
	/// <param name="style"></param>
    /// <returns></returns>
    public bool CheckChaperLastLevelPassByStyle(LevelStyle style = LevelStyle.PT) {
	    string cid;

	    if (style == LevelStyle.PT) {
			var cs = GetChaptersByStyle(style);
			ChapterData[] csd = new ChapterData[cs.Count];
			cs.Values.CopyTo(csd, 0);

		    csd = csd.OrderBy(o => o.Id).ToArray();
		    
		    cid = csd[csd.Length - 1].Id;
		}else {
			var cs = GetChaptersByStyle(style);
			ChapterData[] csd = new ChapterData[cs.Count];
			cs.Values.CopyTo(csd, 0);
		    csd = csd.OrderBy(o => o.Id).ToArray();
		    cid = csd[csd.Length - 1].Id;
		}

	    // Only an empty or null Id on the chosen chapter reaches this early false.
	    if (string.IsNullOrEmpty(cid)) return false;

		ChapterData chapter = ChapterDatas[cid];
		LevelData level = chapter.Levels[chapter.Levels.Count - 1];
		return level.Pass;
	}


    /// <summary>
    /// 设置章节的星星奖励已领取
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="index"></param>
    public void GetChapterAward(string cid, int index)
    {
        ChapterDatas[cid].Awards[index].IsGet = true;
    }

    /// <summary>
    /// 根据关卡ID检查关卡是否开启
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public bool CheckLevelOpen(string levelId)
    {
        bool result = false;
        ChapterData chapter = this.GetChapterByLevelId(levelId);
        if (chapter != null)
        {
            if (chapter.Style == LevelStyle.JY)
            {
                if (CheckChaperOpen(chapter.Id))
                {
                    LevelData level = GetLevelDataByLevelId(levelId);
                    // GetNextLevel is called with the chapter's style here, not the model's
                    // current Style.
                    if (level.Pass || level.Enable || GetNextLevel(chapter.Style).Id.Equals(levelId))
                    {
                        result = true;
                    }
                }
            } else if (chapter.Style == LevelStyle.EM) {
				if (CheckChaperOpen(chapter.Id))
				{
					LevelData level = GetLevelDataByLevelId(levelId);
					if (level.Pass || level.Enable || GetNextLevel(chapter.Style).Id.Equals(levelId))
					{
						result = true;
					}
				}
			}
            else
            {
                LevelData level = GetLevelDataByLevelId(levelId);

				// Only this branch guards against a missing LevelData.
				if(level != null && (level.Pass || level.Enable || GetNextLevel(chapter.Style).Id.Equals(levelId))) {
					result = true;
				}
            }
        }
        return result;
    }
    /// <summary>
    /// 按关卡Id查询该关卡是否是章节中最后一个
    /// </summary>
    /// <param name="levelid"></param>
    /// <returns></returns>
    public bool CheckLevelIsLastInChapter(string levelid)
    {
        LevelConfig lc = GameConfig.get<LevelConfig>(levelid);
        if (lc != null)
        {
            if (string.IsNullOrEmpty(lc.nextId))
            {
                return true;
            }
            else
            {
                LevelConfig lc1 = GameConfig.get<LevelConfig>(lc.nextId);
                if (lc.chapterId != lc1.chapterId)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies a server snapshot. Levels listed in it become enabled and passed and take Star,
    /// Times, Day, ResetTimes and ResetIndex from it. Listed chapters' levels missing from the
    /// snapshot are disabled, but their Pass is kept. Chapters absent from the snapshot, and an
    /// empty or null snapshot, change nothing.
    /// </summary>
    public void FlushChapters(Dictionary<string , ChapterData> chapters) {
	    if (chapters == null || chapters.Count <= 0)
		    return;

	    foreach (var item in ChapterDatas) {
			if(chapters.ContainsKey(item.Value.Id)){
			    var levelDatas = ConvertLevelData(chapters[item.Value.Id].Levels);
			    for (int i = 0; i < ChapterDatas[item.Value.Id].Levels.Count; i++) {
				    LevelData temp = ChapterDatas[item.Value.Id].Levels[i];
				    if (levelDatas.ContainsKey(temp.Id)) {
					    temp.Enable = true;
					    temp.Star = levelDatas[temp.Id].Star;
					    temp.Times = levelDatas[temp.Id].Times;
					    temp.Pass = true;
					    temp.Day = levelDatas[temp.Id].Day;
					    temp.ResetTimes = levelDatas[temp.Id].ResetTimes;
					    temp.ResetIndex = levelDatas[temp.Id].ResetIndex;
				    }else {
					    temp.Enable = false;
				    }
			    }
			}
	    }
    }
    /// <summary>
    /// 章节数据重置 请求重置当天所有副本数据
    /// </summary>
    public void ChapterDataReset(CallBack callBack)
	{
		GameNetBase.getNet<SceneNet>().GetDuplicateInfo(delegate (Dictionary<string, ChapterData> chapters, int day)
		{
		    FlushChapters(chapters);
			if (callBack != null)
			{
				callBack();
			}
		});
	}
    /// <summary>
    /// 设置章节关卡通关
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="levelId"></param>
    /// <param name="star"></param>
    public void LevelPass(string chapterId , string levelId , int star)
	{
		if (ChapterDatas.ContainsKey(chapterId))
		{
			ChapterData chapter = ChapterDatas[chapterId];
			for (int i = 0; i < chapter.Levels.Count; i++)
			{
				LevelData temp = chapter.Levels[i];
				if (temp.Id.Equals(levelId))
				{
					temp.Enable      = true;
					temp.Star        = temp.Star > star ? temp.Star : star; 
					temp.Times++;
				    temp.ResetIndex = temp.ResetIndex > 0 ? temp.ResetIndex : 1;
				    // Worked example: MaxResetTimes 2, VIP levelReset 1 and ResetIndex 1 give
				    // total 3, so a ResetTimes of 0 becomes 3; with ResetIndex 2 the same numbers
				    // give 2. EM chapters use emLevelReset instead, and the float is truncated by
				    // the int cast.
				    float total = temp.MaxResetTimes;
				    if (chapter.Style == LevelStyle.EM) total += GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString()).emLevelReset;
					else if(chapter.Style == LevelStyle.JY || chapter.Style == LevelStyle.PT) total += GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString()).levelReset;

				    total -= temp.ResetIndex - 1;
                    temp.ResetTimes = temp.ResetTimes > 0 ?temp.ResetTimes :(int)total;

					temp.Pass        = true;
					break;
				}
			}
		}
	}
	/// <summary>
	/// 更新买所有精英副本挑战次数时同步数据
	/// </summary>
	public void UpdateLevelDataBuyNum(int jyAdd , int emAdd){
		foreach(var chapter in ChapterDatas){
			if(chapter.Value.Style == LevelStyle.JY && jyAdd > 0 ){
				for (int i = 0; i < chapter.Value.Levels.Count; i++){
					chapter.Value.Levels[i].ResetTimes += jyAdd;
				}

			}else if(chapter.Value.Style == LevelStyle.EM && emAdd > 0 ){
				for (int i = 0; i < chapter.Value.Levels.Count; i++){
					chapter.Value.Levels[i].ResetTimes += emAdd;
				}
			}
		}
	}

    /// <summary>
    /// 更新关卡次数
    /// </summary>
    /// <param name="levelId"></param>
    /// <param name="times"></param>
    /// <returns></returns>
    public LevelData UpdateLevel(string levelId, int times)
    {
        LevelData level = GetLevelDataByLevelId(levelId);
        level.Times = times;
        return level;
    }
    /// <summary>
    /// 更新关卡可重置次数
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public LevelData UpdateLevelResetTimes(string levelId)  
    {
        LevelData level = GetLevelDataByLevelId(levelId);
        level.ResetTimes--;
        level.ResetIndex++;
        return level;
    }
    /// <summary>
    /// 关卡退出时回退至章节
    /// </summary>
    public void ExitLevelBack()
    {
        LevelView showView = Facade.getModuleView<LevelController, LevelView>();
        if (showView)
        {
            ExitLevelBackData = CurrentLevelData;
        }
    }

    public void ClearExitLevelBack()
    {
        ExitLevelBackData = null;
    }


    /// <summary>
    /// CurrentLevelData must be set, because GetCanMoveLevel reads its CType.
    /// </summary>
    public LevelData GetCanMoveLevelByCurrent()
    {
        return GetCanMoveLevel(CurrentLevelData);
    }
    /// <summary>
    /// Scans from the end for the last level with CType other than none that is passed or enabled.
    /// Example: levels a (passed), b (enabled), c (neither) return b. When none qualifies it falls
    /// back to the first level, so the chapter must not be empty.
    /// </summary>
    public LevelData GetChaperCanMoveLevel(ChapterData chapter) {
	    for (int i = chapter.Levels.Count - 1; i >= 0; i--) {
		    if (chapter.Levels[i].CType != Def.eSceneChildType.none) {
			    if (chapter.Levels[i].Pass || chapter.Levels[i].Enable) {
				    return chapter.Levels[i];
			    }
		    }
	    }

	    var result = chapter.Levels[0];
	    return result;
    }
    /// <summary>
    /// 查询当前关卡模式中可挑战的下一关
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public LevelData GetCanMoveLevel(LevelData level)
    {
        if (level.CType != Def.eSceneChildType.none)
            return level;
        ChapterData chapter = null;
        if (Style == LevelStyle.PT)
        {
            foreach (var c in GetChaptersByStyle(Style))
            {
                chapter = c.Value;
                for (int i = 0; i < c.Value.Levels.Count; i++)
                {
                    LevelData temp = c.Value.Levels[i];
                    if (ClassStaticEx.ToInt(temp.Id) > ClassStaticEx.ToInt(level.Id) && temp.CType != Def.eSceneChildType.none)
                    {
                        return c.Value.Levels[i];
                    }
                }
            }
        }
        else if (Style == LevelStyle.JY)
        {
            foreach (var c in GetChaptersByStyle(Style))
            {
                chapter = c.Value;
                for (int i = 0; i < c.Value.Levels.Count; i++)
                {
                    LevelData temp = c.Value.Levels[i];
                    if (ClassStaticEx.ToInt(temp.Id) > ClassStaticEx.ToInt(level.Id) && temp.CType != Def.eSceneChildType.none)
                    {
                        return c.Value.Levels[i];
                    }
                }
            }
        }
        else if (Style == LevelStyle.EM)
        {
            foreach (var c in GetChaptersByStyle(Style))
            {
                chapter = c.Value;
                for (int i = 0; i < c.Value.Levels.Count; i++)
                {
                    LevelData temp = c.Value.Levels[i];
                    if (ClassStaticEx.ToInt(temp.Id) > ClassStaticEx.ToInt(level.Id) && temp.CType != Def.eSceneChildType.none)
                    {
                        return c.Value.Levels[i];
                    }
                }
            }
        }
        // Fallback is the last level of the last chapter of the current Style. That style must
        // have at least one chapter.
        var result = chapter.Levels[chapter.Levels.Count - 1];
        return result;
    }
    /// <summary>
    /// 获取关卡允许的最大选将数量
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public int GetMaxChooseRoleCount(LevelData data)
    {
		int maxCount = 5;
        if (Style.Equals(LevelStyle.EM))
        {
			List<LevelPassType> types = data.emPassType;
			string[] ds = data.baseData.emLimitData;
			for (int i = 0; i < types.Count; i++)
            {
                switch (types[i])
                {
                    case LevelPassType.Type4:
                    case LevelPassType.Type17:
						if(ClassStaticEx.ToInt(ds[i]) < maxCount) maxCount = ClassStaticEx.ToInt(ds[i]);
                        break;
                }
            }
        }
        return maxCount;
    }
    /// <summary>
    /// 获取关卡选将的类型
    /// </summary>
    /// <returns></returns>
    public Def.SrcType GetOpenChooseRoleSrcType()
    {
		Def.SrcType type = Def.SrcType.PVE;
        if (Style.Equals(LevelStyle.EM))
            type = Def.SrcType.EM_FUBEN;
        return type;
    }

    /// <summary>
    /// Returns the config of the first chapter whose nextCId equals cid, or null. Each chapter's
    /// nextCId must be non-null.
    /// </summary>
    public ChapterConfig GetBeforeChapter(string cid)
    {
        foreach (ChapterData data in ChapterDatas.Values)
        {
            if (data.BaseData.nextCId.Equals(cid))
                return data.BaseData;
        }
        return null;
    }
    /// <summary>
    /// 检查英雄选择是否满足噩梦副本通关条件
    /// </summary>
    /// <returns></returns>
    public bool CheckChooseRoleIsOk(LevelData level ,Dictionary<string, RoleData> dic ,bool showTips = false)
    {
        bool result = true;
        if (Style.Equals(LevelStyle.EM))
        {
        string tips = string.Empty;
        string[] array = level.baseData.emLimitData; 
        List<LevelPassType> levelPassType = level.emPassType;
        bool flag;
        for (int i = 0; i < levelPassType.Count; i++)
        {
            flag = false;
            switch (levelPassType[i])
            {
                // Types 3 and 11 require the role id in the limit to be a key of the selection.
                // The tip names the role from RoleConfig, so that config must exist.
                case LevelPassType.Type3:
                case LevelPassType.Type11:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        if (dic.ContainsKey(array[i]))
                        {
                            flag = true;
                        }
                        else
                        {
                            var r = GameConfig.get<RoleConfig>(array[i]);
                            tips = Lang.get("emFuBen_tips_2", r.name);
                        }

                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Limit "pos,count" needs at least count roles with that RolePosType. Example:
                // "1,2" with one such role fails with emFuBen_tips_3. Position values other than 1
                // to 3 always pass.
                case LevelPassType.Type13:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] atkS = array[i].Split(',');
                        int atkT = ClassStaticEx.ToInt(atkS[0]);
                        int t = 0;
                        foreach (var item in dic)
                        {
                            if (((int)item.Value.baseData.RolePosType) == atkT)
                            {
                                t++;
                            }
                        }
                        if (atkT == 1 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_3", atkS[1]);
                        }
                        else if (atkT == 2 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_4", atkS[1]);
                        }
                        else if (atkT == 3 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_5", atkS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Limit "atk,count" needs exactly count roles with that RoleAtkType, checked only
                // for attack types 1 and 2.
                case LevelPassType.Type14:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] atkS = array[i].Split(',');
                        int atkT = ClassStaticEx.ToInt(atkS[0]);
                        int t = 0;
                        foreach (var item in dic)
                        {
                            if (((int)item.Value.baseData.RoleAtkType) == atkT)
                            {
                                t++;
                            }
                        }
                        if (atkT == 1 && t != ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_6", atkS[1]);
                        }
                        else if (atkT == 2 && t != ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_7", atkS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Limit is the largest allowed number of selected roles. Example: limit "3" with
                // four roles fails with emFuBen_tips_8.
                case LevelPassType.Type17:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        if (dic.Count <= ClassStaticEx.ToInt(array[i]))
                        {
                            flag = true;
                        }
                        else
                        {
                            tips = Lang.get("emFuBen_tips_8", array[i]);
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Limit "type,count" needs exactly count roles whose StoleConfig type matches.
                // Each role key must have a StoleConfig. Types outside 1 to 7 always pass.
                case LevelPassType.Type19:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] stoleS = array[i].Split(',');
                        int stoleT = ClassStaticEx.ToInt(stoleS[0]);
                        int t = 0;
                        int n = ClassStaticEx.ToInt(stoleS[1]);
                        foreach (var item in dic)
                        {
                            StoleConfig config = GameConfig.get<StoleConfig>(item.Key);
                            if (config.type == stoleT)
                            {
                                t++;
                            }
                        }
                        if (stoleT == 1 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_9", stoleS[1]);
                        }
                        else if (stoleT == 2 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_10", stoleS[1]);
                        }
                        else if (stoleT == 3 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_11", stoleS[1]);
                        }
                        else if (stoleT == 4 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_12", stoleS[1]);
                        }
                        else if (stoleT == 5 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_13", stoleS[1]);
                        }
                        else if (stoleT == 6 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_14", stoleS[1]);
                        }
                        else if (stoleT == 7 && n != t)
                        {
                            tips = Lang.get("emFuBen_tips_15", stoleS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Limit "sex,count" needs exactly count roles with that RoleSexType, for values 1
                // and 2.
                case LevelPassType.Type20:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] atkS = array[i].Split(',');
                        int atkT = ClassStaticEx.ToInt(atkS[0]);
                        int t = 0;
                        int r = ClassStaticEx.ToInt(atkS[1]);
                        foreach (var item in dic)
                        {
                            if (((int)item.Value.baseData.RoleSexType) == atkT)
                            {
                                t++;
                            }
                        }
                        if (atkT == 1 && r != t)
                        {
                            tips = Lang.get("emFuBen_tips_16", atkS[1]);
                        }
                        else if (atkT == 2 && r != t)
                        {
                            tips = Lang.get("emFuBen_tips_17", atkS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Same format as Type14, but count is a minimum instead of an exact number.
                case LevelPassType.Type21:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] atkS = array[i].Split(',');
                        int atkT = ClassStaticEx.ToInt(atkS[0]);
                        int t = 0;
                        foreach (var item in dic)
                        {
                            if (((int)item.Value.baseData.RoleAtkType) == atkT)
                            {
                                t++;
                            }
                        }
                        if (ClassStaticEx.ToInt(atkS[0]) == 1 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_18", atkS[1]);
                        }
                        else if (ClassStaticEx.ToInt(atkS[0]) == 2 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_19", atkS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Same format as Type20, but count is a minimum instead of an exact number.
                case LevelPassType.Type22:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] atkS = array[i].Split(',');
                        int atkT = ClassStaticEx.ToInt(atkS[0]);
                        int t = 0;
                        foreach (var item in dic)
                        {
                            if (((int)item.Value.baseData.RoleSexType) == atkT)
                            {
                                t++;
                            }
                        }
                        if (atkT == 1 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_20", atkS[1]);
                        }
                        else if (atkT == 2 && t < ClassStaticEx.ToInt(atkS[1]))
                        {
                            tips = Lang.get("emFuBen_tips_21", atkS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // Same format as Type19, but count is a minimum instead of an exact number.
                case LevelPassType.Type23:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        string[] stoleS = array[i].Split(',');
                        int stoleT = ClassStaticEx.ToInt(stoleS[0]);
                        int t = 0;
                        int r = ClassStaticEx.ToInt(stoleS[1]);
                        foreach (var item in dic)
                        {
                            StoleConfig config = GameConfig.get<StoleConfig>(item.Key);
                            if (config.type == stoleT)
                            {
                                t++;
                            }
                        }
                        if (stoleT == 1 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_22", stoleS[1]);
                        }
                        else if (stoleT == 2 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_23", stoleS[1]);
                        }
                        else if (stoleT == 3 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_24", stoleS[1]);
                        }
                        else if (stoleT == 4 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_25", stoleS[1]);
                        }
                        else if (stoleT == 5 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_26", stoleS[1]);
                        }
                        else if (stoleT == 6 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_27", stoleS[1]);
                        }
                        else if (stoleT == 7 && t < r)
                        {
                            tips = Lang.get("emFuBen_tips_28", stoleS[1]);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                // The limit is a single position type that must not appear at all. The scan stops
                // at the first match, and any match for positions 1 to 3 fails.
                case LevelPassType.Type25:
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        int t = 0;
                        int r = ClassStaticEx.ToInt(array[i]);
                        foreach (var item in dic)
                        {
                            if (((int)item.Value.baseData.RolePosType) == r)
                            {
                                t++;
                                break;
                            }
                        }
                        if (1 == r && t > 0)
                        {
                            tips = Lang.get("emFuBen_tips_29");
                        }
                        else if (2 == r && t > 0)
                        {
                            tips = Lang.get("emFuBen_tips_30");
                        }
                        else if (3 == r && t > 0)
                        {
                            tips = Lang.get("emFuBen_tips_31");
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        tips = Lang.get("emFuBen_tips_1");
                    }
                    break;
                default:
                    flag = true;
                    break;
            }
            // The first failing rule ends the loop, so tips holds that rule's message; only
            // failing branches write tips.
            if (flag == false)
            {
                result = false;
                break;
            }
        }
        if (showTips && !string.IsNullOrEmpty(tips))
            GlobalEvent.dispatch(eEventName.SmallTipsShow, tips, Vector3.zero);
        }
        return result;
    }



    /// <summary>
    /// 获取用户某个关卡的特殊奖励
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public StageExtraGiftData getStageExtraGiftData(string stageId) {
	

	    if (inst._StageExtraGiftDict != null && inst._StageExtraGiftDict.ContainsKey(stageId))
	    {
		    return inst._StageExtraGiftDict[stageId];
	    }
	    else
	    {
		    StageExtraGiftData data = new StageExtraGiftData();
		    data.stageId = stageId;
		    return data;
	    }
    }

    public static bool isGetStageExtraData = false;

    /// <summary>
    /// Ignores null, and keeps the first entry for each stage id.
    /// </summary>
    public void AddEMStageExtraGiftData(StageExtraGiftData data) {
	    if (data == null)
		    return;
	    if (!_StageExtraGiftDict.ContainsKey(data.stageId))
		    _StageExtraGiftDict.Add(data.stageId, data);
    }

    /// <summary>
    /// 特殊关卡奖励是否提示
    /// </summary>
    /// <returns></returns>
    public bool isStageExtraHint() {
	    return false;
    }
    /// <summary>
    /// Filled from config in the constructor and read by GetChapterAndLevels when chapters are
    /// built.
    /// </summary>
    public Dictionary<string, ConfigData> AwardsConfig { get => awardsConfig; set => awardsConfig = value; }
	public Dictionary<string, ConfigData> ExtraAwardsConfig { get => extraAwardsConfig; set => extraAwardsConfig = value; }

    #endregion

    /// <summary>
    /// Only the two award tables are loaded here; chapter and level data waits until ChapterDatas
    /// is first read.
    /// </summary>
    public LevelModel()
    {
        AwardsConfig     = Config.getConfig<ChapterStarAwardsConfig>();
        ExtraAwardsConfig = Config.getConfig<StageExtraAwardsConfig>();
    }
	/// <summary>
	/// Resolved through the Facade on each access, not cached.
	/// </summary>
	public static LevelModel inst{
		get{
			return Facade.getModuleModel<LevelController, LevelModel>();
		}
    }

    /// <summary>
    /// Lazily copies every chapter config except those with style "JiBan" and orders them with
    /// GameUtils.DicOrder. Each config value must be a ChapterConfig, because of the direct cast.
    /// </summary>
    public Dictionary<string , ChapterConfig> ChapterConfigs{
	    get{
		    if(chapterConfigs == null){
				chapterConfigs = new Dictionary<string, ChapterConfig>();
		 	   foreach (var temp in Config.getConfig<ChapterConfig>())
		 	   {
			       if(((ChapterConfig)temp.Value).style != "JiBan"){
					   chapterConfigs.Add(temp.Key , (ChapterConfig)temp.Value);
			       }
		 	   }
			   chapterConfigs = GameUtils.DicOrder(chapterConfigs);
			}
		    return chapterConfigs;
		
	    }
        set { chapterConfigs = value; }
    }

	/// <summary>
	/// Built on first read. Assigning null makes the next read rebuild from config, which discards
	/// all progress applied by FlushChapters or LevelPass.
	/// </summary>
	public Dictionary<string , ChapterData> ChapterDatas{
		get{
			if(_chapterDatas == null) _chapterDatas = GetChapterAndLevels();
			return _chapterDatas;

		}set{
			_chapterDatas = value;
		}
	}
    
	public ChapterData CurrentChapterData{
		get{
			return _currentChapterData;
		}set{
			_currentChapterData = value;
		}
	}

	/// <summary>
	/// Besides storing the level, it writes the same value into the exchange record for the current
	/// _style. Setting Style afterwards does not move that record.
	/// </summary>
	public LevelData CurrentLevelData{
		get{
			return _currentLevelData;
		}set{

			_currentLevelData = value;
            if (_style == LevelStyle.PT)
            {
                ExchangeDiffRecordNormalLevel = value;
            }
            else if (_style == LevelStyle.JY)
            {
                ExchangeDiffRecordEliteLevel = value;
            }
            else if (_style == LevelStyle.EM)
            {
                ExchangeDiffRecordNightmareLevel = value;
            }
		}
	}
	public bool AttackPassLevel{
		get{
			return _attackPassLevel;
		}set{
			_attackPassLevel = value;
		}
	}

	/// <summary>
	/// Changing Style alone updates no exchange record; it only affects later CurrentLevelData
	/// assignments and the Style-based queries.
	/// </summary>
	public LevelStyle Style{
		get{
			return _style;
		}set{
			_style = value;
		}
	}
}
