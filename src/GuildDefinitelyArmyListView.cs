/*
 * Shows the armies of the first battle in a recycling scroll view, highest levelExp first. Start
 * hooks the scroll view's Init and UpdateItem events and then calls InitData, which filters and
 * sorts the model list into mData before reloading the view with its count. Both events pass the
 * row index and render mData[index] through InitOneArmyItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDefinitelyArmyListView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private FUIButton mCloseBtn;
    private GameObject mItem;
    private FUIScrollView mScroll;

    List<GDArmyData> mData = new List<GDArmyData>();
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mItem = mContent.Find("armyItem").gameObject;
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (GameObject go) =>
        {
            Close();
        };

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        InitData();
    }

    private void InitData()
    {
        mTittle.setText(Lang.get("GuildDefinitely_armyList"));
        int count = GuildDefinitelyModel.inst.FirstBattleArmys.Count;
        for (int i = 0; i < count; i++)
        {
            GDArmyData data = GuildDefinitelyModel.inst.FirstBattleArmys[i];
            // Entries without a uid are left out, so mData.Count can be smaller than the model
            // list.
            if (!string.IsNullOrEmpty(data.uid))
                mData.Add(data);
        }
        mData.Sort(ArmySort);
        // reLoad receives only the count; rows are created or refreshed later through the two
        // event handlers.
        mScroll.reLoad(mData.Count);
    }

    private void OnInitItem(params object[] args)
    {
        // args[0] is the row index; an index past mData is logged and skipped.
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        // Passing null makes InitOneArmyItem clone the template row, and the new row is stored
        // into the scroll view's node list at the same index.
        GameObject go = InitOneArmyItem(mData[index], null);
        mScroll.nodeList[index] = go;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = (GameObject)args[1];
        // Recycled rows are filled in place, so every label is rewritten; the level sprite is set
        // only when a GFLevelConfig is found.
        InitOneArmyItem(mData[index], go);
    }

    private GameObject InitOneArmyItem(GDArmyData data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.gameObject.SetActive(true);
        Transform root = obj.transform;
        BadgeConfig badgeConfig = GameConfig.get<BadgeConfig>(data.icon);
        FUITexture icon = root.Find("icon").GetComponent<FUITexture>();
        icon.gameObject.SetActive(badgeConfig != null);
        if (badgeConfig != null)
            icon.load(badgeConfig.icon);

        root.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        root.Find("armyName").GetComponent<FUILabel>().setText(data.name);
        root.Find("count").GetComponent<FUILabel>().setText(Lang.get("GuildDefinitely_armyCount") + data.armyCount);
        root.Find("server").GetComponent<FUILabel>().setText(Lang.get("GuildDefinitely_serverName") + data.server);
        root.Find("level").GetComponent<FUILabel>().setText(Lang.get("GuildDefinitely_level"));
        GFLevelConfig gfLevelConfig = GameConfig.get<GFLevelConfig>(data.levelId);
        if (gfLevelConfig != null)
            root.Find("level/level").GetComponent<UISprite>().spriteName = gfLevelConfig.icon;
        return obj;
    }

    private int ArmySort(GDArmyData d1, GDArmyData d2)
    {
        // Entries with the same uid compare equal; otherwise the one with larger levelExp goes
        // first, e.g. 500 before 300.
        if (d1.uid == d2.uid)
            return 0;
        else if (d1.levelExp > d2.levelExp)
            return -1;
        else
            return 1;
    }
}
