/*
 * Loads the player's social-account binding and, while the binding reward is unclaimed, registers
 * a synthetic activity for that reward in ActivityModel. Each of the three requests stores its
 * callback in the single mCallBack field and routes the reply to its own handler. Each handler
 * calls that callback only on r_ok, so a request sent before the previous reply arrives replaces
 * the callback the earlier reply would use.
 */
using System.Collections.Generic;
using Lorbebex;

public class FaceBookNet : GameNetBase
{
    // 回调
    private CallBack mCallBack;

    // 获取Facebook信息
    public void GetFaceBookInfo(CallBack call = null)
    {
        mCallBack = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/sns/get_sns_info");
        Access(msg, FaceBookInfoCallBack);
    }

    // 获取Facebook信息回调
    private void FaceBookInfoCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            UserInfoModel inst = UserInfoModel.inst;

            // The reply is {bindings, reward details}. The first binding entry carries the account
            // at slot 1 and the claimed flag at slot 2, where any positive value counts as
            // claimed.
            ErlArray erlArray = msg.getValue("msg") as ErlArray;

            // 设置绑定信息
            ErlArray bindingArray = erlArray.Value[0] as ErlArray;
            if (bindingArray != null && bindingArray.Value.Length != 0)
            {
                bindingArray = bindingArray.Value[0] as ErlArray;

                inst.faceBookAccount = bindingArray.Value[1].getValueString();
                inst.isGetBindingFaceBookAeard = bindingArray.Value[2].getValueString().ToInt() > 0;
            }
            else
            {
                // With no binding, the account is emptied and the reward counts as unclaimed, so
                // the activity below is built.
                inst.faceBookAccount = string.Empty;
                inst.isGetBindingFaceBookAeard = false;
            }

            // 设置领取奖励
            if (string.IsNullOrEmpty(inst.faceBookAccount) || (!string.IsNullOrEmpty(inst.faceBookAccount) && inst.isGetBindingFaceBookAeard == false))
            {
                // Reached when the player is unbound or bound but unclaimed; once the reward is
                // claimed, no activity entry is built or refreshed.
                ErlArray detailsArray = erlArray.Value[1] as ErlArray;

                ActivityData data = new ActivityData();
                data.id = detailsArray.Value[0].getValueString().ToInt();
                data.name = detailsArray.Value[1].getValueString();
                data.headIcon = detailsArray.Value[2].getValueString();
                data.type = detailsArray.Value[3].getValueString();
                // Slot 4 holds two values joined by '^': the tip icon first and the gm role id
                // second. A value without '^' throws IndexOutOfRangeException.
                string[] tipIconArray = detailsArray.Value[4].getValueString().Split('^');
                data.tipIcon = tipIconArray[0];
                data.gmRoleId = tipIconArray[1];
                data.desc = detailsArray.Value[5].getValueString();

                // The reward list is the second field of the first entry in slot 6.
                ErlArray awardArray = detailsArray.Value[6] as ErlArray;
                awardArray = awardArray.Value[0] as ErlArray;

                //奖励列表
                awardArray = awardArray.Value[1] as ErlArray;
                List<AwardData> returnData = new List<AwardData>();
                for (int i = 0; i < awardArray.Value.Length; i++)
                {
                    returnData.Add(new AwardData(awardArray.Value[i] as ErlArray));
                }

                data.obj = returnData;

                data.isGet = inst.GetBindingFaceBookAward();
                // The start is two seconds before now, and the span is 365*24*60*60 = 31,536,000
                // seconds, so the entry counts as running for a year from this load.
                data.startTime = STime.getNowUnixTime() - 2;
                data.operationTime = 365 * 24 * 60 * 60;
                data.getTime = 0;
                data.getResultTime = 0;
                data.sort = 10000;
                data.baseData = GameConfig.get<ActivityConfig>(data.type);

                ActivityModel eInst = ActivityModel.inst;
                // An existing entry with the same id is overwritten, so repeated loads never add
                // duplicates.
                if (eInst.activityHash.ContainsKey(data.id))
                {
                    eInst.activityHash[data.id] = data;
                }
                else
                {
                    eInst.activityHash.Add(data.id, data);
                }
            }

            // 回调
            if (mCallBack != null)
            {
                mCallBack();
            }
        }
    }
    
    // 获取Facebook奖励
    public void GetFaceBookAward(CallBack call)
    {
        mCallBack = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/sns/get_bind_award");
        msg.addValue("type", new ErlString("facebook"));
        Access(msg, FaceBookAwardCallBack);
    }

    // 获取Facebook奖励回调
    private void FaceBookAwardCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (mCallBack != null)
            {
                mCallBack();
            }
        }
    }
    
    // 绑定Facebook
    public void BindFaceBook(CallBack call)
    {
        mCallBack = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/sns/bind");
        msg.addValue("type", new ErlString("facebook"));
        // Sends the account already stored in UserInfoModel as the bind sid, so that field must be
        // set before calling.
        msg.addValue("sid", new ErlString(UserInfoModel.inst.faceBookAccount));
        Access(msg, BindFaceBookCallBack);
    }

    // 绑定Facebook回调
    private void BindFaceBookCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (mCallBack != null)
            {
                mCallBack();
            }
        }
    }
}
