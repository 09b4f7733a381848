/*
 * Shows one game reward or resource as a child widget. The widget is picked from a goods type or a
 * display type and loaded asynchronously from a prefab path, then fades in. The GoodsResType
 * overloads turn the goods type and two shape flags into a CommonItemType. All overloads end in
 * one of two workers, which differ only in the callback shape they accept. Each worker either
 * reloads the current widget when the type is unchanged, or closes it and requests a new prefab.
 * The load callback installs the new view in cWidgets, loads the data, applies icon size and
 * transparency, and then notifies the caller. Static helpers gray out an item's icon and add or
 * remove a named surround effect, and two CommonInfo subclasses carry buff and card data.
 */
using System;
using UnityEngine;

/// <summary>
/// Tracks a single current widget in cWidgets, created under this transform by GetWidgets and
/// replaced, not stacked, when the requested type changes.
/// </summary>
public class CommonItem : BaseViewWidgets
{
    public object Data;
    /// <summary>
    /// The widget currently shown. It is assigned only inside load callbacks, so it is null from
    /// the start until the first load completes, and again after a type change until the new view
    /// arrives.
    /// </summary>
    private ItemWidgets cWidgets;
    /// <summary>
    /// Type of the most recent request, not necessarily the type of the widget now in cWidgets; the
    /// Init workers compare against it to choose between reusing and reloading.
    /// </summary>
    public CommonItemType cType;
    /// <summary>
    /// Alpha handed to every newly loaded widget; setting it below 1 starts a fade-in that Update
    /// drives back up to 1.
    /// </summary>
    public float Transparency = 1f;
    /// <summary>
    /// CommonInfo from the latest Init call, stored even when the load that call started has not
    /// finished yet.
    /// </summary>
    public CommonInfo baseData;

    protected override void Awake()
    {
        base.Awake();
        // Activates this object on wake; the load callbacks below ignore any view that is not
        // active in the hierarchy.
        base.gameObject.SetActive(true);
    }

    protected override void Update()
    {
        base.Update();
        // The fade runs only while Transparency is below 1 and rises by 2 per second: starting
        // from 0 it reaches 1 after 0.5 s, and at 60 fps a value of 0.4 becomes about 0.433 in one
        // frame.
        if (Transparency < 1f)
        {
            Transparency += Time.deltaTime * 2f;
            // Clamps so the last step lands exactly on 1 and the condition above stops the fade;
            // otherwise 0.99 plus a 0.033 step would push 1.023 to the widget.
            Transparency = Math.Min(Transparency, 1f);
            cWidgets.SetTransparency(Transparency);
        }
    }

    /// <summary>
    /// Maps a GoodsResType and the circle and rectangle flags to a CommonItemType, then forwards to
    /// the worker whose callback also receives the CommonInfo.
    /// </summary>
    public void InitCommonItem(Def.GoodsResType type, bool isCircle, bool isRectang, CommonInfo info, CallBack<GameObject, CommonInfo> call = null, bool isTips = false)
    {
        // NULL remains the result for any GoodsResType not listed below. No Init switch handles
        // NULL, so such a type loads no widget while cType is still updated.
        CommonItemType nType = CommonItemType.NULL;
        switch (type)
        {
            case Def.GoodsResType.money:
            case Def.GoodsResType.rmb:
            case Def.GoodsResType.coinSociaty:
            case Def.GoodsResType.coinArena:
            case Def.GoodsResType.coinAthena:
            case Def.GoodsResType.Ticket:
            case Def.GoodsResType.CoinArenaMore:
            case Def.GoodsResType.GalaxyCoin:
            case Def.GoodsResType.HonourWarCoin:
            case Def.GoodsResType.ThreeWorld:
            case Def.GoodsResType.TeamServerWar:
                // All currency-like types share the resource widgets, and isCircle takes
                // precedence over isRectang. For example, coinArena with isCircle false and
                // isRectang true gives RESOURCERECTANG; with both flags true it gives
                // RESOURCECIRCLE.
                nType = CommonItemType.RESOURCE;
                if (isCircle)
                    nType = CommonItemType.RESOURCECIRCLE;
                else if (isRectang)
                    nType = CommonItemType.RESOURCERECTANG;
                break;
            case Def.GoodsResType.starSoul:
                // starSoul always maps to the soul circle; both shape flags are ignored.
                nType = CommonItemType.SoulCircle;
                break;
            case Def.GoodsResType.item:
                // Items have no rectangle form: isRectang is ignored, so item with only isRectang
                // true still gives ITEM.
                nType = CommonItemType.ITEM;
                if (isCircle)
                    nType = CommonItemType.ITEMCIRCLE;
                break;
            case Def.GoodsResType.role:
                // Roles likewise honor only the circle flag.
                nType = CommonItemType.ROLE;
                if (isCircle)
                    nType = CommonItemType.ROLECIRCLE;
                break;
            case Def.GoodsResType.exp:
                // exp ignores both flags. VIPEXP, CARD, SKILL, SKILLCIRCLE and Buff cannot come
                // out of this mapping and are reached only through the CommonItemType overloads.
                nType = CommonItemType.EXP;
                break;
        }
        // Routes to the two-argument worker, which is the one that includes a Buff case.
        InitCommonItem(nType, info, call, isTips);
    }

