/*
 * Holds the advance step list and answers two level questions for a material: whether it can be
 * swept now, and which stage level to send the player to. Both questions walk the material's
 * origin entries of type Pass and look the levels up in LevelModel.
 */
using System.Collections.Generic;
public class AdvanceModel : BaseModel
{
    private static AdvanceModel inst;
    public RoleData mRoleData;
    public List<AdvanceData> AdvanceList = new List<AdvanceData>();
    public int overStage = 1;
    /// <summary>
    /// Each read fetches the model again through Facade and caches it in the static field.
    /// </summary>
    public static AdvanceModel Inst
    {
        get
        {
            return inst = Facade.getModuleModel<AdvanceController, AdvanceModel>();
        }
    }

    /// <summary>
    /// 判断是否可以扫荡
    /// </summary>
    /// <param name="id">材料ID</param>
    public bool GetIsSweep(string id)
    {
        string _levelId = "";
        ItemConfig _itc = Config.get<ItemConfig>(id);

        // Keeps the last Pass origin found, because the loop does not break; with no Pass origin
        // the level id stays empty and the result is false.
        for (int j = 0; j < _itc.originType.Length; j++)
        {
            if (_itc.originType[j] == (int)ItemGetStyle.Pass)
            {
                LevelData _tempData = LevelModel.inst.GetLevelDataByLevelId(_itc.origin[j]);
                _levelId = _tempData.Id;
            }
        }

        bool _is = false;

        if (_levelId != "")
        {
            _is = LevelModel.inst.OnLevelPass(_levelId);

            if (!_is)
            {
                // A level that has not been passed can never be swept.
                return _is;
            }

            LevelConfig _levelCfg = GameConfig.get<LevelConfig>(_levelId);
            ChapterConfig _ccfg = GameConfig.get<ChapterConfig>(_levelCfg.chapterId);
            LevelData _data = LevelModel.inst.GetLevelDataByLevelId(_levelCfg.id);
            switch (_ccfg.style)
            {
                case "JY":
                    // "JY" levels stay sweepable while runs remain or resets remain. "PT" levels
                    // need runs remaining: with MaxTimes 3, Times 3 and ResetTimes 1, JY gives
                    // true and PT gives false. Any other style keeps the passed result.
                    if (_data.MaxTimes - _data.Times <= 0 && _data.ResetTimes <= 0)
                    {
                        _is = false;
                    }
                    else
                    {
                        _is = true;
                    }
                    break;
                case "PT":
                    _is = _data.MaxTimes - _data.Times > 0 ? true : false;
                    break;
            }
        }

        return _is;
    }

    public string GetSweepId(string id) 
    {
        string _levelId = "";
        string _temp = "";
        ItemConfig _itc = Config.get<ItemConfig>(id);
        bool _is = false;

        for (int j = 0; j < _itc.origin.Length; j++)
        {
            if (_itc.originType[j] == (int)ItemGetStyle.Pass)
            {
                LevelData _tempData = LevelModel.inst.GetLevelDataByLevelId(_itc.origin[j]);
                _levelId = _tempData.Id;
                _is = LevelModel.inst.OnLevelPass(_levelId);
                if (!_is)
                {
                    if (_temp == "")
                    {
                        return _levelId;
                    }
                    else
                    {
                        return _temp;
                    }

                }
                else
                {
                    _temp = _levelId;
                }
            }
        }

        return _levelId;
    }
}
