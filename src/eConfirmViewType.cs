/// <summary>
/// Four confirm view kinds numbered 0 to 3; None is 0 and the default.
/// </summary>
public enum eConfirmViewType
{
    None,
    PrersentConfirm,
    TotleValueReward,
    GetGiftConfirm
}
