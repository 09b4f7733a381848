using System.Linq;
using UnityEngine;

/// <summary>
/// Challenge detail panel for one artifact level. It shows the win condition, the boss, and the
/// effect before and after the next level, and runs the caller's callback when the player attacks.
/// </summary>
public class ArtifactFightDescView : BaseViewWidgets
{
    private Transform MTrans;
    /// <summary>
    /// The level name.
    /// </summary>
    private UILabel LevelName;
    /// <summary>
    /// The level number.
    /// </summary>
    private UILabel LevelNum;
    /// <summary>
    /// The title style.
    /// </summary>
    private FUILabel TitleStyle;
    /// <summary>
    /// The user title item.
    /// </summary>
    private Transform userTitleItem;
    /// <summary>
    /// The back button.
    /// </summary>
    private FUIButton BackBtn;
    /// <summary>
    /// The attack button.
    /// </summary>
    private FUIButton AttackBtn;
    /// <summary>
    /// The attack label.
    /// </summary>
    private UILabel AttackLabel;
    /// <summary>
    /// The background texture.
    /// </summary>
    private FUITexture BgTexture;
    /// <summary>
    /// The boss tex.
    /// </summary>
    private FUITexture BossTex;
    /// <summary>
    /// The desc.
    /// </summary>
    private FUILabel Desc;
    /// <summary>
    /// The front value.
    /// </summary>
    private FUILabel FrontValue;
    /// <summary>
    /// The next value.
    /// </summary>
    private FUILabel NextValue;
    /// <summary>
    /// The win condition.
    /// </summary>
    private FUILabel WinCondition;
    /// <summary>
    /// The resource root.
    /// </summary>
    private Transform ResRoot;
    #region data

    /// <summary>
    /// The current level condition.
    /// </summary>
    private ArtifactData curArtifactData;
    /// <summary>
    /// The current level config.
    /// </summary>
    private LevelConfig curLevelConfig;

    /// <summary>
    /// The level condition.
    /// </summary>
    private LevelConditionConfig _levelCondition;

    /// <summary>
    /// Set by InitData; without it the attack button does nothing.
    /// </summary>
    private CallBack mCallBack;

