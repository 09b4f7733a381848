/// <summary>
/// Sends check-in requests to the server and routes each reply into the shared SignInModel
/// singleton. Each request method records its kind in mCallType before calling Access. Read then
/// uses that stored kind to pick the model handler for the message, so a reply is read according to
/// the most recently issued request. Only the info request keeps a callback, which runs after the
/// model is filled. InitData fills the model directly from an array obtained elsewhere.
/// </summary>
public class SignInNet : GameNetBase
{
    /// <summary>
    /// Defaults to getInfo, so a reply read before any request has been made is parsed as check-in
    /// info.
    /// </summary>
    SignCallType mCallType = SignCallType.getInfo;
    CallBack mCallBack;

    /// <summary>
    /// 获取签到信息
    /// </summary>
    public void GetSignInInfo(CallBack _callback = null)
    {
        // Stored for Read. The other request methods leave it unchanged, and Read only calls it
        // for the info reply.
        mCallBack = _callback;
        mCallType = SignCallType.getInfo;
        ErlKVMessage data = new ErlKVMessage("/sgame/checkin/get_checkin_info");
        Access(data);
    }

    /// <summary>
    /// 获取VIP额外奖励
    /// </summary>
    public void CallGetSignInVipReward(int times)
    {
        mCallType = SignCallType.getVipReward;
        ErlKVMessage data = new ErlKVMessage("/sgame/checkin/get_vip_award");
        data.addValue("times", new ErlInt(times));
        Access(data);
    }
    /// <summary>
    /// 请求签到
    /// </summary>
    public void CallSignIn()
    {
        mCallType = SignCallType.callSignIn;
        ErlKVMessage data = new ErlKVMessage("/sgame/checkin/checkin");
        Access(data);
    }

    /// <summary>
    /// 补签
    /// </summary>
    public void CallRepairSignIn()
    {
        mCallType = SignCallType.repairSignIn;
        ErlKVMessage data = new ErlKVMessage("/sgame/checkin/fill_checkin");
        Access(data);
    }
    /// <summary>
    /// 领取累计签到
    /// </summary>
    public void CallGetTotalReward()
    {
        mCallType = SignCallType.getTotalReward;
        ErlKVMessage data = new ErlKVMessage("/sgame/checkin/take_amass_award");
        Access(data);
    }

    public override void Read(ErlKVMessage msg)
    {
        // The base handling runs first, then the branch matching mCallType handles the message.
        base.Read(msg);
        SignInModel model = SignInModel.Inst;
        if (mCallType == SignCallType.getInfo)
        {
			// Only the info reply is unpacked here. The other kinds pass the whole message to the
			// model.
			ErlArray arr = msg.getValue("msg") as ErlArray;
            model.SetSignInInfoData(arr);
            if(mCallBack != null) mCallBack();
        }
        else if (mCallType == SignCallType.callSignIn)
        {
            model.CallSignInBack(msg);
        }
        else if (mCallType == SignCallType.getTotalReward)
        {
            model.CallGetTotalRewardBack(msg);
        }
        else if(mCallType == SignCallType.repairSignIn)
        {
            model.CallRepairSignInBack(msg);
        }
        else if(mCallType == SignCallType.getVipReward)
        {
            model.CallGetVipRewardBack(msg);
        }
    }

    public void InitData(ErlArray msg)
    {
        // A null array leaves the model untouched.
        if (msg == null) return;
        else
        {
            SignInModel.Inst.SetSignInInfoData(msg);
        }
    }

    enum SignCallType
    {
        getInfo,
        callSignIn,
        repairSignIn,
        getTotalReward,
        getVipReward
    }
}
