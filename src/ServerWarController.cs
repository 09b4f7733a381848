/*
 * Registers the server-war view with its show and close events and binds the model. On every
 * state-change event it refreshes data, logs into the center first if needed during the war phase,
 * and then dispatches ServerWarChangeUi.
 */
using UnityEngine;

/// <summary>
/// 服战1
/// </summary>
public class ServerWarController : BaseController
{
	public ServerWarController () : base (typeof(ServerWarView),
		eEventName.ServerWarShow,
		eEventName.ServerWarClose)
	{
		SetModel<ServerWarModel> ();
		GlobalEvent.add (eEventName.ServerWarStateChange, onServerWarStateChgange);
	}

	private void onServerWarStateChgange (params object[] args)
	{
		// The state check runs inside the GetInfo callback, so it uses the freshly fetched
		// currentState.
		GameNetBase.getNet<ServerWarNet> ().GetInfo (new CallBack (delegate() {
			var w = ServerWarModel.inst;
			if (w.currentState == ServerWarModel.StateType.makeWar) {
				// In the war phase, center info is fetched directly when already logged in.
				// Otherwise LoginCenter runs first, and the same fetch is chained in its callback.
				if (w.IsGameCenterLogined) {
					GameNetBase.getNet<ServerWarNet> ().GetCenterInfo (new CallBack (delegate() {
						GlobalEvent.dispatch (eEventName.ServerWarChangeUi);//打开界面  显示变化
					}));
				} else {
					GameNetBase.getNet<ServerWarNet> ().LoginCenter (0, new CallBack (delegate() {
						GameNetBase.getNet<ServerWarNet> ().GetCenterInfo (new CallBack (delegate() {
							GlobalEvent.dispatch (eEventName.ServerWarChangeUi);//打开界面  显示变化
						}));
					}));
				}
			} else {
				GlobalEvent.dispatch (eEventName.ServerWarChangeUi);//打开界面  显示变化
			}
		}));
	}
}
