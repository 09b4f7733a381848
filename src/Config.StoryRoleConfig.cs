/*
 * Story role row that mirrors many of RoleConfig's stat and display fields but has no type
 * decoding accessors. IconLocalPosition parses IconOffset into a vector. OnMakeTransformPerfect
 * places an icon texture, lowers one specific icon, and rescales the texture's parent to the
 * screen aspect ratio, using the same constants as the role config.
 */
using UnityEngine;

public class StoryRoleConfig : GameConfigData 
{
	public string id;
	public string name;
	public string desc;
	public string descEx;
	public string icon;
	public int[] types;
	public int hate;
	public float dropValue;
	public float territory;
	public string AI;
	public string modelRes;
	public string[] skills;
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
	public float XpAddRate;
	public int[][] HurtTypeAdd;
	public int[][] BeHurtTypeReduce;
	public int originalStage;
	public int originalStar;
	public string[] showProp;
	public string autoSkillOrder;
    public float[][] uvRect;
	public string xzName;
	public string[] IconOffset;
    public int HurtTime;

    public Vector3 IconLocalPosition
    {
        get
        {
            // An empty IconOffset gives the origin. Otherwise indices 0 to 2 are parsed as floats,
            // so it needs three entries.
            if (IconOffset.Length == 0) return Vector3.zero;
            return (new Vector3(Utils.StrToFloat(IconOffset[0]), Utils.StrToFloat(IconOffset[1]), Utils.StrToFloat(IconOffset[2])));
        }
    }

    public Vector3 IconLocalScale
    {
        get
        {
            // Scale is fixed at one on every axis.
            return Vector3.one;
        }
    }

    public void OnMakeTransformPerfect(FUITexture _texture, string icon, bool adjust = true)
    {
        _texture.transform.localPosition = IconLocalPosition;
        // Only the "RoleIcon/t1002_Show" icon is moved, 100 units lower on y, after the base
        // position is applied; every other icon keeps IconLocalPosition.
        if (icon == "RoleIcon/t1002_Show")
        {
            _texture.transform.localPosition = new Vector3(IconLocalPosition.x, IconLocalPosition.y - 100, IconLocalPosition.z);
        }
        _texture.transform.localScale = IconLocalScale;
        Transform parent = _texture.transform.parent;

        // The parent is rescaled only when it exists and adjust is true.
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
                // k compares a 4:3 ratio with the actual ratio. At 1280x720 the ratio is 1.7778,
                // so k = 0.75 and the parent scale is 1.433 × 0.75 ≈ 1.075.
                float k = 1.3333334f / (width / height);
                parent.localScale = Vector3.one * (1.433f * k);
            }
        }
    }
}
