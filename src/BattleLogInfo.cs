/// <summary>
/// A stored battle to replay, handed to BattleBackView: the log id, the scene type that decides how
/// it is played, the server log message and the scene-specific report objects.
/// </summary>
public class BattleLogInfo
{
    public string logId;
    public Def.eSceneType type;
    public ErlKVMessage logMsg;
    public object[] otherDatas;
}
