/*
 * Shows the Athena gift skills as a table of items, either on the preparation screen (type 1) or
 * in battle (type 2). Pressing an item shows its description, and in battle clicking it casts the
 * skill through the battle command system. ShowSkill must run first, since it stores the type that
 * LoadSkill and later calls read. LoadSkill builds each item from GuardAthenaModel data and the
 * gift config, and fills two dictionaries keyed by skill id that the description, cooldown and
 * refresh code look up. A newly added skill can stay hidden until a flying icon queued by
 * AddSkillAnim reaches it, and Update redraws cooldown overlays for skills cast in battle.
 */
using BattleSystem;
using UnityEngine;
using System;
using System.Collections.Generic;

public class AthenaSkillView:BaseViewWidgets
{
    private GameObject s_view;
    private GameObject s_battle;
    private UITable s_viewTable;
    private UITable s_battleTable;
    private Transform s_skillDesc;
    /// <summary>
    /// Hidden template that SkillAnim clones for the flying icon; the template itself stays
    /// inactive.
    /// </summary>
    private GameObject s_Move;
    /// <summary>
    /// Description data per skill id, filled in LoadSkill's callback and read by ShowSkillDesc;
    /// Dictionary.Add there throws on a repeated id, which is why Refresh and DisposeSkill clear it
    /// first.
    /// </summary>
    private Dictionary<string, GiftSkillInfo> SkillDescDic = new Dictionary<string, GiftSkillInfo>();
    /// <summary>
    /// Item root transform per skill id, used to reach the CD sprite, the icon and the animation
    /// target.
    /// </summary>
    private Dictionary<string, Transform> SkillTransDic = new Dictionary<string, Transform>();
    /// <summary>
    /// 0 until ShowSkill; 1 selects the view table and press-only items, 2 the battle table,
    /// clickable casting and cooldown display.
    /// </summary>
    private int m_type = 0;
    private Transform v_Skill;
    private CallBack m_call;
    /// <summary>
    /// Animation queued by AddSkillAnim and played by the next item built with defaultEnable false;
    /// cleared once played.
    /// </summary>
    private string animSid;
    private bool animIsUp;
    private Vector3 animFromPos;
    private CallBack animCall;
    private BattleRoleView m_RoleView;
    /// <summary>
    /// Skills cast from this view in battle; Update draws their cooldown.
    /// </summary>
    List<AthenaSkillData> UseSkill = new List<AthenaSkillData>();
    public override void Init()
    {
        base.Init();
        s_skillDesc = this.transform.Find("DescPanel/Desc");
        s_skillDesc.gameObject.SetActive(false);
        s_Move = this.transform.Find("Move").gameObject;
        s_Move.SetActive(false);
        s_view = this.transform.Find("View").gameObject;
        s_battle = this.transform.Find("Battle").gameObject;
        s_Move.gameObject.SetActive(false);
        s_viewTable = this.find<UITable>(this.transform, "View/Table");
        s_battleTable = this.find<UITable>(this.transform, "Battle/Table");
        // Prefab used for every skill item.
        v_Skill = ViewInfo.TransfDic["Skill"];
    }

    //显示
    public void ShowSkill(int type, int deth, bool show = false)
    {
        // Stored before the early return, so a type of 0 or below is still recorded but builds
        // nothing and leaves the panels as they are.
        m_type = type;
        if (m_type <= 0) return;
        s_view.SetActive(type == 1);
        s_battle.SetActive(type == 2);
        s_view.GetComponent<UIPanel>().depth = deth;
        s_battle.GetComponent<UIPanel>().depth = deth;
        InitSkills(type, show);      
    }

    //刷新
    public void Refresh( int type)
    {
        // The type argument picks the table to rebuild, while m_type from ShowSkill still decides
        // battle or view behaviour inside LoadSkill.
        SkillTransDic.Clear();
        SkillDescDic.Clear();
        InitSkills(type);
    }


    //销毁
    public void DisposeSkill()
    {
        SkillTransDic.Clear();
        SkillDescDic.Clear();
        UseSkill.Clear();
        // While m_type is still 0, this picks the battle table.
        UITable TableTran = m_type == 1 ? s_viewTable : s_battleTable;
        Utils.clearChild(TableTran.transform);
    }

