/// <summary>
/// Pairs FighterExamView with its show and close events and attaches FighterExamModel.
/// </summary>
public class FighterExamController : BaseController
{
    public FighterExamController() : base(typeof(FighterExamView),eEventName.FighterExamShow, eEventName.FighterExamClose)
    {
        this.SetModel<FighterExamModel>();
    }
}
