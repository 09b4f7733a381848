/*
 * Maps a key to a list of names. IsContained does an exact, case-sensitive match and returns false
 * when values is null.
 */
using System;


public class FightPorpNameConfig : GameConfigData
{
    public string key;
    public string[] values;

    public bool IsContained(string porpName)
    {
        if(values != null)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].Equals(porpName)) return true;
            }
        }

        return false;
    }
}
