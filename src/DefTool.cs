/*
 * String item ids kept as constants, named for two coins.
 */
using UnityEngine;

public class DefTool
{
    public const string ArenaCoinId = "3525";
    public const string GuardAthenaCoin = "3526";
}
