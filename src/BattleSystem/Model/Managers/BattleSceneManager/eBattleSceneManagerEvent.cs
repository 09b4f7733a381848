	/// <summary>
	/// Seven battle scene manager event identifiers, implicitly numbered 0 to 6 in declaration
	/// order.
	/// </summary>
	public enum eBattleSceneManagerEvent
	{
		InitSceneProgress,
		EnterScene,
		LoadScene,
		InitBattleScene,
		ExitScene,
		GameOver,
		GameOverTimeOut
	}
