/*
 * Config record pairing an id with a float array named area.
 */
using UnityEngine;

public class CrystalBlockConfig : GameConfigData
{
    public string id;
    public float[] area;
}
