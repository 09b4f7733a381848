/// <summary>
/// Help-text config row whose lines are returned joined by newlines.
/// </summary>
public class GoldFlipHealpTips : ConfigData
{
    public int id;


    /// <summary>
    /// 帮助提示内容
    /// </summary>
    public string[] des;
    public string getdes()
    {
        string _str = string.Empty;
        for (int i = 0; i < des.Length; i++)
        {
            // A newline follows every entry but the last; an empty array yields an empty string.
            if (i < (des.Length - 1))
            {
               _str=  _str + des[i] + "\n";
            }
            else
            {
               _str +=des[i];
            }
        }
        return _str;
    }
}
