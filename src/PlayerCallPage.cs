/*
 * Plain data holder pairing a type string with a head icon string.
 */
using UnityEngine;

public class PlayerCallPage
{
    public string type;
    public string headIcon;
}
