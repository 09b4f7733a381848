/*
 * Role config row holding identity, art paths, combat stats, skills and display offsets, plus
 * derived views. The accessors decode the types array by fixed index into sex, flag, unit,
 * position and attack types. IsHero and Corner build on those values. OnMakeTransformPerfect
 * places an icon texture using IconOffset and rescales the texture's parent to the screen aspect
 * ratio. modelRes hands the lookup to the shared RoleSkinModel instance.
 */
using UnityEngine;

public class RoleConfig : GameConfigData , IVariableCfg
{
	public string Sid;
	public string chipId;
	public string name;
	public string desc;
	public string descEx;
	public string icon;
	public string iconShow;
	public string iconSquare;
	public string decorationIcon;
	public string bgIcon;
	public string bgHuaWen;
	public string bgBorder;
	public int[] types;
	public int[] feteTypes;
	public int hate;
	public float dropValue;
	public float territory;
	public string AI;
	public string modelResName;
	public string[][] skills;
	public float[] DodgeMove;
	public float Scale;//缩放
	public float[][] CdReduce;
	public int ResistForce;
	public float MoveSpeed;
	public float AttackSpeed;
	public int MaxHp;
	public int Attack;
	public int PAttackStrength;
	public int MAttack;
	public int MAttackStrength;
	public int PArmor;
	public int MArmor;
	public int PPiercing;
	public int MPiercing;
	public int Hit;
	public int Dodge;
	public int Block;
	public int BreakHit;
	public int Crit;
	public int CritHurt;
	public int ResistCrit;
	public int HealAdd;
	public int BeHealAdd;
	public int Blood;
	public int BePHurtAttackAdd;
	public int BeMHurtAttackAdd;
	public int BePHurtAdd;
	public int BeMHurtAdd;
	public int PHurtAdd;
	public int MHurtAdd;
	public int RecoverHp;
	public int RecoverXp;
    public int HurtTime;
	public float XpAddRate;
	public int[][] HurtTypeAdd;
	public int[][] BeHurtTypeReduce;
	public int originalStage;
	public int originalStar;
	public string[] showProp;
	public string autoSkillOrder;

	public string nameDesc;
	public float[][] uvRect;
	public string xzName;
	public string[] StarToStone;
    public string[] IconOffset;
    public float[] Deviation;
    public Vector3 XyForMainUi;
	public int[] adamWar;

	public string[] talentTier;
	public int otherSex;
	public string[] skin;

	public int IsGuardOpen;

    public string Aptitude;

    public Vector3 IconLocalPosition
    {
        get
        {
            // An empty IconOffset gives the origin. Otherwise indices 0 to 2 are parsed as floats,
            // so a non-empty array needs at least three entries.
            if (IconOffset.Length == 0) return Vector3.zero;
            return (new Vector3(Utils.StrToFloat(IconOffset[0]), Utils.StrToFloat(IconOffset[1]), Utils.StrToFloat(IconOffset[2])));
        }
    }

    public Vector3 IconLocalScale
    {
        get
        {
            // Icon scale is fixed at one on every axis; only position comes from config.
            return Vector3.one;
        }
    }

    public void OnMakeTransformPerfect(FUITexture _texture, bool adjust = true)
    {
        // Position and scale are set on the texture itself, while the aspect ratio adjustment
        // below goes to its parent.
        _texture.transform.localPosition = IconLocalPosition;
        _texture.transform.localScale = IconLocalScale;
        Transform parent = _texture.transform.parent;

        // The parent is rescaled only when a parent exists and adjust is true; with adjust false,
        // just the texture's own transform changes.
        if (null != parent && adjust == true)
        {
            if ((Screen.width / Screen.height).Equals(1.3333334f))
            {
                parent.localScale = Vector3.one * 1.433f;
            }
            else
            {
                float width = Screen.width;
                float height = Screen.height;
                // k compares a 4:3 ratio with the actual ratio. At 1920x1080 the ratio is 1.7778,
                // so k = 1.3333 / 1.7778 = 0.75 and the parent scale becomes 1.433 × 0.75 ≈ 1.075.
                float k = 1.3333334f / (width / height);
                parent.localScale = Vector3.one * (1.433f * k);
            }
        }
    }

	/// <summary>
	/// Layout of types as read by these accessors: index 0 sex, 1 flag, 2 unit type, 3 position
	/// type, 4 attack type. types must hold at least five entries.
	/// </summary>
	public DefRole.eRoleUnitType RoleUnitType
	{
		get
		{
			return (DefRole.eRoleUnitType)(types[2]);
		}
	}

	public DefRole.eRolePosType RolePosType
	{
		get
		{
			return (DefRole.eRolePosType)(types[3]);
		}
	}

	public int RoleFlagType
	{
		get
		{
			return types[1];
		}
	}

	public DefRole.eRoleSexType RoleSexType
	{
		get
		{
			return (DefRole.eRoleSexType)(types[0]);
		}
	}

	public bool IsMazeSex()
	{
		return otherSex.Equals(1);
	}

	public void ChangeId(string sid)
	{
		Sid = sid;
	}

	public DefRole.eRoleAtkType RoleAtkType
	{
		get
		{
			return (DefRole.eRoleAtkType)(types[4]);
		}
	}

	public bool IsHero
	{
		get
		{
			// A hero needs the HeroRole unit type and a Sid that parses above 100. With that type,
			// Sid "101" gives true and "100" gives false.
			return (RoleUnitType == DefRole.eRoleUnitType.HeroRole) && Utils.StrToInt(this.Sid) > 100;
		}
	}

	public string Corner
	{
		get
		{
			// Attack type codes 1, 2 and 3 in types[4] map to corner names; any other code gives
			// "cannotfind".
			if ( 1 == types[4] )
				return "wu";
            else if( 2 == types[4] )
				return "mo";
            else if (3 == types[4])
                return "fang";
            else
                return "cannotfind";
		}
	}

    public string modelRes
    {
        get
        {
            // Resolved on every access through RoleSkinModel.inst and never stored on this row.
            return RoleSkinModel.inst.GetRoleModelResName(this);
        }
    }
}
