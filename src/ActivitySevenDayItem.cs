/*
 * Component type for seven-day activity items, with no members of its own.
 */
using UnityEngine;

public class ActivitySevenDayItem : MonoBehaviour {
}