    /// <summary>
    /// Same mapping as the overload above, which it calls.
    /// </summary>
    public void InitCommonItem(Def.GoodsResType type, bool isCircle, bool isRectang, CommonInfo info, CallBack<GameObject> call = null, bool isTips = false)
    {
        // The wrapper itself is never null, so the worker's own null check always passes; a null
        // call is tested here on each invocation instead, and the CommonInfo argument is dropped.
        var _call = new CallBack<GameObject, CommonInfo>((GameObject g, CommonInfo _info) =>
        {
            if (call != null)
                call.Invoke(g);
        });
        InitCommonItem(type, isCircle, isRectang, info, _call, isTips);
    }

    public void InitCommonItem(CommonItemType type, CommonInfo info)
    {
        // Passes an empty callback and, through the next overload, isTips false, giving a plain
        // load with no notification.
        var call = new CallBack<GameObject>(delegate (GameObject go)
        {
        });
        InitCommonItem(type, info, call);
    }

    public void InitCommonItem(CommonItemType type, CommonInfo info, CallBack<GameObject> _call)
    {
        // Defaults isTips to false, so icons keep their prefab size.
        InitCommonItem(type, info, _call, false);
    }

    /// <summary>
    /// Worker for single-argument callbacks. If a widget exists and the type matches, it only
    /// reloads data through Resfresh and returns without invoking _call, so callers are notified
    /// only on a fresh load.
    /// </summary>
    public void InitCommonItem(CommonItemType type, CommonInfo info, CallBack<GameObject> _call, bool isTips)
    {
        // Stored before the early return so baseData follows the newest info on both the reuse
        // path and the load path.
        baseData = info;
        if (null != cWidgets)
        {
            if (cType == type)
            {
                // Reuse keeps the same GameObject and only swaps its data, so no new prefab is
                // requested and the current transparency is left as it is.
                Resfresh(type, info);
                return;
            }
            // The old widget is closed before the new request, and cWidgets then stays null until
            // a load callback fills it.
            cWidgets.Close();
            cWidgets = null;
        }
        // cType is set before the load finishes, so a second call during loading sees this type
        // while cWidgets is still null, and starts another load; the widget loaded last closes
        // the one loaded before it.
        cType = type;
        // Adapts _call to the two-argument shape used by the per-type callbacks; the lambda
        // tolerates a null _call.
        var call = new CallBack<GameObject, CommonInfo>((GameObject g, CommonInfo _info) =>
        {
            if (_call != null)
                _call.Invoke(g);
        });
        // Each case requests a prefab path together with the component type it expects, and the
        // callback runs later. Types with no case here, Buff and NULL among them, load nothing:
        // cType is set and cWidgets stays null.
        switch (type)
        {
            case CommonItemType.ITEM:
                {
                    // The delegate captures info, isTips and call from this invocation, so a load
                    // that finishes late still applies the data it was requested with.
                    GetWidgets("Common/Item", delegate (CommonItemView view)
                    {
                        // Unity's bool test fails for destroyed objects. If this holder or the
                        // view was destroyed during loading, or the view is inactive in the
                        // hierarchy, the callback does nothing: cWidgets keeps what it held and no
                        // caller callback fires.
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Item";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            // Data is loaded only after the view has become cWidgets, so a
                            // Resfresh call made from inside the caller's callback reaches this
                            // view.
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            // Gives the new widget the current alpha, so a fade already in
                            // progress carries on at the same value instead of restarting on the
                            // new view.
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.ITEMCIRCLE:
                {
                    GetWidgets("Common/ItemCircle", delegate (CommonItemCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "ItemCircle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.ROLE:
                {
                    // Role widgets follow the same install sequence as items, differing only in
                    // prefab path, component type and object name.
                    GetWidgets("Common/Role", delegate (CommonRoleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Role";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.CARD:
                {
                    // CARD loads the same prefab path as ROLE but asks for a CommonCardView
                    // component from it.
                    GetWidgets("Common/Role", delegate (CommonCardView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Card";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.ROLECIRCLE:
                {
                    GetWidgets("Common/RoleCircle", delegate (CommonRoleCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "RoleCircle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.RESOURCE:
                {
                    // Resource widgets are used for every currency-like GoodsResType mapped above
                    // when neither shape flag is set.
                    GetWidgets("Common/Resource", delegate (CommonResouceView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Resource";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.RESOURCECIRCLE:
                {
                    GetWidgets("Common/ResourceCircle", delegate (CommonResouceCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "ResourceCircle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.SKILL:
                {
                    GetWidgets("Common/Skill", delegate (CommonSkillView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Skill";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.SKILLCIRCLE:
                {
                    GetWidgets("Common/SkillCircle", delegate (CommonSkillCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Skill";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.EXP:
                {
                    GetWidgets("Common/EXP", delegate (CommonExpView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "EXP";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.VIPEXP:
                {
                    // VIPEXP shares the EXP prefab path and differs only in the component type
                    // requested and the object name.
                    GetWidgets("Common/EXP", delegate (CommonVIPEXPView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "VIPEXP";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.SoulCircle:
                {
                    GetWidgets("Common/SoulCircle", delegate (CommonSoulCircle view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Item";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.RESOURCERECTANG:
                {
                    // The rectangle resource widget skips the isTips branch, so its icon size is
                    // never changed here.
                    GetWidgets("Common/ResourceRectangle", delegate (CommonResourceRectangleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "ResourceRectangle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
        }
    }

    /// <summary>
    /// Worker for two-argument callbacks, used by the GoodsResType overloads and the three-argument
    /// overload below. It follows the same flow as the single-argument worker, including the reuse
    /// path that skips the callback, and adds a Buff case.
    /// </summary>
    public void InitCommonItem(CommonItemType type, CommonInfo info, CallBack<GameObject, CommonInfo> call, bool isTips)
    {
        baseData = info;
        // A widget is reused only on an exact type match; switching shape, such as ITEM to
        // ITEMCIRCLE, discards it and loads another prefab.
        if (null != cWidgets)
        {
            if (cType == type)
            {
                Resfresh(type, info);
                return;
            }
            cWidgets.Close();
            cWidgets = null;
        }
        cType = type;
        switch (type)
        {
            case CommonItemType.ITEM:
                {
                    GetWidgets("Common/Item", delegate (CommonItemView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Item";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            // Load receives the same info that this call stored in baseData; a
                            // later Init with the same type replaces it through Resfresh instead
                            // of reloading.
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            // The captured info is passed back with the GameObject, so a caller
                            // can tell which data a finished load belongs to.
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.ITEMCIRCLE:
                {
                    GetWidgets("Common/ItemCircle", delegate (CommonItemCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "ItemCircle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.ROLE:
                {
                    GetWidgets("Common/Role", delegate (CommonRoleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Role";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            // As in the other worker, CARD reads from the Role prefab path.
            case CommonItemType.CARD:
                {
                    GetWidgets("Common/Role", delegate (CommonCardView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Card";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.ROLECIRCLE:
                {
                    GetWidgets("Common/RoleCircle", delegate (CommonRoleCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "RoleCircle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.RESOURCE:
                {
                    GetWidgets("Common/Resource", delegate (CommonResouceView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Resource";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.RESOURCECIRCLE:
                {
                    GetWidgets("Common/ResourceCircle", delegate (CommonResouceCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "ResourceCircle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.SKILL:
                {
                    GetWidgets("Common/Skill", delegate (CommonSkillView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Skill";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.SKILLCIRCLE:
                {
                    GetWidgets("Common/SkillCircle", delegate (CommonSkillCircleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Skill";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.EXP:
                {
                    GetWidgets("Common/EXP", delegate (CommonExpView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "EXP";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.VIPEXP:
                {
                    GetWidgets("Common/EXP", delegate (CommonVIPEXPView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "VIPEXP";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.SoulCircle:
                {
                    GetWidgets("Common/SoulCircle", delegate (CommonSoulCircle view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Item";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            if (isTips)
                                view.SetIconSize(0.7f, 0.7f);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            case CommonItemType.RESOURCERECTANG:
                {
                    GetWidgets("Common/ResourceRectangle", delegate (CommonResourceRectangleView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "ResourceRectangle";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
            // Buff is reachable only through this worker, and like the rectangle resource it never
            // applies the tips icon size.
            case CommonItemType.Buff:
                {
                    GetWidgets("Common/Buff", delegate (CommonBuffView view)
                    {
                        if (this && view && view.gameObject.activeInHierarchy)
                        {
                            view.name = "Buff";
                            if (cWidgets) cWidgets.Close();
                            cWidgets = view;
                            view.Load(info);
                            cWidgets.SetTransparency(Transparency);
                            if (call != null)
                                call.Invoke(view.gameObject, info);
                        }
                    }, transform);
                    break;
                }
        }
    }

    /// <summary>
    /// Defaults isTips to false for the two-argument callback form.
    /// </summary>
    public void InitCommonItem(CommonItemType type, CommonInfo info, CallBack<GameObject, CommonInfo> call)
    {
        InitCommonItem(type, info, call, false);
    }

    /// <summary>
    /// Reloads the existing widget in place with new info and returns its GameObject. cWidgets must
    /// be non-null; the Init workers call this only after checking that.
    /// </summary>
    public GameObject Resfresh(CommonItemType type, CommonInfo info)
    {
        cWidgets.Load(info);
        return cWidgets.gameObject;
    }

    public static void SetItemGray(Transform item, bool gray, bool isClick)
    {
        // Transform.Find with a plain name searches only direct children, so item must have a
        // direct child named icon.
        Transform iconBtn = item.Find("icon");
        FUIButton button = iconBtn.GetComponent<FUIButton>();
        // Casting a Unity object to bool tests that the component exists; each component kind on
        // icon is optional and handled on its own.
        if ((bool)button)
            button.SetBttonDisableState((gray ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal), !isClick);

        FUITexture iconTex = iconBtn.GetComponent<FUITexture>();
        if ((bool)iconTex)
            iconTex.color = (gray ? DefColor.DISABLE_BTN : DefColor.WHITE);

        UISprite iconSprite = iconBtn.GetComponent<UISprite>();
        if ((bool)iconSprite)
            iconSprite.color = (gray ? DefColor.DISABLE_BTN : DefColor.WHITE);

        // Only direct children of icon are recolored, and only active ones; an inactive child
        // keeps its old color even if it is shown later.
        for (int i = 0; i < iconBtn.childCount; i++)
        {
            Transform chide = iconBtn.GetChild(i);
            if (chide.gameObject.activeSelf)
            {
                FUILabel childLabel = chide.GetComponent<FUILabel>();
                if ((bool)childLabel)
                    childLabel.color = (gray ? DefColor.DISABLE_LABEL : DefColor.WHITE);

                UISprite childSprite = chide.GetComponent<UISprite>();
                if ((bool)childSprite)
                    childSprite.color = (gray ? DefColor.DISABLE_BTN : DefColor.WHITE);

                FUITexture childTex = chide.GetComponent<FUITexture>();
                if ((bool)childTex)
                    childTex.color = (gray ? DefColor.DISABLE_BTN : DefColor.WHITE);
            }
        }
    }

    /// <summary>
    /// Removes the effect that LoadEffect names SurroundEffect if it is a direct child of parent.
    /// Destroy is deferred to the end of the frame, so a Find in the same frame still sees the
    /// object.
    /// </summary>
    public static void RemoveEffect(Transform parent)
    {
        Transform trs = parent.Find("SurroundEffect");
        if (null != trs)
        {
            Destroy(trs.gameObject);
        }
    }

    /// <summary>
    /// Adds the effect at cInfo.C_EffectPath under parent. It loads only when parent has no direct
    /// child named SurroundEffect and the path is not empty, so repeated calls after a finished
    /// load do not stack effects.
    /// </summary>
    public static void LoadEffect(CommonInfo cInfo, ViewLoader loader, bool isBox, Transform parent, UIWidget icon, int stage)
    {
        if (isBox)
        {
            Transform trs = parent.Find("SurroundEffect");
            if ((null == trs) && (!cInfo.C_EffectPath.IsNullOrEmpty()))
            {

                loader.getUIEffect(cInfo.C_EffectPath, parent, delegate (DynamicGameObject go)
                {
                    // These settings are applied in the load callback, so they exist only once the
                    // effect has finished loading; the ShaderQueue is given icon as its target
                    // with an offset of 1.
                    var shaderQueue = go.gameObject.AddComponent<ShaderQueue>();
                    shaderQueue.Target = icon;
                    shaderQueue.Offset = 1;
                    shaderQueue.IsAll = true;
                    // The name is given only when loading finishes, so until then the Find check
                    // above does not see this effect; RemoveEffect relies on the same name.
                    go.name = "SurroundEffect";
                    // Uniform scale from C_EffectSize: for example, 1.5 gives a local scale of
                    // (1.5, 1.5, 1.5).
                    go.transform.localScale = Vector3.one * cInfo.C_EffectSize;
                });
            }
        }
        else
        {
            Transform trs = parent.Find("SurroundEffect");
            if ((null == trs) && (!cInfo.C_EffectPath.IsNullOrEmpty()))
            {

                loader.getUIEffect(cInfo.C_EffectPath, parent, delegate (DynamicGameObject go)
                {
                    var shaderQueue = go.gameObject.AddComponent<ShaderQueue>();
                    shaderQueue.Target = icon;
                    shaderQueue.Offset = 1;
                    shaderQueue.IsAll = true;
                    go.name = "SurroundEffect";
                    // Same scaling rule as the other branch, applied to the effect's own transform
                    // under parent.
                    go.transform.localScale = Vector3.one * cInfo.C_EffectSize;
                });
            }
        }
    }
}

/// <summary>
/// 通用Buff数据类
/// </summary>
public class CommonBuffInfo : CommonInfo
{
    public String Icon;

    public CallBack<GameObject> ClickCall = null;

    public int Count = -1;
    public CommonBuffInfo()
    {
    }

    /// <summary>
    /// Fills the inherited fields from conInfo through Set; Icon, ClickCall and Count are assigned
    /// only by their field initializers here.
    /// </summary>
    public CommonBuffInfo(GeneralCommonInfo conInfo)
    {
        Set(conInfo);
    }
}

/// <summary>
/// 通用卡牌数据类
/// </summary>
public class CommonCardInfo : CommonInfo
{
    /// <summary>
    /// Null after the parameterless constructor; both other constructors assign it.
    /// </summary>
    public RoleEquipCardItemCfg R_CardCfg;

    /// <summary>
    /// The show flags start false and R_StarNum starts at 0 until a caller sets them after
    /// construction.
    /// </summary>
    public bool R_showName = false;

    public bool R_showStar = false;

    public int R_StarNum = 0;

    /// <summary>
    /// Per-card data, null unless assigned after construction; no constructor here sets it.
    /// </summary>
    public RoleEquipCard.CardData R_CardData = null;

    public CommonCardInfo()
    {
    }

    public CommonCardInfo(RoleEquipCardItemCfg cfg)
    {
        R_CardCfg = cfg;
    }

    public CommonCardInfo(RoleEquipCardItemCfg cfg, GeneralCommonInfo conInfo)
    {
        // Set runs before cfg is stored, so R_CardCfg ends up as cfg whatever Set assigns.
        Set(conInfo);
        R_CardCfg = cfg;
    }
}
