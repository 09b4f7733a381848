/// <summary>
/// Config row mapping a value to a sprite id through two numeric thresholds parsed from
/// gold_Interval.
/// </summary>
public class GoldFlipGoldTypeConfig : ConfigData
{
    public int id;
    public string[] gold_Interval;
    public int[] gold_Sprite;

    public int Get_Interval(int str)
    {


        // E.g. with thresholds 10 and 50, 5 gives gold_Sprite[0], 30 gives gold_Sprite[2] and 60
        // gives gold_Sprite[1].
        if (str <=ClassStaticEx.ToInt(gold_Interval[0]))
        {
            return gold_Sprite[0];
        }
        else if (ClassStaticEx.ToInt(gold_Interval[0]) < str && str <= ClassStaticEx.ToInt(gold_Interval[1]))
        {
            return gold_Sprite[2];
        }
        else if (str > ClassStaticEx.ToInt(gold_Interval[1]))
        {
            return gold_Sprite[1];
        }

        return gold_Sprite[1];
    }
}
