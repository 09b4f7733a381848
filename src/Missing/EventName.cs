/// <summary>The happy-gashapon, happy-buy and helper screens name their global events through this class.</summary>
public static class EventName
{
    public const eEventName HappyBuyIntegralChange = eEventName.HappyBuyIntegralChange;
    public const eEventName HappyGashaponShow = eEventName.HappyGashaponShow;
    public const eEventName HappyGashaponClose = eEventName.HappyGashaponClose;
    public const eEventName HappyGashaponGetInfo = eEventName.HappyGashaponGetInfo;
    public const eEventName HappyRefresh = eEventName.HappyRefresh;
    public const eEventName HelperShow = eEventName.HelperShow;
    public const eEventName HelperClose = eEventName.HelperClose;
    public const eEventName MessageBoxDiamondShow = eEventName.MessageBoxDiamondShow;
    public const eEventName SmallTipsShow = eEventName.SmallTipsShow;
}
