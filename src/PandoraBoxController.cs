/*
 * Registers PandoraBoxView with its show and close events, installs PandoraBoxModel, and listens
 * for UpdatePandoraBox. When that event fires and a pandora activity exists with the feature open,
 * it requests the box info. When the reply arrives, it refreshes the open box view, or else
 * updates the box icon on the main UI.
 */
using UnityEngine;
public class PandoraBoxController : BaseController
{
	/// <summary>
	/// 宝箱控制类构造函数，退出关闭
	/// </summary>
	public PandoraBoxController():base(typeof(PandoraBoxView),eEventName.PandoraBoxShow,eEventName.PandoraBoxClose)
	{
		SetModel<PandoraBoxModel>();
		GlobalEvent.add(eEventName.UpdatePandoraBox, OnRefreshData,false);
	}
	/// <summary>
	/// 新的一天显示红点传的参数ActivityId
	/// </summary>
	/// <param name="args"></param>
	private void OnRefreshData(params object[] args)
	{
		// CheckHavePandoraBox is called twice. Besides returning the activity id, or -1 for none,
		// it caches actData, which IsVisible reads later.
		if (PandoraBoxModel.inst.CheckHavePandoraBox() != -1 && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PandoraBox))
			GameNetBase.getNet<PandoraBoxNet>().GetInfo(PandoraBoxModel.inst.CheckHavePandoraBox(), () =>
			{
				if (Facade.getModuleView<PandoraBoxController, PandoraBoxView>() != null)
				{
					PandoraBoxView getView = Facade.getModuleView<PandoraBoxController, PandoraBoxView>();
					getView.UpdateAll();
				}
				else if (Facade.getModuleView<MainUIController, MainUIView>() != null)
				{
					MainUIView mainUI = Facade.getModuleView<MainUIController, MainUIView>();
					// The icon is found by comparing its module's ToString with "PandoraBoxModel".
					// Its red point follows GetIconShowTips() > 0, its button follows IsVisible,
					// and the parent grid is repositioned only when the button is visible. The
					// loop stops at the first match.
					for (int i = 0; i < mainUI.IconsList.Count; i++)
					{
						if (mainUI.IconsList[i].Module.ToString() == "PandoraBoxModel")
						{
							mainUI.IconsList[i].TipsPoint.gameObject.SetActive(mainUI.IconsList[i].Module.GetIconShowTips() > 0);
							mainUI.IconsList[i].Btn.gameObject.SetActive(mainUI.IconsList[i].Module.IsVisible());
							if(mainUI.IconsList[i].Module.IsVisible())
								mainUI.IconsList[i].Btn.transform.parent.GetComponent<UIGrid>().repositionNow = true;
							break;
						}

					}
				}
			});
	}
}
