/*
 * Requests play data for a theatre sid and passes the "msg" array to the callback on "r_ok". A
 * non-array msg arrives as null.
 */
using UnityEngine;

public class StoryRePlayNet: GameNetBase
{
	
	public void EnterScene (string sid, CallBack<ErlArray> callback)
	{
		ErlKVMessage msg = new ErlKVMessage ( "/sgame/role/get_theatre_play");
		msg.addValue ( "sid", new ErlInt (sid.ToInt()));
		Access (msg, delegate(ErlKVMessage kvMsg) {
			if(kvMsg.Cmd == "r_ok"){
				callback (kvMsg.getValue ("msg") as ErlArray);
			}
			
		});
	}
}
