/*
 * Plain data row for a guard skill: activation and per-stage start conditions, team property
 * bonuses, effect text and stage values, hurt level values, activation, level-up and stage-up
 * consumes, stage-to-level and artifice maps, stage-up effects and property additions, icon and
 * fight values.
 */
using Lorbebex;

public class HeroGuardSkillConfig : GameConfigData
{
	public string id;

	public string[][] ActivationCondition;

	public string StartCondition;

	public string[][] StageToStartCondition;

	public int[] StageToStartTimes;

	public string[][][] TeamPropPlus;

	public string EffectDesc;

	public string[][] EffectStageValue;

	public int[] HurtLvValue;

	public string HurtProp;

	public string[] HurtLvPropValue;

	public int[][] ActivationConsume;

	public int[][] LevelUpConsume;

	public int[][][] StageUpConsume;

	public int[] StageToLv;

	public string[] StageToArtifice;

	public string[] StageUpActivedEffect;

	public string[][][] StageUpPropAdd;

	public string icon;

	public int[] fight;
}