    #endregion
    /// <summary>
    /// Init this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MTrans = transform;
        userTitleItem = ViewInfo.DicGet("UserTitle");
        LevelName = Utils.FindObj<UILabel>(MTrans, "Content/title");
        LevelNum = Utils.FindObj<UILabel>(MTrans, "Content/title/value");
        TitleStyle = Utils.FindObj<FUILabel>(MTrans, "Content/style");
        BackBtn = Utils.FindObj<FUIButton>(MTrans, "Content/back");
        AttackBtn = Utils.FindObj<FUIButton>(MTrans, "Content/next");
        AttackLabel = Utils.FindObj<UILabel>(MTrans, "Content/next/Label");
        BgTexture = Utils.FindObj<FUITexture>(MTrans, "Mask");
        BossTex = Utils.FindObj<FUITexture>(MTrans, "Content/textureRoot/BossTex");
        Desc = Utils.FindObj<FUILabel>(MTrans, "Content/left/Desc");
        FrontValue = Utils.FindObj<FUILabel>(MTrans, "Content/left/front");
        NextValue = Utils.FindObj<FUILabel>(MTrans, "Content/left/Next");
        WinCondition = Utils.FindObj<FUILabel>(MTrans, "Content/right/desc");
        ResRoot = Utils.FindObj<Transform>(MTrans, "Content/Res");
    }
    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        BackBtn.OnClickCallback = (arg0) =>
        {
            Close();
        };
        AttackBtn.OnClickCallback = AttckClickOpenChooseRole;
    }
    /// <summary>
    /// Inits the data.
    /// </summary>
    /// <param name="data">Data.</param>
    public void InitData(ArtifactData data,CallBack call)
    {
        mCallBack = call;
        curArtifactData = data;
        // levelIds is indexed by the current level, which is the next level to fight. Once at or
        // above artifactMaxLv it clamps to the last entry; for example, with a max of 10 and level
        // 10 it uses index 9.
        _levelCondition = data.level >= data.baseData.artifactMaxLv ? GameConfig.get<LevelConditionConfig>(data.baseData.levelIds[data.baseData.artifactMaxLv - 1]) : GameConfig.get<LevelConditionConfig>(data.baseData.levelIds[data.level]);
        curLevelConfig = GameConfig.get<LevelConfig>(_levelCondition.levelId);
        InitUserTitle();
        LoadTexture();
        InitLevelInfo();
    }

    /// <summary>
    /// 点击挑战
    /// </summary>
    /// <param name="go">Clicked object.</param>
    void AttckClickOpenChooseRole(GameObject go)
    {

        // The panel closes only after a callback has run. With no callback the click is ignored
        // and the panel stays open.
        if (mCallBack != null) {
            mCallBack();
            OnClose();
        }
    }

    /// <summary>
    /// Inits the user title.
    /// </summary>
    private void InitUserTitle()
    {
        // Clears any resource bar added on a previous InitData, so repeated calls do not stack
        // them.
        Utils.clearChild(ResRoot);
        CommonUserTittle resource = GetWidgets<CommonUserTittle>(userTitleItem, ResRoot);
        resource.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money,Def.GoodsResType.coinSociaty);
        resource.OnSetItemPosition(new Vector3(-309.6f, 0, 0), new Vector3(-35.2f, 0, 0), new Vector3(240f, 0, 0));
    }

    /// <summary>
    /// Inits the level info.
    /// </summary>
    private void InitLevelInfo()
    {
        WinCondition.setText(_levelCondition.winDesc);
        AttackLabel.text =  Lang.get("arean_challenge");
        LevelName.text = curLevelConfig.name;
        // Level is zero-based, so the next level is shown as level + 1 over the current maximum.
        LevelNum.text = (curArtifactData.level + 1) + "/" + curArtifactData.CurMaxLv;
        Desc.setText(GetDescStr(curArtifactData.baseData.isBuff));
       
        if (curArtifactData.baseData.isBuff)
        {
            ArtifactBuffConfig Config = GameConfig.get<ArtifactBuffConfig>(curArtifactData.baseData.BuffId);
            FrontValue.setText("[5F330D]" + Config.desc + "+" + Config.GetDescValueByLevel(curArtifactData.level) + "[-]");
            NextValue.setText("[5F330D]" + Config.desc + "[-][1F8B09]+" + Config.GetDescValueByLevel(curArtifactData.level + 1) + "[-]");
        }
        else
        {
            // At level 0 there is no earlier effect to show, so the first effect's name is shown
            // with +0.
            if (curArtifactData.level <= 0)
                FrontValue.setText("[5F330D]" + Lang.get(curArtifactData.baseData.levelEffects[0][0]) + ":+" + 0 + "[-]");
            else
                FrontValue.setText("[5F330D]" + Lang.get(curArtifactData.baseData.levelEffects[curArtifactData.level - 1][0]) + ":+" + curArtifactData.baseData.levelEffects[curArtifactData.level - 1][1] + "[-]");
            // Reads levelEffects[level], clamped to the last entry when level is past the end of
            // the list.
            int nextIdx = Mathf.Min(curArtifactData.level, curArtifactData.baseData.levelEffects.Count() - 1);
            NextValue.setText("[5F330D]" + Lang.get(curArtifactData.baseData.levelEffects[nextIdx][0]) + ":[-][1F8B09]+" + curArtifactData.baseData.levelEffects[nextIdx][1] + "[-]");
        }
    }

    /// <summary>
    /// Gets the desc string.
    /// </summary>
    /// <returns>The desc string.</returns>
    /// <param name="isBuff">If set to <c>true</c> is buff.</param>
    private string GetDescStr(bool isBuff)
    {
        string str = "";
        // Position types 1 to 3 add a range prefix. Type 4 and unknown values add nothing.
        switch (curArtifactData.baseData.effectRolePosType)
        {
            case 1:
                str = Lang.get("Artifact_Near");
                break;
            case 2:
                str = Lang.get("Artifact_Middle");
                break;
            case 3:
                str = Lang.get("Artifact_Far");
                break;
            case 4:
                str = "";
                break;
        }
        switch (curArtifactData.baseData.effectRoleTypes)
        {
            case 1:
                str = str + Lang.get("Artifact_Wu");
                break;
            case 2:
                str = str + Lang.get("Artifact_Magic");
                break;
            case 3:
                // Type 3 uses the "all" wording only when there is no position prefix. Otherwise
                // the prefix stands alone.
                if (str.IsNullOrEmpty()) str = Lang.get("Artifact_All");
                break;
        }
        // For non-buff artifacts, the description names the stat taken from the first level
        // effect.
        str = str + (isBuff ? Lang.get("Artifact_role") : Lang.get("Artifact_role") + Lang.get(curArtifactData.baseData.levelEffects[0][0]) + Lang.get("Artifact_AddProp"));
        return str;
    }

    /// <summary>
    /// Loads the texture.
    /// </summary>
    private void LoadTexture()
    {
        // The boss image is hidden when no boss is configured. When a boss is set but not found in
        // the config, the texture stays as it was.
        if (!string.IsNullOrEmpty(curLevelConfig.showBoss))
        {
            RoleConfig boss = GameConfig.get<RoleConfig>(curLevelConfig.showBoss);
            if (boss != null) {
                BossTex.gameObject.SetActive(true);
                BossTex.load(boss.iconShow, delegate
                {
                    BossTex.MakePixelPerfect();
                    boss.OnMakeTransformPerfect(BossTex, true);
                }, true);
            }
        }
        else
        { 
            BossTex.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(curLevelConfig.modelResBg)) { 
            BgTexture.load(curLevelConfig.modelResBg, null, true); }
    }
}
