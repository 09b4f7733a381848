/// <summary>
/// While it is active, this buff rewrites every shot's arrow id to the one in its first script
/// argument. It does this by listening for ArcheryShoot on the event channel and unsubscribes when
/// destroyed.
/// </summary>
public class ArcheryScatteringBuff : ArcheryBuff
{
    private string arrowID;

    public override void Init(ArcheryManager manager, ArcheryBuffConfig configData, float startTime, BalloonSpecialType type)
    {
        base.Init(manager, configData, startTime, type);
        arrowID = DB.scriptArgs[0];
        m_Event.AddEvent(eEventName.ArcheryShoot, OnArrowShoot, 0);
    }

    private void OnArrowShoot(params object[] args)
    {
        ArcheryEventArgs e = args[0] as ArcheryEventArgs;
        ArcheryArrowData arrowData = e.args[0] as ArcheryArrowData;
        arrowData.id = arrowID;
    }

    public override void DestroyThis()
    {
        m_Event.RemoveEvent(eEventName.ArcheryShoot, OnArrowShoot);
        base.DestroyThis();
    }
}
