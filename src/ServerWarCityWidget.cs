/*
 * Draws one city marker on the war map: name, icon for non-zero city types, an ownership flag with
 * a team count, a buff icon, a side mark, and icons of the local player's teams stationed there.
 * UpdateView fills everything and can take an AsyncCombiner handle, finished once the icon has
 * loaded or at once when there is no icon, so a caller can wait for many markers. The marker
 * listens for the team-update and occupy events to redraw its flag, mark and guard icons. A click
 * opens the detail popup, first fetching fresh city data when the city is owned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 跨服战地图上面的城
/// </summary>
public class ServerWarCityWidget : BaseViewWidgets
{
    /// <summary>
    /// 预设守城英雄icon
    /// </summary>
    private Transform mHeroPre;

    /// <summary>
    /// 所属国家或者公会小旗子父节点
    /// </summary>
    private Transform mTeamCountRoot;

    /// <summary>
    /// 城池大图
    /// </summary>
    private FUITexture mTex;

    /// <summary>
    /// 城池所属队伍
    /// </summary>
    private UISprite mMarkSprite;

    /// <summary>
    /// 城池所属小旗子
    /// </summary>
    public UISprite mTeamCountSprite;

    /// <summary>
    /// 城池上面的buff
    /// </summary>
    private FUITexture mBuffTex;


    /// <summary>
    /// 城池名
    /// </summary>
    private FUILabel mNameLab;

    /// <summary>
    /// 小旗子上面的人数
    /// </summary>
    private FUILabel mTeamCountLab;


    /// <summary>
    /// Taken from the root object itself, so the whole marker is the click target.
    /// </summary>
    private FUIButton mBtn;

    /// <summary>
    /// Holds one icon per local team stationed in this city.
    /// </summary>
    private UIGrid mGrid;

    /// <summary>
    /// 当前城池数据
    /// </summary>
    private ServerWarCityData mCityData;

    protected override void Awake()
    {
        base.Awake();
        GetUiWidgets();
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnClickCityMessage;
        GlobalEvent.add(eEventName.ServerWarUpdateAllCityTeamMsg, onMyTeamMessageChange);
        GlobalEvent.add(eEventName.ServerWarCityOccupy, onServerWarCityOccupy);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.ServerWarCityOccupy, onServerWarCityOccupy);
        GlobalEvent.remove(eEventName.ServerWarUpdateAllCityTeamMsg, onMyTeamMessageChange);
    }

    private void GetUiWidgets()
    {
        Transform content = transform;
        mHeroPre = content.Find("role");
        mTeamCountRoot = content.Find("teamCount");
        mTeamCountSprite = mTeamCountRoot.GetComponent<UISprite>();
        mTex = content.GetComponent<FUITexture>();
        mBtn = content.GetComponent<FUIButton>();
        mNameLab = find<FUILabel>(content, "name");
        mMarkSprite = find<UISprite>(content, "flag");
        mTeamCountLab = find<FUILabel>(mTeamCountRoot, "count");
        mBuffTex = find<FUITexture>(content, "bufficon");
        mGrid = find<UIGrid>(content, "grid");
    }

    public void UpdateView(ServerWarCityData data, AsyncCombiner.AsyncHandle handel = null)
    {
        mCityData = data;
        mNameLab.text = mCityData.City.name;
        mNameLab.transform.localPosition = mCityData.City.GetNameOffset();
        // City type 0 has no icon to load, so the handle finishes right away.
        if (mCityData.City.type != 0)
        {
            mTex.load(mCityData.City.icon, () =>
            {
                if (this)
                {
                    mTex.MakePixelPerfect();
                    if (handel != null)
                    {
                        handel.Finish();
                    }
                }
            });
        }
        else
        {
            if (handel != null) handel.Finish();
        }

        ShowTeamCount();
        ShowBuffMessage();
        ShowMyMarkSprite();
        ShowMyGuardTeamMessage();
    }

    //显示城池归属的队伍
    private void ShowTeamCount()
    {
        int count = mCityData.teamCount;
        // The flag shows only when at least one team is present and the city has an owner; type
        // "3" picks sprite "flag_3".
        if (count > 0 && !mCityData.type.Equals("0"))
        {
            mTeamCountSprite.spriteName = string.Format("flag_{0}", mCityData.type);
            mTeamCountRoot.transform.localPosition = mCityData.City.GetTeamOffset();
            mTeamCountRoot.gameObject.SetActive(true);
            mTeamCountLab.text = count.ToString();
        }
        else
        {
            mTeamCountRoot.gameObject.SetActive(false);
        }
    }



    //显示我在我攻守其他城
    private void ShowMarkSpritePos()
    {
        // The mark position comes from the city config, so each city can place it differently.
        mMarkSprite.transform.localPosition = mCityData.City.GetOffset();
    }

    private void ShowMyMarkSprite()
    {
        if (mCityData.type.Equals("0"))
        {
            mMarkSprite.gameObject.SetActive(false);
        }
        else
        {
            mMarkSprite.gameObject.SetActive(true);
            // The sprite name is built from the owner type, for example "mark_2".
            mMarkSprite.spriteName = string.Format("mark_{0}", mCityData.type);
            ShowMarkSpritePos();
        }
    }

    //城市上的buff显示
    private void ShowBuffMessage()
    {
        // Any number of buffs just shows the one icon; their contents are not displayed.
        if (mCityData.buffs.Count > 0)
        {
            mBuffTex.gameObject.SetActive(true);
        }
        else
        {
            mBuffTex.gameObject.SetActive(false);
        }
    }

    // 显示城池上面守城的队伍
    private void ShowMyGuardTeamMessage()
    {
        // Clears the grid first, so each refresh rebuilds the icons from the model's current team
        // list instead of appending to the old ones.
        Utils.clearChild(mGrid.transform);
        List<ServerWarTeamData> myTeams = ServerWarModel.inst.GetMyTeams();
        for (int i = 0; i < myTeams.Count; i++)
        {
            if (myTeams[i].cityId.Equals(mCityData.id))
            {
                Log.warning(myTeams[i].teamId);
                GameObject role = NGUITools.AddChild(mGrid.gameObject, mHeroPre.gameObject);
                role.SetActive(true);
                // Each team is represented by the skin of its first hero.
                GameUtils.SetSkinIconTex(myTeams[i].heroDatas[0], role.GetComponentInChildren<FUITexture>());
            }
        }

        // Lays out the icons added above.
        mGrid.Reposition();
    }


    private void OnClickCityMessage(GameObject go)
    {
        if (mCityData != null)
        {
            // Unowned cities show the cached data directly; owned cities ask the server first and
            // then read the refreshed city back from the model.
            if (mCityData.type.Equals("0"))
            {
                (RootView as ServerWarView).ShowCityMessage(mCityData);
            }
            else
            {
                // The id is captured so the callback looks up the same city even if mCityData
                // changes before the reply arrives.
                string sid = mCityData.id;
                GameNetBase.getNet<ServerWarNet>().GetCityInfo(sid, () =>
                {
                    mCityData = ServerWarModel.inst.GetCity(sid);
                    (RootView as ServerWarView).ShowCityMessage(mCityData);
                });
            }

        }
    }


    /// <summary>
    /// Name, icon and buff are not redrawn here; only the parts that depend on team placement are.
    /// </summary>
    private void onMyTeamMessageChange(params object[] args)
    {
        ShowTeamCount();
        ShowMyMarkSprite();
        ShowMyGuardTeamMessage();
    }


    public void onServerWarCityOccupy(params object[] args)
    {
        // The occupied city's id is ignored, so every marker redraws on any occupy event.
        onMyTeamMessageChange();
    }
}
