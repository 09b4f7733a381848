
/// <summary>
/// Function-open row with level, server-day and guide requirements plus display settings. hasAppear
/// is true only when appearType equals 1, and ChangeId overwrites funID for IVariableCfg.
/// </summary>
public class FunOpenConfig : GameConfigData,IVariableCfg
{
    public string funID;
    public int userLv;
    public int serverDay;
    public string[][] guideID;
    public string pveID;
    public int hidetype;
    public int appearType;
    public string opendescribe;
    public string name;
    public string appearInfo;
	public string icons;
	public string[] closeEvents;
	public bool closeAllView;
	public bool effect;
	public string goToEvent;
    public string ModuleController;
    public string[] needFinishGuideID;

    public bool hasAppear { get { return appearType == 1; } }

    public void ChangeId(string id)
    {
        funID = id;
    }
}
