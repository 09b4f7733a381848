/*
 * Drives four reusable popup tips for items, skills, roles and titles through one shared instance.
 * ShowItem loads the four prefabs and keeps them cached. Each Show method creates its view from
 * the prefab on first use, marks it as showing, fills it and calls ResetPosition, which places it
 * beside the target while keeping it on screen. Hide methods clear the flag and deactivate the
 * view, and the flags decide which view ResetPosition measures and moves.
 */
using UnityEngine;

public class ToolTipsManager 
{
    /// <summary>
    /// 道具类
    /// </summary>
    IToolTips mGoodsResTipView;
    GameObject mGoodsResTipPrefab;

    /// <summary>
    /// 技能类
    /// </summary>
    SkillTipsView mSkillTipsView;
    GameObject mSkillTipsPrefab;

    /// <summary>
    /// 英雄类
    /// </summary>
    RoleTipsView mRoleTipsView;
    GameObject mRoleTipsPrefab;

    GameObject mTitleTipsPrefab;
    TitleTipsView mTitleTipsView;

    /// <summary>
    /// Each flag is set by the matching Show method and cleared by its Hide method; ResetPosition
    /// uses them to pick the view to place.
    /// </summary>
    bool showSkillTips = false;
    bool showToolItemTips = false;
    bool showRoleTips = false;
    bool showTitleTIps = false;


    /// <summary>
    /// Single shared instance, created eagerly.
    /// </summary>
    public static ToolTipsManager Instance = new ToolTipsManager();
    #region API

    public void ShowItem()
    {
        // The prefab fields are assigned only in these load callbacks, and every Create method
        // instantiates from them, so the loads must have delivered before the first tip of each
        // kind is shown. Setting CacheTime to int.MaxValue keeps the loaded resources from
        // expiring.
        var viewLoader = new ViewLoader(null);
        viewLoader.getOtherRes("TipsView/RoleTipsView", (go, allObj) =>
        {
            mRoleTipsPrefab = go;
            allObj.CacheTime = int.MaxValue;
        });

        viewLoader.getOtherRes("TipsView/SkillTipsView", (go, allObj) =>
        {
            mSkillTipsPrefab = go;
            allObj.CacheTime = int.MaxValue;
        });

        viewLoader.getOtherRes("TipsView/ItemTipsView", (go, allObj) =>
        {
            mGoodsResTipPrefab = go;
            allObj.CacheTime = int.MaxValue;
        });

        viewLoader.getOtherRes("TipsView/TitleTipsView", (go, allObj) =>
        {
            mTitleTipsPrefab = go;
            allObj.CacheTime = int.MaxValue;
        });
    }


    public void ShowGoodsResTipsByType(Def.GoodsResType type, GameObject target, object data = null)
    {
        // None shows nothing and leaves the current tip untouched.
        if (type == Def.GoodsResType.None)
            return;

        // The view is built once and reused for every later item or resource tip.
        if (mGoodsResTipView == null)
            mGoodsResTipView = CreateItemTipsByConfig();

        showToolItemTips = true;
        mGoodsResTipView.gameObject.SetActive(true);

        mGoodsResTipView.goodsResType = type;
        mGoodsResTipView.SetData(data);
        // Positioning comes last because it measures the tip's bounds, which depend on the data
        // just filled in.
        ResetPosition(target);
    }

    /// <summary>
    /// 显示英雄信息弹窗
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="roleData">Role data.</param>
    public void ShowRoleTips(GameObject target, RoleData roleData, RoleConfig roleInfo, bool isBoss, int lv = 50)
    {
        if (mRoleTipsView == null)
            mRoleTipsView = CreateRoleTipsView();
        mRoleTipsView.gameObject.SetActive(true);
        showRoleTips = true;
        mRoleTipsView.SetRoleTipsView(roleData, roleInfo, isBoss, lv);
        ResetPosition(target);
    }

