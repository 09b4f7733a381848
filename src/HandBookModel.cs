/*
 * Builds the handbook's hero and story lists from config tables and filters outfit (StoleConfig)
 * lists. Heroes and outfits are kept only when their Sid or roleId appears in
 * BagModel.inst.NeedThisVersion. OnInitData must run before the lists or the current selections
 * are read, because it clears and refills them and only then invokes the callback. The instance is
 * looked up through Facade rather than held by the class.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class HandBookModel : BaseModel
{
    /// <summary>
    /// Resolves through Facade on each access; the model is registered under HandBookController.
    /// </summary>
    public static HandBookModel s_instance
    {
        get { return Facade.getModuleModel<HandBookController, HandBookModel>(); }
    }

    public eHandBookType CurrentType = eHandBookType.Hero;

    /// <summary>
    /// Filled by OnInitData: the all list holds every accepted hero, and the three position lists
    /// hold only Near, Middle and Far heroes, so a hero with any other position appears only in the
    /// all list.
    /// </summary>
    public List<RoleConfig> m_allRoleConfigList = new List<RoleConfig>();
    public List<RoleConfig> m_frontRoleConfigList = new List<RoleConfig>();
    public List<RoleConfig> m_middleRoleConfigList = new List<RoleConfig>();
    public List<RoleConfig> m_backRoleConfigList = new List<RoleConfig>();
    public RoleConfig m_currentClickedHero;

    public List<StoryConfig> m_allStoryConfigList = new List<StoryConfig>();

    /// <summary>
    /// Split by StoryType 0, 1 and 2; stories of any other type are kept only in
    /// m_allStoryConfigList.
    /// </summary>
    public List<StoryConfig> m_SanctuaryStoryConfigList = new List<StoryConfig>();
    public List<StoryConfig> m_SaviorStoryConfigList = new List<StoryConfig>();
    public List<StoryConfig> m_SeaStoryConfigList = new List<StoryConfig>();

    public void OnInitData(CallBack _callBack)
    {
        //英雄
        Dictionary <string, ConfigData> roleConfigs = Config.getConfig<RoleConfig>();

        // Cleared first so that calling OnInitData again rebuilds the lists rather than appending
        // duplicates.
        m_allRoleConfigList.Clear();
        m_frontRoleConfigList.Clear();
        m_middleRoleConfigList.Clear();
        m_backRoleConfigList.Clear();

        int version = BagModel.inst.NeedThisVersion.Length;
        foreach (RoleConfig c in roleConfigs.Values)
        {
            if (c.IsHero)
            {
                bool jump = false;
                // Linear scan: jump becomes true when the hero's Sid matches an entry in
                // NeedThisVersion, and heroes with no match are skipped.
                for (int i = 0; i < version; i++)
                {
                    if (c.Sid.Equals(BagModel.inst.NeedThisVersion[i]))
                    {
                        jump = true;
                        break;
                    }
                }
                if (!jump)
                    continue;
                m_allRoleConfigList.Add(c);
                if (c.RolePosType == DefRole.eRolePosType.Near)
                {
                    m_frontRoleConfigList.Add(c);
                }

                else if (c.RolePosType == DefRole.eRolePosType.Middle)
                {
                    m_middleRoleConfigList.Add(c);
                }

                else if (c.RolePosType == DefRole.eRolePosType.Far)
                {
                    m_backRoleConfigList.Add(c);
                }
            }
        }

        // Sorting by Sid gives a fixed order whatever the dictionary enumeration order; ToList
        // replaces the list instances, so references taken earlier no longer see updates.
        m_allRoleConfigList = m_allRoleConfigList.OrderBy(c => c.Sid).ToList();
        
        m_frontRoleConfigList = m_frontRoleConfigList.OrderBy(c => c.Sid).ToList();
        m_middleRoleConfigList = m_middleRoleConfigList.OrderBy(c => c.Sid).ToList();
        m_backRoleConfigList = m_backRoleConfigList.OrderBy(c => c.Sid).ToList();

        // Defaults the selection to the hero with the lowest Sid; at least one hero must pass the
        // filter, or indexing the empty list throws.
        m_currentClickedHero = m_allRoleConfigList[0];

        // The outfit selection is reset to the config with key "1000" on every init.
        m_currentClickedCloth = GameConfig.get<StoleConfig>("1000");
        //剧情简介
        Dictionary<string, ConfigData> storyConfigs = Config.getConfig<StoryConfig>();

        m_allStoryConfigList.Clear();
        m_SanctuaryStoryConfigList.Clear();
        m_SaviorStoryConfigList.Clear();
        m_SeaStoryConfigList.Clear();
        foreach (ConfigData c in storyConfigs.Values)
        {
            StoryConfig cc = c as StoryConfig;
            m_allStoryConfigList.Add(cc);
            //按地图分类
            if (cc.StoryType == 0)
            {
                m_SanctuaryStoryConfigList.Add(cc);
            }
            else if (1== cc.StoryType)
            {
                m_SaviorStoryConfigList.Add(cc);
            }
            else if (2== cc.StoryType)
            {
                m_SeaStoryConfigList.Add(cc);
            }
        }

        m_allStoryConfigList = m_allStoryConfigList.OrderBy(c => c.ID).ToList();
        m_SanctuaryStoryConfigList = m_SanctuaryStoryConfigList.OrderBy(c => c.ID).ToList();
        m_SaviorStoryConfigList = m_SaviorStoryConfigList.OrderBy(c => c.ID).ToList();
        m_SeaStoryConfigList = m_SeaStoryConfigList.OrderBy(c => c.ID).ToList();

        // The callback runs only after all lists are rebuilt and sorted.
        if (_callBack != null)
            _callBack();
    }

    /// <summary>
    /// 获取对应类型的时装列表
    /// </summary>
    /// <param name="type">0：全部 1:普通 2：精致 3：典藏</param>
    /// <returns></returns>
    public List<StoleConfig> GetTheTypeStoleConfigs(int type)
    {
        // Reads the config table on every call and returns a new, unsorted list in dictionary
        // enumeration order.
        Dictionary<string, ConfigData> configs = Config.getConfig<StoleConfig>();

        List<StoleConfig> needSET = new List<StoleConfig>();

        foreach (ConfigData c in configs.Values)
        {
            StoleConfig sc = (StoleConfig)c;
            bool jump = false;
            for (int i = 0; i < BagModel.inst.NeedThisVersion.Length; i++)
            {
                if (sc.roleId.Equals(BagModel.inst.NeedThisVersion[i]))
                {
                    jump = true;
                    break;
                }
            }
            if (!jump)
                continue;
            
            // Example: type 0 returns every outfit whose roleId passed the filter, while type 2
            // returns only those with sc.type == 2.
            if (type == 0)
                needSET.Add(sc);
            else if (sc.type == type)
                needSET.Add(sc);
        }

        return needSET;
    }

    public StoleConfig m_currentClickedCloth;
}
