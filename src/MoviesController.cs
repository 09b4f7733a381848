/// <summary>
/// Registers MoviesView with its show and close events, then runs the pre-show step.
/// </summary>
public class MoviesController: BaseController {

	public MoviesController() : base(typeof(MoviesView), eEventName.MoviesViewShow, eEventName.MoviesViewClose) {
		onPreShow ();
	}
}
