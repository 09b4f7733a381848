/*
 * Holds the display settings that ShowUserHead reads for a user head.
 */
using UnityEngine;

public class UserInfo : CommonInfo
{
    public string C_name;
    public int C_lv;
    public string C_icon;
    public Vector3 C_LvPos;
    public bool C_showExp;
    public int C_title;
    public bool IsShowWaitAdd = false;

    /// <summary>
    /// Each constructor sets one or two fields and leaves the rest at defaults, such as C_title 0
    /// meaning no title.
    /// </summary>
    public UserInfo(string name, int lv)
    {
        this.C_name = name;
        this.C_lv = lv;
    }

    public UserInfo(int lv)
    {
        this.C_lv = lv;
    }

    public UserInfo(bool isShowWaitAdd)
    {
        this.IsShowWaitAdd = isShowWaitAdd;
    }

    public UserInfo(string icon)
    {
        this.C_icon = icon;
    }

}
