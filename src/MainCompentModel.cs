/*
 * Keeps the main box's scale, open state, open type and two unlock levels for the main component
 * view, and stores per-type open states in PlayerPrefs. Saved values live under a key that ends
 * with the current user's Uid, so each account has its own record. The record is a string of
 * "#Type,State" entries. SaveBoxOpenState rewrites it, and BoxOpenStateBy reads it back.
 */
using System;
using UnityEngine;


public class MainCompentModel : BaseModel
{
    /// <summary>
    /// Defaults: scale 1 and an open box until the controller or the view sets other values.
    /// </summary>
    private float boxSize = 1;
    private bool boxState = true;
    private MainBoxShow.OpenType mBoxOpenType = MainBoxShow.OpenType.None;
    public static MainCompentModel inst
    {
        get
        {
            return Facade.getModuleModel<MainCompentController, MainCompentModel>();
        }
    }

    public bool BoxState
    {
        get { return boxState; }
        set { boxState = value; }
    }
    public float BoxSize
    {
        get { return boxSize; }
        set { boxSize = value; }
    }
    public int ClothLvLimit { get; set; }
    public int MicroLvLimit { get; set; }
    public MainBoxShow.OpenType BoxOpenType
    {
        get { return mBoxOpenType; }
        set { mBoxOpenType = value; }
    }

    /// <summary>
    /// Rewrites the stored record with the given type set to b. Other entries are kept in their
    /// order, and the type is appended if it is new; e.g. an empty record with type None and false
    /// becomes "#None,False".
    /// </summary>
    public void SaveBoxOpenState(MainBoxShow.OpenType t , bool b ,string key = "MainBoxState")
    {
        string str = "";
        string state = b.ToString();
        string type = t.ToString();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The Uid suffix keeps one user's saved states separate from another's on the same device.
        key = key + UserInfoModel.inst.Uid;
        if (PlayerPrefs.HasKey(key))
        {
            str = PlayerPrefs.GetString(key);
            // The old value is removed here and written again in full by SetString at the end.
            PlayerPrefs.DeleteKey(key);
        }
        if (string.IsNullOrEmpty(str))
        {
            sb.AppendFormat("#{0},{1}", type, state);
        }
        else
        {
            bool found = false;
            // RemoveEmptyEntries drops the empty piece before the leading '#', so
            // "#A,True#B,False" gives "A,True" and "B,False".
            string[] strs = str.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strs.Length; i++)
            {
                // An entry whose text contains the type name is replaced by the new state instead
                // of being copied.
                if (strs[i].Contains(type))
                {
                    sb.AppendFormat("#{0},{1}", type, state);
                    found = true;
                }else
                {
                    sb.AppendFormat("#{0}", strs[i]);
                }
            }
            if (!found)
            {
                sb.AppendFormat("#{0},{1}", type, state);
            }
        }

        PlayerPrefs.SetString(key, sb.ToString());
    }

    /// <summary>
    /// Returns the stored state for a type; without a record or a matching entry it returns true.
    /// </summary>
    public bool BoxOpenStateBy(MainBoxShow.OpenType t , string key = "MainBoxState")
    {
        string str = "";
        string type = t.ToString();
        key = key+ UserInfoModel.inst.Uid;
        if (PlayerPrefs.HasKey(key))
        {
            str = PlayerPrefs.GetString(key);
        }

        if (!string.IsNullOrEmpty(str))
        {
            string[] strs = str.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i].Contains(type))
                {
                    string[] tempStr = strs[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // The text after the comma is compared with bool's string form, so only
                    // "False" yields false; any other value counts as open.
                    if (tempStr[1].Equals(false.ToString()))
                        return false;
                    else
                        return true;
                }
            }
        }
        return true;
    }

    
}
