/// <summary>
/// Holds the handler for every message that answers no pending request (server pushes and the
/// synthesised r_timeOut). GlobalNet.init installs it.
/// </summary>
public class DataAccess
{
    private static DataAccess sInst;

    public ReceiveFun defaultHandle;

    public static DataAccess getInstance()
    {
        if (sInst == null) sInst = new DataAccess();
        return sInst;
    }
}
