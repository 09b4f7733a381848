/*
 * Popup that lists selectable head icons in a recycling scroll view and handles the reply to an
 * icon change. Init caches widgets and collects hero role configs. Each OnShow rebuilds the
 * owned-role array and the icon list, registers listeners and reloads the scroll view with
 * mSkinHeads.Count entries. The scroll view requests items by index through onInitItem and
 * onUpdateItem, which bind UserHeadItem widgets to mSkinHeads. On success the new style is stored
 * on UserInfoModel, refresh events are sent and the popup closes; on failure only a tip appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UserInfoHeadIconWidgets : BaseViewWidgets
{
    /// <summary>
    /// Icons offered in the list, usable ones first. Its count sets the scroll view's size.
    /// </summary>
    private List<IconConfig> mSkinHeads = new List<IconConfig>();
    private Transform UI_HeadTemplate;
    private FUIScrollView UI_Container;

    RoleData[] mRoles;
    List<RoleConfig> mRoleConfig;

    public override void Init()
    {
        base.Init();
        UI_Container = find<FUIScrollView>("Content/IconContainer/ScrollView");
        UI_HeadTemplate = ViewInfo.DicGet("HeadItem");
		GetAllHeros();
    }

    protected override void OnShow()
    {
        base.OnShow();

        UIEventListener.Get(find("Mask")).onClick = onClickClose;
        find<FUIButton>("Close").OnClickCallback = onClickClose;

        InitOwnerRoleData();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoChangeIconDef, OnChangeUserIconDef);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoChangeIconSuc, OnChangeUserIconSuc);
        UI_Container.AddEvent(eFUIScrollViewEvent.Init, onInitItem);
        UI_Container.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateItem);
        UI_Container.reLoad(mSkinHeads.Count);
    }

    void onInitItem(params object[] args)
    {
        int dataIndex = (int)args[0];
        // Ignores indexes past the end of the icon list.
        if (dataIndex >= mSkinHeads.Count) return;

        UserHeadItem o = GetWidgets<UserHeadItem>(UI_HeadTemplate, UI_Container.transform);
        o.SetData(mSkinHeads[dataIndex]);
        // Records the new node in the scroll view's slot for this index.
        UI_Container.nodeList[dataIndex] = o.gameObject;
    }
    void onUpdateItem(params object[] args)
    {
        int dataIndex = (int)args[0];
        if (dataIndex >= mSkinHeads.Count) return;
        GameObject o = (GameObject)args[1];
        // A recycled node already has a UserHeadItem, so only its data is rebound.
        o.GetComponent<UserHeadItem>().SetData(mSkinHeads[dataIndex]);
    }



    void OnChangeUserIconDef(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserIconDef"), UnityEngine.Vector3.zero);
    }

    void OnChangeUserIconSuc(params object[] args)
    {
        // 属性被修改 提交SDK信息
        SDKHandler.inst.SendSDKUserInfo();

        // The first argument is the new icon id. It is converted to int and back to string before
        // it is stored as Style.
        UserInfoModel.inst.Style = Utils.ObjToInt(args[0]).ToString();
        GlobalEvent.dispatch(eEventName.UserInfoIconRefresh);
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
        Close();
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserIconSuc"), UnityEngine.Vector3.zero);
    }

    void onClickClose(UnityEngine.GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Leaves state and bOwned unchanged when sid is not owned, so callers must set them
    /// beforehand.
    /// </summary>
    void GetHeroStage(string sid,ref int state,ref bool bOwned)
    {
        for (int i = 0; i < mRoles.Length; ++i)
        {
            if (mRoles[i].Sid.Equals(sid))
            {
                state = mRoles[i].Stage;
                bOwned = true;
                return;
            }
        }
    }

    void InitOwnerRoleData()
    {
        Dictionary<string, RoleData> temp = BagModel.inst.RoleDataSidDic;
        // OrderByDescending on a bool puts roles with Stage above 8 first, then orders by Sid.
        // mRoles is filled in the dictionary's enumeration order.
        temp = temp.OrderByDescending(o => o.Value.Stage > 8).ThenBy(o => o.Value.Sid).ToDictionary(o => o.Key, o => o.Value);
        mRoles = new RoleData[temp.Count];

        int i = 0;
        foreach (RoleData item in temp.Values)
        {
            mRoles[i] = item;
            i++;
        }
        OrderRole();
    }
    /// <summary>
    /// Adds icons whose roleId is in idArray of RoleNeedConfig "1", then sorts them. It returns
    /// without adding anything when that config is missing.
    /// </summary>
    void OrderRole() 
    {
        RoleNeedConfig cfg = GameConfig.get<RoleNeedConfig>("1");
        if (cfg == null) return;
        // The filter passes only icon ids below 1000 on to BodyCallBack.
        Config.FindConfig<IconConfig>((id, v) => { 
            var lsCond = v.GetContentValue("skinSid"); 
            return ClassStaticEx.ToInt(id) < 1000; 
        }, BodyCallBack);
		// SortSkinHead gives 0 for usable icons and 1 for locked ones, and ties are broken by id.
		// For example, usable 12 and 5 and locked 3 end up ordered 5, 12, 3.
		var temp = mSkinHeads.OrderBy((child => SortSkinHead(child))).ThenBy((child => child.id));
		mSkinHeads = temp.ToList();

        void BodyCallBack(string id, IconConfig v,bool isPreparse)
        {
            // When isPreparse is false, the id check repeats the filter's below-1000 limit.
            if (isPreparse || v.id< 1000)
            {
                if (cfg.idArray.Contains(v.roleId)) mSkinHeads.Add(v);
            }
        }
    }
      
    int SortSkinHead(IconConfig cfg)
    {
        if (RoleSkinModel.inst.CheckCanUseHead(cfg)) return 0;
        else return 1;
    }
    /// <summary>
    /// Keeps only role configs flagged IsHero. GetConfig searches this list.
    /// </summary>
    void GetAllHeros()
    {
        mRoleConfig = new List<RoleConfig>();
        Dictionary<string, ConfigData> configs = GameConfig.getConfig<RoleConfig>();
        foreach (RoleConfig item in configs.Values)
        {
            if (item.IsHero)
            {
                mRoleConfig.Add(item);
            }
        }
    }

	/// <summary>
	/// Linear search over mRoles, which InitOwnerRoleData must have filled first.
	/// </summary>
	bool CheckIsOwned(string sid)
	{
		for (int i = 0; i < mRoles.Length; ++i)
		{
			if (mRoles[i].Sid.Equals(sid)) return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null when no hero config has this sid.
	/// </summary>
	RoleConfig GetConfig(string sid)
	{
		for (int i = 0; i < mRoleConfig.Count; ++i)
		{
			if (mRoleConfig[i].Sid.Equals(sid)) return mRoleConfig[i];
		}
		return null;
	}
}
