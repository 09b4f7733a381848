/*
 * Declares no members of its own beyond what GameConfigData provides.
 */
using UnityEngine;

public class QualityAttributeConfig : GameConfigData
{
}
