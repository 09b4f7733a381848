/*
 * Shows the guild level ranking in a recycled FUIScrollView. Scroll events for a new row and for a
 * reused row both end in InitOneItem. InitOneItem creates a row from the hidden template only when
 * none is passed, then rewrites the rank, medal, badge icon, level, name, points and level sprite
 * from a RankArmyLevelData. UnionInit stores the list, registers a completion callback and reloads
 * the scroll with the list's count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankArmyLevelWidgets : BaseViewWidgets
{
    private UIScrollView m_ContentScroll;
    private Transform m_Content;
    private GameObject m_Temple;

    List<RankArmyLevelData> mRankData = new List<RankArmyLevelData>();

    AsyncCombiner combiner = new AsyncCombiner();
    FUIScrollView mFUIScroll;//绑定UI
    protected override void Awake()
    {
        base.Awake();
        mFUIScroll = transform.Find("Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    void InstObject()
    {
        m_Content = Utils.FindObj<Transform>(transform, "Content");
        m_ContentScroll = Utils.FindObj<UIScrollView>(transform, "Content");
        m_Temple = Utils.FindObj<Transform>(transform, "Temple").gameObject;
        m_Temple.SetActive(false);
    }

    public void UnionInit(List<RankArmyLevelData> unionData)
    {
        // The callback does nothing once the current rank tab is no longer ArmyLevel, and it skips
        // Finish when the rank view cannot be found.
        combiner.AddCompletionCall(() => {
            if (RankModel.inst.CurRankType != Rank.ArmyLevel)
                return;
            transform.localScale = Vector3.one;
            RankView v = Facade.getModuleView<RankController, RankView>();
            if (v != null)
                v.Finish();
        });
        mRankData = unionData;
        InstObject();

        // A null list finishes the view and returns before reLoad. An empty list finishes it and
        // still reloads with zero rows.
        if (mRankData == null)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            return;
        }
        else if (mRankData.Count == 0)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        }
        mFUIScroll.reLoad(mRankData.Count);
    }
    void InitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankData.Count)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            Log.error("item错误");
            return;
        }
        RankArmyLevelData info = mRankData[index];
        // Passing null makes InitOneItem add a fresh child, while UpdateItem passes the recycled
        // row instead.
        GameObject obj = InitOneItem(info, null);
        mFUIScroll.nodeList[index] = obj;
    }

    void UpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankData.Count)
        {
            Log.error("item错误");
            return;
        }
        RankArmyLevelData info = mRankData[index];
        GameObject obj = (GameObject)args[1];
        InitOneItem(info, obj);
    }

    GameObject InitOneItem(RankArmyLevelData data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mFUIScroll.gameObject, m_Temple);
        obj.SetActive(true);
        Transform t = obj.transform;
        UISprite medal = t.Find("medal").GetComponent<UISprite>();
        SetMedal(medal,data.rank);

        t.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());

        BadgeConfig icon = GameConfig.get<BadgeConfig>(data.icon);
        // A badge id with no config hides the icon, so a reused row shows no earlier guild's icon.
        FUITexture iconTex = t.Find("icon").GetComponent<FUITexture>();
        iconTex.gameObject.SetActive(icon != null);
        if (icon != null)
            iconTex.load(icon.icon);

        t.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());

        t.Find("armyName").GetComponent<FUILabel>().setText(data.name);

        t.Find("armyPoint").GetComponent<FUILabel>().setText(Lang.get("GuildDefinitely_levelPoint"));
        t.Find("armyPoint/point").GetComponent<FUILabel>().setText(data.point.ToString());

        // Level configs are keyed by the level number as a string. With no config, the level
        // sprite keeps its previous name, which on a reused row is the earlier entry's.
        GFLevelConfig level = GameConfig.get<GFLevelConfig>(data.level.ToString());
        if (level != null)
            t.Find("level").GetComponent<UISprite>().spriteName = level.icon;
        return obj;
    }
    void SetMedal(UISprite medal,int rank)
    {
        medal.gameObject.SetActive(true);
        if (rank == 1)
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);
        }
        else if (rank == 2)
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        }
        else if (rank == 3)
        {
            medal.spriteName = "medal_bronze";
            SetMedalSprite(medal);
        }
        else
        {
            medal.gameObject.SetActive(false);
        }
    }

    void SetMedalSprite(UISprite medal)
    {
        medal.MakePixelPerfect();
        // The float division keeps the width-to-height ratio fractional. A 90x60 native sprite
        // gives 1.5, so it ends 75 high and 112 wide after truncation.
        float aspect = medal.width / (float)1 / medal.height;
        float adjust = 75.0f;

        medal.height = (int)(adjust);
        medal.width = (int)(adjust * aspect);    
    }
}
