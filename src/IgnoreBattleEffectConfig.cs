/// <summary>
/// Row pairing an id string with an effect string.
/// </summary>
public class IgnoreBattleEffectConfig : GameConfigData
{
    public string id;
    public string effect;
}