	//加载技能
    public void AddSkill(int type,AthenaSkillData skill)
    {
        // The item is built hidden (defaultEnable false) so that an animation queued by
        // AddSkillAnim can reveal it when the flight ends.
        UITable TableTran = type == 1 ? s_viewTable : s_battleTable;
        LoadSkill(skill, TableTran, false);
        GuardAthenaModel.inst.AddSkill(skill);
    }

    //技能升级
    public void SkillUp( int type, string sid,int lv = 1)
    {
        // Only model data changes here; the item is redrawn by RefreshSkillItemView when a
        // SkillAnim started with up true finishes.
        GuardAthenaModel.inst.SkillUp(sid,lv);
    }

    //更新技能说明
    public void UpdateSkill(GiftSkillInfo info)
    {
        // Ids without a loaded item are ignored, so this never adds entries.
        if(SkillDescDic.ContainsKey(info.Sid))
            SkillDescDic[info.Sid] = info;
    }

    //初始化技能
    private void InitSkills(int type, bool show =false)
    {
        // With no owned skills and show false, nothing is cleared or rebuilt.
        if (GuardAthenaModel.inst.GetSkills().Count > 0 || show)
        {
            switch (type)
            {
                case 1:
                    InitViewSkill();
                    break;
                case 2:
                    InitBattleSkill();
                    break;
            }
        }
    }

    //战斗技能
    private void InitBattleSkill()
    {
        UseSkill.Clear();
        Utils.clearChild(s_battleTable.transform);
        // Only type 2 gift configs get items: owned ones use the model's data, unowned ones a new
        // AthenaSkillData built from the id and two zeros.
        Dictionary<string, ConfigData> a_Skills = GameConfig.getConfig<AthenaGiftConfig>();
        foreach (ConfigData data in a_Skills.Values)
        {
            AthenaGiftConfig config = data as AthenaGiftConfig;
            if (config == null) continue;
            if(GuardAthenaModel.inst.GetSkills().ContainsKey(config.id))
            {
                if(config.type == 2)
                {
                    LoadSkill(GuardAthenaModel.inst.GetSkills()[config.id], s_battleTable);
                }
            }
            else if(config.type == 2)
            {
                AthenaSkillData skillData = new AthenaSkillData(config.id, 0, 0);
                LoadSkill(skillData, s_battleTable);
            }
         }
         s_battleTable.repositionNow = true;
    }

    //技能的释放
    public void ExcuteSkill(AthenaSkillData skill)
    {
        //获取城主
        List<BattleRoleView> roles = BattleSceneManager.inst.GetRoleViewBySid("1000001");
        // Nothing is cast without the role found by this fixed sid; an error is logged instead.
        if (roles == null || !(roles.Count > 0))
        {
            Log.error("找不到角色,Id: 1000001");
            return;
        }

        //英雄是否已经死亡
        var sceneRoles = BattleSceneManager.inst.Scene.RolesDic[0];
        bool IsDeath = true;
        // No skill is cast once every hero but the lord is dead (or side 0 holds no other).
        foreach (var item in sceneRoles)
        {
            if (!item.Value.Data.Sid.Equals("1000001"))
            {
                if (!item.Value.IsDeath) IsDeath = false;
            }
        }
        if (IsDeath) return;

        //技能判断
        m_RoleView = roles[0];
        // Each guard below drops the click silently: the role must stand on the floor with no
        // skill lock, the scene must not be auto-fight, any ready skill must be of the auto-use
        // kind, and the skill's cooldown at the current scene time must be zero.
        if (!m_RoleView.BattleRole.IsInFloor || m_RoleView.BattleRole.LimitUseSkill > 0) return;
        if (BattleSceneManager.inst.LevelDB.IsAutoFightScene) return;
        if (m_RoleView.BattleRole.Skill.CurrentReadySkillData != null && 
            m_RoleView.BattleRole.Skill.CurrentReadySkillData.DB.useType != eBattleSkillUseType.p_AutoUse) return;
        if (m_RoleView.BattleRole.Skill.CDGetByPool(skill.DB.id).GetRemainingTime(m_RoleView.BattleRole.Scene.Time) > 0) return;
        // Once added here, Update starts drawing this skill's cooldown using the role stored in
        // m_RoleView above.
        UseSkill.Add(skill);

        //优先使用 ，技能使用后会变灰
        AthenaGiftConfig g_config = GameConfig.get<AthenaGiftConfig>(skill.DB.id);
        // Only count-limited battle gifts (type 2, isCount 1) spend a use; the item is redrawn at
        // once so it turns black and loses its click when the count reaches zero.
        if (g_config.type == 2 && g_config.isCount == 1)
        {
            GuardAthenaModel.inst.UseSkillCount(skill.DB.id);
            RefreshSkillItemView(skill.DB.id);
        }
        BattleDef.BattleCmdDataItem dataItem = new BattleDef.BattleCmdDataItem()
        {
            Args = skill.DB.id,
            CmdHead = BattleDef.eBattleCmdHead.p_UseSkill,
            CmdBody = BattleDef.eBattleCmdBody.p_UI_Request,
            RoleUid = m_RoleView.BattleRole.Data.Uid,
        };
        BattleSceneManager.inst.Scene.ExecuteCmd(dataItem);
    }