    /// <summary>
    /// 显示称号信息弹窗
    /// </summary>
    /// <param name="target"></param>
    /// <param name="con"></param>
    public void ShowTitleTips(GameObject target, TitleConfig con)
    {
        // A null config returns before any view is created or flagged.
        if (con == null)
            return;
        if (mTitleTipsView == null)
            mTitleTipsView = CreateTitleTipsView();
        showTitleTIps = true;
        mTitleTipsView.gameObject.SetActive(true);
        mTitleTipsView.SetData(con);
        ResetPosition(target);
    }
    /// <summary>
    /// 显示没有的提示
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="icon">Icon.</param>
    /// <param name="name">Name.</param>
    /// <param name="des">Des.</param>
    public void ShowOtherTips(Def.GoodsResType type, GameObject target, string icon, string name, string des)
    {
        if (type == Def.GoodsResType.None)
            return;

        if (mGoodsResTipView == null)
            mGoodsResTipView = CreateItemTipsByConfig();

        showToolItemTips = true;
        mGoodsResTipView.gameObject.SetActive(true);

        mGoodsResTipView.goodsResType = type;
        (mGoodsResTipView as ItemTipsView).SetData(icon, name, des);
        ResetPosition(target);
    }

    /// <summary>
    /// 显示技能Tip
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="skillInfo">Skill info.</param>
    public void ShowSkillTips(GameObject target, SkillConfig skillInfo, int _type=0, string showNumMsg = null)
    {
        if (skillInfo == null)
            return;

        if (mSkillTipsView == null)
            mSkillTipsView = CreateSkillTipsView();
        mSkillTipsView.gameObject.SetActive(true);
        // Here the flag is set after filling rather than before, but still ahead of ResetPosition,
        // which is what reads it.
        mSkillTipsView.SetSkillTipsView(skillInfo, _type,showNumMsg);
        showSkillTips = true;
        ResetPosition(target);
    }

    #endregion

    public void ResetPosition(GameObject target)
    {
        // Absolute bounds are in world space and drive the final offset; relative bounds are local
        // sizes used for the on-screen overflow test.
        Bounds targetAbsBounds = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
        Bounds targetRelateBounds = NGUIMath.CalculateRelativeWidgetBounds(target.transform);
        Bounds popupAbsBounds;
        // The flags are checked in a fixed order: item, skill, role, title. If several are set, the first
        // wins. With no tip flagged, the size is measured from the target.
        if (mGoodsResTipView != null && showToolItemTips)
        {
            popupAbsBounds = NGUIMath.CalculateAbsoluteWidgetBounds(mGoodsResTipView.transform);
        }
        else if(mSkillTipsView != null && showSkillTips)
        {
            popupAbsBounds = NGUIMath.CalculateAbsoluteWidgetBounds(mSkillTipsView.transform);
        }
        else if (mRoleTipsView != null && showRoleTips)
        {
            popupAbsBounds = NGUIMath.CalculateAbsoluteWidgetBounds(mRoleTipsView.transform);
        }
        else if (mTitleTipsView != null && showTitleTIps)
        {
            popupAbsBounds = NGUIMath.CalculateAbsoluteWidgetBounds(mTitleTipsView.transform);
        }
        else
        {
            popupAbsBounds = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
        }

        Vector3 targetPos = target.transform.position;
        // The target's position is converted into screen pixels so it can be compared with the
        // screen width and height.
        Vector3 targetWorldPos = UICamera.currentCamera.WorldToScreenPoint(targetPos);

        Bounds popupRelateBounds;
        if (mGoodsResTipView != null && showToolItemTips)
        {
            popupRelateBounds = NGUIMath.CalculateRelativeWidgetBounds(mGoodsResTipView.transform);
        }
        else if(mSkillTipsView!=null && showSkillTips)
        {
            popupRelateBounds = NGUIMath.CalculateRelativeWidgetBounds(mSkillTipsView.transform);
        }
        else if (mRoleTipsView != null && showRoleTips)
        {
            popupRelateBounds = NGUIMath.CalculateRelativeWidgetBounds(mRoleTipsView.transform);
        }
        else if (mTitleTipsView != null && showTitleTIps)
        {
            popupRelateBounds = NGUIMath.CalculateRelativeWidgetBounds(mTitleTipsView.transform);
        }
        else
        {
            popupRelateBounds = NGUIMath.CalculateRelativeWidgetBounds(target.transform);
        }

        float tipsHeight = (targetRelateBounds.max.y - targetRelateBounds.min.y);
        float tipsWidth = (targetRelateBounds.max.x - targetRelateBounds.min.x);
        // Relative popup sizes are scaled by Screen.height/720 and Screen.width/1280, so a popup
        // 400 wide on a 1920-pixel-wide screen counts as 600 pixels.
        float popupHeight = (popupRelateBounds.max.y - popupRelateBounds.min.y) * Screen.height / 720f;
        float popupWidth = (popupRelateBounds.max.x - popupRelateBounds.min.x) * Screen.width / 1280f;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        //解决左右溢出
        if (targetWorldPos.x + popupWidth / 2 > screenWidth)
        {
            targetWorldPos.x = screenWidth - popupWidth / 2;
        }
        else if (targetWorldPos.x - popupWidth / 2 < 0)
        {
            targetWorldPos.x = popupWidth / 2;
        }

        //解决上下溢出
        const int yOffset = 15;
        Vector3 locaiton;
        // Placing the popup above the target is tried first; if its top would pass the screen
        // height, it goes below instead.
        float popupY = (targetWorldPos.y + popupHeight + tipsHeight/2 + yOffset);
        if (popupY > screenHeight)
        {
            // After the 15-pixel screen-space gap and the conversion back to world space, the
            // popup is shifted by half the target's height plus half its own, so the two do not
            // overlap.
            targetWorldPos.y -= yOffset;
            locaiton = UICamera.currentCamera.ScreenToWorldPoint(targetWorldPos);
            locaiton.y -= (targetAbsBounds.size.y/2 + popupAbsBounds.size.y/2);
        }
        else
        {
            targetWorldPos.y += yOffset;
            locaiton = UICamera.currentCamera.ScreenToWorldPoint(targetWorldPos);
            locaiton.y += (targetAbsBounds.size.y / 2 + popupAbsBounds.size.y / 2);
        }

        // The same priority order as above picks which view is moved; with no flag set, the target
        // itself is moved.
        if (mGoodsResTipView != null && showToolItemTips)
        {
            mGoodsResTipView.transform.position = locaiton;
        }
        else if (mSkillTipsView != null && showSkillTips)
        {
            mSkillTipsView.transform.position = locaiton;
        }
        else if (mRoleTipsView != null && showRoleTips)
        {
            mRoleTipsView.transform.position = locaiton;
        }
        else if (mTitleTipsView != null && showTitleTIps)
        {
            mTitleTipsView.transform.position = locaiton;
        }
        else
        {
            target.transform.position = locaiton;
        }
    }

