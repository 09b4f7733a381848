/*
 * Help entry row with text, an icon, a button name and an integer order.
 */
using UnityEngine;

public class HelperConfig : GameConfigData
{
    public string id;
    public string title;
    public string desc;
    public string icon;
    public string btnName;
    public int order;
}
