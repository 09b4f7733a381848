/*
 * Runs a box-opening activity through three requests: fetching the box layout, opening one box and
 * collecting the opened rewards. Each request records its kind in type and stores its own
 * callback. Read parses the reply by that kind into the shared PandoraBoxModel. Collecting rewards
 * first totals the opened boxes and then resets the layout from the reply through ParseInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class PandoraBoxNet : GameNetBase
{

	private CallBack mCallBack;
	
	private PandoraBoxNetType type;
	
	private CallBack<int,PandoraBoxInfo,int> openCallBack;

	private CallBack<int> getAwardCallBack;

	/// <summary>
	/// Holds the index passed to OpenBox for ParseOpenBox, because the fields parsed from the open
	/// reply carry no index.
	/// </summary>
	int currentIndex;

	public void GetInfo(int actID,CallBack call=null){
		mCallBack = call;
		type=PandoraBoxNetType.getInfo;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_pandora_info");
		msg.addValue("active_sid", new ErlInt(actID));
		Access(msg);
	}

	public void OpenBox(int actID,int index,CallBack<int,PandoraBoxInfo,int> call){
		openCallBack = call;
		type=PandoraBoxNetType.openBox;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/open_pandora");
		msg.addValue("active_sid", new ErlInt(actID));
		msg.addValue("index", new ErlInt(index));
		currentIndex = index;
		Access(msg);
	}

	public void GetAward(int actID,CallBack<int> call){
		getAwardCallBack = call;
		type=PandoraBoxNetType.getAward;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_pandora_award");
		msg.addValue("active_sid", new ErlInt(actID));
		Access(msg);
	}

	public override void Read(ErlKVMessage msg)
	{ 
		base.Read(msg);
		if(type == PandoraBoxNetType.getInfo){
			ErlArray erlArr = msg.getValue("msg") as ErlArray;
			if(erlArr!=null)ParseInfo(erlArr);
			if(mCallBack!=null)mCallBack();
		}else if(type == PandoraBoxNetType.openBox){
			// A successful open returns a list. Anything else is read as a status string, and only
			// already_get shows a tip.
			ErlList erlArr = msg.getValue("msg") as ErlList;
			if(erlArr!=null)ParseOpenBox(erlArr);
			else{
				ErlType erlt = msg.getValue("msg");
				string str = erlt.getValueString();
				if(str=="already_get")GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("PandoraBox_already_get") ,Vector3.zero);
			}

		}else if(type == PandoraBoxNetType.getAward){
			ErlList erlArr = msg.getValue("msg") as ErlList;
			if(erlArr!=null)ParseAward(erlArr);
		}
	}

	void ParseInfo(ErlArray list){ 
		int k=0;
		// The info reply is [reset count, next cost, list of boxes]. A negative reset count is
		// clamped to 0.
		PandoraBoxModel.inst.resetCount=StringKit.toInt(list.Value [k++].getValueString());
		PandoraBoxModel.inst.resetCount= PandoraBoxModel.inst.resetCount<=0 ? 0:PandoraBoxModel.inst.resetCount;
		PandoraBoxModel.inst.nextCost=StringKit.toInt(list.Value [k++].getValueString());
		ErlList arr = list.Value [k++] as ErlList;
		// Both collections are cleared first, so each info reply replaces the whole layout instead
		// of merging into it.
		PandoraBoxModel.inst.openedBoxDic.Clear ();
		PandoraBoxModel.inst.boxList.Clear ();
		if(arr!=null)for(int i=0; i<arr.Value.Length; i++)
		{
			// Each box is [open index, id, award]. An open index of 0 or less means the box is
			// unopened: it goes into boxList but not openedBoxDic. isLottery becomes true once any
			// box is open.
			ErlArray openData = arr.Value[i] as ErlArray; 
			int openIndex = StringKit.toInt(openData.Value[0].getValueString());
			int id = StringKit.toInt(openData.Value[1].getValueString());
			AwardData award = new AwardData(openData.Value[2] as ErlArray);
			var boxInfo = new PandoraBoxInfo(award,id);
			PandoraBoxModel.inst.boxList.Add(boxInfo);
			if(openIndex>0&&!PandoraBoxModel.inst.openedBoxDic.ContainsKey(openIndex))
				PandoraBoxModel.inst.openedBoxDic.Add(openIndex,boxInfo);      
		}
		PandoraBoxModel.inst.isLottery =  PandoraBoxModel.inst.openedBoxDic.Count > 0;        
	}
	
	void ParseOpenBox(ErlList arr)
	{ 
		//切换到拿奖励阶段 
		int openIndex = currentIndex;
		// The open reply is [box id, award, remaining count]. The box is recorded under the
		// requested index unless that index is already open.
		int id = StringKit.toInt(arr.Value[0].getValueString());
		ErlArray awardArr = arr.Value[1] as ErlArray;
		AwardData award = new AwardData(awardArr); 
		var boxInfo = new PandoraBoxInfo(award,id); 
		int remainCount = StringKit.toInt(arr.Value[2].getValueString());  
		if(!PandoraBoxModel.inst.openedBoxDic.ContainsKey(openIndex))
			PandoraBoxModel.inst.openedBoxDic.Add(openIndex,boxInfo);   
		if(openCallBack!=null)openCallBack(openIndex,boxInfo,remainCount);
	}

	void ParseAward(ErlList arr)
	{
		// The award reply is [groups of awards, new info]. Every award in every group is flattened
		// into one list.
		ErlList erlArr = arr.Value[0] as ErlList;
		PandoraBoxModel.inst.getAwards.Clear();
		List<AwardData> awards = new List<AwardData>();
		if(erlArr!=null)
		{  
			for(int i=0; i<erlArr.Value.Length; i++)
			{
				ErlArray e = erlArr.Value[i] as ErlArray; 
				for(int j=0; j<e.Value.Length; j++)
				{
					ErlArray  ar = e.Value[j] as ErlArray; 
					AwardData  ad = new AwardData(ar);
					awards.Add(ad);
				}
			} 
			PandoraBoxModel.inst.getAwards = SetAwards(awards);;
		}
		ErlArray boxArr = arr.Value[1] as ErlArray;
		// m sums the counts of multiple-type awards among the opened boxes, computed before
		// ParseInfo clears openedBoxDic. For example, two opened multiple-type boxes with counts 2
		// and 3 give 5.
		int m=0;
		foreach(var pair in PandoraBoxModel.inst.openedBoxDic){
			if(pair.Value.award.mAwardType == AwardType.multiple)m+=(int)pair.Value.award.mCount;
		}
		ParseInfo(boxArr);//重置盒子数据
		if(getAwardCallBack!=null)getAwardCallBack(m);
	}
	
	/// <summary>
	/// Puts hero awards first and keeps the order within each group, so [item, hero, item] becomes
	/// [hero, item, item].
	/// </summary>
	List<AwardData> SetAwards(List<AwardData> ads)
	{
		List<AwardData> h = new List<AwardData>();
		List<AwardData> f = new List<AwardData>();
		for(int i=0; i<ads.Count; i++)
		{
			if(ads[i].mAwardType == AwardType.hero)
				h.Add(ads[i]);
			else
				f.Add(ads[i]);
		}
		if(h.Count ==0)return f;
		else
		{
			for(int i=0; i<f.Count; i++)
			{
				h.Add(f[i]);
			}
			return h;
		}
	}
}
