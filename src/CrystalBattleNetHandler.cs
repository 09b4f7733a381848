/// <summary>
/// Reacts to connection events for the crystal battle link. onConnectStart reconnects when the link
/// is not open and the target address differs from the stored one. onConnectSuccess ignores
/// connections that are not its own and any success during a relogin. Otherwise it resumes the
/// battle, reconnects the tips view handler if needed, and resets ReconnectCount.
/// </summary>
public class CrystalBattleNetHandler : GameNetHandler 
{

	protected override void onConnectStart(params object[] args) 
	{
		base.onConnectStart(args);
		ErlConnect conn = (ErlConnect)args[0];
		string ip = (string)args[1];
		int port = (int)args[2];
		if (ConnectStatus != ConnectManager.STATUS_OPEN && (mIp != ip || mPort != port)) {
			closeAndReconnect();
		}
	}
	protected override void onConnectSuccess (params object[] args)
	{
		ErlConnect conn = (ErlConnect)args[0];
		if(mIsReconnectLogining || !IsMineConn(conn))return;

		mView.PauseBattle( false );

		GameNetHandler gameNetHandle = BaseView.getView<GameNetTipsView>().NetHandler;//收到断线后连接成功
		if(gameNetHandle.ConnectStatus != ConnectManager.STATUS_OPEN )
			gameNetHandle.closeAndReconnect();

		Log.l("onConnectSuccess[" + conn.LocalAddress + ":" + conn.LocalPort + "]", ReconnectCount,
			  CrystalBattleModel.Inst.IsGameCenterLogined);
		// After a drop outside a fight, state is released and the center-server login is repeated.
		// Its callback clears the relogin flag and dispatches CsNetDisconnect.
		if (BaseView.isShow<CrystalBattleView>() && !CrystalBattleModel.Inst.fighting)//掉线
		{
			Release();
			CrystalBattleModel.Inst.IsGameCenterLogined = false;
			AccessMsgCount = mMsgList.Count;
			mIsReconnectLogining = true;
			
			GameNetBase.getNet<CrystalBattleNet>().ConnectCenterServer(
				new CallBack( ()=>{
					CrystalBattleModel.Inst.IsGameCenterLogined = true;
					mIsReconnectLogining = false;
					mView.SetLoadingShow(false);
					mIsReconnectDataSending = true;
					Log.l("server " + mIp + ":" + mPort + " reconnect success");
					GlobalEvent.dispatch(eEventName.CsNetDisconnect);
				}), 1);
		}
		ReconnectCount = 0;
	}

}
