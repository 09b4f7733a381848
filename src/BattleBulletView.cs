/*
 * Renders a battle Bullet in the scene. create spawns a named object under the scene root and adds
 * the bullet's view script to it. Start subscribes to the bullet's hit-enemy event and loads its
 * flight effect asynchronously, and Update moves the object to the bullet's logical x/y and angle.
 * onLoadEffectComplete attaches the configured effect under the bullet, and onHitEnemy plays
 * per-hit effects and sounds on the struck role. Two private walkers gather trail components below
 * a transform, so trails can be paused while the effect is copied and reset afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

public class BattleBulletView : SceneObject
{
    protected Bullet mBullet;
    protected BattleRoleView mLockTarget;
    protected BattleRoleView mRole;
    public EffectScript Effect { get; private set; }

    /// <summary>
    /// 创建一个子弹视图对象
    /// </summary>
    /// <param name="bullet"></param>
    /// <returns></returns>
    public static BattleBulletView create(Bullet bullet)
    {
        // Looks up the firing role's view; the third argument is true when the bullet's scene has
        // no SceneScript. Without a view, no object is made and null is returned.
        BattleRoleView roleView = GameUtils.GetRoleViewByUid(bullet.Role.Data.Uid, -1, bullet.Scene.SceneScript == null);
        if (null == roleView)
        {
            Log.warning("cannot find role", bullet.DB.id, bullet.Role.Data.Sid);
            return null;
        }
        GameObject go = new GameObject();
        Vector3 pos = Vector3.zero;
        pos = new Vector3(bullet.Pos.x, bullet.Pos.y, roleView.transform.position.z);
        Quaternion ang = Quaternion.Euler(new Vector3(0, 0, bullet.Angle));
        // Instantiates a copy of the empty helper object at the bullet's x/y. Its z comes from the
        // role's view and its rotation about z from the bullet angle. The helper is destroyed
        // right after.
        GameObject obj = Object.Instantiate(go, pos, ang);
        obj.name = "Bullet->" + bullet.DB.id + ", " + bullet.Role.Data.Uid;
        obj.transform.setParent(BattleSceneManager.inst.SceneObjectRoot, false);
        Object.Destroy(go);
        // Adds the component type named by bullet.DB.ViewScript, which must derive from
        // BattleBulletView or the cast gives null. mBullet is set straight away, before Unity
        // calls Start on the new component.
        BattleBulletView battleBulletView = GameUtils.AddScript(obj, bullet.DB.ViewScript) as BattleBulletView;
        battleBulletView.mBullet = bullet;

        return battleBulletView;
    }

    protected override void Start()
    {
        base.Start();

        // Dispose removes this handler, but only while the bullet is not yet disposed.
        mBullet.AddEvent(BattleDef.eEvent.BBE_HIT_ENEMY, onHitEnemy);
        mRole = BattleSceneManager.inst.GetRoleViewByUid(mBullet.Role.Data.Uid);

        //播放飞行效果
        BattleSkillEffectConfig battleSkillEffectConfig = Config.get<BattleSkillEffectConfig>(mBullet.DB.id);

        // The flight effect loads only when three things hold: the shooter's view exists, the
        // config names a bulletEffect, and the debug flag does not hide effects.
        if (mRole != null && !battleSkillEffectConfig.bulletEffect.IsNullOrEmpty())
        {
            if (!TestDebugView.isHideBattleEffect)
            {
                // bulletEffect has the form effect+key. The first part gives the asset path and
                // the second the entry to pull from the loaded link tool, so both parts must be
                // present.
                string[] effectNames = battleSkillEffectConfig.bulletEffect.Split('+');
                string path = Paths.getEffectPath(effectNames[0]);
                SceneCacheObject.get<InspectorEffectLinkTool>(path, (InspectorEffectLinkTool link) =>
                {
                    // When the asset is in the cache pool, this bullet's object is recorded as one
                    // of its references.
                    CacheInfoData info = AssetsCachePool.GetFromCache(path);
                    if (info != null)
                        info.GameObjRefList.Add(gameObject);
                    onLoadEffectComplete(link, effectNames[1]);
                });
            }
        }

        if (mBullet.LockTarget != null)
        {
            mLockTarget = BattleSceneManager.inst.GetRoleViewByUid(mBullet.LockTarget.Data.Uid);

            if (null != mLockTarget && null != mRole)
            {
                mMaxLockTargetDis = mLockTarget.transform.distance(mRole.transform);
            }
        }
    }
    //-------------------------------------------------------------------------
    protected virtual void onLoadEffectComplete(InspectorEffectLinkTool effectLinkTool, string key)
    {
        if (mBullet == null || effectLinkTool == null)
            return;
        // Tries the entry for the bullet's current facing first, then the opposite facing. If both
        // are missing, an error is logged and no effect is attached.
        InspectorDictionaryEx.DicValue temp = effectLinkTool.DicGet(key, mBullet.DirForward);
        if (temp == null)
            temp = effectLinkTool.DicGet(key, !mBullet.DirForward);
        BattleSkillEffectConfig battleSkillEffectConfig = Config.get<BattleSkillEffectConfig>(mBullet.DB.id);
        if (temp == null || temp.Transf == null)
        {
            Log.error("Effect Error, cannot find : ", battleSkillEffectConfig.bulletEffect);
            return;
        }

        // Trails on the template are switched off before the copy is made: Unity TrailRenderers
        // are disabled and emitters stop emitting. The Trail subclass is left as it is.
        List<TrailRenderer> renderers = GetTrailRenderer(temp.Transf);
        foreach (var renderer in renderers)
            renderer.enabled = false;

        List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base> trailRenderers = GetTrailBase(temp.Transf);
        foreach (var trail in trailRenderers)
        {
            if (trail is PigeonCoopToolkit.Effects.Trails.Trail)
            {
                continue;
            }
            trail.Emit = false;
        }


        // addChild places an InspectorEffect from the template under this bullet. The script it
        // names is added and initialized with the shooter's view, and Effect keeps it for Dispose.
        InspectorEffect effect = temp.Transf.gameObject.GetComponent<InspectorEffect>().addChild<InspectorEffect>(transform);
        Effect = GameUtils.AddScript(effect.gameObject, effect.EffectScript.Trim()) as EffectScript;
        Effect.Init(effect, mRole);

        // Emitters on the new copy are switched back on, again skipping the Trail subclass.
        List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base> trailsTemp = GetTrailBase(effect.transform);
        foreach (var trail in trailsTemp)
        {
            if (trail is PigeonCoopToolkit.Effects.Trails.Trail)
            {
                continue;
            }
            trail.Emit = true;
        }

        // Unity TrailRenderers on the copy stay off until the end of this frame.
        StartCoroutine(SetTrailActive(effect.transform));

        // 播放子弹飞行音效
        Audio.PlaySound(battleSkillEffectConfig.bulletAudio);
    }

    /// <summary>
    /// Waits for the end of the frame, then enables every TrailRenderer under trans and clears its
    /// recorded points. Each trail then starts from wherever the object is at that moment.
    /// </summary>
    private IEnumerator SetTrailActive(Transform trans)
    {
        yield return new WaitForEndOfFrame();
        List<TrailRenderer> _trails = GetTrailRenderer(trans);
        for (int i = 0; i < _trails.Count; i++)
        {
            _trails[i].enabled = true;
            _trails[i].Clear();
        }
    }

    /// <summary>
    /// args[1] must be the BattleRole that was hit. The hit effect and sound are chosen by hit
    /// count and clamped to the last entry. With three entries, HurtCount 0 and 1 pick entries 0
    /// and 1, and HurtCount 2 or more picks entry 2.
    /// </summary>
    protected virtual void onHitEnemy(object[] args)
    {
        if (mBullet == null || mBullet.IsDispose) return;
        BattleRole role = (BattleRole)args[1];

        BattleRoleView roleView = BattleSceneManager.inst.GetRoleViewByUid(role.Data.Uid, role.BirthCamp);
        BattleSkillEffectConfig battleSkillEffectConfig = Config.get<BattleSkillEffectConfig>(mBullet.DB.id);
        if (battleSkillEffectConfig.bulletHitEnemyEffect.Length > 0)
        {
            string buletHitEnemyEffect;
            if (mBullet.HurtCount + 1 >= battleSkillEffectConfig.bulletHitEnemyEffect.Length)
                buletHitEnemyEffect = battleSkillEffectConfig.bulletHitEnemyEffect[battleSkillEffectConfig.bulletHitEnemyEffect.Length - 1];
            else
                buletHitEnemyEffect = battleSkillEffectConfig.bulletHitEnemyEffect[mBullet.HurtCount];
            if (null != roleView && null != roleView.Effect)
            {
                // The effect plays on the struck role's view and is shifted by that role's
                // PointOffsetBulletHit x and y.
                GameObject go = roleView.Effect.PlayEffect(buletHitEnemyEffect);
                // 播放不判断朝向确定
                go.transform.position += new Vector3(roleView.BattleRole.Data.DB.PointOffsetBulletHit[0], roleView.BattleRole.Data.DB.PointOffsetBulletHit[1]);
            }
        }
        if (battleSkillEffectConfig.bulletHitEnemyAudio.Length > 0)
        {
            string bulletHitEnemyAudio;
            if (mBullet.HurtCount + 1 >= battleSkillEffectConfig.bulletHitEnemyAudio.Length)
                bulletHitEnemyAudio = battleSkillEffectConfig.bulletHitEnemyAudio[battleSkillEffectConfig.bulletHitEnemyAudio.Length - 1];
            else
                bulletHitEnemyAudio = battleSkillEffectConfig.bulletHitEnemyAudio[mBullet.HurtCount];
            Audio.PlaySound(bulletHitEnemyAudio);
        }
    }

    protected override void Update()
    {
        base.Update();
        // With a locked target and a bulletSpeed of 999 or more, depth follows the target's z.
        // Otherwise it follows the shooter's z, when both the bullet and the shooter view exist.
        // Rotation always mirrors the bullet angle.
        if (mLockTarget != null && mBullet.DB.bulletSpeed >= 999)
            transform.position = new Vector3(mBullet.Pos.x, mBullet.Pos.y, mLockTarget.transform.position.z);
        else if (mBullet != null && null != mRole)
            transform.position = new Vector3(mBullet.Pos.x, mBullet.Pos.y, mRole.transform.position.z);

        transform.eulerAngles = new Vector3(0, 0, mBullet.Angle);
    }

    public override void Dispose()
    {
        // Unity's overloaded equality reports a destroyed component as null.
        if (this == null)
            return;

        // While the scene's GameOverDefeatCamp is -1, an effect with a positive DestroyTime moves
        // to the bullet's parent instead of staying under this object.
        if (BattleSceneManager.inst.Scene.GameOverDefeatCamp == -1)
        {
            //有子弹特效但是子弹已经销毁的不要处理，去掉这个 不然会出现弹道拖尾
            if (Effect != null && Effect.EffectArgs.DestroyTime > 0)
            {
                Effect.transform.setParent(transform.parent, false);
            }
        }

        // The event is unsubscribed only while the bullet is still live. The references are
        // dropped after base.Dispose.
        if (mBullet != null && !mBullet.IsDispose)
            mBullet.RemoveEvent(BattleDef.eEvent.BBE_HIT_ENEMY, onHitEnemy);
        base.Dispose();
        mBullet = null;
        Effect = null;
    }

    /// <summary>
    /// Walks all descendants of trans depth first without recursion and collects each
    /// TrailRenderer_Base; trans itself is not checked. hashSet marks visited children. cur steps
    /// into the first unvisited child that has children, and climbs to its parent once its last
    /// child is visited. The walk ends when cur reaches trans's parent, or at once if trans has no
    /// children. For a root with children A (which has child A1) and B, the visiting order is A,
    /// A1, B.
    /// </summary>
    private List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base> GetTrailBase(Transform trans)
    {
        List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base> result = new List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base>();
        HashSet<Transform> hashSet = new HashSet<Transform>();

        Transform cur = trans;
        while (cur != null)
        {
            for (int i = 0; i < cur.childCount; i++)
            {
                if (hashSet.Contains(cur.GetChild(i)))
                {
                    if (i + 1 < cur.childCount)
                    {
                        continue;
                    }
                    else
                    {
                        cur = cur.parent;
                        break;
                    }
                }
                else
                {
                    var trail = cur.GetChild(i).GetComponent<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base>();
                    if (trail != null) result.Add(trail);
                    hashSet.Add(cur.GetChild(i));
                    if (cur.GetChild(i).childCount != 0)
                    {
                        cur = cur.GetChild(i);
                        break;
                    }
                    else
                    {
                        if (hashSet.Contains(cur.GetChild(i)) && i + 1 >= cur.childCount)
                        {
                            cur = cur.parent;
                            break;
                        }
                    }
                }
            }
            if (cur == trans.transform.parent || (cur == trans.transform && trans.childCount == 0))
                cur = null;
        }
        return result;
    }

    /// <summary>
    /// Does the same walk as GetTrailBase but collects Unity TrailRenderer components instead.
    /// </summary>
    private List<TrailRenderer> GetTrailRenderer(Transform trans)
    {
        List<TrailRenderer> result = new List<TrailRenderer>();
        HashSet<Transform> hashSet = new HashSet<Transform>();

        Transform cur = trans;
        while (cur != null)
        {
            for (int i = 0; i < cur.childCount; i++)
            {
                if (hashSet.Contains(cur.GetChild(i)))
                {
                    if (i + 1 < cur.childCount)
                    {
                        continue;
                    }
                    else
                    {
                        cur = cur.parent;
                        break;
                    }
                }
                else
                {
                    var trail = cur.GetChild(i).GetComponent<TrailRenderer>();
                    if (trail != null) result.Add(trail);
                    hashSet.Add(cur.GetChild(i));
                    if (cur.GetChild(i).childCount != 0)
                    {
                        cur = cur.GetChild(i);
                        break;
                    }
                    else
                    {
                        if (hashSet.Contains(cur.GetChild(i)) && i + 1 >= cur.childCount)
                        {
                            cur = cur.parent;
                            break;
                        }
                    }
                }
            }
            if (cur == trans.transform.parent || (cur == trans.transform && trans.childCount == 0))
                cur = null;
        }
        return result;
    }

    /// <summary>
    /// Start sets this to the distance between the shooter's and the locked target's transforms
    /// when both views exist; otherwise it stays 1.
    /// </summary>
    private float mMaxLockTargetDis = 1f;
}
