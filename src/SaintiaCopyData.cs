/*
 * Plain data holders for the copy activity: a color theme, one summary per copy id, and one record
 * per level.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaintiaCopyColorData
{
    public Color top;
    public Color bottom;
    public string TexturePath;
    public string lightTexturePath;
}

public class SaintiaCopyData
{
    public string id;

    public int count;

    public string name;

    public int colorType;

    public string RoleTexPatch;

    public string RoleBGPatch;
}

public class SaintiaCopylevelData
{
    public SaintiaCopyConfig config;
    /// <summary>
    /// "1" marks the level as played; setDataIsOpen then opens the same copy's level whose levelid
    /// is one higher.
    /// </summary>
    public string isPlayer;

    public string id;

    public string levelid;

    public string fid;

    public int count;

    public bool isOpen;

    public List<AwardData> fristAward = new List<AwardData>();

    public List<AwardData> outAward = new List<AwardData>();
}
