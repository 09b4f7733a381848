
/// <summary>
/// Ties AnniversaryMoodsKingView to its show and close events and attaches an
/// AnniversaryMoodsKingModel as the module's model.
/// </summary>
public class AnniversaryMoodsKingController :BaseController
{
    public AnniversaryMoodsKingController() : base(typeof(AnniversaryMoodsKingView), eEventName.AnniversaryMoodsKingShow, eEventName.AnniversaryMoodsKingClose) 
    {
        SetModel<AnniversaryMoodsKingModel>();
    }
}
