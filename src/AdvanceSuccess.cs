/*
 * Shows the result of an advance, comparing the role's HP, fighting power, frame, icon and name
 * before and after. ShowView only records the old stage, HP and fighting power from the role;
 * Start then sets the role to the new stage and recalculates its equip slots, skills and
 * properties. Because of that, the role data changes only when the view starts, and ShowView must
 * run first so the old values are captured. Confirming broadcasts a refresh and closes the view.
 */
using UnityEngine;

public class AdvanceSuccess : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/Confirm")]
    public FUIButton ConfirmBtn;
    [ViewComponentBind(AbsolutePath = "Content/HP1")]
    public FUILabel hp1;
    [ViewComponentBind(AbsolutePath = "Content/HP2")]
    public FUILabel hp2;
    [ViewComponentBind(AbsolutePath = "Content/name1")]
    public FUILabel name1;
    [ViewComponentBind(AbsolutePath = "Content/name2")]
    public FUILabel name2;
    [ViewComponentBind(AbsolutePath = "Content/star/starIcon")]
    public FUITexture icon1;
    [ViewComponentBind(AbsolutePath = "Content/end/endIcon")]
    public FUITexture icon2;
    [ViewComponentBind(AbsolutePath = "Content/Fight1")]
    public FUILabel fight1;
    [ViewComponentBind(AbsolutePath = "Content/Fight2")]
    public FUILabel fight2;
    [ViewComponentBind(AbsolutePath = "Content/star")]
    public UISprite sprit1;
    [ViewComponentBind(AbsolutePath = "Content/end")]
    public UISprite sprit2;
    private int startStage;
    private int overStage;
    private string Sid;
    private RoleData mRoleData;
    private long startHp;
    private int startFight;

    protected override void Start()
    {
        base.Start();
        ConfirmBtn.OnClickCallback = OnClick;
        StartView();
    }

    /// <summary>
    /// Must be called before the role's Stage is updated, since the old stage, HP and fighting
    /// power are taken from the role here.
    /// </summary>
    public void ShowView(RoleData mroleData, int over)
    {
        startStage = mroleData.Stage;
        mRoleData = mroleData;
        overStage = over;
        startHp = mRoleData.BaseMaxHp;
        startFight = mRoleData.Fighting;
    }

    private void StartView()
    {
        mRoleData.Stage = overStage;
        // Stage config key is the role sid followed by the stage padded to two digits, e.g. stage
        // 3 gives sid+"03".
        string sid = mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2);
        RoleStageConfig rconfig = Config.get<RoleStageConfig>(sid);
        // Replaces the equip array with a new one sized for the new stage's slots.
        mRoleData.equips = new string[rconfig.equips.Length];
        mRoleData.SetSkillDatasByStageUpdates(startStage, overStage);
        
        // Properties are recomputed from star, stage, equips, skills and then talent, all on the
        // same role object that other views share.
        HeroRoleModel.inst.UpdatePropByStar(mRoleData);
        HeroRoleModel.inst.UpdatePropByStage(mRoleData);
        HeroRoleModel.inst.UpdateEquipsProp(mRoleData);
        HeroRoleModel.inst.UpdatePropBySkill(mRoleData);

        //更新天赋加成的属性
        RoleTalentModel.inst.UpdateTalentProp(mRoleData.Sid);

        GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh,false,Def.ePropType.Stage);
        // The fighting-power change popup is placed with an offset of -310 on x.
        GlobalEvent.dispatch(eEventName.FightTipsShow, mRoleData.ChangeFighting, new Vector3(-310, 0));

        // Left-hand values come from the snapshot taken in ShowView; right-hand values come from
        // the recalculated role.
        hp1.text = startHp.ToString();
        hp2.text = mRoleData.BaseMaxHp.ToString();
        fight1.text = startFight.ToString();
        fight2.text = mRoleData.Fighting.ToString();
        RoleConfig _roleConfig = Config.get<RoleConfig>(mRoleData.Sid);
        icon1.load(_roleConfig.icon);
        icon2.load(_roleConfig.icon);

        sprit1.spriteName = GameUtils.GetRoleStage2SpriteName(startStage);
        sprit2.spriteName = GameUtils.GetRoleStage2SpriteName(mRoleData.Stage);

        GameUtils.SetPieceStageShow(transform.Find("Content/star/StagePlus"), GameUtils.GetStagePlusByQuality(startStage, false), GameUtils.GetStagePlusByQuality(startStage, true), false);
        GameUtils.SetPieceStageShow(transform.Find("Content/end/StagePlus"), GameUtils.GetStagePlusByQuality(mRoleData.Stage, false), GameUtils.GetStagePlusByQuality(mRoleData.Stage, true), false);
        string stage1 = "+" + GameUtils.GetStagePlusByQuality(startStage, true).ToString();
        string stage2 = "+" + GameUtils.GetStagePlusByQuality(mRoleData.Stage, true).ToString();
        // A plus of 0 is shown as two spaces instead of "+0".
        if (stage1 == "+0")
        {
            stage1 = "  ";
        }
        if (stage2 == "+0")
        {
            stage2 = "  ";
        }
        name1.text = _roleConfig.name + stage1;
        name2.text = _roleConfig.name + stage2;


        GameUtils.SetFUILabelPropByStage(startStage, name1, true);
        GameUtils.SetFUILabelPropByStage(mRoleData.Stage, name2, true);
    }

    private void OnClick(GameObject go)
    {
        // Tells the advance screen to refresh before this popup closes.
        GlobalEvent.dispatch(eEventName.JinJieRefreshView);
        Close();
    }
}
