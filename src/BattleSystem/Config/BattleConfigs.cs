using System.Collections.Generic;

namespace BattleSystem
{
	// Battle tables (Assets/Resources/BattleSystemConfig/<ClassName>.txt), one row per id.

	/// <summary>Stage of a fight, keyed by the level id: size, time limit and enemy waves.</summary>
	public class BattleSceneConfig : ConfigData
	{
		public string id;
		public eSceneType type;
		public bool IsPVPNetScene;
		public float[] width;           // camera/stage x range
		public float[] height;          // stage y range
		public float time;              // seconds before the fight is lost on time
		public int enemyLv;             // level of the enemies of enemys
		public int enemyRate;           // percent of HP and ATK those enemies get (0 = 100)
		public string[][] enemys;       // one array of BattleRoleConfig ids per wave
		public Dictionary<string, string> scriptArgs = new Dictionary<string, string>();
		public double[][] gameOverEvent;
	}

	/// <summary>Percent bonus of base props by star (id = star).</summary>
	public class BattlePropAdditionalConfig : ConfigData
	{
		public string id;
		public int hp;
		public int atk;
		public int def;
	}

	/// <summary>Battle stats of a hero or monster, keyed by the role sid.</summary>
	public class BattleRoleConfig : ConfigData
	{
		public string id;
		public string name;
		public BattleRoleDef.eRoleUnitType RoleUnitType;
		public int RolePosType;         // row 0..4, front to back
		public int type;
		public int LineUpDisplay;
		public double[] PointOffsetHead;
		public float[] PointOffsetBulletHit;
		public string ViewScript;
		public int hp;
		public int atk;
		public int def;
		public int hpGrow;              // per level above 1
		public int atkGrow;
		public int defGrow;
		public int crit;                // per mille
		public int dodge;               // per mille
		public float atkInterval;       // seconds between normal attacks
		public float range;             // attack reach
		public float moveSpeed;         // units per second
		public string[] skills;         // [0] normal attack, [1] super skill, others passive
	}

	public class BattleSkillConfig : ConfigData
	{
		public string id;
		public string name;
		public eBattleSkillUseType useType;
		public eBattleSkillHurtType hurtType;
		public eBattleSkillHurtDir hurtDir;
		public int rate;                // percent of ATK (or of heal power)
		public int targetCount;         // 0 = every target of the side
		public double[][] filter;       // [0][0]: 0 nearest first, 1 lowest HP first, 2 farthest first
		public float cd;                // seconds
		public int duration;            // frames the skill action lasts
		public int xpGain;              // XP the user gains on use
		public bool stopTargetSkill;
		public string actionName;
		public string[] buffs;          // BattleBuffConfig ids added to each target (or self for Buff skills)
		public int[] adjustCameraSize;  // [0]==1 turns the close-up zoom on, [1] is the size
	}

	public class BattleBuffConfig : ConfigData
	{
		public string id;
		public string name;
		public uint flag;
		public BattleRoleDef.eRoleProp prop;   // prop changed
		public int value;               // percent of the prop (HP: percent of MaxHP per tick)
		public float duration;          // seconds
		public float interval;          // seconds between ticks, 0 = applied once while it lasts
		public int maxSuperposition;
		public string[] effectDuration;
		public string[] effectTrigger;
		public string[] effectDispose;
	}

	public class BattleSkillBuffConfig : ConfigData
	{
		public string id;
		// entries: [trigger, chance, BattleBuffConfig id]
		public string[][] useAdd;
		public string[][] useAddEnemy;
		public string[][] hitAddToEnemy;
		public string[][] hurtAdd;
	}

	public class BattleSkillEffectConfig : ConfigData
	{
		public string id;
		public string bulletEffect;
		public string bulletAudio;
		public string[] bulletHitEnemyEffect;
		public string[] bulletHitEnemyAudio;
		public string[] skillHitEnemyEffect;
		public string[] skillHitEnemyAudio;
		public Dictionary<string, string[]> skillTriggerEffect = new Dictionary<string, string[]>();
		public Dictionary<string, string[]> skillTriggerAudio = new Dictionary<string, string[]>();
	}

	public class BattleSummonConfig : ConfigData
	{
		public string id;
		public string roleId;
		public SummonInfo[] summons = new SummonInfo[0];
		public bool wave;
		public SummonWave[] waveConfig = new SummonWave[0];
	}

	public class BattleSkillSummonConfig : ConfigData
	{
		public string id;
		public SummonInfo[] summons = new SummonInfo[0];
		public bool wave;
		public SummonWave[] waveConfig = new SummonWave[0];
	}

	public class SummonInfo { public string id; public int number; }
	public class SummonWave { public SummonInfo[] summons = new SummonInfo[0]; }

	public class BattleSkillBulletConfig : ConfigData
	{
		public string id;
		public float bulletSpeed;
		public double[] hurtDis;
		public string ViewScript;
	}

	public class BattleRoleActionEffectConfig : ConfigData
	{
		public string id;
		public string[] deadEffect;
		public string[] deadAudio;
	}

	public class BattlePVPNetSkillConfig : ConfigData
	{
		public string id;
		public int maxUseCount;
	}

	public class BattleSummonedRoleConfig : ConfigData
	{
		public string id;
		public int[] deathNotContain;
		public string[] effectBirth;
		public string[] effectDeath;
		public double scale = 1;
	}
}
