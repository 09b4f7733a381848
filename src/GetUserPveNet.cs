using UnityEngine;

public class GetUserPveNet : GameNetBase
{
    /// <summary>
    /// Asks for pve points only after login, outside the first login, and only when the bag holds
    /// the role with sid "1000".
    /// </summary>
    public void GetPveInfo()
    {
        bool _dogmeat = false;
        if (BagModel.inst != null)
        {
            RoleData _data = BagModel.inst.GetRoleDataBySid("1000");
            if (_data != null) _dogmeat = true;
        }

        if (LoginModel.inst.IsLogined && !UserInfoModel.inst.isFirstLogin && _dogmeat)
        {
            ErlKVMessage _msg = new ErlKVMessage("/sgame/role/get_role_pve");
            Access(_msg);
        }
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);

        // Replies that are not "r_ok" are ignored.
        if (msg.Cmd == null || msg.Cmd != "r_ok") return;

        ErlType _msg = msg.getValue("msg");
        if (_msg is ErlArray)
        {
            ErlArray _array = _msg as ErlArray;
            if (_array != null && _array.Value.Length > 1)
            {
                int _pvePoint = Utils.StrToInt(_array.Value[0].getValueString());
                long _pveTime = Utils.StrToLong(_array.Value[1].getValueString());
                UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, _pvePoint);
                UserInfoModel.inst.SetInitPveTime(_pveTime, _pvePoint);
                GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);

                // Element 2 carries the server time; a two-element reply stops here.
                if (_array.Value.Length < 3) return;
                _pveTime = _array.Value[2].getValueString().ToLong();
                // Server time is anchored to the current realtimeSinceStartup so later readings
                // can add the elapsed seconds.
                STime.deviationTime = (long)Time.realtimeSinceStartup;
                STime.loginServerTime = _pveTime;
                Log.l("时间更新", STime.getNowUnixTime());
                // The 5 o'clock reset fires if the pause and now share a day number, with the
                // pause before 5 and now at or after 5, or if the day numbers differ and now is at
                // or after 5. The full calendar date is compared.
                if(Utils.UnixTimeToDateTime(UserInfoModel.inst.pauseTime).Date == STime.getNowDateTime(0).Date)
                {
                    if(Utils.UnixTimeToDateTime(UserInfoModel.inst.pauseTime).Hour < 5)
                    {
                        if(STime.getNowDateTime(0).Hour >= 5)
                            GlobalEvent.dispatch(eEventName.TimeToFiveClock);
                    }
                }
                else
                {
                    if(STime.getNowDateTime(0).Hour >= 5)
                        GlobalEvent.dispatch(eEventName.TimeToFiveClock);
                }
            }
        }
    }
}
