/*
 * Keeps single-recharge entries and the player's records for them, matched by sid. GetEntryState
 * compares a record's counts with an entry's allCount to give 0, 1 or 2. CheckGetBy and
 * CheckGetAll treat state 1 as claimable.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class OnceEntryRecord
{
	public string sid;
	public int rmb;
	public int hCount;
	public int sCount;
}

public class OnceRecharge
{
	private List<OnceEntryData> mData;
	private List<OnceEntryRecord> mRechargeRecord;

	public OnceRecharge()
	{
		mData = new List<OnceEntryData>();
		mRechargeRecord = new List<OnceEntryRecord>();
	}

	public void SetToRechargeRecord(OnceEntryRecord data)
	{
		mRechargeRecord.Add(data);
	}

	public OnceEntryRecord GetOnceEntryRecord(OnceEntryData data)
	{
		// Returns the first record with a matching sid, or null.
		OnceEntryRecord record = mRechargeRecord.Find(
            delegate(OnceEntryRecord k) {return k.sid.Equals(data.sid);});
		if (record != null)
			return record;
		return null;
	}

	public void ClearRecord()
	{
		mRechargeRecord.Clear();
	}

	public void SetToEntry(OnceEntryData data)
	{
		mData.Add(data);
	}

	public OnceEntryData GetEntryWithIndex(int index)
	{
		if (index >= 0 && index < mData.Count)
		{
			return mData[index];
		}
		return null;
	}

	public OnceEntryData GetEntryWithID(string id)
	{
		return mData.Find(delegate(OnceEntryData k) { return k.sid.Equals(id); });
	}

	public int GetEntryCount()
	{
		return mData.Count;
	}

	public void ClearEntry()
	{
		mData.Clear();
	}

	public bool CheckGetBy(OnceEntryData data)
	{
        int state = GetEntryState(data);
		return state == 1; 
	}

	public bool CheckGetAll()
	{
		bool b = false;
		for (int i = 0; i < mData.Count; i++) {
			b = CheckGetBy(mData[i]);
			if(b)
				break;
		}
		return b;
	}

	public int GetEntryState(OnceEntryData data)
	{
		OnceEntryRecord record = GetOnceEntryRecord(data);
		if (record != null)
		{
			// State 1 needs hCount above zero and above sCount, with sCount below allCount: hCount
			// 3, sCount 1 and allCount 2 gives 1.
			if (record.hCount>0 &&data.allCount>record.sCount && record.hCount>record.sCount
                )
				return 1;
			// State 2 once sCount reaches allCount. No record, or hCount not above sCount, gives
			// 0.
			if (record.sCount >= data.allCount)
				return 2;
		}
		return 0;
	}

}
