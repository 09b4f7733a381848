/*
 * Opens the handbook view backed by a HandBookModel. onShow asks the model to initialize its data
 * and refresh the view for the current type once done. It can then jump straight to a detail
 * panel: args[0] of 0 opens the hero panel for the RoleConfig with id args[1], and 1 opens the
 * cloth panel for that StoleConfig.
 */
using UnityEngine;

public class HandBookController : BaseController
{
    public HandBookController() : base(typeof(HandBookView), eEventName.HandBookShow, eEventName.HandBookClose) 
    {
        SetModel<HandBookModel>();
    }
    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }

    protected override void onShow(params object[] args)
    {
        HandBookModel.s_instance.OnInitData(()=> 
        {
            GetView<HandBookView>().OnRefreshData(HandBookModel.s_instance.CurrentType, false);    
        });
        
        base.onShow(args);
        // The jump needs two non-null arguments: args[0] must be a boxed int and args[1] a string
        // id for the casts.
        if (args.Length > 1 && args[0] != null && args[1] != null)
        {
            if ((int)args[0] == 0)
            {
                GetView<HandBookView>().m_showHeroInfoPanel.SetActive(true);
                HandBookModel.s_instance.m_currentClickedHero = Config.get<RoleConfig>((string)args[1]);
                // Passes true here, while HandBookHeroItem's click passes false for the same call.
                GetView<HandBookView>().OnRefreshHeroInfoPanelData(HandBookModel.s_instance.m_currentClickedHero, true);
            }
            if ((int)args[0] == 1)
            {
                HandBookView handBookView = Facade.getModuleView<HandBookController, HandBookView>();
                StoleConfig stoleConfig = Config.get<StoleConfig>((string)args[1]);
                handBookView.m_showClothInfoPanel.SetActive(true);
                HandBookModel.s_instance.m_currentClickedCloth = stoleConfig;
                handBookView.OnRefreshClothInfoPanelData(stoleConfig);
            }
        }
    }
}
