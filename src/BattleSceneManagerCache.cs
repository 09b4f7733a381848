/*
 * Preloads the role models and effect prefabs a battle scene needs, so they are in the asset cache
 * before the fight starts, and reports progress through InitSceneProgress events. StartCache adds
 * up a progress total from the role, effect and extra-role counts. It then starts a chain of
 * coroutines: cacheRole for the player's side, cacheRole again for the enemy side, then
 * cacheEffect, each started from the last load callback of the step before. Every loaded entry
 * gets CacheRefGo added to its reference list, and the chain ends in cacheComplete, which hands
 * control back to the scene manager. CacheCompanyIndex limits which first-level role groups are
 * walked, and ExitScene resets it along with CacheRefGo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;


public class BattleSceneManagerCache
{
    public BattleSceneManager BSMng;

    /// <summary>
    /// Cleared at the start of each role pass; when caching completes, each entry is disposed with
    /// Dispose(false).
    /// </summary>
    private List<AssetsData> mTempCacheAssetsData;
    /// <summary>
    /// -1 walks every first-level group in the role arrays. Any value of 0 or more limits counting,
    /// role caching and effect gathering to that one index. ExitScene puts it back to -1.
    /// </summary>
    public int CacheCompanyIndex = -1;
    /// <summary>
    /// Holder added to the reference list of each loaded cache entry; StartCache replaces it and
    /// ExitScene destroys it.
    /// </summary>
    public GameObject CacheRefGo;

    /// <summary>
    /// Extra roles cached alongside the scene roles. Only the first cacheRole pass records them,
    /// and their skills are scanned for effects as well.
    /// </summary>
    public List<BattleSystem.BattleRoleData> OtherCacheList;

    public BattleSceneManagerCache()
    {
        mTempCacheAssetsData = new List<AssetsData>();
        BSMng = BattleSceneManager.inst;
    }

    /// <summary>
    /// Appends the role's id to list and its skin to skins. It then appends the id of every unit
    /// the role's skills or the role itself can summon, repeated by each summon's number; a wave
    /// config is flattened across all its waves. For example, a skill summoning two of one id adds
    /// that id twice. A null role adds nothing. Both lists are read later by index, so entry i of
    /// skins belongs to entry i of list.
    /// </summary>
    public void recordRole(BattleSystem.BattleRoleData roleData, List<string> list, ref List<string> skins)
    {
        if (roleData == null) return;
        list.Add(roleData.DB.id);
        skins.Add(roleData.Skin);
        foreach (BattleSkillData item in roleData.Skills)
        {
            if (item == null) continue;
            // Only skills that have a summon config, looked up by the skill's id, add extra ids.
            BattleSkillSummonConfig battleSkillSummonConfig = Config.get<BattleSkillSummonConfig>(item.DB.id);
            if (battleSkillSummonConfig != null)
            {
                if (battleSkillSummonConfig.wave)
                {
                    for (int i = 0; i < battleSkillSummonConfig.waveConfig.Length; i++)
                    {
                        for (int j = 0; j < battleSkillSummonConfig.waveConfig[i].summons.Length; j++)
                        {
                            for (int k = 0; k < battleSkillSummonConfig.waveConfig[i].summons[j].number; k++)
                                list.Add(battleSkillSummonConfig.waveConfig[i].summons[j].id);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < battleSkillSummonConfig.summons.Length; i++)
                    {
                        for (int j = 0; j < battleSkillSummonConfig.summons[i].number; j++)
                            list.Add(battleSkillSummonConfig.summons[i].id);
                    }
                }
            }
        }
        // The role's own summon config is looked up by the role id, apart from its skills.
        BattleSummonConfig battleSummonConfig = Config.get<BattleSummonConfig>(roleData.DB.id);
        if (battleSummonConfig != null)
        {
            if (battleSummonConfig.wave)
            {
                for (int i = 0; i < battleSummonConfig.waveConfig.Length; i++)
                {
                    for (int j = 0; j < battleSummonConfig.waveConfig[i].summons.Length; j++)
                    {
                        for (int k = 0; k < battleSummonConfig.waveConfig[i].summons[j].number; k++)
                            list.Add(battleSummonConfig.waveConfig[i].summons[j].id);
                    }
                }
            }
            else
            {
                for (int i = 0; i < battleSummonConfig.summons.Length; i++)
                {
                    for (int j = 0; j < battleSummonConfig.summons[i].number; j++)
                        list.Add(battleSummonConfig.summons[i].id);
                }
            }
        }
        // Summons have no skin, so each gets an empty one and the two lists stay in step.
        while (skins.Count < list.Count) skins.Add(string.Empty);
    }

    /// <summary>
    /// Forces a collection first, then fixes the progress total before any loading begins.
    /// </summary>
    public void StartCache()
    {
        GameUtils.GC(false, true);
        int allRoleCount = getCacheRoleNum(BSMng.Scene.MyRoles);
        allRoleCount += getCacheRoleNum(BSMng.Scene.EnemyRoles);
        allRoleCount += getCacheEffectNum();
        allRoleCount += getOtherCacheListNum(); //召唤物缓存

        // cacheRole yields before doing any work, so CacheRefGo is already replaced below by the
        // time a load callback adds it to a cache entry.
        BSMng.StartCoroutine(cacheRole(BSMng.Scene.MyRoles, 0, 0, allRoleCount));
        if (CacheRefGo != null)
        {
            // A holder left from an earlier StartCache is destroyed before a fresh one is made.
            GameObject.DestroyImmediate(CacheRefGo);
        }
        CacheRefGo = new GameObject("BATTLESCENEMANAGERCACHE_CACHEREF");
    }

    /// <summary>
    /// 获得召唤物单位的数量
    /// </summary>
    /// <returns></returns>
    private int getOtherCacheListNum()
    {
        // The count is the extra roles themselves plus the distinct effect names from their skills
        // and from the level's buff.
        if (OtherCacheList == null) return 0;
        //加载召唤物中用的技能特效
        var otherEffectNameList = new HashSet<string>();
        for (int i = 0; i < OtherCacheList.Count; i++)
        {
            AddSkillEffect(otherEffectNameList, OtherCacheList[i]);
        }
        // The level's script argument "Buff" holds a buff id before the first '|'; that buff's
        // duration effects are counted as well.
        if (Config.get<BattleSceneConfig>(BSMng.LevelDB.id).scriptArgs.ContainsKey("Buff"))
        {
            string buffId = Config.get<BattleSceneConfig>(BSMng.LevelDB.id).scriptArgs["Buff"].Split('|')[0];
            BattleBuffConfig db = Config.get<BattleBuffConfig>(buffId);
            for (int i = 0; i < db.effectDuration.Length; i++)
                otherEffectNameList.Add(GetEffectName(db.effectDuration[i]));
        }
        return OtherCacheList.Count + otherEffectNameList.Count;
    }

    /// <summary>
    /// Counts every entry of the inner arrays in the selected groups; summons that recordRole adds
    /// later are not part of this count.
    /// </summary>
    private int getCacheRoleNum(BattleRoleData[][][] roleDatas)
    {
        int count = 0;
        for (int i = 0; i < roleDatas.Length; i++)
        {
            if (CacheCompanyIndex >= 0 && i != CacheCompanyIndex) continue;
            for (int j = 0; j < roleDatas[i].Length; j++)
            {
                for (int r = 0; r < roleDatas[i][j].Length; r++)
                {
                    count++;
                }
            }
        }
        return count;
    }

    private int getCacheEffectNum()
    {
        // A set, so an effect used by several skills is counted once.
        var effectList = new HashSet<string>();
        recordEffect(effectList, BSMng.Scene.MyRoles);
        recordEffect(effectList, BSMng.Scene.EnemyRoles);

        if (Config.get<BattleSceneConfig>(BSMng.LevelDB.id).scriptArgs.ContainsKey("Buff"))
        {
            string buffId = Config.get<BattleSceneConfig>(BSMng.LevelDB.id).scriptArgs["Buff"].Split('|')[0];
            BattleBuffConfig db = Config.get<BattleBuffConfig>(buffId);
            for (int i = 0; i < db.effectDuration.Length; i++)
            {
                effectList.Add(GetEffectName(db.effectDuration[i]));
            }
        }
        return effectList.Count;
    }

    /// <summary>
    /// Caches the models of one side. Index 0 is the player's side and also takes OtherCacheList;
    /// index 1 is the enemy side. numIndex carries the progress count from one pass to the next.
    /// Each load callback decrements maxCount, and the one that brings it to zero starts the next
    /// step: the enemy pass after index 0, cacheEffect after index 1.
    /// </summary>
    private IEnumerator cacheRole(BattleRoleData[][][] roleDatas, int index, int numIndex, int allCount)
    {
        yield return 0;
        mTempCacheAssetsData.Clear();
        var maxCount = 1;
        List<string> cacheList = new List<string>();
        List<string> skinList = new List<string>();
        for (int i = 0; i < roleDatas.Length; i++)
        {
            if (CacheCompanyIndex >= 0 && i != CacheCompanyIndex) continue;
            for (int j = 0; j < roleDatas[i].Length; j++)
            {
                for (int r = 0; r < roleDatas[i][j].Length; r++)
                {
                    recordRole(roleDatas[i][j][r], cacheList, ref skinList);
                }
            }
        }
        if (index == 0 && (OtherCacheList != null))
        {
            for (int i = 0; i < OtherCacheList.Count; i++) recordRole(OtherCacheList[i], cacheList, ref skinList);
        }
        // Equals skinList.Count because recordRole pads skins, so the loop below issues exactly
        // this many loads.
        maxCount = cacheList.Count;
        BSMng.DispatchEvent(eBattleSceneManagerEvent.InitSceneProgress, "SceneLoading_CacheRole", numIndex, allCount);
        yield return 0;
        RoleSkinModel model = RoleSkinModel.inst;
        for (int i = 0; i < skinList.Count; i++)
        {
            string path = string.Empty;
            // With skin switching on and a skin the skin model recognises, the model comes from
            // the skin. Otherwise it comes from the role config of the id at the same index, which
            // is the case for the empty skins of summons.
            if (model.skinSwitch && model.isSkinSidBy(skinList[i]))
            {
                path = Paths.getModelPath(model.BattleViewGetRoleModelName(skinList[i]));
            }
            else
            {
                path = Paths.getModelPath(GameConfig.get<RoleConfig>(cacheList[i]).modelResName);
            }
            // The callback shares numIndex and maxCount with the loop, since both are locals of
            // this iterator.
            AssetsCachePool.Load(null, path, (cacheInfo, args) =>
            {
                if (cacheInfo != null) cacheInfo.GameObjRefList.Add(CacheRefGo);
                numIndex++;
                maxCount--;
                BSMng.DispatchEvent(eBattleSceneManagerEvent.InitSceneProgress, "SceneLoading_CacheRole", numIndex, allCount);
                var objDebug = (cacheInfo == null ? null : cacheInfo.assetsData.DebugObj);
                // A failed load is logged but still counts down maxCount, so the chain to the next
                // step goes on.
                if (objDebug == null)
                {
                    Log.l("Cache Role Fail", path);
                }
                else
                {
                    SceneCacheObject.add(cacheInfo.Path, objDebug);
                    // The loaded prefab is recorded under its cache path, and one copy is
                    // instantiated and destroyed at once.
                    GameObject.Destroy(GameObject.Instantiate(objDebug));
                }
                if (maxCount == 0)
                {
                    if (index == 0) BSMng.StartCoroutine(cacheRole(BSMng.Scene.EnemyRoles, 1, numIndex, allCount));
                    else if (index == 1) BSMng.StartCoroutine(cacheEffect(numIndex, allCount));
                }
            });
            // One load request per frame.
            yield return 1;
        }
    }

    /// <summary>
    /// Loads the model of each listed role id whose path is not yet in SceneCacheObject. Ids
    /// already cached are skipped without waiting a frame. maxCount counts down as models are found
    /// or loaded.
    /// </summary>
    public IEnumerator StoryCacheRole(List<string> _sidList)
    {
        var maxCount = _sidList.Count;
        var maxCountProg = maxCount * 2;
        yield return 0;

        for (int i = 0; i < _sidList.Count; i++)
        {
            RoleConfig _roleConfig = Config.get("RoleConfig", _sidList[i]) as RoleConfig;
            string path = Paths.getModelPath(_roleConfig.modelResName);
            if (SceneCacheObject.contains(path))
            {
                maxCount--;
            } else
            {
                AssetsCachePool.Load(null, path, (cacheInfo, args) =>
                {
                    if (cacheInfo != null) cacheInfo.GameObjRefList.Add(CacheRefGo);
                    maxCount--;
                    if (cacheInfo != null) SceneCacheObject.add(cacheInfo.Path, cacheInfo.assetsData.DebugObj);
                });
                yield return 1;
            }
        }
    }

    /// <summary>
    /// Returns null when the id has no buff config.
    /// </summary>
    private BattleBuffConfig getBattleBuffConfigById(string id)
    {
        BattleBuffConfig battleBuffConfig = null;
        FightPropertyConfigManager.instance.BattleBuffConfig.TryGetValue(id, out battleBuffConfig);
        return battleBuffConfig;
    }

    private void AddSkillEffect(HashSet<string> effectList, BattleRoleData roleData)
    {
        for (int k = 0; k < roleData.Skills.Length; k++) AddSkillEffectItem(effectList, roleData.Skills[k]);
    }

    /// <summary>
    /// Adds the effect names a skill can show: trigger and bullet effects on every platform, plus
    /// hit effects and more buff lists on Android. A skill with no effect config throws, which
    /// stops the counting or gathering that called it. The buff config is looked up by the same
    /// skill id.
    /// </summary>
    private void AddSkillEffectItem(HashSet<string> effectList, BattleSkillData skillData)
    {
        if (skillData == null) return;
        BattleSkillEffectConfig battleSkillEffectConfig = null;
        FightPropertyConfigManager.instance.BattleSkillEffectConfig.TryGetValue(skillData.DB.id, out battleSkillEffectConfig);

        if (battleSkillEffectConfig == null)
        {
            throw new Exception("BattleSkillEffectConfig not found id : " + skillData.DB.id);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            for (int i = 0; i < battleSkillEffectConfig.skillHitEnemyEffect.Length; i++)
            {
                effectList.Add(GetEffectName(battleSkillEffectConfig.skillHitEnemyEffect[i]));
            }
            for (int i = 0; i < battleSkillEffectConfig.bulletHitEnemyEffect.Length; i++)
            {
                effectList.Add(GetEffectName(battleSkillEffectConfig.bulletHitEnemyEffect[i]));
            }
        }
        foreach (string[] item in battleSkillEffectConfig.skillTriggerEffect.Values)
        {
            for (int i = 0; i < item.Length; i++)
            {
                effectList.Add(GetEffectName(item[i]));
            }
        }
        if (!battleSkillEffectConfig.bulletEffect.IsNullOrEmpty())
        {
            effectList.Add(GetEffectName(battleSkillEffectConfig.bulletEffect));
        }
        if (FightPropertyConfigManager.instance.BattleSkillBuffConfig.ContainsKey(skillData.DB.id))
        {
            BattleSkillBuffConfig battleSkillBuffConfig = null;
            FightPropertyConfigManager.instance.BattleSkillBuffConfig.TryGetValue(skillData.DB.id, out battleSkillBuffConfig);
            // A null buff config is only logged here; its use below then raises an exception that
            // the catch turns into an error log.
            if (battleSkillBuffConfig == null) Log.error(skillData.DB.id + " SkillBuffConfig Cache Effect Error");
            try
            {
                // Each buff entry holds the buff id at index 2. If an id has no buff config,
                // addBuffEffect throws and the catch skips the remaining entries for this skill.
                if (Application.platform == RuntimePlatform.Android)
                {
                    //自己buff
                    for (int i = 0; i < battleSkillBuffConfig.useAdd.Length; i++) addBuffEffect(effectList, getBattleBuffConfigById(battleSkillBuffConfig.useAdd[i][2]));
                    //敌人buff
                    for (int i = 0; i < battleSkillBuffConfig.useAddEnemy.Length; i++) addBuffEffect(effectList, getBattleBuffConfigById(battleSkillBuffConfig.useAddEnemy[i][2]));

                    for (int i = 0; i < battleSkillBuffConfig.hurtAdd.Length; i++) addBuffEffect(effectList, getBattleBuffConfigById(battleSkillBuffConfig.hurtAdd[i][2]));
                    //攻击到敌人时
                    for (int i = 0; i < battleSkillBuffConfig.hitAddToEnemy.Length; i++) addBuffEffect(effectList, getBattleBuffConfigById(battleSkillBuffConfig.hitAddToEnemy[i][2]));
                }
                else
                {
                    // Outside Android, only buffs added on use are gathered.
                    for (int i = 0; i < battleSkillBuffConfig.useAdd.Length; i++) addBuffEffect(effectList, getBattleBuffConfigById(battleSkillBuffConfig.useAdd[i][2]));
                }
            }
            catch (Exception e)
            {
                Log.error("AddSkillEffectItem Error (BattleSkillBuffConfig): ", skillData.DB.id, "\n", e);
            }
        }
    }

    /// <summary>
    /// Adds the names of a buff's duration, trigger and dispose effects; db must not be null.
    /// </summary>
    private void addBuffEffect(HashSet<String> _Effectlist, BattleBuffConfig db)
    {
        if (db.effectDuration.Length > 0)
        {
            for (int j = 0; j < db.effectDuration.Length; j++)
            {
                _Effectlist.Add(GetEffectName(db.effectDuration[j]));
            }
        }
        if (db.effectTrigger.Length > 0)
        {
            for (int j = 0; j < db.effectTrigger.Length; j++)
            {
                _Effectlist.Add(GetEffectName(db.effectTrigger[j]));
            }
        }
        if (db.effectDispose.Length > 0)
        {
            for (int j = 0; j < db.effectDispose.Length; j++)
            {
                _Effectlist.Add(GetEffectName(db.effectDispose[j]));
            }
        }
    }

    private void recordEffect(HashSet<String> _Effectlist, BattleRoleData[][][] roleDatas)
    {
        for (int i = 0; i < roleDatas.Length; i++)
        {
            if (CacheCompanyIndex >= 0 && i != CacheCompanyIndex) continue;
            for (int j = 0; j < roleDatas[i].Length; j++)
            {
                for (int r = 0; r < roleDatas[i][j].Length; r++)
                {
                    AddSkillEffect(_Effectlist, roleDatas[i][j][r]);
                }
            }
        }
    }

    /// <summary>
    /// Gathers the same effect names as the counting step plus those of OtherCacheList, then loads
    /// each effect prefab once. prog starts at the number of names and each callback adds one, so
    /// cacheComplete runs when prog reaches twice that number, after the last callback. For 3
    /// names, prog goes 3, 4, 5, 6 and completes at 6.
    /// </summary>
    private IEnumerator cacheEffect(int indexCount, int allCount)
    {
        yield return 0;
        var effectList = new HashSet<string>();
        recordEffect(effectList, BSMng.Scene.MyRoles);
        recordEffect(effectList, BSMng.Scene.EnemyRoles);
        if (OtherCacheList != null)
        {
            for (int i = 0; i < OtherCacheList.Count; i++) AddSkillEffect(effectList, OtherCacheList[i]);
        }

        // The level buff's effects are gathered here on Android only.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Config.get<BattleSceneConfig>(BSMng.LevelDB.id).scriptArgs.ContainsKey("Buff"))
            {
                string buffId = Config.get<BattleSceneConfig>(BSMng.LevelDB.id).scriptArgs["Buff"].Split('|')[0];
                BattleBuffConfig db = Config.get<BattleBuffConfig>(buffId);
                for (int j = 0; j < db.effectDuration.Length; j++)
                {
                    effectList.Add(GetEffectName(db.effectDuration[j]));
                }
            }
        }
        // GetEffectName returns an empty string for names without '+', so that entry is dropped
        // before loading.
        effectList.Remove(string.Empty);
        // With nothing to load, caching finishes at once.
        if (!(effectList.Count > 0))
        {
            cacheComplete();
            yield break;
        }

        var progCount = effectList.Count * 2;
        var prog = effectList.Count;
        yield return 0;
        foreach (string item in effectList)
        {
            if (item.IsNullOrEmpty()) continue;
            string path = Paths.getEffectPath(item);
            AssetsCachePool.Load(null, path, (cacheInfo, args) =>
            {
                if (cacheInfo != null) cacheInfo.GameObjRefList.Add(CacheRefGo);
                // The path passed as the extra argument to Load comes back as args[0].
                var path2 = (string)args[0];
                indexCount++;
                prog++;
                var obj = (cacheInfo == null ? null : cacheInfo.assetsData.DebugObj);
                if (obj != null)
                {
                    // For an effect, the InspectorEffectLinkTool component is what gets cached,
                    // keyed by the path.
                    var tool = (obj as GameObject).GetComponent<InspectorEffectLinkTool>();
                    SceneCacheObject.add(path2, tool);
                }
                // The total reported is one more than allCount.
                BSMng.DispatchEvent(eBattleSceneManagerEvent.InitSceneProgress, "SceneLoading_CacheEffect", indexCount, allCount + 1);
                if (prog == progCount)
                {
                    cacheComplete();
                }
            }, path);
            yield return 1;
        }
    }

    /// <summary>
    /// Releases the temporary assets, then lets the scene manager run its own completion step.
    /// </summary>
    private void cacheComplete()
    {
        for (int i = 0; i < mTempCacheAssetsData.Count; i++)
        {
            mTempCacheAssetsData[i].Dispose(false);
        }
        BSMng.StartCoroutine(BSMng.cacheComplete(true));
    }

    public void ExitScene()
    {
        if (CacheRefGo != null)
        {
            GameObject.DestroyImmediate(CacheRefGo);
            CacheRefGo = null;
        }
        // The next scene then caches every group unless a group is chosen again.
        CacheCompanyIndex = -1;
    }

    /// <summary>
    /// Returns the part before the first '+', or an empty string when the name is empty, null or
    /// has no '+'. For example, "fx_a+1" gives "fx_a" and "fx_a" gives "".
    /// </summary>
    public static string GetEffectName(string name)
    {
        if (name == "" || name == null) return "";
        var vector = name.Split('+');
        if (vector.Length > 1)
        {
            return vector[0];
        }
        return "";
    }
}
