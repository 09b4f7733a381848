using System.Collections.Generic;


public class HeroGuardSkillData
{ 
    //经验
    public int exp;
    //熟练度等级
    public int lv;
    //阶段
    public int stage;

    //是否激活
    public bool isActived;
    //秘技装配位置 <key 序列 | value 秘技id>
    public Dictionary<int, string> artifice = new Dictionary<int, string>();

}

public class HeroArtificeData
{
    //秘技索引id
    public string id;
    public ItemData mData;
    public HeroGuardArtificeConfig mConfig;
    
}
