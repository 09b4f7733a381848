/*
 * Runs two parts of the main screen and refreshes a row of its buttons. The mystic store vendor is
 * a role model that walks in, sits, runs a loop, talks and walks out. The up to five battle heroes
 * are drawn through a render texture, each with a name, level and star panel and a tap handler.
 * mOldDohkoView, mOldDohko, mOldDohkoUIPos and mShowMysticStore hold the vendor's state, and
 * GameStoreModel.inst.alreadyExist records whether it has already walked in. Some calls need an
 * order: InitRolePosition and CacheRoleInitPos must fill the slot arrays before InitRole reads
 * them, and SetRoleShow(true) rebuilds the heroes before it restarts the vendor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

//利用MainUIModel是为了将数据保存下来
public partial class MainUIView : BaseView
{
    /// <summary>
    /// Polled by Unity's Invoke, since CloseStoreMystical cancels it by this name. While the store
    /// is open, mShowMysticStore makes sure the vendor is shown just once. Once the store closes,
    /// CloseStoreMystical stops the polling.
    /// </summary>
    private void MysticStoreTick()
    {
        if (GameStoreModel.inst.SMStoreOpen)
        {
            if (!mShowMysticStore)
            {
                mShowMysticStore = true;
                ShowStoreMystical();
            }
        }
        else
        {
            CloseStoreMystical();
        }
    }
    /// <summary>
    /// Stops the poll and clears both flags. If no vendor model exists, it only hides the click
    /// button. Otherwise the vendor plays "run", turns to 180° and tweens for 5 s to the out
    /// position. The button hides after 2 s, and the vendor sits after 5 s, when the tween ends.
    /// The params signature lets it be used as an event handler.
    /// </summary>
    public void CloseStoreMystical(params object[] args)
    {
        CancelInvoke("MysticStoreTick");
        mShowMysticStore = false;
        // Clearing this makes the next ShowStoreMystical play the walk-in again instead of placing
        // the vendor already seated.
        GameStoreModel.inst.alreadyExist = false;
        if (null == mOldDohko)
        {
            mOldDohkoUIPos.SetActive(false);
        }
        else
        {
            Animator animator = mOldDohko.GetComponentInChildren<Animator>();
            BoxCollider boxCollider = mOldDohko.GetComponentInChildren<BoxCollider>();
            // Both colliders are turned off so the vendor can't be tapped while it walks away.
            boxCollider.enabled = false;
            if(animator)animator.Play("run");
            mOldDohkoUIPos.GetComponent<BoxCollider>().enabled = false;
            DelayRun(2f, () =>
            {
                mOldDohkoUIPos.SetActive(false);
            });
            DelayRun(5f, () =>
            {
                if (animator) animator.Play("sitdown");
            });
            // Setting from to the current local position makes the tween start where the vendor
            // stands now rather than from a stored start point.
            var tween = TweenPosition.Begin(mOldDohko, 5f, MainUIModel.s_instance.OldDohkoOutPosition);
            tween.from = mOldDohko.transform.localPosition;
            mOldDohko.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }

    }
    /// <summary>
    /// The early return together with the assignment after Create stops a second vendor from being
    /// created while the first still loads. The callback then fills in the loaded model and either
    /// plays the walk-in or places it seated.
    /// </summary>
    public void ShowStoreMystical()
    {
        if (mOldDohkoView != null) return;
        mOldDohkoView = ShowRoleEx.Create(GameConfig.get<RoleConfig>("23013"), mOldDohkoPosition.transform, (ex) =>
        {
            // If SetRoleShow destroyed the vendor and nulled mOldDohkoView before the load
            // finished, this returns, so a stale load changes nothing.
            if (null == this || null == ex || null == mOldDohkoUIPos || null == mOldDohkoView) return;
            // The button stays hidden until the vendor has arrived. OldDohkoClick uses = when it
            // sets the click handler, so calling it on every load replaces the handler instead of
            // adding to it.
            mOldDohkoUIPos.SetActive(false);
            OldDohkoClick();
            mOldDohkoView = ex;
            mOldDohko = ex.gameObject;
            Utils.setLayer(mOldDohko, Def.LAYER.role.GetHashCode());
            mOldDohkoView.CreateTitle();
            if (null == mOldDohkoPosition) return;
            mOldDohko.transform.localPosition = MainUIModel.s_instance.OldDohkoOutPosition;
            mOldDohko.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            Animator animator = mOldDohko.GetComponentInChildren<Animator>();
            // First appearance since the last close: the vendor walks from the out position to the
            // in position over 5 s, then sits and shows its title and click button.
            if (!GameStoreModel.inst.alreadyExist)
            {
                GameStoreModel.inst.alreadyExist = true;
                if (mOldDohko.transform.localPosition.Equals(MainUIModel.s_instance.OldDohkoInPosition)) return;
                mOldDohko.transform.localPosition = MainUIModel.s_instance.OldDohkoOutPosition;
                if (animator) animator.Play("run");
                DelayRun(5f, () =>
                {
                    // Unity's overloaded == makes this true once the view has been destroyed
                    // during the 5 s wait.
                    if (this == null) return;
                    if (animator)
                    {
                        animator.Play("sitdown");

                    }
                    if (null == Facade.getModule<RoleTitleController>().Get(mOldDohkoView))
                    {
                        Facade.getModule<RoleTitleController>().Create(mOldDohkoView);
                    }
                    mOldDohkoUIPos.SetActive(true);
                });
                var tween = TweenPosition.Begin(mOldDohko, 5f, MainUIModel.s_instance.OldDohkoInPosition);
                // With ignoreTimeScale off, the walk follows Time.timeScale and stays in step with
                // the 5 s DelayRun that makes it sit.
                tween.ignoreTimeScale = false;
                tween.from = mOldDohko.transform.localPosition;
                mOldDohko.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                // The vendor has walked in before, so it is placed seated at the in position with
                // its button already showing.
                mOldDohkoUIPos.SetActive(true);
                mOldDohko.transform.localPosition = MainUIModel.s_instance.OldDohkoInPosition;
                if (animator)
                {
                    animator.Play("sitdown");
                }
            }
        });
        mOldDohko = mOldDohkoView.gameObject;
    }
    //第一次进入场景，直接状态
    private void SetSMRun()
    {
        // Acts only when the vendor exists and already sits at the in position. It plays "run" and
        // moves it with iTween, linearly over 5 s in local space, to OldDohkoInRunPosition, with
        // OnMoveOver passed under the f_oncomplete key. Together with OnMoveOver this makes an
        // out-and-back run.
        if (IsCloseing) return;
        if (null == mOldDohkoView) return;
        if (null == mOldDohko) return;
        Animator animator = mOldDohko.GetComponentInChildren<Animator>();
        if (GameStoreModel.inst.alreadyExist)
        {
            if (mOldDohko.transform.localPosition.Equals(MainUIModel.s_instance.OldDohkoInPosition))
            {
                animator.Play("run");
                iTween.MoveTo(mOldDohko, iTween.Hash("position", MainUIModel.s_instance.OldDohkoInRunPosition, "f_oncomplete", new CallBack(OnMoveOver), "easetype", iTween.EaseType.linear, "time", 5f, "islocal", true));
                mOldDohko.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
        }
    }
    /// <summary>
    /// Second half of the run loop. If the vendor reached OldDohkoInRunPosition, it turns to 180°
    /// and tweens back to the in position over 5 s. After 5 s it resets the first child's offset to
    /// OldDohkoInitPos, faces forward and sits.
    /// </summary>
    private void OnMoveOver()
    {
        if (null == this) return;
        if (null == mOldDohkoView) return;
        if (null == mOldDohko) return;
        Animator animator = mOldDohko.GetComponentInChildren<Animator>();
        if (GameStoreModel.inst.alreadyExist)
        {
            if (mOldDohko.transform.localPosition.Equals(MainUIModel.s_instance.OldDohkoInRunPosition))
            {
                DelayRun(5f, () =>
                {
                    if (null == this || null == mOldDohko)
                    {
                        return;
                    }
                    // The first child's local position is reset so that any offset the run
                    // animation left on the model is cleared before it sits.
                    if (mOldDohko.transform.childCount > 0)
                        mOldDohko.transform.GetChild(0).localPosition = MainUIModel.s_instance.OldDohkoInitPos;
                    mOldDohko.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                    if (animator) animator.Play("sitdown");
                });
                var tween = TweenPosition.Begin(mOldDohko, 5f, MainUIModel.s_instance.OldDohkoInPosition);
                tween.ignoreTimeScale = false;
                tween.from = mOldDohko.transform.localPosition;
                mOldDohko.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
        }
    }

    /// <summary>
    /// Shows a speech bubble above the vendor. The "Item" child is made once from the mRoleSayItem
    /// template, 90 units up, and reused after that. The line comes from the given id or at random,
    /// is said for 3 s with its sound, and the bubble hides after 10 s.
    /// </summary>
    private void OnSmStoreSay(string id = "")
    {
        if (null == this) return;
        Transform itemTrans = mOldDohkoUIPos.transform.Find("Item");

        if (itemTrans == null)
        {
            itemTrans = NGUITools.AddChild(mOldDohkoUIPos, mRoleSayItem.gameObject).transform;
            RoleTitleItem tatt = GameUtils.AddScript<RoleTitleItem>(itemTrans);
            tatt.Init(mOldDohkoView, null,mRenderCamera);
            itemTrans.gameObject.name = "Item";
            itemTrans.localPosition = new Vector3(0f, 90f, 0f);
        }
        else
        {
            var te = itemTrans.GetComponent<RoleTitleItem>();
            // An "Item" child without a RoleTitleItem gets one here, so the GetComponent after
            // this finds one.
            if (null == te) te = itemTrans.gameObject.AddComponent<RoleTitleItem>();
        }

        RoleTitleItem dab = itemTrans.GetComponent<RoleTitleItem>();

        dab.gameObject.SetActive(true);

        RoleLangSmStoreConfig rle = null;
        string txt = "";
        if (!string.IsNullOrEmpty(id))
        {
            rle = GameConfig.get<RoleLangSmStoreConfig>(id);
            txt = rle.msg;
        }
        else
        {
            // Random.Range with ints leaves out its maximum. If the table has 10 rows, Count - 2
            // is 8 and the id is one of "0" to "7", so the last two rows are never picked at
            // random.
            rle = GameConfig.get<RoleLangSmStoreConfig>(UnityEngine.Random.Range(0, GameConfig.getConfig<RoleLangSmStoreConfig>().Count - 2).ToString());
            txt = rle.msg;

        }
        if (rle != null)
        {
            dab.Say(txt, 3f);
            Audio.PlaySound(rle.sound);
        }

        // The bubble hides after 10 s while Say is given 3 s. The null checks handle the view or
        // bubble being destroyed during the wait.
        DelayRun(10, () =>
        {
            if (null != this)
            {
                if (null != dab)
                {
                    dab.gameObject.SetActive(false);
                }
            }
        });

    }

    private void OldDohkoClick()
    {
        // On a tap it logs a BI step, then asks for the Mysic store through StoreNormalShow. The
        // completion call, closeAllView with "GameStoreView", is registered before the dispatch so
        // that it runs when TryFinish finishes the event.
        mOldDohkoUIPos.GetComponent<FUIButton>().OnClickCallback = (arg0) =>
        {
            SDKHandler.inst.SendBIStep(eBIStep.dohkoStore, "0");
            var function = new SyncUiEvent(StoreType.Mysic);
            function.Combiner.AddCompletionCall(() =>
            {
                closeAllView("GameStoreView");
            });
            GlobalEvent.dispatch(eEventName.StoreNormalShow, function);
            function.TryFinish();
        };
    }

    /// <summary>
    /// Stores the design-time local position of each render-texture slot overlay. InitRole adds
    /// each hero's offset to this base, so this must run before the offsets are applied, or they
    /// would pile up.
    /// </summary>
    private void CacheRoleInitPos()
    {
        for (int i = 0; i < mOldRolePos.Length; i++)
        {
            mOldRolePos[i] = transform.Find(string.Format("Role/RenderPanel/renderTexture/position" + i)).localPosition;
        }
    }

    /// <summary>
    /// Finds the slot transforms the hero models are parented to. It then points mRenderCamera at a
    /// temporary screen-sized RenderTexture with point filtering and shows that texture on
    /// mRolesTexture. With the MainCamera tag, Camera.main resolves to this camera.
    /// </summary>
    private void InitRolePosition()
    {
        for (int i = 0; i < m_rolePositionArray.Length; i++)
        {
            m_rolePositionArray[i] = transform.Find("Role/rolePositionSet/root/position" + i);
        }

        mRenderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        mRenderTexture.filterMode = FilterMode.Point;
        mRenderCamera.enabled = true;
        mRenderCamera.targetTexture = mRenderTexture;
        mRolesTexture.mainTexture = mRenderTexture;//给模拟角色的texture赋值			
        mRenderCamera.tag = "MainCamera";
    }

    /// <summary>
    /// Rebuilds the hero display. It destroys the first child of each slot, hides every overlay and
    /// sorts the battle roles by level descending, then Sid ascending. At most five get a model, an
    /// overlay position, a RecordRole and a title. If the view is active, the tap handlers and info
    /// panels are set afterwards by OnRolesClick.
    /// </summary>
    private void InitRole()
    {
        for (int i = 0; i < m_rolePositionArray.Length; i++)
        {
            if (m_rolePositionArray[i].childCount > 0)
            {
                GameObject goPos = m_rolePositionArray[i].GetChild(0).gameObject;
                if (null != goPos) Destroy(goPos);
            }
        }
        for (int i = 0; i < mRolesTexture.transform.childCount; i++)
        {
            mRolesTexture.transform.GetChild(i).gameObject.SetActive(false);
        }
        var listHeroDatasInUser = UserInfoModel.inst.GetMainBattleRoles();
        listHeroDatasInUser = listHeroDatasInUser.OrderByDescending(x => x.Lv).ThenBy(x => x.Sid).ToList();
        // With no heroes it may call Finish. The loop below then runs zero times, so no model is
        // made.
        if (listHeroDatasInUser.Count <= 0)
        {
            if (CanShowMainUI())
            {
                Finish();
            }
        }
        //根据主界面上展示的位置，再ShowMap配置表中找对应的，展示英雄模型（没有的就不展示了）
        for (int i = 0; i < listHeroDatasInUser.Count; i++)
        {
            if (i >= 5)//如果大于最大思念的位置，就截止
            {
                break;
            }
            RoleData roleDataInUser = listHeroDatasInUser[i];
            RoleConfig config = Config.getConfig<RoleConfig>()[roleDataInUser.Sid] as RoleConfig;
            ShowRoleEx ex = ShowRoleEx.Create(config, null, (objinskek) =>
            {
            });

            int tInt = i;
            // With three or fewer heroes, list order 0, 1, 2 goes to slots 2, 1, 3. For example,
            // heroes Lv 50 and Lv 40 sit in slots 2 and 1, and slots 0 and 4 stay empty. With four
            // or five heroes, index i is slot i.
            if (listHeroDatasInUser.Count <= 3)
            {
                switch (i)
                {
                    case 0:
                        tInt = 2;
                        break;
                    case 1:
                        tInt = 1;
                        break;
                    case 2:
                        tInt = 3;
                        break;
                }
            }
            Utils.setParent(ex.transform, m_rolePositionArray[tInt], true);
            Vector3 pp = config.XyForMainUi;
            // Slots whose world x is negative get the configured x offset mirrored. With
            // XyForMainUi (30, 10, 0) and the slot at x -2, the overlay is placed at (-30, 10, 0)
            // plus the cached base position.
            if (m_rolePositionArray[tInt].position.x < 0)
                pp.x = pp.x * (-1);

            mRolesTexture.transform.Find(m_rolePositionArray[tInt].name).localPosition = pp + mOldRolePos[tInt];
            GameObject goTemp = mRolesTexture.transform.Find(m_rolePositionArray[tInt].name).gameObject;
            RecordRole role = goTemp.GetComponent<RecordRole>();

            if (!role) role = goTemp.AddComponent<RecordRole>();

            // SetRoleClick and OnRolesClick later read this RecordRole. Role names the hero and
            // roleTrans the slot holding its model.
            role.Role = roleDataInUser;
            role.roleTrans = m_rolePositionArray[tInt];
            mRolesTexture.transform.Find(m_rolePositionArray[tInt].name).gameObject.SetActive(true);
            ex.CreateTitle();
        }
        // Unity can't start a coroutine on an inactive GameObject, so the handlers are wired only
        // while the view is active.
        if (this.gameObject.activeInHierarchy)
            StartCoroutine(OnRolesClick());
    }

    private IEnumerator OnRolesClick()
    {
        // WaitForSeconds(0) puts off the rest until a later frame, after InitRole has finished
        // placing the models.
        yield return new WaitForSeconds(0);
        if (null == this) yield break;
        List<RoleConfig> listRoleConfig = new List<RoleConfig>();
        // One full list of all RoleConfig entries is built and shared by every slot's click
        // handler, which passes it on to the hero details event.
        foreach (var item in GameConfig.getConfig<RoleConfig>().Values)
        {
            listRoleConfig.Add(item as RoleConfig);
        }
        
        for (int i = 0; i < m_rolePositionArray.Length; i++)
        {
            int index = i;
            FUIButton btnRolePos = transform.Find("Role/rolePositionSet/backGroundMask/position" + index).GetComponent<FUIButton>();
            if (gameObject.activeInHierarchy)
                SetRoleClick(btnRolePos, listRoleConfig);
            Transform tempPostionTrans = mRolesTexture.transform.Find("positions/position" + index);
            Transform infoTrans = tempPostionTrans.Find("info");
            if (tempPostionTrans.GetComponent<RecordRole>() == null) tempPostionTrans.gameObject.AddComponent<RecordRole>();
            RecordRole role = tempPostionTrans.GetComponent<RecordRole>();

            // The info panel is filled only for slots whose info child is active and whose
            // RecordRole holds a hero.
            if (infoTrans.gameObject.activeSelf == true && role.Role != null)
            {
                LoadInfo(infoTrans, role.Role);
            }
        }
    }
    /// <summary>
    /// The click calls CheckHero with dispatch on. If it finds a hint, it has already opened the
    /// details, so this returns. Otherwise the plain details page opens. Both paths lock the UI.
    /// The tapped slot's hero is the Role that InitRole set on the RecordRole of the render texture's slot of that name (none on an empty slot).
    /// </summary>
    private void SetRoleClick(FUIButton btn, List<RoleConfig> tempList)
    {
         btn.OnClickCallback = (posTran) =>
         {
             // The button and the overlay share the name "positionN", so the name is used to find
             // the RecordRole that InitRole filled in.
             RoleData ddd = mRolesTexture.transform.Find(btn.name).GetComponent<RecordRole>().Role;
             if (ddd != null)
             {
                 if (CheckHero(ddd, true, tempList)) return;
                 BaseView.LockUI(true);
                 SyncUiEvent heroEvent = new SyncUiEvent(ddd.Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(ddd.Sid,tempList), tempList);
                 GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                 heroEvent.TryFinish();
             }
         };
    }
    //角色说话
    private void RoleSay(Transform RolePos, bool isAnim, bool isAuto)
    {
        if (null == RolePos || RolePos.name.Equals("null")) return;

        // Slot names map to config keys one-based: "position2" gives key "3".
        string postionName = (Utils.StrToInt(RolePos.name.Replace("position", "").Trim()) + 1).ToString();
        RolePosSayTimeConfig posSayTime = GameConfig.get<RolePosSayTimeConfig>(postionName);
        // The delay starts at the slot's beginTime, is set to 0 when an animation is asked for,
        // and is cut by sayTime if no RoleTitleItem sits under the slot. For example, beginTime 8
        // and sayTime 3 with no title gives a 5 s delay.
        int time = posSayTime.beginTime;
        if (isAnim)
        {
            time = 0;
        }
        if (null == RolePos.GetComponentInChildren<RoleTitleItem>()) 
        {
            time -= posSayTime.sayTime;
        }

        DelayRun(time, () =>
         {
             RecordRole postionRole = RolePos.GetComponent<RecordRole>();
             if (GameConfig.contains<RoleSayConfig>(postionRole.id))
             {
                 RoleSayConfig roleSay = GameConfig.get<RoleSayConfig>(postionRole.id);
                 ShowRoleEx show = postionRole.roleTrans.GetComponentInChildren<ShowRoleEx>();
                 // A random animation from the role's list plays only when isAnim is set. Its end
                 // callback re-enables the slot button and calls RoleSay again with isAnim false,
                 // so the next delayed callback plays no further animation.
                 if (roleSay.anim.Length > 0 && isAnim)
                 {
                     if (null != show)
                     {
                         int rnd = UnityEngine.Random.Range(0, roleSay.anim.Length);
                         show.MainPlayAnim(roleSay.anim[rnd], () =>
                         {
                             RolePos.GetComponent<FUIButton>().isEnabled = true;
                             RoleSay(RolePos, false, true);//当前播放完毕后，开下一条台词
                         });
                     }

                 }
             }
         });
    }

    /// <summary>
    /// Fills one hero's overlay panel with its level, a red dot from CheckHero (without dispatch),
    /// the name coloured by stage, and one star per Star point. The stars are cloned from the
    /// hidden "star/star" template into the table, which is cleared first so a reload does not
    /// double them.
    /// </summary>
    private void LoadInfo(Transform info, RoleData role)
    {
        UITable table = info.Find("star/Table").GetComponent<UITable>();
        table.transform.clearChild();
        UILabel nameCHS = info.Find("Name").GetComponent<UILabel>();
        UILabel nameCHT = info.Find("Name1").GetComponent<UILabel>();
        info.Find("lv/Label").GetComponent<UILabel>().text = role.Lv.ToString();
        info.Find("red").gameObject.SetActive(CheckHero(role));
        string name = role.GetName();
        // TW and amnjl use the second name label, and its width, not its height, sets the level
        // label's offset and the background height. For the other label, a name 40 high puts the
        // level 57 above it and makes the background 65 high.
        if (Main.inst.LangType == Lang.EType.TW || Main.inst.LangType == Lang.EType.amnjl)
        {
            nameCHS.gameObject.SetActive(false);
            nameCHT.gameObject.SetActive(true);
            nameCHT.text = name;
            GameUtils.SetFUILabelPropByStage1(role.Stage, nameCHT as FUILabel, true);
            info.Find("lv").transform.localPosition = new Vector3(nameCHT.transform.localPosition.x, nameCHT.transform.localPosition.y + nameCHT.width + 17, 0);
            info.Find("bg").GetComponent<UISprite>().height = nameCHT.width + 25;
        }
        else
        {
            nameCHT.gameObject.SetActive(false);
            nameCHS.gameObject.SetActive(true);
            nameCHS.text = name;
            GameUtils.SetFUILabelPropByStage1(role.Stage, nameCHS as FUILabel, true);
            info.Find("lv").transform.localPosition = new Vector3(nameCHS.transform.localPosition.x, nameCHS.transform.localPosition.y + nameCHS.height + 17, 0);
            info.Find("bg").GetComponent<UISprite>().height = nameCHS.height + 25;
        }

        GameObject spStar = info.Find("star/star").gameObject;
        for (int j = 0; j < role.Star; j++)
        {
            GameObject starGO = NGUITools.AddChild(table.gameObject, spStar);
            starGO.SetActive(true);
        }
        // repositionNow makes the UITable lay out the newly added stars.
        table.repositionNow = true;
    }

    /// <summary>
    /// Checks hints in priority order: up-star, advance, equipment, feel, stoles, skill, talent. The
    /// first match opens details at its tab (0, 0, 0, 3, 2, 1, 0), once.
    /// </summary>
    private bool CheckHero(RoleData role, bool isDispatch = false, List<RoleConfig> tempList = null)
    {
        // With isDispatch false, as LoadInfo calls it, it only reports whether some hint applies.
        // With true, as SetRoleClick calls it, the first match also locks the UI and opens the
        // details event.
        bool result = false;
        if (HeroRoleModel.inst.CheckIsCanUpStar(role))//检测升星
        {
            result = true;
            if (isDispatch)
            {
                BaseView.LockUI(true);
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid,tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }
        else if (HeroRoleModel.inst.CheckIsCanJinjie(role))//检测进阶
        {
            result = true;
            if (isDispatch)
            {
                BaseView.LockUI(true);
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid, tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }
        else if (HeroRoleModel.inst.CheckIsCanEquipedOrCanCompose(role))//检测装备
        {
            result = true;
            if (isDispatch)
            {
                BaseView.LockUI(true);
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid, tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }
        else if (UserInfoModel.inst.Lv >= GameConfig.get<FunOpenConfig>("24").userLv && (MicrocosmModel.inst.CheckFeelCanOutburst(role.Sid) || MicrocosmModel.inst.ChechFeelCanUpStage(role.Sid)))
        {
            result = true;
            if (isDispatch)
            {
                BaseView.LockUI(true);
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 3, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid, tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }
        else if (ClothModel.Inst.CheckStolesIsRed(role.Sid))
        {
            result = true;
            if (isDispatch)
            {
                BaseView.LockUI(true);
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 2, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid, tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }
        else if (HeroRoleModel.inst.CheckOneHeroSkillCanUp(role))
        {
            result = true;
            if (isDispatch)
            {
                BaseView.LockUI(true);
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 1, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid, tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }
        else if (RoleTalentModel.inst.CheckRoleTalentRedPoint(role.Sid))
        {
            result = true;
            if (isDispatch)
            {
                // This branch passes LockUI a label string built from the view instead of true.
                BaseView.LockUI(this + " -> CheckRoleTalentRedPoint");
                SyncUiEvent heroEvent = new SyncUiEvent(role.Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(role.Sid, tempList), tempList);
                GlobalEvent.dispatch(eEventName.HeroRoleShow, heroEvent);
                heroEvent.TryFinish();
            }
        }

        if (result) return true;
        return false;
    }


    private void SetArenaCountDown()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaMore))
        {

        }
    }

    private void OnReconnect(params object[] msg)
    {
    }

    /// <summary>
    /// Shows or hides the hero area. Showing rebuilds the heroes, destroys any vendor and clears
    /// mShowMysticStore, so the next tick shows it again, then on a delay calls GetMysticStoreInfo
    /// and OnMysticStoreTickStart. Hiding calls ShowRoleEx.HideCacheInstantied and turns the root
    /// off. If mRoleRoot is null, it does nothing.
    /// </summary>
    public void SetRoleShow(bool isshow)
    {
        if (null != mRoleRoot)
        {
            if (isshow)
            {
                InitRole();
                mRoleRoot.SetActive(isshow);
                mShowMysticStore = false;
                if (mOldDohkoView != null)
                {
                    Destroy(mOldDohkoView.gameObject);
                    // Both vendor references are nulled so that ShowStoreMystical's guard lets a
                    // new vendor be created.
                    mOldDohko = null;
                    mOldDohkoView = null;
                }
                DelayRun(() =>
                {
                    GetMysticStoreInfo();
                    OnMysticStoreTickStart();
                });
            }
            else
            {
                ShowRoleEx.HideCacheInstantied();
                mRoleRoot.SetActive(isshow);
            }
        }
    }

    /// <summary>
    /// Event handler that refreshes the greyed state of the four feature buttons.
    /// </summary>
    private void SetButtonTargetGrey(params object[] args)
    {
        if (null == this) return;
        SetButtonTargetGrey(mFete, eFunOpenType.FeteGod);
        SetButtonTargetGrey(mArenaSystem, eFunOpenType.Arena);
        SetButtonTargetGrey(mClothTrial, eFunOpenType.Trial);
        SetButtonTargetGrey(mArmy, eFunOpenType.Sociaty);
    }

    private void SetButtonTargetGrey(FUIButton btn, eFunOpenType type)
    {
        Color color = Color.white;
        FunOpenData funopenData = FunOpenManager.GetInstance().GetFunOpenData(type, false);
        int lv = funopenData.FunOpenConfig.userLv;

        // A button is greyed when the required level is above the user's level or is -1. For
        // example, a required level of 20 with the user at 15 shows the "open at level 20" text if
        // the function is open, and the not-open text if it is not.
        bool isGray = (lv > UserInfoModel.inst.Lv || lv == -1);
        Transform condition = btn.transform.Find("Conditions");
        if (isGray)
        {
            color = Color.black;
            if (null != condition)
            {
                if (!funopenData.isOpen)
                {
                    condition.Find("openlv").GetComponent<UILabel>().text = Lang.get("openFunNotOpenInMainUI");
                }
                else
                {
                    condition.Find("openlv").GetComponent<UILabel>().text = Lang.get("openFunNotOpenByLvInMainUI",lv.ToString());
                }
            }
        }
        if (null != condition)
        {
            if (!isGray)
            {
                // Once a function is reached, its Conditions child is destroyed for good. Later
                // calls find it null and only set the icon colour.
                DestroyImmediate(condition.gameObject);
            }
        }
        btn.transform.Find("Label/Sprite").GetComponent<UIBasicSprite>().color = color;
    }

    /// <summary>
    /// Sets up the VIP gift button. If the function is not open it returns. Otherwise it offers the
    /// lowest bought-to level whose gift is unbought, and failing that the next VIP level's gift.
    /// The button hides when no next level exists.
    /// </summary>
    public void ChangeVipGiftBag(params object[] s)
    {
        bool isReChange = false;
        int vip = UserInfoModel.inst.vip;

        bool isZero = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.VipGiftBag, mVipGiftBag.gameObject);
        if (!isZero) return;

        if (vip > 0)
        {
            for (int i = 1; i <= vip; i++)
            {
                if (!VipModel.Inst.CheckVipGiftIsBuy(i.ToString()))//未购买 显示礼包按钮
                {
                    VipConfig vipUnlock = GameConfig.get<VipConfig>(i.ToString());
                    isReChange = true;
                    // break right after this keeps the shared loop variable i at the level found,
                    // so the click opens that level. For example, at vip 3 with gifts 1 and 2
                    // bought, it opens level 3.
                    mVipGiftBag.OnClickCallback = (go) =>
                    {
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1, i);
                    };
                    ChangeItem(vipUnlock.MainIcon);
                    mVipGiftBag.gameObject.SetActive(true);
                    // The red point shows when giftCost[1] is within the user's RMB.
                    mVipGiftBag.transform.Find("point").gameObject.SetActive(vipUnlock.giftCost[1] <= UserInfoModel.inst.RMB);
                    break;
                }
            }
        }


        if (!isReChange)
        {
            mVipGiftBag.transform.Find("point").gameObject.SetActive(false);
            // If the VipConfig table has 16 rows, this is 15: vip 14 offers level 15, and vip 15
            // hides the button.
            int vipConfigCount = GameConfig.getConfig<VipConfig>().Count - 1;
            if (vip < vipConfigCount)
            {
                int nextVip = vip + 1;
                VipConfig vipUnlock = GameConfig.get<VipConfig>(nextVip.ToString());
                mVipGiftBag.OnClickCallback = (go) =>
                {
                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1, nextVip);
                };
                ChangeItem(vipUnlock.MainIcon);
                mVipGiftBag.gameObject.SetActive(true);
            }
            else mVipGiftBag.gameObject.SetActive(false);
        }

        mFirst.Reposition();
    }

    /// <summary>
    /// iconArr[0] is the sprite name and iconArr[1] the label text. The sprite is also set as
    /// normalSprite so that the button's state changes keep this icon.
    /// </summary>
    private void ChangeItem(string[] iconArr)
    {
        UISprite vipIcon = mVipGiftBag.GetComponent<UISprite>();
        FUILabel vipName = mVipGiftBag.transform.Find("font").GetComponent<FUILabel>();
        vipIcon.spriteName = iconArr[0];
        vipIcon.MakePixelPerfect();
        vipName.text = iconArr[1];
        mVipGiftBag.normalSprite = iconArr[0];
    }

    private void CheckLoginActivity(params object[] msg)
    {
        bool show = LoginActivityModel.inst.OnIsActivityOver();

        if (show)
        {
            ChangeMainUIShowIcon();
        }

        // The early return skips the grid reposition when visibility has not changed.
        // ChangeMainUIShowIcon still runs whenever show is true.
        if (mLoginActivity.gameObject.activeSelf == show) return;
        mLoginActivity.gameObject.SetActive(show);

        mFirst.Reposition();
    }

    private void CheckKikiActivity(params object[] args)
    {
        // The button shows only when the function is open and the model's activity check passes.
        // The grid is repositioned every time.
        bool show = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.KikiActivity) && KikiPrankModel.inst.CheckActivityOpenOrOver();
        KikiPrankBtn.gameObject.SetActive(show);
        mFirst.Reposition();
    }

    //周年系列活动统一处理
    private void CheckAnniversary(params object[] args)
    {
        // Handler for both anniversary activities. It refreshes the moods-king button first, then
        // the snowman one.
        CheckAnniversaryMoodsKing();
        CheckAnniversaryCake();
    }

    //周年庆 雪人活动
    private void CheckAnniversaryCake(params object[] args)
    {
        AnniversarySnowmanModel model = AnniversarySnowmanModel.inst;
        bool show = model.IsOpen();
        // The grid is flagged for reposition only when the button shows, and then the red point
        // follows CheckRedPoint.
        mAnniversaryCake.gameObject.SetActive(show);
        if (show)
        {
            mAnniversaryCake.transform.Find("point").gameObject.SetActive(model.CheckRedPoint());
            mFirst.repositionNow = true;
        }
    }

    //周年庆 最强主角心情王者
    private void CheckAnniversaryMoodsKing(params object[] args)
    {
        AnniversaryMoodsKingModel model = AnniversaryMoodsKingModel.inst;
        bool show = model.IsOpen;
        // Same as the snowman check, with model.IsOpen for visibility and CheckRed for the point.
        mAnniversaryMoodsKingBtn.gameObject.SetActive(show);
        if (show)
        {
            mAnniversaryMoodsKingBtn.transform.Find("point").gameObject.SetActive(model.CheckRed());
            mFirst.repositionNow = true;
        }
    }

    private void OnClickAnniversaryMoodsKing(GameObject obj)
    {
        GlobalEvent.dispatch(eEventName.AnniversaryMoodsKingShow);
    }
}
