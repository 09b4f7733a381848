/*
 * Loads system notices from the server into NoticeModel. InitInfo sends the request and stores the
 * callback; Read takes the reply, passes its "msg" array to GetNoticeInfo, then invokes the
 * callback once. GetNoticeInfo rebuilds allNotice, NTList for type 0 and ATList for type 1, sorts
 * each by numeric noticeID and raises NoticeRefresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class NoticeNet:GameNetBase
{
	CallBack mCallback;
	public void InitInfo(CallBack callback)
	{
		ErlKVMessage message = new ErlKVMessage("/sgame/sys_notice");
		Access (message);
		mCallback = callback;
	}

	public override void Read (ErlKVMessage msg)
	{
		base.Read (msg);
		if(msg !=null)
		{
			GetNoticeInfo((ErlArray)msg.getValue("msg"));
			if(mCallback != null)
			{
				mCallback();
				mCallback = null;
			}
		}
	}

	public void GetNoticeInfo(ErlArray array)
	{
		NoticeModel.inst.allNotice.Clear();
		NoticeModel.inst.NTList.Clear();
		NoticeModel.inst.ATList.Clear();
		// The lists are cleared before the empty check, so an empty reply wipes every notice. A
		// refresh event is still raised in that case.
		if(array.Value.Length == 0)
		{
			GlobalEvent.dispatch(eEventName.NoticeRefresh);
			return;
		}
		
		for(int i = 0;i < array.Value.Length;i++)
		{
			NoticeData data =null;
			var arr_i = ((ErlArray)array.Value[i]);
			
			for(int j = 0;j < arr_i.Value.Length; j++)
			{
				// Each row has the shape {id, type, title, titleTip, titleIcon, notice, icon,
				// sort, buttons?}; notice is left unset when it is an ErlNullList.
				data = new NoticeData(((ErlArray)array.Value[i]).Value[0].getValueString());
				data.type = Utils.StrToInt(((ErlArray)array.Value[i]).Value[1].getValueString());
				data.title = ((ErlArray)array.Value[i]).Value[2].getValueString();
				data.titleTip = ((ErlArray)array.Value[i]).Value[3].getValueString();
				data.titleIcon = ((ErlArray)array.Value[i]).Value[4].getValueString();
				if(((ErlArray)array.Value[i]).Value[5] is ErlNullList )//去除tips内容中可能为null的验证
				{}
				else
					data.notice = ((ErlArray)array.Value[i]).Value[5].getValueString();
				var icon = ((ErlArray)array.Value[i]).Value[6].getValueString();
				// The text "[]" stands for an empty value and is turned into an empty string, as
				// with the buttons below.
				data.icon = icon.Equals("[]")?string.Empty:icon;
				data.sort = Utils.StrToInt(((ErlArray)array.Value[i]).Value[7].getValueString());
				if(arr_i.Value.Length>8)
				{
					var btnStr = ((ErlArray)array.Value[i]).Value[8].getValueString();
					btnStr= btnStr.Equals("[]")?string.Empty:btnStr;
					if(!string.IsNullOrEmpty(btnStr))
					{
						data.BtnList = new List<List<object>>();
						if(btnStr.Contains("|"))
						{
							// Buttons are separated by '|', and each piece is parsed by
							// resolveBtn.
							var bListStr = btnStr.Split('|');
							for(var m =0;m<bListStr.Length;m++)
							{
								data.BtnList.Add(resolveBtn(bListStr[m]));
							}
						}else
						{
							data.BtnList.Add(resolveBtn(btnStr));
						}
					}
				}
			}
			if(data != null)
			{
				NoticeModel.inst.allNotice.Add(data);
				// Types other than 0 or 1 go only into allNotice.
				switch(data.type)
				{
				case 0:
					NoticeModel.inst.NTList.Add(data);
					break;
				case 1:
					NoticeModel.inst.ATList.Add(data);
					break;
				}
			}
		}
		
		if(NoticeModel.inst.NTList.Count > 1)
		{
			// int.Parse throws on an ID that is not numeric, and OrderBy keeps the server order
			// for equal IDs.
			NoticeModel.inst.NTList = NoticeModel.inst.NTList.OrderBy(noticeData=> int.Parse(noticeData.noticeID)).ToList();
		}
		if(NoticeModel.inst.ATList.Count > 1)
		{
			NoticeModel.inst.ATList = NoticeModel.inst.ATList.OrderBy(noticeData=> int.Parse(noticeData.noticeID)).ToList();
		}
		if(NoticeModel.inst.allNotice.Count > 1)
		{
			NoticeModel.inst.allNotice = NoticeModel.inst.allNotice.OrderBy(noticeData=> int.Parse(noticeData.noticeID)).ToList();
		}
		
		GlobalEvent.dispatch(eEventName.NoticeRefresh);
	}
	private List<object> resolveBtn(string btnStr)
	{
		if(string.IsNullOrEmpty(btnStr))
			return null;

		// Expects "x,y,z,name,event,param"; each part has its own try, so a missing part is logged
		// and the list gets shorter. "null" becomes "", so "1,2,0,OK,open,null" gives
		// [Vector3(1,2,0), "OK", "open", ""]. If the position fails, the strings shift down one
		// slot.
		var identify = new string[]{","};
		var arr = btnStr.Split(identify,StringSplitOptions.None);
		List<object> list = new List<object>();
		try{
			list.Add(new Vector3(Utils.StrToFloat(arr[0]),Utils.StrToFloat(arr[1]),Utils.StrToFloat(arr[2])));
		}catch(Exception){
			Log.error("按钮位置未指定");
		}
		try{
			list.Add(arr[3].Equals("null")?"":arr[3]);
		}catch(Exception){
			Log.error("按钮名称未指定");
		}
		try{
			list.Add(arr[4].Equals("null")?"":arr[4]);
		}catch(Exception){
			Log.error("事件名称未指定");
		}
		try{
			list.Add(arr[5].Equals("null")?"":arr[5]);
		}catch(Exception){
			Log.error("事件参数值未指定");
		}
		return list;
	}
}
