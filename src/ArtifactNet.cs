/*
 * Sends artifact fight, quality-up and awaken requests, and Read handles each reply according to
 * the type set by the latest request. Quality-up and awaken share one success callback and, on
 * failure, show a tip keyed by the reply string. Fight hands the reply array to its own callback,
 * then clears it. ReadArtifactInfos separately rebuilds ArtifactModel's artifact list from an
 * array.
 */
using UnityEngine;

public class ArtifactNet : GameNetBase {
	public enum ArtifactNetType{
		Fight = 1,
		UpQuality,
		Awaken,
	}

	ArtifactNetType type;
	CallBack mSuccessCall;
	CallBack<ErlArray> callBack;

	public override void Read (ErlKVMessage value)
	{
		base.Read (value);
		
		if (type == ArtifactNetType.Awaken) {
			var result = value.getValue ("msg");
			// Awaken reacts only to a string reply; any string other than "ok" is itself used as
			// the Lang key for the tip.
			if (result != null && result is ErlString) {
				if (((ErlString)result).getValueString ().Equals ("ok")) {
					if (mSuccessCall != null)
						mSuccessCall ();
				} else {
					GlobalEvent.dispatch (eEventName.SmallTipsShow, 
					                      Lang.get (result.getValueString ()));	
				}
			}
		} else if (type == ArtifactNetType.UpQuality) {
			ErlType operResult = value.getValue ("msg");
			// Any reply other than "ok" is shown as a tip whose text is looked up with the reply
			// string as key.
			var err = operResult.getValueString ();
			if (err.Equals ("ok")) {
				if (mSuccessCall != null)
					mSuccessCall ();
			} else {
				GlobalEvent.dispatch (eEventName.SmallTipsShow, 
				                      Lang.get (err));
			}
		} else if (type == ArtifactNetType.Fight) {
			if (value.getValue ("msg") is ErlArray)
			{
				callBack((ErlArray)value.getValue("msg"));
			}
			else if(value.getValue("msg") is ErlString)
			{
				ErlType result = value.getValue("msg");
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get(result.getValueString()));
			}
			callBack = null;	
		}
	}
	
	public void OnFight(string artifact, string sids, CallBack<ErlArray> call)
	{
		callBack = call;
		type = ArtifactNetType.Fight;
		ErlKVMessage mKvMsg = new ErlKVMessage("/sgame/artifact_port/fight");
		// The artifact id arrives as a string and is converted with ToInt before sending; sids
		// goes out unchanged as one string.
		mKvMsg.addValue("sid",new ErlInt(artifact.ToInt()));	
		mKvMsg.addValue("array",new ErlString(sids));
		Access(mKvMsg);	
	}
	/// <summary>
	/// Ups the quality.
	/// </summary>
	/// <param name="artifactId">Artifact identifier.</param>
	/// <param name="call">Call.</param>
	public void UpQuality (string artifactId, CallBack call)
	{
		mSuccessCall = call;
		type = ArtifactNetType.UpQuality;
		ErlKVMessage mKvMsg = new ErlKVMessage ("/sgame/artifact_port/up_quality");
		mKvMsg.addValue ("sid", new ErlInt (artifactId.ToInt ()));
		Access (mKvMsg);
	}
	/// <summary>
	/// Awaken the specified artifactId.
	/// </summary>
	/// <param name="artifactId">Artifact identifier.</param>
	/// <param name="call">Call.</param>
	public void Awaken (string artifactId, CallBack call)
	{
		mSuccessCall = call;
		type = ArtifactNetType.Awaken;
		ErlKVMessage mKvMsg = new ErlKVMessage ("/sgame/artifact_port/awaken");
		mKvMsg.addValue ("sid", new ErlInt (artifactId.ToInt ()));
		Access (mKvMsg);
	}
	
	/// <summary>
	/// Each entry is [id, level, break count, awaken count]. The list is cleared first, so the
	/// result mirrors the array, and UpdataArtifactInfo runs after all entries have been added.
	/// </summary>
	public void ReadArtifactInfos (ErlArray artifactArray)
	{
		ArtifactModel.inst.artifactDatas.Clear ();
		for (int i = 0; i < artifactArray.Value.Length; i++) {
			ErlArray erlItemInfo = artifactArray.Value [i] as ErlArray;
			ArtifactData data = new ArtifactData (erlItemInfo.Value [0].getValueString ());
			data.level = StringKit.toInt (erlItemInfo.Value [1].getValueString ());
			data.breakTimes = StringKit.toInt (erlItemInfo.Value [2].getValueString ());
			data.awakenTimes = StringKit.toInt (erlItemInfo.Value [3].getValueString ());
			ArtifactModel.inst.artifactDatas.Add (data);
		}
		ArtifactModel.inst.UpdataArtifactInfo ();
	}
}