    protected override void Update()
    {
        base.Update();
        if (m_type == 2&& m_RoleView && UseSkill.Count >0)
        {
            if (BattleSceneManager.inst.Scene == null) return;
            for(int i = 0; i < UseSkill.Count; i++)  
            {
                string skillSid = UseSkill[i].DB.id;
                // Remaining cooldown as a fraction, e.g. 0.25 with a quarter left, drawn as the CD
                // sprite's fill; every id in UseSkill must be in SkillTransDic.
                float surp = (float)m_RoleView.BattleRole.Skill.CDGetByPool(skillSid).GetRemainingPercentage(BattleSceneManager.inst.Scene.Time);              
                UISprite cd = find<UISprite>(SkillTransDic[skillSid],"CD");
                cd.fillAmount = surp;
                BoxCollider collider = cd.GetComponent<BoxCollider>();
                // The overlay's collider is enabled only while cooldown remains.
                collider.enabled = surp > 0;
            }
            
        }      
    }

    //初始化技能界面
    private void InitViewSkill()
    {
        // Shows exactly the model's skills in its dictionary order, without config filtering.
        Utils.clearChild(s_viewTable.transform);
        foreach(AthenaSkillData skill in GuardAthenaModel.inst.GetSkills().Values)
        {
            LoadSkill(skill, s_viewTable);
        }
        s_viewTable.repositionNow = true;
    }

