/*
 * Sends spin, ticket-count and count-reward requests for a draw activity. All three share one
 * callback field, which Read runs once.
 */
using Lorbebex;


public class LotteryActivityNet : GameNetBase {

	CallBack<ErlKVMessage> call;

	/// <summary>
	/// 转动转盘
	/// </summary>
	/// <param name="sid">sid.</param>
	/// <param name="times">次数</param>
	public void Lottery(int sid,int times,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/super_draw");
		msg.addValue("active_sid", new ErlInt(sid));
		msg.addValue("times", new ErlInt(times));
		Access(msg);
	}

	/// <summary>
	/// 获取抽奖券数量
	/// </summary>
	/// <param name="callBack">回调</param>
	public void GetPoolTicket(int sid,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_pool_securities");
		msg.addValue("active_sid", new ErlInt(sid));
		Access(msg);
	}


	/// <summary>
	/// 领取抽奖次数奖励
	/// </summary>
	/// <param name="sid">活动sid.</param>
	/// <param name="target">领取哪档次数的奖励(25,50,100).</param>
	/// <param name="callBack">回调.</param>
	public void GetLotteryCountAward(int sid,int target,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_super_draw_times_award");
		msg.addValue("active_sid", new ErlInt(sid));
		// The chosen reward tier is sent under the same times key that a spin uses for its count.
		msg.addValue("times", new ErlInt(target));
		Access(msg);
	}

	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			// The field is cleared before the callback runs, so if the callback starts a new
			// request, that request's callback is kept instead of being wiped afterwards.
			CallBack<ErlKVMessage> current = call;
			call=null;
			current(msg);
		}
	}
	
}
