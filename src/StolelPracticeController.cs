/// <summary>
/// 定点投篮资源
/// </summary>
public class StolelPracticeController: BaseController
{
    /// <summary>
    /// Binds StolelPracticeView to its show and close events and registers StolelPracticeModel as
    /// this controller's model.
    /// </summary>
    public StolelPracticeController()
		:base (typeof(StolelPracticeView),
            eEventName.StolelPracticeShow,
            eEventName.StolelPracticeClose)
	{
        //controller注册model
        SetModel<StolelPracticeModel>(); 
	}    
}
