/*
 * Sends battle bug reports to the server and asks how many reports have been sent. GetTimes and
 * BugSubmit each store their callback in a field and pass a parser to Access. The parser reads the
 * reply's msg value and invokes the stored callback. BugSubmit packs the scene's initial battle
 * data and every recorded battle command into one fight_log string.
 */
using BattleSystem;
using Lorbebex;

public class BugReportNet : GameNetBase
{
	private CallBack<int> mTimes;

	private CallBack mSubmitBack;

	public void GetTimes(CallBack<int> call = null)
	{
		// Stored so PraseGetTimes can pass on the count; a later call replaces it.
		mTimes = call;
		var kv = new ErlKVMessage("/sgame/fight_feedback/get_feedback_times");
		Access(kv, PraseGetTimes);
	}

	public void BugSubmit(string sim, string det, CallBack call = null)
	{
		mSubmitBack = call;
		var kv = new ErlKVMessage("/sgame/fight_feedback/feedback_uploading");
		kv.addValue("abstract",new ErlString(sim));
		if(!det.IsNullOrEmpty())
			kv.addValue("describe", new ErlString(det));
		int recordCount = BattleSceneManager.inst.Scene.CmdRecordsList.Count;
		string record = "";
		// Each command becomes frame`uid`head`body`args followed by ~. For frame 120, uid u1, head
		// 2, body 5 and args x, the entry is 120`u1`2`5`x~.
		for (int i = 0; i < recordCount; i++)
		{
			record += BattleSceneManager.inst.Scene.CmdRecordsList[i].ExecuteFrame + "`" +
					BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.RoleUid + "`" +
				 (int)BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.CmdHead + "`" +
					(int)BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.CmdBody + "`" +
					BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.Args + "~";
		}
		string str = BattleUtils.BattleDataErlToStr(BattleBackModel.inst.BattleSceneInitData);
		// The init data and the command list are separated by a literal <br>.
		str = str + "<br>" + record;
		kv.addValue("fight_log", new ErlString(str));
		Access(kv, PraseBugSubmit);
	}

	private void PraseGetTimes(ErlKVMessage msg)
	{
		var arr = msg.getValue("msg").As<ErlType>();
		if(mTimes!=null)
			mTimes.Invoke(arr.getValueString().ToInt());
	}

	private void PraseBugSubmit(ErlKVMessage msg)
	{
		var arr = msg.getValue("msg").As<ErlType>();
		// A reply other than ok is shown as a tip localized from Bug_Report_ plus the reply text,
		// and the submit callback is not invoked.
		if(arr.getValueString()!="ok"){
			string back = msg.getValue("msg").getValueString();

			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Bug_Report_" + back),
				 UnityEngine.Vector3.zero);
		}else{
			if(mSubmitBack!=null)
				mSubmitBack.Invoke();
		}
	}
}
