/// <summary>
/// Holds the setup for loading a galaxy battle, binds the loading view to its show and close events
/// with GalaxyLoadingModel as its model, and keeps the rank before and after a fight.
/// GalaxyLoadingModel.inst gets the model from Facade by controller type, and CurrentBattleInfo
/// holds the shared setup.
/// </summary>
public class GalaxyLoadingInfo
{
    public int Team;
    public GalaxyRole Owner;
    public GalaxyRole Enemy;
    public LevelConfig LevelDB;
    public ErlArray BattleData;
    public CallBack ShowCompleteCall;
    public CallBack LoadCompleteCall;
    public bool IsLoadNewScene;
    public GameOverData OverData;
    public int FightNewRank;

    /// <summary>
    /// Restores defaults for a new load: team 1, no callbacks, no result data and FightNewRank -1.
    /// Owner, Enemy, LevelDB, BattleData and IsLoadNewScene keep their old values.
    /// </summary>
    public void Reset()
    {
        Team = 1;
        ShowCompleteCall = null;
        LoadCompleteCall = null;
        OverData = null;
        FightNewRank = -1;
    }
}

public class GalaxyLoadingController : BaseController {

    public GalaxyLoadingController()
        : base(typeof(GalaxyLoadingView), eEventName.GalaxyLoadingShow, eEventName.GalaxyLoadingClose)
    {
        SetModel<GalaxyLoadingModel>();
    }
}

public class GalaxyLoadingModel : BaseModel {
    public static GalaxyLoadingModel inst { get { return Facade.getModuleModel<GalaxyLoadingController, GalaxyLoadingModel>(); } }
    public GalaxyLoadingInfo CurrentBattleInfo;
    int _OldRank;
    int _NowRank;
    public int OldRank
    {
        get
        {
            // Zero or less counts as unset, so the getter reads RankNum from GalaxyBattleModel;
            // assigning 0 makes the next read fetch it again.
            if (_OldRank <= 0)
            {
                _OldRank = Utils.StrToInt(GalaxyBattleModel.inst.GetGalaxyInfo().RankNum);
            }
            return _OldRank;
        }
        set
        {
            _OldRank = value;
        }
    }
    public int NowRank
    {
        get
        {
            if (_NowRank <= 0)
            {
                _NowRank = Utils.StrToInt(GalaxyBattleModel.inst.GetGalaxyInfo().RankNum);
            }
            return _NowRank;
        }
        set
        {
            _NowRank = value;
        }
    }
}
