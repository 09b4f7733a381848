/*
 * Spawns story effects around roles or positions, and clears effects from roles. CreateEffect
 * splits effectPath on '|' and then splits each entry on '&'. Types 0 and 2 load the asset
 * asynchronously from the cache and clone a named child, while type 1 creates a UI effect on the
 * spot. Each created object is registered with GameStoryManager along with destoryDelayTime, and
 * StoryObjectCreated is dispatched. Type 2 also removes the InspectorEffect and Animator
 * components from the clone. ClearEffect walks every camp in RolesDic.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏剧情中的特效相关动作
/// </summary>
public class EffectAction
{
    /// <summary>
    /// 角色身上生成特效
    /// </summary>
    /// <param name="_roleSid">角色的sid.如果角色的sid为“”，则不会绑定到角色身上</param>
    /// <param name="effectPath">特效的对象。格式如：ui_skill_dadiaoli_2,Chuiben_FanZhuan,1|ui_skill_dadiaoli_3,Chuiben_biao_FanZhuan,1</param>
    /// <param name="_type">储存特效的对象类型。 0、储存到GameObject并会随着关卡的结束而销毁.1、储存到Transform.2、储存到GameObject并会随着关卡的结束而销毁.相对于0，会去掉特效身上的可点击组件.</param>
    /// <param name="destoryDelayTime">销毁的时间.小于0则不销毁</param>
    public void CreateEffect(string effectPath, Vector3 pos, int _type, string _roleSid = "", float destoryDelayTime = 1.0f)
    {
        // With an empty or unknown sid, the effect is not parented and stays at pos.
        BattleRoleView _battleRoleView = null;

        if (!string.IsNullOrEmpty(_roleSid))
        {
            _battleRoleView = StorySceneManager.inst.GetRoleViewByUid(_roleSid);
        }

        String[] _effArgs = null;

        // effectPath must not be null, or Split throws.
        _effArgs = effectPath.Split('|');

        int _len = _effArgs.Length;

        for (int _i = 0; _i < _len; ++_i)
        {
            // For example, "a&b&1" gives asset a, key b and flag "1". Types 0 and 2 read three
            // parts, while type 1 reads two and builds the path "a/b".
            String[] _args = _effArgs[_i].Split('&');
            String _path = "";
            _path = Paths.getEffectPath(_args[0]);

            // Types other than 0, 1 and 2 create nothing.
            if (_type.Equals(0) || _type.Equals(2))
            {
                AssetsCachePool.Load(null, _path, delegate (CacheInfoData cacheInfo, object[] args)
                {
                    // If the story has ended before the load finishes, the loaded asset is
                    // dropped.
                    if (!GameStoryManager.s_instance.IsPlayStory)
                    {
                        return;
                    }

                    if (cacheInfo == null)
                    {
                        Log.error("Can not find the effect named " + _args[1] + " with the path of  " + _path);
                        return;
                    }

                    // This links the cache entry to the battle scene cache's reference object.
                    cacheInfo.GameObjRefList.Add(BattleSceneManager.inst.CacheMng.CacheRefGo);

                    // The loaded object must carry an InspectorEffectLinkTool, which maps effect
                    // keys to child transforms.
                    GameObject _think = (GameObject)(object)cacheInfo.assetsData.DebugObj;

                    if (null == _think)
                    {
                        Log.error("Can not find the effect named " + _args[1] + " with the path of  " + _path);
                        return;
                    }

                    GameObject _eff = null;
                    Transform _transform = null;

                    //通过传递的参数判断需要储存到GameObject还是Transform

                    InspectorDictionaryEx.DicValue _effectData = (_think.GetComponent<InspectorEffectLinkTool>()).DicGet(
                                                                     _args[1],
                                                                     _args[2].Equals("1"));

                    _effectData = (_think.GetComponent<InspectorEffectLinkTool>()).DicGet(_args[1]);

                    if (null != _effectData)
                    {
                        _transform = _effectData.Transf;
                    }
                    else
                    {
                        Debug.LogError("Can not find the effect named " + _args[1] + " with the path of  " + _path);
                    }

                    if (null == _transform) return;

                    // The named child is cloned, so the cached asset is left unchanged.
                    _eff = GameObject.Instantiate(_transform.gameObject);

                    _eff.transform.position = pos;
                    // When a role is set, the clone is moved to the role's origin, replacing pos.
                    if (null != _battleRoleView)
                    {
                        _eff.transform.parent = _battleRoleView.transform;

                        _eff.transform.localPosition = Vector3.zero;
                    }
                    GameStoryManager.s_instance.OnAddGameStoryObjectInfo(_eff, destoryDelayTime, true);
                    // Listeners are told about each created object, once per entry.
                    GlobalEvent.dispatch (eEventName.StoryObjectCreated);

                    if (_type.Equals(2))//为必须显示部分
                    {
                        // Inactive children are included. Only the components are destroyed, and
                        // Unity does that at the end of the frame, so the object itself remains.
                        InspectorEffect[] effectObject = _eff.GetComponentsInChildren<InspectorEffect>(true);
                        if (effectObject != null && effectObject.Length > 0)
                        {
                            for (int i = 0; i < effectObject.Length; i++)
                            {
                                GameObject.Destroy(effectObject[i]);
                            }
                        }

                        Animator[] animatorObj = _eff.GetComponentsInChildren<Animator> (true);
                        if (animatorObj != null && animatorObj.Length > 0) {
                            for (int i = 0; i < animatorObj.Length; i++) {
                                GameObject.Destroy(animatorObj[i]);
                            }
                        }
                    }


                }
                );
            }
            else if (_type.Equals(1))
            {
                // This creation is synchronous. The path joins the first two parts with '/'.
                var _eff = DynamicGameObject.Create(Paths.getUIEffect(_args[0] + "/" + _args[1])).gameObject;
                _eff.transform.position = pos;
                if (null != _battleRoleView)
                {
                    _eff.transform.parent = _battleRoleView.transform;
                    _eff.transform.localPosition = Vector3.zero;
                }
                GameStoryManager.s_instance.OnAddGameStoryObjectInfo(_eff, destoryDelayTime, true);
                GlobalEvent.dispatch (eEventName.StoryObjectCreated);
            }
        }
    }

    /// <summary>
    /// 清除我方和敌方的所有特效
    /// </summary>
    /// <param name="_flag">保留字段</param>
    public void ClearEffect(int _flag = 1)
    {
        // RolesDic is indexed by camp. Every role in every camp has its effects and bullets
        // cleared.
        int _diclen = StorySceneManager.inst.RolesDic.Length;
        for (int _i = 0;_i < _diclen;++_i)
        {
            foreach(BattleRoleView _role in StorySceneManager.inst.RolesDic[_i].Values)
            {
                _role.Effect.ClearEffect();
                _role.BattleRole.Skill.Bullet.Clear();
            }
        }
    }

}