    public void HideSkillTips()
    {
        if (mSkillTipsView == null)
            return;
        showSkillTips = false;
        mSkillTipsView.gameObject.SetActive(false);
    }

    public void HideRoleTips()
    {
        if (mRoleTipsView == null)
            return;
        showRoleTips = false;
        // Active star icons are switched off before hiding so the next role shown starts with none
        // active.
        Transform starsTransform = mRoleTipsView.transform.Find("hero/StarRoot");
        for (int i = 0; i < starsTransform.childCount; ++i)
        {
            if (starsTransform.GetChild(i).gameObject.activeSelf)
            {
                starsTransform.GetChild(i).gameObject.SetActive(false);
            }
        }
        mRoleTipsView.gameObject.SetActive(false);
    }

    public void HidTitleTips()
    {
        if (mTitleTipsView == null)
            return;
        showTitleTIps = false;
        mTitleTipsView.gameObject.SetActive(false);
    }

    public void HideItemTips()
    {
        if (mGoodsResTipView == null)
            return;
        showToolItemTips = false;
        mGoodsResTipView.gameObject.SetActive(false);
    }

    RoleTipsView CreateRoleTipsView()
    {
        // Tips are parented to the object above the current UI camera, not to the target.
        var go = NGUITools.AddChild(UICamera.currentCamera.transform.parent.gameObject, mRoleTipsPrefab);
        return go.AddComponent<RoleTipsView>();
    }

    SkillTipsView CreateSkillTipsView()
    {
        var go = NGUITools.AddChild(UICamera.currentCamera.transform.parent.gameObject, mSkillTipsPrefab);
        return go.AddComponent<SkillTipsView>();
    }

    TitleTipsView CreateTitleTipsView()
    {
        var go = NGUITools.AddChild(UICamera.currentCamera.transform.parent.gameObject, mTitleTipsPrefab);
        return go.AddComponent<TitleTipsView>();
    }

    /// <summary>
    /// 创建tips
    /// </summary>
    ItemTipsView CreateItemTipsByConfig()
    {
        var go = NGUITools.AddChild(UICamera.currentCamera.transform.parent.gameObject, mGoodsResTipPrefab);
        // GameUtils.AddScript attaches ItemTipsView, while the other Create methods use
        // AddComponent directly.
        return GameUtils.AddScript<ItemTipsView>(go);
    }
}
