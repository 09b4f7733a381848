/*
 * Draws a first-round bracket of three groups. Each group has three army slots (pos1 to pos3) and
 * a pos4 slot for the army that went through. Data comes from the model's first-round list and its
 * second-round lookup keyed by uid. Nothing is drawn unless the first-round list has at least nine
 * entries. The army button opens an army list view inside this window's content.
 */
using UnityEngine;
internal class GuildDefinitelyScheduleView : BaseViewWidgets
{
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
        // Entries 0–2, 3–5 and 6–8 fill the three groups in turn, so at least nine entries are
        // needed. Any entries past the ninth are ignored.
        int count = mModel.FirstBattleArmys.Count;
        if (count < 9)
            return;
        Transform trans;
        for(int i = 0; i < 3; i++)
        {
            InitOneLine(i, mPos1Item);
        }
        trans = mPos1Item.Find("pos4");
        // When no army in a group was found in the second round, pos4 is still empty here, so it
        // gets an "unknown" placeholder.
        if (trans.childCount == 0)
            InitOneArmy(null, trans);
        for (int i = 3; i < 6; i++)
        {
            InitOneLine(i, mPos2Item);
        }
        trans = mPos2Item.Find("pos4");
        if (trans.childCount == 0)
            InitOneArmy(null, trans);
        for (int i = 6; i < 9; i++)
        {
            InitOneLine(i, mPos3Item);
        }
        trans = mPos3Item.Find("pos4");
        if (trans.childCount == 0)
            InitOneArmy(null, trans);
    }


    /// <summary>
    /// Maps a first-round index to its slot in the group, as index % 3 + 1; for example, index 4
    /// lands in pos2 of mPos2Item. An army whose uid appears among second-round armies gets the
    /// gold line and is copied into pos4. If several armies in a group qualify, the last one shown
    /// stays in pos4.
    /// </summary>
    private void InitOneLine(int index, Transform root)
    {
        int i = index % 3 + 1;
        Transform trans = root.Find("pos" + i);
        InitOneArmy(mModel.FirstBattleArmys[index], trans);
        if (!string.IsNullOrEmpty(mModel.FirstBattleArmys[index].uid) && mModel.SecondBattleArmys.ContainsKey(mModel.FirstBattleArmys[index].uid))
        {
            root.Find("goldLine" + i).gameObject.SetActive(true);
            root.Find("greyLine" + i).gameObject.SetActive(false);
            Transform pos4 = root.Find("pos4");
            InitOneArmy(mModel.FirstBattleArmys[index], pos4);
        }
        else
        {
            root.Find("goldLine" + i).gameObject.SetActive(false);
            root.Find("greyLine" + i).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reuses the slot's first child when there is one and creates it from the template otherwise,
    /// so calling it again for a slot overwrites that slot in place. Null data or an empty uid
    /// shows the unknown marker with blank text.
    /// </summary>
    private void InitOneArmy(GDArmyData data, Transform root)
    {
        Transform item;
        if (root.childCount > 0)
            item = root.GetChild(0);
        else
            item = NGUITools.AddChild(root.gameObject, mArmyItem).transform;
        item.gameObject.SetActive(true);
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
            BadgeConfig badge = GameConfig.get<BadgeConfig>(data.icon);
            // With no badge config for the icon id, the icon object stays active but no texture is
            // loaded into it.
            if (badge != null)
                icon.load(badge.icon);
            item.Find("server").GetComponent<FUILabel>().setText(data.server);
            item.Find("name").GetComponent<FUILabel>().setText(data.name);
            item.Find("unknown").gameObject.SetActive(false);
        }
    }

    private void OnArmyClick(GameObject go)
    {
        GetWidgets<GuildDefinitelyArmyListView>("GuildDefinitelyView/GuildDefinitelyArmyListView", null, mContent);
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    Transform mContent;
    FUILabel mTips;
    Transform mPos1Item;
    Transform mPos2Item;
    Transform mPos3Item;
    Transform mWinner;
    FUIButton mArmyBtn;
    FUIButton mCloseBtn;
    GameObject mArmyItem;
    GuildDefinitelyModel mModel;
}
