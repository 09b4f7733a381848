/*
 * Entry window for the lucky-summon activity, offering a role pool and a card pool. Start reads
 * labels, times and free-draw counts from LuckSummonModel, so ReadInfo must have filled the model
 * before the view opens. When exactly one pool has an id, that pool's child view opens at once and
 * the chooser Content is hidden. Otherwise the player picks a pool with the two buttons, which
 * open the matching child view under UI_ChildView in the same way.
 */
using UnityEngine;

public class LuckSummonView : BaseView
{
    [ViewComponentBindAttribute(AbsolutePath = "Content/Close")]
    public FUIButton UI_CloseBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Role")]
    public FUIButton UI_RoleBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Card")]
    public FUIButton UI_CardBtn;

    [ViewComponentBindAttribute(AbsolutePath = "ChildView")]
    public Transform UI_ChildView;

    [ViewComponentBindAttribute(AbsolutePath = "Content")]
    public Transform Content;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Role/Label")]
    public FUILabel UI_RoleLabel;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Role/Sprite2/Sprite")]
    public GameObject UI_RoleRed;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Card/Label")]
    public FUILabel UI_CardLabel;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Card/Sprite2/Sprite")]
    public GameObject UI_CardRed;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Role/Label/time")]
    public FUILabel UI_Roletime;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Card/Label/time")]
    public FUILabel UI_Cardtime;

    LuckSummonModel model;

    protected override void Start()
    {
        base.Start();
        model = LuckSummonModel.Inst;

        UI_CloseBtn.OnClickCallback = (GameObject go) =>
        {
            CloseAndDispatchFullView();
        };

        UI_RoleBtn.OnClickCallback = RoleOnClick;
        UI_CardBtn.OnClickCallback = CardOnClick;

        UI_RoleLabel.text = model.RoleLabel;
        UI_CardLabel.text = model.CardLabel;
        setTime();

        // Only a single present pool opens directly; with both or neither present, the chooser
        // stays visible.
        if (model.Roleid != null && model.Cardid == null)
        {
            LuckRoleSummonView view =  GetWidgets<LuckRoleSummonView>(ViewInfo.DicGet("role"), UI_ChildView);
            Content.gameObject.SetActive(false);
        }
        else if (model.Roleid == null && model.Cardid != null)
        {
            LuckCardSummonView view = GetWidgets<LuckCardSummonView>(ViewInfo.DicGet("card"), UI_ChildView);
            Content.gameObject.SetActive(false);
        }
     
    }

    /// <summary>
    /// A pool whose end time is at or before now has its button disabled: RoleEndTime 4600 with now
    /// at 5000 gives -400, so the button is disabled. A start time of 0 means the pool was never
    /// read, so its time label is hidden and its red dot is left as it was.
    /// </summary>
    void setTime()
    {
        long timesec = model.RoleEndTime - STime.getNowUnixTime();

        if (timesec <= 0)
        {
            UI_RoleBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            UI_RoleBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }

        if (model.RoleStartTime != 0)
        {
            // Month, day and hour of the start, then of the end, fill the LuckSummon_Tips_4 text
            // in that order.
            int month2 = STime.ConvertLongDateTime(model.RoleStartTime).Month;
            int day2 = STime.ConvertLongDateTime(model.RoleStartTime).Day;
            int hour2 = STime.ConvertLongDateTime(model.RoleStartTime).Hour;
            int month = STime.ConvertLongDateTime(model.RoleEndTime).Month;
            int day = STime.ConvertLongDateTime(model.RoleEndTime).Day;
            int hour = STime.ConvertLongDateTime(model.RoleEndTime).Hour;
            UI_Roletime.text = Lang.get("LuckSummon_Tips_4", month2, day2, hour2, month, day, hour);

            // The red dot shows while the pool still has free draws.
            if (model.RoleFree > 0)
            {
                UI_RoleRed.SetActive(true);
            }
            else
            {
                UI_RoleRed.SetActive(false);
            }
        }
        else
        {
            UI_Roletime.gameObject.SetActive(false);
        }

        // The card pool repeats the same steps using the card fields.
        long timesec2 = model.CardEndTime - STime.getNowUnixTime();

        if (timesec2 <= 0)
        {
            UI_CardBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            UI_CardBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }

        if (model.CardStartTime != 0)
        {
            int month2 = STime.ConvertLongDateTime(model.CardStartTime).Month;
            int day2 = STime.ConvertLongDateTime(model.CardStartTime).Day;
            int hour2 = STime.ConvertLongDateTime(model.CardStartTime).Hour;
            int month = STime.ConvertLongDateTime(model.CardEndTime).Month;
            int day = STime.ConvertLongDateTime(model.CardEndTime).Day;
            int hour = STime.ConvertLongDateTime(model.CardEndTime).Hour;
            UI_Cardtime.text = Lang.get("LuckSummon_Tips_4", month2, day2, hour2, month, day, hour);

            if (model.CardFree > 0)
            {
                UI_CardRed.SetActive(true);
            }
            else
            {
                UI_CardRed.SetActive(false);
            }
        }
        else
        {
            UI_Cardtime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opening a pool places its child view under UI_ChildView and hides the chooser.
    /// </summary>
    void RoleOnClick(GameObject go)
    {
        LuckRoleSummonView view = GetWidgets<LuckRoleSummonView>(ViewInfo.DicGet("role"), UI_ChildView);
        Content.gameObject.SetActive(false);
    }

    void CardOnClick(GameObject go)
    {
        LuckCardSummonView view = GetWidgets<LuckCardSummonView>(ViewInfo.DicGet("card"), UI_ChildView);
        Content.gameObject.SetActive(false);
    }

  
}
