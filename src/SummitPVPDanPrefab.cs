
/// <summary>
/// Shows a single dan entry: its icon, small tier sprite, name label, a marker when it is the
/// player's current dan, and a row of reward items. SetData stores the config and builds the card.
/// Each reward row in Awards becomes a copy of the parent view's "CommonItem" template under
/// AwardGrid.
/// </summary>
public class SummitPVPDanPrefab : BaseViewWidgets
{
    private UnityEngine.Transform mCommonItem;
    private UIGrid AwardGrid;
    private UnityEngine.GameObject NowDan;
    private FUITexture Dan;
    private FUILabel DanNameLabel;
    private UISprite LittleDan;
    private SummitDansCfg mData;

    protected override void Awake()
    {
        base.Awake();

        AwardGrid = find<UIGrid>("AwardGrid");
        NowDan = find("NowDan");
        Dan = find<FUITexture>("Dan");
        DanNameLabel = find<FUILabel>("DanNameLabel");
        LittleDan = find<UISprite>("LittleDan");
    }

    private void InitItem()
    {
        var nowDan = SummitPVPNetModel.Inst.GetCurDan();
        // The match is by exact id, unlike the group card's DanGroup check, so only one entry is
        // marked.
        if (mData.id == nowDan.id)
        {
            NowDan.SetActive(true);
        }
        else
        {
            NowDan.SetActive(false);
        }

        Dan.load(mData.Icon);
        LittleDan.spriteName = mData.littleIcon;
        GameUtils.SetSummitDanNameLab(DanNameLabel, mData);
        // The template is fetched from the parent view on every SetData call.
        mCommonItem = ParentView.ViewInfo.DicGet("CommonItem");
        InitCommonItem(mData.Awards);
    }

    private void InitCommonItem(int[][] _award)
    {
        int _awardSize = _award.Length;
        for (int i = 0; i < _awardSize; i++)
        {
            CommonItem _item = GetWidgets<CommonItem>(mCommonItem, AwardGrid.transform);
            ItemUtils.LoadAwardItem(_item, _award[i], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true,
            }, delegate(UnityEngine.GameObject g, CommonInfo info)
            {
                // The grid is flagged to lay out again whenever an item's load callback fires, on
                // top of the immediate Reposition below.
                AwardGrid.repositionNow = true;
            });
        }

        AwardGrid.Reposition();
    }



    public void SetData(SummitDansCfg data)
    {
        mData = data;
        InitItem();
    }
}
