/*
 * Pools NumberTipsItem clones under Content/root and animates them as floating combat numbers.
 * ShowTips takes an args array of tip type, world position and value, picks a camera to project
 * the position into UI space, and starts a coroutine for that type. Each coroutine claims a pooled
 * item through getFromCache and initItem, tweens it upward while fading it, and hides it again
 * after half a second. An item counts as free while its localScale.x is zero, and mClaimIds lets a
 * delayed hide skip an item that was recycled for a newer tip in the meantime. Camera-move events
 * from the battle scene hide all tips at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

public class NumberTipsView : BaseView {

    /// <summary>
    /// Template cloned for every pooled item; it is never placed in mCache itself.
    /// </summary>
    public NumberTipsItem UI_Label;//飘出预置物
    /// <summary>
    /// Pool of clones; a clone is free when its localScale.x is zero.
    /// </summary>
    List<NumberTipsItem> mCache;
    /// <summary>
    /// Counter per item, raised on each claim in initItem; a pending hide only applies while the
    /// counter still matches.
    /// </summary>
    Dictionary<NumberTipsItem, int> mClaimIds = new Dictionary<NumberTipsItem, int>();
    /// <summary>
    /// Camera used to project world positions; ShowTips may replace it on any call.
    /// </summary>
    Camera mCamera;

    Transform m_root;

    protected override void Awake() {
        base.Awake();
        CloseAllViewButMe = true;
        mCache = new List<NumberTipsItem>();
        m_root = transform.Find("Content/root");
        // The NumberTipsItem component is added at runtime to the labelAnim child, and clones made
        // from it by Instantiate carry it along.
        UI_Label = transform.Find("Content/labelAnim").gameObject.AddComponent<NumberTipsItem>();
        // Pool filling is tied to entering a battle scene, not to Awake.
        AddEventListenerTarget(BattleSceneManager.inst, eBattleSceneManagerEvent.EnterScene, onEnterScene);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Listeners are attached only if a battle scene already exists when the view is shown, and
        // DelayRun defers the registration.
        if (BattleSceneManager.inst.Scene != null)
        {
            DelayRun(delegate() {
                // Both the start and the end of a role camera move call the same handler, which
                // hides every pooled tip.
                AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.ROLecameraStartMove, onRoleSuperSkillEnd);
                AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.ROLecameraEndMove, onRoleSuperSkillEnd);
            });
        }
    }

    void onRoleSuperSkillEnd(params object[] args) {
        for (int i = 0; i < mCache.Count; i++) {
            mCache[i].OnHideTips();
        }
    }

    void onEnterScene(object[] args) {
        // Fills the pool up to 40 clones; the count check stops a repeated scene entry from
        // growing it past that. Each clone starts at zero scale, which marks it free.
        for (int i = 0; i < 40; i++) {
            if (null != UI_Label && mCache.Count < 40) {
                NumberTipsItem clone = UnityEngine.Object.Instantiate(UI_Label);
                clone.gameObject.name = "item : " + mCache.Count;
                Utils.setParent(clone.transform, m_root);
                clone.transform.localScale = Vector3.zero;
                mCache.Add(clone);
            }
        }
    }

    void onShowSkillBanner(object[] args)
    {
        BattleRoleView roleView = args[0] as BattleRoleView;
        // Switches projection to the camera tagged EffectCamera when one exists.
        GameObject cameraObj = GameObject.FindWithTag("EffectCamera");
        if (cameraObj != null)
            mCamera = cameraObj.GetComponent<Camera>();
    }

    void onRoleStopSkillRelease(object[] args) {
        SkillData data = args[1] as SkillData;
        // Only skills with a non-empty effectBanner switch projection back to the battle main
        // camera.
        if (data == null || data.baseData.effectBanner.Length <= 0)
            return;
        mCamera = BattleSceneManager.inst.MainCamera.GetComponent<Camera>();
    }

    protected override void Start() {
        base.Start();
        // Keeps the template itself hidden; only its clones are shown.
        if (null != UI_Label && null != gameObject) {
            UI_Label.transform.localScale = Vector3.zero;
        }
    }

    NumberTipsItem getFromCache() {
        // Takes the first clone in list order whose x scale is zero.
        NumberTipsItem item = mCache.Find(delegate(NumberTipsItem a) {
            return (a.transform.localScale.x == 0); 
        });

        if (item == null) {
            // With no free clone the pool grows by one until it holds 41 (40 prefilled plus one).
            // After that the oldest entry is moved to the end and reused even while still
            // animating; initItem raises its claim id, so the old coroutine will not hide it.
            if (mCache.Count > 40) {
                item = mCache[0];
                mCache.RemoveAt(0);
                mCache.Add(item);
            }
            else {
                item = UnityEngine.Object.Instantiate<NumberTipsItem>(UI_Label);
                item.gameObject.name = "item : " + mCache.Count;
                Utils.setParent(item.transform, m_root);
                mCache.Add(item);
            }           
        }
        return item;
    }

    void onComplete(object args)
    {
        // Tween callbacks pass the item as the argument; any argument that is not an item is
        // ignored.
        NumberTipsItem label = args as NumberTipsItem;
        if (null != label)
            label.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Frees the item only if it has not been claimed again since claimId was taken.
    /// </summary>
    void completeIfClaimed(NumberTipsItem item, int claimId)
    {
        int current;
        // After OnClearItem empties the dictionary no entry exists, so coroutines still waiting do
        // nothing.
        if (mClaimIds.TryGetValue(item, out current) && current == claimId)
            onComplete(item);
    }


    public void ShowTips(object[] args) {

        // A debug switch suppresses all tips.
        if (TestDebugView.isHideNumberTips)
            return;

        // The camera is looked up again when none is cached, or when a battle super-skill scene is
        // active and the cached camera is not tagged EffectCamera. The EffectCamera is preferred,
        // with the battle main camera as fallback.
        if (mCamera == null || (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SuperSkillScene != null && mCamera.tag != "EffectCamera"))
        {
            GameObject cameraObj = GameObject.FindWithTag("EffectCamera");
            if (cameraObj != null)
                mCamera = cameraObj.GetComponent<Camera>();
            if (mCamera == null && BattleSceneManager.inst.MainCamera != null)
                mCamera = BattleSceneManager.inst.MainCamera.GetComponent<Camera>();
        }
        // During a story scene the lookup runs on every call and overrides the battle choice.
        if (StorySceneManager.inst != null && StorySceneManager.inst.Scene != null) {
            GameObject cameraObj = GameObject.FindWithTag("EffectCamera");
            if (cameraObj != null)
                mCamera = cameraObj.GetComponent<Camera>();

            if (mCamera == null && StorySceneManager.inst.MainCamera != null)
                mCamera = StorySceneManager.inst.MainCamera.GetComponent<Camera>();
        }
        // Without any camera the tip is dropped, since its position cannot be projected.
        if (mCamera == null)
            return;
        // args[0] is the tip type and args[1] a world-space Vector3; for valued types args[2] is a
        // number read through Utils.ObjToInt.
        eNumberTipsShowType type = (eNumberTipsShowType)args[0];

        if (type == eNumberTipsShowType.Dodge) {
            Vector3 pos = (Vector3)args[1];

            pos = GameUtils.toUICameraPos(mCamera, pos);
            StartCoroutine(showDodge(pos));
        }

        if (type == eNumberTipsShowType.ImmunityPhysical || type == eNumberTipsShowType.ImmunityMagic) {
            Vector3 pos = (Vector3)args[1];

            pos = GameUtils.toUICameraPos(mCamera, pos);
            StartCoroutine(showImmunity(pos, type));

        }else if (type == eNumberTipsShowType.BloodRate)
        {
            Vector3 pos = (Vector3)args[1];
            // BloodRate and DamageBack project through screen space into the UI camera's world
            // space with z forced to 0, instead of using GameUtils.toUICameraPos.
            pos = mCamera.WorldToScreenPoint(pos);
            pos = UICamera.currentCamera.ScreenToWorldPoint(pos);
            pos.z = 0;
            StartCoroutine(showBloodRate(pos, Utils.ObjToInt(args[2])));

        }else if (type == eNumberTipsShowType.DamageBack)
        {
            Vector3 pos = (Vector3)args[1];
            pos = mCamera.WorldToScreenPoint(pos);
            pos = UICamera.currentCamera.ScreenToWorldPoint(pos);
            pos.z = 0;
            // The value is negated and the tip starts 30 units higher through the offset: 120
            // becomes -120, which getHead prints after the localized prefix as "-120".
            StartCoroutine(showDamageBack(pos, -Utils.ObjToInt(args[2]), new Vector3(0, 30)));
        }
        else if (type == eNumberTipsShowType.Block)
        {
            // Block tips return here without showing anything.
            return;
        }else if (type == eNumberTipsShowType.Hurt) {
            Vector3 va = (Vector3)args[1];
            Vector3 vb = new Vector3(va.x, va.y, va.z);
            vb = GameUtils.toUICameraPos(mCamera, vb);
            // Hurt and Crit values are negated, so a damage of 85 is shown as -85.
            StartCoroutine(showHurt(vb, -Utils.ObjToInt(args[2])));
        }
        else if (type == eNumberTipsShowType.Crit) {
            Vector3 va = (Vector3)args[1];
            va = GameUtils.toUICameraPos(mCamera, va);
            StartCoroutine(showCrit(va, -Utils.ObjToInt(args[2])));
        }
        else if (type == eNumberTipsShowType.Heal || type == eNumberTipsShowType.WordHp) {
            // Zero heal values produce no tip; the Xp branch below does the same.
            if (Utils.ObjToInt(args[2]) == 0) {
                return;
            }
            Vector3 pos = GameUtils.toUICameraPos(mCamera, (Vector3)args[1]);
            StartCoroutine(showHeal(type, pos, Utils.ObjToInt(args[2])));
        }
        else if (type == eNumberTipsShowType.Xp || type == eNumberTipsShowType.WordXp) {
            if (Utils.ObjToInt(args[2]) == 0) {
                return;
            }
            Vector3 pos = (Vector3)args[1];
            pos = GameUtils.toUICameraPos(mCamera, pos);
            StartCoroutine(showXp(type, pos, Utils.ObjToInt(args[2])));
        }
        else if (type == eNumberTipsShowType.ShowSuperSkillPropChange) {
            // Zero is filtered out here, so showSuperSkillPropChange only receives nonzero values.
            if (Utils.ObjToInt(args[2]) == 0) {
                return;
            }
            Vector3 pos = GameUtils.toUICameraPos(mCamera, (Vector3)args[1]);
            showSuperSkillPropChange(pos, Utils.ObjToInt(args[2]));
        }
    }

    void showSuperSkillPropChange(Vector3 pos, int v) {
        // Positive changes reuse the heal tip and negative ones the hurt tip, with no negation:
        // -40 shows as -40.
        if (v >= 0) {
            StartCoroutine(showHeal(eNumberTipsShowType.Heal, pos, v));
        }else {
            StartCoroutine(showHurt(pos, v));
        }
    }

    IEnumerator showHurt(Vector3 pos, int v) {
        NumberTipsItem item = getFromCache();
            // Ends the coroutine without a tip if no item was obtained.
            if (item == null) yield break;
            Vector3 toPos = initItem(item, pos);
            // Read right after initItem raised it, so this is the id of the current claim.
            int claimId = mClaimIds[item];
            item.show(eNumberTipsShowType.Hurt, v);
            // Fades from opaque to transparent over one second, while the item moves to toPos in
            // half a second and grows from 0.2 to full scale in 0.2 seconds.
            TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
            iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete));
            iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
            // The half-second wait matches the move; the hide then goes through completeIfClaimed,
            // so an item reclaimed in the meantime stays visible.
            yield return new WaitForSeconds(0.5f);
            completeIfClaimed(item, claimId);

    }

    IEnumerator showCrit(Vector3 pos, int v) {
        NumberTipsItem item = getFromCache();
            if (item == null) yield break;
            Vector3 toPos = initItem(item, pos);
            int claimId = mClaimIds[item];
            item.show(eNumberTipsShowType.Crit, v);
            // Crit fades over two seconds, moves for one second and grows to 1.2 scale, but this
            // coroutine still hides it after half a second.
            TweenAlpha.Begin(item.gameObject, 2, 0f).from = 1f;
            iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
            iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "time", 0.2f, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.5f);
            completeIfClaimed(item, claimId);
    }

    IEnumerator showHeal(eNumberTipsShowType type, Vector3 pos, int v) {
        NumberTipsItem item = getFromCache();
            if (item == null) yield break;
            Vector3 toPos = initItem(item, pos);
            int claimId = mClaimIds[item];
            item.show(type, v);
            TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
            iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
            iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);
            completeIfClaimed(item, claimId);
    }

    IEnumerator showXp(eNumberTipsShowType type, Vector3 pos, int v) {
        NumberTipsItem item = getFromCache();
            if (item == null) yield break;
            Vector3 toPos = initItem(item, pos);
            int claimId = mClaimIds[item];
            item.show(type, v);
            TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
            iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
            iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);
            completeIfClaimed(item, claimId);
    }

    IEnumerator showBlock(Vector3 pos, Vector3 offset) {
        NumberTipsItem item = getFromCache();
        if (item == null) yield break;
        // The offset is added in local space after the item is placed at pos.
        Vector3 toPos = initItem(item, pos, offset);
        int claimId = mClaimIds[item];
        item.show(eNumberTipsShowType.Block, 0);
        TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
        iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
        iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        completeIfClaimed(item, claimId);
    }

    IEnumerator showBloodRate(Vector3 pos, int v)
    {
        NumberTipsItem item = getFromCache();
        if (item == null) yield break;
        Vector3 toPos = initItem(item, pos);
        int claimId = mClaimIds[item];
        // The label shows the localized blood-rate text followed by the signed value from getHead.
        item.show(eNumberTipsShowType.BloodRate, v);
        TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
        iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
        iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        completeIfClaimed(item, claimId);
    }

    IEnumerator showDamageBack(Vector3 pos, int v, Vector3 offset)
    {
        NumberTipsItem item = getFromCache();
        if (item == null) yield break;
        Vector3 toPos = initItem(item, pos, offset);
        int claimId = mClaimIds[item];
        item.show(eNumberTipsShowType.DamageBack, v);
        TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
        iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
        iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        completeIfClaimed(item, claimId);
    }

    IEnumerator showDodge(Vector3 pos) {
        NumberTipsItem item = getFromCache();
        if (item == null) yield break;
        Vector3 toPos = initItem(item, pos);
        int claimId = mClaimIds[item];
        // Dodge and immunity pass 0 because their labels show fixed or looked-up text instead of
        // the value.
        item.show(eNumberTipsShowType.Dodge, 0);
        TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
        iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
        iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        completeIfClaimed(item, claimId);
    }

    IEnumerator showImmunity(Vector3 pos, eNumberTipsShowType type) {
        NumberTipsItem item = getFromCache();
        if (item == null) yield break;
        Vector3 toPos = initItem(item, pos);
        int claimId = mClaimIds[item];
        item.show(type, 0);
        TweenAlpha.Begin(item.gameObject, 1f, 0f).from = 1f;
        iTween.MoveTo(item.gameObject, iTween.Hash("position", toPos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "f_oncomplete", (CallBack<object>)onComplete, "f_oncompleteargs", item));
        iTween.ScaleTo(item.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        completeIfClaimed(item, claimId);
    }

    Vector3 initItem(NumberTipsItem item, Vector3 pos, Vector3 offset = default(Vector3)) {

        // pos is a world position; the offset is added afterward in the parent's local space.
        item.transform.position = pos;

        item.transform.localPosition += offset;

        Vector3 toPos = item.transform.localPosition;
        // The target drifts horizontally by an integer from -10 to 9 and rises by 2 to 4 times a
        // value from 10 to 11, i.e. 20 to 44 units; for example 3 × 10.5 gives 31.5.
        toPos.x += UnityEngine.Random.Range(-10, 10);
        float y = UnityEngine.Random.Range(2, 5) * UnityEngine.Random.Range(10f, 11f);
        toPos.y += y;

        // The non-zero scale marks the item as taken for getFromCache.
        item.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        int claimId;
        // A first claim reads 0 and stores 1; each later claim adds one.
        mClaimIds.TryGetValue(item, out claimId);
        mClaimIds[item] = claimId + 1;
        return toPos;
    }
    public void OnClearItem()
    {
        // Clearing the list and the ids drops every reference, and Utils.clearChild then handles
        // the clones under m_root, so later tips create fresh clones.
        if(mCache != null)
            mCache.Clear();
        mClaimIds.Clear();
        if(m_root != null)
            Utils.clearChild(m_root);

    }
}
