/*
 * Background music row holding an id, a display name and a resource path.
 */
using UnityEngine;

public class GameBgMusicConfig : GameConfigData 
{
    public string id;
    public string name;
    public string path;
}
