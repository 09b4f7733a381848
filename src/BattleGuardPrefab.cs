/*
 * Drives one guard slot in the battle UI, showing one of three child nodes according to the
 * BattleGuardRoleType passed to initWidget. Awake must run before initWidget, because it finds the
 * nodes and the icon by fixed child paths. For a role slot the hero's head icon is loaded from the
 * role config and skin model. Every frame, Update tints the icon white while the attached
 * GuardBuff has triggers left, and black once they are used up or when there is no buff.
 */
using BattleSystem;
using UnityEngine;

public class BattleGuardPrefab : BaseView
{
    /// <summary>
    /// 技能图片
    /// </summary>
    public FUITexture UI_Icon;

    public GameObject Node1;
    public GameObject Node2;
    public GameObject Node3;

    private GuardBuff m_buff;

    int getBuffCount
    {
        get
        {
            // Remaining triggers. m_buff is read without a null check, so callers test m_buff
            // first, as updateSkillUI does.
            return m_buff.TriggerMaxCount - m_buff.TriggerCurCount;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The paths are fixed under Content. If a child is missing, Find returns null and reading
        // gameObject throws.
        Node1 = transform.Find("Content/Node1").gameObject;
        Node2 = transform.Find("Content/Node2").gameObject;
        Node3 = transform.Find("Content/Node3").gameObject;

        UI_Icon = transform.Find("Content/Node1/Icon").GetComponent<FUITexture>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();

        updateSkillUI();
    }

    /// <summary>
    /// 初始化小控件
    /// </summary>
    /// <param name="heroData">Hero data.</param>
    /// <param name="type">Type.</param>
    /// <param name="buff">Buff.</param>
    public void initWidget(BattleRoleData heroData, BattleGuardRoleType type, GuardBuff buff=null)
    {
        m_buff = buff;
        // All nodes are hidden first, so each of the three known types ends with exactly one node
        // visible; any other type value leaves all three hidden.
        this.Node1.SetActive(false);
        this.Node2.SetActive(false);
        this.Node3.SetActive(false);

        if (type == BattleGuardRoleType.BGRT_Role)
        {
            this.Node1.SetActive(true);

            if (heroData != null)
            {
                RoleConfig heroConfig = GameConfig.get<RoleConfig>(heroData.Sid);
                UI_Icon.load(RoleSkinModel.inst.GetRoleHeadPath(heroConfig), delegate ()
                {
                    // Runs after the texture loads. The 100 by 100 size is set after
                    // MakePixelPerfect so that the fixed size wins over the texture's own size.
                    UI_Icon.MakePixelPerfect();
                    UI_Icon.height = 100;
                    UI_Icon.width = 100;
                }, true);
            }

            // Tints at once instead of waiting for the next Update. Update still runs this every
            // frame for every slot type.
            updateSkillUI();
        }
        else if (type == BattleGuardRoleType.BGRT_NoRole)
        {
            this.Node2.SetActive(true);
        }
        else if (type == BattleGuardRoleType.BGRT_NoOpen)
        {
            this.Node3.SetActive(true);
        }
    }

    private void updateSkillUI()
    {
        if (m_buff != null)
        {
            // For example, TriggerMaxCount 3 and TriggerCurCount 3 give 0, so the icon turns
            // black.
            if (getBuffCount > 0)
            {
                UI_Icon.color = new Color(1, 1, 1, 1);
            }
            else
            {
                UI_Icon.color = new Color(0, 0, 0, 1);
            }
        }
        else
        {
            UI_Icon.color = new Color(0, 0, 0, 1);
        }
    }
}
