/*
 * Shows one hero in a team list: InitData fills the head, level, stage, stars, position and corner
 * sprites from a RoleData, clears gray, and sets a team badge. SetTeamIndex shows the badge only
 * for indexes of 0 or more. A click anywhere on the root invokes OnClick with this card. Gray
 * reads and writes the gray state of the child "hero" texture on each access.
 */
using UnityEngine;

public class CommonHeroTeamItem : BaseViewWidgets
{
    /// <summary>
    /// Set only through InitData; TeamIndex only through SetTeamIndex.
    /// </summary>
    public RoleData Data { get; protected set; }
    public int TeamIndex { get; protected set; }
    public bool Gray
    {
        get
        {
            var tex = find<FUITexture>("hero");
            return tex.GetGray();
        }
        set
        {
            var tex = find<FUITexture>("hero");
            tex.SetGray(value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The click listener is attached to the root object, so the whole card is one click target.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(gameObject).onClick = onClick;
    }

    void onClick(GameObject go)
    {
        if (OnClick != null)
            OnClick(this);
    }

    public CallBack<CommonHeroTeamItem> OnClick;
    /// <summary>
    /// Shows the object and fills every part again; old stars are removed first, so calling this
    /// again on a reused card does not stack them.
    /// </summary>
    public void InitData(RoleData data, int teamIndex)
    {
        Data = data;
        gameObject.SetActive(true);

        var trans = find<Transform>("hero");
        var fuiTexture = trans.GetComponent<FUITexture>();
        fuiTexture.load(RoleSkinModel.inst.GetRoleHeadPath(Data.baseData));

        find<FUILabel>(trans, "lv").setText(Data.Lv.ToString());

        find<UISprite>(trans, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(data);

        var stageLv = GameUtils.GetStagePlusByQuality(Data.Stage, false);
        var stageNum = GameUtils.GetStagePlusByQuality(Data.Stage, true);
        GameUtils.SetPieceStageShow(trans.Find("StagePlus"), stageLv, stageNum); //星级的显示

        GameObject starPrefabGO = trans.Find("starPrefab").gameObject;
        UIGrid starGrid = trans.Find("starBack/starGrid").GetComponent<UIGrid>();

        Utils.clearChild(starGrid.transform);
        for (int i = 0; i < Data.Star; i++)
        {
            var star = NGUITools.AddChild(starGrid.gameObject, starPrefabGO);
            star.SetActive(true);
            star.transform.localPosition = Vector3.zero;
            star.transform.localScale = Vector3.one * 0.55f;
        }
        starGrid.repositionNow = true;

        var zw = find<UISprite>("zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(Data.baseData);

        var zy = find<UISprite>("attack");
        zy.spriteName = Data.baseData.Corner;

        // A reused card could still be grayed from earlier use, so gray is reset on every init.
        Gray = false;
        SetTeamIndex(teamIndex);
    }

    /// <summary>
    /// A negative index hides the badge; 0 or more shows it with the index formatted into the
    /// localized team text.
    /// </summary>
    public void SetTeamIndex(int teamIndex)
    {
        TeamIndex = teamIndex;
        find("rec").SetActive(teamIndex >= 0);
        if (teamIndex >= 0)
        {
            var txt = find<FUILabel>("rec/Team");
            txt.text = Lang.get("TeamServerWar_TeamIndex", teamIndex);
        }
    }

    /// <summary>
    /// Passing true hides the background and false shows it.
    /// </summary>
    public void HideBg(bool isShow)
    {
        find("bg").SetActive(!isShow);
    }
}
