/*
 * Row keyed by type and funId, holding string path arrays plus a jagged array of replacement
 * effect paths.
 */
using UnityEngine;

public class GMFunConfig : GameConfigData
{
    public string type;
    public string funId;
    public string[] funPath;
    public string[] redPath;
    public string[] effectPath;
    public string[][] replaceEffectPath;
    public string[] otherPath;
}
