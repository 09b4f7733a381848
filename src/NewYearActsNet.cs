/*
 * Parses the New Year activity info message into NewYearActsModel and schedules timers for each
 * activity. ReadInfo rebuilds the sub-activity list, and for each entry it waits for the start,
 * marks the entry open and requests its details, or leaves it closed. Exchange activities also get
 * a timer that closes them and clears their lists. ReadInfo then groups preview entries by day and
 * copies each activity's gmRoleId from icon entries parsed by GetSubData. GetSubData also appends
 * show entries to ActivityModel.inst.MainShows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NewYearActsNet : GameNetBase
{
    public void ReadInfo(ErlArray activityArr, ErlArray elseArr, ActivityData actData)
    {
        NewYearActsModel model = NewYearActsModel.Inst;
        model.m_ActData = actData;
        model.m_ActList.Clear();
        // Each entry is read as [id, type, desc, [startTime, operationTime, getTime,
        // getResultTime]]. The list is cleared first, so a repeated message replaces it.
        for (int i = 0; i < activityArr.Value.Length; i++)
        {
            //这里报存活动id到本地，用于计时
            int _id;
            ActivityData subData = new ActivityData();
            ErlArray data = (ErlArray)activityArr.Value[i];
            subData.id = ClassStaticEx.ToInt(data.Value[0].getValueString());
            subData.type = data.Value[1].getValueString();
            subData.desc = data.Value[2].getValueString();
            ErlArray erlInfo = (ErlArray)data.Value[3];
            subData.startTime = ClassStaticEx.ToLong(erlInfo.Value[0].getValueString());
            subData.operationTime = ClassStaticEx.ToLong(erlInfo.Value[1].getValueString());
            subData.getTime = ClassStaticEx.ToLong(erlInfo.Value[2].getValueString());
            subData.getResultTime = ClassStaticEx.ToLong(erlInfo.Value[3].getValueString());
            model.m_ActList.Add(subData);

            //读完短信息后计时
            long _nowTime = STime.getNowUnixTime();
            // _id is declared inside the loop, so each closure below captures its own activity's
            // id.
            _id = subData.id;
            //活动兑换 需要显示时间为开始时间+getTime   （其它显示原来时间）
            long _starTimer = subData.startTime + 21;
            long _endTimer = subData.startTime - 6;


            if (subData.type == "active_exchange")
            {
                _starTimer += subData.getTime;
                if (subData.getResultTime != 0)
                    _endTimer += subData.getTime + subData.getResultTime;
                else
                    _endTimer += subData.operationTime;
            }
            else
            {
                _endTimer += subData.operationTime;
            }

            // When its timer fires, this finds the activity by id and marks it closed. It empties
            // the activity's exchange list if one exists and tells views to refresh and recheck
            // red points.
            CallBack closeExchange = delegate()
            {
                for (int j = 0; j < model.m_ActList.Count; j++)
                {
                    if (model.m_ActList[j].id == _id)
                    {
                        model.m_ActList[j].isOpen = false;
                        if (model.m_ExchangeDic.ContainsKey(_id))
                            model.m_ExchangeDic[_id].Clear();
                        GlobalEvent.dispatch(eEventName.NewYearSubActsRefresh, _id);
                        GlobalEvent.dispatch(eEventName.NewYearActsRed, _id);
                        break;
                    }
                }
            };

            // There are three cases: not started yet, running now, or already ended. An ended
            // activity gets no timer and no request.
            if (_nowTime < _starTimer)
            {
                //需要等待开始
                long _time = _starTimer - _nowTime;
                // After the wait, details are requested, and only the reply marks the entry open.
                // The close timer is measured from when the reply arrives.
                SetTimeout.add(_time, delegate()
                {
                    getNet<ActivityNet>().GetActivityMessage(_id, delegate()
                    {
                        for (int j = 0; j < model.m_ActList.Count; j++)
                        {
                            if (model.m_ActList[j].id == _id)
                            {
                                model.m_ActList[j].isOpen = true;
                                if (model.m_ActList[j].type == "active_exchange")
                                {
                                    // The dictionary is created here so that CheckRedPoint and
                                    // closeExchange have one once an exchange is live.
                                    if (model.m_ExchangeDic == null)
                                        model.m_ExchangeDic = new Dictionary<int, BetterList<ActivityExChangeData>>();
                                    GlobalEvent.dispatch(eEventName.NewYearSubActsRefresh, _id);
                                    SetTimeout.add((_endTimer - STime.getNowUnixTime()), closeExchange);
                                }
                                else
                                    GlobalEvent.dispatch(eEventName.ActivityMainRefresh);
                                break;
                            }
                        }
                    });
                });
            }
            else if(_endTimer > _nowTime)
            {
                //获取活动数据
                subData.isOpen = true;
                // A running exchange requests its details and schedules its close for the time
                // left. Of the other types, celebration activities request nothing.
                if (subData.type == "active_exchange")
                {
                    if (model.m_ExchangeDic == null)
                        model.m_ExchangeDic = new Dictionary<int, BetterList<ActivityExChangeData>>();
                    getNet<ActivityNet>().GetActivityMessage(_id);
                    SetTimeout.add((_endTimer - _nowTime), closeExchange);
                }
                else if (subData.type != "active_celebration")
                {
                    getNet<ActivityNet>().GetActivityMessage(_id);
                }
            }

        }
        // Preview entries are read as [id, type, [start, last, get, result], name, icon, desc,
        // awards], and each award array is wrapped in AwardData.
        ErlArray previewArray = elseArr.Value[0] as ErlArray;
        model.previewDataDic.Clear();
        for (int i = 0; i < previewArray.Value.Length; i++)//预热信息
        {
            ActPreviewData data = new ActPreviewData();
            ErlArray ary = (ErlArray)previewArray.Value[i];
            data.id = ary.Value[0].getValueString();
            data.type = ary.Value[1].getValueString();
            ErlArray last = (ErlArray)ary.Value[2];
            data.startTime = ClassStaticEx.ToLong(last.Value[0].getValueString());
            data.lastTime = ClassStaticEx.ToLong(last.Value[1].getValueString());
            data.getTime = ClassStaticEx.ToLong(last.Value[2].getValueString());
            data.resultTime = ClassStaticEx.ToLong(last.Value[3].getValueString());
            data.name = ary.Value[3].getValueString();
            data.icon = ary.Value[4].getValueString();
            data.desc = ary.Value[5].getValueString();
            ErlArray awards = (ErlArray)ary.Value[6];//预览奖励
            long _curTime;
            for (int j = 0; j < awards.Value.Length; j++)
            {
                ErlArray ary2 = (ErlArray)awards.Value[j];
                AwardData aw = new AwardData(ary2);
                data.awardList.Add(aw);
            }
            // The key is startTime passed through STime.UnixTimeTrimHoursSeconds, so previews
            // sharing a key end up in one list.
            _curTime = STime.UnixTimeTrimHoursSeconds(data.startTime,0);
            if (model.previewDataDic.ContainsKey(_curTime))
                model.previewDataDic[_curTime].Add(data);
            else
                model.previewDataDic.Add(_curTime, new List<ActPreviewData> { data });
        }
        // Rebuilt ordered by ascending key, so the days are enumerated in order.
        model.previewDataDic = model.previewDataDic.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);
        //头像信息
        ErlArray IconArray = elseArr.Value[1] as ErlArray;
        // Only gmRoleId from each icon entry is kept on the matching activity, and ids with no
        // match in m_ActList are dropped.
        for (int i = 0; i < IconArray.Value.Length; i++)
        {
            ErlArray ary = (ErlArray)IconArray.Value[i];
            ActivityData data = GetSubData(ary);
            for (int j = 0; j < model.m_ActList.Count; j++)
            {
                if (model.m_ActList[j].id == data.id)
                {
                    model.m_ActList[j].gmRoleId = data.gmRoleId;
                    break;
                }
            }
        }

    }
    /// <summary>
    /// Parses one activity entry, which may come wrapped in an outer array. If taking element 0 as
    /// an array throws, the entry itself is used.
    /// </summary>
    private ActivityData GetSubData(ErlArray activityArr)
    {
        ErlArray _activityArr;
        try
        {
            _activityArr = (ErlArray)activityArr.Value[0];
        }catch{
            Log.warning(new object[]{"异常处理"});
            _activityArr = activityArr;
        }
        ActivityData subData = new ActivityData();
		subData.id = Utils.StrToInt(_activityArr.Value[0].getValueString());
        // tipIcon may carry a refId after a comma, so "tip,7" gives tipIcon "tip" and refId 7.
        if (_activityArr.Value[1].getValueString().Contains(","))
        {
            string[] nStr = _activityArr.Value[1].getValueString().Split(',');
	    	subData.tipIcon = nStr[0];
		    subData.refId = Utils.StrToInt(nStr[1]);				
        }
        else
        {
		    subData.tipIcon = _activityArr.Value[1].getValueString();	
        }		
		subData.headIcon = _activityArr.Value[2].getValueString();
        // headIcon may carry role data after '^'. "head^101+Hero+5+Text" gives headIcon "head",
        // gmRoleId "101", gmRoleName "Hero", gmRoleStar 5 and gmRoleDesc "Text", and missing
        // trailing parts leave those fields unset.
        string[] temp = subData.headIcon.Split('^');
        if (temp.Length > 1)
        {
            subData.headIcon = temp[0];
            temp = temp[1].Split('+');
            if(temp.Length > 0)
                subData.gmRoleId = temp[0];
            if (temp.Length > 1)
                subData.gmRoleName = temp[1];
            if (temp.Length > 2)
                subData.gmRoleStar = ClassStaticEx.ToInt(temp[2]);
            if (temp.Length > 3)
                subData.gmRoleDesc = temp[3];
        }
		subData.sort = Utils.StrToInt(_activityArr.Value[3].getValueString());
		subData.type = _activityArr.Value[4].getValueString();
		subData.name = _activityArr.Value[5].getValueString();
        // A name with '^' carries main-screen show data. The part after '^' is split on '+', and
        // the number of parts decides which fields are filled.
        if (subData.name.Contains("^"))//活动显示所需信息
        {
            string[] strs = subData.name.Split('^');
            if (strs.Length > 0)
            {
                subData.name = strs[0];
                string[] str = strs[1].Split('+');
                // With four or more parts, toId, name, icon and an effect flag are set; the flag
                // is true only for "1", as in "10+Show+ico+1".
                if (str.Length >= 4)
                {
                    ActivityModel.inst.MainShows.Add(new MainActivityShow()
                    {
                        id = subData.id.ToString(),
                        toId = str[0],
                        name = str[1],
                        icon = str[2],
                        effect = str[3].Equals("1")
                    });
                }
                else if (str.Length == 3)
                {
                    ActivityModel.inst.MainShows.Add(new MainActivityShow()
                    {
                        id = subData.id.ToString(),
                        toId = str[0],
                        name = str[1],
                        icon = str[2]
                    });
                }
                else if (str.Length == 2)
                {
                    // With two parts, headIcon is reused as the icon.
                    ActivityModel.inst.MainShows.Add(new MainActivityShow()
                    {
                        id = subData.id.ToString(),
                        toId = str[0],
                        name = str[1],
                        icon = subData.headIcon
                    });
                }
                else
                {
                    // With a single part, the whole text after '^' becomes toId, and the name
                    // before '^' is shown.
                    ActivityModel.inst.MainShows.Add(new MainActivityShow()
                    {
                        id = subData.id.ToString(),
                        toId = strs[1],
                        name = subData.name,
                        icon = subData.headIcon
                    });
                }
            }           
        }
        ErlArray _erlInfo = (ErlArray)_activityArr.Value[6];
        subData.startTime = Utils.StrToLong(_erlInfo.Value[0].getValueString());
        subData.operationTime = Utils.StrToLong(_erlInfo.Value[1].getValueString());
        subData.getTime = Utils.StrToLong(_erlInfo.Value[2].getValueString());
        subData.getResultTime = Utils.StrToLong(_erlInfo.Value[3].getValueString());
		subData.desc = _activityArr.Value[7].getValueString();
        // Six types get no ActivityConfig by their type name, and of those only active_archery
        // loads one, under a fixed key.
        if (!subData.type.Equals("active_wish") && !subData.type.Equals("active_checkin")
            && !subData.type.Equals("active_seiya_fist") && !subData.type.Equals("active_saorigo_db")
            && !subData.type.Equals("active_double_fall") && !subData.type.Equals("active_archery"))
        {
            subData.baseData = GameConfig.get<ActivityConfig>(subData.type);
        }
        else if(subData.type.Equals("active_archery"))
        {
            subData.baseData = GameConfig.get<ActivityConfig>("996");
        }
		if (subData.type == "active_lucky_draw")//幸运转盘对界面单独处理
		{

		    // Lucky draw takes gmRoleId from the last value of the first array in element 8.
		    ErlArray _arr = _activityArr.Value[8] as ErlArray;
            ErlArray _data = (ErlArray)_arr.Value[0];
            int _len = _data.Value.Length;
            subData.gmRoleId = _data.Value[_len - 1].getValueString();			
		}
        else if (subData.type == "active_checkin")
        {
            // Check-in reads the last array of element 8. Its third value is split on commas with
            // empties dropped, and when there are at least three tokens the second becomes
            // gmRoleId, so "a,101,b" gives "101".
            ErlArray _arr = (ErlArray)_activityArr.Value[8];

            int _len = _arr.Value.Length;
            ErlArray _data = (ErlArray)_arr.Value[_len - 1];
            if(_data.Value.Length>2)
            {
                string[] nStr = _data.Value[2].getValueString().Split(new char[]{',' }, System.StringSplitOptions.RemoveEmptyEntries );
                if (nStr.Length >= 3)
                {
                    subData.gmRoleId = nStr[1];
                }
            }		
        }
		return subData;
    }
}
