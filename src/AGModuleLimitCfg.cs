/*
 * Holds the limits and counters for timed gifting: the cap per gift, the claim limit, the claim
 * and send counts, and the props each gift consumes.
 */
using System.Collections.Generic;

public class AGModuleLimitCfg
{
	public int id;
	public long startTime;
	public long time;
	public int perLimit;//每次赠送上限
	public int canGetCountLimit;
	public int haveGetCount;
	public int haveSendCount;
	public List<AwardData> perGiftConsumeProps;
}
