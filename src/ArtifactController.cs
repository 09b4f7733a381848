/// <summary>
/// Controller binding ArtifactView to the ArtifactShow and ArtifactClose events, backed by an
/// ArtifactModel.
/// </summary>
public class ArtifactController : BaseController
{
	public ArtifactController()
		: base(typeof(ArtifactView), eEventName.ArtifactShow, eEventName.ArtifactClose)
	{
		SetModel<ArtifactModel>();
	}
	
	protected override void onPreShow(params object[] args)
	{
		base.onPreShow(args);
		
	}
}
