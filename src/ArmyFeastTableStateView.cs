/*
 * Shows a popup for one feast table, with its seats, a countdown and the join awards. InitData
 * stores the OneTableData and redraws everything through RefreshView. Refresh and call events
 * re-read the same table by id from ArmyFeastModel.inst.AllTableData and redraw; the feast-over
 * event closes the popup. Clicking an empty seat asks for confirmation and sends JoinFeast. On
 * success it patches the shared model, fills the seat and redraws this popup and ArmyFeastView.
 * The three global listeners added in Start are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmyFeastTableStateView : BaseViewWidgets
{
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUILabel UI_Name;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUILabel UI_State;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public Transform UI_Table;
    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_CallBtn;
    [ViewComponentBindAttribute(ParentPath = "Content/CallBtn/")]
    public FUILabel UI_CallLab;
    [ViewComponentBindAttribute(ParentPath = "Content/Award/")]
    public Transform UI_Sv;
    [ViewComponentBindAttribute(ParentPath = "Content/Table/")]
    public GameObject UI_RoleItem;
    [ViewComponentBindAttribute(ParentPath = "Content/Title/")]
    public FUILabel UI_FeastName;
    [ViewComponentBindAttribute(ParentPath = "Content/Table/")]
    public FUITexture UI_TableBg;


    /// <summary>
    /// Holds one seat anchor per table slot, looked up in Awake as Content/Table/RoleTrans/0 to
    /// N-1. RefreshView walks this array and reads data.roles at the same index, so roles needs at
    /// least OneTableNum entries.
    /// </summary>
    public Transform[] UI_RoleTrans;
    public OneTableData data;
    /// <summary>
    /// These countdown components are added on first use and then reused. Later refreshes restart
    /// the same component rather than adding another one to the label.
    /// </summary>
    private MissYarnRestTime mOver;
    private MissYarnRestTime mCallOver;

    protected override void Awake()
    {
        base.Awake();
        // The array size comes from the model's OneTableNum, so the seat count is fixed once the
        // popup wakes.
        UI_RoleTrans = new Transform[ArmyFeastModel.inst.OneTableNum];
        for (int i = 0; i < ArmyFeastModel.inst.OneTableNum; i++)
        {
            UI_RoleTrans[i] = this.find<Transform>("Content/Table/RoleTrans/" + i);
        }
    }

    protected override void Start()
    {
        base.Start();
        this.UI_Close.OnClickCallback = go =>
        {
            this.Close();
        };
        // Table-level events carry a table id in args[0]. Each handler compares it with data.id,
        // so events for other tables are ignored.
        this.UI_CallBtn.OnClickCallback = ClickCall;
        GlobalEvent.add(eEventName.ArmyFeastViewRefresh, this.ArmyFeastViewRefresh);
        GlobalEvent.add(eEventName.ArmyFeastViewFeastOver, ArmyFeastViewFeastOver);
        GlobalEvent.add(eEventName.ArmyFeastViewFeastCall, ArmyFeastViewFeastCall);
    }
    private void ClickCall(GameObject arg0)
    {
        // The table id string is parsed to int for the request. The callback is null, so nothing
        // in this method changes the button or label afterwards.
        GameNetBase.getNet<ArmyFeastNet>().CallOtherRole(data.id.ToInt(), null);

    }

    private void ArmyFeastViewFeastCall(object[] args)
    {
        // Only the table currently shown is redrawn. The fresh copy is taken from the model list
        // rather than the event args, and if no list entry matches, the old data stays on screen.
        string str = args[0].ToString();
        if (data.id!=str)
        {
            return;
        }
        foreach (var item in ArmyFeastModel.inst.AllTableData)
        {
            if (item.id == str)
            {
                InitData(item);
                break;
            }
        }
    }

    private void ArmyFeastViewFeastOver(object[] args)
    {
        // Closes only when the ended feast is the table this popup shows.
        string str = args[0].ToString();
        if (data.id == str)
        {
            Close();
        }
    }

    private void ArmyFeastViewRefresh(object[] args)
    {
        // Same lookup as the call handler: a matching id in AllTableData replaces data and
        // triggers a full redraw.
        string str = args[0].ToString();
        if (data.id != str)
        {
            return;
        }
        foreach (var item in ArmyFeastModel.inst.AllTableData)
        {
            if (item.id==str)
            {
                InitData(item);
                break;
            }
        }
    }

    /// <summary>
    /// This is the single entry point for new data. Every redraw path (events, join success) goes
    /// through here, so data and the UI stay in step.
    /// </summary>
    public void InitData(OneTableData data)
    {
        this.data = data;
        RefreshView();


    }
    private void RefreshView()
    {
        // The config is chosen by table type. Its callTime and joinAward drive the call button and
        // the award list below.
        ArmyFeastTableAwardCfg cfg = ArmyFeastModel.inst.GetFeastCfgBuyType(data.type.ToString());
        // Computes the remaining call cooldown as the config cooldown minus the seconds since the
        // last call. For example, callTime 300 with the last call 120 s ago gives 180 s: the
        // button is disabled and counts down. At 0 or below the button is usable at once.
        double intervalTime = cfg.callTime-(STime.getNowUnixTime()-data.callTime);

        if (data.isStart)
        {
            // Once the feast has started the call button is hidden, and the cooldown is not
            // evaluated.
            this.UI_CallBtn.gameObject.SetActive(false);
        }
        else
        {
            if (intervalTime<=0)
            {
                UI_CallBtn.SetButtonState(UIButtonColor.State.Normal, false);
                // Any running countdown on the label is stopped first; otherwise its per-second
                // callback would overwrite the static text set next.
                if (this.UI_CallLab.GetComponent<MissYarnRestTime>() != null)
                    this.UI_CallLab.GetComponent<MissYarnRestTime>().Stop();
                this.UI_CallLab.text = Lang.get("ArmyFeast_Tips10");
            }
            else
            {
                UI_CallBtn.SetButtonState(UIButtonColor.State.Disabled, false);
                SetFeastCallTime(intervalTime);           
            }
        }
        // A started table shows time left until endTime. A waiting table shows fixed text, after
        // stopping a countdown that may still run on the state label.
        if (data.isStart)
        {
            SetFeastSurplusTime(data);
        }
        else
        {
            if (this.UI_State.GetComponent<MissYarnRestTime>() != null)
                this.UI_State.GetComponent<MissYarnRestTime>().Stop();
            this.UI_State.text = Lang.get("ArmyFeast_Tips4");
        }
        for (int i = 0; i < UI_RoleTrans.Length; i++)
        {
            // Seats are rebuilt from scratch each refresh: old children are cleared and a fresh
            // clone of the UI_RoleItem template is filled, so no state carries over between
            // redraws.
            GameUtils.TransfClearChilds(UI_RoleTrans[i]);
            GameObject roleItem = GameUtils.AddChild(UI_RoleItem, UI_RoleTrans[i]);
            roleItem.SetActive(true);
            LoginRoleIcon(data.roles[i],roleItem.transform,data.type);
            // Copies i so each button's lambda keeps its own seat index. The for-loop variable is
            // shared across iterations, so capturing i directly would give every button the final
            // value.
            int index = i;
            roleItem.GetComponent<FUIButton>().OnClickCallback = (args) => { ClickAdd(index); };

        } 
        this.UI_Name.text = data.name;
        this.UI_FeastName.text = ArmyFeastModel.inst.GetFeastCfgBuyType(data.type.ToString()).name;
        // The award grid is cleared and refilled with one CommonItem per joinAward row, each
        // converted by Utils.FormatCfgAward. The grid is then flagged to reposition.
        GameUtils.TransfClearChilds(UI_Sv);
        for (int i = 0; i < cfg.joinAward.Length; i++)
        {
            CommonItem item = GetWidgets<CommonItem>(this.ViewInfo.DicGet("CommonItem"), UI_Sv, null);
            AwardData award = Utils.FormatCfgAward(cfg.joinAward[i]);
            ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.8f,
                C_ShowNum = true,
            }, (args1, args2) =>
            { });

        }
        UI_Sv.GetComponent<UIGrid>().repositionNow = true;

    }


    private void SetFeastCallTime(double time)
    {
        // The component lives on the call label. CheckRest gets the seconds left, a per-tick text
        // update, and a finish action that re-enables the button and sets the ready text.
        if (mCallOver == null)
            mCallOver = this.UI_CallLab.gameObject.AddComponent<MissYarnRestTime>();
        mCallOver.CheckRest(time, CallTimeCallBack, () =>
        {
            UI_CallBtn.SetButtonState(UIButtonColor.State.Normal,false);
            this.UI_CallLab.text = Lang.get("ArmyFeast_Tips10");
        }, 1);
    }
    private void SetFeastSurplusTime(OneTableData data)
    {
        // The remaining feast time is endTime minus now in seconds. If it has already run out, the
        // popup closes at once instead of starting a countdown.
        double time =data.endTime- STime.getNowUnixTime();

        if (time <=0)
        {
            this.Close();
        }
        else
        {
            if (mOver == null)
                mOver = this.UI_State.gameObject.AddComponent<MissYarnRestTime>();
            // When this countdown finishes the popup closes, the same result as the feast-over
            // event.
            mOver.CheckRest(time, FeastTimeCallBack, () =>
            {
                Close();
            }, 1);
        }
    }
    /// <summary>
    /// Turns the tick's seconds into minutes within the hour plus seconds. For example, 125 gives 2
    /// and 5, shown as "02" and "05"; whole hours are not part of the output, so 3725 also gives
    /// "02" and "05".
    /// </summary>
    private void FeastTimeCallBack(long time)
    {
        this.UI_State.text = Lang.get("ArmyFeast_Tips32", GetFormat(time / 60 % 60), GetFormat(time % 60));
    }
    private void CallTimeCallBack(long time)
    {
        this.UI_CallLab.text = Lang.get("ArmyFeast_Tips5", GetFormat(time / 60 % 60), GetFormat(time % 60));
    }
    /// <summary>
    /// Pads to at least two digits, so 5 becomes "05" and 12 stays "12".
    /// </summary>
    private string GetFormat(long v)
    {
        return string.Format("{0:D2}", v);
    }

    /// <summary>
    /// Styles the seat frame as "icon" plus the table type, and hides the decoration only for type
    /// 1. An empty seat (null) shows the Add marker and a blank name. A filled seat shows its name
    /// and icon, plus the Me marker when the uid is the player's own. Head and Me visibility
    /// otherwise come from the template, since each seat is a fresh clone.
    /// </summary>
    private void LoginRoleIcon(ArmyFeastRoleData data, Transform trans, int type)
    {
        (trans.transform.Find("Board")).GetComponent<UISprite>().spriteName = "icon" + type;
        if (type==1)
        {
            (trans.transform.Find("Board/decorate")).gameObject.SetActive(false);

        }
        else
        {
            (trans.transform.Find("Board/decorate")).gameObject.SetActive(true);

        }

        if (data == null)
        {
            trans.Find("Add").gameObject.SetActive(true);
            trans.Find("Head").gameObject.SetActive(false);
            trans.Find("Name").GetComponent<FUILabel>().text = string.Empty;
        }
        else
        {
            if (data.uid==UserInfoModel.inst.Uid)
            {
                trans.Find("Me").gameObject.SetActive(true);
            }
            trans.Find("Add").gameObject.SetActive(false);
            trans.Find("Name").GetComponent<FUILabel>().text = data.name;
            trans.Find("Head").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.icon), null);
        }
    }
    private void ClickAdd(int index)
    {
        // Occupied seats do nothing; only an empty seat opens the join confirmation.
        if (data.roles[index]!=null)
        {
            return;
        }
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSureSpace"),
            content = Lang.get("ArmyFeast_Tips20"),
            title = "",
            callback = (type, args) =>
            {
                // The join request is sent only when the message box reports type 1.
                if (type == 1)
                {
                    // The seat number sent to the server is 1-based (index + 1). The follow-up
                    // below runs only in the success callback.
                    GameNetBase.getNet<ArmyFeastNet>().JoinFeast(data.id.ToInt(), index + 1, () =>
                    {
                        foreach (ArmyFeastRoleData item in ArmyFeastModel.inst.OtherRole)
                        {
                            if (item.uid==UserInfoModel.inst.Uid)
                            {
                                // The break right after Remove is required: continuing a foreach
                                // over the list after changing it would throw.
                                ArmyFeastModel.inst.OtherRole.Remove(item);
                                break;
                            }
                        }
                        // Fills the seat locally with the player's own data, so the redraw shows
                        // them seated without another fetch.
                        data.roles[index] = new ArmyFeastRoleData
                        {
                            id = (index + 1).ToString(),
                            uid = UserInfoModel.inst.Uid,
                            name = UserInfoModel.inst.Nickname,
                            icon = UserInfoModel.inst.Style
                        };
                        ArmyFeastModel.inst.JoinFeastId = data.id.ToInt();
                        // The end time is set only once, when the table becomes full and has no
                        // end time yet. For example, with tableTime 600 and now 1000, endTime
                        // becomes 1600, which later starts the feast countdown.
                        if (ArmyFeastModel.inst.CheckTableRoleIsMax(data) && data.endTime <= 0)
                            data.endTime = STime.getNowUnixTime() + ArmyFeastModel.inst.GetFeastCfgBuyType(data.type.ToString()).tableTime;
                        ArmyFeastModel.inst.JoinCount++;
                        // Redraws this popup and the main feast view, so both reflect the new seat
                        // and the changed counters.
                        InitData(data);
                        BaseView.getView<ArmyFeastView>().RefershView();
                    });

                }
            }
        });

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the same handlers added in Start, so a destroyed popup gets no further table
        // events.
        GlobalEvent.remove(eEventName.ArmyFeastViewRefresh, this.ArmyFeastViewRefresh);
        GlobalEvent.remove(eEventName.ArmyFeastViewFeastOver, ArmyFeastViewFeastOver);
        GlobalEvent.remove(eEventName.ArmyFeastViewFeastCall, ArmyFeastViewFeastCall);

    }
}
