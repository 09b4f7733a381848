/// <summary>
/// Config row for the trial help list; each entry's desc becomes one line.
/// </summary>
public class ClothTrialQuestionConfig : GameConfigData
{
    public string id;
    public string desc;
}
