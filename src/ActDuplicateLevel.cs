/*
 * Describes one difficulty of an activity dungeon. Both configs load lazily and are then cached,
 * and reading LevelCfg first loads LevelConditionCfg to get its levelId.
 */
using UnityEngine;


public class ActDuplicateLevel
{ 
    public int difficulty;
    public string levelConditionId;
    public int suggestLv;
    public int openLv;
    public string awardLibId;
    public string actid;

    private LevelConfig _lvCfg;
    public LevelConfig LevelCfg
    {
        get{
            if(_lvCfg == null)
                _lvCfg = GameConfig.get<LevelConfig>(LevelConditionCfg.levelId);
            return _lvCfg;
        }
    }

    private LevelConditionConfig _conditionCfg;
    public LevelConditionConfig LevelConditionCfg
    {
        get{
            if(_conditionCfg == null)
                _conditionCfg = GameConfig.get<LevelConditionConfig>(levelConditionId);
            return _conditionCfg;
        }
    }
}
