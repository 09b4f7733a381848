/*
 * Tip pop-up that advertises a store item. When its button is pressed it asks SDKHandler to jump
 * to the store, then closes. InstView uses the runtime platform and JumpStoreConfig entry 1 to
 * decide whether to show the tip.
 */
using UnityEngine;

/// <summary>
/// 跳转商品界面 
/// </summary>
public class JumpStoreTipsView : BaseViewWidgets
{

	private FUITexture UI_TipsIcon;
	
	private FUITexture UI_name;
	
	private FUILabel UI_tipscpunt;
	
	private FUITexture UI_RoleIcon;
	
	private FUIButton UI_Btn;



	protected override void Awake ()
	{
			base.Awake ();

		var model = find<Transform> ("Content");

		UI_TipsIcon = find<FUITexture> (model, "TipsIcon");

		UI_name = find<FUITexture> (model, "TipsIcon/name");

		UI_tipscpunt = find<FUILabel> (model, "TipsCount/tipscount");

		UI_RoleIcon = find<FUITexture> (model, "RoleIconPant/RoleIcon");

		UI_Btn = find<FUIButton> (model, "Btn");
	}

	protected  void Start ()
	{
				base.Start ();
				UI_Btn.OnClickCallback = OnClickSendMaseToSDK;
	}


	/// <summary>
	/// 代理方法调用
	/// </summary>
	/// <param name="herosid"></param>
	public void InstView (string herosid)
	{

			// isJump is true only on Android or the Windows editor, and only when one of the two
			// Apple platform settings is active; iPhone and other runtimes leave it false.
			bool isJump = false;

			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
						if (Main.inst.Plantform == ePlantform.AppLePlatfprm || Main.inst.Plantform == ePlantform.AppLeMarketON) {
								isJump = true;
						}
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
						isJump = false;
			}	


			Log.l ("初始化跳转界面:" + isJump.ToString ());

			JumpStoreConfig config = Config.get<JumpStoreConfig> ("1");
			
			// Either condition shows the tip, filled from the config and the hero's role icon.
			// Otherwise iPhone jumps to the store without showing anything, and other platforms
			// just close.
			if (isJump || config.iphonshow) {

						RoleConfig mroleConfig = Config.get<RoleConfig> (herosid);
						UI_TipsIcon.load (config.icon);
						UI_name.load (config.name);
						UI_tipscpunt.text = config.instructions;

						UI_RoleIcon.load (mroleConfig.iconShow, delegate() {
								UI_RoleIcon.MakePixelPerfect ();  
								mroleConfig.OnMakeTransformPerfect (UI_RoleIcon, true);
						});

			} else {


						if (Application.platform == RuntimePlatform.IPhonePlayer) {
									OnClickSendMaseToSDK (null);
						} else {
									Close ();
						}
			}
	}

	public override void Close ()
	{
				base.OnClose ();
				OnClose ();
	}


	/// <summary>
	/// 跳转商城
	/// </summary>
	private void OnClickSendMaseToSDK (GameObject go)
	{
				Log.l ("发送数据请求");
				SDKHandler.inst.JumpStoreView ();
				Close ();
	}
}