    //加载技能
    private void LoadSkill(AthenaSkillData skill,UITable root,bool defaultEnable = true)
    {
        AthenaGiftConfig gift = GameConfig.get<AthenaGiftConfig>(skill.DB.id);
        SkillConfig skillConfig = skill.DB;
        CommonItem skillView = GetWidgets<CommonItem>(v_Skill, root.transform);
        // isCount 1 marks a count-based skill: it is shown at level 0 and greyed at a usable count
        // of 0 or below, while other skills are greyed at level 0 or below; S_UseCount is -1
        // unless the gift is also type 2.
        int setlv = gift.isCount == 1 ? 0 : skill.Lv;
        skillView.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo(skillConfig, setlv)
        {
            C_IsClick = true,
            C_Size = 0.7f,
            S_EnableCD = m_type == 2,
            S_UseCount = gift.type == 2 && gift.isCount == 1 ? skill.UsableCount : -1,
            C_IsGray = gift.isCount == 1 ? skill.UsableCount <= 0 : skill.Lv <= 0
        }
        , obj =>
        {//初始化回调
            // Runs when the item instance is ready; renaming it to the skill id lets ShowSkillDesc
            // read the id back from the pressed button's parent.
            root.repositionNow = true;
            GameObject skillInst = obj;
            skillInst.name = skill.DB.id;
            GiftSkillInfo Skillinfo = new GiftSkillInfo();
            Skillinfo.Sid = gift.id;
            Skillinfo.Lv = "Lv." + skill.Lv;
            Skillinfo.Name = skillConfig.name;
            Skillinfo.Desc = gift.desc;
            // $0 is replaced by the prop entry at index Lv-1 clamped at 0: Lv 3 uses prop[2],
            // while Lv 0 and Lv 1 both use prop[0].
            if(gift.prop.Length >0)
                Skillinfo.Desc = Skillinfo.Desc.Replace("$0", gift.prop[UnityEngine.Mathf.Max(skill.Lv - 1,0)]);
            SkillDescDic.Add(skill.DB.id, Skillinfo);
            SkillTransDic.Add(skill.DB.id, skillInst.transform);      
            if (m_type == 2)//战斗中的技能
            {
                FUITexture tex = find<FUITexture>(skillInst.transform, "icon");
                FUIButton btn = tex.GetComponent<FUIButton>();         
                // Exhausted count gifts and level-0 level gifts are painted black in every button
                // state and get no click handler; all other items cast on click.
                if (gift.type == 2 && gift.isCount == 1 && skill.UsableCount <= 0)
                {
                    tex.color = Color.black;
                    btn.defaultColor = Color.black;
                    btn.hover = Color.black;
                    btn.pressed = Color.black;
                }
                else if(gift.type == 2 && gift.isCount == 0 && skill.Lv <= 0)
                {
                    tex.color = Color.black;
                    btn.defaultColor = Color.black;
                    btn.hover = Color.black;
                    btn.pressed = Color.black;
                }
                else
                {
                    btn.OnClickCallback = (g) =>
                    {
                        ExcuteSkill(skill);
                    };
                }               
                btn.onPressCallBack = ShowSkillDesc;
            }
            else
            {
                FUIButton btn = skillInst.GetComponentInChildren<FUIButton>();
                btn.onPressCallBack = ShowSkillDesc;
            }
            skillInst.SetActive(defaultEnable);

            // Only hidden items built by AddSkill consume the queued animation, which is then
            // cleared so it plays once.
            if (!defaultEnable && !animSid.IsNullOrEmpty())
            {
                SkillAnim(animSid, animIsUp, animFromPos, animCall);
                animSid = string.Empty;
            }
        });
    }

    //计算SkillDesc的偏移
    private float CaculateOffest(float positionY, int widgetHeight)
    {
        // The offset is 200 while the battle table is active and 0 while the view table is, the
        // view winning if both are active.
        float h = Screen.height; 
        float offestY = 0.0f;
        if (s_battleTable.gameObject.activeInHierarchy) offestY = 200.0f;
        if (s_viewTable.gameObject.activeInHierarchy) offestY = 0.0f;
        return offestY;
    }

    //显示技能说明
    private void ShowSkillDesc(GameObject go, bool isPress)
    {
        if (isPress)
        {
            // SkillDescDic must already hold the id that LoadSkill gave the parent item.
            string sid = go.transform.parent.name;
            s_skillDesc.position = go.transform.position;

            s_skillDesc.gameObject.SetActive(true);
            GiftSkillInfo info = SkillDescDic[sid];
            FUILabel name = find<FUILabel>(s_skillDesc, "Name");
            FUILabel lv = find<FUILabel>(s_skillDesc, "Lv");
            FUILabel detail = find<FUILabel>(s_skillDesc, "Detail");
            name.setText(info.Name);
            lv.setText(info.Lv);
            detail.setText(info.Desc);
            UISprite back = find<UISprite>(s_skillDesc, "back");
            // The popup first takes the button's world position, then its local y is raised by
            // CaculateOffest, e.g. 200 units in battle.
            s_skillDesc.localPosition = new Vector3(s_skillDesc.localPosition.x, s_skillDesc.localPosition.y + CaculateOffest(s_skillDesc.localPosition.y, back.height), s_skillDesc.localPosition.z);
        }
        else
        {
            s_skillDesc.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化动画数据
    /// </summary>
    /// <param name="sid">sid</param>
    /// <param name="up">添加还是升级</param>
    /// <param name="fromPos">起始位置</param>
    /// <param name="call">动画完回调</param>
    public void AddSkillAnim(string sid,bool up,Vector3 fromPos , CallBack call)
    {
        // Only stores the animation; it plays when the next skill is built hidden by AddSkill, so
        // call this before AddSkill.
        animSid = sid;
        animIsUp = up;
        animFromPos = fromPos;
        animCall = call;
    }

    /// <summary>
    /// 技能动画
    /// </summary>
    /// <param name="sid">要动画的技能sid</param>
    /// <param name="up">添加还是升级</param>
    /// <param name="fromPos">动画起始位置</param>
    /// <param name="call">结束回调</param>
    public void SkillAnim(string sid,bool up, Vector3 fromPos, CallBack call)
    {
        // Only one completion callback is kept; a second animation started before this one ends
        // replaces it.
        m_call = call;
        SkillConfig cfg = GameConfig.get<SkillConfig>(sid);
        // The clone starts at fromPos with the skill's icon and shrinks to a tenth while fading
        // out over 2 s; meanwhile it moves for 0.7 s with ease-in-back to the target item, which
        // SkillTransDic must already hold.
        GameObject move = NGUITools.AddChild(this.gameObject, s_Move);
        move.SetActive(true);
        move.transform.position = fromPos;
        FUITexture move_icon = move.GetComponent<FUITexture>();
        move_icon.load(cfg.icon);
        MoveOverObj obj = new MoveOverObj();
        obj.Up = up;
        obj.Sid = sid;
        obj.Target = move;

        TweenScale.Begin(move, 2, new Vector3(0.1f, 0.1f, 0.1f));
        TweenAlpha.Begin(move, 2, 0);
        iTween.MoveTo(move, iTween.Hash(
                "position", SkillTransDic[sid].position,
                "easetype", iTween.EaseType.easeInBack,
                "time", 0.7f, "isLocal", false,
                "f_oncomplete", new CallBack<System.Object>(OnMoveOver),
                "f_oncompleteargs", obj));          
    }

    private void OnMoveOver(System.Object move)
    {
        // The stored callback runs first; then a newly added item is shown and its table re-laid
        // out, or an upgraded item is redrawn, and the clone is destroyed last.
        if (m_call != null) m_call();
        MoveOverObj obj = (MoveOverObj)move;
        if (!obj.Up)
        {
            SkillTransDic[obj.Sid].gameObject.SetActive(true);
            UITable TableTran = m_type == 1 ? s_viewTable : s_battleTable;
            TableTran.repositionNow = true;
        }
        else
        {
            RefreshSkillItemView(obj.Sid);
        }
        DestroyImmediate(obj.Target);
    }

    //刷新技能显示状态
    private void RefreshSkillItemView(string sid)
    {
        AthenaSkillData skillData = GuardAthenaModel.inst.GetSkills()[sid];
        AthenaGiftConfig g_config = GameConfig.get<AthenaGiftConfig>(sid);
        // The sid must be in both the model and SkillTransDic; the CommonItem sits on the parent
        // of the stored transform.
        CommonItem skillIteml = SkillTransDic[sid].parent.GetComponent<CommonItem>();
        skillIteml.Resfresh(CommonItemType.SKILL, new CommonSkillInfo(skillData.DB, 0)
        {
            S_UseCount = g_config.type == 2 && g_config.isCount == 1 ? skillData.UsableCount : -1,
            S_Lv = g_config.isCount == 1 ? 0 : skillData.Lv,
            C_Size = 0.7f,
            S_EnableCD = m_type == 2,
            C_IsGray = g_config.isCount == 1 ? skillData.UsableCount <= 0 : skillData.Lv <= 0
        });
        if(m_type == 2)
        {
            FUITexture tex = find<FUITexture>(SkillTransDic[sid], "icon");
            FUIButton btn = tex.GetComponent<FUIButton>();
            if (g_config.type == 2 && g_config.isCount == 1 && skillData.UsableCount <= 0)
            {
                // An exhausted count gift also loses its click handler here; a level-0 level gift
                // only turns black and keeps any existing handler, and otherwise the handler is
                // rebound to the current model data.
                btn.OnClickCallback = null;
                tex.color = Color.black;
                btn.defaultColor = Color.black;
                btn.hover = Color.black;
                btn.pressed = Color.black;
            }
            else if (g_config.type == 2 && g_config.isCount == 0 && skillData.Lv <= 0)
            {
                tex.color = Color.black;
                btn.defaultColor = Color.black;
                btn.hover = Color.black;
                btn.pressed = Color.black;
            }
            else
            {
                btn.OnClickCallback = (g) =>
                {
                    ExcuteSkill(skillData);
                };
            }
        }       
    }
}
