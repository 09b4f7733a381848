/*
 * Runs story-script commands against roles in the story battle scene. Most methods find a
 * BattleRoleView through StorySceneManager.inst.GetRoleViewByUid and change it by sending a
 * BattleCmdDataItem to Scene.ExecuteCmd, with arguments packed into comma-separated strings,
 * instead of editing role state directly. CreateRole builds the role from BattleRoleConfig and
 * StoryRoleConfig, adds it by command and tags the view with m_RoleType 1. HideOrShowRole and
 * CreateRole's AtPosition case turn AI on or off through SetAIControl. Lookups pass camp -1 except
 * where a camp is given.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BattleSystem;
using System.Linq;

/// <summary>
/// 剧情中执行的行为动作，每种都会封装进表格中作为调用方法
/// </summary>
public class RoleAction // 角色动作
{
    /// <summary>
    /// 
    /// </summary>
    /// <param name="roleId">角色配置里面的 uid</param>
    /// <param name="camp">角色阵营  -1 为无阵营。0-1矮人。1-2地精</param>
    /// <param name="showUpType">出场方式 1左到右，2右到左，3上到下，4下到上，5直接出现（在当前位置）</param>
    /// <param name="dir">角色朝向：1朝右。2朝左</param>
    /// <param name="startPos">出场起点坐标</param>
    /// <param name="endPos">出场终点坐标（AtPosition时，填角色动作名称）</param>
    /// <param name="speed">walk上的移动速度</param>
    /// <param name="_animationName">包含endPos参数，目前只用在动作Order上，出场方式为循环状态即可</param>
    public void CreateRole(string roleId ,int camp, int showUpType, int dir, Vector3 startPos, Vector3 endPos, float speed, string _animationName)
    {
        // Looks up by roleId and camp. If a view already exists, the whole call is ignored,
        // including the new position and direction.
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, camp);
        if (null != roleView)
        {
            //角色已存在在当前战斗场景，且只有一个的情况下。直接跳过
            return;
        }

        // Sid and Uid are both roleId, so later lookups by roleId and commands built from Data.Uid
        // or Data.Sid name the same role. InitProps and NowProps come from separate calls.
        BattleRoleData roleData = new BattleRoleData(Config.get<BattleSystem.BattleRoleConfig>(roleId), roleId)
        {
            Sid = roleId,
            Uid = roleId,
            DB = Config.get<BattleRoleConfig>(roleId),
            InitProps = GameUtils.getStroyRoleDataProp(roleId),
            NowProps = GameUtils.getStroyRoleDataProp(roleId),
        };
        // Skills come only from StoryRoleConfig, each at level 50; a config with no skills yields
        // an empty array.
        StoryRoleConfig _storyConfig = Config.getConfig("StoryRoleConfig")[roleId] as StoryRoleConfig;
        string[] skills = _storyConfig.skills;
        int skillSize = skills.Length;
        roleData.Skills = new BattleSkillData[skillSize];
        for (int i = 0; i < skills.Length; i++)
        {
            roleData.Skills[i] = new BattleSkillData(_storyConfig.skills[i], 50, null);
        }
        Debug.Log("Create Role and the Sid is : " + roleId);

        // The role is added by command, not by creating the view here. Args is the serialized
        // data, "*", then camp, so camp 1 appends "*1". The view exists only after this, hence the
        // second lookup.
        StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
        {
            Args = BattleRoleData.parseToStr(roleData) + "*" + camp,
            CmdHead = BattleDef.eBattleCmdHead.AddRole,
            CmdBody = BattleDef.eBattleCmdBody.Unity_Story_AddRole,
        });

        roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, camp);

        // If the command produced no view, the error is logged and no StoryObjectCreated event is
        // sent.
        if (null == roleView)
        {
            Log.error(new object[] { "The role whoes sid is " + roleId + " is null." });
            return;
        }
        roleView.m_RoleType = 1;        // 设置为剧情类型的英雄

        StoryRoleConfig storyConfig = Config.getConfig("StoryRoleConfig")[roleId] as StoryRoleConfig;
        // The object name gets "_Story|", the config name, "+" and modelRes appended, so Role
        // becomes Role_Story|Name+Model.
        roleView.gameObject.name = roleView.gameObject.name + "_Story|" + storyConfig.name + "+" + storyConfig.modelRes;
        Utils.setLayer(roleView.gameObject, Def.LAYER.role.GetHashCode());                 // 设置英雄图层

        // 创建初始化完成后，重置参数数据
        roleView.BattleRole.Pos = new SimpleVector2(startPos.x, startPos.y);
        // Position is set from startPos.x and startPos.y only; startPos.z becomes the view's
        // Depth.
        roleView.IsAutoUpdatePos = true; 
        roleView.Depth = startPos.z;

        RoleDirection roleDirect = (RoleDirection)dir;
        // True only for dir 1 (FaceRight); 2 or any other value gives false.
        roleView.BattleRole.SetDir(1 == dir);                  // 设置朝向
        RoleShowUpType showUpWay = (RoleShowUpType)showUpType;
        // Falls back to the first Animator among children. It may still be null, so the animation
        // plays below are guarded.
        if (null == roleView.Anim)
        {
            roleView.Anim = roleView.GetComponentInChildren<Animator>();
        }
        // Values outside 1 to 5 match no case, so the role simply stays at startPos.
        switch (showUpWay)
        {
            case RoleShowUpType.LeftToRight:                 // 左入正向
            case RoleShowUpType.RightToLeft:                 // 右入反向
                // Distance counts z too, so a start and end differing only in depth still start a
                // walk. MoveTo uses only endPos.x, at the given speed.
                if (Vector3.Distance(startPos, endPos) > 0)
                {
                    roleView.BattleRole.MoveTo(endPos.x, true, speed);
                }
                break;
            case RoleShowUpType.DownToUp:                    // Order统一为直接播放动画（巨人下落砸地面）
                // DownToUp sends nothing and plays nothing; the role just appears at startPos.
                break;
            case RoleShowUpType.UpToDown:                    // Order统一为直接播放动画（巨人被吊起）
                if(null != roleView.Anim) roleView.Anim.Play(_animationName);
                break;
            case RoleShowUpType.AtPosition:                 // 默认不移动位置
                // An exception from playing or from the AI command is logged, and creation still
                // completes and sends the event below.
                try
                {
                    if(null != roleView.Anim) roleView.Anim.Play(_animationName);
                    // Sends AI status 0 for this role only.
                    SetAIControl(roleId, 0, 0);
                }
                catch (Exception e)
                {
                    Log.error(e);
                }
                break;
        }
        // StoryObjectCreated is dispatched after a 0.034 s SetTimeout rather than at once.
        SetTimeout.add(0.034f, new CallBack(()=>
        {
            GlobalEvent.dispatch(eEventName.StoryObjectCreated);
        }),true,true);
    }

    /// <summary>
    /// 移除指定角色
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="camp"></param>
    public void RemoveRole(string roleId ,int camp)
    {
        // Needs both the view for roleId in this camp and a non-null Scene; otherwise only an
        // error is logged. The remove command targets the view's Data.Uid.
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, camp);
        if (null != roleView && StorySceneManager.inst.Scene != null)
        {
            StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
            {
                CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                CmdBody = BattleDef.eBattleCmdBody.Unity_Story_RemoveRole,
                RoleUid = roleView.BattleRole.Data.Uid,
            });
        }
        else
            Log.error("Story Action", "No Find Role", roleId);
    }

    /// <summary>
    /// 移除指定阵营下的所有未死亡英雄
    /// </summary>
    /// <param name="camp"></param>
    public void RemoveAllCampRole(int camp)
    {
        // The GameOver handler is registered only when GameOverDefeatCamp is -1; with any other
        // value, the default game-over outcome is left alone.
        if (StorySceneManager.inst.Scene.GameOverDefeatCamp == -1)
        {
            // 移除英雄导致战斗结束。为防止默认结束。直接取消
            StorySceneManager.inst.Scene.AddEvent(BattleDef.eEvent.GameOver, new GameEventHandler((onGameOver) =>
            {
                BattleEventArgs evt = onGameOver[0] as BattleEventArgs;
                evt.IsCancelDefaultAction = true;
            }), true, true);
        }
        // Roles are copied to an array first, so the loop does not enumerate RolesDic[camp] while
        // remove commands run against it. Every copied role gets a command.
        int length = StorySceneManager.inst.Scene.RolesDic[camp].Count;
        BattleRole[] roles = new BattleRole[length];
        StorySceneManager.inst.Scene.RolesDic[camp].Values.CopyTo(roles, 0);
        for (int i = 0; i < roles.Length; i++)
        {
            // RoleUid here is Data.Sid; for roles made by CreateRole, it equals Uid.
            if (StorySceneManager.inst.Scene != null)
            StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
            {
                CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                CmdBody = BattleDef.eBattleCmdBody.Unity_Story_RemoveRole,
                RoleUid = roles[i].Data.Sid,
            });
        }
    }

    /// <summary>
    /// 隐藏或显示指定角色
    /// </summary>
    public void HideOrShowRole(string roleId ,int camp, int isVisiable, int isAllRole)
    {
        // isAllRole 1 walks camps 0 and 1 of RolesDic; any other value handles only roleId in the
        // given camp.
        if (isAllRole == 1)
        {
            for (int i = 0; i < 2; i++)
            {
                foreach (var item in StorySceneManager.inst.RolesDic[i].Values)
                {
                    if (item != null)
                    {
                        // isVisiable 0 moves the object to the hide layer, and any other value
                        // moves it to the role layer. The SetAIControl call with isAllRole 1
                        // resends the AI command to every living role in all camps, once per role
                        // visited here.
                        if (isVisiable == 0)
                        {
                            Utils.setLayer(item.gameObject, Def.LAYER.hide.GetHashCode());
                        }
                        else
                        {
                            Utils.setLayer(item.gameObject, Def.LAYER.role.GetHashCode());
                        }

                        // 英雄隐藏后。设置为不可控。恢复后。继续可控
                        SetAIControl(roleId, isVisiable, isAllRole);
                    }
                }
            }
        }
        else
        {
            // Nothing happens unless both the camp dictionary and the view are found. The AI
            // status then follows isVisiable, where only 1 produces AI status "1".
            var roles = StorySceneManager.inst.RolesDic[camp];
            BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, camp, false);
            if (roles != null && roleView != null)
            {
                //角色的图层改为hide，图层不被渲染
                if (isVisiable == 0)
                    Utils.setLayer(roleView.gameObject, Def.LAYER.hide.GetHashCode());
                else
                {
                    Utils.setLayer(roleView.gameObject, Def.LAYER.role.GetHashCode());
                }
                // 英雄隐藏后。设置为不可控。恢复后。继续可控
                SetAIControl(roleId, isVisiable, isAllRole);
            }
        }
    }

    /// <summary>
    /// Linear search of role.Skills by DB.id, returning the first match. Null entries are logged
    /// with the role's Sid and skipped, and a null Skills array gives null.
    /// </summary>
    private BattleSkillData CheckRoleHasSkill(BattleRoleData role, string skillId)
    {
        if (role.Skills == null)
            return null;
        for (int i = 0; i < role.Skills.Length; i++)
        {
            if (role.Skills[i] == null)
                UnityEngine.Debug.LogError("null ---- " + role.Sid);
            if (role.Skills[i] != null && role.Skills[i].DB.id == skillId)
                return role.Skills[i];
        }
        return null;
    }

    /// <summary>
    /// 添加角色Buff
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="buffId"></param>
    /// <param name="buffExistTimeLen"></param>
    public void AddRoleBuff(string roleId, string buffId, float buffExistTimeLen)
    {
        // The lookup uses camp -1 with the true flag. Args is roleId, buffId and duration joined
        // by commas, so role A, buff B and 3.5 give "A,B,3.5".
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, true);
        if (roleView != null)
        {
            StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
            {
                Args = roleId + ","+buffId +","+buffExistTimeLen,
                CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                CmdBody = BattleDef.eBattleCmdBody.Unity_Story_AddRoleBuffer,
                RoleUid = roleView.BattleRole.Data.Uid
            });
        }
        else
        {
            Log.error("the role " + roleId + " not exist,Can not Add buff. Please check.");
        }
    }

    /// <summary>
    /// 角色释放技能
    /// </summary>
    /// <param name="_roleSid"></param>
    /// <param name="skillId"></param>
    /// <param name="_sidArr"></param>
    public void RoleUseSkill(string _roleSid, string skillId, string _sidArr)
    {
        // The flag is set first, even when the caster is not found.
        GameStoryManager.AllowSkillBanner = true;
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(_roleSid, -1);
        List<BattleRoleView> targets = null;
        targets = new List<BattleRoleView>();
        if (!string.IsNullOrEmpty(_sidArr))
        {
            string[] allSid = _sidArr.Split('|');
            for (int i = 0; i < allSid.Length; i++)
            {
                var tempRole = StorySceneManager.inst.GetRoleViewByUid(allSid[i], -1, true);
                if (null != tempRole && tempRole.m_RoleType.Equals(1))
                {
                    targets.Add(tempRole);
                }
            }
        }
        else if (null != roleView)
        {
            int myCamp = roleView.BattleRole.BirthCamp;
            int opponentCamp = myCamp != 0 ? 0 : 1;
            // 有多个对手时
            foreach (var temprole in StorySceneManager.inst.RolesDic[opponentCamp].Values)
            {
                if (temprole.m_RoleType.Equals(1))
                {
                    if (!BattleUtils.HexState((uint)temprole.BattleRole.Data[BattleRoleDef.eRoleProp.Status], 255u, false) && !temprole.BattleRole.IsDeath)
                    {
                        targets.Add(temprole);
                    }
                }
            }
        }

        if (roleView != null)
        {
            // A skill the role does not own is built fresh at level 1, so any skillId can be cast.
            BattleSkillData skillData = CheckRoleHasSkill(roleView.BattleRole.Data, skillId);
            if (skillData == null)
            {
                skillData = new BattleSkillData(skillId, 1, null);
            }
            if (skillData != null)
            {
                var filter = skillData.DB.filter;
                var hurtdir = skillData.DB.hurtDir;

                // For this cast only, filter becomes {{3}} and hurtDir becomes CampBoth; the saved
                // values are written back right after UseSkill returns.
                skillData.DB.filter = new double[][] { new double[] { 3 } };
                skillData.DB.hurtDir = eBattleSkillHurtDir.CampBoth;
                roleView.BattleRole.Skill.UseSkill(skillData, true, false, null);

                skillData.DB.filter = filter;
                skillData.DB.hurtDir = hurtdir;
            }
        }
        else
        {
            Log.l("the role " + _roleSid + " not exist. Please check it.");
        }
    }

    /// <summary>
    /// 设置是否忽略位置切换
    /// </summary>
    public void SetRolePosControl(int isIgnoreRoleUpdateDepth)
    {
        // 0 sets SET_UpdateDepth true; any other value sets it false.
        StorySceneManager.inst.SET_UpdateDepth = isIgnoreRoleUpdateDepth == 0;
    }

    /// <summary>
    /// 角色移动后站桩
    /// </summary>
    public void RoleMovment(string roleId, string actionName, Vector3 targetPos, float speed, int _autoDir)
    {
        // _dir is -1 for FaceRight (1) and 1 for any other value; for example, 2 gives 1.
        int _dir = _autoDir == (int)RoleDirection.FaceRight ? -1 : 1;
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, false);
        if (roleView != null)
        {
            // A move command goes out for "run" with positive speed, or for fastBackRun and
            // fastFrontRun at any speed. Args is x, _dir, speed, 0, so x 3, FaceRight and speed 2
            // give "3,-1,2,0".
            if ((speed > 0 && actionName == "run") || actionName == "fastBackRun" || actionName == "fastFrontRun")
            {
                StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                {
                    Args = targetPos.x + "," + _dir + "," + speed + "," + 0,
                    CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                    CmdBody = BattleDef.eBattleCmdBody.Unity_Story_MoveRole,
                    RoleUid = roleView.BattleRole.Data.Uid
                });
            }
            else
            {
                // Any other action, including "run" at speed 0 or less, plays modelRes + "_" +
                // actionName from the StoryRoleConfig keyed by the role's Sid; no movement
                // happens.
                StoryRoleConfig _storyConfig = Config.getConfig("StoryRoleConfig")[roleView.BattleRole.Data.Sid] as StoryRoleConfig;
                roleView.Play(_storyConfig.modelRes + "_" + actionName);
            }
        }
        else
        {
            Log.error("the role " + roleId + " not exist.....");
        }
    }

    /// <summary>
    /// 控制角色转变方向
    /// </summary>
    public void ChangeDirection(string _sid, int _dir)
    {
        // An unknown _sid is logged and nothing is sent.
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(_sid, -1, false);
        if (roleView == null)
        {
            Log.error("the role " + _sid + " not exist.....");
            return;
        }
        // Args is _dir as a plain integer string, unlike RoleMovment, which converts direction to
        // -1 or 1.
        StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
        {
            Args = _dir.ToString(),
            CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
            CmdBody = BattleDef.eBattleCmdBody.Unity_Story_Direction,
            RoleUid = roleView.BattleRole.Data.Uid,
        });
    }

    /// <summary>
    /// 设置角色仇恨
    /// </summary>
    public void RoleHateTarget(string roleId, string hateTargetRoleId, float hateValue)
    {
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, true);
        BattleRoleView hateTarget = StorySceneManager.inst.GetRoleViewByUid(hateTargetRoleId, -1, true);
    }

    /// <summary>
    /// 角色撤退
    /// </summary>
    public void RoleLeave( string roleId, int leaveType, int dir, Vector3 endPos, float speed, string actionName)
    {
        // The lookup uses camp -1; a missing role only logs an error.
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, true);
        if (roleView != null)
        {
            RoleDirection roleDirect = (RoleDirection)dir;
            // As in CreateRole, FaceRight (1) sets the true flag.
            roleView.BattleRole.SetDir(roleDirect == RoleDirection.FaceRight);                  // 设置朝向
            RoleShowUpType RoleShowUpType = (RoleShowUpType)leaveType;
            // Only the four directional values act; AtPosition and any other value leave the role
            // where it is after turning.
            switch (RoleShowUpType)
            {
                case RoleShowUpType.LeftToRight:                 // 左入正向
                case RoleShowUpType.RightToLeft:                 // 右入反向
                    // Distance is measured from the view's world position to endPos on all three
                    // axes. Args carries a fixed 1 as the direction, so endPos.x 8 and speed 4
                    // give "8,1,4,0".
                    if (Vector3.Distance(roleView.transform.position, endPos) > 0f)
                    {
                        StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                        {
                            Args = endPos.x + "," + 1 + "," + speed + "," + 0,
                            CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                            CmdBody = BattleDef.eBattleCmdBody.Unity_Story_MoveRole,
                            RoleUid = roleView.BattleRole.Data.Uid
                        });
                    }
                    break;
                case RoleShowUpType.UpToDown:                    // Order统一为直接播放动画（巨人下落砸地面）
                case RoleShowUpType.DownToUp:                    // Order统一为直接播放动画（巨人被吊起）
                    roleView.Anim.Play(actionName);
                    break;
            }
        }
        else
        {
            Log.error("there is no role " + roleId + " in current battle");
        }
    }


    /// <summary>
    /// 清除角色技能冷却时间
    /// </summary>
    /// <param name="isAllRole"></param>
    /// <param name="roleIds"></param>
    public void ClearRoleSkill(int isAllRole, string roleIds)
    {
        // isAllRole 1 sends a clear-CD command to every view in every camp of RolesDic, with no
        // null or death check. Otherwise roleIds is split on commas, such as "A,B", and unknown
        // ids are skipped.
        if (isAllRole == 1)
        {
            for (int i = 0, imax = StorySceneManager.inst.RolesDic.Length; i < imax; i++)
            {
                foreach (var item in StorySceneManager.inst.RolesDic[i].Values)
                {
                    StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                    {
                        CmdHead = BattleDef.eBattleCmdHead.SkillEvent,
                        CmdBody = BattleDef.eBattleCmdBody.Unity_Story_ClearCD,
                        RoleUid = item.BattleRole.Data.Uid,
                    });
                }
            }
        }
        else
        {
            // An empty or null roleIds, with isAllRole not 1, does nothing.
            if (!string.IsNullOrEmpty(roleIds))
            {
                string[] _roleSids = roleIds.Split(',');
                for (int i = 0; i < _roleSids.Length; i++)
                {
                    BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(_roleSids[i], -1, true);
                    if (roleView != null)
                    {
                        StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                        {
                            CmdHead = BattleDef.eBattleCmdHead.SkillEvent,
                            CmdBody = BattleDef.eBattleCmdBody.Unity_Story_ClearCD,
                            RoleUid = roleView.BattleRole.Data.Uid,
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// 设置是否可控自动战斗
    /// </summary>
    public void SetAIControl(string roleId, int status, int isAllRole)
    {
        // Args is "1,1,1" for status 1 and "0,1,1" for any other status, such as 2. The all-role
        // path skips null and dead roles; the single-role path also needs a non-null AI.
        if (isAllRole == 1)
        {
            for (int i = 0; i < StorySceneManager.inst.RolesDic.Length; i++)
            {
                foreach (var item in StorySceneManager.inst.RolesDic[i].Values)
                {
                    if (item != null && !item.BattleRole.IsDeath)
                    {
                         StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                        {
                            Args = (status == 1 ? "1" : "0") + ",1,1",
                            CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                            CmdBody = BattleDef.eBattleCmdBody.Unity_Story_ChangeAI,
                            RoleUid = item.BattleRole.Data.Uid,
                        });
                    }
                }
            }
        }
        else
        {
            // An empty or null roleId sends nothing.
            if (!string.IsNullOrEmpty(roleId))
            {
                BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, true);
                if (roleView != null && !roleView.BattleRole.IsDeath && roleView.BattleRole.AI != null)
                {
                    StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                    {
                        Args = (status == 1 ? "1" : "0") + ",1,1",
                        CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                        CmdBody = BattleDef.eBattleCmdBody.Unity_Story_ChangeAI,
                        RoleUid = roleView.BattleRole.Data.Uid,
                    });
                }
            }
        }

    }

    /// <summary>
    /// 改变角色相关数值
    /// </summary>
    public void ChangeStoryRoleAttribute(string roleId, string attributeName, int attributeType, string attributeValue)
    {
        BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, true);
        if (roleView != null)
        {
            // Enum.Parse throws if attributeName is not an eRoleProp name; the exception is not
            // caught here.
            BattleRoleDef.eRoleProp prop = (BattleRoleDef.eRoleProp)Enum.Parse(typeof(BattleRoleDef.eRoleProp), attributeName);
            BattleRoleDef.eRoleProp curHp = (BattleRoleDef.eRoleProp)(int)roleView.BattleRole.Data[prop.GetHashCode()];
            bool isAddorReport = true;
            object result = null;
            // The value is parsed by type after stripping double quotes, so a quoted 12 as INT
            // gives 12. An unknown type leaves result null, which adds nothing after the comma in
            // Args.
            RoleAttributeType ratType = (RoleAttributeType)attributeType;
            switch (ratType)
            {
                case RoleAttributeType.INT:
                    {
                        result = Utils.StrToInt(attributeValue.Replace("\"", ""));
                    }
                    break;
                case RoleAttributeType.FLOAT:
                    {
                        result = Utils.StrToFloat(attributeValue.Replace("\"", ""));
                    }
                    break;
                case RoleAttributeType.VECTOR3:
                    {
                        result = Utils.StrToVector3(attributeValue.Replace("\"", ""));
                    }
                    break;
            }
            // For Hp, the parsed value is replaced: MaxHp is first raised to 99999999, and Hp is
            // then set to the same value whatever attributeValue said.
            if (prop == BattleRoleDef.eRoleProp.Hp)
            {
                result = 99999999;
                StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
                {
                    Args = BattleRoleDef.eRoleProp.MaxHp.GetHashCode() + "," + result,
                    CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                    CmdBody = BattleDef.eBattleCmdBody.Unity_Story_ChangeRoleProp,
                    RoleUid = roleView.BattleRole.Data.Uid,
                });
            }
            // Args is the property id from GetHashCode, a comma, then the value; an INT 5 gives
            // the id followed by ",5".
            StorySceneManager.inst.Scene.ExecuteCmd(new BattleDef.BattleCmdDataItem()
            {
                Args = prop.GetHashCode() + "," + result,
                CmdHead = BattleDef.eBattleCmdHead.RoleEvent,
                CmdBody = BattleDef.eBattleCmdBody.Unity_Story_ChangeRoleProp,
                RoleUid = roleView.BattleRole.Data.Uid,
            });
        }
    }

    /// <summary>
    /// 角色属性数值类型
    /// </summary>
    public enum RoleAttributeType
    {
        /// <summary>
        /// These values are the attributeType integers that ChangeStoryRoleAttribute casts.
        /// </summary>
        INT = 0,
        FLOAT = 1,
        VECTOR3 = 2,
    }

    /// <summary>
    /// 角色朝向
    /// </summary>
    public enum RoleDirection
    {
        /// <summary>
        /// Only FaceRight is tested in code; dir 2 and any other value count as not facing right.
        /// </summary>
        FaceRight = 1,      // 朝右
        FaceLeft = 2,       // 朝左
    }

    /// <summary>
    /// 角色出场方式
    /// </summary>
    public enum RoleShowUpType
    {
        /// <summary>
        /// These values are the showUpType and leaveType integers. CreateRole acts on 1 to 5, and
        /// RoleLeave acts only on 1 to 4.
        /// </summary>
        LeftToRight = 1,    // 左到右
        RightToLeft = 2,    // 右到左
        UpToDown = 3,       // 上到下
        DownToUp = 4,       // 下到上
        AtPosition = 5,     // 直接出现（在当前位置）
    }
}
