/*
 * Wraps the realm requests: evolving through item use, raising quality, outburst, lowering stars
 * and one-key upgrade. Each turns the hero and realm ids into Erlang integers. All but the one-key
 * call hand the caller's callback straight to Access with no reply checks here.
 */
using Lorbebex;

public class FeelRegionNet : GameNetBase
{
    /// <summary>
    /// 进化感想领域协议
    /// </summary>
    /// <param name="sid"> 领域卡 </param>
    /// <param name="info"> 英雄组的Sid </param>
    public void EvolutionFeelRegion(string sid, string info, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/storage/use");

        // String ids go through Utils.StrToInt before being sent as integers.
        kvm.addValue("sid", new ErlInt(Utils.StrToInt(sid)));
        kvm.addValue("info", new ErlString(info));
        Access(kvm, call);
    }


    /// <summary>
    /// 提升领域星级
    /// </summary>
    /// <param name="sid"></param>
    /// <param name="fid"></param>
    /// <param name="call"></param>
    public void UpSatgeFeelRegion(string sid, string fid, CallBack<ErlKVMessage> call)
    {        
        ErlKVMessage kvm = new ErlKVMessage("/sgame/universe/activate_realm_quality");

        kvm.addValue("herosid", new ErlInt(Utils.StrToInt(sid)));
        kvm.addValue("realmsid", new ErlInt(Utils.StrToInt(fid)));
        Access(kvm, call);
    }

    //爆发
    public void FeelRegionOutburst(string sid, string fid, int index, CallBack<ErlKVMessage> callback)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/universe/activate_realm");

        kvm.addValue("herosid", new ErlInt(Utils.StrToInt(sid)));
        kvm.addValue("realmsid", new ErlInt(Utils.StrToInt(fid)));
        kvm.addValue("realmnum", new ErlInt(index));

        Access(kvm, callback);
    }

    //降星
    public void FeelLowerStar(string sid, string fid, int index, CallBack<ErlKVMessage> callback)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/universe/activate_realm_down");

        kvm.addValue("herosid", new ErlInt(Utils.StrToInt(sid)));
        kvm.addValue("realmsid", new ErlInt(Utils.StrToInt(fid)));
        kvm.addValue("realmnum", new ErlInt(index));

        Access(kvm, callback);
    }

    /// <summary>
    /// Holds only the latest one-key callback. SendAutoStage forwards each one-key reply to
    /// whichever callback was set last.
    /// </summary>
    private CallBack<ErlKVMessage>  callback;
    //一键升级
    public void UpAutoSatgeFeelRegion(int heroid, int realmsid, CallBack<ErlKVMessage> call)
    {
        callback = call;
        ErlKVMessage kvm = new ErlKVMessage("/sgame/universe/one_key_up_realm_part");

        kvm.addValue("herosid", new ErlInt(heroid));
        kvm.addValue("realmsid", new ErlInt(realmsid));
        Access(kvm, SendAutoStage);
    }
    private void SendAutoStage(ErlKVMessage msg)
    {
        callback(msg);
    }
}
