/*
 * Shows the result popup after an artifact break or awakening. Awake finds the child nodes.
 * UpdateInfo stores the artifact, turns on the matching effect and fills the before and after
 * labels for the operation type. Start wires the close button and calls SetItem, which builds the
 * artifact icon from the stored data. UpdateInfo therefore has to be called before Start runs, or
 * SetItem reads a null artifact.
 */
using UnityEngine;


public class ArtifactSuccessWidget : BaseViewWidgets
{
    private Transform MTrans;
    private Transform breakEffect;
    private Transform awakeEffect;
    private Transform artifactItem;
    private FUIButton closeBtn;
    private Transform ItemRoot;
    private FUILabel PropName;
    private FUILabel FrontValue;
    private FUILabel NextValue;
    private ArtifactData curArtifactData;

    protected override void Awake()
    {
        base.Awake();
        MTrans = transform;
        breakEffect = Utils.FindObj<Transform>(MTrans, "Content/BreakEffect");
        awakeEffect = Utils.FindObj<Transform>(MTrans, "Content/AwakeEffect");
        // The item template comes from ViewInfo rather than from the transform tree.
        artifactItem = this.ViewInfo.DicGet("ArtifactItem");
        closeBtn = Utils.FindObj<FUIButton>(MTrans, "Content/close");
        ItemRoot = Utils.FindObj<Transform>(MTrans, "Content/ItemRoot");
        PropName = Utils.FindObj<FUILabel>(MTrans, "Content/PropName");
        FrontValue = Utils.FindObj<FUILabel>(MTrans, "Content/Front");
        NextValue = Utils.FindObj<FUILabel>(MTrans, "Content/Next");
    }

    protected override void Start()
    {
        base.Start();
        closeBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        SetItem();
    }

    public void UpdateInfo(ArtifactData data, ArtifactModel.ArtifactHandleType type)
    {
        curArtifactData = data;
        if (type == ArtifactModel.ArtifactHandleType.attack)
        {
            // After a break, the previous cap is breakNeedLevels[breakTimes - 1] and the new cap
            // is CurMaxLv. Example: after the first break, this shows breakNeedLevels[0] and then
            // breakNeedLevels[1].
            breakEffect.gameObject.SetActive(true);
            PropName.setText(Lang.get("Artifact_CurMaxLv"));
            FrontValue.setText(curArtifactData.baseData.breakNeedLevels[curArtifactData.breakTimes - 1].ToString());
            // The bracketed text is NGUI colour markup around the new value.
            NextValue.setText("[1F8B09]" + curArtifactData.CurMaxLv + "[-]");
        }
        else
        {
            // At the maximum awakenings, both buff labels show the same step.
            bool isMaxTimes = data.awakenTimes >= data.baseData.awakeMaxTimes;
            awakeEffect.gameObject.SetActive(true);
            PropName.setText(Lang.get("Artifact_AttackEffect"));
            if (data.baseData.isBuff)
            {
                ArtifactBuffConfig cfg = GameConfig.get<ArtifactBuffConfig>(data.baseData.BuffId);
                // Shows the next awakening's description, or the current one again once the
                // maximum is reached.
                NextValue.setText("[1F8B09]" + cfg.GetAwakeDescValueByTimes(isMaxTimes ? data.awakenTimes : data.awakenTimes + 1) + "[-]");
                FrontValue.setText(cfg.GetAwakeDescValueByTimes(data.awakenTimes));
            }
            else
            {
                // awakeEffects is indexed by awakenTimes - 1 for the effect now active, which is
                // the effect this awakening has just applied.
                NextValue.setText("[1F8B09]" + curArtifactData.baseData.awakeEffects[curArtifactData.awakenTimes - 1][1] + "[-]");
                // The first awakening has no earlier effect, so the previous value shows as "0%".
                FrontValue.setText(curArtifactData.awakenTimes <= 1 ? "0%" : curArtifactData.baseData.awakeEffects[curArtifactData.awakenTimes - 2][1]);
            }
        }
    }

    /// <summary>
    /// Clears ItemRoot and adds one copy of the template. The copy's button sprite, type sprite and
    /// level text are hidden, and clicks are disabled.
    /// </summary>
    private void SetItem()
    {
        Utils.clearChild(ItemRoot);
        var item = NGUITools.AddChild(ItemRoot.gameObject, artifactItem.gameObject).transform;
        var btn = item.transform.GetComponent<FUIButton>();
        btn.GetComponent<UISprite>().enabled = false;
        var strengthenLevel = Utils.FindObj<FUILabel>(item.transform, "lv");
        var itemType = Utils.FindObj<UISprite>(item.transform, "type");
        itemType.enabled = false;
        var stageBack = Utils.FindObj<UISprite>(item.transform, "Stage_back");
        var icon = Utils.FindObj<FUITexture>(item.transform, "icon");
        strengthenLevel.setText(string.Empty);
        // The background sprite name depends on awakenTimes.
        stageBack.spriteName = "eqBack_" + GameUtils.GetArtifactStageSpriteName(curArtifactData.awakenTimes);
        // Awakened artifacts use awakenIcon; others use icon.
        icon.load(curArtifactData.awakenTimes > 0 ? curArtifactData.baseData.awakenIcon : curArtifactData.baseData.icon);
        btn.OnClickCallback = null;
    }
}
