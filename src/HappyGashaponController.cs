/// <summary>
/// Registers HappyGashaponView with its show and close events and its model, and turns each
/// HappyGashaponGetInfo event into a HappyRefresh dispatch.
/// </summary>
public class HappyGashaponController : BaseController
{
	public HappyGashaponController() : base(typeof(HappyGashaponView),
                eEventName.HappyGashaponShow,
                eEventName.HappyGashaponClose
        )
	{
        SetModel<HappyGashaponModel>();
        GlobalEvent.add(eEventName.HappyGashaponGetInfo, OnReceiveGetInfo);
    }

    void OnReceiveGetInfo(object[] args)
    {
        GlobalEvent.dispatch(eEventName.HappyRefresh);
    }
}
