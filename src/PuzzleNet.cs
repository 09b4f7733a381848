/*
 * Keeps PuzzleModel.inst in step with the server for the puzzle activity. ReadInfo fills the model
 * from activity data handed in by its caller. BeginGame, MoveGame and ResetGame send start, move
 * and refresh actions to one endpoint and update the board, stage and play counters from each
 * reply. UpdateMap is shared by move and reset to rebuild the cell list. Every request names the
 * activity by PuzzleModel.inst.AData.id, so AData must be set before any of them is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleNet : GameNetBase
{

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetAward(string sid,CallBack<List<AwardData>> callBack)
    {
        // Uses the same endpoint and keys as the score award claim in OceanColumnsNet; here sid is
        // parsed to an int and sent as the score tier.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        msg.addValue("active_sid", new ErlInt(PuzzleModel.inst.AData.id));
        msg.addValue("score", new ErlInt(sid.ToInt()));

        Access(msg, delegate(ErlKVMessage kvl)
        {
            GetAwardCallBack(kvl, callBack);
        });
    }

    private void GetAwardCallBack(ErlKVMessage msg,CallBack<List<AwardData>> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType type = msg.getValue("msg");
            // The awards go to the callback as a new list instead of into the model. A non-array
            // or non-r_ok reply runs no callback.
            if (type is ErlArray)
            {
                List<AwardData> awards = new List<AwardData>();
                ErlArray arr = type as ErlArray;
                for (int i = 0; i < arr.Value.Length; i++)
                {
                    awards.Add(new AwardData(arr.Value[i] as ErlArray));
                }

                if(callBack != null)
                    callBack(awards);
                
            }
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    public void ReadInfo(ErlArray activityArr)
    {
        // With no data, the method returns before dispatching ARCGameGetInfo.
        if (activityArr == null)
            return;

        PuzzleModel model = PuzzleModel.inst;

        // Element 0 is the activity config. Only its positions 8, 9 and 10 are read: progress
        // award tiers, GetMaxGameCount and stageMaxCount.
        ErlArray fundMsg = (ErlArray)activityArr.Value[0];
        ErlArray progress = (ErlArray)fundMsg.Value[8];
        model.progressAwards.Clear();
        for (int i = 0; i < progress.Value.Length; i++)
        {
            PuzzleAwardData data = new PuzzleAwardData();
            // Each tier is [sid, [awards]]; temp is reused to step from the tier into its award
            // list.
            ErlArray temp = progress.Value[i] as ErlArray;

            data.sid = temp.Value[0].getValueString();
            temp = temp.Value[1] as ErlArray;
            for (int j = 0; j < temp.Value.Length; j++)
            {
                data.awards.Add(new AwardData(temp.Value[j] as ErlArray));
            }

            // progressAwards is cleared before this loop, so calling ReadInfo again rebuilds the
            // entries.
            model.progressAwards.Add(data);
        }

        model.GetMaxGameCount = fundMsg.Value[9].getValueString().ToInt();

        model.stageMaxCount = fundMsg.Value[10].getValueString().ToInt();

        // Element 1 is the player's own state, read in order through i2. A field added or removed
        // on the server shifts every later read.
        ErlArray myInfo = (ErlArray)activityArr.Value[1];
        int i2 = 0;

        model.UseGameCount = myInfo.Value[i2++].getValueString().ToInt();//已玩的游戏次数
        model.stageIndex = myInfo.Value[i2++].getValueString().ToInt();//当前阶段
        model.stageSid = myInfo.Value[i2++].getValueString().ToInt();//当前阶段的sid
        model.gameStart = myInfo.Value[i2++].getValueString().ToInt();//是否已在游戏中
        ErlArray currMap = (ErlArray)myInfo.Value[i2++];//地图数据
        // Cleared before rebuilding, like getGiftList below, so a repeated ReadInfo leaves no
        // stale cells.
        model.puzzleCellData.Clear();
        for (int i = 0; i < currMap.Value.Length ; i++ )
        {
            PuzzleCellData pData = new PuzzleCellData();
            pData.index = currMap.Value[i].getValueString().ToInt();
            model.puzzleCellData.Add(pData);
        }

        model.maxPassLevelCount = myInfo.Value[i2++].getValueString().ToInt();//通关关数
        ErlArray getGiftsData = (ErlArray)myInfo.Value[i2++];//领过的奖励
        model.getGiftList.Clear();
        for (int i = 0; i < getGiftsData.Value.Length; i++)
        {
            model.getGiftList.Add(getGiftsData.Value[i].getValueString().ToInt());
        }

        // Dispatched only after every list is rebuilt, so listeners see a complete model.
        GlobalEvent.dispatch(eEventName.ARCGameGetInfo);
    }

    /// <summary>
    /// 开始游戏，如果顺利这里返回newmap，如果玩过返回状态信息
    /// </summary>
    public void BeginGame(CallBack<ErlArray> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_puzzle");
        msg.addValue("type", new ErlString("start"));
        msg.addValue("active_sid", new ErlInt(PuzzleModel.inst.AData.id));

        Access(msg,(ErlKVMessage kvmsg)=>{
              if(kvmsg.Cmd== "r_ok")
              {
                  ErlType type=kvmsg.getValue("msg");
                  // A string reply is read but not acted on. The model stays unchanged, and call
                  // does not run.
                  if(type is ErlString)
                  {
                      string str=type.getValueString();
                  }
                  else
                  {
                      ErlArray arr =(ErlArray) type;
                      // A new start counts one play locally and marks the game as running,
                      // without waiting for a fresh ReadInfo.
                      if (PuzzleModel.inst.gameStart == 0)
                          PuzzleModel.inst.UseGameCount++;
                      // gameStart is tested before it is set, so a start sent while a game is
                      // already running (gameStart 1) does not count a second play.
                      PuzzleModel.inst.gameStart = 1;
                      if (call != null)
                          call(arr);
                  }
              }
        });
    }
    /// <summary>
    /// 移动方块
    /// </summary>
    public void MoveGame(int i, int j, CallBack<ErlArray> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_puzzle");
        msg.addValue("type", new ErlString("move"));
        msg.addValue("active_sid", new ErlInt(PuzzleModel.inst.AData.id));
        // The move is sent as one string with i and j joined by a comma; for example, i = 2 and j
        // = 3 give 2,3.
        msg.addValue("move_info", new ErlString(i + "," + j));

        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                // String replies are errors. move_error and any other text are only logged, and
                // call does not run.
                if (type is ErlString)
                {
                    string errstr = type.getValueString();
                    if (errstr == "move_error")
                    {
                        UnityEngine.Debug.Log("移动失败");
                    }
                    else
                    {
                        UnityEngine.Debug.Log(errstr);
                    }
                }
                else
                {

                    ErlArray arr = (ErlArray)type;
                    // Array reply: element 0 is the state, element 1 the new board, and element 2,
                    // on a win, the next stage sid.
                    string state = arr.Value[0].getValueString();
                    if (state == "win")
                    {
                        PuzzleModel.inst.stageSid = arr.Value[2].getValueString().ToInt();
                        PuzzleModel.inst.maxPassLevelCount++;
                        // stageIndex advances before the checks below, so they test the stage
                        // after this win.
                        PuzzleModel.inst.stageIndex++;
                        if (PuzzleModel.inst.GetGameCount > 0 && PuzzleModel.inst.stageIndex <= PuzzleModel.inst.stageMaxCount)
                        {

                        }

                        // Past the last stage with plays left, the run wraps. For example, with
                        // stageMaxCount 3, a win on stage 3 makes stageIndex 4, which resets to 1
                        // and ends the game.
                        if (PuzzleModel.inst.GetGameCount > 0 && PuzzleModel.inst.stageIndex > PuzzleModel.inst.stageMaxCount)
                        {
                            PuzzleModel.inst.stageIndex = 1;
                            PuzzleModel.inst.gameStart = 0;
                        }

                        // With no plays left, the index is clamped instead. The same win leaves
                        // stageIndex at 3 and still ends the game.
                        if (PuzzleModel.inst.GetGameCount <= 0 && PuzzleModel.inst.stageIndex > PuzzleModel.inst.stageMaxCount)
                        {
                            PuzzleModel.inst.stageIndex = PuzzleModel.inst.stageMaxCount;
                            PuzzleModel.inst.gameStart = 0;
                        }
                    }
                    // The board is rebuilt for every array reply, win or not, before call runs.
                    UpdateMap(arr.Value[1]);

                    if (call != null)
                        call(arr);
                }
                
            }
        });
    }
    /// <summary>
    /// 重置游戏
    /// </summary>
    public void ResetGame(CallBack<ErlArray> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_puzzle");
        msg.addValue("type", new ErlString("refresh"));
        msg.addValue("active_sid", new ErlInt(PuzzleModel.inst.AData.id));

        Access(msg, (ErlKVMessage kvmsg) =>
        {
              if(kvmsg.Cmd== "r_ok")
              {
                  ErlType type=kvmsg.getValue("msg");
                  if(type is ErlString)
                  {
                      string str=type.getValueString();
                  }
                  else
                  {
                      ErlArray arr = (ErlArray)type;
                      string state = arr.Value[0].getValueString();
                      // Only ok resets the board and stage. stageSid changes only when the reply
                      // has a third element.
                      if (state == "ok")
                      {
                          UpdateMap(arr.Value[1]);
                          PuzzleModel.inst.gameStart = 0;
                          PuzzleModel.inst.stageIndex = 1;
                          if (arr.Value.Length >= 3)
                              PuzzleModel.inst.stageSid = arr.Value[2].getValueString().ToInt();
                      }
                      else if (state == "not_times")
                      {
                          UnityEngine.Debug.Log("次数不足");
                      }
                      else
                          UnityEngine.Debug.Log("未知：" + state);

                      // call runs for every array reply, including not_times and unknown states,
                      // so callers must check arr.Value[0].
                      if (call != null)
                          call(arr);
                  }
              }
        });
    }

    private void UpdateMap(ErlType type)
    {
        // Cleared first so the list mirrors the new board exactly. The layout matches the map that
        // ReadInfo reads.
        PuzzleModel.inst.puzzleCellData.Clear();
        ErlArray arr = type as ErlArray;
        for (int i = 0, len = arr.Value.Length; i < len; i++)
        {
            PuzzleCellData pData = new PuzzleCellData();
            pData.index = arr.Value[i].getValueString().ToInt();
            PuzzleModel.inst.puzzleCellData.Add(pData);
        }
    }
}
