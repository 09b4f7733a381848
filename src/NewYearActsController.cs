/// <summary>
/// Binds NewYearActsView to its show/close events and NewYearActsModel.
/// </summary>
public class NewYearActsController : BaseController
{
  public NewYearActsController() : base(typeof(NewYearActsView), eEventName.NewYearActsViewShow, eEventName.NewYearActsViewClose)
  {
      SetModel<NewYearActsModel>();
  }
}
