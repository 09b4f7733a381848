/*
 * Npc row with a hero table; GetTeams lists the distinct first values as strings.
 */
using System.Collections.Generic;
public class ServerWarNpcConfig:GameConfigData
{
	public string id;
	public string name;
    public string icon;
    public int[][] heros;

    public List<string> GetTeams()
    {
        List<string> list = new List<string>();
        for (int i = 0; i < heros.Length;i++ )
        {
            // The first-seen order is kept, so rows starting 1, 2, 1 give "1", "2".
            if (!list.Contains(heros[i][0].ToString()))
                list.Add(heros[i][0].ToString());
        }
        return list;
    }
}
