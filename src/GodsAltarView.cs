/*
 * Drives an altar screen: a row of altar-level stars, a property list, ten numbered role slots
 * with star rows and 3D role models, and a collapsible message box of summed bonuses. OnShow
 * requests altar data, then InitAltar builds everything from a snapshot; when the model flags a
 * star change, it builds from pastAltarInfo and RefreshAltar animates the difference to the
 * current altarInfo. Star rows grow and shrink through delayed callbacks, and LockAltarBtn counts
 * those animations down so slot colliders stay disabled until every open slot has finished. The
 * panel stays invisible until the base view's async loading completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GodsAltarView : BaseView
{
    /// <summary>
    /// Template objects under "Template" that are cloned into slot star rows, the property table
    /// and the altar level grid.
    /// </summary>
    Transform Star;
    Transform PropertyItem;
    Transform StarNew;

    Transform mUserTitle;
    FUIButton mHelpBtn;
    FUIButton mCloseBtn;
    FUILabel mLeftProperties;

    FUIButton mArrows;
    UISprite mMessageBoxBG;
    FUIButton mMask;
    UITable mTable;

    FUILabel mAllFight;
    UIGrid mAltarStarGrid;
    UITable mPropertyTable;
    FUIButton mUpgradeBtn;

    Transform mRolesRoot;
    Transform mRoleModel;
    Transform mRoleModelRoot;
    Camera mCamera;
    FUITexture mTexture;
    /// <summary>
    /// Arrow y plus box height at the start of a tween; tweenOnUpdateCallBack subtracts the current
    /// height from it to place the arrow.
    /// </summary>
    float mArrowsDiff = 0f;

    AsyncCombiner mCombiner = null;
    UIPanel mPanel;

    Transform mQiuEffect;
    Transform mUpEffect;

    /// <summary>
    /// Hides the ball effect and turns off panel alpha so nothing shows before Start's completion
    /// calls make it visible.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mQiuEffect = transform.Find("Content/Effect");
        mQiuEffect.gameObject.SetActive(false);
        mUpEffect = transform.Find("Content/UpEffect");

        var temp = transform.Find("Template");
        Star = temp.Find("Star");
        PropertyItem = temp.Find("propertyItem");
        StarNew = temp.Find("StarNew");

        var content = transform.Find("Content");
        mUserTitle = content.Find("UserTitle");
        mHelpBtn = find<FUIButton>(content, "help");
        mCloseBtn = find<FUIButton>(content, "closeBtn");
        mLeftProperties = find<FUILabel>(content, "title/MessageBox/BG/ScrollView/Table/propertyItem");

        mArrows = find<FUIButton>(content, "title/MessageBox/arrows");
        mMessageBoxBG = find<UISprite>(content, "title/MessageBox/BG");
        mMask = find<FUIButton>(content, "title/MessageBox/Mask");
        mTable = find<UITable>(content, "title/MessageBox/BG/ScrollView/Table");
        mAllFight = find<FUILabel>(content, "title/Sprite/Label");

        mRolesRoot = content.Find("RolesRoot");

        mRoleModel = content.Find("RoleModel");
        mRoleModel.gameObject.SetActive(true);
        mRoleModelRoot = mRoleModel.Find("root");
        mCamera = find<Camera>(mRoleModel, "Camera");
        mTexture = find<FUITexture>(mRoleModel, "Texture");

        var bg = content.Find("BG");
        mAltarStarGrid = find<UIGrid>(bg, "DiCe/Title/Grid");
        mPropertyTable = find<UITable>(bg, "name/ScrollView/Table");
        mUpgradeBtn = find<FUIButton>(bg, "Btn");

        // 模型摄像头
        RenderTexture _texture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        _texture.filterMode = FilterMode.Point;
        mCamera.targetTexture = _texture;
        mTexture.mainTexture = _texture;
        SetManuallyFinish();

        mPanel = gameObject.GetComponent<UIPanel>();
        if (mPanel)
            mPanel.AlphaVisible = false;
    }

    protected override void Start()
    {
        base.Start();

        mCombiner = new AsyncCombiner();
        // Finish runs when mCombiner completes; OnShow refreshes its handles only after the altar
        // data has arrived.
        mCombiner.AddCompletionCall(Finish);

        // When the base view has async loading pending, the panel and effect appear only after it
        // completes; otherwise they appear at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate
            {
                mPanel.AlphaVisible = true;
                mQiuEffect.gameObject.SetActive(true);
            });
        }
        else
        {
            mPanel.AlphaVisible = true;
            mQiuEffect.gameObject.SetActive(true);
        }

        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mUserTitle);
        mHelpBtn.OnClickCallback = delegate(GameObject arg0)
        {
            var rules = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["help"], transform);
            rules.SetData(Lang.get("Army_boss_ruleTitle"), GameConfig.get<AltarConfig>("1").help);
        };
        mCloseBtn.OnClickCallback = delegate(GameObject arg0)
        {
            SyncUiEvent ui = new SyncUiEvent();
            CloseAndDispatchFullView(ui);
            ui.TryFinish();
        };

        mArrows.OnClickCallback = AdjustMessageBox;
        mMask.OnClickCallback = OnClickMask;

        // A successful altar upgrade replays the upgrade effect and then animates the new state.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GodsAltarUpSuccess, OnUpSuccess);
    }


    /// <summary>
    /// Shows the upgrade effect for 1.5 seconds, then RefreshAltar moves the screen from
    /// pastAltarInfo to altarInfo.
    /// </summary>
    void OnUpSuccess(params object[] args)
    {
        mUpEffect.gameObject.SetActive(true);
        DelayRun(1.5f, delegate {
            mUpEffect.gameObject.SetActive(false);
            RefreshAltar();
        });
    }

    /// <summary>
    /// The mask is active only while the box is expanded to height 400, so a click on it only ever
    /// collapses the box.
    /// </summary>
    void OnClickMask(GameObject go)
    {
        if (mMessageBoxBG.height == 400)
            AdjustMessageBox(null);
    }

    /// <summary>
    /// Toggles the message box between height 400 (expanded) and 120 (collapsed) with a 0.3 second
    /// tween, and the UI lock lasts the same 0.3 seconds. Example: arrow y of -420 at height 400
    /// gives mArrowsDiff -20, so at height 120 the arrow ends at y -140. Flipping the arrow's y
    /// scale each time points it the other way.
    /// </summary>
    void AdjustMessageBox(GameObject arg0)
    {
        BaseView.LockUI(this, true, "GodsAltarView", 0.3f);
        if (mMessageBoxBG.height == 400)
        {
            mMask.gameObject.SetActive(false);
            mArrowsDiff = mArrows.transform.localPosition.y + 400;
            iTween.ValueTo(mMessageBoxBG.gameObject, iTween.Hash("from", mMessageBoxBG.height, "to", 120, "time", 0.3f,
                                                                "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "easetype", iTween.EaseType.easeOutQuad));
            mArrows.gameObject.transform.localScale = new Vector3(1, -mArrows.gameObject.transform.localScale.y, 1);
        }
        else
        {
            mMask.gameObject.SetActive(true);
            mArrowsDiff = mArrows.transform.localPosition.y + 120;
            iTween.ValueTo(mMessageBoxBG.gameObject, iTween.Hash("from", mMessageBoxBG.height, "to", 400, "time", 0.3f,
                                                                "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "easetype", iTween.EaseType.easeOutQuad,
                                                                "f_oncomplete",new CallBack(OnComplete)));
            mArrows.gameObject.transform.localScale = new Vector3(1, -mArrows.gameObject.transform.localScale.y, 1);
        }
    }
    void OnComplete()
    {
        UIScrollView sView=mTable.transform.parent.GetComponent<UIScrollView>();
        sView.ResetPosition();
    }
    /// <summary>
    /// Called by iTween on every tween step with the interpolated height; arrow y + height stays
    /// equal to mArrowsDiff.
    /// </summary>
    void tweenOnUpdateCallBack(int newValue)
    {
        mMessageBoxBG.height = newValue;
        mArrows.transform.localPosition = new Vector3(mArrows.transform.localPosition.x, mArrowsDiff - newValue, mArrows.transform.localPosition.z);
    }



    protected override void OnDestroy()
    {
        base.OnDestroy();
        RenderTexture.ReleaseTemporary(mCamera.targetTexture);
        // Runs after the temporary render texture is released, when the view is being torn down.
        GodsAltarModel.inst.RememberSlotInfo();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // 优先请求数据
        GameNetBase.getNet<GodsAltarNet>().GetAltarInfo(delegate ()
        {
            GodsAltarModel.inst.InitRoleAltarInfo();
            GodsAltarModel.inst.UpdateGodsFightData(false);

            // With a pending star change, the old state is drawn first so RefreshAltar can animate
            // only the difference.
            if (GodsAltarModel.inst.isStarChange)
            {
                InitAltar(GodsAltarModel.inst.pastAltarInfo);
                RefreshAltar();
            }
            else
            {
                InitAltar(GodsAltarModel.inst.altarInfo);
            }
            mCombiner.RefreshAsyncHandles();
        });
    }

    /// <summary>
    /// Shared by RefreshTableStar and RefreshGridStar to count stars removed in the current shrink
    /// animation.
    /// </summary>
    int curBrokenStarCount;
    /// <summary>
    /// Adds or removes changeValue stars at the end of a table, one every 0.4 seconds. Every path
    /// with a non-null table and star template calls LockAltarBtn(false) once, so each open slot
    /// releases one lock. On growth, clones are added and hidden, then after the layout pass each
    /// is shown and its Animator started at 0.4 × its child index. Example: one existing star plus
    /// two new gives length 3; indices 1 and 2 appear at 0.4 and 0.8 seconds, and the unlock
    /// happens with index 2.
    /// </summary>
    public void RefreshTableStar(int changeValue, UITable table, GameObject starObj, CallBack call)
    {
        if (table == null || starObj == null)
            return;

        float flyInTime = 0.4f;
        float flyOutTime = 0.4f;
        if (changeValue > 0)
        {
            for (int j = 0; j < changeValue; j++)
            {
                NGUITools.AddChild(table.gameObject, starObj).GetComponent<UISprite>();
            }
            //alignment 默认是 靠左对齐 所以 sprite增加后 repositionNow
            table.repositionNow = true;
            DelayRun(delegate
            {
                // 等待布局执行完成
                List<Transform> all = table.GetChildList();
                int length = all.Count;
                for (int i = length - changeValue; i < length; i++)
                    all[i].GetComponent<UISprite>().enabled = false;

                for (int i = length - changeValue; i < length; i++)
                {
                    Transform star = all[i];
                    int timeOffset = i;
                    DelayRun(flyInTime * timeOffset, delegate
                    {
                        star.GetComponent<UISprite>().enabled = true;
                        star.GetComponent<Animator>().enabled = true;
                        if (timeOffset == length - 1)
                            LockAltarBtn(false);
                    });
                }
            });
        }
        else if (changeValue < 0)
        {
            changeValue = -changeValue;
            List<Transform> all = table.GetChildList();
            // An empty table cannot lose stars, so the lock is released at once and call is
            // skipped.
            if (!(all.Count > 0))
            {
                Log.l("星级有问题");
                LockAltarBtn(false);
                return;
            }
            curBrokenStarCount = 0;
            for (int i = 0; i < changeValue; i++)
            {
                Transform star = all[all.Count - i - 1];
                Transform effc = star.Find("StarBrokenEffect");

                curBrokenStarCount++;
                if (changeValue == curBrokenStarCount)
                {
                    DelayRun((i + 1) * flyOutTime, delegate ()
                    {
                        table.repositionNow = true; //弹出完马上执行刷新
                        LockAltarBtn(false);
                        if (call != null)
                        {
                            call();
                        }
                    });
                }
                DelayRun((i + 1) * flyOutTime, delegate ()
                {
                    star.GetComponent<UISprite>().enabled = false;
                    effc.gameObject.SetActive(true);
                    DelayRun(0.4f, delegate ()
                    {
                        star.gameObject.SetActive(false);
                        DestroyImmediate(star.gameObject);
                    });
                });
            }
        }
        else
        {
            LockAltarBtn(false);
            if (call != null)
                call();
        }
    }
    /// <summary>
    /// Same star animation as RefreshTableStar but for the altar level grid, with no lock handling.
    /// On shrink, curBrokenStarCount is raised only after each star is destroyed. When it reaches
    /// changeValue, the grid is repositioned a frame later and call runs. A zero change does
    /// nothing.
    /// </summary>
    public void RefreshGridStar(int changeValue, UIGrid grid, GameObject starObj, CallBack call)
    {
        if (grid == null || starObj == null)
            return;
        if (changeValue > 0)
        {
            for (int j = 0; j < changeValue; j++)
            {
                NGUITools.AddChild(grid.gameObject, starObj).GetComponent<UISprite>();
            }
            //alignment 默认是 靠左对齐 所以 sprite增加后 repositionNow
            grid.repositionNow = true;
            DelayRun(delegate
            {
                // 等待布局执行完成
                List<Transform> all = grid.GetChildList();
                int length = all.Count;
                for (int i = length - changeValue; i < length; i++)
                    all[i].GetComponent<UISprite>().enabled = false;

                for (int i = length - changeValue; i < length; i++)
                {
                    Transform star = all[i];
                    // Delay is 0.4 × the child's index, so stars appended after existing ones
                    // appear in left-to-right order.
                    DelayRun(0.4f * i, delegate
                    {
                        star.GetComponent<UISprite>().enabled = true;
                        star.GetComponent<Animator>().enabled = true;
                    });
                }
            });
        }
        else if (changeValue < 0)
        {
            changeValue = -changeValue;
            List<Transform> all = grid.GetChildList();
            curBrokenStarCount = 0;

            for (int i = 0; i < changeValue; i++)
            {
                Transform star = all[all.Count - i - 1];
                Transform effc = star.Find("StarBrokenEffect");
                DelayRun((i + 1) * 0.4f, delegate ()
                {
                    star.GetComponent<UISprite>().enabled = false;
                    effc.gameObject.SetActive(true);
                    DelayRun(0.4f, delegate ()
                    {
                        star.gameObject.SetActive(false);
                        UnityEngine.Object.Destroy(star.gameObject);
                        curBrokenStarCount++;
                        if (changeValue == curBrokenStarCount)
                        {
                            DelayRun(delegate ()
                            {
                                grid.repositionNow = true;
                                if (call != null)
                                    call();
                            });
                        }
                    });
                });
            }
        }
    }
    /// <summary>
    /// Number of open slots whose star animation has not yet reported back to LockAltarBtn(false).
    /// </summary>
    int lockSlotNum;
    /// <summary>
    /// Locking sets the counter to the current open slot count and disables the Base colliders of
    /// all ten slots. Each unlock subtracts one, and colliders come back only when it reaches zero.
    /// Example: with 3 open slots, the colliders return on the third RefreshTableStar completion.
    /// RefreshAltar's level-up path zeroes the counter itself before unlocking.
    /// </summary>
    public void LockAltarBtn(bool isLock)
    {
        if (isLock)
        {
            lockSlotNum = GodsAltarModel.inst.altarInfo.baseData.slotCount;
            for (int i = 1; i <= 10; i++)
            {
                find<BoxCollider>(mRolesRoot, i + "/Base").enabled = false;
            }
        }
        else
        {
            lockSlotNum -= 1;
            if (lockSlotNum <= 0)
            {
                for (int i = 1; i <= 10; i++)
                {
                    find<BoxCollider>(mRolesRoot, i + "/Base").enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the screen from one snapshot with no animation: one grid star per altar level,
    /// properties, upgrade button, slots, the bonus text and role models. Clearing isStarChange
    /// stops a later OnShow from replaying the change.
    /// </summary>
    public void InitAltar(AltarInfo altarInfo, int index = -1)
    {
        GodsAltarModel.inst.isStarChange = false;
        AltarPropertyLib proLib = GameConfig.get<AltarPropertyLib>(altarInfo.baseData.property);
        Utils.clearChild(mAltarStarGrid.transform);
        for (int i = 0; i < altarInfo.AltarLv; i++)
        {
            NGUITools.AddChild(mAltarStarGrid.gameObject, StarNew.gameObject);
        }
        mAltarStarGrid.repositionNow = true;
        RefreshProps(proLib);
        RefreshUpgradeBtn();
        SetSlots(altarInfo, true);
        RefreshAddProp();
        RefreshRoleModel();
    }

    /// <summary>
    /// Locks slot input, refreshes the texts, then compares altar levels between pastAltarInfo and
    /// altarInfo. Example: past level 2 and current level 3 add one grid star and open the slot
    /// named after the new slotCount. Otherwise each slot's stars are animated by SetSlots.
    /// </summary>
    public void RefreshAltar()
    {
        LockAltarBtn(true);
        GodsAltarModel.inst.isStarChange = false;
        AltarConfig altarNowCfg = GodsAltarModel.inst.altarInfo.baseData;
        AltarPropertyLib proLib = GameConfig.get<AltarPropertyLib>(altarNowCfg.property);;

        RefreshProps(proLib);
        RefreshAddProp();
        RefreshUpgradeBtn();

        int starChanged = GodsAltarModel.inst.altarInfo.AltarLv - GodsAltarModel.inst.pastAltarInfo.AltarLv;

        if (starChanged > 0)
        {
            RefreshGridStar(starChanged, mAltarStarGrid, StarNew.gameObject, null);
            // Slot children of mRolesRoot are named "1" to "10", so the newest open slot is found
            // by the configured slotCount.
            var altarItem = mRolesRoot.Find("" + altarNowCfg.slotCount);
            altarItem.Find("lock/LockBrokenEffect").gameObject.SetActive(true);
            altarItem.Find("lock").GetComponent<UISprite>().enabled = false;
            // After 2 seconds the hint effect shows for 1.8 seconds, then the empty slot's add
            // marker appears and input is unlocked. This path does not refresh slots, so the lock
            // counter is forced to zero.
            DelayRun(2f, delegate()
            {
                var openWordTran = altarItem.Find("lock/WordHintEffect");
                openWordTran.gameObject.SetActive(true);
                DelayRun(1.8f, delegate ()
                {
                    openWordTran.gameObject.SetActive(false);
                    altarItem.Find("WaitAdd").gameObject.SetActive(true);
                    lockSlotNum = 0;
                    LockAltarBtn(false);
                    // ShowUpgradeSuc disables the upgrade button; it is turned back on here, once
                    // the unlock animation ends.
                    mUpgradeBtn.isEnabled = true;
                });
            });
        }
        else
        {
            SetSlots(GodsAltarModel.inst.altarInfo);
            RefreshRoleModel();
        }
    }

    /// <summary>
    /// Clears and rebuilds the property table: fixed properties first, then percent properties, one
    /// cloned label per entry, each filled through the altar_property_item text.
    /// </summary>
    public void RefreshProps(AltarPropertyLib lib)
    {
        GodsAltarModel gm = GodsAltarModel.inst;

        Utils.clearChild(mPropertyTable.transform);
        Dictionary<string, string> dic = gm.GetMergeProp(lib.fixProp);
        foreach(var data in dic)
        {
            var newItem = NGUITools.AddChild(mPropertyTable.gameObject, PropertyItem.gameObject);
            newItem.GetComponent<FUILabel>().text = Lang.get("altar_property_item",Lang.get(data.Key), data.Value);
        }
        dic = gm.GetMergeProp(lib.percentProp);
        foreach (var data in dic)
        {
            double value = PropAddUtils.GetPercentProp(data.Value);
            var newItem = NGUITools.AddChild(mPropertyTable.gameObject, PropertyItem.gameObject);
            newItem.GetComponent<FUILabel>().text = Lang.get("altar_property_item",Lang.get(data.Key), data.Value);
        }

        mPropertyTable.repositionNow = true;
    }
    /// <summary>
    /// The altar config count is used as the maximum level. Example: with 10 entries, level 9 keeps
    /// the button clickable and level 10 hides it.
    /// </summary>
    public void RefreshUpgradeBtn() {
        var cfgMap = Config.getConfig<AltarConfig>();
        if (GodsAltarModel.inst.altarInfo.AltarLv < cfgMap.Count)
        {
            mUpgradeBtn.OnClickCallback = OnClickUpgrade;
        }
        else
        {
            mUpgradeBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// With isInit, each of the ten slots is rebuilt from scratch; otherwise RefreshSlot animates
    /// each slot from its past to its current state. Slots above slotCount show only the lock. An
    /// open slot with no entry shows the add marker. An entry that is disabled shows the lose label
    /// and no stars.
    /// </summary>
    public void SetSlots(AltarInfo info, bool isInit = false)
    {
        if (isInit)
        {
            Dictionary<int, AltarPerSlot> slotsMap = info.altarAllSlots;
            for (int index = 1; index <= 10; index++)
            {
                Transform item = mRolesRoot.Find(index.ToString());
                UITable table = find<UITable>(item, "Stars");
                FUILabel lostEffecLabel = find<FUILabel>(item, "LoseEffec");
                lostEffecLabel.gameObject.SetActive(false);
                Utils.clearChild(table.transform);
                // The Base button's parent name is the slot number that OnClickSlot reads back.
                find<FUIButton>(item, "Base").OnClickCallback = OnClickSlot;
                UISprite addBtnSp = find<UISprite>(item, "WaitAdd");
                UISprite lockSp = find<UISprite>(item, "lock");
                if (index <= info.baseData.slotCount)
                {
                    lockSp.gameObject.SetActive(false);
                    if (slotsMap.ContainsKey(index))
                    {
                        addBtnSp.gameObject.SetActive(false);
                        if (!slotsMap[index].enable)
                        {
                            lostEffecLabel.gameObject.SetActive(true);
                            lostEffecLabel.text = Lang.get("altar_lose_effec");
                        }
                        else
                        {
                            for (int i = 0; i < slotsMap[index].starCount; i++)
                            {
                                var star = NGUITools.AddChild(table.gameObject, Star.gameObject);
                                star.SetActive(true);
                            }
                            table.repositionNow = true;
                        }
                    }
                    else
                    {
                        addBtnSp.gameObject.SetActive(true);
                    }
                }
                else
                {
                    lockSp.gameObject.SetActive(true);
                    addBtnSp.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int index = 1; index <= 10; index++)
            {
                RefreshSlot(index, info.baseData);
            }
        }
    }

    /// <summary>
    /// Works out how many stars slot i gains or loses between pastAltarInfo and altarInfo. For an
    /// entry in both: if both are enabled, the change is the difference (3 to 5 gives +2); if it
    /// became enabled, it gains all current stars; if it became disabled, it loses all past stars;
    /// if both are disabled, there is no change. A removed entry loses its past stars, and a new
    /// enabled entry gains its stars.
    /// </summary>
    public void RefreshSlot(int i, AltarConfig cfg)
    {
        AltarInfo pastAltarInfo = GodsAltarModel.inst.pastAltarInfo;
        Dictionary<int, AltarPerSlot> nowAltarAllSlots = GodsAltarModel.inst.altarInfo.altarAllSlots;
        
        Transform item = mRolesRoot.Find(i.ToString());
        UITable table = find<UITable>(item, "Stars");
        FUILabel lostEffecLabel = find<FUILabel>(item, "LoseEffec");
        lostEffecLabel.gameObject.SetActive(false);
        UISprite addBtnSp = find<UISprite>(item, "WaitAdd");
        UISprite lockSp = find<UISprite>(item, "lock");
        if (i <= cfg.slotCount)
        {
            lockSp.gameObject.SetActive(false);
            bool isBeforeGodContain = pastAltarInfo.altarAllSlots.ContainsKey(i);
            bool isNowContain = nowAltarAllSlots.ContainsKey(i);
            int changeValue = 0;
            if (isBeforeGodContain && isNowContain)
            {
                addBtnSp.gameObject.SetActive(false);
                if (pastAltarInfo.altarAllSlots[i].enable && nowAltarAllSlots[i].enable)
                    changeValue = nowAltarAllSlots[i].starCount - pastAltarInfo.altarAllSlots[i].starCount;
                else if (!pastAltarInfo.altarAllSlots[i].enable && nowAltarAllSlots[i].enable)
                    changeValue = nowAltarAllSlots[i].starCount;
                else if (pastAltarInfo.altarAllSlots[i].enable && !nowAltarAllSlots[i].enable)
                    changeValue = 0 - pastAltarInfo.altarAllSlots[i].starCount;
                else
                    changeValue = 0;
            }
            else if (isBeforeGodContain && !isNowContain)
            {
                addBtnSp.gameObject.SetActive(true);
                changeValue = -pastAltarInfo.altarAllSlots[i].starCount;
            }
            else if (!isBeforeGodContain && isNowContain)
            {
                addBtnSp.gameObject.SetActive(false);
                if (nowAltarAllSlots[i].enable)
                    changeValue = nowAltarAllSlots[i].starCount;
                else
                    changeValue = 0;
            }
            // The lose label is shown only after the star animation finishes, so it does not
            // overlap stars that are still breaking.
            RefreshTableStar(changeValue, table, Star.gameObject, delegate ()
            {
                if (isNowContain && !nowAltarAllSlots[i].enable)
                {
                    lostEffecLabel.gameObject.SetActive(true);
                    lostEffecLabel.text = Lang.get("altar_lose_effec");
                }
            });
        }
        else
        {
            lockSp.gameObject.SetActive(true);
            addBtnSp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the slot number from the Base's parent name and stores it in the model. An open slot
    /// opens role selection, a locked slot opens the upgrade widget, and index 0 does nothing.
    /// </summary>
    void OnClickSlot(GameObject go)
    {
        int index = go.transform.parent.name.ToInt();
        GodsAltarModel.inst.slotIndex = index;
        AltarConfig cfg = GodsAltarModel.inst.altarInfo.baseData;
        if (index != 0)
        {
            if (cfg.slotCount >= index)
            {
                OpenChooseRoleWidget(index);
            }
            else
            {
                GetWidgets<AltarUpgradeWidget>("GodsAltar/AltarUpgradeWidget", delegate (AltarUpgradeWidget view)
                {
                }, transform);
            }
        }
    }
    /// <summary>
    /// For an occupied slot, the widget receives the slot's current data in ShowArgs; an empty slot
    /// passes none.
    /// </summary>
    public void OpenChooseRoleWidget(int pos)
    {
        GodsAltarModel.inst.slotIndex = pos;
        GetWidgets<AltarChooseRoleWidget>("GodsAltar/AltarChooseRoleWidget", delegate (AltarChooseRoleWidget view)
        {
            if (GodsAltarModel.inst.altarInfo.altarAllSlots.ContainsKey(pos))
            {
                view.ShowArgs = new object[] { 1, GodsAltarModel.inst.altarInfo.altarAllSlots[pos] };
            }
        }, transform);
    }
    void OnClickUpgrade(GameObject arg0)
    {
        GetWidgets<AltarUpgradeWidget>("GodsAltar/AltarUpgradeWidget", delegate (AltarUpgradeWidget view)
        {
        }, transform);
    }

    /// <summary>
    /// Fills the fight total and the collapsible bonus text: the flat bonuses, then the percentage
    /// bonuses multiplied by 100 with a percent sign (0.05 becomes "5%"). Lines are joined with
    /// newlines and no trailing one. A separating newline goes between the two groups only when the
    /// percentage group is not empty.
    /// </summary>
    void RefreshAddProp()
    {
        GodsAltarModel gm = GodsAltarModel.inst;
        mAllFight.setText(gm.mAllFight.ToString());
        Dictionary<string, double> dic = GodsAltarModel.inst.GetGodsAllAddProp(false);
        Dictionary<string, string> strDic = gm.GetMergeProp((dic));

        var sb = new StringBuilder();
        int index = 0;
        foreach (var property in strDic)
        {
            sb.Append(Lang.get("altar_property_item", Lang.get(property.Key), property.Value));
            ++index;
            if (index < strDic.Count)
                sb.Append("\n");
        }

        dic = GodsAltarModel.inst.GetGodsAllAddProp(true);
        strDic = gm.GetMergeProp((dic));
        if (strDic.Count > 0)
            sb.Append("\n");

        index = 0;
        foreach (var property in strDic)
        {
            sb.Append(Lang.get("altar_property_item", Lang.get(property.Key), (property.Value.ToDouble()*100) + "%"));
            ++index;
            if (index < strDic.Count)
            {
                sb.Append("\n");
            }
        }
        mLeftProperties.setText(sb.ToString());
    }
    /// <summary>
    /// A positive index reloads only that slot's model, and only if the slot is occupied. Otherwise
    /// every open slot's container is cleared and reloaded, while containers above slotCount are
    /// left untouched.
    /// </summary>
    void RefreshRoleModel(int index = -1)
    {
        AltarConfig cfg = GodsAltarModel.inst.altarInfo.baseData;
        Dictionary<int, AltarPerSlot> dict = GodsAltarModel.inst.altarInfo.altarAllSlots;
        if (index > 0)
        {
            if (dict.ContainsKey(index))
            {
                Transform container = mRoleModelRoot.Find(index.ToString());
                Utils.clearChild(container);
                StartCoroutine(LoadRoleModel(container, dict[index]));
            }
        }
        else
        {
            for (int i = 1; i <= 10; i++)
            {
                if (i <= cfg.slotCount)
                {
                    Transform container = mRoleModelRoot.Find(i.ToString());
                    Utils.clearChild(container);
                    if (dict.ContainsKey(i))
                    {
                        StartCoroutine(LoadRoleModel(container, dict[i]));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits a frame, clears the container again, and creates the role. A disabled slot gets a
    /// gray, stopped model. The position is zeroed in the load callback and also at once if assets
    /// are already loaded. The object is renamed to the hero id.
    /// </summary>
    private IEnumerator LoadRoleModel(Transform modelRole, AltarPerSlot slot)
    {
        yield return 1;
        Utils.clearChild(modelRole);
        ShowRoleEx roleEx = ShowRoleEx.Create(GameConfig.get<RoleConfig>(slot.heroId), modelRole, delegate (ShowRoleEx rex)
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
            if (!slot.enable)
            {
                rex.Anim.enabled = false;
                rex.Gray = true;
                rex.StopAnim();
            }
        });
        if (roleEx.LoadedAssets)
        {
            roleEx.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        GameObject roleIns = roleEx.gameObject;
        Utils.setParent(roleIns.transform, modelRole.transform, true);
        roleIns.transform.localPosition = Vector3.zero;
        roleIns.name = slot.heroId;
        yield return 1;
    }
    /// <summary>
    /// Opens the upgrade success view with the new level and that level's slot count, and disables
    /// the upgrade button until RefreshAltar's unlock animation turns it back on.
    /// </summary>
    public void ShowUpgradeSuc()
    {
        GetWidgets<AltarUpgradeSucessView>("GodsAltar/AltarUpgradeSucessView", delegate (AltarUpgradeSucessView sucess)
        {
            var cfg = GameConfig.get<AltarConfig>(GodsAltarModel.inst.altarInfo.AltarLv.ToString());
            sucess.InitView(GodsAltarModel.inst.altarInfo.AltarLv, cfg.slotCount);
            mUpgradeBtn.isEnabled = false;
        }, transform);
    }
}
