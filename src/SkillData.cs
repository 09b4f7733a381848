/*
 * Holds one skill's fields, filled from its SkillConfig, together with its level. The constructor
 * and each Lv assignment call UpdateProp. UpdateProp sets fighting to the config's fighting plus
 * (Lv - 1) times the SkillUpConfig fighting, then fires RoleSkillDataChange asynchronously.
 * Example: base 100, step 20 and Lv 4 give 160.
 */
using BattleSystem;
using UnityEngine;

public class SkillData
{
    public string sid;
    public float[] cd;
    public int forceValue;
    public int[] xpAdd;

    public float[] additionalValue;

    public string[][] hurt;
    public float[] distance;

    public eSkillDir dir;

    public float bulletSpeed;
    public float bulletDistance;
    
    public float	fighting;
    public SkillConfig baseData;

    private int _lv;

    public RoleData roleData;
    
    public int Lv
    {
        get { return _lv; }
        set
        {
            _lv = value;
            UpdateProp();
        }
    }

    public SkillData(string _sid, int lv)
    {
    	_lv = lv;

        sid = _sid;
        baseData = Config.get<SkillConfig>(_sid);
        // A missing SkillConfig stops construction before any fields are copied, leaving them at
        // their defaults.
        if(baseData == null)
        {
            Log.error("cannot find skillConfig Id", _sid);
            return;
        }

        Utils.CopyFields(this, baseData);
        UpdateProp();
    }

    public void UpdateProp()
    {
        if (!Config.contains<SkillConfig>(this.sid))
            return;
        SkillUpConfig upConfig = Config.get<SkillUpConfig>(this.sid);
        if (!GameConfig.contains<SkillUpConfig>(this.sid))
            return;
        var fighting = Config.get<SkillConfig>(sid).fighting + (this.Lv - 1f) * upConfig.fighting;
        this.fighting = fighting; 
        GlobalEvent.dispatchAsync(eRoleDataEvent.RoleSkillDataChange, roleData, this);
    }
}
