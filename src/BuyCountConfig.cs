/*
 * Data row pairing an id with an integer cost array.
 */
using UnityEngine;

public class BuyCountConfig : GameConfigData
{
    public string id;
    public int[] cost;

}
