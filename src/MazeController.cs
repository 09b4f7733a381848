/// <summary>
/// Opens and closes the maze screen on MazeShow / MazeClose; the state lives in MazeModel.
/// </summary>
public class MazeController : BaseController
{
    public MazeController()
        : base(typeof(MazeView), eEventName.MazeShow, eEventName.MazeClose)
    {
        SetModel<MazeModel>();
    }
}
