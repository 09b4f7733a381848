/// <summary>
/// Equipment bonus row with six property tables for counts 2 through 7. Prop selects a table by
/// count, PropString renders it as localized name-plus-value text, Length counts the non-null
/// tables, and Name builds a label around the count from two localized strings.
/// </summary>
public class RoleEquipAddProp : GameConfigData
{
    public string id;
    public string[][] prop2;
    public string[][] prop3;
    public string[][] prop4;
    public string[][] prop5;
    public string[][] prop6;
    public string[][] prop7;

    private int mLen;
    public int Length()
    {
        // mLen is reset on every call, so it only ever holds the most recent count.
        mLen = 0;
        if (prop2 != null) mLen++;
        if (prop3 != null) mLen++;
        if (prop4 != null) mLen++;
        if (prop5 != null) mLen++;
        if (prop6 != null) mLen++;
        if (prop7 != null) mLen++;
		return mLen;
    }

    public string Name(int num)
    {
        string val1 = Lang.get("ScriptLang_651");
        string val2 = Lang.get("ScriptLang_652");
        return val1 + num + val2;
    }

    public string PropString(int num)
    {
        string str = "";
        // A count outside 2 to 7 yields an empty array, and a missing table yields null; both give
        // an empty string. Entries join with no separator, e.g. two rows give "<name>+5<name>+3".
        string[][] arr = Prop(num);
        if (arr == null) return str;
        for (int i = 0; i < arr.Length; i++)
        {
            str += Lang.get(arr[i][0]) + "+" + arr[i][1];
        }
        return str;
    }

    public string[][] Prop(int num)
    {
        string[][] re = new string[0][];
       switch(num)
       {
           case 2:
                re = prop2;
               break;
           case 3:
                re = prop3;
               break;
           case 4:
                re = prop4;
               break;
           case 5:
                re = prop5;
               break;
           case 6:
                re = prop6;
               break;
           case 7:
                re = prop7;
               break;
       }
       return re;
    }
}
