/// <summary>
/// Rank award row with a numeric rank, rank text and award tables.
/// </summary>
public class ServerWarRankAwardConfig : GameConfigData
{
	public string id;
    public int rank;
    public string rankStr;
    public string[][] awards;
}
