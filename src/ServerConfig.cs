/*
 * Server row holding only an id and a name.
 */
using UnityEngine;

public class ServerConfig : GameConfigData
{
    public string id;
    public string name;

}
