/*
 * Draws last round's bracket: three groups of three armies from LastArmyRankList, each group
 * feeding a fourth slot, plus the overall winner. InitAllArmy fills each group through
 * InitOneLine. InitOneLine places an army, lights its gold or grey line, and copies it into pos4
 * when its uid is in LastRankSecondBattleArmys. An empty pos4 gets a blank placeholder, and
 * InitOneArmy reuses a slot's first child or clones the template.
 */
using UnityEngine;

public class GuildDefinitelyLastRankView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTips;

    private Transform mPos1Item;
    private Transform mPos2Item;
    private Transform mPos3Item;
    private Transform mWinner;

    private FUIButton mArmyBtn;
    private FUIButton mCloseBtn;

    private GameObject mArmyItem;
    private GuildDefinitelyModel mModel;
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mPos1Item = mContent.Find("pos1/battleItem");
        mPos2Item = mContent.Find("pos2/battleItem");
        mPos3Item = mContent.Find("pos3/battleItem");
        mWinner = mContent.Find("winner");

        mArmyBtn = mContent.Find("armyBtn").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

        mArmyItem = mContent.Find("sociatyItem").gameObject;
        mArmyBtn.gameObject.SetActive(false);
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mArmyBtn.OnClickCallback = OnArmyClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        InitAllArmy();
    }

    private void InitAllArmy()
    {
        int count = mModel.LastArmyRankList.Count;
        // Fewer than nine ranked entries leaves the whole bracket undrawn, since indices 0 to 8
        // are read directly.
        if (count < 9)
            return;

        for (int i = 0; i < 3; i++)
        {
            InitOneLine(i, mPos1Item);
        }
        Transform pos4 = mPos1Item.Find("pos4");
        // pos4 is empty only when no army of the group advanced, and then shows the unknown
        // placeholder.
        if (pos4.childCount == 0)
            InitOneArmy(null, pos4);

        for (int i = 3; i < 6; i++)
        {
            InitOneLine(i, mPos2Item);
        }
        pos4 = mPos2Item.Find("pos4");
        if (pos4.childCount == 0)
            InitOneArmy(null, pos4);

        for (int i = 6; i < 9; i++)
        {
            InitOneLine(i, mPos3Item);
        }
        pos4 = mPos3Item.Find("pos4");
        if (pos4.childCount == 0)
            InitOneArmy(null, pos4);
        // The winner slot uses LastWinnerArmy, which shows the placeholder when it is null or has
        // no uid.
        InitOneArmy(mModel.LastWinnerArmy, mWinner);
    }

    private void InitOneLine(int index, Transform root)
    {
        // Maps ranking indices to slots within a group: e.g. index 4 gives pos2 under mPos2Item,
        // and index 6 gives pos1 under mPos3Item.
        int actualIndex = index % 3 + 1;
        Transform pos = root.Find("pos" + actualIndex);
        InitOneArmy(mModel.LastArmyRankList[index], pos);
        if (!string.IsNullOrEmpty(mModel.LastArmyRankList[index].uid)
            && mModel.LastRankSecondBattleArmys.ContainsKey(mModel.LastArmyRankList[index].uid))
        {
            // goldNext marks the group whose advancing army is the last winner.
            if (mModel.LastWinnerArmy != null
                && mModel.LastWinnerArmy.uid == mModel.LastArmyRankList[index].uid)
                root.Find("goldNext").gameObject.SetActive(true);
            root.Find("goldLine" + actualIndex).gameObject.SetActive(true);
            root.Find("greyLine" + actualIndex).gameObject.SetActive(false);

            Transform next = root.Find("pos4");
            // pos4 reuses its existing child, so if several armies of a group advance, the last
            // one drawn stays visible.
            InitOneArmy(mModel.LastArmyRankList[index], next);
        }
        else
        {
            root.Find("goldLine" + actualIndex).gameObject.SetActive(false);
            root.Find("greyLine" + actualIndex).gameObject.SetActive(true);
        }
    }

    private void InitOneArmy(GDArmyData data, Transform root)
    {
        Transform item;
        if (root.childCount > 0)
            item = root.GetChild(0);
        else
            item = NGUITools.AddChild(root.gameObject, mArmyItem).transform;
        item.gameObject.SetActive(true);
        // A null entry or one without a uid hides the badge, clears both labels and shows the
        // unknown marker.
        if (data == null || string.IsNullOrEmpty(data.uid))
        {
            item.Find("icon").gameObject.SetActive(false);
            item.Find("server").GetComponent<FUILabel>().setText("");
            item.Find("name").GetComponent<FUILabel>().setText("");
            item.Find("unknown").gameObject.SetActive(true);
        }
        else
        {
            FUITexture icon = item.Find("icon").GetComponent<FUITexture>();
            icon.gameObject.SetActive(true);
            BadgeConfig badgeConfig = GameConfig.get<BadgeConfig>(data.icon);
            // The badge stays visible even when no BadgeConfig matches, keeping whatever texture
            // it had.
            if (badgeConfig != null)
                icon.load(badgeConfig.icon);
            item.Find("server").GetComponent<FUILabel>().setText(data.server);
            item.Find("name").GetComponent<FUILabel>().setText(data.name);
            item.Find("unknown").gameObject.SetActive(false);
        }
    }

    private void OnArmyClick(GameObject go)
    {
        GetWidgets<GuildDefinitelyArmyListView>("GuildDefinitelyView/GuildDefinitelyArmyListView", null,mContent,false);
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }
}
