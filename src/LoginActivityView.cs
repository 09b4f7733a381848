/*
 * Runs the login activity window. InitView takes the next unclaimed day from LoginActivityModel,
 * fills the hero portrait and speech labels, builds one LoginActivityDay cell per entry, attaches
 * a highlight effect to each cell, lists the current day's rewards and scrolls the day strip. The
 * current day in mNow is shared by the arrows, the claim button, the effects and the cells, whose
 * clicks reset it through ShowGiveItem. A successful claim updates the model, shows the award
 * popup and moves on to the next day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登录活动界面
/// </summary>
public class LoginActivityView : BaseView 
{

    FUITexture sShowHero;
    FUILabel sCurrentDay;
    FUILabel sConstellation;
    FUILabel sShowHeroName;

    FUILabel sGiveDay;

    FUILabel sGiveHint1;
    FUILabel sGiveHint2;

    FUIButton sGiveReward;
    UISprite sGiveRewardBg;
    FUIButton sExit;

    FUIButton sLeft;
    FUIButton sRight;
    UIScrollView sDayScrollView;
    UIGrid sDayGrild;
    UIScrollView sItemScrollView;
    UITable sItemGrild;
    GameObject sDayPrefab;
    Transform sItemPrefab;
    Transform sGetRewardPrefab;
    Transform sTransform;
    SpringPanel sSpringPanel;
    float mX = 0;

    LoginActivityData mNow;

    List<LoginActivityDay> mDays;

    /// <summary>
    /// 绘制周围特效
    /// </summary>
    List<GameObject> sEffects;


    protected override void Awake()
    {
        base.Awake();

        sTransform = transform;

        sShowHero = Utils.FindObj<FUITexture>(sTransform, "Content/heroRoot/icon");
        sGiveReward = Utils.FindObj<FUIButton>(sTransform, "Content/get");
        sGiveRewardBg = sGiveReward.GetComponent<UISprite>();
        sExit = Utils.FindObj<FUIButton>(sTransform, "Content/closeBtn");
        sLeft = Utils.FindObj<FUIButton>(sTransform, "Content/arrowLeft");
        sRight = Utils.FindObj<FUIButton>(sTransform, "Content/arrowRight");
        sConstellation = Utils.FindObj<FUILabel>(sTransform, "Content/nameRoot/name1");
        sShowHeroName = Utils.FindObj<FUILabel>(sTransform, "Content/nameRoot/name2");
        sGiveDay = Utils.FindObj<FUILabel>(sTransform, "Content/giveRoot/day");
        sGiveHint1 = Utils.FindObj<FUILabel>(sTransform, "Content/giveRoot/hint");
        sGiveHint2 = Utils.FindObj<FUILabel>(sTransform, "Content/giveRoot/hint2");
        sDayScrollView = Utils.FindObj<UIScrollView>(sTransform, "Content/days");
        sDayGrild = Utils.FindObj<UIGrid>(sDayScrollView.transform, "Grid");
        sSpringPanel = sDayScrollView.GetComponent<SpringPanel>();
        // The scroll view's starting position is stored in mX as the base for every later scroll
        // target. The spring stays off until InitsSpringPanel turns it on.
        sSpringPanel.target = sDayScrollView.transform.localPosition;
        mX = sSpringPanel.target.x;
        sSpringPanel.enabled = false;
        sItemScrollView = Utils.FindObj<UIScrollView>(sTransform, "Content/awards");
        sItemGrild = Utils.FindObj<UITable>(sItemScrollView.transform, "Table");

        sDayPrefab = sTransform.Find("Content/day").gameObject;
        sItemPrefab = ViewInfo.TransfDic["Item"];
        sGetRewardPrefab = ViewInfo.TransfDic["GetAwardView"];
    }

    protected override void Start()
    {
        base.Start();

        sExit.OnClickCallback = ExitThisUiEvent;

        sLeft.OnClickCallback = go =>
        {
            // The arrows jump relative to the current day and rely on the clamp in
            // InitsSpringPanel. With 7 days and mNow.id=3, right gives 7, which is clamped to 2,
            // and left gives -3, which becomes 0.
            int index = mNow.id - 6;
            InitsSpringPanel(index);
        };

        sRight.OnClickCallback = go =>
         {
             int index = mNow.id + 4;
             InitsSpringPanel(index);
         };

        // This handler is registered for the whole life of the view and removed only in OnDestroy.
        GlobalEvent.add(eEventName.LoginActivityRefaresh, RefreshView);
    }

    protected override void OnShow()
    {
        base.OnShow();
        InitView();
        //检查并调整当前翻页组件位置
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.LoginActivityRefaresh, RefreshView);
    }


    #region 初始化数据

    void InitView()
    {
        // Every later step reads mNow, so the model list needs at least one entry. The day cells
        // are built before InitSurroundEffect, which attaches effects to the grid's children.
        mNow = LoginActivityModel.inst.GetNext();
        ShowHeroMessage();
        ShowDaysMessage();
        InitSurroundEffect();
        ShowGiveItem(mNow);
        InitsSpringPanel(mNow.id - 1);
    }

    /// <summary>
    /// 展示英雄信息
    /// </summary>
    void ShowHeroMessage()
    {
        RoleConfig tempCfg;
        //默认读取 亚伯拉罕配置 除非 赠送角色
        if (mNow.roleId != 0)
        {
            tempCfg = GameConfig.get<RoleConfig>(mNow.roleId.ToString());
            sShowHeroName.text = string.Format("{0}·{1}", tempCfg.xzName, tempCfg.name);
            sShowHeroName.gameObject.SetActive(true);
        }
        else{
            tempCfg = GameConfig.get<RoleConfig>("1011");
            sShowHeroName.gameObject.SetActive(false);
        }

        string path = tempCfg.iconShow;
        // The load can finish after the view is destroyed. The Unity null check on this then skips
        // touching the texture.
        sShowHero.load(path, () =>
        {
           
            if(this)
            {
                sShowHero.MakePixelPerfect();
                tempCfg.OnMakeTransformPerfect(sShowHero);
            }
        } );

        if (mNow.talk != null)
        {
            // A single line is centred at x 0 and the other two labels are hidden. Otherwise
            // talk[0], talk[1] and talk[2] are all read, so the array needs three entries, and
            // their parent row is laid out side by side.
            if (mNow.talk.Length == 1)
            {
                sGiveHint1.text = mNow.talk[0];

                Vector3 v = sGiveHint1.transform.localPosition;
                v.x = 0;
                sGiveHint1.transform.localPosition = v;


                sGiveDay.gameObject.SetActive(false);
                sGiveHint1.gameObject.SetActive(true);
                sGiveHint2.gameObject.SetActive(false);

            }
            else
            {
                sGiveHint1.text = mNow.talk[0];
                sGiveDay.text = mNow.talk[1];
                sGiveHint2.text = mNow.talk[2];

                ByAlignCenter(sGiveHint2.transform.parent, false);

                sGiveDay.gameObject.SetActive(true);
                sGiveHint1.gameObject.SetActive(true);
                sGiveHint2.gameObject.SetActive(true);

            }
        }
        else
        {
            sGiveDay.gameObject.SetActive(false);
            sGiveHint1.gameObject.SetActive(false);
            sGiveHint2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 展示活动数据
    /// </summary>
    void ShowDaysMessage()
    {
        // Old cells are removed and mDays emptied, so rebuilding on refresh does not pile up
        // cells.
        Utils.clearChild(sDayGrild.transform);

        ClearDays();

        GameObject go;
        LoginActivityDay loginActivityDay;
        var list = LoginActivityModel.inst.mLadList;
        for (int i = 0; i < list.Count; i++)
        {
            go = NGUITools.AddChild(sDayGrild.gameObject, sDayPrefab);
            loginActivityDay = go.AddComponent<LoginActivityDay>();
            loginActivityDay.InitDay(list[i], this);
            go.SetActive(true);

            mDays.Add(loginActivityDay);
        }

        sDayGrild.Reposition();
    }

    /// <summary>
    /// 将以活动物品以几排展示
    /// </summary>
    public void ShowGiveItem(LoginActivityData data)
    {
        // This is also reached from a day cell's click, so the claim button always acts on the day
        // shown here.
        mNow = data;
        Utils.clearChild(sItemGrild.transform);

        AwardData award;
        for (int i = 0; i < data.giveList.Count; i++)
        {
            award = data.giveList[i];
            CommonItem item = GetWidgets<CommonItem>(sItemPrefab, sItemGrild.transform);
            // Each item is scaled to 0.9, and the table is flagged to reposition again whenever an
            // item's async load completes.
            item.transform.localScale *= 0.9f;
            ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo() { C_IsClick = true, C_Scroll=true}, (go, info) =>
            {
                  sItemGrild.repositionNow = true;
            });
        }

        sItemGrild.Reposition();
        sItemScrollView.ResetPosition();

        // The button is greyed unless the model's claim rule allows this day.
        bool get = LoginActivityModel.inst.CheckGiveState(data.id);
        SetGrey(!get);

        ControllerEffectShow(mNow.id - 1);
    }

    void ClearDays()
    {
        if (mDays == null)
            mDays = new List<LoginActivityDay>();
        else
            mDays.Clear();
    }

    void SetGrey(bool grey)
    {
        var isGrey = sGiveRewardBg.color;
        if (grey)
        {
            // The grey branch only acts when the background colour is not black.
            if (isGrey != Color.black)
            {
                sGiveReward.SetBttonDisableState(UIButtonColor.State.Disabled, false);//去灰不能点各种样式
                sGiveReward.OnClickCallback = (go) =>
                {
                    // A greyed button explains itself: it shows the "login_activity_hint" tip for
                    // a day after NOW, and "Army_getted" for a day already taken.
                    if (LoginActivityModel.inst.NOW < mNow.id)
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("login_activity_hint", mNow.id.ToString()), Vector3.zero);
                    else
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_getted"), Vector3.zero);
                };
            }
        }
        else
        {
            sGiveReward.SetBttonDisableState(UIButtonColor.State.Normal, false);//恢复去灰恢复可点样式
            sGiveReward.OnClickCallback = GetRewardEvent;
        }
    
    }

    /// <summary>
    /// 子控件对齐并整体居中 子控件自动能调整为相同ypos
    /// </summary>
    void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int index = 0;
        float sumSpace = 0;
        // Only each child's x is set. With widths 100, 50 and 150 the sum is 300, giving x values
        // of -150+50=-100, -150+125=-25 and -150+225=75.
        UIWidget[] widgets = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            widgets[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }

        if (mandatoryCenterDisplay)
        {
            Vector3 v = parentTran.localPosition;
            // Forced centring moves the parent row to x 0 before the children are spread.
            if (v.x != 0)
            {
                v.x = 0;
                parentTran.localPosition = v;
            }
        }

        //获取控件宽度总和
        while (index < widgets.Length)
        {
            sumSpace += widgets[index].width;
            index++;
        }


        for (int i = 0; i < widgets.Length; i++)
        {
            var widget = widgets[i];
            Vector3 vec = widget.transform.localPosition;
            vec.x = -sumSpace / 2 + GetBeforeWidth(widgets, i);
            widget.transform.localPosition = vec;
        }
    }

    /// <summary>
    /// 获取index前面所有控件的宽度 包含当前控件一半宽度
    /// </summary>
    float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float width = 0;

        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                // The width is an integer, so an odd width loses the half pixel; 51 adds 25.
                width += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                width += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return width;
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    void RefreshView(params object[] msg)
    {
        InitView();
        // Tells the entry icon to recount its red dot after the view is rebuilt.
        GlobalEvent.dispatch(eEventName.LoginActivityRedPoint);
    }
    #endregion 


    #region 事件执行

    void ExitThisUiEvent(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// 领取今日奖励
    /// </summary>
    /// <param name="go"></param>
    void GetRewardEvent(GameObject go)
    {
        if (mNow == null) return;
        int actId= LoginActivityModel.inst.mActivityData.id;
        int id= mNow.id;

        // The request sends the activity id and the current day id. The reply marks the day as
        // taken, sets NOW to that day and DAY to today, then parses each reply element into an
        // AwardData.
        GameNetBase.getNet<ActivityNet>().GetReward(actId, id, msg => {
            mNow.get = true;
            LoginActivityModel.inst.NOW = mNow.id;
            LoginActivityModel.inst.DAY = LoginActivityModel.inst.NOWDAY;
            SetGrey(false);

            List<AwardData> list = new List<AwardData>();
            for (int i = 0; i < msg.Value.Length; i++)
            {

                ErlArray arr = msg.Value[i] as ErlArray;


                list.Add(new AwardData(arr));
            }

            CommonGetAwardView cgView = GetWidgets<CommonGetAwardView>(sGetRewardPrefab, transform);

            int roleNum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].mAwardType == AwardType.hero)
                {
                    roleNum++;
                    break;
                }
            }

            // If the reply holds any hero, the parsed server list is shown. Otherwise the day's
            // configured giveList is shown.
            if (roleNum > 0)
                cgView.ShowAwards(list);
            else
                cgView.ShowAwards(mNow.giveList);

            // This must run before mNow moves to the next day, because Check matches cells against
            // mNow.id.
            UpdateItemView();

            mNow = LoginActivityModel.inst.GetNext();
            ShowGiveItem(mNow);
            InitsSpringPanel(mNow.id - 1);
            GlobalEvent.dispatch(eEventName.LoginActivityRedPoint);
        });


    }

    void InitSurroundEffect()
    {
        if (sEffects == null)
            sEffects = new List<GameObject>();
        else
        {
            for (int i = 0; i < sEffects.Count; i++)
                if (sEffects[i])
                    GameObject.Destroy(sEffects[i]);
            sEffects.Clear();
        }

        Transform root = sDayGrild.transform;
        for (int i = 0; i < root.childCount; i++)
        {
            // Cells named "LastGive" get no effect.
            if (root.GetChild(i).name.Equals("LastGive"))
            {
            }
            else
            {
                DynamicGameObject dpgo = Loader.getUIEffect("SurroundEffect_fang/SurroundEffect_yuan", root.GetChild(i), delegate (DynamicGameObject go)
                {
                    // Each effect is drawn one step behind its cell's widget, enlarged by 1.2 and
                    // hidden until ControllerEffectShow picks it.
                    var shaderQueue = go.gameObject.AddComponent<ShaderQueue>();
                    shaderQueue.Target = go.transform.parent.GetComponent<UIWidget>();
                    shaderQueue.Offset = -1;
                    shaderQueue.IsAll = true;

                    go.transform.localScale *= 1.2f;

                    go.gameObject.SetActive(false);
                    var t = go.gameObject;
                    sEffects.Add(t);

                    var tran = t.transform.GetComponent<ShaderQueue>();
                    // The callback finds its cell by parsing the object's name, which is set to
                    // the loop index just after getUIEffect returns.
                    tran.Target = root.GetChild(go.name.ToInt())
                        .GetComponent<UIWidget>();

                    // This runs again per loaded effect so that an effect arriving late still gets
                    // the right visibility.
                    ControllerEffectShow(mNow.id - 1);
                });
                dpgo.name = i.ToString();
            }
        }
    }

    void ControllerEffectShow(int index)
    {
        for (int i = 0; i < sEffects.Count; i++)
        {
            // Only the effect under the cell at sibling index equal to the argument stays visible.
            // With ids starting at 1 in list order, day 3 maps to child 2.
            sEffects[i].SetActive(sEffects[i].transform.parent.GetSiblingIndex() == index);
        }
    }

    void InitsSpringPanel(int index)
    {

        // The index is clamped so that a full window of 5 days stays visible; with 7 days the
        // largest index is 2. With fewer than 5 days the index stays at 0.
        if (index > LoginActivityModel.inst.mLadList.Count - 5)
            index = LoginActivityModel.inst.mLadList.Count - 5;
        if (index < 0) index = 0;

        sSpringPanel.strength = 1000;
        var v = sSpringPanel.target;
        // The strip moves left by one cell width per index; with a cell width of 150 and index 2
        // the target is mX-300. The strength is set to 1000 and the spring is enabled so that it
        // slides there.
        v.x = mX - index * sDayGrild.cellWidth;
        sSpringPanel.target = v;
        sSpringPanel.enabled = true;
    }

    void UpdateItemView()
    {
        for (int i = 0; i < mDays.Count; i++)
        {
            // Stops at the first cell that matches; only that cell's marker is refreshed.
            if (mDays[i].Check(mNow.id))
            {
                return;
            }
        }
    }
    #endregion
}
