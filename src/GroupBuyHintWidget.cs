/// <summary>
/// GroupBuyHintWidget
/// </summary>
public class GroupBuyHintWidget : BaseViewWidgets
{
    public FUILabel HintMsgLabel;
    public FUILabel OriginPriceLabel;
    public FUILabel NowPriceLabel;
    public FUIButton SureButton;
    public FUIButton CancelButton;

    /// <summary>
    /// Looks up the message label, the two price labels and the buy and cancel buttons by their
    /// paths under Content. Nothing in this class sets their text or click handlers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        HintMsgLabel = find<FUILabel>(transform, "Content/Word");
        OriginPriceLabel = find<FUILabel>(transform, "Content/Cost/Num");
        NowPriceLabel = find<FUILabel>(transform, "Content/Get/Num");
        SureButton = find<FUIButton>(transform, "Content/BuyBtn");
        CancelButton = find<FUIButton>(transform, "Content/CancelBtn");
    }

    protected override void Start()
    {
        base.Start();
    }
}
